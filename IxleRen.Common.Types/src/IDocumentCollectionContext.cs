namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// This is the top level context that is used to create documents. Every script has
    /// an implicit reference to the [DErs] object that implements this class.
    /// </summary>
    public interface IDocumentCollectionContext : ITextSystemCommonContext {
        
        /// <summary>
        /// Get or set the name of the user who will be the download recipient for the document
        /// bundle that will be prcessed under the control of this script.
        /// </summary>
        [ScriptAliasName("DestUser")]
        string DestinationUser { get; set; }
        
        /// <summary>
        /// Get or set the name of the group that will be the download recipient for the document
        /// bundle that will be prcessed under the control of this script.
        /// </summary>
        [ScriptAliasName("DestUserGroup")]
        string DestinationGroup { get; set; }
        
        /// <summary>
        /// When this property is set to True it will have the effect that the E-Rs that
        /// depend on this D-Rs will not be included in the document bundle that is sent
        /// to the download recipient (see [DigitalSigning] for an explanation of the actual
        /// use)
        /// </summary>
        bool BlockBundle { get; set; }
        
        /// <summary>
        /// Return the script-tags of any D-Rs that refer to Ds instances that have remained
        /// relevant after the script has been processed.
        /// </summary>
        string Documents { get; }
        
        /// <summary>
        /// Return the content attributes from any D-Rs that refer to Ds instances that have
        /// remained relevant after the script has been processed.
        /// </summary>
        string DocumentNames { get; }
        
        /// <summary>
        /// Return the script-tags of any D-Rs that refer to Ds instances that were originally
        /// present in the E-Rs regardless of whether they have remained relevant after the
        /// script has been processed.
        /// </summary>
        string AllDocuments { get; }
        
        /// <summary>
        /// Return the content attributes from any D-Rs that refer to Ds instances that were
        /// originally present in the E-Rs regardless of whether they have remained relevant
        /// after the script has been processed.
        /// </summary>
        string AllDocumentNames { get; }
        
        /// <summary>
        /// Get the document's archive string.
        /// </summary>
        /// <value><b>String</b>: . Set: Sets the document's archive string.</value>
        /// <remarks>
        /// The 'Get' part of this property is obsolete and will be removed in a future release. 
        /// </remarks>
        [ScriptAliasName("Inhalt")]
        string ArchiveData { get; set; }
        
        /// <summary>
        /// Sets any archive attribute, that is valid for an embedded Ds instance in a specific
        /// D-Rs instance.
        /// </summary>
        void SetArchiveAttribute(string name, string value);
        
        /// <summary>
        /// Re-assignes the D-Ers to the data object specified.
        /// </summary>
        void SetDataContext(string dataId);

        /// <summary>
        /// This method is used when retrieving of the document repository
        /// is built.
        /// </summary>
        /// <param name="objectName">Name of the repository document.</param>
        /// <param name="objectId">OId alias.</param>
        /// <param name="insertRule">Insertion rules.</param>
        /// <param name="beforeInsert">Name of the repository document after which this document is inserted. Mutually exclusive with Before.</param>
        /// <param name="afterInsert">Name of the repository document before which this document is inserted. Mutually exclusive with After.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="defineSort">Define sort statement.</param>
        /// <param name="defineGroup">Define group statement.</param>
        /// <param name="defineArchive">Define archive statement. For listing/printing.</param>
        /// <param name="numberOfCopies">Number of copies.</param>
        /// <param name="printer">O2 identifier of the definition printer.</param>
        /// <param name="form">Printer form selection OId</param>
        /// <param name="changingAllowed">Changing allowed.</param>
        /// <param name="printTime">Printing times enum.</param>
        /// <param name="doArchive">DoArchive</param>
        /// <param name="customIndex">CustomIndex</param>
        /// <param name="copyLabel">CopyLabel</param>
        /// <param name="originalId">OriginalId</param>
        /// <param name="isVisible">One or zero</param>
        /// <param name="title">Title in the output maps navigator</param>
        IDocumentReferenceContext AddDocumentCopyByObjectId(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertOId, string afterInsertOId, string conditionOId, string defineSortOId, string defineGroupOId, string defineArchiveOId, int numberOfCopies, string printerOId, string formOId, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string copyLabel, string originalId, bool isVisible, string title);
                
        /// <summary>
        /// This method is used when retrieving of the document collection is built.
        /// </summary>
        /// <param name="objectName">Name of the repository document.</param>
        /// <param name="objectId">OId alias.</param>
        /// <param name="insertRule">Insertion rules.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="defineSort">Define sort statement.</param>
        /// <param name="defineGroup">Define group statement.</param>
        /// <param name="defineArchive">Define archive statement. For listing/printing.</param>
        /// <param name="numberOfCopies">Number of copies.</param>
        /// <param name="printer">Name of the definition printer.</param>
        /// <param name="form">Printer form selection</param>
        /// <param name="changingAllowed">Changing allowed.</param>
        /// <param name="printTime">Printing times enum.</param>
        /// <param name="doArchive">DoArchive</param>
        /// <param name="customIndex">CustomIndex</param>
        /// <param name="copyLabel">CopyLabel</param>
        /// <param name="originalId">OriginalId</param>
        /// <param name="isVisible">One or zero</param>
        /// <param name="title">Title in the output maps navigator</param>
        IDocumentReferenceContext AddDocumentCopyByName(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertName, string afterInsertName, string conditionName, string defineSortName, string defineGroupName, string defineArchiveName, int numberOfCopies, string printerName, string formName, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string copyLabel, string originalId, bool isVisible, string title);
                
        /// <summary>
        /// This method is used when retrieving of the document collection is built.
        /// </summary>
        /// <param name="objectName">Name of the repository document.</param>
        /// <param name="objectId">OId alias.</param>
        /// <param name="insertRule">Insertion rules.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="defineSort">Define sort statement.</param>
        /// <param name="defineGroup">Define group statement.</param>
        /// <param name="defineArchive">Define archive statement. For listing/printing.</param>
        /// <param name="numberOfCopies">Number of copies.</param>
        /// <param name="printer">Name of the definition printer.</param>
        /// <param name="form">Printer form selection</param>
        /// <param name="changingAllowed">Changing allowed.</param>
        /// <param name="printTime">Printing times enum.</param>
        /// <param name="doArchive">DoArchive</param>
        /// <param name="customIndex">CustomIndex</param>
        /// <param name="copyLabel">CopyLabel</param>
        /// <param name="originalId">OriginalId</param>
        /// <param name="isVisible">One or zero</param>
        /// <param name="title">Title in the output maps navigator</param>
        /// <param name="printerType">Type of the definition printer.</param>
        IDocumentReferenceContext AddDocumentCopyByName(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertName, string afterInsertName, string conditionName, string defineSortName, string defineGroupName, string defineArchiveName, int numberOfCopies, string printerName, string formName, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string copyLabel, string originalId, bool isVisible, string title, OdinPrinterType printerType);
        
        /// <summary>
        /// Adds a document reference by repository OIds. AddDocumentByName is the same call with
        /// names in place of OIds. Unlike the AddDocumentCopy methods, it takes documentOId,
        /// dataId, password, isExpandable, documentType and customUIOId instead of copyLabel and
        /// originalId.
        /// </summary>
        IDocumentReferenceContext AddDocumentByObjectId(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertOId, string afterInsertOId, string conditionOId, string defineSortOId, string defineGroupOId, string defineArchiveOId, int numberOfCopies, string printerOId, string formOId, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string documentOId, string dataId, string password, bool isVisible, bool isExpandable, DocumentType documentType, string title, string customUIOId);

        /// <summary>
        /// This method is used when retrieving of the document collection is built.
        /// </summary>
        /// <param name="objectName">Name of the repository document.</param>
        /// <param name="objectId">OId alias.</param>
        /// <param name="insertRule">Insertion rules.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="defineSort">Define sort statement.</param>
        /// <param name="defineGroup">Define group statement.</param>
        /// <param name="defineArchive">Define archive statement. For listing/printing.</param>
        /// <param name="numberOfCopies">Number of copies.</param>
        /// <param name="printer">Name of the definition printer.</param>
        /// <param name="form">Printer form selection</param>
        /// <param name="changingAllowed">Changing allowed.</param>
        /// <param name="printTime">Printing times enum.</param>
        /// <param name="doArchive">DoArchive</param>
        /// <param name="customIndex">CustomIndex</param>
        /// <param name="isVisible">Is a single document visible on the output maps navigator.</param>
        /// <param name="isExpandable">Is a document bundle expandable on the output maps navigator.</param>
        /// <param name="customUIName">A user interface that can be used instead of the document itself.</param>
        IDocumentReferenceContext AddDocumentByName(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertName, string afterInsertName, string conditionName, string defineSortName, string defineGroupName, string defineArchiveName, int numberOfCopies, string printerName, string formName, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string documentName, string dataId, string password, bool isVisible, bool isExpandable, DocumentType documentType, string title, string customUIName);

        /// <summary>
        /// This method is used when retrieving of the document collection is built.
        /// </summary>
        /// <param name="objectName">Name of the repository document.</param>
        /// <param name="objectId">OId alias.</param>
        /// <param name="insertRule">Insertion rules.</param>
        /// <param name="condition">Condition.</param>
        /// <param name="defineSort">Define sort statement.</param>
        /// <param name="defineGroup">Define group statement.</param>
        /// <param name="defineArchive">Define archive statement. For listing/printing.</param>
        /// <param name="numberOfCopies">Number of copies.</param>
        /// <param name="printer">Name of the definition printer.</param>
        /// <param name="form">Printer form selection</param>
        /// <param name="changingAllowed">Changing allowed.</param>
        /// <param name="printTime">Printing times enum.</param>
        /// <param name="doArchive">DoArchive</param>
        /// <param name="customIndex">CustomIndex</param>
        /// <param name="isVisible">Is a single document visible on the output maps navigator.</param>
        /// <param name="isExpandable">Is a document bundle expandable on the output maps navigator.</param>
        /// <param name="customUIName">A user interface that can be used instead of the document itself.</param>
        /// <param name="printerType">Type of the definition printer.</param>
        IDocumentReferenceContext AddDocumentByName(string objectName, string childId, TextInsertionRule insertRule, string beforeInsertName, string afterInsertName, string conditionName, string defineSortName, string defineGroupName, string defineArchiveName, int numberOfCopies, string printerName, string formName, bool changingAllowed, OdinPrintTime printTime, bool doArchive, string customIndex, string documentName, string dataId, string password, bool isVisible, bool isExpandable, DocumentType documentType, string title, string customUIName, OdinPrinterType printerType);

        /// <summary>
        /// Settable flag. BlockBundle, not this one, is the flag documented to keep dependent E-Rs
        /// out of the bundle.
        /// </summary>
        bool AllowPrint { get; set; }

        /// <summary>
        /// Read-only. IDocumentReferenceContext exposes the same name and index pair.
        /// </summary>
        string DocumentGroupName { get; }

        /// <summary>
        /// The index is a string, not a number, so comparing two indexes compares text: "10" sorts
        /// before "9".
        /// </summary>
        string DocumentGroupIndex { get; }

        /// <summary>
        /// Gets the current state.
        /// </summary>
        int State { get; }

        /// <summary>
        /// The time in milliseconds after which the file is released.
        /// </summary>
        int HoldTime { get; set; }

        /// <summary>
        /// Used to determine the order in which files should be written (archving) or printed.
        /// </summary>
        int Priority { get; set; }

        /// <summary>
        /// String identifier of the data object. SetDataContext reassigns the context to a data
        /// object given by such an identifier.
        /// </summary>
        string DataId { get; }
    }
}
