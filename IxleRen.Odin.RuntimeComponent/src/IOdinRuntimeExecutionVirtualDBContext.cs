/*
 * Adds virtual database access on top of the runtime context's process manager and trace.
 */
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    #region -- Odin Runtime Execution Virtual Database Context --
    public interface IOdinRuntimeExecutionVirtualDBContext : IOdinRuntimeExecutionContext
    {
        /// <summary>
        /// Typed as a concrete class, so implementations return that class or a subclass.
        /// </summary>
        VirtualDatabaseManager DatabaseManager { get; }
    }
    #endregion
}
