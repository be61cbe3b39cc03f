/*
 * Contract for filter execution: exposes a process manager and runs a script chosen by name.
 */
using IxleRen.Odin.Types;

namespace IxleRen.Odin.RuntimeComponent
{
    #region -- Odin Filter Execution Context --
    public interface IOdinFilterExecutionContext
    {
        Runtime.Types.IProcessManager ProcessManager { get; }
        void ExecuteFilterScript(string scriptName);
    }
    #endregion
}
