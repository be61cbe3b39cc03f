namespace IxleRen.Common.Types
{
    #region partial definitions
    #endregion

    #region explicit interface definitions
    
    /// <summary>
    /// Base of the document, component, variable, reference and collection contexts. InsertObject
    /// has a string twin with alias ObjektEinfuegen, marked IgnoreAtDebug.
    /// </summary>
    public interface ITextSystemCommonContext
    {
        #region Properties
        /// <summary>
        /// This property via script: ObjectName
        /// </summary>
        string ObjectName { get; }

        /// <summary>
        /// Scripts reach this property under the alias ObjectIndex, not ObjectId.
        /// </summary>
        [ScriptAliasName("ObjectIndex")]
        string ObjectId { get; }

        /// <summary>
        /// This property via script: InsertObject
        /// </summary>
        bool InsertObject { get; set; }

        /// <summary>
        /// This property via script: InsertObject
        /// </summary>
        [ScriptAliasName("ObjektEinfuegen")]
        [IgnoreAtDebug()]
        string InsertObjectS { get; set; }

        /// <summary>
        /// This property via script: IsInserted
        /// </summary>
        bool IsInserted { get; }

        /// <summary>
        /// This property via script: Error
        /// </summary>
        [ScriptAliasName("FatalerFehler")]
        string ErrorMessage { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// This method via script: Run
        /// </summary>
        /// <param name="onObjectScript"></param>
        void Navigate(string onObjectScript, bool onlyActiveNodes, params TextSystemObjectType[] filterTypes);
        #endregion
    }
    #endregion

    #region old interface definitions

    #endregion
}
