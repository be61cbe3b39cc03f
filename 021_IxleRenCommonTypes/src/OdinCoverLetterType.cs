namespace IxleRen.Common.Types
{
    /// <summary>
    /// Whether a cover letter is added and whether it is disposable.
    /// </summary>
    public enum OdinCoverLetterType
    {
        NoCoverLetter,
        NonDisposableCoverLetter,
        DisposableCoverLetter,
    }
}
