using System;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// Costruisce i nomi dei file dei report excel e word.
    /// </summary>
    public static class ReportGenerator
    {
        #region Public Methods

        /// <summary>
        /// Restituisce il nome del file di report composto da identificativo, sistema e data corrente
        /// </summary>
        public static string BuildReportFileName(string reportIdentifier, string systemOId, string fileExtension)
        {
            // The two-digit year and hyphens ("yy-MM-dd") keep the name free of path separators,
            // e.g. "R1_SYS_24-05-31.xlsx". The date uses local time and the current culture's
            // calendar.
            return string.Format("{0}_{1}_{2}.{3}", reportIdentifier, systemOId, DateTime.Now.ToString("yy-MM-dd"), fileExtension);
        }

        /// <summary>
        /// Restituisce il nome del file di report del singolo componente composto da identificativo, nome e versione.
        /// </summary>
        public static string BuildSingleItemReportFileName(string reportIdentifier, string itemName, string versionNr, string fileExtension)
        {
            // No characters are escaped, so itemName or versionNr must already be valid in a file
            // name.
            return string.Format("{0}_{1}_{2}.{3}", reportIdentifier, itemName, versionNr, fileExtension);
        }

        #endregion Public Methods
    }
}
