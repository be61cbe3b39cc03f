// Filter script of the sample: puts the open jobs into envelopes, one envelope per process, with
// postage from the "Standard" postage definition and Printer1 for their jobs, and makes a stack of
// those envelopes (type 50, OMR type A).
using System;
using System.Collections;
using System.Reflection.Emit;
using IxleRen.Common.Types;

public class LetterFilter : IMonalisaScript
{
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "LetterFilter.cs"; } }
    public bool DebugMode { get { return false; } }
    public Type ContextInterfaceType { get { return typeof(IOdinFilterComponentContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        IOdinFilter filter = ((IOdinFilterComponentContext)ContextObject).Filter;
        filter.DefinePrinterByName("Printer1", IxleRenObjectType.Printer);
        filter.DefinePostageDefinitionByName("Standard");

        IOdinEnvelope envelopes = filter.EnumEnvelopes();
        envelopes.Init("ODJ_PROCESS_ID",
            "Select * From ODIN_JOB Where ODJ_ENV_ID Is Null And ODJ_STACK_ID Is Null And ODJ_FORM_NAME <> 'Notice' Order By ODJ_PROCESS_ID, ODJ_ID",
            string.Empty, string.Empty);
        envelopes.StartTransaction();
        try
        {
            while (envelopes.ReadNextEnvelope() > 0)
            {
                // The jobs of the envelope are printed on Printer1 (an online printer: type 1).
                for (envelopes.First(); !envelopes.Eof(); envelopes.Next())
                {
                    envelopes.SetField("ODJ_PRINTER_OID", "PRN-1");
                    envelopes.SetField("ODJ_PRINTER_NAME", "Printer1");
                    envelopes.SetField("ODJ_PRINTER_TYPE", "1");
                }
                envelopes.CreateEnv();
            }
            envelopes.Commit();
        }
        catch
        {
            envelopes.Rollback();
            throw;
        }
        finally
        {
            ((IDisposable)envelopes).Dispose();
        }

        filter.SetParam("FILTERNAME", "Letters");
        filter.SetParam("STACKTYPE", 50);
        filter.SetParam("OMR_TYPE", "A");
        filter.SetParam("UPDATE_SQL", "Update ODIN_ENVELOPE Set ODE_STACK_ID = :StackId Where ODE_STACK_ID Is Null");
        filter.Gen_Stack(string.Empty, string.Empty);
    }
}
