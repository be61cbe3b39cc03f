using System.Runtime.InteropServices;

namespace ContentWizardEditorXBAP
{
    /// <summary>
    /// Base of the objects that call a function of the client-side page and are called back by it
    /// when the call is complete.
    /// </summary>
    [ComVisible(true)]
    public abstract class HostPageCallBase
    {
        protected HostPageCallHelper<T> CreateHelper<T>()
        {
            return new HostPageCallHelper<T>();
        }
    }
}
