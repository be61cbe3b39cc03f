namespace IxleRen.Common.Types {
    
    
    /// <summary>
    /// REM:
    /// Die Klasse GarbageCollection hat die Aufgabe, temporäre Datein aufzuräumen
    /// Folgendes Datein sind temporär:
    /// 1. DPwS-Request-Dateien unter configuration::WorkDirectory, z.B. DQ000284200500000000001.tmp
    /// 2. Querverweis-Prozess-Dateien unter configuration::WorkDirectory, z.B. Q000284201-20050214-101535.aon
    /// 3. Dateien im Backup-Ordner
    /// 
    /// Die Datein im Backup werden aufgeräumt indem von ihnen +Statistic gemacht wird und dann gelöscht wird
    /// Die im BackupOrder haben keine Endung.
    /// 
    /// Alle Dateien, die aufgeräumt wurden, Anzahl der insgesamt gefundenen Dateien, Anzahl der nicht aufgeräumten Dateien und
    /// Anzahl der aufgeräumten Dateien werden in einer Logdatei im Verzeichnis Configuration.LogDirectory gespeichert.
    /// </summary>
    public interface IGarbageCollection {

        /// <summary>
        /// No-Op for future extension of garbage collection.
        /// 
        /// from the ancestor comment see L33200 (Calvetro5 Loesungsversion 1.6.2):
        /// REM;
        /// REM: Startet den Vorgang. Aufräumen und +Statistic (in Datenbank(?).
        /// REM;
        /// </summary>
        void CleanUpAndAccount();
    }
}
