/*
 * Releases the wrapped document reference. Setting ComObject to null makes a second Dispose do
 * nothing, and overrides such as the open-document wrapper run their own cleanup first.
 */
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace MitaFen {
       internal partial class WordDocument {
    [EnvironmentPermissionAttribute(SecurityAction.LinkDemand, Unrestricted=true)]
    public virtual void Dispose() {
      if(ComObject != null) {
        Marshal.ReleaseComObject(ComObject);
        ComObject = null;
      }
    }

    public enum WindowState{
      wdWindowStateNormal = 0,
      wdWindowStateMaximize = 1,
      wdWindowStateMinimize = 2
    }
  }
}
