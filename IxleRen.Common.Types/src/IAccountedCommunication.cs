/*
 * A read-only view of a communication for accounting: its references, label, channel, printer and
 * distribution time, plus sender, recipient and organisational metadata looked up by field or key.
 */
using System;

namespace IxleRen.Common.Types
{
    public interface IAccountedCommunication
    {
        string RequestReference { get; }

        string CorrespondenceReference { get; }

        string Label { get; }
        
        string Channel { get; }

        String Printer { get; }

        bool HasSender { get; }
        
        string GetSenderData(String field);

        String RecipientType { get; }

        string GetRecipientData(string field);

        string GetOrganisationalMetadata(string key);

        DateTime DistributionTime { get; }
    }
}
