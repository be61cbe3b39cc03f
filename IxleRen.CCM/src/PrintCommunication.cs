/*
 * A print communication for one recipient of a correspondence, with its mapping to and from
 * database records. The public constructor takes a concept communication, draws a new ID from the
 * database and builds documents from the concept's slots. AddToQueue queues the communication
 * record, then each document record with its print representation. FromDatabaseObject rebuilds an
 * instance from a stored record: it looks up the channel in the config cache, deserialises the
 * contacts and metadata from JSON, and loads the document and representation records that
 * reference it.
 */
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Linq;

namespace IxleRen.CCM
{
    public class PrintCommunication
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
        public IReadOnlyList<PrintCommunicatedDocument> Documents { get; private set; }

        public PrintCommunication(ConceptCommunication concept, CcmContext context)
        {
            // The ID is drawn from the database when the object is constructed, before anything is
            // queued.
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

            // ToList runs CreateFromSlots once, here, so Documents does not re-enumerate the
            // slots.
            Documents = PrintCommunicatedDocument.CreateFromSlots(concept.Slots, concept.Channel, context).ToList();
        }

        /// <summary>
        /// Used only by FromDatabaseObject, which sets every property itself.
        /// </summary>
        private PrintCommunication()
        {
        }

        public DbPrintCommunication CreateDatabaseObject()
        {
            var record = new DbPrintCommunication();

            record.Id = Id;
            record.RequestId = RequestId;
            record.RegCorrespondenceId = CorrespondenceId;

            record.Label = Label;
            record.ChannelOid = Channel.ObjectId;
            record.ChannelName = Channel.DefaultName;
            record.Brand = Brand;
            record.RecipientType = RecipientType;
            // Sender is optional and stored as null. Recipient and metadata are always serialised
            // with the shared DbBom settings that FromDatabaseObject reads back.
            record.Sender = Sender == null ? null : JsonConvert.SerializeObject(Sender, DbBom.JsonSerializerSettings);
            record.Recipient = JsonConvert.SerializeObject(Recipient, DbBom.JsonSerializerSettings);
            record.OrganisationalMetadata = JsonConvert.SerializeObject(OrganisationalMetadata, DbBom.JsonSerializerSettings);

            // New records start InProgress with a UTC creation time and empty start, finish and
            // error fields.
            record.ItemStatus = ItemStatus.InProgress;
            record.CreateAt = DateTime.UtcNow;
            record.StartAt = null;
            record.FinishAt = null;
            record.ErrorAt = null;
            record.ErrorMessage = null;

            return record;
        }

        public void AddToQueue(DatabaseInsertQueue queue, CcmContext context)
        {
            queue.Insert(CreateDatabaseObject());

            // Document numbers start at 1: the first document is inserted with 1, the second with
            // 2. Each representation is queued right after its document and refers to both IDs.
            var docNr = 0;
            foreach (var doc in Documents)
            {
                queue.Insert(doc.CreateDatabaseObject(Id, ++docNr));

                var printRepresentationId = context.Database.GeneratePrintCommunicationDocumentRepresentationId();
                queue.Insert(doc.PrintRepresentation.CreateDatabaseObject(Id, doc.Id, printRepresentationId, context));
            }
        }

        public static PrintCommunication FromDatabaseObject(DbPrintCommunication record, CcmContext context)
        {
            if (record == null)
            {
                throw new ArgumentNullException("record");
            }

            var printCommunication = new PrintCommunication();
            printCommunication.Id = record.Id;
            printCommunication.RequestId = record.RequestId;
            printCommunication.CorrespondenceId = record.RegCorrespondenceId;

            printCommunication.Label = record.Label;
            printCommunication.Channel = context.Config.Cache.Channel.MustGetById(record.ChannelOid);
            printCommunication.Brand = record.Brand;
            printCommunication.RecipientType = record.RecipientType;
            printCommunication.Sender = record.Sender == null ? null : JsonConvert.DeserializeObject<Contact>(record.Sender, DbBom.JsonSerializerSettings);
            printCommunication.Recipient = JsonConvert.DeserializeObject<Contact>(record.Recipient, DbBom.JsonSerializerSettings);
            printCommunication.OrganisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(record.OrganisationalMetadata, DbBom.JsonSerializerSettings);

            // Representations are keyed by the document they belong to. ToDictionary throws if two
            // representations reference the same document.
            var printRepresentations = context.Database.GetReferencingRecords<DbPrintCommunicationDocumentRepresentation, DbPrintCommunication>(record)
                .ToDictionary(rep => rep.PrintCommDocId);
            printCommunication.Documents = context.Database.GetReferencingRecords<DbPrintCommunicationDocument, DbPrintCommunication>(record)
                .Select(rec => PrintCommunicatedDocument.FromDatabaseObject(rec, context, printRepresentations)).ToList();

            // Label and recipient type are checked only after the documents are loaded.
            if (printCommunication.Label == null)
            {
                throw new CcmException("PrintCommunication record with ID {0} has no label.", printCommunication.Id);
            }

            if (printCommunication.RecipientType == null)
            {
                throw new CcmException("PrintCommunication record with ID {0} has no recipient type.", printCommunication.Id);
            }

            return printCommunication;
        }
    }
}
