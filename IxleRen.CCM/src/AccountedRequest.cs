/*
 * Snapshot of a finished request for the request accounting script: counts and registration time
 * are copied from the DbRequest, and the completion time is supplied by the caller.
 */
namespace IxleRen.CCM
{
    using System;
    using Common.Types;
    using Common.Types.CcmDbAccess;

    public class AccountedRequest : IAccountedRequest
    {
        public string Reference { get; private set; }
        public DateTime RegistrationTime { get; private set; }
        public DateTime CompletionTime { get; private set; }
        public int DistributedCommunicationsCount { get; private set; }
        public int PrintedPageCount { get; private set; }
        public bool Success { get; private set; }

        public AccountedRequest(DbRequest request, DateTime completionTime)
        {
            Reference = request.Reference;
            RegistrationTime = request.CreateAt;
            CompletionTime = completionTime;
            DistributedCommunicationsCount = request.DistributedCommunications;
            PrintedPageCount = request.PrintedPageCount;
            // Any error status or any abandoned item fails the request: status not Error but one
            // abandoned communication gives false.
            Success = request.ItemStatus != ItemStatus.Error && request.AbandonedCorrespondences == 0 && request.AbandonedCommunications == 0;
        }
    }
}
