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

        VirtualJob
    }
}
