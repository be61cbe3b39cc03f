namespace IxleRen.Common.Types
{
    /// <summary>
    /// How a process resumes after a failure.
    /// </summary>
    public enum ProcessResumeOptions
    {
        /// <summary>
        ///     Nach Fehlschlag im nächsten Arbeitsschritt weitermachen.
        /// </summary>
        NextActivity,

        /// <summary>
        ///     Nach Fehlschlag ganz wieder von vorne anfangen.
        /// </summary>
        FromStart,

        /// <summary>
        ///     Nach Fehlschlag alle x-Sekunden von vorne anfangen.
        /// </summary>
        FromStartWithIntervall
    }
}
