/*
 * An accounting script context that adds the accounted communication to the inherited accounting
 * database.
 */
namespace IxleRen.Common.Types {
    
    
    #region partial definitions
    #endregion
    #region Interface Definition

    public interface ICommunicationAccountingScriptContext : IAccountingScriptContext {
        
        IAccountedCommunication Communication { get; }
    }
    #endregion
    #region Class Definition
    #endregion
}
