/*
 * Wraps one DBAccess object and exposes typed record reads and writes, claiming of work items,
 * status changes, Odin envelope/job/stack operations, id generation and reference lookups. Most
 * methods forward to DBAccess; some first reject null arguments or a null Access. Process runs
 * every queued insert plus an optional caller action inside one transaction, committing only if
 * all succeed and otherwise rolling back. The instance owns the DBAccess: Dispose disposes it and
 * clears Access, so later calls to the checking methods throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.DataAccess;
using IxleRen.Common.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Common.SystemFramework;
using IxleRen.Common.Utils;

namespace IxleRen.CCM {
    internal class Database : IDatabase, IDisposable {
        /// <summary>
        /// Set once by the constructor and cleared only by Dispose, so a null value here means the
        /// instance has been disposed.
        /// </summary>
        private DBAccess Access { get; set; }

        /// <summary>
        /// A null access is rejected at once, so Access is non-null from construction until
        /// Dispose.
        /// </summary>
        public Database(DBAccess access) {
            if (access == null) {
                throw new ArgumentNullException("access");
            }
            this.Access = access;
        }

        public T Get<T>(long id) where T : DbBom, new() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database Access interface not set");
            }
            return this.Access.BomGetRecord<T>(id);
        }

        /// <summary>
        /// Returns whatever BomCreateRecord returns for the new record; ProcessQueue calls this
        /// once per queued item and ignores that value.
        /// </summary>
        public long Insert<T>(T record) where T : DbBom, new() {
            if (record == null) {
                throw new ArgumentNullException("record");
            }
            if (this.Access == null) {
                throw new InvalidOperationException("Database Access interface not set");
            }
            return this.Access.BomCreateRecord(record);
        }

        /// <summary>
        /// The row to change is located by record.Id, so the record must carry the Id of an
        /// existing row.
        /// </summary>
        public void Update<T>(T record) where T : DbBom, new() {
            if (record == null) {
                throw new ArgumentNullException("record");
            }
            if (this.Access == null) {
                throw new InvalidOperationException("Database Access interface not set");
            }
            this.Access.BomUpdateRecord<T>(record.Id, record);
        }

        public void Delete<T>(long recordId) where T : DbBom, new() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database Access interface not set");
            }
            this.Access.BomDeleteRecord<T>(recordId);
        }

        /// <summary>
        /// DbRegisteredCorrespondance is only a type argument here: with a null action the result
        /// is default(T), which is discarded.
        /// </summary>
        public void Process(DatabaseInsertQueue queue) {
            this.Process<DbRegisteredCorrespondance>(queue, null);
        }

        /// <summary>
        /// Order matters: the transaction is started before any insert, the queue is inserted
        /// before the action runs, and commit happens only after both complete, so the inserts and
        /// the action's work succeed or fail together.
        /// </summary>
        public T Process<T>(DatabaseInsertQueue queue, Func<IDatabase, T> additionalAction) {
            try {
                this.Access.StartTransaction();
                this.ProcessQueue(queue);
                // The action receives this same Database, so anything it does through it runs
                // inside the open transaction; with no action, the result is default(T), e.g. null
                // for a class type.
                T result = (additionalAction != null) ? additionalAction(this) : default(T);
                this.Access.CommitTransaction();
                return result;
            }
            catch (Exception x) {
                // If no transaction is active, for instance because StartTransaction itself threw,
                // there is nothing to roll back and the original exception is rethrown unchanged.
                if (!this.Access.InTransaction) {
                    throw;
                }
                try {
                    this.Access.RollbackTransaction();
                }
                catch (Exception y) {
                    // When rollback also fails, both failures are reported together: the original
                    // exception first, then the rollback error wrapped in a CcmException.
                    throw new AggregateException(new Exception[] {
                        x,
                        new CcmException(y, "Transaction rollback failed")
                    });
                }
                // A bare throw rethrows the original exception with its stack trace after a
                // successful rollback.
                throw;
            }
        }

        /// <summary>
        /// Inserts run in this fixed order: requests, correspondences, print communications, their
        /// documents, document representations, electronic communications, then their slots.
        /// Reordering the loops changes which rows already exist when later rows are inserted. A
        /// null element makes Insert throw ArgumentNullException, which aborts Process and triggers
        /// its rollback.
        /// </summary>
        private void ProcessQueue(DatabaseInsertQueue queue) {
            foreach (var request in queue.RequestsToInsert) {
                this.Insert<DbRequest>(request);
            }
            foreach (var correspondence in queue.CorrespondencesToInsert) {
                this.Insert<DbRegisteredCorrespondance>(correspondence);
            }
            foreach (var printCommunication in queue.PrintCommunicationsToInsert) {
                this.Insert<DbPrintCommunication>(printCommunication);
            }
            foreach (var printCommunicationDocument in queue.PrintCommunicationDocumentsToInsert) {
                this.Insert<DbPrintCommunicationDocument>(printCommunicationDocument);
            }
            foreach (var representation in queue.PrintCommunicationDocumentAlternativesToInsert) {
                this.Insert<DbPrintCommunicationDocumentRepresentation>(representation);
            }
            foreach (var electronicCommunication in queue.ElectronicCommunicationsToInsert) {
                this.Insert<DbElectronicCommunication>(electronicCommunication);
            }
            foreach (var electronicSlot in queue.ElectronicCommunicationSlotsToInsert) {
                this.Insert<DbElectronicCommunicationSlot>(electronicSlot);
            }
        }

        /// <summary>
        /// Succeeds only when BomSetStartedRecordIntoErrorState returns exactly 1; a result of 0 or
        /// any other count throws CcmException naming the record type and Id.
        /// </summary>
        public void SetInError<T>(T record, string message) where T : DbBomClaimable, new() {
            DBAccess access = this.Access;
            if (access.BomSetStartedRecordIntoErrorState<T>(record.Id, message) != 1) {
                // Only the text after the last '.' is kept; a name with no dots, such as
                // DbRequest, yields one element, which is used as is.
                string[] array = typeof(T).Name.Split(new char[]
                {
                    '.'
                });
                string typeName = array[array.Length - 1];
                throw new CcmException("Could not set record of type {0} with ID {1} in error.", new object[]
                {
                    typeName,
                    record.Id
                });
            }
        }

        /// <summary>
        /// Unlike SetInError, success is judged by a bool from BomSetFinished rather than an
        /// affected-row count.
        /// </summary>
        public void SetFinished<T>(T record) where T : DbBomClaimable, new() {
            DBAccess access = this.Access;
            if (!access.BomSetFinished(record)) {
                string[] array = typeof(T).Name.Split(new char[]
                {
                    '.'
                });
                string typeName = array[array.Length - 1];
                throw new CcmException("Could not set record of type {0} with ID {1} to finished.", new object[]
                {
                    typeName,
                    record.Id
                });
            }
        }

        public void WrapInTransaction(Action action) {
            this.Access.WrapInTransaction(action);
        }

        /// <summary>
        /// A null parent is rejected here before any query; TChild must declare through
        /// IDbBomReferencing that it refers to TParent.
        /// </summary>
        public IEnumerable<TChild> GetReferencingRecords<TChild, TParent>(TParent parent)
            where TChild : DbBom, IDbBomReferencing<TParent>, new()
            where TParent : DbBom, new() {
            if (parent == null) {
                throw new ArgumentNullException("parent");
            }
            return this.Access.BomGetReferencingRecords<TChild, TParent>(parent);
        }

        /// <summary>
        /// Each Claim method returns whatever record the matching BomClaim call hands back.
        /// </summary>
        public DbRequest ClaimRequest() {
            return this.Access.BomClaimRequest();
        }

        public DbRegisteredCorrespondance ClaimCorrespondence() {
            return this.Access.BomClaimCorrespondence();
        }

        public DbPrintCommunication ClaimPrintCommunication() {
            return this.Access.BomClaimPrintCommunication();
        }

        public DbElectronicCommunication ClaimElectronicCommunication() {
            return this.Access.BomClaimElectronicCommunication();
        }

        /// <summary>
        /// Asks DBAccess for at most selectAtMost rows and wraps each one in a BundleCommunication
        /// sharing the given context; a new list is built on every call and stays empty when
        /// nothing is selected.
        /// </summary>
        public List<BundleCommunication> SelectPrintCommunicationsForBundling(int selectAtMost, IBundlingSelectBy selectBy, CcmContext context) {
            var results = new List<BundleCommunication>();
            foreach (var record in this.Access.SelectPrintCommunicationsForBundling(selectAtMost, selectBy)) {
                results.Add(new BundleCommunication(record, context));
            }
            return results;
        }

        public List<DbOdinJobForBundling> SelectOdinJobsForMeasuring(string processId) {
            return this.Access.SelectOdinJobsForMeasuring(processId);
        }

        public void CreateOdinEnvelope(List<DbColumnInfo> columns) {
            this.Access.CreateOdinEnvelope(columns);
        }

        public void CreateOdinProcess(List<DbColumnInfo> columns) {
            this.Access.CreateOdinProcess(columns);
        }

        public void CreateOdinJob(List<DbColumnInfo> columns) {
            this.Access.CreateOdinJob(columns);
        }

        public void UpdateOdinJob(long id, List<DbColumnInfo> columns) {
            this.Access.UpdateOdinJob(id, columns);
        }

        /// <summary>
        /// The int returned by DBAccess is passed through unchanged, letting callers check how many
        /// rows matched whereConditions.
        /// </summary>
        public int UpdateOdinProcess(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions) {
            return this.Access.UpdateOdinProcess(columns, whereConditions);
        }

        public int UpdateOdinEnvelope(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions) {
            return this.Access.UpdateOdinEnvelope(columns, whereConditions);
        }

        /// <summary>
        /// Works like SelectPrintCommunicationsForBundling, but wraps each selected envelope row in
        /// a StackingEnvelope sharing the given context.
        /// </summary>
        public List<StackingEnvelope> SelectOdinEnvelopesForStacking(int selectAtMost, IStackingSelectBy selectBy, CcmContext context) {
            var results = new List<StackingEnvelope>();
            foreach (var record in this.Access.SelectOdinEnvelopesForStacking(selectAtMost, selectBy)) {
                results.Add(new StackingEnvelope(record, context));
            }
            return results;
        }

        public void CreateOdinStack(List<DbColumnInfo> columns) {
            this.Access.CreateOdinStack(columns);
        }

        /// <summary>
        /// The envelope's sequence number is stored with the link, recording its position within
        /// the stack.
        /// </summary>
        public void LinkOdinEnvelopeToOdinStack(long envelopeId, int envelopeSequenceNumber, long stackId) {
            this.Access.LinkOdinEnvelopeToOdinStack(envelopeId, envelopeSequenceNumber, stackId);
        }

        /// <summary>
        /// Stacks are identified by string here, whereas GenerateOdinStackId returns a long.
        /// </summary>
        public string ClaimStackForDistribution() {
            return this.Access.ClaimStackForDistribution();
        }

        public void FinishStack(string stackId) {
            this.Access.FinishStack(stackId);
        }

        public void SetStackInError(string stackId, string errorMessage) {
            this.Access.SetStackInError(stackId, errorMessage);
        }

        /// <summary>
        /// Each id generator passes its own key string to GetBomId, so request, correspondence,
        /// communication, document, representation and slot ids come from separate sources.
        /// </summary>
        public long GenerateRequestId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_REQ_ID");
        }

        public long GenerateRegisteredCorrespondenceId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_REC_ID");
        }

        public long GenerateCommunicationId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_COMMUNICATION_ID");
        }

        public long GeneratePrintCommunicationDocumentId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_PCD_ID");
        }

        public long GeneratePrintCommunicationDocumentRepresentationId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_PCR_ID");
        }

        public long GenerateElectronicCommunicationSlotId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetBomId("GET_ECS_ID");
        }

        /// <summary>
        /// The Odin ids come from dedicated DBAccess getters instead of GetBomId.
        /// </summary>
        public long GenerateOdinEnvelopeId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetEnvelopeId();
        }

        public long GenerateOdinJobId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetJobId();
        }

        public long GenerateOdinStackId() {
            if (this.Access == null) {
                throw new InvalidOperationException("Database access interface not set");
            }
            return this.Access.GetStackId();
        }

        /// <summary>
        /// Standard dispose pattern: the real work is in Dispose(bool), and finalization is
        /// suppressed afterwards.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Repeated calls are harmless: after the first call, Access is null and the disposal block
        /// is skipped.
        /// </summary>
        public void Dispose(bool disposing) {
            if (disposing) {
                if (this.Access != null) {
                    this.Access.Dispose();
                    this.Access = null;
                }
            }
        }

        /// <summary>
        /// Applies two column/delta pairs to the request identified by requestId in one call;
        /// containsAbandonedItems is filled by DBAccess along with the bool result.
        /// </summary>
        public bool UpdateRequestCounts(long requestId, out bool containsAbandonedItems, string column1, int changeValue1, string column2, int changeValue2) {
            return this.Access.UpdateRequestCounts(requestId, out containsAbandonedItems, column1, changeValue1, column2, changeValue2);
        }

        /// <summary>
        /// AccountedStack receives the underlying DBAccess directly, so its reads bypass this
        /// wrapper's checks; resolveChannelOId is passed through for it to use.
        /// </summary>
        public AccountedStack CreateAccountedStack(long stackId, Func<string, string> resolveChannelOId) {
            return AccountedStack.Create(stackId, this.Access, resolveChannelOId);
        }

        /// <summary>
        /// Hands the same DBAccess to the stack, which performs its own count updates through it.
        /// </summary>
        public void UpdateRequestCounts(AccountedStack accountedStack) {
            accountedStack.UpdateRequestCounts(this.Access);
        }

        public string GetRequestReference(long requestId) {
           return Access.GetRequestReference(requestId);
        }

        public string GetCorrespondenceReference(long correspondenceId) {
            return Access.GetCorrespondenceReference(correspondenceId);
        }
    }
}
