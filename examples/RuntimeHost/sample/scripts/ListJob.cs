// Job script of the sample's custom process: adds a line with the stack, envelope, job and form
// of the current job to work/processed.txt.
using System;
using System.Collections;
using System.IO;
using System.Reflection.Emit;
using IxleRen.Common.Types;

/// <summary>
/// A script the host runs through IMonalisaScript: the host sets ContextObject and calls Execute,
/// and the DynamicMethod overload ignores its argument and runs the same code.
/// </summary>
public class ListJob : IMonalisaScript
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
    public string FileName { get { return "ListJob.cs"; } }
    public bool DebugMode { get { return false; } }
    public Type ContextInterfaceType { get { return typeof(IOdinCustomProcessContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        // ContextObject must be an IOdinStackContext, or this cast throws.
        IOdinStackContext context = (IOdinStackContext)ContextObject;
        // The path is relative to the working directory, and nothing happens if the folder already
        // exists.
        Directory.CreateDirectory("work");
        File.AppendAllText("work/processed.txt", string.Format("stack {0} envelope {1} job {2} form {3}{4}",
            context.CurrentStack.GetValue("ODS_ID"), context.CurrentEnvelope.GetValue("ODE_ID"),
            context.CurrentJob.GetValue("ODJ_ID"), context.CurrentJob.GetValue("ODJ_FORM_NAME"), Environment.NewLine));
    }
}
