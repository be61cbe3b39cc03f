// Request accounting script of the CCM settings: appends each completed request to accounting.txt.
using System;
using System.Collections;
using System.IO;
using System.Reflection.Emit;
using IxleRen.Common.Types;

/// <summary>
/// Writes to the same accounting.txt as CommunicationAccounting, so both kinds of line land in one
/// file in call order. They are told apart by their leading word.
/// </summary>
public class RequestAccounting : IMonalisaScript
{
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "RequestAccounting.cs"; } }
    public bool DebugMode { get { return false; } }
    /// <summary>
    /// Execute casts ContextObject to this interface, so a context of another type makes the cast
    /// throw InvalidCastException.
    /// </summary>
    public Type ContextInterfaceType { get { return typeof(IRequestAccountingScriptContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        IAccountedRequest request = ((IRequestAccountingScriptContext)ContextObject).Request;
        // Each value is formatted with its ToString, giving a line such as "request R1
        // communications=2 success=True". It is appended to accounting.txt in the working
        // directory.
        File.AppendAllText("accounting.txt", string.Format("request {0} communications={1} success={2}\n",
            request.Reference, request.DistributedCommunicationsCount, request.Success));
    }
}
