namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// IMonaLisaDebugger bietet eine Schnittstelle, um während der Laufzeit eines<para/>
    /// MonaLisaSkripts auf dessen Variablen zugreifen zu können. Die Methode<para/>
    /// Initialize muss aufgerufen werden, bevor direkt auf Eigenschaften/Methoden    
    /// zugegriffen wird. 
    /// </summary>
    public interface IMonalisaDebugger {
        
        /// <summary>
        /// Initialisiert den Kommunikationskanal zwischen dem Skript und dem<para/>
        /// übergebenen Debug-Objekt.
        /// </summary>
        void Initialize(object obj);
        
        /// <summary>
        /// Beendet den Kommunikationskanal zwischen dem Skript und dem Debug-Objekt.
        /// </summary>
        void Terminate(bool exceptionOccured);
        
        /// <summary>
        /// Settable at run time. Like every member here, it is used only after Initialize has been
        /// called, as the interface documentation requires.
        /// </summary>
        bool DebugInto { get; set; }
        
        /// <summary>
        /// Gibt an die Debug-Anwendung die laufende Skriptzeile weiter.
        /// </summary>
        /// <param name="row">in: Zeile, die im Skript gerade ausgeführt wird.</param>
        void DoDebug(int row);
    }
}
