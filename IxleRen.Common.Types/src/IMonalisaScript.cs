using Collections = System.Collections;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection.Emit;


namespace IxleRen.Common.Types {
    
    /// <summary>
    /// The IMonaLisaScript interface is the ancestor for all scripts in V5. It provides functions
    /// that enable calls to other functions and methods in the repository.
    /// </summary>
    /// <remarks>
    /// This means that it is possible to run scripts with different languages and have
    /// access to the same set of functions for reading repository objects etc.
    /// </remarks>
    public interface IMonalisaScript {
        
        /// <summary>
        /// Get the variables that are accessible for the script.
        /// </summary>
        /// <value><b>KeyValuePair</b>: </value>
        Collections.IDictionary Variables { get; }
        
        /// <summary>
        /// Set the reference to the interface that has been passed to the script.
        /// 
        /// Get the reference to the interface that has been passed to the script.
        /// </summary>
        /// <value><b>IMonalisaPoolManager</b>: Das Properties Get gibt die Referenz auf den IMonalisaInterface-Kontext zurück.<para/><b>IMonalisaPoolManager</b>: Das Properties Let weist die Referenz auf den IMonalisaInterface-Kontext zu.</value>
        IMonalisaPoolManager PoolInterface { get; set; }

        /// <summary>
        /// Set the reference to the interface that has been passed to the script.
        /// 
        /// Get the reference to the interface that has been passed to the script.
        /// </summary>
        /// <value><b>IMonalisaDebugger</b>: Das Properties Get gibt die Referenz auf den IMonalisaInterface-Kontext zurück.<para/><b>IMonalisaDebugger</b>: Das Properties Let weist die Referenz auf den IMonalisaInterface-Kontext zu.</value>
        IMonalisaDebugger DebugInterface { get; set; }
        
        /// <summary>
        /// Set the reference to the interface that has been passed to the script.
        /// 
        /// Get the reference to the interface that has been passed to the script.
        /// </summary>
        /// <value><b>IMonalisaDataManager</b>: Das Properties Get gibt die Referenz auf den IMonalisaInterface-Kontext zurück.<para/><b>IMonalisaDataManager</b>: Das Properties Let weist die Referenz auf den IMonalisaInterface-Kontext zu.</value>
        IMonalisaDataManager DataInterface { get; set; }
        
        /// <summary>
        /// Set the reference to the interface that has been passed to the script.
        /// 
        /// Get the reference to the interface that has been passed to the script.
        /// </summary>
        /// <value><b>IVirtualDatabase</b>: Das Properties Get gibt die Referenz auf den VirtualDatabaseInterface-Kontext zurück.<para/><b>IVirtualDatabase</b>: Das Properties Let weist die Referenz auf den VirtualDatabaseInterface-Kontext zu.</value>
        IVirtualDatabase VirtualDatabaseInterface { get; set; }
        
        /// <summary>
        /// Set the reference to the interface that has been passed to the script.
        /// 
        /// Get the reference to the interface that has been passed to the script.
        /// </summary>
        /// <value><b>IMonalisaTrace</b>: Das Properties Get gibt die Referenz auf den IMonalisaTrace-Kontext zurück.<para/><b>IMonalisaTrace</b>: Das Properties Let weist die Referenz auf den IMonalisaTrace-Kontext zu.</value>
        IMonalisaTrace TraceInterface { get; set; }
        
        /// <summary>
        /// The Execute method is used to execute a script that has been compiled and had .
        /// Program types assigned. For before-object-and inside scripts the program type
        /// has been documented in conjunction with the script (Ds or De) while the node
        /// on which the script was executed was specified at run-time. For inside scripts
        /// there are two levels of program context, because a [DataNavigator] places the
        /// search argument for the script on the node it is currently using for outputting
        /// a text block. Currently there are no plans to use monalisa scripts in other
        /// objects than those just mentioned. The description table above does not include
        /// after-object scripts because the script is not defined in the Ds-Rs but at
        /// the De-Rs level with a different program context (the search argument). As
        /// a general rule the script has absolute access to the data tree if it is being
        /// processed on the data object node, on relative access the script has access
        /// to the respective node and all nodes in its sub tree. If on absolute access
        /// no node has been specified the script is formed on the tree's root element.
        /// This node is addressed by XPath statement '//' and can thus also be given explicitly.
        /// </summary>
        void Execute();
        
        /// <summary>
        /// Runs the given DynamicMethod. IInstructionContainer.CreateDynamicMethod returns this
        /// type, and DynamicMethodDelegate has the single object parameter a method bound to it
        /// must take.
        /// </summary>
        void Execute(DynamicMethod dynamicMethod);
        
        /// <summary>
        /// Set the base file name Of the MonaLisa debugging script.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Read-only. FileName names the debugging script's base file, and DebugInterface holds the
        /// debugger the script talks to.
        /// </summary>
        bool DebugMode { get; }
        
        /// <summary>
        /// Gets the script's context class instance or null/Nothing if not set.
        /// 
        /// Sets the script's context class instance.
        /// </summary>
        /// <value><b>Object</b>: Das Properties Get gibt den Context der Klasse zurück auf den IMonaLisa zugreifen kann.<para/><b>Object</b>: Das Properties Let weist den Context der Klasse zu auf den IMonaLisa zugreifen kann.</value>
        object ContextObject { get; set; }

        /// <summary>
        /// Type of the interface that ContextObject is meant to implement. ContextObject itself is
        /// typed object, so nothing at compile time checks it against this type.
        /// </summary>
        Type ContextInterfaceType { get; }
    }
}
