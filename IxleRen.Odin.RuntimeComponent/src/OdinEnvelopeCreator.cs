using System;
using System.Collections.Generic;
using System.Data;
using System.Security.Principal;
using System.Text;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;
using IxleRen.Odin.RuntimeObjects;
using IxleRen.Odin.Types;
using IxleRen.Security.Types;
using Diagnostics = System.Diagnostics;

namespace IxleRen.Odin.RuntimeComponent
{
    /// <summary>
    /// OdinEnvelopeCreator.cs
    /// ----------------------
    /// Klasse, welche sämtliche Kuvertierungslogik implementiert.
    /// </summary>
    public partial class OdinEnvelopeCreator : Common.Types.IOdinEnvelope, IDisposable
    {
        /// <summary>
        /// Intern verwendeter Cursor von OdinRowFindAndLock
        /// </summary>
        private int fCurrentJobRow = -1;

        /// <summary>
        /// Beinhaltet alle bis zu diesem Zeitpunkt verwendeten Beilagen
        /// des aktuellen Kuverts.
        /// Vor dem Berechnen eines Kuverts muss diese Collection geleert werden.
        /// </summary>
        private Dictionary<int, String> fAnnexBinList = new Dictionary<int, string>();

        /// <summary>
        /// Default-Konstruktor.
        /// </summary>
        /// <param name="processManager"></param>
        /// <param name="dbAlias"></param>
        /// <param name="postageDefinition"></param>
        /// <param name="printerReference"></param>
        public OdinEnvelopeCreator(
            Runtime.Types.IProcessManager processManager,
            DatabaseAlias dbAlias,
            RuntimeObjects.PostageDefinitionManager postageDefinition,
            RepositoryReference printerReference)
        {
            // All four dependencies are required; Init and the calculations use them without
            // further null checks.
            if (processManager == null)
            {
                throw new ArgumentNullException("processManager");
            }
            if (dbAlias == null)
            {
                throw new ArgumentNullException("dbAlias");
            }
            if (postageDefinition == null)
            {
                throw new ArgumentNullException("postageDefinition");
            }
            if (printerReference == null)
            {
                throw new ArgumentNullException("printerReference");
            }

            // Member zuweisen
            this.fProcessManager = processManager;
            this.fDbAlias = dbAlias;
            this.fPostageDefinition = postageDefinition;
            this.fPrinterRef = printerReference;
        }

        /// <summary>
        /// Initialisierungsmethode, um alle Kuvertentitäten zu initialisieren.
        /// </summary>
        /// <param name="groupFields">Liste der Kontrollwechsel-Felder</param>
        /// <param name="jobSqlQuery">SQL-Query, welche aus einem Query die Jobdaten in Form einer DataTable erzeugt</param>
        /// <param name="takeOverFields">Zusätzliche Felder, welche dem Kuvert mitgegeben werden.</param>
        /// <param name="takeOverValues">Werte der zusätzlichen Felder.</param>
        /// <exception cref="OdinRuntimeException" />
        public void Init(string groupFields, string jobSqlQuery, string takeOverFields, string takeOverValues)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: start");

