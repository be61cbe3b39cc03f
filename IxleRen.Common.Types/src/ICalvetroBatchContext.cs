namespace IxleRen.Common.Types {
    /// <summary>
    /// This is the top level context for localized V4 batch executions.
    /// </summary>
    /// <remarks>
    /// This is the top level context for localized V4 batch executions.
    /// </remarks>
    public interface ICalvetroBatchContext {
        
        /// <summary>
        /// Set the exception message so that the batch will stop running further records.
        /// </summary>
        /// <remarks>
        /// Set the exception message so that the batch will stop running further records.
        /// </remarks>
        [ScriptAliasName("FatalerFehler")]
        string ErrorMessage { get; set; }
        
        /// <summary>
        /// Get or set the flag that controls whether the current entity instance will be
        /// produced as output by the batch.
        /// </summary>
        bool InsertObject { get; set; }
        
        /// <summary>
        /// Get or set the flag that controls whether the current entity instance will be
        /// produced as output by the batch.
        /// </summary>
        /// <remarks>
        /// Get or set the flag that controls whether the current entity instance will be
        /// produced as output by the batch.
        /// </remarks>
        [ScriptAliasName("ObjektEinfuegen")]
        string InsertObjectS { get; set; }
        
        /// <summary>
        /// Assigns the source data.
        /// </summary>
        /// <param name="dataId">Identifier of the data object.</param>
        /// <param name="xmlData">Serialized XmlDocument with the source data as a string.</param>
        void AssignData(string dataId, string xmlData);

        /// <summary>
        /// Takes the dataId used with AssignData. SetDataContext below takes XML, not a dataId,
        /// unlike IDocumentCollectionContext.SetDataContext.
        /// </summary>
        string GetData(string dataId);
                
        /// <summary>
        /// Specify the hierarchy level to be used for the batch.
        /// </summary>
        void SetDataContext(string xmlData);

        /// <summary>
        /// The document collection is held as a settable string.
        /// </summary>
        string DocumentCollection { get; set; }
        
        /// <summary>
        /// Name (version) of the application system.
        /// </summary>
        [ScriptAliasName("SystemName")]
        string SystemOId { get; set; }

        /// <summary>
        /// Read-only path, removed by DeleteDirectory.
        /// </summary>
        string Directory { get; }

        /// <summary>
        /// Removes the batch's working directory.
        /// </summary>
        void DeleteDirectory();
    }
}
