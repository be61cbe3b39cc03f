using System;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

namespace ContentWizardEditorXBAP
{
    /// <summary>
    /// Exposes to be called from client-side javascript and notifies client-side javascript that a call to server-side code is complete.
    /// </summary>
    [ComVisible(true)]
    public sealed class GetDataStructureXml : HostPageCallBase
    {
        private readonly Object _hostPage;
        private readonly HostPageCallHelper<Tuple<byte[], string>> _callHelper;

        /// <param name="hostPage">The client-side object that will notify about the completion of the call to server-side code via the setGetDataStructureXmlCompleteHandler().</param>
        public GetDataStructureXml(Object hostPage)
        {
            _callHelper = CreateHelper<Tuple<byte[], string>>();
            _hostPage = hostPage;

            dynamic page = hostPage;
            // Registering here means the page can report completion as soon as any call is made.
            // The page object must expose cwe with this method.
            page.cwe.setGetDataStructureXmlCompleteHandler(this);
        }

        public byte[] Execute(out string dataStructureName)
        {
            dynamic page = _hostPage;
            // The callback result arrives through Invoke, and the helper hands it back here as the
            // tuple.
            var task = _callHelper.Execute(() => page.cwe.getDataStructureXml());

            dataStructureName = task.Item2;
            return task.Item1;
        }

        /// <summary>
        /// Called from client-side javascript via interop when the call to server-side code is complete.
        /// </summary>
        [DispId(0)] // When this object is set as a handler via client-side javascript, it may be invoked without a method name, as the default member is fetched.
        public void Invoke(bool isError, dynamic data)
        {
            _callHelper.Invoke(isError,
                () => new Tuple<byte[], string>(
                    Convert.FromBase64String((string)data.xml),
                    data.dataStructureName
                )
            );
        }
    }
}
