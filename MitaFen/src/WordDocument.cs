/*
 * Wraps one Word document COM object and exposes a few of its properties and methods through
 * late-bound reflection calls. A document can be opened through a WordApplication or adopted from
 * an existing COM reference, such as one delivered by an event. Each member reads ComObject at
 * call time. Errors, including use after Dispose has set ComObject to null, come out as
 * WordAutomationException.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Globalization;
using System.Security.Permissions;

namespace MitaFen {
    internal partial class WordDocument : IDisposable {
        public WordDocument(WordApplication word, string path) {
      if (word == null)
        throw new ArgumentNullException("word");
      // Only the document reference is taken from the wrapper that OpenDocument returns; a null
      // word fails before anything is opened.
      ComObject = word.OpenDocument(path).ComObject;
    }

    /// <summary>
    /// Adopts the given reference, so this wrapper's Dispose releases it.
    /// </summary>
    public WordDocument(object comDocument) {
      if (comDocument == null)
        throw new ArgumentNullException("comDocument");
      ComObject = comDocument;
    }

    /// <summary>
    /// Set to null by Dispose.
    /// </summary>
    public object ComObject { get; private set; }

    public bool ReadOnly {
      get {
        try {
          return (bool)ComObject.GetType().InvokeMember("ReadOnly", BindingFlags.GetProperty, null, ComObject, null, CultureInfo.InvariantCulture);
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
      }
    }

    /// <summary>
    /// Setting true makes Word treat the document as unchanged, so it will not prompt to save;
    /// setting false marks it as modified.
    /// </summary>
    public bool Saved {
      get {
        try {
          return (bool)ComObject.GetType().InvokeMember("Saved", BindingFlags.GetProperty, null, ComObject, null, CultureInfo.InvariantCulture);
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
      }
      set {
        try {
          ComObject.GetType().InvokeMember("Saved", BindingFlags.SetProperty, null, ComObject, new object[] { value }, CultureInfo.InvariantCulture);
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
      }
    }

    public string FullName {
      get {
        try {
          return ((string)ComObject.GetType().InvokeMember("FullName", BindingFlags.GetProperty, null, ComObject, null, CultureInfo.InvariantCulture));
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
      }
    }

    /// <summary>
    /// Write-only. The enum value is passed to the active window's WindowState, and its numbers
    /// follow Word's window state constants.
    /// </summary>
    public WindowState ActiveWindowState {
      [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
      set {
        object window = null;
        try {
          window = ComObject.GetType().InvokeMember("ActiveWindow", BindingFlags.GetProperty, null, ComObject, null, CultureInfo.InvariantCulture);
          window.GetType().InvokeMember("WindowState", BindingFlags.SetProperty, null, window, new object[] { value }, CultureInfo.InvariantCulture);
        }
        catch(TargetInvocationException e) {
          throw new WordApplication.WordAutomationException(e.InnerException.Message);
        }
        catch(Exception e) {
          throw new WordApplication.WordAutomationException(e.Message);
        }
        finally {
          // The window object is released whether or not setting the state succeeded; the document
          // reference stays held.
          if(window != null)
            Marshal.ReleaseComObject(window);
        }
      }
    }

    public void Save() {
      try {
        ComObject.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, ComObject, null, CultureInfo.InvariantCulture);
      }
      catch(TargetInvocationException e) {
        throw new WordApplication.WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordApplication.WordAutomationException(e.Message);
      }
    }

    public void PrintOut(bool inBackground) {
      try {
        // inBackground goes in as Word's first PrintOut argument, which chooses whether printing
        // runs in the background while the call returns.
        ComObject.GetType().InvokeMember("PrintOut", BindingFlags.InvokeMethod, null, ComObject, new object[] { inBackground }, CultureInfo.InvariantCulture);
      }
      catch(TargetInvocationException e) {
        throw new WordApplication.WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordApplication.WordAutomationException(e.Message);
      }
    }

    public void Close() {
      try {
        // Close is called with no arguments, so Word decides how unsaved changes are handled; the
        // COM reference is still held until Dispose.
        ComObject.GetType().InvokeMember("Close", BindingFlags.InvokeMethod, null, ComObject, null, CultureInfo.InvariantCulture);
      }
      catch(TargetInvocationException e) {
        throw new WordApplication.WordAutomationException(e.InnerException.Message);
      }
      catch(Exception e) {
        throw new WordApplication.WordAutomationException(e.Message);
      }
    }

  }
}
