/*
 * Process kinds with explicit codes 0 to 2, where Unknown is zero.
 */
namespace IxleRen.Common.Types
{
    public enum ProcessType
    {
        Unknown = 0,
        SimpleProcess = 1,
        MwsProcess = 2
    }
}
