using System;

namespace RepClientCB
{
    /// <summary>
    /// The callback interface a host hands to the editors: it reads the repository's lookups for
    /// them, stores what they save and hears their log lines, errors and closing.
    /// </summary>
    public interface Interface
    {
        void Log(String message);

        void Close();

        void Error(int errorCode, String errorMessage);

        /// <summary>
        /// Stores a product definition together with the comma-separated lists of what it uses.
        /// </summary>
        void Save2(Byte[] pByteArray,
                   String usedFieldsList,
                   String usedViewsList,
                   String usedTextBlocksList,
                   String usedFormsList,
                   String errorMessage);

        Byte[] getTextblocksXML();

        Byte[] getQFormsXML();

        Byte[] getViewsXML();

        Byte[] getFieldsXML();

        /// <summary>
        /// A comma-separated list of the view filters the host knows.
        /// </summary>
        String getAvailableViewFilters();

        /// <summary>
        /// A zip holding preview.html, textblock XML or finished HTML.
        /// </summary>
        Byte[] getTextblockPreview(uint textblock);

        /// <summary>
        /// The project's data backbone; an empty array when there is none.
        /// </summary>
        Byte[] getDataStructureXML(out String dataStructureName);

        /// <summary>
        /// The data backbone of the shared project that a backbone imports by name.
        /// </summary>
        Byte[] getDataStructureXMLForSharedProj(String name);
    }
}
