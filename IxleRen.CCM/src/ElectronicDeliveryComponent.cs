using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// CCM ElectronicDelivery component.
    /// </summary>
    public class ElectronicDeliveryComponent : ComponentWithContext, IElectronicDelivery
    {
        /// <summary>
        /// Error category.
        /// </summary>
        protected const string CcmElectronicDeliveryCategory = "CcmElectronicDelivery";
        /// <summary>
        /// Error token for claim errors.
        /// </summary>
        private const string ErrorTokenErrorClaimingCommunication = "ErrorClaimingCommunication";
        /// <summary>
        /// Error token for read errors.
        /// </summary>
        private const string ErrorTokenErrorReadingCommunication = "ErrorReadingCommunication";
        /// <summary>
        /// Error token for distribution errors.
        /// </summary>
        private const string ErrorTokenErrorDeliveringCommunication = "ErrorDeliveringCommunication";
        /// <summary>
        /// Error token for finish errors.
        /// </summary>
        private const string ErrorTokenErrorFinishingCommunication = "ErrorFinishingCommunication";
        /// <summary>
        /// Load the component.
        /// </summary>
        protected override void LoadPrivate()
        {
            // The accounter is created on load, so DeliverCommunication must not run before
            // LoadPrivate.
            _accounter = new Accounter(this, Trace);
        }
        /// <summary>
        /// Clean up the component.
        /// </summary>
        /// 
        /// <param name="disposing">Whether the component is being disposed</param>
        protected override void CleanupPrivate(bool disposing)
        {
        }
        /// <summary>
        /// Initialize this component.
        /// </summary>
        public ElectronicDeliveryComponent() : base(false)
        {
        }


        /// <summary> 
        /// 1) Claim an Electronic communication
        /// 2) Read it
        /// 3) Distribute it
        /// 4) Finish it
        /// 
        /// Note: We put all catches at the outermost level in order to log the thread context information.
        /// </summary>
        /// 
        /// <returns>True if an ElectronicCommunication has been distributed, False otherwise.</returns>
        public  bool DeliverCommunication()
        {

            // Debug mode has no delivery path, so it fails before anything is claimed.
            if (Context.Debug)
            {
                throw new NotImplementedException("Debug mode for the ElectronicDelivery component has not yet been implemented.");
            }

            // The record is declared outside both try blocks so that the outer catch can mark it
            // in error once it has been claimed.
            DbElectronicCommunication @record = null;
            bool communicationFinished = false;
            try
            {
                // The inner catch wraps every non-component exception with the record ID, so the
                // outer catch only ever sees ComponentException.
                try {
                    // Claim an ElectronicCommunication
                    @record = ClaimCommunication();
                    if (@record == null)
                    {
                        // No JobFile claimed
                        Trace.TraceEvent(TraceEventType.Verbose, 0, "No ElectronicCommunications found to claim.");
                        // False means the queue was empty; it is not an error.
                        return false;
                    }
                    Trace.TraceEvent(TraceEventType.Information, 0, "Claimed ElectronicCommunication with label '{0}' and ID {1}.", @record.Label, @record.Id);

                    // Read the corresponding ElectronicCommunication
                    ElectronicCommunication communication = ReadCommunication(@record);
                    Trace.TraceEvent(TraceEventType.Information, 0, "Deserialized ElectronicCommunication with label '{0}' and ID {1} from the database.", communication.Label, communication.Id);

                    // Distribute the ElectronicCommunication
                    DistributeCommunication(communication);
                    Trace.TraceEvent(TraceEventType.Information, 0, "CCM/Core exit point successfully processed ElectronicCommunication with label '{0}' and ID {1}.", communication.Label, communication.Id);

                    // Finish the ElectronicCommunication
                    bool requestFinished = FinishCommunication(record);
                    communicationFinished = true;
                    Trace.TraceEvent(TraceEventType.Information, 0, "Finished delivery of ElectronicCommunication with label '{0}' and ID {1} by updating the database.", communication.Label, communication.Id);

                    // Account
                    if (_accounter.AccountCommunications)
                    {
                        // Accounting runs after the database is already updated; an accounting
                        // failure still reaches the outer catch, which leaves the finished
                        // record as it is.
                        _accounter.AccountDistributedCommunication(new AccountedCommunication(communication, DateTime.UtcNow, Context));
                    }

                    // Request completion is accounted only when the last communication finished
                    // and none were abandoned.
                    if (requestFinished && _accounter.AccountRequests)
                    {
                        _accounter.AccountRequestCompletion(Context.Database.Get<DbRequest>(communication.RequestId));
                    }

                }
                catch(Exception e) {
                    // Component exceptions keep their own token, which the outer catch uses to
                    // tell finishing failures apart.
                    if (e is ComponentException) throw;
                    throw new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenUnhandledError, (@record != null) ? new long?(@record.Id) : null, e,
                            "Unexpected error during ElectronicDelivery{0}.", 
                            (@record == null) ? string.Empty : string.Format(" of communication with label '{0}' and ID {1}", @record.Label, @record.Id));
                }
            }
            // Catch any ComponentExceptions that occured
            catch (ComponentException x)
            {
                ComponentException setInErrorException = null;

                // Finish failures are not marked in error, because that database update failed
                // once already; mark-in-error failures carry the same token.
                if (@record != null && !communicationFinished && x.Token != ErrorTokenErrorFinishingCommunication && SetCommunicationInError(@record, x.AggregateMessages(), out setInErrorException))
                {
                    // The exception is still rethrown after it is marked handled, so callers see
                    // every failure.
                    x.SetHandled();
                }

                // Log
                Trace.TraceEvent(TraceEventType.Error, 100, x.CreateErrorMessage());

                // If applicable, throw the exception that occurred while marking the record as erroneous
                if (setInErrorException == null)
                {
                    throw;
                }
                Trace.TraceEvent(TraceEventType.Error, 100, setInErrorException.CreateErrorMessage());

                // When marking the record fails, that exception replaces the original one, whose
                // message is embedded in it.
                throw setInErrorException;
            }
            // Claim seemed to succeed
            return true;
        }


        /// <summary>
        /// Claim an ElectronicCommunication.
        /// </summary>
        /// 
        /// <returns>A DbElectronicCommunication if one was available, null otherwise.</returns>
        private DbElectronicCommunication ClaimCommunication()
        {
            try
            {
                
                // Null means nothing could be claimed; only a thrown exception counts as a claim
                // error.
                return Context.Database.ClaimElectronicCommunication();
            }
            catch (Exception e)
            {
                throw new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenErrorClaimingCommunication,e,"Failed to claim an ElectronicCommunication.");
            }
        }  
        /// <summary>
        /// Read an ElectronicCommunication from a DbElectronicCommunication.
        /// </summary>
          /// <param name="record">DbElectronicCommunication record</param>
        /// 
        /// <returns>A new deserialized <see cref="ElectronicCommunication"/> instance</returns>
        private ElectronicCommunication ReadCommunication(DbElectronicCommunication record)
        {
            try
            {
                return ElectronicCommunication.FromDatabaseObject(record, Context);
            }
            catch (Exception e)
            {
                throw new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenErrorReadingCommunication,record.Id,e,
                                             "Failed to deserialize ElectronicCommunication with label '{0}' and ID {1} from the database.",record.Label, record.Id);
            }
        }

        /// <summary>
        /// Deliver an ElectronicCommunication and write the metadata file.
        /// </summary>
        /// <param name="communication">ElectronicCommunication instance</param>
        private void DistributeCommunication(ElectronicCommunication communication)
        {
          
            try
            {

                // Write the metadata file
                string metadataFilePath = communication.WriteMetadataFile(Context);

                // Get the cover letter slot
                ElectronicCommunicationSlot coverLetterSlot = communication.Slots.First();

                // Call ElectronicDelivery on the CcmCore interface
                Context.CcmCore.ElectronicDelivery
                    (
                    communication.Id,
                    communication.Channel.DefaultName,
                    System.IO.Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.DocumentPackZip(communication.CorrespondenceId)),
                    communication.Slots.Where(slot => !slot.CommunicationCoverLetter).Select(slot => slot.Name),
                    (coverLetterSlot.CommunicationCoverLetter) ? coverLetterSlot.Name : null,
                    (coverLetterSlot.CommunicationCoverLetter) ? Path.Combine(Context.Config.Settings.StorageFolder, StorageLocation.CommunicationCoverLetterZip(communication.CorrespondenceId, communication.Label)) : null,
                    metadataFilePath);
            }
            catch (Exception e)
            {
                throw new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenErrorDeliveringCommunication,communication.Id, e,
                                              "Failed to distribute ElectronicCommunication with label '{0}' and ID {1}.",communication.Label, communication.Id);
            }
        }

        /// <summary>
        /// Finish an ElectronicCommunication and update the database.
        /// </summary>
        /// <param name="record">DbElectronicCommunication record</param>
        /// 
        /// <remarks>
        /// If the ElectronicCommunication has been distributed, mark it as Finished in the
        /// database. If there are no more outstanding communications for the request,
        /// mark the request as Finished too.
        /// </remarks>
        /// 
        /// <returns> 
        /// True if the request has finished without abandoned items, false otherwise.</returns>
        private bool FinishCommunication(DbElectronicCommunication record)
        {
            

            try
            {
                bool requestFinished = false;
                bool containsAbandonedItems = false;
                // Marking the record finished and raising the request count happen in one
                // transaction, so the count cannot drift from the record state.
                Context.Database.WrapInTransaction(() =>
                    {
                        Context.Database.SetFinished(record);
                        // The distributed-comms count goes up by one; the call returns whether the
                        // request has no outstanding communications left.
                        requestFinished = Context.Database.UpdateRequestCounts(record.RequestId, out containsAbandonedItems, "REQ_DISTRIBUTED_COMMS", 1, null, 0);
                    });

                return requestFinished && !containsAbandonedItems;
            }
            catch (Exception e)
            {
                throw new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenErrorFinishingCommunication,record.Id, e,
                                             "Failed to update database after distributing ElectronicCommunication with label '{0}' and ID {1}.",record.Label, record.Id);
            }
        }

        /// <summary>
        /// Mark an ElectronicCommunication record as in error.
        /// </summary>
        /// <param name="record">Database record</param>
        /// <param name="errorMessage">Error message to set on the database record</param>
        /// <param name="setInErrorException">Either null if no exception occured,
        /// or the exception that occurred while marking the communication in the database.</param>
        /// 
        /// <returns>False iff an exception occured.</returns>
        private bool SetCommunicationInError(DbElectronicCommunication record, string errorMessage, out ComponentException setInErrorException)
        {
            
            try
            {
                Context.Database.SetInError(record, errorMessage);
                setInErrorException = null;
                return true;
            }
            catch (Exception e)
            {
                // The finishing token stops the outer catch from trying to mark the record in
                // error a second time.
                setInErrorException = new ComponentException(CcmElectronicDeliveryCategory, ErrorTokenErrorFinishingCommunication, record.Id, e,
                                                              "Unable to mark ElectronicCommunication record with label '{0}' and ID {1} as erroneous in the database. " +
                                                              "Original error was: {2}", record.Label, record.Id, errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Operations for accounting communications.
        /// </summary>
        private Accounter _accounter;
    }
}
