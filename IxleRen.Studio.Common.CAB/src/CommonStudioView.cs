using System.Windows.Forms;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Types;

namespace IxleRen.Studio.Common.CAB
{
    /// <summary>
    /// Base of a document view: a control shown in the shell's workspace, driven by its controller.
    /// </summary>
    public class CommonStudioView : UserControl
    {
        private static readonly ITraceSource fTracer = CalvetroTraceSourceFactory.GetTraceSource("modusstudio");

        public CommonStudioController Controller { get; set; }

        protected ITraceSource Tracer
        {
            get { return fTracer; }
        }
    }

    /// <summary>
    /// Base of a view's controller: the link between the view and its document work item.
    /// </summary>
    public class CommonStudioController
    {
        public BasicDocumentWorkItem DocumentWorkItem { get; set; }

        public BasicDocumentWorkItem WorkItem
        {
            get { return DocumentWorkItem; }
        }
    }
}
