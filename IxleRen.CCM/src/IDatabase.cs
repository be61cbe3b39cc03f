/*
 * Declares the database contract used by the CCM code. It covers generic record access for DbBom
 * types, queued inserts and transactions. It also has claim, select, create, update and
 * id-generation operations for requests, correspondences, communications, and Odin envelopes,
 * processes, jobs and stacks. Because it extends IDisposable, callers should dispose an instance
 * when they are done with it.
 */
using System;
using System.Collections.Generic;

using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public interface IDatabase : IDisposable
	{
		T Get<T>(long id) where T : DbBom, new();

		long Insert<T>(T record) where T : DbBom, new();

		void Update<T>(T record) where T : DbBom, new();

		void Delete<T>(long recordId) where T : DbBom, new();

		void Process(DatabaseInsertQueue queue);

		/// <summary>
		/// This overload adds a callback over the database, and the callback's result type T is
		/// also the method's return type.
		/// </summary>
		T Process<T>(DatabaseInsertQueue queue, Func<IDatabase, T> additionalAction);

		/// <summary>
		/// SetInError and SetFinished are restricted by constraint to DbBomClaimable record types.
		/// </summary>
		void SetInError<T>(T record, string message) where T : DbBomClaimable, new();

		void SetFinished<T>(T record) where T : DbBomClaimable, new();

		void WrapInTransaction(Action action);

		/// <summary>
		/// Both type parameters must be DbBom records, and the child must implement
		/// IDbBomReferencing of the parent type, which ties each child type to the parent it
		/// references.
		/// </summary>
		IEnumerable<TChild> GetReferencingRecords<TChild, TParent>(TParent parent)
			where TChild : DbBom, IDbBomReferencing<TParent>, new()
			where TParent : DbBom, new();


		// CCM specific methods

		DbRequest ClaimRequest();

		DbRegisteredCorrespondance ClaimCorrespondence();

		DbPrintCommunication ClaimPrintCommunication();

		DbElectronicCommunication ClaimElectronicCommunication();

		List<BundleCommunication> SelectPrintCommunicationsForBundling(int selectAtMost, IBundlingSelectBy selectBy, CcmContext context);

		List<DbOdinJobForBundling> SelectOdinJobsForMeasuring(string processId);

		void CreateOdinEnvelope(List<DbColumnInfo> columns);

		void CreateOdinProcess(List<DbColumnInfo> columns);

		void CreateOdinJob(List<DbColumnInfo> columns);

		void UpdateOdinJob(long id, List<DbColumnInfo> columns);

		int UpdateOdinProcess(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions);

		int UpdateOdinEnvelope(List<DbColumnInfo> columns, List<DbColumnInfoAndOperator> whereConditions);

		List<StackingEnvelope> SelectOdinEnvelopesForStacking(int selectAtMost, IStackingSelectBy selectBy, CcmContext context);

		void CreateOdinStack(List<DbColumnInfo> columns);

		void LinkOdinEnvelopeToOdinStack(long envelopeId, int envelopeSequenceNumber, long stackId);

		/// <summary>
		/// Claim, finish and error operations identify a stack by a string id, while Odin stack id
		/// generation and linking use long ids.
		/// </summary>
		string ClaimStackForDistribution();

		void FinishStack(string stackId);

		void SetStackInError(string stackId, string errorMessage);

		long GenerateRequestId();

		long GenerateRegisteredCorrespondenceId();

		long GenerateCommunicationId();

		long GeneratePrintCommunicationDocumentId();

		long GeneratePrintCommunicationDocumentRepresentationId();

		long GenerateElectronicCommunicationSlotId();

		long GenerateOdinEnvelopeId();

		long GenerateOdinJobId();

		long GenerateOdinStackId();

		/// <summary>
		/// Returns a bool and reports through the out parameter whether abandoned items are
		/// present. Each of the two column names is paired with an integer change value.
		/// </summary>
		bool UpdateRequestCounts(long requestId, out bool containsAbandonedItems, string column1, int changeValue1, string column2, int changeValue2);

		/// <summary>
		/// The callback maps a string to a string and serves as the channel OId resolver for the
		/// accounted stack.
		/// </summary>
		AccountedStack CreateAccountedStack(long stackId, Func<string, string> resolveChannelOId);

		void UpdateRequestCounts(AccountedStack accountedStack);

		string GetRequestReference(long requestId);

		string GetCorrespondenceReference(long correspondenceId);
	}
}
