// Page script of the CCM streaming step: prints the department of the envelope on every page.
using System;
using System.Collections;
using System.Reflection.Emit;
using IxleRen.Common.Types;

public class StampPage : IMonalisaScript
{
    public IDictionary Variables { get { return new Hashtable(); } }
    public IMonalisaPoolManager PoolInterface { get; set; }
    public IMonalisaDebugger DebugInterface { get; set; }
    public IMonalisaDataManager DataInterface { get; set; }
    public IVirtualDatabase VirtualDatabaseInterface { get; set; }
    public IMonalisaTrace TraceInterface { get; set; }
    public object ContextObject { get; set; }
    public string FileName { get { return "StampPage.cs"; } }
    public bool DebugMode { get { return false; } }
    /// <summary>
    /// Execute casts ContextObject to this interface, so the caller must pass a page context.
    /// </summary>
    public Type ContextInterfaceType { get { return typeof(IxleRen.CCM.ICcmPageContext); } }

    public void Execute(DynamicMethod dynamicMethod)
    {
        Execute();
    }

    public void Execute()
    {
        // Here the context object is the page itself, not a holder of it as in the accounting
        // scripts.
        IxleRen.CCM.ICcmPageContext page = (IxleRen.CCM.ICcmPageContext)ContextObject;
        // The drawing is bracketed: EditPage comes first, then TextOut, then Post.
        page.EditPage();
        // The text starts at the fixed position (96, 1080) on every page, and the two false
        // arguments are the same on each call.
        page.TextOut(96, 1080, "Department " + page.GetOrganisationalMetadata("Department"), false, false);
        page.Post();
    }
}
