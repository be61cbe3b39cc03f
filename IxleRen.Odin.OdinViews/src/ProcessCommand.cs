/*
 * Commands that can act on a process; Unknown, listed first, is the zero default.
 */
namespace IxleRen.Odin.OdinViews
{
    public enum ProcessCommand
    {
        Unknown,
        Unlock,
        ResumeToImport,
        ResumeToRenditionCreated,
        Suspend,
        Delete,
        MoveProcessToError,
        AbandonProcess,
        ResubmitProcess,
    }
}
