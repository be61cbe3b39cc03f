namespace IxleRen.Common.Types {
    /// <summary>
    /// This is the top level context for localized V4 batch executions.
    /// </summary>
    /// <remarks>
    /// This is the top level context for localized V4 batch executions.
    /// </remarks>
    public interface ICalvetroBatchManager {
        
        /// <summary>
        /// Overload without input. DoWork(string) takes the batch input as XML.
        /// </summary>
        bool DoWork();
        
        /// <summary>
        /// Run the batch script.
        /// </summary>
        /// <remarks>
        /// Run this batch.
        /// </remarks>
        bool DoWork(string xml);

        /// <summary>
        /// FinishWork, like DoWork, comes with and without an XML argument.
        /// </summary>
        void FinishWork(string xml);
        
        void FinishWork();
    }
}
