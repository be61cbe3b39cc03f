namespace IxleRen.Common.SystemFramework
{
    /// <summary>
    /// Event ids of the trace output of the components: general progress, the settings that
    /// decide where files are read and written, the input picked up, and errors.
    /// </summary>
    public enum TraceId
    {
        General = 0,
        Security = 1,
        Input = 2,
        ErrorTraceMask = 0x1000
    }
}
