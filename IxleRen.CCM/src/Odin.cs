namespace IxleRen.Odin
{
    // The values of a new stack that 019's stacking writes into ODIN_STACK as Odin.StackStatus,
    // Odin.StackState and Odin.Type: an open, ready stack that the streaming step claims
    // (ODS_STATUS 0, ODS_STATE 0, ODS_STACKTYPE 20).

    public enum StackStatus
    {
        Open = 0
    }

    public enum StackState
    {
        Ready = 0
    }

    public enum Type
    {
        CompletionStack = 20
    }
}
