/*
 * Exposes three manual operations (resubmit, set a started record into error state, and abandon)
 * for four kinds of records: correspondence, print communications, electronic communications and
 * requests. Every method builds a new data-access object from the shared database alias and
 * forwards its ids to it. The integer that call returns is passed back unchanged. The user id
 * given at construction is used only to build the error-state message, so one instance performs
 * its error-state changes on behalf of that single user.
 */
using System;
using IxleRen.Common.Types;
using IxleRen.Odin.DataAccess;
using IxleRen.Common.Types.CcmDbAccess;

namespace IxleRen.Odin.BusinessFacade
{
    public class BomSystem
    {
        /// <summary>
        /// Null is rejected in the constructor, so every method can pass this straight to the
        /// data-access factory.
        /// </summary>
        private readonly DatabaseAlias _dbAlias;
        /// <summary>
        /// Not validated and may be null or empty; it only changes the wording built by
        /// MoveToErrorMessage.
        /// </summary>
        private readonly string _userId;

        /// <summary>
        /// A null alias throws here rather than later inside the factory, while a null or empty
        /// user is accepted and simply yields the anonymous error message.
        /// </summary>
        public BomSystem(DatabaseAlias dbAlias, string user)
        {
            if (dbAlias == null)
                throw new ArgumentNullException("dbAlias");
            _dbAlias = dbAlias;
            _userId = user;
        }

        /// <summary>
        /// Public and static so other code can build the same text; for example "ops1" gives
        /// "Manually set into error state by user 'ops1'.", while null or "" gives the sentence
        /// without the user clause.
        /// </summary>
        public static string MoveToErrorMessage(string userId)
        {
            if (!String.IsNullOrEmpty(userId))
            {
                return String.Format("Manually set into error state by user '{0}'.", userId);
            }
            else
            { 
                return "Manually set into error state.";
            }
        }

        #region BaseSystem (correspondence) stuff - leave
        /// <summary>
        /// The generic type argument chooses which record kind the shared resubmit routine works
        /// on; the other three families below repeat this pattern with their own record type.
        /// </summary>
        public int ResubmitCorrespondence(long correspondenceId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.BomResubmit<DbRegisteredCorrespondance>(correspondenceId);

            return x;
        }

        public int SetStartedCorrespondenceIntoErrorState(long correspondenceId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            // The message is rebuilt from _userId on each call, so the same text is stored for
            // every record this instance marks.
            x = cda.BomSetStartedRecordIntoErrorState<DbRegisteredCorrespondance>(correspondenceId,MoveToErrorMessage(_userId));

            return x;
        }

        /// <summary>
        /// Abandoning correspondence takes the owning request id as well as the correspondence id,
        /// and both are forwarded unchanged.
        /// </summary>
        public int AbandonCorrespondence(long correspondenceId,long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.AbandonCorrespondence(correspondenceId,requestId);

            return x;
        }
        #endregion BaseSystem (correspondence) stuff - leave

        #region PrintSystem (PrintCommunication) stuff - edit
        public int ResubmitPrintCommunication(long communicationId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            // Same resubmit routine as for correspondence, with the print-communication record
            // type selecting the target.
            x = cda.BomResubmit<DbPrintCommunication>(communicationId);

            return x;
        }

        public int SetStartedPrintCommunicationIntoErrorState(long communicationId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.BomSetStartedRecordIntoErrorState<DbPrintCommunication>(communicationId, MoveToErrorMessage(_userId));

            return x;
        }

        public int AbandonPrintCommunication(long communicationId,long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            // Uses a dedicated data-access method rather than a generic one, and forwards both the
            // communication id and its request id.
            x = cda.AbandonPrintCommunication(communicationId,requestId);

            return x;
        }
        #endregion

        #region EdeliverySystem (ElectronicCommunication) stuff - edit
        public int ResubmitElectronicCommunication(long communicationId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            // Same resubmit routine, with the electronic-communication record type selecting the
            // target.
            x = cda.BomResubmit<DbElectronicCommunication>(communicationId);

            return x;
        }

        public int SetStartedElectronicCommunicationIntoErrorState(long communicationId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.BomSetStartedRecordIntoErrorState<DbElectronicCommunication>(communicationId, MoveToErrorMessage(_userId));

            return x;
        }

        public int AbandonElectronicCommunication(long communicationId,long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            // Forwards the communication id and its request id to the electronic-specific abandon
            // routine.
            x = cda.AbandonElectronicCommunication(communicationId,requestId);

            return x;
        }
        #endregion

        #region RequestSystem (Request) stuff - edit
        public int ResubmitRequest(long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.BomResubmit<DbRequest>(requestId);

            return x;
        }

        public int SetStartedRequestIntoErrorState(long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.BomSetStartedRecordIntoErrorState<DbRequest>(requestId, MoveToErrorMessage(_userId));

            return x;
        }

        /// <summary>
        /// Unlike the other abandon methods, this one takes only the record's own id, since the
        /// record is itself the request.
        /// </summary>
        public int AbandonRequest(long requestId)
        {
            IOdinDataAccess cda = DBAccessFactory.CreateConcreteDataAccessObject(_dbAlias);
            int x;

            x = cda.AbandonRequest(requestId);

            return x;
	    }
        #endregion
    }
}
