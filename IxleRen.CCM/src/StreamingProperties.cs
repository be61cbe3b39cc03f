/*
 * Holds the sender, recipient, recipient type and printer name of one streaming job, read from a
 * database row. The parameterless constructor leaves all of them null.
 */
using System.Data;
using Newtonsoft.Json;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;


namespace IxleRen.CCM
{
    public class StreamingProperties
    {
        public Contact Sender { get; private set; }
        public Contact Recipient { get; private set; }
        public string RecipientType { get; private set; }
        public string PrinterName { get; private set; }

        public StreamingProperties()
        {
            Sender = null;
            Recipient = null;
        }

        /// <summary>
        /// PC_SENDER is read with the optional accessor and gives a null Sender when absent. The
        /// recipient, its type and the printer name use the mandatory accessor. Both contacts are
        /// stored as JSON.
        /// </summary>
        public StreamingProperties(IDataRecord record)
        {
            string tmp = DbBom.GetOptionalClassValueFromReader<string>(record, "PC_SENDER", record.GetString);
            Sender = tmp == null ? null : JsonConvert.DeserializeObject<Contact>(tmp, DbBom.JsonSerializerSettings);
            tmp = DbBom.GetMandatoryValueFromReader<string>(record, "PC_RECIPIENT", record.GetString);
            Recipient = JsonConvert.DeserializeObject<Contact>(tmp, DbBom.JsonSerializerSettings);
            RecipientType = DbBom.GetMandatoryValueFromReader<string>(record, "PC_RECIPIENT_TYPE", record.GetString);
            PrinterName = DbBom.GetMandatoryValueFromReader<string>(record, "ODJ_PRINTER_NAME", record.GetString);
        }
    }
}
