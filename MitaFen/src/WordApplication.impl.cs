/*
 * Supplies the application wrapper's teardown and its command methods. Dispose first detaches the
 * save-event subscription set up by OnDocumentBeforeSave, then releases the application reference.
 * Activate, OpenDocument, Quit and SetDefaultPrinter each issue one late-bound call chain on
 * applicationCOM and convert errors to WordAutomationException.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Permissions;
using System.Globalization;

namespace MitaFen {
    internal sealed partial class WordApplication : IDisposable{
    private static Guid DIID_ApplicationEvents = new Guid("000209fe-0000-0000-C000-000000000046");
    private System.Runtime.InteropServices.ComTypes.IConnectionPoint applicationConnection = null;
    /// <summary>
    /// Stays zero until Advise hands back a cookie; Dispose uses zero to tell that there is nothing
    /// to unadvise.
    /// </summary>
    private int applicationCookie = 0;
    private WordApplicationEventsSink applicationEventSink;
    private DocumentBeforeSaveHandler documentBeforeSave;

    [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    public void Dispose() {
      try{
        if(applicationConnection != null) {
          if(applicationCookie != 0) {
            applicationConnection.Unadvise(applicationCookie);
            applicationCookie = 0;
          }
          applicationConnection = null;
        }
      }
      finally { 
        // Runs in finally so the application reference is released even if Unadvise throws.
        // Nulling it makes a repeated Dispose a no-op.
        if(applicationCOM != null) {
          Marshal.ReleaseComObject(applicationCOM);
          applicationCOM = null;
        }
      }
    }

    public void Activate() {
      try {
        applicationCOM.GetType().InvokeMember("Activate", BindingFlags.InvokeMethod, null, applicationCOM, null, CultureInfo.InvariantCulture);
      }
      catch(TargetInvocationException e) {
        throw new WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordAutomationException(e.Message);
      }
    }

    [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    public WordDocument OpenDocument(string path) {
      object documents = null;
      try {
        documents = applicationCOM.GetType().InvokeMember("Documents", BindingFlags.GetProperty, null, applicationCOM, null, CultureInfo.InvariantCulture);
        // The path is the only argument, so Word applies its own defaults for every other Open
        // parameter.
        object doc = documents.GetType().InvokeMember("Open", BindingFlags.InvokeMethod, null, documents, new object[] { path }, CultureInfo.InvariantCulture);
        if(doc == null)
          throw new WordAutomationException("Word could not open this file." + Environment.NewLine + Environment.NewLine + "(" + path + ")");
        // The returned wrapper holds the document reference and the caller must dispose it; only
        // the temporary Documents collection is released here.
        return new WordDocument(doc);
      }
      catch(TargetInvocationException e) {
        throw new WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordAutomationException(e.Message);
      }
      finally {
        if(documents != null) 
          Marshal.ReleaseComObject(documents);
      }
    }

    public void Quit() {
      try {
        // Quit closes Word itself, but the applicationCOM reference is not released here, so
        // Dispose is still needed.
        applicationCOM.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, applicationCOM, null, CultureInfo.InvariantCulture);
      }
      catch(TargetInvocationException e) {
        throw new WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordAutomationException(e.Message);
      }
    }

    public string SetDefaultPrinter(string printer) {
      try {
        // Read before the change so the caller gets the old printer back and can restore it with a
        // second call.
        string prevPrinter = (string)applicationCOM.GetType().InvokeMember("ActivePrinter", BindingFlags.GetProperty, null, applicationCOM, null, CultureInfo.InvariantCulture);
        object dialogs = applicationCOM.GetType().InvokeMember("Dialogs", BindingFlags.GetProperty, null, applicationCOM, null, CultureInfo.InvariantCulture);
        object dialog = dialogs.GetType().InvokeMember("Item", BindingFlags.InvokeMethod, null, dialogs, new object[]{/* wdDialogFilePrintSetup */ 97}, CultureInfo.InvariantCulture);
        dialog.GetType().InvokeMember("Printer", BindingFlags.SetProperty, null, dialog, new object[] {printer}, CultureInfo.InvariantCulture);
        // Limits the change to Word's active printer rather than the system default printer.
        dialog.GetType().InvokeMember("DoNotSetAsSysDefault", BindingFlags.SetProperty, null, dialog, new object[] { true }, CultureInfo.InvariantCulture);
        dialog.GetType().InvokeMember("Execute", BindingFlags.InvokeMethod, null, dialog, null, CultureInfo.InvariantCulture);
        return prevPrinter;
      }
      catch(TargetInvocationException e) {
        throw new WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordAutomationException(e.Message);
      }
    }
  }
}
