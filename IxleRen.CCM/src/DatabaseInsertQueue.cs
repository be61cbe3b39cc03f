using IxleRen.Common.Types.CcmDbAccess;
using System;
using System.Collections.Generic;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents a collection of records of disparate type that need to be inserted into the database.
    /// </summary>
    public class DatabaseInsertQueue
    {
        #region Private Fields.

        /// <summary>
        /// Each record type has its own list, and each list is exposed read-only through the
        /// matching property set in the constructor.
        /// </summary>
        private readonly List<DbRequest> _requestsToInsert;
        private readonly List<DbRegisteredCorrespondance> _correspondencesToInsert;
        private readonly List<DbPrintCommunication> _printCommunicationsToInsert;
        private readonly List<DbPrintCommunicationDocument> _printCommunicationDocumentsToInsert;
        private readonly List<DbPrintCommunicationDocumentRepresentation> _printCommunicationDocumentAlternativesToInsert;
        private readonly List<DbElectronicCommunication> _electronicCommunicationsToInsert;
        private readonly List<DbElectronicCommunicationSlot> _electronicSlotsToInsert;

        #endregion

        #region Public Properties.

        /// <summary>
        /// Requests added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbRequest> RequestsToInsert { get; private set; }
        /// <summary>
        /// Correspondences added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbRegisteredCorrespondance> CorrespondencesToInsert { get; private set; }
        /// <summary>
        /// Print communications added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbPrintCommunication> PrintCommunicationsToInsert { get; private set; }
        /// <summary>
        /// Print communication documents added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbPrintCommunicationDocument> PrintCommunicationDocumentsToInsert { get; private set; }
        /// <summary>
        /// Print communication document alternatives added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbPrintCommunicationDocumentRepresentation> 
            PrintCommunicationDocumentAlternativesToInsert { get; private set; }
        /// <summary>
        /// Electronic communications added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbElectronicCommunication> ElectronicCommunicationsToInsert { get; private set; }
        /// <summary>
        /// Electronic communication slots added to this queue for insertion.
        /// </summary>
        public IReadOnlyList<DbElectronicCommunicationSlot> ElectronicCommunicationSlotsToInsert { get; private set; }

        #endregion

        #region Construction.

        /// <summary>
        /// Constructs an instance of the class. Initializes its fields and properties.
        /// </summary>
        public DatabaseInsertQueue()
        {
            // Each property wraps the live list, so readers see later inserts without the
            // properties being reassigned.
            _requestsToInsert = new List<DbRequest>();
            RequestsToInsert = _requestsToInsert;

            _correspondencesToInsert = new List<DbRegisteredCorrespondance>();
            CorrespondencesToInsert = _correspondencesToInsert;

            _printCommunicationsToInsert = new List<DbPrintCommunication>();
            PrintCommunicationsToInsert = _printCommunicationsToInsert;

            _printCommunicationDocumentsToInsert = new List<DbPrintCommunicationDocument>();
            PrintCommunicationDocumentsToInsert = _printCommunicationDocumentsToInsert;

            _printCommunicationDocumentAlternativesToInsert = new List<DbPrintCommunicationDocumentRepresentation>();
            PrintCommunicationDocumentAlternativesToInsert = _printCommunicationDocumentAlternativesToInsert;

            _electronicCommunicationsToInsert = new List<DbElectronicCommunication>();
            ElectronicCommunicationsToInsert = _electronicCommunicationsToInsert;

            _electronicSlotsToInsert = new List<DbElectronicCommunicationSlot>();
            ElectronicCommunicationSlotsToInsert = _electronicSlotsToInsert;
        }

        #endregion

        #region Public Methods.

        /// <summary>
        /// Schedules the specified record for insertion.
        /// </summary>
        /// <typeparam name="T">Type of the specified record.</typeparam>
        /// <param name="record">The specified record.</param>
        public void Insert<T>(T record) where T : DbBom, new()
        {
            // Add the specified record to its respective collection for insert.
            if (record is DbRequest)
            {
                _requestsToInsert.Add(record as DbRequest);
            }
            else if (record is DbRegisteredCorrespondance)
            {
                _correspondencesToInsert.Add(record as DbRegisteredCorrespondance);
            }
            else if (record is DbPrintCommunication)
            {
                _printCommunicationsToInsert.Add(record as DbPrintCommunication);
            }
            else if (record is DbPrintCommunicationDocument)
            {
                _printCommunicationDocumentsToInsert.Add(record as DbPrintCommunicationDocument);
            }
            else if (record is DbPrintCommunicationDocumentRepresentation)
            {
                _printCommunicationDocumentAlternativesToInsert.Add(record as DbPrintCommunicationDocumentRepresentation);
            }
            else if (record is DbElectronicCommunication)
            {
                _electronicCommunicationsToInsert.Add(record as DbElectronicCommunication);
            }
            else if (record is DbElectronicCommunicationSlot)
            {
                _electronicSlotsToInsert.Add(record as DbElectronicCommunicationSlot);
            }
            else
            {
                // Types other than the seven listed are rejected instead of being dropped
                // silently. Records queued before this one stay queued.
                throw new InvalidOperationException(string.Format("Unknown record type for insertion: {0}",
                    record.GetType().Name));
            }
        }

        /// <summary>
        /// Schedules the specified collection of records for insertion.
        /// </summary>
        /// <typeparam name="T">Type of the specified records.</typeparam>
        /// <param name="records">The specified records.</param>
        public void Insert<T>(IEnumerable<T> records) where T : DbBom, new()
        {
            // Records are added one by one, so if a record fails part-way through, the records
            // before it stay in the queue.
            foreach (var record in records)
            {
                Insert(record);
            }
        }

        #endregion
    }
}
