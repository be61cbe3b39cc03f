/*
 * Selection query script context that exposes only an IDbDriver for database access.
 */
namespace IxleRen.Common.Types {
    public interface ISelectionQueryScriptContext {

        IDbDriver Db { get; }
    }

    #region Class Definition
    #endregion
}
