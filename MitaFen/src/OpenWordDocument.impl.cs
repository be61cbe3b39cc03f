/*
 * Adds teardown and foreground handling to the open-document wrapper. The connection point, cookie
 * and sink fields are filled by the OnClose setter when a close handler is first attached. Dispose
 * undoes that subscription before the base class releases the document's COM object.
 * ForceToForeground reads window captions through late-bound calls to find Word's window.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Web;
using System.Reflection;
using System.Globalization;

namespace MitaFen {
    internal sealed partial class OpenWordDocument {
    /// <summary>
    /// Identifier of the event interface that the OnClose setter asks the document's connection
    /// point container for.
    /// </summary>
    private static Guid DIID_DocumentEvents = new Guid("000209f6-0000-0000-C000-000000000046");
    private IConnectionPoint documentConnection;
    /// <summary>
    /// Zero means no Advise has succeeded, so Dispose skips Unadvise.
    /// </summary>
    private int documentCookie;
    private OnCloseHandler onClose;
    private WordDocumentEventsSink documentEventSink;

    public override void Dispose() {
      try {
        if(documentConnection != null) {
          if(documentCookie != 0) {
            documentConnection.Unadvise(documentCookie);
            documentCookie = 0;
          }
          documentConnection = null;
        }
      }
      finally {
        // In finally so the document's COM reference is released even when Unadvise throws.
        base.Dispose();
      }
    }

    /// <summary>
    /// Moves Word to foreground of the window manager.
    /// </summary>
    [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    internal bool ForceToForeground() {
      Application.Visible = true;
      Application.Activate();
      ActiveWindowState = WordDocument.WindowState.wdWindowStateMaximize;

      object window = null;
      try {
        window = this.ComObject.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, this.ComObject, null, CultureInfo.InvariantCulture);
        string wordTitle = (string)window.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, window, null, CultureInfo.InvariantCulture);
        string applicationTitle = (string)Application.InnerObject.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, Application.InnerObject, null, CultureInfo.InvariantCulture);
        // The title is built as document caption, a dash, then application caption: for captions
        // "Report.docx" and "Word" the search text is "Report.docx - Word". The helper's result is
        // returned as is.
        return Util.ForceWindowToForeground("OPUSAPP", wordTitle + " - " + applicationTitle);
      }
      catch(TargetInvocationException e) {
        throw new WordApplication.WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordApplication.WordAutomationException(e.Message);
      }
      finally {
        if(window != null)
          Marshal.ReleaseComObject(window);
      }
    }
  }
}
