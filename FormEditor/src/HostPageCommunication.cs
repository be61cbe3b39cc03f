/*
 * Implements the editor's callback class by forwarding each call to the fe object of the dynamic
 * host, so each member is bound at run time and a missing script method only shows up when it is
 * called. Outgoing XML is encoded as base64 text, and incoming base64 is decoded, with a null or
 * empty reply becoming null.
 */
using System;
using FormEditorControl;

namespace FormEditor
{
    /// <summary>
    /// Answers the editor's calls through the script object of the host page (parent.fe); byte
    /// arrays cross the page as base64 text.
    /// </summary>
    public class HostPageCommunication : ControlCallBackClass
    {
        private readonly dynamic myHost;

        public HostPageCommunication(dynamic host)
        {
            myHost = host;
        }

        /// <summary>
        /// Anything that is not a string, null included, counts as no data; a non-empty string that
        /// is not valid base64 makes Convert.FromBase64String throw FormatException.
        /// </summary>
        private static byte[] bytes(object base64)
        {
            string text = base64 as string;
            return string.IsNullOrEmpty(text) ? null : Convert.FromBase64String(text);
        }

        /// <summary>
        /// Passes empty lists of used text blocks and forms to Save2, so the host always receives
        /// the same six-argument save call.
        /// </summary>
        public override void Save(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string errorMessage)
        {
            Save2(pXMLByteArray, usedFieldsList, usedViewsList, "", "", errorMessage);
        }

        public override void Save2(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string usedTextblocksList, string usedFormsList, string errorMessage)
        {
            // Convert.ToBase64String throws ArgumentNullException on a null array, so the editor
            // must hand over the XML.
            myHost.fe.save(Convert.ToBase64String(pXMLByteArray), usedFieldsList, usedViewsList, usedTextblocksList, usedFormsList, errorMessage);
        }

        public override byte[] getTextblocksXML()
        {
            return bytes(myHost.fe.getTextblocksXml());
        }

        public override byte[] getTextblockContents(UInt32 textblock)
        {
            return bytes(myHost.fe.getTextblockContents(textblock));
        }

        public override byte[] getTextblockPreview(UInt32 textblock)
        {
            return bytes(myHost.fe.getTextblockPreview(textblock));
        }

        public override void Error(int pErrorCode, string pErrorMessage)
        {
            myHost.fe.error(pErrorCode, pErrorMessage);
        }

        public override void Log(string message)
        {
            myHost.fe.log(message);
        }

        public override void Close()
        {
            myHost.fe.close();
        }
    }
}
