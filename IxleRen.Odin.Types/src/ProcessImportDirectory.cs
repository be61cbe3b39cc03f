namespace IxleRen.Odin.Types {

	using System;
	using System.IO;
	using System.Globalization;

	/// <summary>
	/// Builds job folders as base/starttime/yyMMdd/HH/bucket, where each bucket is a multiple of
	/// 1000 and the counter is reset whenever a new hour folder is created.
	/// </summary>
	public class ProcessImportDirectory {

		/// <summary>
		/// Importzeit des Process ( DateTime.Now des Aktions-Monitors
		/// bei Eingang der Datei).
		/// </summary>
		private DateTime fStartTime;

		// Zähler der bisher erzeugten Job-Verzeichnisse.
		private long fImportCounter = 0;

		// Basisverzeichnis
		private string fBaseDestinationDirectory;

		// Zielverzeichnis
		private string fDestinationDirectory;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ProcessImportDirectory() {
			// Captured once, so every folder this instance creates shares the same start-time
			// level.
			fStartTime = DateTime.Now;
			fBaseDestinationDirectory = string.Empty;
			fDestinationDirectory = string.Empty;
		}

		/// <summary>
		/// Erzeugen des aktuell gültigen Input-Directory-Namens auf Basis des
		/// Basisverzeichnisses und der aktuellen Systemzeit.
		/// </summary>
		protected virtual void InternalCreateDestinationDirectory() {

			try {
				if (String.IsNullOrEmpty(fBaseDestinationDirectory))
					throw new InvalidOperationException(SR.ErrorBaseDestinationDirectory);

				// Basisverzeichnis, dann die Importzeit
				string baseDir = Path.Combine(this.fBaseDestinationDirectory, this.fStartTime.ToString("yyMMdd_HHmmssfff", CultureInfo.InvariantCulture));
				// Date and hour are read by two separate Now calls, so a call right at midnight
				// can pair one day's date with the next day's hour.
				baseDir = Path.Combine(baseDir, DateTime.Now.ToString("yyMMdd", CultureInfo.InvariantCulture));
				baseDir = Path.Combine(baseDir, DateTime.Now.ToString("HH", CultureInfo.InvariantCulture));
				// Zähler zurücksetzen, falls das aktuelle Verzeichnis noch nicht vorhanden ist.
				bool dirExists = Directory.Exists(baseDir);
				// Reset only when the hour folder is missing; the counter also counts jobs from
				// earlier instances of the same start time.
				if (dirExists == false) {
					fImportCounter = 0;
				}
				// je 1000 Jobs ein neues Unterverzeichnis
				long folderNumber = (((fImportCounter / 1000) + 1) * 1000);
				string numericalPart = folderNumber.ToString(CultureInfo.InvariantCulture);
				baseDir = Path.Combine(baseDir, numericalPart);
				// Does nothing if the folder already exists, so repeated calls in one bucket reuse
				// the same folder.
				Directory.CreateDirectory(baseDir);
				// Zähler erst dann erhöhen, falls jetzt auch gerade keine Exception
				// auftritt, Verzeichnis angelegt wurde.
				++fImportCounter;

				fDestinationDirectory = baseDir;
			} catch (Exception ex) {
				// Every failure, including the missing base directory, comes out as
				// InvalidOperationException carrying the inner message.
				throw new InvalidOperationException(SR.ErrorCreateImportDirectory(ex.Message), ex);
			}
		}

		/// <summary>
		/// Initialisiere die Directory-Daten.
		/// </summary>
		/// <param name="baseDestinationDirectory">Pfad Name der Inputdirektory zum datenverzeichnis.</param>
		/// <exception cref="ArgumentNullException">wenn der Parameter 'baseDestinationDirectory' leer ist</exception>
		public void Initialize(String baseDestinationDirectory) {
			// An empty string is also reported as ArgumentNullException.
			if (String.IsNullOrEmpty(baseDestinationDirectory))
				throw new ArgumentNullException("baseDestinationDirectory");
			fBaseDestinationDirectory = baseDestinationDirectory;
		}

		/// <summary>
		/// Erzeugen des aktuell gültigen Zielverzeichnisnamens auf Basis des
		/// Basisverzeichnisses und der aktuellen Systemzeit.
		/// </summary>
		/// <returns>Name des erstellten Input-Directory.</returns>
		public string CreateDestinationDirectory() {
			// No locking; concurrent calls can race on the counter and the stored directory.
			InternalCreateDestinationDirectory();
			return fDestinationDirectory;
		}

		/// <summary>Importzeit des Process (Erzeugungszeit dieses Objektes).</summary>
		public DateTime StartTime {
			get { return fStartTime; }
		}

		/// <summary>Zähler der bisher erzeugten Inputverzeichnisse.</summary>
		public long ImportCounter {
			get { return fImportCounter; }
		}

		/// <summary>Pathname des Basisverzeichnes.</summary>
		public String BaseDestinationDirectory {
			get { return this.fBaseDestinationDirectory; }
			set { this.fBaseDestinationDirectory = value; }
		}

		/// <summary>Pathname des Inputverzeichnisses.</summary>
		public String DestinationDirectory {
			get { return this.fDestinationDirectory; }
		}
	}
}
