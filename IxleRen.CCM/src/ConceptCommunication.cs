/*
 * Holds one communication chosen by the rules: sender, recipient, label, recipient type, channel,
 * metadata and the selected document slots. Create snapshots a rule work object, keeping only
 * selected slots in a list the concept owns. If a cover letter was requested,
 * ComposeExtraCoverLetter builds an XML backbone describing the communication and composes the
 * cover letter template from it. It then extracts the result and inserts the pack's first slot at
 * the front of the slot list. Afterwards the concept is read to build print or electronic
 * communications.
 */
namespace IxleRen.CCM
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using IxleRen.Common.Types;

    /// <summary>
    /// A conceptual communication.
    /// </summary>
    public class ConceptCommunication
    {
        /// <summary>
        /// Owned list, separate from the work object's slots, so inserting a cover letter slot here
        /// does not alter the work object.
        /// </summary>
        private readonly List<ICommunicationSlot> _slots;

        public ComposedCorrespondence SourceCorrespondence { get; private set; }

        public string Label { get; private set; }

        public string RecipientType { get; private set; }

        public Channel Channel { get; private set; }

        public Contact Sender { get; private set; }

        public Contact Recipient { get; private set; }

        public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }

        public IReadOnlyList<ICommunicationSlot> Slots
        {
            get { return _slots; }
        }

        /// <summary>
        /// Settable after construction; null means no cover letter is composed.
        /// </summary>
        public ExtraCoverLetter ExtraCoverLetter { get; set; }

        private ConceptCommunication(
            ComposedCorrespondence source, 
            Contact sender, 
            Contact recipient, 
            string label, 
            string recipientType, 
            Channel channel, 
            IReadOnlyDictionary<string, string> metadata, 
            List<ICommunicationSlot> slots, 
            ExtraCoverLetter extraCoverLetter)
        {
            SourceCorrespondence = source;
            Sender = sender;
            Recipient = recipient;
            Label = label;
            RecipientType = recipientType;
            Channel = channel;
            OrganisationalMetadata = metadata;
            _slots = slots;
            ExtraCoverLetter = extraCoverLetter;
        }

        /// <summary>
        /// Label, recipient type and channel are required, and each missing one throws a
        /// CcmException; sender and cover letter may be null.
        /// </summary>
        public static ConceptCommunication Create(CommunicationWorkObject workObject)
        {
            if (workObject == null)
                throw new ArgumentNullException("workObject");

            if (workObject.Label == null)
                throw new CcmException("Internal error. Communication does not have a label.");

            if (workObject.RecipientType == null)
                throw new CcmException("Communication rules did not select a recipient type.");

            if (workObject.Channel == null)
                throw new CcmException("Communication rules did not set a channel.");

            // Copy list of slots.
            List<ICommunicationSlot> newSlots = new List<ICommunicationSlot>(workObject.Slots.Where(slot => slot.Selected));
            return new ConceptCommunication(
                workObject.SourceCorrespondence,
                workObject.Sender,
                workObject.Recipient,
                workObject.Label,
                workObject.RecipientType,
                workObject.Channel,
                workObject.OrganisationalMetadata(),
                newSlots,
                workObject.ExtraCoverLetter);
        }

        public void ComposeExtraCoverLetter(CcmContext context)
        {
            // No cover letter requested, so the slots stay unchanged.
            if (ExtraCoverLetter == null)
                return;

            // The backbone names the channel by its default name and carries the communication
            // element built below, which the cover letter template composes from.
            XElement emptyBackbone = new XElement(
                CcmNamespaces.Dbb + "CoverLetterBackbone",
                new XElement(
                    CcmNamespaces.Dbb + "DistributionInfo",
                    new XElement(CcmNamespaces.Dbb + "Channel", Channel.DefaultName)));
            emptyBackbone.Add(CreateCoverLetterBackboneElement());
            // Zip and extraction folder are both keyed by correspondence ID and label, so each
            // communication of a correspondence gets its own location.
            string outputZipFile = Path.Combine(
                context.Config.Settings.StorageFolder,
                StorageLocation.CommunicationCoverLetterZip(SourceCorrespondence.Id, Label));
            string destinationFolder = Path.Combine(
                context.Config.Settings.StorageFolder,
                StorageLocation.CommunicationCoverLetterFolder(SourceCorrespondence.Id, Label));
            // Invariant culture keeps the ID free of culture-specific formatting; ID 42 with label
            // Main gives CoverLetterPack-42-Main.
            string name = "CoverLetterPack-" + SourceCorrespondence.Id.ToString(CultureInfo.InvariantCulture) + "-" + Label;
            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(
                    TraceEventType.Verbose,
                    0,
                    "Composing cover letter '{0}' from project '{1}' for communication '{2}'.",
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Name,
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Project,
                    Label);
            }

            // Compose must write the zip before ExtractAndParseDocumentPack reads it from the same
            // path.
            Composition.Compose(
                outputZipFile,
                name,
                ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate,
                new List<XElement> { emptyBackbone },
                null,
                context);
            DocumentPack composedPack = Composition.ExtractAndParseDocumentPack(
                outputZipFile,
                destinationFolder,
                ExtraCoverLetter.CorrespondenceType,
                context);
            if (context.LogInformation)
            {
                context.Logger.TraceEvent(
                    TraceEventType.Information,
                    0,
                    "Composed cover letter '{0}' from project '{1}' for communication '{2}'.",
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Name,
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Project,
                    Label);
            }

            // Only the first slot of the composed pack is used, so at least one is required.
            if (composedPack.Slots.Count < 1)
            {
                throw new CcmException(
                    "Composed document pack for cover letter '{0}' from project '{1}' had no slots.",
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Name,
                    ExtraCoverLetter.CorrespondenceType.DocumentPackTemplate.Project);
            }

            // Slot names must stay unique within the communication; a clash with any existing
            // selected slot aborts with a CcmException rather than replacing that slot.
            if (_slots.Any(slot => slot.Selected && slot.SlotName == composedPack.Slots[0].Name))
            {
                throw new CcmException(
                    "Unable to add cover letter slot '{0}' to communication, because communication already contains a slot with that identifier.",
                    composedPack.Slots[0].Name);
            }

            ICommunicationSlot slot = CommunicationWorkObject.CreateCoverLetterSlot(
                composedPack.Slots[0],
                ExtraCoverLetter.CorrespondenceType,
                ExtraCoverLetter.Disposable);
            // Index 0 puts the cover letter ahead of all selected slots, so it comes first when
            // the slots are enumerated later, for example getting sequence number 1 in an
            // electronic communication.
            _slots.Insert(0, slot);
        }

        /// <summary>
        /// Called before the cover letter slot is inserted, so the Slot entries list only the
        /// originally selected slots. Sender is optional, while Recipient and
        /// OrganisationalMetadata are written unconditionally. Field and metadata keys become
        /// element names in the Dbb namespace, so each key must be a valid XML local name or the
        /// XName conversion throws.
        /// </summary>
        private XElement CreateCoverLetterBackboneElement()
        {
            XElement communication = new XElement(CcmNamespaces.Dbb + "Communication");
            communication.Add(
                new XElement(
                    CcmNamespaces.Dbb + "Info",
                    new XElement(CcmNamespaces.Dbb + "Label", Label), 
                    new XElement(CcmNamespaces.Dbb + "RecipientType", RecipientType)));

            if (Sender != null)
            {
                communication.Add(
                    new XElement(
                        CcmNamespaces.Dbb + "Sender", 
                        Sender.Fields.Select(kvp => new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value))));
            }

            communication.Add(
                new XElement(
                    CcmNamespaces.Dbb + "Recipient", 
                    Recipient.Fields.Select(kvp => new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value))));

            communication.Add(
                new XElement(
                    CcmNamespaces.Dbb + "OrganisationalMetadata",
                    OrganisationalMetadata.Select(kvp => new XElement(CcmNamespaces.Dbb + kvp.Key, kvp.Value))));

            communication.Add(
                Slots.Select(slot => new XElement(CcmNamespaces.Dbb + "Slot", new XElement(CcmNamespaces.Dbb + "Name", slot.SlotName))));

            return communication;
        }
    }
}
