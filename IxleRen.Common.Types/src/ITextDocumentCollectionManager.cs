using System;
using System.Collections.Generic;

namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// ProcessData works on data already given to AssignData, so AssignData comes first.
    /// IsDocumentCollectionLoaded reports whether loading succeeded.
    /// </summary>
    public interface ITextDocumentCollectionManager {
        
        /// <summary>
        /// A string, as on ITextDocumentContext and IDocumentReferenceContext.
        /// </summary>
        string MissingObjects { get; }
        
        /// <summary>
        /// Get or set the document collection's flag that controls the insertion of external
        /// document component start and end indicators in cases where the complete document
        /// is external.
        /// </summary>
        /// <remarks>
        /// Get or set the document collection's flag that controls the insertion of external
        /// document component start and end indicators in cases where the complete document
        /// is external.
        /// </remarks>
        bool InsertTextComponentIndicators { get; set; }
        
        /// <summary>
        /// Get or set the document collection's flag that controls the insertion of custom
        /// user interfaces.
        /// </summary>
        /// <remarks>
        /// Get or set the document collection's flag that controls the insertion of custom
        /// user interfaces.
        /// </remarks>
        bool InsertCustomUI { get; set; }
        
        /// <summary>
        /// Get the flag that indicates whether the collection manager has finished the load
        /// step with success.
        /// </summary>
        /// <remarks>
        /// Get the flag that indicates whether the collection manager has finished the load
        /// step with success.
        /// </remarks>
        bool IsDocumentCollectionLoaded { get; }

        /// <summary>
        /// Settable string, as on IDocumentComposition.
        /// </summary>
        string DestinationDirectory { get; set; }

        /// <summary>
        /// Get the enumerator to navigate through the document references.
        /// </summary>
        IEnumerator<IDataReference> GetDataReferenceEnumerator();
        
        /// <summary>
        /// Assign data object to the specific DataId.
        /// </summary>
        /// <param name="dataId">the DataId.</param>
        /// <param name="dataXml">the XML-String.</param>
        /// <remarks>
        /// Assign data object to the specific DataId.
        /// </remarks>
        void AssignData(string dataId, string dataXml);
        
        /// <summary>
        /// Process the data that has already been assigned.
        /// </summary>
        /// <remarks>
        /// Process the data that has already been assigned.
        /// </remarks>
        void ProcessData();
        
        /// <summary>
        /// Create the documents.
        /// </summary>
        void CreateDocuments();
        
        /// <summary>
        /// Print and archiv the created documents.
        /// </summary>
        string PrintAndArchive(string processId, string processType, string processTitle);

        /// <summary>
        /// Overload with an explicit BundlePrintSequence. The three-argument form names none.
        /// </summary>
        string PrintAndArchive(string processId, string processType, string processTitle, BundlePrintSequence bundlePrintSequence);

        /// <summary>
        /// Prints a bundle of documents and test the distributing system,
        /// but it will not archived .
        /// </summary>
        string TestPrintDefinitions();
        
        /// <summary>
        /// Load the document collection into server's memory, using the name alias.
        /// </summary>
        void LoadByName(string objectName);

        /// <summary>
        /// Load the document collection into server's memory, using the id alias.
        /// </summary>
        void LoadById(string objectId);

        /// <summary>
        /// Load the document collection into server's memory, using the specific alias.
        /// </summary>
        void LoadByAlias(string aliasTableName, string alias);
        
        /// <summary>
        /// Manual variables travel as one string in both directions, as do the selection parameters
        /// below.
        /// </summary>
        string GetManualVariables();
        
        void SetManualVariables(string manualVariables);
        
        string GetSelectionParameters();
        
        void SetSelectionParameters(string selectionParameters);
        
        string BundleSystemOId { get; set; }
        
        /// <summary>
        /// printerType is a IxleRenObjectType here, while the AddDocumentByName overloads use
        /// OdinPrinterType. The overload below adds formName.
        /// </summary>
        void DefinePrinterForBundleByName(string printerName, IxleRenObjectType printerType, OdinPrintTime printTime);
        
        void DefinePrinterForBundleByName(string printerName, IxleRenObjectType printerType, OdinPrintTime printTime, string formName);
    }
}
