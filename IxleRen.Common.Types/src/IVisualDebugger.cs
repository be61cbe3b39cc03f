/*
 * Debugger hook: Init with name and source, Debug exchanges state for request, Term ends.
 */
namespace IxleRen.Common.Types
{
    public interface IVisualDebugger
    {
        void Debug(string state, out string request);

        void Init(string name, string sourceCode);

        void Term();
    }
}
