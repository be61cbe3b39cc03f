/*
 * An accounting script context that adds the accounted request to the inherited accounting
 * database.
 */
namespace IxleRen.Common.Types {
    
    
    #region partial definitions
    #endregion
    #region Interface Definition

    public interface IRequestAccountingScriptContext : IAccountingScriptContext {
        
        IAccountedRequest Request { get; }
    }
    #endregion
    #region Class Definition
    #endregion
}
