/*
 * Abstract set of callbacks the host supplies to EditorControl, which forwards editor saves,
 * errors, log lines and window closing to it and pulls textblock lists and previews from it as
 * byte arrays.
 */
using System;

namespace FormEditorControl
{
    public abstract class ControlCallBackClass
    {
        public abstract void Save(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string errorMessage);
        public abstract void Save2(byte[] pXMLByteArray, string usedFieldsList, string usedViewsList, string usedTextblocksList, string usedFormsList, string errorMessage);
        abstract public byte[] getTextblocksXML();
        abstract public byte[] getTextblockContents(UInt32 textblock);
        abstract public byte[] getTextblockPreview(UInt32 textblock);
        public abstract void Error(int pErrorCode, string pErrorMessage);
        public abstract void Log(string message);
        public abstract void Close();
    }
}
