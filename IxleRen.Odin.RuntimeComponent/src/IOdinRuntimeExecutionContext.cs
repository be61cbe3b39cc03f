/*
 * Read-only runtime context exposing a process manager and a trace source, both getter-only.
 */
using IxleRen.Common.Types;
using IxleRen.Odin.Types;
using IxleRen.Runtime.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    #region -- Odin Runtime Execution Context --
    public interface IOdinRuntimeExecutionContext
    {
        IProcessManager ProcessManager { get; }
        ITraceSource Trace { get; }
    }
    #endregion
}
