namespace IxleRen.Common.Types
{
    /// <summary>
    /// Row type in Odin data, ordered Process, Stack, Envelope, Job.
    /// </summary>
    public enum OdinDataRowType
    {
        Unknown,

        Process,

        Stack,

        Envelope,

        Job,

        VirtualJob,

        // The names the Odin parts give these row types.
        Undefined = Unknown,
        OPROC = Process,
        odsnStack = Stack,
        odsnEnvelope = Envelope,
        OdinEnvelope = Envelope,
        odsnJob = Job
    }
}
