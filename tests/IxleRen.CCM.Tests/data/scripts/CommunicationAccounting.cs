// Communication accounting script of the CCM settings: appends each distributed communication to accounting.txt.
using System;
using System.Collections;
using System.IO;
using System.Reflection.Emit;
using IxleRen.Common.Types;

public class CommunicationAccounting : IMonalisaScript
{
    /// <summary>
    /// A new empty Hashtable is returned on every read, so nothing stored in it is kept.
    /// </summary>
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "CommunicationAccounting.cs"; } }
    public bool DebugMode { get { return false; } }
    /// <summary>
    /// Execute casts ContextObject to this interface, so the context given to the script must
    /// implement it or the cast throws InvalidCastException.
    /// </summary>
    public Type ContextInterfaceType { get { return typeof(ICommunicationAccountingScriptContext); } }

    /// <summary>
    /// The dynamic method argument is ignored, and both overloads do the same work.
    /// </summary>
    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        IAccountedCommunication communication = ((ICommunicationAccountingScriptContext)ContextObject).Communication;
        // AppendAllText creates accounting.txt, resolved against the current working directory, if
        // it is missing. It then adds one line such as "communication R1/L1 channel=Mail", ending
        // in a bare "\n".
        File.AppendAllText("accounting.txt", string.Format("communication {0}/{1} channel={2}\n",
            communication.CorrespondenceReference, communication.Label, communication.Channel));
    }
}
