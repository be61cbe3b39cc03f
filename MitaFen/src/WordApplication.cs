/*
 * Wraps a running or newly started Word application in late-bound COM calls. The constructor
 * either attaches to the active instance or creates one, and later members work on the stored
 * applicationCOM reference. Setting OnDocumentBeforeSave subscribes a sink to the application's
 * events once, and that sink calls whatever handler is stored at the time of each save. Failures
 * surface as WordAutomationException carrying the message of the underlying error.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Security.Permissions;

namespace MitaFen {
    internal sealed partial class WordApplication : IDisposable {
        private object applicationCOM;

    [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    public WordApplication(bool mayReuseExisting, bool mayStartNew) {
      try {
        // A null type means the ProgID is not registered, so there is nothing to attach to or
        // start.
        Type application = Type.GetTypeFromProgID("Word.application");
        if(application == null)
          throw new WordAutomationException("Failed to locate Microsoft Word.");

        if(mayReuseExisting) {
          object documents = null;
          object activeWindow = null;

          try {
            applicationCOM = Marshal.GetActiveObject("Word.application");

            documents = applicationCOM.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, applicationCOM, null, CultureInfo.InvariantCulture);
            int count = (int)documents.GetType().InvokeMember("Count", BindingFlags.GetProperty, null, documents, null, CultureInfo.InvariantCulture);
            // An instance that has open documents but an empty active window caption is released
            // and treated as unusable. With zero documents it is kept without checking the window.
            if(count != 0) {
              activeWindow = applicationCOM.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, applicationCOM, null, CultureInfo.InvariantCulture);
              if(String.IsNullOrEmpty((string)activeWindow.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, activeWindow, null, CultureInfo.InvariantCulture))) {
                Marshal.ReleaseComObject(applicationCOM);
                applicationCOM = null;
              }
            }
          }
          catch {
            if(applicationCOM != null) {
              Marshal.ReleaseComObject(applicationCOM);
              applicationCOM = null;
            }
          }
          finally {
            if(documents != null)
              Marshal.ReleaseComObject(documents);
            if(activeWindow != null)
              Marshal.ReleaseComObject(activeWindow);
          }

          // Reaching here with no instance is an error only when starting a new one is forbidden;
          // otherwise the next block creates it.
          if(applicationCOM == null && !mayStartNew)
            throw new WordAutomationException("Failed to retrieve existing Word application instance.");
        }

        if(applicationCOM == null) {
          if(mayStartNew) {
            applicationCOM = Activator.CreateInstance(application);
            if(applicationCOM == null)
              throw new WordAutomationException("Failed to start new Word application instance.");
          }
        }
      }
      catch(TargetInvocationException e) {
        throw new WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordAutomationException(e.Message);
      }
    }

    public object InnerObject {
      get {
        return applicationCOM;
      }
    }

    public bool Visible {
      set {
        try {
          applicationCOM.GetType().InvokeMember("Visible", BindingFlags.SetProperty, null, applicationCOM, new object[] { value }, CultureInfo.InvariantCulture);
        }
        catch(TargetInvocationException e) {
          throw new WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordAutomationException(e.Message);
        }
      }
    }

    /// <summary>
    /// The delegate that will be invoked if Word is going to save a document, providing an opportunity
    /// to disable the saving operation entirely by returning true from the handler.
    /// </summary>
    public DocumentBeforeSaveHandler OnDocumentBeforeSave {
      get {
        return documentBeforeSave;
      }
      set {
        try {
          // The field is stored before subscribing, so the sink created below reads the latest
          // handler on every save, and later assignments need no new subscription.
          this.documentBeforeSave = value;
          // No support for the "unset after being set" case.
          if(applicationConnection == null && value != null) {
            System.Runtime.InteropServices.ComTypes.IConnectionPointContainer icpc = applicationCOM as System.Runtime.InteropServices.ComTypes.IConnectionPointContainer;
            icpc.FindConnectionPoint(ref DIID_ApplicationEvents, out applicationConnection);
            this.applicationEventSink = new WordApplicationEventsSink();
            this.applicationEventSink.OnSave = new WordApplicationEventsSink.SaveInvoker(delegate(object com) {
              // The COM document is wrapped only for the call and disposed afterwards, releasing
              // that reference. With no handler stored, the save is not blocked.
              if (documentBeforeSave != null)
                using (WordDocument document = new WordDocument(com))
                  return documentBeforeSave(this, document);
              else
                return false;
            });
            applicationConnection.Advise(applicationEventSink, out applicationCookie);
          }
        }
        catch(TargetInvocationException e) {
          throw new WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordAutomationException(e.Message);
        }
      }
    }  
    
    [global::System.SerializableAttribute()]
    public sealed class WordAutomationException : Exception {
      internal WordAutomationException(string msg) : base(msg) {}
      /// <summary>
      /// Used by serialization to rebuild the exception.
      /// </summary>
      private WordAutomationException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base (info, context) {}
    }

    public delegate bool DocumentBeforeSaveHandler(WordApplication word, WordDocument document);
  }
}
