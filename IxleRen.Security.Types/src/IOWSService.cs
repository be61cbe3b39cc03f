/*
 * Declares the WCF contract of the control service. Most operations name the database by system
 * OId and database alias, and the acting user by userId. They name the object to act on by an
 * index or id passed as a string, and report back through the int return value and the out
 * parameter result. Only the contract is declared here; the host's service class implements it.
 */
using System.ServiceModel;
using IxleRen.Security.Types;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// The Odin control web service (OWS): the operations through which the Odin views and other
    /// clients act on processes, stacks, envelopes, jobs and correspondences of an Odin database.
    /// Each index based operation returns 0 when it succeeded, else the Odin error code or -100,
    /// and the message in result.
    /// </summary>
    [ServiceContract]
    public interface IOWSService
    {
        /// <summary>
        /// Unlike the other operations, Ping and CheckInstallation take no system, database or
        /// user, and return their answer as the string itself instead of through result.
        /// </summary>
        [OperationContract]
        string Ping();

        [OperationContract]
        string CheckInstallation();

        /// <summary>
        /// From here to UnlockProcess, every process operation takes the same four strings and an
        /// out result; only ResumeProcess adds a value, newState.
        /// </summary>
        [OperationContract]
        int SuspendDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int SuspendProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int ResumeDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int ResumeProcess(string systemOId, string dbAlias, string userId, string procIndex, int newState, out string result);

        [OperationContract]
        int DeleteDirectPrintStackOfProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int DeleteProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int MoveProcessToError(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int AbandonProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int ResubmitProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        [OperationContract]
        int UnlockProcess(string systemOId, string dbAlias, string userId, string procIndex, out string result);

        /// <summary>
        /// Unlike its neighbours, SetProcessPrinter has no process index parameter; whatever it
        /// acts on arrives in the xmlInput string.
        /// </summary>
        [OperationContract]
        int SetProcessPrinter(string systemOId, string dbAlias, string userId, string xmlInput, out string result);

        /// <summary>
        /// DownloadDocument is the only operation with a second out parameter, docType, beside
        /// result; WCF sends both back in the reply message.
        /// </summary>
        [OperationContract]
        int DownloadDocument(string systemOId, string dbAlias, string userId, string jobIndex, out string result, out int docType);

        [OperationContract]
        int DownloadJobRenditionFile(string systemOId, string dbAlias, string userId, string jobIndex, out string result);

        /// <summary>
        /// The stack stream file is picked by two ints, fileType and id, beside the stack index.
        /// </summary>
        [OperationContract]
        int DownloadStackStreamFile(string systemOId, string dbAlias, string userId, string stackIndex, int fileType, int id, out string result);

        /// <summary>
        /// From here to UnlockStack, the stack operations take stackIndex in place of procIndex;
        /// FreeStack alone adds a value, jobState.
        /// </summary>
        [OperationContract]
        int SuspendStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int ResumeStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int ResubmitStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int ResumeStackForStreaming(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int DeleteStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int FreeStack(string systemOId, string dbAlias, string userId, string stackIndex, int jobState, out string result);

        [OperationContract]
        int MoveStackToError(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int AbandonStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        [OperationContract]
        int UnlockStack(string systemOId, string dbAlias, string userId, string stackIndex, out string result);

        /// <summary>
        /// The envelope operations follow the stack ones, with envIndex, and add no further values.
        /// </summary>
        [OperationContract]
        int FreeEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result);

        [OperationContract]
        int MoveEnvelopeToError(string systemOId, string dbAlias, string userId, string envIndex, out string result);

        [OperationContract]
        int AbandonEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result);

        [OperationContract]
        int ResubmitEnvelope(string systemOId, string dbAlias, string userId, string envIndex, out string result);

        /// <summary>
        /// Hold time and priority are sent as plain ints; the contract sets no range on them.
        /// </summary>
        [OperationContract]
        int SetStackHoldtime(string systemOId, string dbAlias, string userId, string stackIndex, int holdTime, out string result);

        [OperationContract]
        int SetStackPriority(string systemOId, string dbAlias, string userId, string stackIndex, int priority, out string result);

        /// <summary>
        /// Unlike the other stack operations, CreateStackFromOpenJobs names no stack index. It
        /// takes the jobs as the single string jobIndizes, with the state, filterName, holdtime,
        /// priority and printer values in the same call.
        /// </summary>
        [OperationContract]
        int CreateStackFromOpenJobs(string systemOId, string dbAlias, string userId, int state, string filterName, int holdtime, int priority, string printerName, string printerOId, int printerType, bool directPrint, string jobIndizes, out string result);

        [OperationContract]
        int SetStackType(string systemOId, string dbAlias, string userId, string stackIndex, int stackType, int retryOptions, out string result);

        [OperationContract]
        int SetJobState(string systemOId, string dbAlias, string userId, string jobIndex, int jobState, out string result);

        /// <summary>
        /// SetJobPrinter takes the same four printer values as CreateStackFromOpenJobs:
        /// printerName, printerOId, printerType and directPrint.
        /// </summary>
        [OperationContract]
        int SetJobPrinter(string systemOId, string dbAlias, string userId, string jobIndex, string printerName, string printerOId, int printerType, bool directPrint, out string result);

        /// <summary>
        /// Removal names the item together with its parents: RemoveEnvelope takes the stack and
        /// envelope indexes, and RemoveJob takes the stack, envelope and job indexes.
        /// </summary>
        [OperationContract]
        int RemoveEnvelope(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, out string result);

        [OperationContract]
        int RemoveJob(string systemOId, string dbAlias, string userId, string stackIndex, string envIndex, string jobIndex, out string result);

        /// <summary>
        /// SetClientUser is the only operation that returns nothing. It sends a whole
        /// CalvetroUserInfo, with its attributes and permissions, as the message body.
        /// </summary>
        [OperationContract]
        void SetClientUser(CalvetroUserInfo userInfo);

        /// <summary>
        /// From here on, the correspondence, print communication, electronic communication and
        /// request operations each come in threes: resubmit, set started into error state, and
        /// abandon.
        /// </summary>
        [OperationContract]
        int ResubmitCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId, out string result);

        [OperationContract]
        int SetStartedCorrespondenceIntoErrorState(string systemOId, string dbAlias, string userId, string correspondenceId, out string result);

        /// <summary>
        /// Abandoning a correspondence, a print communication or an electronic communication also
        /// takes a requestId beside the item's own id.
        /// </summary>
        [OperationContract]
        int AbandonCorrespondence(string systemOId, string dbAlias, string userId, string correspondenceId, string requestId, out string result);

        [OperationContract]
        int ResubmitPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result);

        [OperationContract]
        int SetStartedPrintCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result);

        [OperationContract]
        int AbandonPrintCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result);

        [OperationContract]
        int ResubmitElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, out string result);

        [OperationContract]
        int SetStartedElectronicCommunicationIntoErrorState(string systemOId, string dbAlias, string userId, string communicationId, out string result);

        [OperationContract]
        int AbandonElectronicCommunication(string systemOId, string dbAlias, string userId, string communicationId, string requestId, out string result);

        [OperationContract]
        int ResubmitRequest(string systemOId, string dbAlias, string userId, string requestId, out string result);

        [OperationContract]
        int SetStartedRequestIntoErrorState(string systemOId, string dbAlias, string userId, string requestId, out string result);

        /// <summary>
        /// AbandonRequest takes the requestId as its only id, with no second one.
        /// </summary>
        [OperationContract]
        int AbandonRequest(string systemOId, string dbAlias, string userId, string requestId, out string result);
    }
}
