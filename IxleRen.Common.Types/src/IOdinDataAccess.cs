using IxleRen.Common.Types.CcmDbAccess;

namespace IxleRen.Common.Types
{
    /// <summary>
    /// The back-office operations of the Odin runtime database on correspondences, communications
    /// and requests.
    /// </summary>
    public interface IOdinDataAccess
    {
        int BomResubmit<T>(long id) where T : DbBomClaimable, new();

        int BomSetStartedRecordIntoErrorState<T>(long id, string message) where T : DbBomClaimable, new();

        int AbandonRequest(long requestId);

        int AbandonCorrespondence(long correspondenceId, long requestId);

        int AbandonPrintCommunication(long communicationId, long requestId);

        int AbandonElectronicCommunication(long communicationId, long requestId);
    }
}
