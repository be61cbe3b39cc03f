namespace IxleRen.Odin.Types {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Text;
	using IxleRen.Common.Types;
	
	/// <summary>
	/// verwaltet Dokumente des Process-Auftrags.
	/// </summary>
	public class ProcessDocument {

		/// <summary>
		/// Liste alle Dokumentattribute
		/// </summary>
		private Dictionary<string, string> fDocumentAttributes = new Dictionary<string, string>(40, StringComparer.CurrentCultureIgnoreCase);
		/// <summary>
		/// Ursprüngliche Job-Sequence in der Jobdatei.
		/// </summary>
		private int fJobSequence = 0;

		/// <summary>
		/// Neue ID des FormLocation-Eintrages. Wird bei der Zuordnung zur PrintQueue
		/// gesetzt.
		/// </summary>
		private long fDatabaseId = 0;

		/// <summary>
		/// Neue ID des Formlocation-Eintrages. Wird bei der Zuordnung zur PrintQueue
		/// gesetzt.
		/// </summary>
		private long fStackDbId = 0;

		/// <summary>
		/// vollständiger Pfadname der Input-Datei mit Formulardaten im XML-Format
		/// </summary>
		private string fFullSourceFilePath;

		/// <summary>
		/// Destination-Filename 
		/// </summary>
		private string fFullDestinationFilePath;

		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die das Datenfeld
		/// für den Schlüssel "direkpprint" aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_DirectPrint = "directprint";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die Printer OID aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_PrinterOId = "printeroid";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Printer-Name aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_PrinterName = "printername";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Printer-Type aus der Ob-Datei referenzieren
		/// </summary>
		public const string KEY_PrinterType = "printertype";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die FormOID aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_FormOId = "formoid";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den FormName aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_FormName = "formname";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den FileName aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_FileName = "filename";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die Toarchive-Attribut aus der Ob-Datei referenzieren
		/// </summary>
		public const string KEY_ToArchive = "toarchive";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die DocumentType aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_DocumentType = "doctype";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die CopyCount aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_Copy = "copy";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die BundleSequence aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_BundleSequence = "bundleseq";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die DocumentName aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_DocumentName = "docname";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die DocumentTitle aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_DocumentTitle = "doctitle";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die DocumentOid aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_DocumentOId = "docoid";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die RealcopyCount aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_RealCopyCount = "realcopycount";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die SortingFlag aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_Sorting = "sorting";

		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// das Grouping Kennzeichen aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_Grouping = "grouping";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für das TIFF-Layout aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_TiffLayout = "tifflayout";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für die Slottype OID aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_SlotTypeOid = "slottypeoid";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Slotype Namen aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_SlotTypeName = "slottypename";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Overlay Dateinamen aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_OverlayFileName = "overlayfilename";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Overlay Preference aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_OverlayOption = "overlayoption";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für das CoverLetter flag aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_CoverLetterFlag = "coverletterflag";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Printjobs ZielOID aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_OutputDeviceOid = "outputdeviceoid";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Printjobs Zielgeräteamen aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_OutputDeviceName = "outputdevicename";
		/// <summary>
		/// Aktuell verwendete Stringkonstante für alle Verweise, die die Datenfelder
		/// für den Printjobs PassThroughFileName der URLPDF aus der Job-Datei referenzieren
		/// </summary>
		public const string KEY_PassThroughFileName = "passthroughfilename";

		/// <summary>
		/// Initialisiert die die Documenteneigenschaften mit einer OdinProcessDocumentInfo
		/// </summary>
		/// <param name="documentInfo">Die data of type OdinProcessDocumentInfo</param>
		/// <exception cref="ArgumentNullException">wenn der Parameter 'documentInfo' null ist</exception>
		public void Initialize(OdinProcessDocumentInfo documentInfo) {
			// Checked before the attributes are cleared, so a null argument leaves the document
			// unchanged.
			if (documentInfo == null)
				throw new ArgumentNullException("documentInfo");

			// Clears attributes set earlier, including PrinterOId, which Initialize does not fill
			// again.
			fDocumentAttributes.Clear();

			SetAttribute(KEY_FileName, documentInfo.FileName);
			SetAttribute(KEY_DirectPrint, documentInfo.DirectPrint);
			SetAttribute(KEY_PrinterName, documentInfo.PrinterName);
			// Numeric fields are stored as invariant-culture strings; OdinPrinterType later parses
			// PrinterType back to an int.
			SetAttribute(KEY_PrinterType, documentInfo.PrinterType.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_FormOId, documentInfo.FormOId);
			SetAttribute(KEY_FormName, documentInfo.FormName);
			SetAttribute(KEY_ToArchive, documentInfo.ToArchive);
			SetAttribute(KEY_Copy, documentInfo.Copy);
			SetAttribute(KEY_DocumentType, documentInfo.DocumentType.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_BundleSequence, documentInfo.BundleSequence.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_DocumentName, documentInfo.DocumentName);
			SetAttribute(KEY_DocumentTitle, documentInfo.DocumentTitle);
			SetAttribute(KEY_RealCopyCount, documentInfo.RealCopyCount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_Sorting, documentInfo.Sorting);
			SetAttribute(KEY_Grouping, documentInfo.Grouping);
			SetAttribute(KEY_TiffLayout, documentInfo.TiffLayout);
			SetAttribute(KEY_SlotTypeOid, documentInfo.SlotTypeOid);
			SetAttribute(KEY_SlotTypeName, documentInfo.SlotTypeName);
			SetAttribute(KEY_OverlayFileName, documentInfo.OverlayFileName);
			SetAttribute(KEY_OverlayOption, documentInfo.OverlayOption.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_CoverLetterFlag, documentInfo.CoverLetterFlag.ToString(System.Globalization.CultureInfo.InvariantCulture));
			SetAttribute(KEY_OutputDeviceOid, documentInfo.OutputDeviceOid);
			SetAttribute(KEY_OutputDeviceName, documentInfo.OutputDeviceName);
			SetAttribute(KEY_PassThroughFileName, documentInfo.PassThroughFileName);

            // Custom attributes are applied last, so one whose name matches a standard key
            // (ignoring case) replaces that value.
            if (documentInfo.DocumentCustomAttributes != null)
            {
                foreach (var customAttribute in documentInfo.DocumentCustomAttributes)
                {
                    // A custom attribute with a null name makes the dictionary indexer throw
                    // ArgumentNullException.
                    SetAttribute(customAttribute.Name, customAttribute.Value);
                }
            }
		}

		/// <summary>
		/// Setzt das angegebene Dokumentattribut.
		/// </summary>
		/// <param name="name">Name des Attributes.</param>
		/// <param name="value">Wert des Attributes.</param>
		public void SetAttribute(string name, string value) {
			// Replaces any existing value; names compare case-insensitively under the current
			// culture.
			fDocumentAttributes[name] = value;
		}

		/// <summary>
		/// Holt den Wert des angegebenen Attributes.
		/// </summary>
		/// <param name="name">Name des Attributes.</param>
		public string GetAttribute(string name) {
			string value = null;
			fDocumentAttributes.TryGetValue(name, out value);
			return value;
		}

		/// <summary>
		/// Die in der Prozess-Jobdatei des Druckjobs gefundenen Attribute.
		/// </summary>
		public Dictionary<string, string> Attributes {
			get { return fDocumentAttributes; }
		}

		/// <summary>
		/// Die in der Prozess-Jobdatei des Druckjobs gefundenen Parameter.
		/// </summary>
		public Dictionary<string, string> Parameters {
			// Same dictionary as Attributes; writes through either property are visible in both.
			get { return fDocumentAttributes; }
		}

		/// <summary>
		/// Ursprüngliche Job-Sequence in der Jobdatei des externen Process
		/// </summary>
		public int JobSequence {
			get { return fJobSequence; }
			set { fJobSequence = value; }
		}

		/// <summary>
		/// Datenbank-Id des Dokumentes
		/// </summary>
		public long DatabaseId {
			get { return fDatabaseId; }
			set { fDatabaseId = value; }
		}

		/// <summary>
		/// Name des Dokumentes
		/// </summary>
		/// <returns>Dokumentenname</returns>
		public string DocumentName {
			get {return this.GetAttribute(KEY_DocumentName);}
			set {this.SetAttribute(ProcessDocument.KEY_DocumentName, value);}
		}

		/// <summary>
		/// Dateiname des Form- oder Repeat-File relativ zum Verzeichnis des Druckjob.<br/>
		/// <p>Das Setzen ist z.B. in der OutputEngine erforderlich, da nicht alle
		/// externen Applicatons auch die Repeat-Datei im gleichen Job-Verzeichnis ablegt.
		/// Deswegen wird von der OutputEngine der virtuelle Dateiname des Dokumentes bei der
		/// Registrierung für das PreDisplayPlugin gesetzt!</p>
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string FileName {
			get { return this.GetAttribute(KEY_FileName); }
			set {
				// Rejects null and empty; Initialize bypasses this check, so FileName can still be
				// null after loading.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_FileName));
				this.SetAttribute(KEY_FileName, value);
			}
		}

		/// <summary>
		/// Prüft, ob der DIRECTPRINT-Job dem Druckjob PassThroughFileName zugewiesen wird
		/// </summary>
		public bool HasPassThroughFile {
			// True only when the pass-through attribute is set and non-empty.
			get { return !String.IsNullOrEmpty(PassThroughFileName); }
		}

		/// <summary>
		/// Dateiname des Pass-Through-Files relativ zum Verzeichnis des Druckjob.<br/>
		/// </summary>
		public string PassThroughFileName {
			get {
				return this.GetAttribute(KEY_PassThroughFileName);
			}
		}

		/// <summary>
		/// Gibt an, ob das zugeordnete Document für Direktdruck vorgesehen ist
		/// </summary>
		/// <exception cref="InvalidOperationException">wenn das Attribut 'directprint' leer ist</exception>
		public bool IsDirectPrint {
			get {
				string strValue = this.GetAttribute(ProcessDocument.KEY_DirectPrint);
				// A missing or empty attribute throws instead of counting as false.
				if (String.IsNullOrEmpty(strValue))
					throw new InvalidOperationException(SR.ErrorDocumentAttributeIsEmpty(ProcessDocument.KEY_DirectPrint));
				// Only the exact string "1" means true; "true", " 1" or "01" all read as false.
				return strValue.Equals("1");
			}
			set {
				// Stored as "1" or "0", the same form the getter accepts.
				this.SetAttribute(ProcessDocument.KEY_DirectPrint, value ? "1" : "0");
			}
		}

		/// <summary>
		/// Neue ID des Formlocation-Eintrages. Wird bei der Zuordnung zur PrintQueue
		/// gesetzt.
		/// </summary>
		public long StackDbId {
			get { return fStackDbId; }
			set { fStackDbId = value; }
		}

		/// <summary>
		/// Vollständiger Dateiname, der die Systemdaten des externen Process enthält.
		/// </summary>
		public string FullSourceFilePath {
			get { return fFullSourceFilePath; }
			set { fFullSourceFilePath = value; }
		}

		/// <summary>
		/// Destination-Dateiname des Input-Files
		/// </summary>
		public string FullDestinationFilePath {
			// Stays null until CreateFullDestinationFilePath has run successfully.
			get { return fFullDestinationFilePath; }
		}

		/// <summary>
		/// vollständiger Pfadname der Pass-Through-Input-Datei.
		/// </summary>
		public string FullPassThroughSourceFilePath {
			get;
			set;
		}

		/// <summary>
		/// Destination-Filename 
		/// </summary>
		public string FullPassThroughDestinationFilePath {
			get;
			// Set only by CreateFullDestinationFilePath, and only when a pass-through file exists.
			private set;
		}

		/// <summary>
		/// Destination-Dateiname des Input-Files im XML-FORMAT mit SubDirectory für Direktdruck.
		/// </summary>
		/// <param name="destinationDirectory">Zielverzeichnis</param>
		/// <exception cref="ArgumentNullException">wenn der Parameter 'destinationDirectory' leer ist</exception>
		/// <exception cref="InvalidOperationException">wenn Dateiname, DatabaseId oder Quell-Dateiname fehlen</exception>
		public void CreateFullDestinationFilePath(string destinationDirectory) {
			// The message goes in the paramName slot and the name in the message slot of
			// ArgumentNullException.
			if (String.IsNullOrEmpty(destinationDirectory))
				throw new ArgumentNullException(SR.ParamIsNullOrEmpty("destinationDirectory"), "destinationDirectory");

			// The file name supplies only the extension; the base name comes from DatabaseId.
			string sinputFileName = GetAttribute(KEY_FileName);
			if (String.IsNullOrEmpty(sinputFileName))
				throw new InvalidOperationException(SR.ErrorDocumentAttributeIsEmpty(KEY_FileName));

			// DatabaseId im Namen
			if (DatabaseId == 0)
				throw new InvalidOperationException(SR.ErrorDatabaseIdInJobMissing);

			// Quell-Dateiname
			if (String.IsNullOrEmpty(FullSourceFilePath))
				throw new InvalidOperationException(SR.ErrorFullSourceFilePathIsEmpty);

			// Destination-Dateiname
			StringBuilder nameBuf = new StringBuilder(DatabaseId.ToString());
			// Example: DatabaseId 4711 and file "form.xml" give "4711.xml". A file with no
			// extension gives just "4711".
			nameBuf.Append(System.IO.Path.GetExtension(sinputFileName));
			fFullDestinationFilePath = System.IO.Path.Combine(destinationDirectory, nameBuf.ToString());

			// Without a pass-through file, the pass-through destination keeps its old value, which
			// may be null.
			if (HasPassThroughFile) {
				// Destination-Passthroughdateiname
				StringBuilder passThroughNameBuf = new StringBuilder(DatabaseId.ToString(System.Globalization.CultureInfo.InvariantCulture) + "_PT");
				passThroughNameBuf.Append(System.IO.Path.GetExtension(PassThroughFileName));
				this.FullPassThroughDestinationFilePath = System.IO.Path.Combine(destinationDirectory, passThroughNameBuf.ToString());
			}
		}

		/// <summary>
		/// Id des Zieldruckers (Printer-OId).
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string PrinterOId {
			get { return this.GetAttribute(KEY_PrinterOId); }
			set {
				// Null or empty is rejected; other text is stored unchecked.
				if (value == null || value.Length == 0)
					throw new ArgumentException(SR.ParamIsNullOrEmpty(ProcessDocument.KEY_PrinterOId));
				this.SetAttribute(KEY_PrinterOId, value);
			}
		}

		/// <summary>
		/// Name des Zieldruckers.
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string PrinterName {
			get { return this.GetAttribute(KEY_PrinterName); }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_PrinterName));
				this.SetAttribute(KEY_PrinterName, value);
			}
		}

		/// <summary>
		/// Printer-Typ (Drucker: 0; Fax: 1; Archiv: 2).
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string PrinterType {
			get { return this.GetAttribute(KEY_PrinterType); }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_PrinterType));
				this.SetAttribute(KEY_PrinterType, value);
			}
		}

		/// <summary>
		/// Auf IxleRen-Typ umgesetzte PrinterType
		/// </summary>
		public IxleRenObjectType CalvetroPrinterType {
			// Depends on OdinPrinterType, so it throws in the same cases.
			get { return OdinPrinterTypeConverter.ConvertOdinPrinterTypeToCalvetroObjectType(OdinPrinterType); }
		}

		/// <summary>
		/// PrinterType als OdinPrinterType
		/// </summary>
		public OdinPrinterType OdinPrinterType {
			// Parsed with the current culture; a null attribute gives 0, non-numeric text throws,
			// and any int is cast even if the enum has no such member.
			get { return (OdinPrinterType)Convert.ToInt32(PrinterType); }
		}

		/// <summary>
		/// Id des Formulars (Form-OId).
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string FormOId {
			get { return this.GetAttribute(KEY_FormOId); }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_FormOId));
				this.SetAttribute(KEY_FormOId, value);
			}
		}

		/// <summary>
		/// Name des Formulars.
		/// </summary>
		/// <exception cref="ArgumentException">wenn der Parameter 'value' leer ist</exception>
		public string FormName {
			get { return this.GetAttribute(KEY_FormName); }
			set {
				if (value == null || value.Length == 0)
					throw new ArgumentException(SR.ParamIsNullOrEmpty(KEY_FormName));
				this.SetAttribute(KEY_FormName, value);
			}
		}
	}
}
