/*
 * Read-only accounting figures for a request: its reference, registration and completion times,
 * counts of distributed communications and printed pages, and success.
 */
using System;

namespace IxleRen.Common.Types
{
    public interface IAccountedRequest
    {
        string Reference { get; }

        DateTime RegistrationTime { get; }

        DateTime CompletionTime { get; }

        int DistributedCommunicationsCount { get; }

        int PrintedPageCount { get; }

        bool Success { get; }
    }
}
