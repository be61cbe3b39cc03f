// Distribution script of the CCM settings (the exit point of the distribution step): lists each distributed
// stack in distribution.txt.
using System;
using System.Collections;
using System.IO;
using System.Reflection.Emit;
using IxleRen.Common.Types;

public class StackDistribution : IMonalisaScript
{
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "StackDistribution.cs"; } }
    public bool DebugMode { get { return false; } }
    /// <summary>
    /// The context type carries its full namespace because only IxleRen.Common.Types is imported.
    /// </summary>
    public Type ContextInterfaceType { get { return typeof(IxleRen.CCM.ICcmDistributionContext); } }

    /// <summary>
    /// The dynamic method argument is ignored, and both overloads do the same work.
    /// </summary>
    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        // Only the Stack of the distribution context is read, and nothing is written back to it.
        IxleRen.CCM.IDistributionStack stack = ((IxleRen.CCM.ICcmDistributionContext)ContextObject).Stack;
        // The department is looked up under the key "Department" in the stack's organisational
        // metadata. string.Format writes a null argument as empty text, so a missing value still
        // yields a line.
        File.AppendAllText("distribution.txt", string.Format("stack {0} channel={1} printer={2} department={3}\n",
            stack.Id, stack.Channel, stack.Printer, stack.GetOrganisationalMetadata("Department")));
    }
}
