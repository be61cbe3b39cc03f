/*
 * Base context for accounting scripts, which exposes only the accounting database as a string.
 */
namespace IxleRen.Common.Types
{
    #region partial definitions

    #endregion

    #region explicit interface definitions

    public interface IAccountingScriptContext
    {
        string AccountingDatabase { get; }
    }
    #endregion

    #region old interface definitions
    #endregion
}
