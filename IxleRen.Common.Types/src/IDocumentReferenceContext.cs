namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions

    /// <summary>
    /// Script-facing view of one document reference. Several flags come in pairs, a bool for code
    /// and a string with a German script alias: Visible and VisibleS (Sichtbar), Expandable and
    /// ExpandableS (Aufklappen). Each pair carries the same documentation.
    /// </summary>
    public interface IDocumentReferenceContext : ITextSystemCommonContext
    {
        #region Properties
        /// <summary>
        /// This property via script: Content
        /// </summary>
        [ScriptAliasName("Inhalt")]
        string Content { get; set; }

        /// <summary>
        /// This property via script: Sorting
        /// </summary>
        [ScriptAliasName("Sortierung")]
        string Sorting { get; set; }

        /// <summary>
        /// This property via script: Grouping
        /// </summary>
        [ScriptAliasName("Gruppierung")]
        string Grouping { get; set; }

        /// <summary>
        /// This property via script: NumberOfCopies
        /// </summary>
        [ScriptAliasName("AnzahlKopien")]
        int NumberOfCopies { get; set; }

        /// <summary>
        /// Archivierung eines Ds-Rs
        /// </summary>
        bool DoArchive { get; set; }

        /// <summary>
        /// This property is for testing Ds-Rs objects
        /// </summary>
        bool IsCopy { get; }

        /// <summary>
        /// Settable, while ProtectDocument below is read-only. Scripts can supply a password here
        /// but cannot switch protection through this interface.
        /// </summary>
        string Password { get; set; }

        bool ProtectDocument { get; }

        bool RemoveDocumentUnprotectArea { get; }

        /// <summary>
        /// Read-only, like the two protection flags above it.
        /// </summary>
        bool ThrowErrorOnMissingContentControl { get; }

        /// <summary>
        /// Same string property as ITextDocumentContext.CustomIndex and the customIndex argument of
        /// the AddDocument methods.
        /// </summary>
        string CustomIndex { get; set; }

        /// <summary>
        /// This property is used as a part of the DOCOUT handling. The property defines
        /// a number of transport pools to which this document should be send. This allows
        /// segmenting freshly produced PDFs in several groups that may then further be
        /// processed by the next path element(s) automatically.
        /// </summary>
        /// <remarks>
        /// When this property is set then the document will not be immediately written
        /// to disk; instead it will be sent to the virtual message queue in order to be
        /// picked up by the right OUTOUT process. Depending on the kind of transport a
        /// log record will be written to the protocol database under the given O4S transport
        /// OId.
        /// </remarks>
        string TransportPools { get; set; }

        /// <summary>
        /// Get or set the visible flag for this Ds-Rs instance. At the present time the
        /// flag defines whether this document will be contained in
        /// a document bundle that will be sent to the download destination's user's inbox.
        /// </summary>
        [ScriptAliasName("Sichtbar")]
        string VisibleS { get; set; }

        /// <summary>
        /// Get or set the visible flag for this Ds-Rs instance. At the present time the
        /// flag defines whether this document will be contained in
        /// a document bundle that will be sent to the download destination's user's inbox.
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Get or set the expandable flag for this Ds-Rs instance. At the present time the
        /// flag defines whether a document bundle that will be sent to the download destination's
        /// user's inbox will be shown expanded.
        /// </summary>
        [ScriptAliasName("Aufklappen")]
        string ExpandableS { get; set; }

        /// <summary>
        /// Get or set the expandable flag for this Ds-Rs instance. At the present time the
        /// flag defines whether a document bundle that will be sent to the download destination's
        /// user's inbox will be shown expanded.
        /// </summary>
        bool Expandable { get; set; }

        /// <summary>
        /// This property via script: Title
        /// </summary>
        [ScriptAliasName("Titel")]
        string Title { get; set; }

        /// <summary>
        /// The insertion rule as a string, while the AddDocument methods take a TextInsertionRule
        /// enum.
        /// </summary>
        string InsertionRule { get; set; }

        /// <summary>
        /// Read-only. Compare InsertObject and IsInserted on the base context.
        /// </summary>
        bool IsActivated { get; }
        #endregion

        #region Methods

        /// <summary>
        /// This method allows to specify an option for 'lastInserPoint' so that it remains
        /// possible to use the method in a Calvetro version 4 path element.
        /// </summary>
        void SetArchiveAttribute(string name, string value);
        #endregion

        #region Methods for vtd-xml-path

        /// <summary>
        /// Read-only. IDocumentCollectionContext exposes the same group name and index pair.
        /// </summary>
        string DocumentGroupName { get; }

        /// <summary>
        /// A string, so indexes compare as text: "10" sorts before "9".
        /// </summary>
        string DocumentGroupIndex { get; }

        /// <summary>
        /// The printer name is read-only here. It changes only through DefinePrinterByName or
        /// DefinePrinterByOId below.
        /// </summary>
        string PrinterName { get; }

        /// <summary>
        /// Settable directly, unlike PrinterName, and also passed as formName to
        /// DefinePrinterByName.
        /// </summary>
        string FormName { get; set; }

        /// <summary>
        /// Also present on ITextDocumentContext and ITextDocumentCollectionManager, as a string in
        /// each.
        /// </summary>
        string MissingObjects { get; }

        /// <summary>
        /// This method is related to the DefinePrinterByName(), please take a look on it.
        /// </summary>
        void DefinePrinterByName(string printerName, IxleRenObjectType printerType, string formName, bool allowChange, OdinPrintTime printTime);

        /// <summary>
        /// This method is related to the DefinePrinterByOId(), please take a look on it.
        /// </summary>
        void DefinePrinterByOId(string printerOId, string formOId, bool allowChange, OdinPrintTime printTime);
        #endregion
    }
    #endregion

    #region old interface definitions
    #endregion
}
