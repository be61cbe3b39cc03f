namespace IxleRen.Common.Types
{
    /// <summary>
    /// Whether a failed post-processing step can be retried and from where.
    /// </summary>
    public enum OdinRetryOptions
    {
        /// <summary>
        ///     Die Nachverarbeitung kann nicht wiederholt werden.
        /// </summary>
        NotRetryAble,

        /// <summary>
        ///     Der Job muss wieder aus dem Start der Nachverarbeitung aufgehen.
        /// </summary>
        RetryAbleRestart,

        /// <summary>
        ///     Der Job kann von der aktuellen Stelle fortgesetzt werden.
        /// </summary>
        RetryAbleContinue,

        DoNotRetry = NotRetryAble,
        None = NotRetryAble,
        RetainColor = RetryAbleContinue,
        Replace = RetryAbleRestart,
        No = NotRetryAble

    }
}
