/*
 * Commands that can act on a stack; Unknown, listed first, is the zero default.
 */
namespace IxleRen.Odin.OdinViews
{
    public enum StackCommand
    {
        Unknown,
        Delete,
        Free,
        Suspend,
        SetBack,
        SetBackToStreaming,
        Unlock,
        SetBackTo,
        Resubmit,
        MoveToError,
        Abandon
    }
}
