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

        // The names 019 gives the cover letter flag of a job: the first printed document, and
        // the disposable (discardable) one that a composed cover letter replaces.
        None = NoCoverLetter,
        First = NonDisposableCoverLetter,
        Last = DisposableCoverLetter,
        discardable = DisposableCoverLetter,
    }
}
