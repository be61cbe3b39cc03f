/*
 * Two cleanup calls that return ints, and expired sessions are filtered by age in days.
 */
namespace IxleRen.Common.Types
{
    public interface IMwsAssistantManager
    {
        int DeleteFinishedProcesses();

        int DeleteExpiredSessions(int OlderThanDaysCount);
    }
}
