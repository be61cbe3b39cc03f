using ChartObjectInterfaces = IxleRen.Common.Types.ChartObjectInterfaces;
using Tx = IxleRen.Common.Types;

namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// This is the common interface that is used by both components and variables.
    /// </summary>
    public interface ICommonTextContext : ITextSystemCommonContext {
        
        /// <summary>
        /// Get the text block that contains this component or variable. If the ParentBlock
        /// property returns Nothing then the current component or variable has not been inserted
        /// into another block.
        /// </summary>
        ITextComponentContext ParentBlock { get; }
        
        /// <summary>
        /// Get the parent document for this component or variable. This should always be valid!
        /// </summary>
        ITextDocumentContext ParentDocument { get; }
    }
}
