using System;
using System.Security.Permissions;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;
using System.Reflection;
using IComConnectionPoint = System.Runtime.InteropServices.ComTypes.IConnectionPoint;
using IComConnectionPointContainer = System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;


namespace MitaFen {
    internal sealed partial class OpenWordDocument: WordDocument {
    /// <summary>
    /// The base constructor opens localFileName before any property here is set.
    /// </summary>
    public OpenWordDocument(
      string name,
      string originalLocation, 
      WordApplication wordApplication, 
      string localFileName, 
      FileAccessStyles accessStyle): base(wordApplication, localFileName) {
      this.Name = name;
      this.OriginalLocation = originalLocation;
      this.Application = wordApplication;
      this.LocalFileName = localFileName;
      this.FileAccessStyle = accessStyle;
    }

    /// <summary>
    /// Requests that success on a save operation should raise a COM event.
    /// </summary>
    public bool NotifyOnSave { get; set; }

    /// <summary>
    /// The name of the file with a .doc or .docx extension.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// The path+name of the file or URI.
    /// </summary>
    public string OriginalLocation { get; private set; }
    /// <summary>
    /// The path to the temporary copy that is actually open.
    /// </summary>
    public string LocalFileName { get; private set; }

    /// <summary>
    /// Shared with the caller; disposing this document does not dispose the application.
    /// </summary>
    public WordApplication Application { get; private set; }

    public FileAccessStyles FileAccessStyle { get; private set; }

    /// <summary>
    /// Requests that closing a document should raise a COM event.
    /// </summary>
    public bool NotifyOnClose { get; set; }

    /// <summary>
    /// The delegate that will be invoked when the document is closed.
    /// </summary>
    public OnCloseHandler OnClose {
      get {
        return onClose;
      }
      set {
        try {
          // Connects the close event sink on first assignment only; later assignments just swap
          // onClose, so null silences callbacks without disconnecting.
          if(documentConnection == null) {
            // Needs the document to support connection points; otherwise icpc is null and the call
            // fails as WordAutomationException.
            IComConnectionPointContainer icpc = ComObject as IComConnectionPointContainer;
            icpc.FindConnectionPoint(ref DIID_DocumentEvents, out documentConnection);
            this.documentEventSink = new WordDocumentEventsSink();
            // Reads onClose when the event fires, not when it is subscribed, so the latest
            // assigned handler is used.
            documentEventSink.OnClose += delegate() {
              if(onClose != null)
                onClose(this);
              return;
            };
            documentConnection.Advise(documentEventSink, out documentCookie);
          }
          onClose = value;
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
      }
    }

    public delegate void OnCloseHandler(WordDocument document);
  }
}
