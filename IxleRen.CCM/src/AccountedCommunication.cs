/*
 * Builds read-only records of distributed communications for the accounting scripts and renders
 * them as XML. Printed communications come from database rows: CreateForEnvelope hands
 * InternalPrintCreate to the envelope's communication query and decodes the JSON columns with
 * DbBom's serializer settings. Electronic communications are copied from an
 * ElectronicCommunication, with the request and correspondence references looked up in the
 * database. Both paths set a single caller-supplied distribution time, and ToXml writes only the
 * labels, references, metadata, sender and recipient.
 */
namespace IxleRen.CCM
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Xml.Linq;
    using Common.Types;
    using Common.Types.CcmDbAccess;
    using Newtonsoft.Json;
    using Odin.DataAccess;
    using Runtime;
    using Runtime.Foundation;

    public class AccountedCommunication : IAccountedCommunication
    {
        public long Id { get; private set; }
        public long RequestId { get; private set; }
        public string RequestReference { get; private set; }
        public long CorrespondenceId { get; private set; }
        public string CorrespondenceReference { get; private set; }
        public string Label { get; private set; }
        public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }
        public Contact Sender { get; private set; }
        public Contact Recipient { get; private set; }
        public string RecipientType { get; private set; }
        public string Printer { get; private set; }
        public string Channel { get; private set; }
        public DateTime DistributionTime { get; private set; }
        public int PrintedPageCount { get; private set; }

        /// <summary>
        /// Callers can test this before GetSenderData, which throws rather than returning null when
        /// there is no sender.
        /// </summary>
        public bool HasSender => Sender != null;

        public string GetSenderData(string field)
        {
            string data;
            // A missing sender and a missing field on an existing sender raise the same exception.
            if (Sender == null || !Sender.Fields.TryGetValue(field, out data))
            {
                throw new IxleRenException("Accounted communication does not have a sender with field '" + field + "'.");
            }
            return data;
        }

        public string GetRecipientData(string field)
        {
            string data;
            // Unlike the sender, the recipient is not checked for null here; an absent field
            // throws.
            if (!Recipient.Fields.TryGetValue(field, out data))
            {
                throw new IxleRenException("Recipient of accounted communication does not have field '" + field + "'.");
            }
            return data;
        }

        public string GetOrganisationalMetadata(string key)
        {
            string value;
            if (OrganisationalMetadata.TryGetValue(key, out value))
            {
                return value;
            }
            throw new IxleRenException("Accounted communication does not have organisational metadata with key '" + key + "'.");
        }

        /// <summary>
        /// Private so that row-based instances can only be built by InternalPrintCreate's object
        /// initializer.
        /// </summary>
        private AccountedCommunication()
        {
        }

        /// <summary>
        /// Maps one communication row; resolveChannel turns the stored channel OID into the channel
        /// name, and distributionTime is passed unchanged to every row.
        /// </summary>
        private static AccountedCommunication InternalPrintCreate(IDataRecord communicationRecord, Func<string, string> resolveChannel, DateTime distributionTime)
        {
            var result = new AccountedCommunication
            {
                Id = communicationRecord.GetMandatoryValueFromReader("PC_ID", communicationRecord.GetInt64),
                RequestId = communicationRecord.GetMandatoryValueFromReader("REQ_ID", communicationRecord.GetInt64),
                RequestReference = communicationRecord.GetMandatoryValueFromReader("REQ_REFERENCE", communicationRecord.GetString),
                CorrespondenceId = communicationRecord.GetMandatoryValueFromReader("REC_ID", communicationRecord.GetInt64),
                CorrespondenceReference = communicationRecord.GetMandatoryValueFromReader("REC_REFERENCE", communicationRecord.GetString),
                Label = communicationRecord.GetMandatoryValueFromReader("PC_LABEL", communicationRecord.GetString),
                RecipientType = communicationRecord.GetMandatoryValueFromReader("PC_RECIPIENT_TYPE", communicationRecord.GetString),
                Printer = communicationRecord.GetMandatoryValueFromReader("ODJ_PRINTER_NAME", communicationRecord.GetString),
                Channel = resolveChannel(communicationRecord.GetMandatoryValueFromReader("PC_CHANNEL_OID", communicationRecord.GetString)),
                DistributionTime = distributionTime,
                PrintedPageCount = communicationRecord.GetMandatoryValueFromReader("TMP_PC_PAGE_COUNT", communicationRecord.GetInt32)
            };

            // The column holds a JSON object of string pairs, e.g. {"Dept":"Sales"} becomes a
            // dictionary with the single entry Dept → Sales.
            var organisationalMetadata = communicationRecord.GetMandatoryValueFromReader("PC_ORGANISATIONAL_METADATA", communicationRecord.GetString);
            result.OrganisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(organisationalMetadata, DbBom.JsonSerializerSettings);

            // The sender column may be null, which leaves Sender null, makes HasSender false and
            // makes ToXml omit the Sender element.
            var sender = communicationRecord.GetOptionalClassValueFromReader("PC_SENDER", communicationRecord.GetString);
            result.Sender = sender == null ? null : JsonConvert.DeserializeObject<Contact>(sender, DbBom.JsonSerializerSettings);

            var recipient = communicationRecord.GetMandatoryValueFromReader("PC_RECIPIENT", communicationRecord.GetString);
            result.Recipient = JsonConvert.DeserializeObject<Contact>(recipient, DbBom.JsonSerializerSettings);

            return result;
        }

        public static IReadOnlyList<AccountedCommunication> CreateForEnvelope(
            long envelopeId,
            DBAccess database,
            Func<string, string> resolveChannel,
            DateTime distributionTime)
        {
            // Passes the row mapper together with the channel resolver and distribution time so
            // the query can build one communication per row of this envelope.
            return database.SelectCommunicationsForInformation(envelopeId, InternalPrintCreate, resolveChannel, distributionTime);
        }

        /// <summary>
        /// Costs two database lookups per instance for the references; Printer is empty,
        /// PrintedPageCount is zero, and the channel name is the channel's DefaultName instead of
        /// going through a resolver.
        /// </summary>
        public AccountedCommunication(ElectronicCommunication source, DateTime distributionTime, CcmContext context)
        {
            Id = source.Id;
            RequestId = source.RequestId;
            RequestReference = context.Database.GetRequestReference(RequestId);
            CorrespondenceId = source.CorrespondenceId;
            CorrespondenceReference = context.Database.GetCorrespondenceReference(CorrespondenceId);
            Label = source.Label;
            OrganisationalMetadata = source.OrganisationalMetadata;
            Sender = source.Sender;
            Recipient = source.Recipient;
            RecipientType = source.RecipientType;
            Printer = string.Empty;
            Channel = source.Channel.DefaultName;
            DistributionTime = distributionTime;
            PrintedPageCount = 0;
        }

        public XElement ToXml()
        {
            // Id, printer, channel, distribution time and page count are not written; a null Label
            // or reference would make the XAttribute constructor throw.
            var result = new XElement(CcmNamespaces.Ccm + "Communication");
            result.Add(new XAttribute("Label", Label));
            result.Add(new XAttribute("RequestReference", RequestReference));
            result.Add(new XAttribute("CorrespondenceReference", CorrespondenceReference));
            // Each metadata key becomes an element name in the Data namespace, so keys must be
            // valid XML names; Dept → Sales gives a Dept element with text Sales.
            result.Add(new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata",
                from kvp in OrganisationalMetadata
                select new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value)));

            if (Sender != null)
            {
                result.Add(new XElement(CcmNamespaces.Ccm + "Sender", Sender.ToXml()));
            }

            // The recipient type is an attribute on the wrapper, and the contact's own XML is
            // nested inside it.
            var recipient = new XElement(CcmNamespaces.Ccm + "Recipient");
            recipient.Add(new XAttribute("Type", RecipientType));
            recipient.Add(Recipient.ToXml());
            result.Add(recipient);

            return result;
        }
    }
}
