namespace IxleRen.Common.Types
{
    /// <summary>
    /// Whether a job is archived (ODJ_TO_ARCHIVE); 019's cover letters are not.
    /// </summary>
    public enum ToArchive
    {
        No = 0
    }
}