            // prüfen, ob die Instanz nicht bereits initialisiert wurde
            if (fIsInitialized)
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                    "OdinEnvelopeCreator.Init: diese Envelope-Instanz ist bereits initialisiert");
                throw new InvalidOperationException(SR.ErrorEnvCreatorEnvelopeAlreadyInitialized);
            }

            // Parameter prüfen
            if (String.IsNullOrEmpty(groupFields))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("groupFields"));
            }
            if (String.IsNullOrEmpty(jobSqlQuery))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("jobSqlQuery"));
            }
            

            // Member zuweisen
            this.fJobSqlQuery = jobSqlQuery;
            // Envelope and insert descriptions are fetched once per Init and reused for every
            // envelope of this instance.
            this.fEnvelopeDescList = this.fPostageDefinition.GetEnvelopeList();
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init envelope list :");
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, this.fEnvelopeDescList.ToString());

            this.fAnnexDescList = this.fPostageDefinition.GetAnnexList();
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init annex list :");
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, this.fAnnexDescList.ToString());

            // für sämtliche Datenzugriffe einen DBAccess-Object instanzieren
            this.fDbLayer = DBAccessFactory.CreateConcreteDataAccessObject(fDbAlias);

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: leere DataTable erzeugen");
            // The empty table must exist before the group fields and column indexes below are
            // resolved, since they are looked up in its schema.
            this.CreateEmptyJobDataTable();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: Gruppenwechselfelder initialisieren");
            // GroupFields
            this.fGroupFieldList = new List<GroupField>();
            // Empty entries are dropped, so "A,,B" gives two fields and a string of only commas
            // gives none and throws.
            string[] groupFieldsArray = groupFields.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (groupFieldsArray.Length == 0)
            {
                throw new ArgumentException(SR.NoControlBreakFields);
            }

            for (int i = 0; i < groupFieldsArray.Length; i++)
            {
                string fieldName = groupFieldsArray[i].Trim();
                // The index in the job table is also used as the reader ordinal in
                // ReadNextEnvelope, so both column orders must match.
                int idx = fJobData.Columns.IndexOf(fieldName);
                if (idx == -1)
                {
                    throw new InvalidOperationException(SR.NotInJobTable(fieldName));
                }
                // neues GroupField erzeugen und zur Liste hinzufügen
                fGroupFieldList.Add(new GroupField(fieldName, idx));
            }

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: Spalten-Indizes ermitteln");
            // Spalten-Indizes ermitteln
            this.fODJ_PAGE_COUNT_ColumnIndex = fJobData.Columns.IndexOf("ODJ_PAGE_COUNT");
            if (fODJ_PAGE_COUNT_ColumnIndex == -1)
            {
                throw new InvalidOperationException(SR.ErrorEnvCreatorFieldNotFound("ODJ_PAGE_COUNT"));
            }

            this.fODJ_FORM_ColumnIndex = fJobData.Columns.IndexOf("ODJ_FORM_NAME");
            if (fODJ_FORM_ColumnIndex == -1)
            {
                throw new InvalidOperationException(SR.ErrorEnvCreatorFieldNotFound("ODJ_FORM_NAME"));
            }

            this.fODJ_ANNEX_ColumnIndex = fJobData.Columns.IndexOf("ODJ_ANNEX");
            if (fODJ_ANNEX_ColumnIndex == -1)
            {
                throw new InvalidOperationException(SR.ErrorEnvCreatorFieldNotFound("ODJ_ANNEX"));
            }

            this.fODJ_ID_ColumnIndex = fJobData.Columns.IndexOf("ODJ_ID");
            if (fODJ_ID_ColumnIndex == -1)
            {
                throw new InvalidOperationException(SR.ErrorEnvCreatorFieldNotFound("ODJ_ID"));
            }

            // TakeOverFields
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: TakeOverFields des Kuverts initialisieren");
            if (!String.IsNullOrEmpty(takeOverFields))
            {
                if (String.IsNullOrEmpty(takeOverValues))
                {
                    throw new ArgumentException(SR.ParamIsNullOrEmpty("takeOverValues"));
                }
                // Fields and values pair up by position after splitting on commas; empty entries
                // are removed in both lists before the counts are compared.
                string[] envFieldArray = takeOverFields.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] valueArray = takeOverValues.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                if (envFieldArray.Length != valueArray.Length)
                {
                    throw new InvalidOperationException(SR.ErrorEnvCreatorTakeOverFieldsValuesDifferent);
                }

                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: init take-over fields");
                this.fTakeOverFields = new TakeOverField[envFieldArray.Length];
                for (int i = 0; i < this.fTakeOverFields.Length; i++)
                {
                    TakeOverField field = new TakeOverField(envFieldArray[i], valueArray[i]);

                    // falls ein JobColumnName angegeben wurde, den DataColumnIndex im JobTable-Schema suchen
                    if (field.JobColumnName != null)
                    {
                        int idx = fJobData.Columns.IndexOf(field.JobColumnName);
                        if (idx == -1)
                        {
                            throw new InvalidOperationException(SR.ErrorEnvCreatorJobColumnNotExist(field.JobColumnName));
                        }
                        field.JobColumnIndex = idx;
                    }
					TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, field.ToString());
                    this.fTakeOverFields[i] = field;
                }
            }
            else
            {
                // Debug-Msg
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Init: param 'takeOverFields' is empty");
                // wichtig, damit bei CreateEnv keine NullReferenceException erzeugt wird 
                this.fTakeOverFields = new TakeOverField[0];
            }

            // init PrinterManager-Object
            this.fPrinterManager = new RuntimeObjects.PrinterManager();
            // The printer decides each form's duplex setting and with it the sheet counts, so it
            // must be loaded before any calculation.
            this.fPrinterManager.InitializeComponent(this.fProcessManager);
            this.fPrinterManager.LoadObjectByName(this.fPrinterRef.ItemLabel, this.fPrinterRef.ItemType);

            // Envelope sequence restarts at 0 per Init and is incremented before each insert, so
            // the first stored envelope gets 1.
            this.fEnvelopeSequence = 0;
            this.fIsInitialized = true;

        }

        /// <summary>
        /// Starten einer Datenbank-Transaktion.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void StartTransaction()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.StartTransaction");

            VerifiyIfSuccessfullyInitialized();

            // fDbLayer is only set in Init, so after a successful Init this branch throws only
            // once Dispose has run.
            if (fDbLayer != null)
            {
                this.fDbLayer.StartTransaction();
            }
            else
            {
                throw new InvalidOperationException(SR.DONotCreated);
            }
        }

        /// <summary>
        /// Beendet eine Datenbank-Transaktion mit commit.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Commit()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CommitTransaction");

            VerifiyIfSuccessfullyInitialized();
            if (fDbLayer != null)
            {
                this.fDbLayer.CommitTransaction();
            }
            else
            {
                throw new InvalidOperationException(SR.DONotCreated);
            }
        }

        /// <summary>
        /// Beendet eine Datenbank-Transaktion ohne commit.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Rollback()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.RollbackTransaction");

            // VerifiyIfSuccessfullyInitialized() wird nicht aufgerufen, wird in ISetup-Funktion aufgerufen, falls Init-Funktion mit Exception abgebrochen wurde
            if (fDbLayer != null)
            {
                // Rollback must also work after a failed Init, so it skips the initialization
                // check and does nothing when no data layer exists.
                this.fDbLayer.RollbackTransaction();
            }
        }

        /// <summary>
        /// Positioniert im zugrundeliegenden Datenbestand auf den ersten Datensatz.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void First()
        {
            VerifiyIfSuccessfullyInitialized();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.First old pos: '{0}'", this.fCurrentJobRow);

           
            if (fJobData == null)
            {
                throw new InvalidOperationException(SR.JobTableNotExisting);
            }

            // The cursor value -1 means Eof; an empty table leaves the cursor at Eof instead of
            // pointing at row 0.
            if (fJobData.Rows.Count > 0)
            {
                fCurrentJobRow = 0;
            }
            else
            {
                fCurrentJobRow = -1;
            }
            
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.First new pos: '{0}'", this.fCurrentJobRow));
        }

        /// <summary>
        /// Positioniert im zugrundeliegenden Datenbestand auf den letzten Datensatz.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Last()
        {
            VerifiyIfSuccessfullyInitialized();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Last old pos: '{0}'", this.fCurrentJobRow);

            if (fJobData == null)
            {
                throw new InvalidOperationException(SR.JobTableNotExisting);
            }

            if (fJobData.Rows.Count > 0)
            {
                // index is 0-based
                fCurrentJobRow = fJobData.Rows.Count - 1;
            }
            else
            {
                fCurrentJobRow = -1;
            }

            
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, 
                string.Format("OdinEnvelopeCreator.Last new pos: '{0}'", this.fCurrentJobRow));
          
        }

        /// <summary>
        /// Positioniert im zugrundeliegenden Datenbestand auf den nächsten Datensatz.
        /// Ist Eof zu beginn bereits gesetzt, wird auf ersten Datensatz positioniert.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Next()
        {
            VerifiyIfSuccessfullyInitialized();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.Next old pos: '{0}'", this.fCurrentJobRow));

            if (fJobData == null)
            {
                throw new InvalidOperationException(SR.JobTableNotExisting);
            }

            if (fJobData.Rows.Count > 0)
            {
                // From Eof (-1) Next stays at Eof, although the summary says it moves to the first
                // row; stepping past the last row also sets Eof.
                if (fCurrentJobRow > -1 && fJobData.Rows.Count > fCurrentJobRow + 1)
                {
                    fCurrentJobRow += 1;
                }
                else
                {
                    fCurrentJobRow = -1;
                }
            }
            else
            {
                fCurrentJobRow = -1;
            }

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.Next new pos: '{0}'", this.fCurrentJobRow));
        }

        /// <summary>
        /// Positioniert im zugrundeliegenden Datenbestand auf den vorhergehenden Datensatz.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Prev()
        {
            VerifiyIfSuccessfullyInitialized();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, 
                "OdinEnvelopeCreator.Prev old pos: '{0}'", this.fCurrentJobRow);

            if (fJobData == null)
            {
                throw new InvalidOperationException(SR.JobTableNotExisting);
            }

            // Prev from row 0 goes to Eof, not to a negative index.
            if (fCurrentJobRow > 0)
            {
                fCurrentJobRow -= 1;
            }
            else
            {
                fCurrentJobRow = -1;
            }
              TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, 
                string.Format("OdinEnvelopeCreator.Prev new pos: '{0}'", this.fCurrentJobRow));
        }

        /// <summary>
        /// Liefert Ende der Datei (eof).
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        /// <returns> true wenn Ende der Datei, false sonst</returns>
        public bool Eof()
        {
            VerifiyIfSuccessfullyInitialized();

            // Ende der Datei oder leer
            bool result = fCurrentJobRow == -1;

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.Eof = '{0}'", result.ToString()));

            return result;
        }

        /// <summary>
        /// Liefert Anzahl der Zugriffsobjekte.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        /// <returns>Anzahl</returns>
        ///
        public int Count()
        {
            VerifiyIfSuccessfullyInitialized();

            if (fJobData == null)
            {
                throw new InvalidOperationException(SR.JobTableNotExisting);
            }

            int result = this.fJobData.Rows.Count;

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.Count: '{0}'", result.ToString()));

            return result;
        }

        /// <summary>
        /// Positioniert im zugrundeliegenden Datenbestand auf ein Object anhand einer Satznummer.
        /// Die Datensätze sind ab Nummer 0 durchnummeriert. Ist die Satznummer größer als
        /// die Satzanzahl, wird das Ende des Archives (eof) gesetzt.
        /// </summary>
        /// <param name="recNumber"></param>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void GotoRecNum(int recNumber)
        {
            VerifiyIfSuccessfullyInitialized();

            // Zahl muss positiv sein, aufsteigend, ab Null
            if (recNumber < 0)
            {
                throw new ArgumentOutOfRangeException("recNumber");
            }

            // A number at or beyond Count sets Eof, e.g. 5 rows and recNumber 5 give -1.
            if (fJobData.Rows.Count > recNumber)
            {
                fCurrentJobRow = recNumber;
            }
            else
            {
                // Anzahl der Datensätze kleiner als Sprung-Wert
                fCurrentJobRow = -1;
            }

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.GotoRecNum new pos: '{0}'", this.fCurrentJobRow));

        }

        /// <summary>
        /// Aktuelle Satznummer für das Zugriffsobjekt auslesen.
        /// Im ersten Datensatz beginnt nummeriert werden bei 0.
        /// Bei nicht gültiger Satz-Position springt der Index auf -1.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        /// <returns>aktuelle Satznummer</returns>
        public int Recnum()
        {
            VerifiyIfSuccessfullyInitialized();

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.Recnum returns '{0}'", this.fCurrentJobRow));
            return this.fCurrentJobRow;
        }

        /// <summary>
        /// Ließt den nächsten zusammengehörigen Job in die interne Datenstruktur.
        /// </summary>
        /// <returns>Anzahl der im Kuvert enthaltenen Jobs</returns>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public int ReadNextEnvelope()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.ReadNextEnvelope start");

            // prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
            // bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
            VerifiyIfSuccessfullyInitialized();

            // A new group invalidates the cached calculation and the collected insert bins.
            fAnnexBinList.Clear();
            fCalculatedEnvelope = null;
            fCalculatedEnvelopeDesc = null;

            bool hasMore = false;

            // falls fJobReader == null, muss der JobReader erst erzeugt werden
            if (fJobReader == null)
            {
                // Precondition: es muss eine Transaktion laufen
                if (this.fDbLayer.InTransaction == false)
                {
                    throw new InvalidOperationException(SR.StartTransactionMissing);
                }

                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.ReadNextEnvelope: create JobReader");
                fJobReadCommand = fDbLayer.CreateAdditionalCommand();
                fJobReadCommand.CommandText = this.fJobSqlQuery;
                fJobReadCommand.CommandType = CommandType.Text;
                // The reader stays open across calls; each call consumes rows up to and including
                // the first row of the next group.
                fJobReader = fJobReadCommand.ExecuteReader(CommandBehavior.SingleResult);

                // 1. Datensatz lesen
                hasMore = this.fJobReader.Read();

                // Falls keine Datensätze mehr gefunden werden, Reader schließen und 0 zurückgeben
                if (!hasMore)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.ReadNextEnvelope: no more jobs found");
                    this.fJobReader.Close();
                    return 0;
                }
            }

            // Only the job table is cleared; the cursor is not reset here, so callers reposition
            // with First.
            fJobData.Clear();

            // prüfen, ob Datensätze vorhanden sind. Falls nicht, 0 zurückgeben
            if (fJobReader.IsClosed)
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.ReadNextEnvelope: JobReader is closed -> no more jobs available");
                return 0;
            }

            // Werte der Gruppenwechselfelder aus dem aktuellen Datensatz übernehmen
            foreach (GroupField gf in this.fGroupFieldList)
            {
                // Group values come from the row already read, either the first row or the row
                // that ended the previous group.
                gf.Value = fJobReader.GetValue(gf.DataTableColumnIndex);
            }

            // Wert aus Jobreader lesen und im JobTable einfügen
            object[] rowValues = new object[fJobData.Columns.Count];
            // The same array is reused below; this works only if Rows.Add copies the values into
            // the row.
            this.fJobReader.GetValues(rowValues);
            this.fJobData.Rows.Add(rowValues);

            bool gfEqual = false;
            do
            {
                // Advancing first and stopping on a group change leaves the reader on the next
                // group's first row, which the next call picks up without reading again.
                hasMore = fJobReader.Read();
                if (!hasMore)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.ReadNextEnvelope: no more jobs found");
                    fJobReader.Close();
                }
               
                if (hasMore)
                {
                    // alle Gruppenwechselfelder prüfen
                    foreach (GroupField gf in this.fGroupFieldList)
                    {
                        object inputValue = fJobReader.GetValue(gf.DataTableColumnIndex);
                        
                        // bei geändertem Wert liegt ein Gruppenwechsel vor
                        if (!gf.IsEqual(inputValue))
                        {
                            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                                string.Format("OdinEnvelopeCreator.ReadNextEnvelope: GroupField '{0}' changed (old value: '{1}' new value '{2}')", gf.GroupFieldName, gf.Value.ToString(), inputValue.ToString()));
                            // Despite its name, gfEqual becomes true on a group change and ends
                            // the loop without adding that row.
                            gfEqual = true;
                            break;
                        }

                        
                    }
                    if (!gfEqual)
                    {
                        // Wert aus Jobreader lesen und im JobTable einfügen
                        this.fJobReader.GetValues(rowValues);
                        this.fJobData.Rows.Add(rowValues);
                    }
                }
            } while (hasMore && !gfEqual);


            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                string.Format("OdinEnvelopeCreator.ReadNextEnvelope JobCount = '{0}'", this.fJobData.Rows.Count));

            // Accepting the changes leaves the loaded rows unchanged; later SetField edits then
            // show as modifications.
            this.fJobData.AcceptChanges();

            return this.fJobData.Rows.Count;
        }

        /// <summary>
        /// Markiert den aktuellen Datensatz der JobTable als letzten Datensatz eines Briefes. Eof zeigt anschliessend auf ersten Datensatz eines neuen Briefes 
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void Split()
        {
            VerifiyIfSuccessfullyInitialized();

            // Tasks produziert kein Ergebnis wenn an falscher Position gesetzt wird
            if (Eof())
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.Split internal cursor is EoF -> no mark set");
                return;
            }

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                String.Format("OdinEnvelopeCreator.Split set split-mark at record having index '{0}'", this.fCurrentJobRow));
            ((EnvelopeJobDataRow)this.fJobData.Rows[this.fCurrentJobRow]).SplitMark = true;
        }

		/// <summary>
		/// Startet einen Timer, welcher mit der Funktion EndTimer beendet wird.
		/// </summary>
		public void StartTimer()
		{
			TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.StartTimer");

			VerifiyIfSuccessfullyInitialized();

			// The stopwatch is created once and reused; starting it while it runs is rejected
			// instead of adding to the time.
			if (fStopWatch == null)
			{
				fStopWatch = new System.Diagnostics.Stopwatch();
			}
			else if (fStopWatch.IsRunning)
			{
				throw new InvalidOperationException(SR.TimerAlreadyStarted);
			}

			fStopWatch.Start();
		}

		public long EndTimer()
		{
			TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.EndTimer");

			VerifiyIfSuccessfullyInitialized();

			if (fStopWatch == null || !fStopWatch.IsRunning)
			{
				throw new InvalidOperationException(SR.ErrorEnvCreatorTimerNotStarted);
			}

			fStopWatch.Stop();
			long retVal = fStopWatch.ElapsedMilliseconds;
			// Reset after reading, so each StartTimer/EndTimer pair measures on its own.
			fStopWatch.Reset();

			return retVal;
		}

        /// <summary>
        /// erzeugt Kuvertstapel und schreibt sie auf Datenspeicher
        /// </summary>
        /// <returns> erzeugte Emvelope OIDS-Liste, z. Bsp. 200000,200001,200002</returns>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public string CreateEnv()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CreateEnv");

            VerifiyIfSuccessfullyInitialized();

            StringBuilder createdEnvelopes = new StringBuilder(String.Empty);
            try
            {
                // An empty group creates no envelope and returns an empty id list.
                if (fJobData.Rows.Count == 0)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                        "OdinEnvelopeCreator.CreateEnv: Job-Table is empty -> nothing to do");
                    return String.Empty;
                }

                CalculatedEnvelopeInfo envelopeInfo = new CalculatedEnvelopeInfo();
                int jobIndex = 0;
                bool envelopeIsSplitted = false;
                do
                {
                    // Each pass builds one envelope from jobIndex up to a split mark or the end of
                    // the table; the loop repeats only while split marks end envelopes.
                    envelopeIsSplitted = CalculateEnvelope(jobIndex, envelopeInfo);

                    // get EnvelopeId for next row
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.CreateEnv Get envelope id");

                    // The id is fetched on its own connection and committed at once, so it stays
                    // reserved even if the main transaction later rolls back.
                    using (DBAccess access = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias))
                    {
                        try
                        {
                            access.StartTransaction();
                            envelopeInfo.Id = access.GetEnvelopeId();
                            access.CommitTransaction();
                        }
                        catch
                        {
                            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                                    "OdinEnvelopeCreator.CreateEnv: Rollback tx for envelope id");

                            try
                            {
                                access.RollbackTransaction();
                            }
                            catch { /* ignore exceptions */ }

                            throw;
                        }
                    }
                    if (createdEnvelopes.Length > 0)
                    {
                        createdEnvelopes.Append(",");
                    }

                    createdEnvelopes.Append(envelopeInfo.Id);

                    // Jobrows von StartJobIndex bis EndJobIndex updaten
                    int iSequence = 0;
                    // Job sequence numbers start at 1 inside each envelope.
                    for (int i = envelopeInfo.StartJobIndex; i <= envelopeInfo.EndJobIndex; i++)
                    {
                        DataRow currRow = fJobData.Rows[i];
                        iSequence += 1;

                        // bei virtuellem Job: ODJ_ID muss erst erzeugt werden
                        if (System.Convert.ToInt64(currRow[this.fODJ_ID_ColumnIndex]) == -1)
                        {
                            long jobId = this.InsertNewJob(envelopeInfo.Id, iSequence, currRow);
                            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                                String.Format("OdinEnvelopeCreator.CreateEnv: virtuellen Job erzeugt, JobId = {0}", jobId));
                        }
                        else
                        {
                            currRow["ODJ_ENV_ID"] = envelopeInfo.Id;
                            currRow["ODJ_STACK_ID"] = DBNull.Value;
                            currRow["ODJ_SEQUENCE"] = iSequence;
                            fDbLayer.ExecuteUpdateForDataRow(currRow, "ODIN_JOB", ODJ_ID_COLUMNNAME);
                        }
                    }

                    // Envelope in Datenbank inserten
                    this.InsertEnvelope(envelopeInfo);
                    if (envelopeIsSplitted)
                    {
                        // When there is no split mark the loop ends, and rows after the last mark
                        // go into the final envelope.
                        jobIndex = envelopeInfo.EndJobIndex + 1;
                    }
                } while (envelopeIsSplitted && jobIndex < fJobData.Rows.Count);
            }
            catch (Exception ex)
            {
				// log exception with stacktrace
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, String.Format("OdinEnvelopeCreator.CreateEnv: {0}", Common.SystemFramework.Env.ConvertExceptionToXml(ex)));
				// rethrow exception to maintain stacktrace
                throw;
            }
            return createdEnvelopes.ToString();
        }

        /// <summary>
        /// Virtuellen Job in den aktuellen Job-Kontext einfügen.
        /// InsertVJob fügt einen neuen Job vor dem aktuellen Datensatz ein.
        /// </summary>
        /// <param name="renditionFileName">Vektorgrafikdatei</param>
        /// <param name="pageCount">Seiteanzahl</param>
        /// <param name="formName">Usage-Name des einzulagernden Formulars</param>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void InsertVJob(string renditionFileName, int pageCount, string formName)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.InsertVJob");

            VerifiyIfSuccessfullyInitialized();

            // The virtual job goes before the current row; the cursor keeps its index and
            // therefore points at the new row.
            this.AddVJob(false, renditionFileName, pageCount, formName);
        }

        /// <summary>
        ///  Virtuellen Job in den aktuellen Job-Kontext einfügen.
        ///  AppendVJob fügt einen neuen Job nach dem aktuellen Datensatz ein.
        /// </summary>
        /// <param name="renditionFileName">Vektorgrafikdatei</param>
        /// <param name="pageCount">Seitenanzahl</param>
        /// <param name="formName">Usage-Name des einzulagernden Formulars</param>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void AppendVJob(string renditionFileName, int pageCount, string formName)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.AppendVJob");

            VerifiyIfSuccessfullyInitialized();

            this.AddVJob(true, renditionFileName, pageCount, formName);
        }

        /// <summary>
        /// Lädt den Wert des angegebenen Feldes (field) des aktuellen Datensatzes.
        /// </summary>
        /// <param name="fieldName">Feldname</param>
        /// <returns>Feldinhalt</returns>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public string GetField(string fieldName)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.GetField");

            VerifiyIfSuccessfullyInitialized();

            // Field access needs a valid current row; at Eof it throws instead of indexing with
            // -1.
            ThrowExceptionIfEof();

            DataRow row = fJobData.Rows[fCurrentJobRow];
            int idx = fJobData.Columns.IndexOf(fieldName);
            if (idx == -1)
            {
                throw new OdinRuntimeException("OdinRuntime", "UnknownColumnName", SR.UnknownColumnName(fieldName));
            }

            // Values are exchanged as strings; this converter also handles the reverse direction
            // in SetField.
            return OdinDataColumnConverter.ColumnValueToString(row[idx]);
        }

        /// <summary>
        /// Schreibt den Wert im angegebenen Feld des aktuellen Datensatzes.
        /// </summary>
        /// <param name="fieldName">Feldname</param>
        /// <param name="value">Wert</param>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public void SetField(string fieldName, string value)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.SetField");

            VerifiyIfSuccessfullyInitialized();

            ThrowExceptionIfEof();

            DataRow row = fJobData.Rows[fCurrentJobRow];
            int idx = fJobData.Columns.IndexOf(fieldName);
            if (idx == -1)
            {
                throw new OdinRuntimeException("OdinRuntime", "UnknownColumnName", SR.UnknownColumnName(fieldName));
            }
            DataColumn col = fJobData.Columns[idx];
            // The string is converted to the column's type before assignment, so type errors
            // surface here.
            row[col] = OdinDataColumnConverter.StringToColumnValue(value, col.DataType);
        }

        /// <summary>
        /// Zur Kuvertierung benötigt: Entnahme der Jobs aus den Container bis tillWeight überschritten wird. Funktion positioniert auf erstem Satz bei dem die angegebene Grammatur überschritten wird.
        /// Der Zähler (Recnum) wird dabei so gesetzt, dass er auf als Rückgabe den ersten gültigen Job zeigt. 
        /// Zurückgegeben wird das EOF, das dann auf den ersten gültigen Satz des Briefes steht.
        /// Ist nach dem Einsortieren der Briefstapel verbraucht setzt die Funktion das EOF
        /// </summary>
        /// <param name="tillWeight">Angabe bis zur Jobs der übergebenen Gramatur übernommen werden</param>
        /// <returns>true Briefordner ist verbraucht, false sonst</returns>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        public bool GotoJobTillWeight(Double tillWeight)
        {
			TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.GotoJobTillWeight");

            VerifiyIfSuccessfullyInitialized();

            ThrowExceptionIfEof();

            // Weight is compared as a decimal; the double argument is converted once.
            decimal maxWeight = System.Convert.ToDecimal(tillWeight);
            decimal currentWeight = 0.0M;
            // Inserts already counted for this span; each insert adds its weight only once, e.g.
            // two jobs with the same insert of 5 add 5.
            uint currentAnnexMask = 0;

            // Rows accumulate from the current cursor on, until adding the next row, with its new
            // inserts, would exceed tillWeight.
            while (fCurrentJobRow < fJobData.Rows.Count)
            {
                DataRow row = fJobData.Rows[fCurrentJobRow];
                decimal annexWeightDiff = 0.0M;

                // extract annex from job
                String annexes = System.Convert.ToString(row["ODJ_ANNEX"]);

                // case formName == NULL must be catched in advance
                string formName = System.Convert.ToString(row["ODJ_FORM_NAME"]);
                int pageCount = System.Convert.ToInt32(row["ODJ_PAGE_COUNT"]);

                OdinDuplexSetting duplexSetting;
                int paperCount = this.CalculateJobPaperCount(formName, pageCount, out duplexSetting);

                // extract form from job
                decimal jobWeiht = this.CalculateJobWeight(paperCount, formName);

                // calculate new annex weight
                string[] annexArray = annexes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < annexArray.Length; i++)
                {
                    AnnexDescription annex = this.GetAnnexDesc(annexArray[i]);
                    if (annex == null)
                    {
                        throw new InvalidOperationException(SR.ErrorEnvCreatorAnnexNotFound(annexArray[i]));
                    }
                
                    if ((annex.BitMask & currentAnnexMask) == 0)
                    {
						// Beilage noch nicht im Kuvert vorhanden, Gewicht der Beilage aufaddieren
                        currentAnnexMask |= annex.BitMask;
                        annexWeightDiff += annex.Weight;
                    }
                }

                // consumption of envelopes reached ?
                if (annexWeightDiff + jobWeiht + currentWeight > maxWeight)
                {
                    // The cursor goes back to the last row that still fits, not to the first row
                    // that overflows, which the summary suggests.
                    fCurrentJobRow -= 1;
                    break;
                }

                currentWeight = annexWeightDiff + jobWeiht + currentWeight;
                fCurrentJobRow += 1;
            }

            // prüfen, ob durch die Vorgaben ein gültiger Umschlag entstehen kann
            // falls envelopeWeight == 0, dann gab es vorher bereits einen Fehler -> exception erzeugen
            if (currentWeight == 0.0M)
            { 
                // If even the first row exceeds the limit, nothing fits and the call throws.
                throw new InvalidOperationException(SR.ErrorSplitting);
            }
            // Running through every row leaves the cursor at Count, which is turned into Eof.
            if (fCurrentJobRow == fJobData.Rows.Count)
            {
                fCurrentJobRow = -1;
            }
            return this.Eof();
        }

		#region private-Funktionen

        /// <summary>
        /// Prüft, ob sämtliche Methoden und Funktionen des Interfaces aufgerufen werden dürfen
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// bei nicht initialisierter Kuvert-Instanz beendet die Methode den Tasks mit einer Exception
        /// </exception>
        private void VerifiyIfSuccessfullyInitialized()
        {
            if (!fIsInitialized)
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                       "OdinEnvelopeCreator.VerifiySuccessfullInitialized: diese Envelope-Instanz wurde nicht erfolgreich durch den Aufruf der Init-Methode initialisiert");
                throw new InvalidOperationException(SR.ErrorEnvCreatorEnvelopeNotInitilaized);
            }
        }

        /// <summary>
        /// Erstellt eine leere DataTable anhand von Datenstrukturen, welche in der Datenbank definiert sind.
        /// </summary>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        private void CreateEmptyJobDataTable()
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                String.Format("OdinEnvelopeCreator.CreateEmptyJobDataTable: JobSqlQuery '{0}'", fJobSqlQuery));

            // The DataTable schema from the SELECT query must be the same as table ODIN_JOB

            // Den JobSqlQuery anpassen, sodass nur das DataTable-Schema ermittelt wird
            int idxStart = fJobSqlQuery.IndexOf(" from ", StringComparison.InvariantCultureIgnoreCase);
            if (idxStart == -1)
            {
                throw new InvalidOperationException(SR.ErrorEnvCreatorJobSQLHasNoFrom);
            }
            StringBuilder sb = new StringBuilder(fJobSqlQuery.Substring(0, idxStart));
            // ODJ_ID is required not to be null in the job table, so this condition returns
            // columns but no rows.
            sb.AppendFormat(" from {0} where ODJ_ID is null", ODIN_ARCHIVE_TABLENAME);

            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                String.Format("OdinEnvelopeCreator.CreateEmptyDataTable: PatchedJobSqlQuery '{0}'", sb.ToString()));

            this.fJobData = this.fDbLayer.LoadDataTableFromSqlQuery<EnvelopeJobDataTable>(sb.ToString());

            // delete rows, since query had no results
            this.fJobData.Rows.Clear();


        }

        /// <summary>
        /// wirft eine Exception wenn die Eof-Bedingung ermittelt wird
        /// </summary>
        /// <exception cref="InvalidOperationException" />
        private void ThrowExceptionIfEof()
        {
            if (this.Eof())
            {
                throw new InvalidOperationException(SR.EofTrue);
            }
        }

        /// <summary>
        /// die Description einer bestimmten Beilage anhand deren Namen
        /// </summary>
        /// <param name="name">Name der Beilage (Annex)</param>
        /// <returns>AnnexDescription</returns>
        private RuntimeObjects.AnnexDescription GetAnnexDesc(String name)
        {
            // Inserts not in the definition are loaded from the repository on first use and added,
            // so later lookups find them in the list.
            RuntimeObjects.AnnexDescription annex = this.fAnnexDescList.FindAnnexByName(name);
            if (annex == null)
            {
                try
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, String.Format("GetAnnexDesc: Load Annex '{0}'", name));

                    RepositoryReference repositoryRef = new RepositoryReference(name, 0, string.Empty, IxleRenObjectType.typeOdinAnnex, RepositoryReferenceType.Physical, this.fProcessManager.Process.SystemOId);
                    RepositoryItem annexItem = this.RepositoryService.ObtainItem(repositoryRef);
                    annex = fAnnexDescList.Add(name, annexItem.GetAttribute<decimal>("weight"), annexItem.GetAttribute<Int32>("tray"), string.Empty);
                }
				catch (Exception ex)
				{
					// Any load failure, including a missing "weight" or "tray" attribute, is
					// reported as one insert load error.
					throw new InvalidOperationException(SR.ErrorLoadAnnex(name, ex.Message));
				}
            }

            return annex;
        }

        /// <summary>
        /// summiert die Gewichte aller Beilagen, deren Bit in der Maske gesetzt ist
        /// </summary>
        /// <param name="annexMask"></param>
        /// <returns></returns>
        private decimal GetAnnexWeightByMask(uint annexMask)
        {
            decimal retval = 0.0M;
            foreach (RuntimeObjects.AnnexDescription annexDesc in this.fAnnexDescList.GetAnnexDescCollection())
            {
                if ((annexDesc.BitMask & annexMask) != 0)
                {
                    retval += annexDesc.Weight;
                }
            }
            return retval;
        }

        /// <summary>
        /// Berechnet das Gewicht des übergebenen Jobs anhand des übergebenen Formular-Usage-Namen.
        /// </summary>
        /// <param name="paperCount">paperCount</param>
        /// <param name="formName">formName des Formulars in der Formulardatenbank</param>
        /// <returns>das berechnete Gewicht des Jobs</returns>
        /// <exception cref="OdinRuntimeException" />
        private decimal CalculateJobWeight(int paperCount, String formName)
        {
            if (String.IsNullOrEmpty(formName))
            {
                throw new ArgumentException(SR.ParamIsNullOrEmpty("formOId"));
            }

            RuntimeObjects.OdinForm form = RuntimeObjects.OdinForm.LoadByName(this.fProcessManager, formName);
            // Job weight = sheets times the form's per-sheet weight, e.g. 3 sheets at 5 give 15.
            return (paperCount * form.Weight);
        }

        private int CalculateJobPaperCount(String jobFormName, int jobPageCount, out OdinDuplexSetting duplex)
        {
            int jobPaperCount = -1;
            duplex = this.fPrinterManager.GetDuplexSettingFromForm(jobFormName);
            // Any setting other than simplex is treated as two pages per sheet.
            if (duplex == OdinDuplexSetting.D_Simplex)
            {
                jobPaperCount = jobPageCount;
            }
            else
            {
                // Rounds half pages up: 7 pages give ceiling(3.5) = 4 sheets.
                jobPaperCount = System.Convert.ToInt32(Decimal.Ceiling(Decimal.Divide(jobPageCount, 2.0M)));
            }
            return jobPaperCount;
        }

        /// <summary>
        /// Berechnet ein Kuvert ausgehend vom aktuellen Job.
        /// </summary>
        /// <param name="firstJobIndex">Erster zu berücksichtigender Job</param>
        /// <param name="envelopeInfo"><see cref="CalculatedEnvelopeInfo"></see>Objekt, indem alle Informationen des Kuverts abgefühlt werden</param>
        /// <returns>
        /// <c>true</c>, falls das Kuvert durch Split-Marking-Job vorzeitig getrennt wurde
        /// <c>false</c>, falls das Kuvert durch Ende der JobList gebildet wurde
        /// </returns>
        /// <exception cref="OdinRuntimeException" />
        private Boolean CalculateEnvelope(int firstJobIndex, CalculatedEnvelopeInfo envelopeInfo)
        {
            if (envelopeInfo == null)
            {
                throw new ArgumentNullException("envelopeInfo");
            }

            // The info object is reused across envelopes, so every total is reset here; JobCount
            // is not set here.
            envelopeInfo.StartJobIndex = firstJobIndex;
            envelopeInfo.PaperCount = 0;
            envelopeInfo.PageCount = 0;
            envelopeInfo.Weight = 0;
            envelopeInfo.JobAnnexBitMask = 0;

            // The bin list is rebuilt for each envelope so the insert conflict check covers one
            // envelope only.
            this.fAnnexBinList.Clear();

            Boolean splittingMarkFound = false;
            int jobPageCount;
            int jobPaperCount;
            String jobFormName;
            String jobAnnex;

            for (int idx = firstJobIndex; idx < this.fJobData.Rows.Count; idx++)
            {
                envelopeInfo.EndJobIndex = idx;

                EnvelopeJobDataRow row = (EnvelopeJobDataRow)this.fJobData.Rows[idx];
				long jobId = System.Convert.ToInt64(row["ODJ_ID"]);
                jobPageCount = System.Convert.ToInt32(row["ODJ_PAGE_COUNT"]);
                jobFormName = System.Convert.ToString(row["ODJ_FORM_NAME"]);
                jobAnnex = System.Convert.ToString(row["ODJ_ANNEX"]);

                // extract form from job
                if (String.IsNullOrEmpty(jobFormName))
                {
                    throw new IxleRenException("OdinFilter", "JobHasNoForm", SR.OdjFormIsEmpty(jobId));
                }
                if (jobPageCount < 1)
                {
                    throw new IxleRenException("OdinFilter", "InvalidPageCount", SR.OdjPageCountIsInvalid(jobId));
                }

                OdinDuplexSetting duplexSetting;
                jobPaperCount = this.CalculateJobPaperCount(jobFormName, jobPageCount, out duplexSetting);
                // The calculated printer and duplex values are written into the row, and CreateEnv
                // later stores them with the job.
                row["ODJ_PAPER_COUNT"] = jobPaperCount;

                row["ODJ_PRINTER_NAME"] = this.fPrinterRef.ItemLabel;
                row["ODJ_PRINTER_OID"] = this.fPrinterRef.ItemOId;
                row["ODJ_PRINTER_TYPE"] = this.fPrinterManager.RuntimePrinter.PrinterType;
                row["ODJ_DUPLEX"] = duplexSetting;

                // sum up page-count and job-weight
                envelopeInfo.PageCount += jobPageCount;
                envelopeInfo.PaperCount += jobPaperCount;
                envelopeInfo.Weight += this.CalculateJobWeight(jobPaperCount, jobFormName);

				// within Annex-Column annex names are separated by ','
				if (!String.IsNullOrEmpty(jobAnnex))
				{
					TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
						String.Format("OdinEnvelopeCreator.CalculateEnvelope: Job mit ODJ_Id = '{0}' enthält die folgenden Beilagen in der Spalte Odj_Annex '{1}'", jobId, jobAnnex));
					String[] annexArray = jobAnnex.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < annexArray.Length; i++)
					{
						AnnexDescription annex = this.GetAnnexDesc(annexArray[i]);
						if (annex == null)
						{
							TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
								String.Format("OdinEnvelopeCreator.CalculateEnvelope: die angegebene Beilage '{0}' des Jobs mit ODJ_Id = '{1}' existiert nicht", annexArray[i], jobId));
							throw new InvalidOperationException(SR.AnnexNotExisting(annexArray[i], jobId));
						}

						if ((envelopeInfo.JobAnnexBitMask & annex.BitMask) == 0)
						{
							TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
									String.Format("OdinEnvelopeCreator.CalculateEnvelope: die angegebene Beilage '{0}' wird zum Job mit ODJ_Id = '{1}' hinzugefügt", annexArray[i], jobId));
							// An insert adds its weight only the first time its bit appears in
							// this envelope.
							envelopeInfo.Weight += annex.Weight;
							envelopeInfo.JobAnnexBitMask |= annex.BitMask;

							this.fAnnexBinList.Add(annex.Bin, annex.Name);
						}
						else
						{
							String annexName;
							// A repeated bit must map to the same insert name in the same bin; two
							// names on one bin throw.
							if (this.fAnnexBinList.TryGetValue(annex.Bin, out annexName))
							{
								if (!annexName.Equals(annex.Name, StringComparison.CurrentCultureIgnoreCase))
								{
									throw new InvalidOperationException(SR.AnnexAlreadyAdded(annex.Name, annex.Bin, annexName));
								}
							}
							else
							{
								throw new InvalidOperationException(SR.BinNotFound(annex.Bin));
							}
						}
					}
				}

                if (row.SplitMark)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                        string.Format("OdinEnvelopeCreator.CalculateEnvelope: found split-mark at record having index '{0}'", idx));
                    splittingMarkFound = true;
                    // Breaking after the marked row keeps it in this envelope; EndJobIndex already
                    // points at it.
                    break;
                }
            }
            return splittingMarkFound;
        }

        /// <summary>
        /// Zum Umschlag passende Kuvertbeschreibung aus Envelope-Merkmal bestimmen
        /// </summary>
        private void CalculateEnvelopeDesc()
        {
            // Cached until ReadNextEnvelope clears it; with no jobs the fields stay null, and the
            // Calc methods would dereference null.
            if (this.fCalculatedEnvelope == null && fJobData.Rows.Count > 0)
            {
                // the CalculatedEnvelopeInfo-object is used as local-variable since
                // ReadNextEnvelope could have been finished yet
                this.fCalculatedEnvelope = new CalculatedEnvelopeInfo();
                // Uses the whole table from row 0 but keeps only the first envelope if split marks
                // exist.
                this.CalculateEnvelope(0, fCalculatedEnvelope);

                this.fCalculatedEnvelopeDesc = this.LocateEnv(fCalculatedEnvelope.Weight);
                if (this.fCalculatedEnvelopeDesc == null)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                            String.Format("OdinEnvelopeCreator.CalculateEnvelopeDesc: no envelope found for weight '{0}'", fCalculatedEnvelope.Weight));
                    throw new InvalidOperationException(SR.ErrorEnvCreatorCalculateEnvDesc(fCalculatedEnvelope.Weight));
                }
            }
        }

        /// <summary>
        /// Insert the envelope into the Database.
        /// </summary>
        /// <param name="envelopeInfo">Informationen des Kuverts</param>
        /// <exception cref="OdinRuntimeException" />
        private void InsertEnvelope(CalculatedEnvelopeInfo envelopeInfo)
        {
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10, "OdinEnvelopeCreator.InsertEnvelope: start");

            // locate package in runtime settings
            RuntimeObjects.EnvelopeDescription env = this.LocateEnv(envelopeInfo.Weight);
            if (env == null)
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                    SR.NoEnvelopeFoundForWeight(envelopeInfo.Weight));
                throw new IxleRenException("OdinFilter", "NoEnvelopeFoundForWeight", SR.NoEnvelopeFoundForWeight(envelopeInfo.Weight));
            }
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                String.Format("OdinEnvelopeCreator.InsertEnvelope: found postage '{0}' for envelope weight '{1}'", env.Postage, envelopeInfo.Weight));

            // die Annexe des Envelopes, welche erst zugeschlagen werden, wenn schon einer der standard-beilagen betroffen ist
            uint fixedAnnexBitMask = env.FixedAnnexMask & envelopeInfo.JobAnnexBitMask;
            decimal fixedAnnexBitMaskWeight = 0.0M;
            if (fixedAnnexBitMask > 0)
            {
                fixedAnnexBitMaskWeight = this.GetAnnexWeightByMask(fixedAnnexBitMask);
            }
            // The combined mask decides the postage jump and is stored as ODE_OMR_ANNEX.
            uint envAnnexBitMask = env.FixedAnnexMask | envelopeInfo.JobAnnexBitMask;

            // search postage-jump definition and overwrite runtime-env-object
            RuntimeObjects.EnvelopeDescription postageJumpDesc = this.CheckForPostageJump(envAnnexBitMask);
            if (postageJumpDesc != null)
            {
                env = postageJumpDesc;
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                    String.Format("OdinEnvelopeCreator.InsertEnvelope: forced postage-jump to porto '{0}'", env.Postage));

				// updating variables
                fixedAnnexBitMask = env.FixedAnnexMask & envelopeInfo.JobAnnexBitMask;
                fixedAnnexBitMaskWeight = 0.0M;
                if (fixedAnnexBitMask > 0)
                {
                    fixedAnnexBitMaskWeight = this.GetAnnexWeightByMask(fixedAnnexBitMask);
                }
                envAnnexBitMask = env.FixedAnnexMask | envelopeInfo.JobAnnexBitMask;
            }

			// max. Kuvertgewicht behandlung
            decimal envelopeWeight = envelopeInfo.Weight + env.FixedAnnexWeight + env.Weight;
            envelopeWeight -= fixedAnnexBitMaskWeight;

            // neutrale Beilagen hinzufügen, falls sie noch nicht enthalten sind und das max. Gewicht nicht überschritten wird
            if (env.NeutralAnnexMask > 0 && (envAnnexBitMask & env.NeutralAnnexMask) == 0)
            {
                TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                    String.Format("OdinEnvelopeCreator.InsertEnvelope: neutrale Beilagen sind nicht enthalten"));

                if ((env.NeutralAnnexWeight + envelopeWeight) <= env.MaxWeight)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                    String.Format("OdinEnvelopeCreator.InsertEnvelope: neutrale Beilagen wurden hinzugefügt"));
                    // add neutral annex
                    envAnnexBitMask |= env.NeutralAnnexMask;
                    envelopeWeight += env.NeutralAnnexWeight;
                }
                else
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                        String.Format("OdinEnvelopeCreator.InsertEnvelope: neutrale Beilagen wurden nicht hinzugefügt, da das max. Gewicht des Kuverts dadurch überschritten wird"));
                }
            }

            this.fEnvelopeSequence++;

			// prepare DbColumn-collection for insert
			List<DbColumnInfo> dbColumns = new List<DbColumnInfo>();
			dbColumns.Add(new DbColumnInfo("ODE_SEQUENCE", fEnvelopeSequence));
			dbColumns.Add(new DbColumnInfo("ODE_POSTAGE", env.Postage));
			dbColumns.Add(new DbColumnInfo("ODE_PAPER_COUNT", envelopeInfo.PaperCount));
			dbColumns.Add(new DbColumnInfo("ODE_PAGE_COUNT", envelopeInfo.PageCount));
			dbColumns.Add(new DbColumnInfo("ODE_WEIGHT", envelopeWeight));
			dbColumns.Add(new DbColumnInfo("ODE_NAME", env.Name));
			dbColumns.Add(new DbColumnInfo("ODE_OMR_ANNEX", (int)envAnnexBitMask));
			dbColumns.Add(new DbColumnInfo("ODE_JOB_COUNT", envelopeInfo.JobCount));

            // take-over fields
            DataRow lastRow = this.fJobData.Rows[this.fJobData.Rows.Count - 1];
			for (int i = 0; i < fTakeOverFields.Length; i++)
            {
                TakeOverField takeOverField = fTakeOverFields[i];
                if (takeOverField.JobColumnIndex != -1)
                {
                    object rowValue = lastRow[takeOverField.JobColumnIndex];
					dbColumns.Add(new DbColumnInfo(takeOverField.EnvelopeColumnName, rowValue));
                }
                else if (takeOverField.FixedValue != null)
                {
					dbColumns.Add(new DbColumnInfo(takeOverField.EnvelopeColumnName, takeOverField.FixedValue));
                }
                else
                {
                    throw new InvalidOperationException(SR.ErrorEnvCreatorTakeOverField(takeOverField.EnvelopeColumnName));
                }
            }

            String currentUserName;

            // get user-name
            ICalvetroPrincipal principal = System.Threading.Thread.CurrentPrincipal as ICalvetroPrincipal;
            if (principal == null)
            {
                throw new InvalidOperationException(SR.ErrorGetUserName);
            }
            currentUserName = principal.User.GetAttribute("UserId");

            // build Business-Object
            BusinessFacade.OdinEnvelopeRecord envelopeRecord = new BusinessFacade.OdinEnvelopeRecord(
                this.fDbAlias,
                currentUserName
            );

			// create envelope-record for insertion
            envelopeRecord.Create(this.fDbLayer, envelopeInfo.Id, currentUserName, DateTime.Now, dbColumns);
        }

        /// <summary>
        /// Zuständige Envelope-Beschreibung finden
        /// </summary>
        /// <param name="weight">Envelope-Gewicht</param>
        /// <returns></returns>
        /// <exception cref="OdinRuntimeException" />
        private RuntimeObjects.EnvelopeDescription LocateEnv(Decimal weight)
        {
            // Returns null when no envelope fits the weight; callers throw in that case.
            return this.fEnvelopeDescList.FindSuitableEnvelope(weight);
        }

		/// <summary>
		/// Zuständige Envelope-Beschreibung direkt anhand des Postage-Names des EnvelopeDefinitions ermitteln
		/// </summary>
		/// <param name="postageName">Domain-Name des Postage-Paketes, welches im Kuvert vorhanden sein soll</param>
		/// <returns></returns>
		private RuntimeObjects.EnvelopeDescription GetEnvByPostage(String postageName)
		{
			return this.fEnvelopeDescList.FindEnvelopeByPostageName(postageName);
		}

        /// <summary>
        /// Envelope-Paket welches über die Annex der vorhandenen Jobs bestimmt wird.
        /// </summary>
        /// <param name="annexBitMask">Annex-Bitmaske der vorhandenen Jobs</param>
        /// <returns></returns>
        private RuntimeObjects.EnvelopeDescription CheckForPostageJump(uint annexBitMask)
        {
            RuntimeObjects.EnvelopeDescription retVal = null;
            foreach (RuntimeObjects.AnnexDescription annexDesc in this.fAnnexDescList.GetAnnexWithPostageJumpCollection())
            {
                // The first matching insert with a forced postage wins; an unknown postage name
                // throws instead of being skipped.
                if ((annexBitMask & annexDesc.BitMask) > 0)
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                        String.Format(String.Format("OdinEnvelopeCreator.CheckForPostageJump: found annex '{0}' with 'force postage' setting = '{1}'", annexDesc.Name, annexDesc.ForcePostage)));
                    retVal = this.GetEnvByPostage(annexDesc.ForcePostage);
                    if (retVal != null)
                    {
                        break;
                    }
                    else
                    {
                        throw new InvalidOperationException(SR.ErrorEnvCreatorPostageDefinitionNotFound(annexDesc.ForcePostage));
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// fügt einen virtuellen Job zu allen zusammengehörigen Jobs mit exaktem Formulartyp und Dublexmodus hinzu
        /// Attribute anhand des aktuellen Datensatzes besetzt
        /// </summary>
        /// <param name="after">wenn gesetzt, wird der Job nach der aktuellen Position eingefügt, sonst davor</param>
        /// <param name="renditionFileName">Dateiname der Rendition</param>
        /// <param name="pageCount">Seitenanzahl</param>
        /// <param name="formName">Usage-Name des einzulagernden Formulars</param>
        /// <exception cref="OdinRuntimeException" />
        /// <exception cref="InvalidOperationException" />
        private void AddVJob(bool after, String renditionFileName, int pageCount, String formName)
        {
            if (Eof())
            {
                throw new InvalidOperationException(SR.InternalEof);
            }

			// prefilling rowData
			RuntimeObjects.OdinForm odjForm = RuntimeObjects.OdinForm.LoadByName(this.fProcessManager, formName);

            // exchange clone new row with column data
            DataRow rowOld = fJobData.Rows[fCurrentJobRow];

            object[] rowValues = new object[this.fJobData.Columns.Count];
            // The new array is discarded and replaced by the old row's values, so the virtual job
            // starts as a copy of the current row, group fields included.
            rowValues = rowOld.ItemArray;

            DataRow row = fJobData.NewRow();
            row.ItemArray = rowValues;

            string userName;

            // get user-name
            ICalvetroPrincipal principal = System.Threading.Thread.CurrentPrincipal as ICalvetroPrincipal;
            if (principal == null)
            {
                throw new InvalidOperationException(SR.ErrorGetUserName);
            }

            userName = principal.User.GetAttribute("UserId");

            // -1 is the marker CreateEnv uses to insert this row with a fresh id.
            row["ODJ_ID"] = -1;
            row["ODJ_CREATE_BY"] = userName;
            row["ODJ_CREATE_AT"] = DateTime.Now;
            row["ODJ_FILENAME"] = "VIRTUAL";
            row["ODJ_RENDITION"] = renditionFileName;
            row["ODJ_PAGE_COUNT"] = pageCount;
            // Sheet count is set to the page count here but recalculated from the duplex setting
            // in CalculateEnvelope.
            row["ODJ_PAPER_COUNT"] = pageCount;

            OdinDuplexSetting setting = this.fPrinterManager.GetDuplexSettingFromForm(formName);
            row["ODJ_DUPLEX"] = (int)setting;

            row["ODJ_FORM_NAME"] = formName;
            row["ODJ_FORM_OID"] = odjForm.ObjectId;

            int insertAtIdx;
            if (after)
            {
                insertAtIdx = fCurrentJobRow + 1;
            }
            else
            {
                // Both branches give fCurrentJobRow; the index in front of which the row is
                // inserted is the current index either way.
                if (fCurrentJobRow == 0)
                {
                    insertAtIdx = 0;
                }
                else
                {
                    insertAtIdx = fCurrentJobRow;
                }
            }
            TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
    string.Format("OdinEnvelopeCreator.AddVJob: insert-pos = '{0}'", insertAtIdx));
            this.fJobData.Rows.InsertAt(row, insertAtIdx);
        }


        /// <summary>
        /// virtuellen Job mit neu ermittelter Job-Id dem Kuvert zuordnen und persistieren
        /// </summary>
        /// <param name="envelopeId"></param>
        /// <param name="jobSequence"></param>
        /// <param name="newJobRow"></param>
        /// <returns>die neue Job-Id</returns>
        long InsertNewJob(long envelopeId, int jobSequence, DataRow newJobRow)
        {
            if (newJobRow == null)
            {
                throw new ArgumentNullException("newJobRow");
            }

            // neue Job-Id in eigener Transaktion ermitteln
            long jobId;
            // As with envelope ids, the job id is committed separately and stays used even if the
            // main transaction rolls back.
            using (DBAccess access = DBAccessFactory.CreateConcreteDataAccessObject(this.fDbAlias))
            {
                try
                {
                    access.StartTransaction();
                    jobId = access.GetJobId();
                    access.CommitTransaction();
                }
                catch
                {
                    TraceSource.TraceData(Diagnostics.TraceEventType.Verbose, 10,
                            "OdinEnvelopeCreator.InsertNewJob: Rollback tx for job id");

                    try
                    {
                        access.RollbackTransaction();
                    }
                    catch { /* ignore exceptions */ }

                    throw;
                }
            }

            newJobRow["ODJ_ID"] = jobId;

            // first, insert job-data
            newJobRow["ODJ_ENV_ID"] = envelopeId;
            newJobRow["ODJ_STACK_ID"] = DBNull.Value;
            newJobRow["ODJ_SEQUENCE"] = jobSequence;

            this.fDbLayer.ExecuteInsertForDataRow(newJobRow, ODIN_ARCHIVE_TABLENAME);

            return jobId;
        }

		#region private-member

        private const string ODIN_ARCHIVE_TABLENAME = "ODIN_JOB";

        private const string ODJ_ID_COLUMNNAME = "ODJ_ID";

        private int fEnvelopeSequence;

        private ITraceSource fTraceSource;

        private DatabaseAlias fDbAlias;

        private RuntimeObjects.PostageDefinitionManager fPostageDefinition;

        private RepositoryReference fPrinterRef;

        private RuntimeObjects.PrinterManager fPrinterManager;

        private RuntimeObjects.EnvelopeDescriptionList fEnvelopeDescList;

        private RuntimeObjects.AnnexDescriptionList fAnnexDescList;

        private List<GroupField> fGroupFieldList;

        private string fJobSqlQuery;

        private DBAccess fDbLayer;

        private EnvelopeJobDataTable fJobData;

        private System.Data.Common.DbDataReader fJobReader;

        private System.Data.Common.DbCommand fJobReadCommand;

        private int fODJ_PAGE_COUNT_ColumnIndex;

        private int fODJ_FORM_ColumnIndex;

        private int fODJ_ANNEX_ColumnIndex;

        private int fODJ_ID_ColumnIndex;

        private Runtime.Types.IProcessManager fProcessManager;

        private TakeOverField[] fTakeOverFields;

        private bool fIsInitialized;

        private CalculatedEnvelopeInfo fCalculatedEnvelope;

        private RuntimeObjects.EnvelopeDescription fCalculatedEnvelopeDesc;

		/// <summary>
		/// Messschieber für Performancetests (StartTimer und EndTimer)
		/// </summary>
        private System.Diagnostics.Stopwatch fStopWatch = null;

        private Runtime.Types.IRepositoryService RepositoryService
        {
            get
            {
                return this.fProcessManager.Runtime.RepositoryService;
            }
        }

        protected ITraceSource TraceSource
        {
            get
            {
                if (fTraceSource == null)
                {
                    fTraceSource = Common.SystemFramework.CalvetroTraceSourceFactory.GetTraceSource("odin");
                }
                return fTraceSource;
            }
        }

		#endregion // private-member

		#endregion // private-Funktionen

    }
}
