namespace IxleRen.Odin.SystemFramework
{
    /// <summary>
    /// The ids of the Odin trace messages.
    /// </summary>
    public enum OdinTraceMessageId
    {
        FatalEvent = 1,
        PlusFatalEvent = 2,
        ExceptionFormat = 3,
        ServiceBrokerDeadlock = 4,
        StartProcessComplexWrite = 5
    }
}
