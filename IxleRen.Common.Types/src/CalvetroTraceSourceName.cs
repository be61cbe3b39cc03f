/*
 * Lowercase trace source names, one per program part. Because they are const, their values are
 * compiled into each calling assembly, so a changed value reaches callers only when they are
 * rebuilt.
 */
namespace IxleRen.Common.Types
{
    public static class CalvetroTraceSourceName
    {
        /// <summary>
        /// The value does not follow the member name; callers get "modusstudio".
        /// </summary>
        public const string CalvetroStudio = "modusstudio";

        public const string MwsClient = "mwsclient";

        public const string MonaLisa = "monalisa";

        public const string RuntimeProcess = "runtime_process";

        public const string RuntimeComponents = "runtime_components";

        public const string TextSystem = "textsystem";

        public const string xData = "xdata";

        public const string Mws = "mws";

        /// <summary>
        /// Remote Webservice
        /// </summary>
        public const string Rws = "rws";

        public const string Odin = "odin";

        /// <summary>
        /// Dataprovider Webservice
        /// </summary>
        public const string Dpws = "dpws";

        public const string Mur = "mur";
    }
}
