// Filter script of the sample: makes a print stack (type 0) of the open notices, for Printer1.
using System;
using System.Collections;
using System.Reflection.Emit;
using IxleRen.Common.Types;

/// <summary>
/// A filter script the host runs through IMonalisaScript: Execute sets up the filter taken from
/// ContextObject and then asks it to generate the stack, and the DynamicMethod overload ignores its
/// argument and runs the same code.
/// </summary>
public class NoticeFilter : IMonalisaScript
{
    /// <summary>
    /// Each read returns a new empty Hashtable, so nothing stored through it is kept.
    /// </summary>
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "NoticeFilter.cs"; } }
    public bool DebugMode { get { return false; } }
    public Type ContextInterfaceType { get { return typeof(IOdinFilterComponentContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        // ContextObject must be an IOdinFilterComponentContext, or this cast throws.
        IOdinFilter filter = ((IOdinFilterComponentContext)ContextObject).Filter;
        filter.DefinePrinterByName("Printer1", IxleRenObjectType.Printer);
        filter.SetParam("FILTERNAME", "Notices");
        filter.SetParam("STACKTYPE", 0);
        // The Where clause leaves out jobs that already have a stack or envelope id.
        filter.SetParam("UPDATE_SQL", "Update ODIN_JOB Set ODJ_STACK_ID = :StackId, ODJ_PRINTER_OID = :PrinterOId, ODJ_PRINTER_NAME = :PrinterName, ODJ_PRINTER_TYPE = :PrinterType"
            + " Where ODJ_STACK_ID Is Null And ODJ_ENV_ID Is Null And ODJ_FORM_NAME = 'Notice'");
        filter.Gen_Stack(string.Empty, string.Empty);
    }
}
