/*
 * Describes one document slot of an electronic communication and converts it to and from its
 * database row. The public constructor copies an in-memory slot and draws a new slot ID.
 * CreateDatabaseObject stores configuration objects by their object IDs, and FromDatabaseObject
 * resolves those IDs back through the configuration cache.
 */
namespace IxleRen.CCM
{
    using IxleRen.Common.Types.CcmDbAccess;

    public class ElectronicCommunicationSlot
    {
        public long Id { get; private set; }
        public string Name { get; private set; }
        public SlotType SlotType { get; private set; }
        public CorrespondenceType CorrespondenceType { get; private set; }
        public bool Archive { get; private set; }
        public bool Disposable { get; private set; }
        public Overlay Overlay { get; private set; }
        public bool CommunicationCoverLetter { get; private set; }

        public ElectronicCommunicationSlot(ICommunicationSlot slot, CcmContext context)
        {
            Id = context.Database.GenerateElectronicCommunicationSlotId();
            Name = slot.SlotName;
            SlotType = slot.SlotType;
            CorrespondenceType = slot.CorrespondenceType;
            Archive = slot.Archive;
            Disposable = slot.Disposable;
            Overlay = slot.Overlay;
            // The source slot's ExtraCoverLetter flag is kept under this name, so a cover letter
            // slot stays recognisable after storage.
            CommunicationCoverLetter = slot.ExtraCoverLetter;
        }

        /// <summary>
        /// Only FromDatabaseObject uses this, setting every property in its initializer.
        /// </summary>
        private ElectronicCommunicationSlot()
        {
        }

        /// <summary>
        /// The caller supplies the owning communication ID and the 1-based position; the overlay
        /// column is null when the slot has no overlay.
        /// </summary>
        public DbElectronicCommunicationSlot CreateDatabaseObject(long communicationId, int sequenceNumber)
        {
            var record = new DbElectronicCommunicationSlot();
            record.Id = Id;
            record.CommunicationId = communicationId;
            record.SequenceNumber = sequenceNumber;
            record.SlotName = Name;
            record.SlotType = SlotType.ObjectId;
            record.CorrespondenceType = CorrespondenceType.ObjectId;
            record.Archive = Archive;
            record.Disposable = Disposable;
            record.Overlay = Overlay == null ? null : Overlay.ObjectId;
            record.CommunicationCoverLetter = CommunicationCoverLetter;
            return record;
        }

        public static ElectronicCommunicationSlot FromDatabaseObject(DbElectronicCommunicationSlot record, CcmContext context)
        {
            // A null overlay column stays null; every other reference is resolved with
            // MustGetById.
            return new ElectronicCommunicationSlot
                       {
                           Id = record.Id,
                           Name = record.SlotName,
                           SlotType = context.Config.Cache.SlotType.MustGetById(record.SlotType),
                           CorrespondenceType = context.Config.Cache.CorrespondenceType.MustGetById(record.CorrespondenceType),
                           Archive = record.Archive,
                           Disposable = record.Disposable,
                           Overlay = record.Overlay == null ? null : context.Config.Cache.Overlay.MustGetById(record.Overlay),
                           CommunicationCoverLetter = record.CommunicationCoverLetter
                       };
        }
    }
}
