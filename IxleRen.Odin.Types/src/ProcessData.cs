namespace IxleRen.Odin.Types {

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Xml.Serialization;
	using IxleRen.Common.Types;

	/// <summary>
	/// Klasse für die Verwaltung von Prozessdaten
	/// </summary>
	public class ProcessData {

		/// <summary>
		/// Schlüssel für Prozessattribut "Id".
		/// </summary>
		public const string KEY_ID = "id";
		/// <summary>
		/// Schlüssel für Prozessattribut "BundleName"
		/// (= Inhalt von Element arccore|bundlename).
		/// </summary>
		public const string KEY_BundleName = "bundlename";
		/// <summary>
		/// Schlüssel für Prozessattribut "BundleOId"
		/// (= Inhalt von Element arccore|bundleoid).
		/// </summary>
		public const string KEY_BundleOId = "bundleoid";
		/// <summary>
		/// Schlüssel für Prozessattribut "BundleDocCount"
		/// (= Inhalt von Element arccore|doccount).
		/// </summary>
		public const string KEY_DocCount = "doccount";
		/// <summary>
		/// Schlüssel für Prozessattribut "SystemName"
		/// (= Inhalt von Element arccore|systemname).
		/// </summary>
		public const string KEY_SystemName = "systemname";
		/// <summary>
		/// Schlüssel für Prozessattribut "Type"
		/// (= Inhalt von Element arccore|type).
		/// </summary>
		public const string KEY_Type = "type";
		/// <summary>
		/// Schlüssel für Prozessattribut "Title"
		/// (= Inhalt von Element arccore|title).
		/// </summary>
		public const string KEY_Title = "title";
		/// <summary>
		/// Schlüssel für Prozessattribut "CreateBy"
		/// (= Inhalt von Element arccore|createby).
		/// </summary>
		public const string KEY_CreateBy = "createby";
		/// <summary>
		/// Schlüssel für Prozessattribut "CreateTime"
		/// (= Inhalt von Element arccore|createat).
		/// </summary>
		public const string KEY_CreateAt = "createat";
		/// <summary>
		/// Schlüssel für Prozessattribut "HoldTime"
		/// (= Inhalt von Element arccore|holdtime).
		/// </summary>
		public const string KEY_HoldTime = "holdtime";
		/// <summary>
		/// Schlüssel für Prozessattribut "Priority".
		/// (= Inhalt von Element arccore|priority).
		/// </summary>
		public const string KEY_Priority = "priority";
		/// <summary>
		/// Schlüssel für Prozessattribut "FilterName".
		/// (= Inhalt von Element arccore|filtername).
		/// </summary>
		public const string KEY_FilterName = "filtername";
		/// <summary>
		/// Schlüssel für Prozessattribut "RequestId"
		/// (= Inhalt von Element arccore|requestid).
		/// </summary>
		public const string KEY_RequestId = "requestid";
		/// <summary>
		/// Schlüssel für Prozessattribut "CorrespondenceId"
		/// (= Inhalt von Element arccore|correspondenceid).
		/// </summary>
		public const string KEY_CorrespondenceId = "correspondenceid";
		/// <summary>
		/// Schlüssel für Prozessattribut "ChannelOId"
		/// (= Inhalt von Element arccore|channeloid).
		/// </summary>
		public const string KEY_ChannelOid = "channeloid";
		/// <summary>
		/// Schlüssel für Prozessattribut "ChannelName"
		/// (= Inhalt von Element arccore|channelname).
		/// </summary>
		public const string KEY_ChannelName = "channelname";
		/// <summary>
		/// Schlüssel für Prozessattribut "PrintCommunicationId"
		/// (= Inhalt von Element arccore|printcommunicationid).
		/// </summary>
		public const string KEY_PrintCommunicationId = "printcommunicationid";

		/// <summary>
		/// Liste aller Prozessattribute
		/// </summary>
		private Dictionary<string, string> fProcessAttributes = new Dictionary<string, string>(40, StringComparer.CurrentCultureIgnoreCase);

		/// <summary>
		/// Liste aller Dokumente dieses Process-Job
		/// </summary>
		private List<ProcessDocument> fDocumentList = new List<ProcessDocument>(40);

		/// <summary>
		/// Angabe, ob Druckauftrag für Direktdruck
		/// </summary>
		private bool? fHasDirectPrintDocument = null;

		/// <summary>
		/// Import-Verzeichnis des Process-Jobs
		/// </summary>
		private ProcessImportDirectory fImportDirectory;

		private string fProcessFileName;
		private string fDocumentFilesDirectory;

		/// <summary>
		/// Zielverzeichnis des Process-Jobs
		/// </summary>
		private string fDestinationDirectory;

		/// <summary>
		/// Sperrobjekt für das Einlesen von Prozessdateien
		/// </summary>
		private static object _parseProcessFileLock = new object();

		/// <summary>
		/// Konstruktor
		/// </summary>
		public ProcessData() {}

		/// <summary>
		/// Die in der Prozess-Jobdatei gefundenen Dokumente.
		/// </summary>
		public ReadOnlyCollection<ProcessDocument> Documents {
			// Each call wraps the list in a new read-only view; callers cannot add or remove
			// documents through it, but the documents themselves stay mutable.
			get { return fDocumentList.AsReadOnly(); }
		}

		/// <summary>
		/// Die in der Prozess-Jobdatei des Druckjobs gefundenen Attribute.
		/// </summary>
		public Dictionary<string, string> Attributes {
			// Returns the live dictionary, so callers can change attributes directly, bypassing
			// the checks in the Id and other setters.
			get { return fProcessAttributes; }
		}

		/// <summary>
		/// Liest die Prozessdatei und listet die Informationen der Prozess-Datei auf.
		/// </summary>
		/// <param name="processXmlFile">Vollst&auml;ndiger Pfadname der Prozess-Informations-Datei (XML)</param>
		/// <returns>Eingelesene Prozessdaten.</returns>
		/// <exception cref="ArgumentException">wenn der Parameter 'processXmlFile' leer ist</exception>
		/// <exception cref="ArgumentException">wenn die angegebene Datei nicht vorhanden ist</exception>
		/// <exception cref="IOException">wenn die Datei nicht eingelesen werden kann</exception>
		/// <exception cref="InvalidOperationException">wenn die angegebene Datei nicht erwartet ist</exception>
		/// <exception cref="Exception">allgemeine Exceptions</exception>
		public static ProcessData ParseProcessFile(string processXmlFile) {
			// Rejects null and empty before any file access, so the caller gets ArgumentException
			// rather than an exception from the FileStream constructor.
			if (String.IsNullOrEmpty(processXmlFile))
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processXmlFile"));

			OdinProcessInfo processInfo = null;
			FileStream fileStream = null;

			// lock statement to prevent getting NullReferenceException in Xml-Serializer.FromTypes()
			lock (_parseProcessFileLock) {
				try {
      				// Opened read-only; the stream is closed in the finally block below even when
      				// deserialization throws.
      				fileStream = new FileStream(processXmlFile, FileMode.Open, FileAccess.Read);
      				// Whitespace is kept, so text nodes with surrounding spaces reach the
      				// serializer unchanged.
      				XmlReader reader = XmlReader.Create(fileStream, new XmlReaderSettings { IgnoreWhitespace = false });
      				// Serializer construction happens inside the lock, together with
      				// deserialization; the shared lock serializes all file parses across threads.
      				XmlSerializer serializer = new XmlSerializer(typeof(OdinProcessInfo));
      				processInfo = (OdinProcessInfo) serializer.Deserialize(reader);
				} catch (FileNotFoundException e) {
					// Only a missing file is mapped to ArgumentException; other IO errors and
					// deserialization errors (InvalidOperationException) pass through unchanged.
					throw new ArgumentException(SR.FileNotExists(processXmlFile), "processXmlFile", e);
				} finally {
					if (fileStream != null) {
						fileStream.Dispose();
					}
				}
			}

			// Initialize runs outside the lock, because it only touches this new instance.
			ProcessData processData = new ProcessData();
			processData.Initialize(processInfo);
			return processData;
		}

		/// <summary>
		/// Parst den Prozess-Job erstellt anhand der Prozess-Job XML aus dem String
		/// und legt die Prozess-Job Attribute im PrintJob ab.<br/>
		/// </summary>
		/// <param name="processXml">Prozess-Job XML aus der Schnittstelle.</param>
		/// <exception cref="ArgumentException">wenn der Parameter 'processXml' leer ist</exception>
		/// <exception cref="InvalidOperationException">wenn das XML nicht eingelesen werden kann</exception>
		/// <exception cref="Exception">allgemeine Exceptions</exception>
		/// <returns>Eingelesene Prozessdaten.</returns>
		public static ProcessData ParseProcessString(string processXml) {
			// Like ParseProcessFile, this path takes the shared lock, so serializer construction
			// here cannot run concurrently with another parse.
			if (String.IsNullOrEmpty(processXml))
				throw new ArgumentException(SR.ParamIsNullOrEmpty("processXml"));

			OdinProcessInfo processInfo = null;
			// Deserialize throws InvalidOperationException for malformed or unexpected XML;
			// nothing here catches it.
			lock (_parseProcessFileLock) {
				using (StringReader reader = new StringReader(processXml)) {
					XmlSerializer serializer = new XmlSerializer(typeof(OdinProcessInfo));
					processInfo = (OdinProcessInfo)serializer.Deserialize(reader);
				}
			}

			ProcessData processData = new ProcessData();
			processData.Initialize(processInfo);
			return processData;
		}

		/// <summary>
		/// Prozess-Job-Attribute aus den Informationen lesen und in Dokument schreiben.
		/// </summary>
		/// <param name="processInfo">Datenstruktur mit den Informationen des Prozess-Jobs
		/// aus dem Job-XML</param>
		/// <exception cref="ArgumentNullException">wenn der Parameter 'processInfo' null ist</exception>
		public void Initialize(OdinProcessInfo processInfo) {
			// Rejects a null info object before the existing attributes are cleared, so a failed
			// call leaves the old attributes intact.
			if (processInfo == null)
				throw new ArgumentNullException("processInfo");

			// Only attributes are cleared; documents from an earlier Initialize stay in the list
			// and the new ones are appended.
			fProcessAttributes.Clear();

            // The Id is stored as given, without the brace wrapping and length check that the Id
            // setter applies.
            SetAttribute(KEY_ID, processInfo.Id);
            SetAttribute(KEY_SystemName, processInfo.SystemOId);
            SetAttribute(KEY_Type, processInfo.Type);
            SetAttribute(KEY_Title, processInfo.Title);
            SetAttribute(KEY_CreateBy, processInfo.CreateBy);
			// The "s" format gives a sortable, culture-independent timestamp, e.g.
			// 2020-01-31T14:05:09.
			SetAttribute(KEY_CreateAt, processInfo.CreateAt.ToString("s", System.Globalization.DateTimeFormatInfo.InvariantInfo));
            SetAttribute(KEY_BundleName, processInfo.BundleName);
			// Invariant culture keeps numbers free of group separators, so HoldTime's
			// Convert.ToInt32 can read them back.
			SetAttribute(KEY_DocCount, processInfo.BundleDocCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_HoldTime, processInfo.HoldTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_Priority, processInfo.Priority.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_FilterName, processInfo.FilterName);
			SetAttribute(KEY_RequestId, processInfo.RequestId.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_CorrespondenceId, processInfo.CorrespondenceId.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_ChannelOid, processInfo.ChannelOid);
			SetAttribute(KEY_ChannelName, processInfo.ChannelName);
			SetAttribute(KEY_PrintCommunicationId, processInfo.PrintCommunicationId.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// alle Dokumente holen
			for (int docIndex = 0; docIndex < processInfo.Documents.Length; docIndex++) {
				OdinProcessDocumentInfo docInfo = processInfo.Documents[docIndex];
				ProcessDocument doc = new ProcessDocument();
				doc.Initialize(docInfo);
				AddDocument(doc);
			}

		}

		/// <summary>
		/// Legt das &uuml;bergebene Attribut ab.
		/// </summary>
		/// <param name="name">Name des Attributes</param>
		/// <param name="value">Wert des Attributes</param>
		public void SetAttribute(string name, string value) {
			// Overwrites any existing value; keys match case-insensitively under the current
			// culture.
			fProcessAttributes[name] = value;
		}

		/// <summary>
		/// Holt den Prozessattributswert mit dem angegebenen Schl&uuml;ssel.
		/// </summary>
		/// <param name="name">Schl&uuml;ssel des Prozessattributwertes.</param>
		public string GetAttribute(string name) {
			// Returns null for an unknown key instead of throwing.
			string value = null;
			fProcessAttributes.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// Erzeugt für den Prozess-Job das Zielverzeichnis.
		/// </summary>
		/// <returns>Pfadname des Zielverzeichnis</returns>
		public string CreateDestinationDirectory() {
			// Without an import directory, the previously stored destination directory is returned
			// unchanged, possibly null.
			if (fImportDirectory != null) {
				fDestinationDirectory = fImportDirectory.CreateDestinationDirectory();
			}
			return fDestinationDirectory;
		}

		/// <summary>
		/// Prüft, ob die Job-Datei alle erforderlichen Attribute
		/// enthält.
		/// </summary>
		/// <returns>Liste der fehlenden Attribute</returns>
		public List<string> CheckForMandatoryAttributes() {
			// Only the id is mandatory; an empty list means the job passes the check.
			List<string> undefinedAttributes = new List<string>();
			// Checks presence only; after Initialize the key always exists, even with a null
			// value.
			if (!fProcessAttributes.ContainsKey(KEY_ID)) {
				undefinedAttributes.Add(KEY_ID);
			}
			return undefinedAttributes;
		}

		/// <summary>
		/// F&uuml;gt dem Prozessauftrag den Dokumentauftrag hinzu.
		/// </summary>
		/// <param name="document">Dokument des Druckjobs.</param>
		public void AddDocument(ProcessDocument document) {
			fDocumentList.Add(document);
		}

		/// <summary>
		/// Id des Prozess-Job (aktuell eine GUID).<br/>
		/// Setzt GUID beim Set zwangsweise in geschweifte Klammern ('{','}') ein.
		/// </summary>
		/// <remarks>Aktuelle Ids sehen immer so aus: {c82051dd-6c20-4cef-98d4-46cb2a4a6596}.</remarks>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		/// <exception cref="ArgumentException">wenn die angegebene Id nicht konvertiert werden kann</exception>
		public string Id {
			get { return this.GetAttribute(KEY_ID); }
			set {
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_ID));
				string id = value;
				// Braces are added only when both are absent; "{abc" is left as is and then fails
				// the length check.
				if (!id.StartsWith("{", StringComparison.Ordinal) && !id.EndsWith("}", StringComparison.Ordinal)) {
					StringBuilder buf = new StringBuilder("{");
					buf.Append(id);
					buf.Append("}");
					id = buf.ToString();
				}
				// 38 is a 36-character GUID in braces, e.g.
				// "{c82051dd-6c20-4cef-98d4-46cb2a4a6596}". Only the length is checked, not the
				// content.
				if (id.Length != 38)
					throw new ArgumentException(SR.GuidHasWrongLength(id));
				this.SetAttribute(KEY_ID, id);
			}
		}

		/// <summary>
		/// Gibt an, ob der Process-Job für Direktdruck
		/// geeignet ist.
		/// </summary>
		/// <exception cref="InvalidOperationException">wenn die Methode ohne vorherigen Set-Aufruf aufgerufen wird</exception>
		public bool HasDirectPrintDocument {
			get {
				// Throws until the setter has run at least once; nothing in this class sets it.
				if (!fHasDirectPrintDocument.HasValue)
					throw new InvalidOperationException("Aufruf von Get() ohne vorheriges Set()");
				return fHasDirectPrintDocument.Value;
			}
			set {
				fHasDirectPrintDocument = value;
			}
		}

		/// <summary>
		/// Verweildauer des Druckjobs in der Druckqueue.<br/>
		/// Nach Ende der Verweilzeit wird der Job abgesetzt.
		/// </summary>
		public int HoldTime {
			// A missing attribute gives null, which Convert.ToInt32 turns into 0; non-numeric text
			// throws FormatException.
			get { return Convert.ToInt32(this.GetAttribute(KEY_HoldTime), System.Globalization.CultureInfo.InvariantCulture); }
			// Written in invariant culture so the getter can parse it back.
			set { this.SetAttribute(KEY_HoldTime, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)); }
		}

		/// <summary>
		/// Benutzer, der den Job erzeugt hat.
		/// </summary>
		public string CreateBy {
			get { return this.GetAttribute(KEY_CreateBy); }
			set { this.SetAttribute(KEY_CreateBy, value); }
		}

		public string ProcessFileName {
			get {return fProcessFileName;}
			set {fProcessFileName = value;}
		}

		public string DocumentFilesDirectory {
			get {return fDocumentFilesDirectory;}
			set {fDocumentFilesDirectory = value;}
		}

		/// <summary>
		/// Zielverzeichnis des Process-Jobs
		/// </summary>
		public string DestinationDirectory {
			get { return fDestinationDirectory; }
			set { fDestinationDirectory = value; }
		}

		/// <summary>
		/// Import-Directory des Process-Jobs
		/// </summary>
		public ProcessImportDirectory ImportDirectory {
			get { return fImportDirectory; }
			set { fImportDirectory = value; }
		}
	}
}
