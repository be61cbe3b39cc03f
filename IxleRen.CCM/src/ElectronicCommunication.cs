/*
 * Represents a communication sent over an electronic channel and moves it between memory, the
 * database and the file system. One is built from a concept communication, drawing fresh IDs from
 * the database for itself and for each slot; AddToQueue then stages its row and its slot rows for
 * insertion. FromDatabaseObject rebuilds one from a stored row, its slot rows and the
 * configuration cache. WriteMetadataFile writes an XML description of the communication, including
 * overlay instructions, into storage and returns the file path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;
using IxleRen.Security.Types;
using Newtonsoft.Json;
// ReSharper disable PossibleMultipleEnumeration

namespace IxleRen.CCM
{
    public class ElectronicCommunication
    {
        public long Id { get; private set; }
        public long RequestId { get; private set; }
        public long CorrespondenceId { get; private set; }
        public string Label { get; private set; }
        public string Brand { get; private set; }
        public string RecipientType { get; private set; }
        public Channel Channel { get; private set; }
        public Contact Sender { get; private set; }
        public Contact Recipient { get; private set; }
        public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }
        public IReadOnlyList<ElectronicCommunicationSlot> Slots { get; private set; }

        public ElectronicCommunication(ConceptCommunication concept, CcmContext context)
        {
            // Each construction draws a new ID, so building twice from the same concept gives two
            // distinct communications.
            Id = context.Database.GenerateCommunicationId();
            RequestId = concept.SourceCorrespondence.RequestId;
            CorrespondenceId = concept.SourceCorrespondence.Id;
            Label = concept.Label;
            Brand = concept.SourceCorrespondence.Brand;
            RecipientType = concept.RecipientType;
            Channel = concept.Channel;
            Sender = concept.Sender;
            Recipient = concept.Recipient;
            OrganisationalMetadata = concept.OrganisationalMetadata;
            // Slots are materialised eagerly in the concept's order, each with its own newly
            // generated slot ID.
            Slots = concept.Slots.Select(slot => new ElectronicCommunicationSlot(slot, context)).ToList();
        }

        /// <summary>
        /// Used only by FromDatabaseObject, whose initializer sets every property.
        /// </summary>
        private ElectronicCommunication()
        {
        }

        public DbElectronicCommunication CreateDatabaseObject()
        {
            var record = new DbElectronicCommunication();
            record.Id = Id;
            record.RequestId = RequestId;
            record.RegCorrespondenceId = CorrespondenceId;
            record.Label = Label;
            record.ChannelOid = Channel.ObjectId;
            record.ChannelName = Channel.DefaultName;
            record.Brand = Brand;
            record.RecipientType = RecipientType;
            // Contacts and metadata are stored as JSON text with the shared DbBom settings, and
            // FromDatabaseObject reads them back with the same settings; a null sender stays a
            // null column.
            record.Sender = Sender == null ? null : JsonConvert.SerializeObject(Sender, DbBom.JsonSerializerSettings);
            record.Recipient = JsonConvert.SerializeObject(Recipient, DbBom.JsonSerializerSettings);
            record.OrganisationalMetadata = JsonConvert.SerializeObject(OrganisationalMetadata, DbBom.JsonSerializerSettings);
            // New rows start Scheduled with a UTC creation time and no start, finish or error
            // data.
            record.ItemStatus = ItemStatus.Scheduled;
            record.CreateAt = DateTime.UtcNow;
            record.StartAt = null;
            record.FinishAt = null;
            record.ErrorAt = null;
            record.ErrorMessage = null;
            return record;
        }

        public void AddToQueue(DatabaseInsertQueue queue, CcmContext context)
        {
            // The communication row is queued before its slot rows, which carry this Id as their
            // communication ID.
            queue.Insert(CreateDatabaseObject());
            // Sequence numbers start at 1 and follow Slots order: three slots get 1, 2 and 3, and
            // a cover letter inserted at the front of the concept gets 1.
            int slotSeq = 0;
            foreach (ElectronicCommunicationSlot slot in Slots)
                queue.Insert(slot.CreateDatabaseObject(Id, ++slotSeq));
        }

        public static ElectronicCommunication FromDatabaseObject(DbElectronicCommunication record, CcmContext context)
        {
            return new ElectronicCommunication
                       {
                           Id = record.Id,
                           RequestId = record.RequestId,
                           CorrespondenceId = record.RegCorrespondenceId,
                           Label = record.Label,
                           Channel = context.Config.Cache.Channel.MustGetById(record.ChannelOid),
                           Brand = record.Brand,
                           RecipientType = record.RecipientType,
                           Sender = record.Sender == null ? null : JsonConvert.DeserializeObject<Contact>(record.Sender, DbBom.JsonSerializerSettings),
                           Recipient = JsonConvert.DeserializeObject<Contact>(record.Recipient, DbBom.JsonSerializerSettings),
                           OrganisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(record.OrganisationalMetadata, DbBom.JsonSerializerSettings),
                           Slots = context.Database.GetReferencingRecords<DbElectronicCommunicationSlot, DbElectronicCommunication>(record).Select(rec => ElectronicCommunicationSlot.FromDatabaseObject(rec, context)).ToList()
                       };
        }

        public string WriteMetadataFile(CcmContext context)
        {
            // The root carries the label and declares the ccm, ct and data prefixes, so child
            // elements in those namespaces serialise with those prefixes.
            XElement root = new XElement(
                CcmNamespaces.Ccm + "Communication",
                new XAttribute("Label", Label));
            root.SetAttributeValue(XNamespace.Xmlns + "ccm", CcmNamespaces.Ccm);
            root.SetAttributeValue(XNamespace.Xmlns + "ct", CcmNamespaces.Contact);
            root.SetAttributeValue(XNamespace.Xmlns + "data", CcmNamespaces.Data);
            if (Brand != null)
                root.Add(new XAttribute("Brand", Brand));
            if (Sender != null)
                root.Add(new XElement(CcmNamespaces.Ccm + "Sender", Sender.ToXml()));
            root.Add(new XElement(
                         CcmNamespaces.Ccm + "Recipient",
                         new XAttribute("Type", RecipientType),
                         Recipient.ToXml()));
            // Metadata keys become element names in the Data namespace, so each must be a valid
            // XML local name.
            root.Add(new XElement(
                         CcmNamespaces.Ccm + "OrganisationalMetadata",
                         OrganisationalMetadata.Select(kvp => new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value))));
            // Only slots with an overlay are listed; the stored relative overlay path is made
            // absolute against the storage folder, and any mode other than AbovePage is written as
            // BelowPage.
            root.Add(new XElement(
                         CcmNamespaces.Ccm + "Overlays",
                         from slot in Slots
                         where slot.Overlay != null
                         select new XElement(
                             CcmNamespaces.Ccm + "Overlay",
                             new XAttribute("Slot", slot.Name),
                             new XAttribute("File", Path.Combine(context.Config.Settings.StorageFolder, slot.Overlay.StorageFilePath)),
                             new XAttribute("Mode", slot.Overlay.Mode == CcmOverlayMode.AbovePage ? "AbovePage" : "BelowPage"))));

            // The location depends on the communication ID alone, so writing again overwrites the
            // same file.
            string file = Path.Combine(context.Config.Settings.StorageFolder, StorageLocation.ElectronicCommunicationMetadataFile(Id));
            string dir = Path.GetDirectoryName(file);
            // A location with no directory part cannot be prepared and is reported as an internal
            // error.
            if (string.IsNullOrEmpty(dir))
                throw new CcmException("Internal error. Unable to extract path from metadata file location '{0}'.", file);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            root.Save(file);
            return file;
        }
    }
}
