/*
 * Loads the envelopes of one stack, each with its printed communications, for accounting and
 * renders them as XML. CreateForStack first selects the envelope rows through InternalCreate,
 * which fills only the scalar columns and the JSON metadata. It then queries the communications of
 * each envelope in turn, passing the same channel resolver and distribution time to every query.
 * Communications stays unset until that second step, so ToXml relies on envelopes built by
 * CreateForStack.
 */
namespace IxleRen.CCM
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Xml.Linq;
    using Common.Types.CcmDbAccess;
    using Newtonsoft.Json;
    using Odin.DataAccess;

    public class AccountedEnvelope
    {
        public long Id { get; private set; }
        public string PostageName { get; private set; }
        public decimal Weight { get; private set; }
        public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }
        public IReadOnlyList<AccountedCommunication> Communications { get; private set; }

        private AccountedEnvelope()
        {
        }

        private static AccountedEnvelope InternalCreate(IDataRecord envelopeRecord)
        {
            var result = new AccountedEnvelope
            {
                Id = envelopeRecord.GetMandatoryValueFromReader("ODE_ID", envelopeRecord.GetInt64),
                PostageName = envelopeRecord.GetMandatoryValueFromReader("ODE_POSTAGE", envelopeRecord.GetString),
                Weight = envelopeRecord.GetMandatoryValueFromReader("ODE_WEIGHT", envelopeRecord.GetDecimal)
            };
            // Mandatory JSON object of string pairs, decoded with the same settings as the
            // communication metadata.
            var organisationalMetadata = envelopeRecord.GetMandatoryValueFromReader("ODE_ORGANISATIONAL_METADATA", envelopeRecord.GetString);
            result.OrganisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(organisationalMetadata, DbBom.JsonSerializerSettings);

            return result;
        }

        public static IReadOnlyList<AccountedEnvelope> CreateForStack(
            long stackId,
            DBAccess database,
            Func<string, string> resolveChannel,
            DateTime distributionTime)
        {
            var result = database.SelectEnvelopesForInformation(stackId, InternalCreate);
            // Runs one extra communication query per envelope, so a stack of 20 envelopes costs 21
            // queries.
            foreach (var accountedEnvelope in result)
            {
                accountedEnvelope.Communications = AccountedCommunication.CreateForEnvelope(accountedEnvelope.Id, database, resolveChannel, distributionTime);
            }

            return result;
        }

        public XElement ToXml()
        {
            var result = new XElement(CcmNamespaces.Ccm + "Envelope");
            result.Add(new XAttribute("Postage", PostageName));
            // XAttribute formats the decimal with XmlConvert, so 12.5 is written as "12.5"
            // regardless of culture.
            result.Add(new XAttribute("Weight", Weight));
            result.Add(new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata",
                from kvp in OrganisationalMetadata
                select new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value)));
            // Communication elements follow the metadata element in the order the query returned
            // them.
            result.Add(from comm in Communications
                       select comm.ToXml());

            return result;
        }
    }
}
