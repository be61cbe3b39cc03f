/*
 * Builds a correspondence after it has been split into communications. It copies the identity,
 * routing and metadata properties of a composed correspondence and attaches its print and
 * electronic communications.
 */
using IxleRen.Common.Types.CcmDbAccess;

using System.Collections.Generic;


namespace IxleRen.CCM
{
    public class CommunicatedCorrespondence : Correspondence
    {
        public IReadOnlyList<PrintCommunication> PrintCommunications { get; private set; }
        public IReadOnlyList<ElectronicCommunication> ElectronicCommunications { get; private set; } 
            
        public CommunicatedCorrespondence(ComposedCorrespondence source, IEnumerable<PrintCommunication> printCommunications, IEnumerable<ElectronicCommunication> electronicCommunications)
        {
            Id = source.Id;
            RequestId = source.RequestId;
            Reference = source.Reference;

            CorrespondenceType = source.CorrespondenceType;
            Brand = source.Brand;
            Sender = source.Sender;
            Recipients = source.Recipients;
            BundlingAllowed = source.BundlingAllowed;
            PreferredChannels = source.PreferredChannels;
            OrganisationalMetadata = source.OrganisationalMetadata;

            // Both sequences are enumerated once into new lists here, so later changes to the
            // caller's collections do not show up in these properties.
            PrintCommunications = new List<PrintCommunication>(printCommunications);
            ElectronicCommunications = new List<ElectronicCommunication>(electronicCommunications);
        }
    }
}
