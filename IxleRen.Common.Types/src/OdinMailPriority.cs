namespace IxleRen.Common.Types
{
    /// <summary>
    ///     Priorität für E-Mails im EMail-Ausgabeweg für ODIN.
    /// </summary>
    public enum OdinMailPriority
    {
        /// <summary>
        ///     Standardpriorität.
        /// </summary>
        Normal,

        /// <summary>
        ///     Niedrige Priorität.
        /// </summary>
        Low,

        /// <summary>
        ///     Hohe Priorität.
        /// </summary>
        High
    }
}
