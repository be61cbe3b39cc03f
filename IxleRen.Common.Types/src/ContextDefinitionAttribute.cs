using System;


namespace IxleRen.Common.Types
{
    /// <summary>
    /// Names an interface and an optional implementation type by assembly-qualified parts, resolved
    /// lazily through reflection.
    /// </summary>
    public class ContextDefinitionAttribute : Attribute
    {
        private string fInterfaceName;
        private string fInterfaceAssemblyName;
        private string fImplementationClassName;
        private string fImplementationAssemblyName;


        /// <summary>
        /// Gets or sets the name of the interface.
        /// </summary>
        /// <value>The name of the interface.</value>
        public string InterfaceName
        {
            get { return fInterfaceName; }
            set { fInterfaceName = value; }
        }


        /// <summary>
        /// Gets or sets the name of the interface assembly.
        /// </summary>
        /// <value>The name of the interface assembly.</value>
        public string InterfaceAssemblyName
        {
            get { return fInterfaceAssemblyName; }
            set { fInterfaceAssemblyName = value; }
        }


        /// <summary>
        /// Gets or sets the name of the implementation class.
        /// </summary>
        /// <value>The name of the implementation class.</value>
        public string ImplementationClassName
        {
            get { return fImplementationClassName; }
            set { fImplementationClassName = value; }
        }


        /// <summary>
        /// Gets or sets the name of the implementation assembly.
        /// </summary>
        /// <value>The name of the implementation assembly.</value>
        public string ImplementationAssemblyName
        {
            get { return fImplementationAssemblyName; }
            set { fImplementationAssemblyName = value; }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ContextDefinitionAttribute"/> class.
        /// </summary>
        public ContextDefinitionAttribute() { }


        /// <summary>
        /// Initializes a new instance of the <see cref="ContextDefinitionAttribute"/> class.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="interfaceAssemblyName">Name of the interface assembly.</param>
        public ContextDefinitionAttribute(string interfaceName, string interfaceAssemblyName)
        {
            fInterfaceName = interfaceName;
            fInterfaceAssemblyName = interfaceAssemblyName;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ContextDefinitionAttribute"/> class.
        /// </summary>
        /// <param name="interfaceName">Name of the interface.</param>
        /// <param name="interfaceAssemblyName">Name of the interface assembly.</param>
        /// <param name="implementationClassName">Name of the implementation class.</param>
        /// <param name="implementationAssemblyName">Name of the implementation assembly.</param>
        public ContextDefinitionAttribute(string interfaceName, string interfaceAssemblyName, string implementationClassName, string implementationAssemblyName)
            : this(interfaceName, interfaceAssemblyName)
        {
            fImplementationClassName = implementationClassName;
            fImplementationAssemblyName = implementationAssemblyName;
        }


        /// <summary>
        /// Gets the type of the interface.
        /// </summary>
        /// <returns></returns>
        public Type GetInterfaceType()
        {
            // An empty assembly name returns null without loading anything. Assembly.Load throws
            // if the assembly cannot be found, and GetType returns null for an unknown type name.
            if (!string.IsNullOrEmpty(fInterfaceAssemblyName))
            {
                System.Reflection.Assembly lAssembly = System.Reflection.Assembly.Load(fInterfaceAssemblyName);
                // The name must be namespace-qualified and is matched case-sensitively within that
                // one assembly.
                return lAssembly.GetType(fInterfaceName);
            }
            return null;
        }


        /// <summary>
        /// Gets the type of the implementation.
        /// </summary>
        /// <returns></returns>
        public Type GetImplementationType()
        {
            // Mirrors GetInterfaceType: null when no implementation assembly is given, and Load
            // throws if it is missing.
            if (!string.IsNullOrEmpty(fImplementationAssemblyName))
            {
                System.Reflection.Assembly lAssembly = System.Reflection.Assembly.Load(fImplementationAssemblyName);
                return lAssembly.GetType(fImplementationClassName);
            }
            return null;
        }
    }
}
