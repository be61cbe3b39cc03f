// Archive script of the sample: copies the document of the current job into work/archive, named
// after the job id.
using System;
using System.Collections;
using System.IO;
using System.Reflection.Emit;
using IxleRen.Common.Types;

/// <summary>
/// Execute casts ContextObject to IOdinStackContext, although the declared context type is
/// IOdinArchiveContext, so the object set there has to support that cast.
/// </summary>
public class ArchiveJob : IMonalisaScript
{
    /// <summary>
    /// Each read returns a new, empty table.
    /// </summary>
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "ArchiveJob.cs"; } }
    public bool DebugMode { get { return false; } }
    public Type ContextInterfaceType { get { return typeof(IOdinArchiveContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        // The DynamicMethod argument is ignored, so both overloads do the same work.
        Execute();
    }

    public void Execute()
    {
        IOdinReadOnlyDataRow job = ((IOdinStackContext)ContextObject).CurrentJob;
        string file = job.GetValue("ODJ_FILENAME");
        // Both paths are relative to the current directory; CreateDirectory has no effect when the
        // folder already exists.
        Directory.CreateDirectory("work/archive");
        // The copy is named by the job id plus the source file's extension; for example, ODJ_ID 42
        // and a.pdf give work/archive/42.pdf, and an earlier copy is overwritten.
        File.Copy(file, Path.Combine("work/archive", job.GetValue("ODJ_ID") + Path.GetExtension(file)), true);
    }
}
