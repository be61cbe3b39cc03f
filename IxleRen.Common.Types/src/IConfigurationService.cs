using System.Collections.Generic;

namespace IxleRen.Common.Types {
    
    /// <summary>
    /// Stellt eine implementationsunabhängige Schnittstelle<para/>
    /// zur Weboberfläche (über Konfiguration.config) zur Verfügung.
    /// </summary>
    public interface IConfigurationService {

        /// <summary>
        /// Returns every setting in one dictionary keyed by name. GetAppSetting looks up a single
        /// one by alias.
        /// </summary>
        Dictionary<string, string> GetAppSettings();

        string GetAppSetting(string aliasName);

        /// <summary>
        /// Gibt die RWS-Url zurück
        /// </summary>
        string RwsUrl { get; set; }

        /// <summary>
        /// Die letzte Dialog-OId (bzw. Querverweise-OId)
        /// </summary>
        string LastSystemOId { get; set; }

        /// <summary>
        /// Service URLs are plain settable strings, like RwsUrl.
        /// </summary>
        string XwsUrl { get; set; }

        string DpwsUrl { get; set; }

        bool UseInternalDocumentViewer { get; set; }

        bool NavigatorPagingEnabled { get; set; }

        /// <summary>
        /// Read together with NavigatorPagingEnabled.
        /// </summary>
        int NavigatorPageSize { get; set; }
    }
}
