/*
 * Exposes stream-level data to scripts without any page or drawing calls. Scripts get
 * organisational metadata parsed from JSON, the job's sender, recipient and printer from
 * StreamingProperties, and script data read and written through a StreamingContextData passed in
 * by the caller. Missing values throw IxleRenException, so scripts can test HasSender or
 * HasRecipient before asking for fields.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Odin.Types;

namespace IxleRen.CCM
{
    public class CcmStreamContext : OdinStreamContext, ICcmStreamContext
    {
        /// <summary>
        /// Null when the metadata string is null or whitespace, in which case
        /// GetOrganisationalMetadata always throws.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _organisationalMetadata;
        private readonly StreamingProperties _props;
        private readonly StreamingContextData _data;

        public CcmStreamContext(IOdinStream stream, IOdinDataRow stack, IOdinDataRow envelope, IOdinDataRow job, string metadata, StreamingProperties props, StreamingContextData data)
            : base(stream, stack, envelope, job)
        {
            if (!string.IsNullOrWhiteSpace(metadata)) {
                _organisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string,string>>(metadata, DbBom.JsonSerializerSettings);
            }
            _props = props;
            _data = data;
        }

        public string GetOrganisationalMetadata(string key)
        {
            string result;

            // The key must be present in the parsed JSON object; there is no default value.
            if (_organisationalMetadata != null && _organisationalMetadata.TryGetValue(key, out result)) {
                return result;
            }

            throw new IxleRenException("Stack does not have organisational metadata with key '" + key + "'.");
        }

        public bool HasSender { get { return _props != null && _props.Sender != null; } }

        public string GetSenderData(string key)
        {
            string result;

            // A null props, a missing sender and an absent field key all produce the same
            // exception.
            if (_props == null || _props.Sender == null || !_props.Sender.Fields.TryGetValue(key, out result)) {
                throw new IxleRenException("Streaming job does not have a sender with field '" + key + "'.");
            }

            return result;
        }

        public string PrinterName
        {
            get
            {
                if (_props != null && _props.PrinterName != null) {
                    return _props.PrinterName;
                }

                throw new IxleRenException("Streaming job does not have a printer name.");
            }
        }

        public bool HasRecipient { get { return _props != null && _props.Recipient != null; } }

        public string RecipientType
        {
            get
            {
                // The check is on Recipient, and then RecipientType is returned as stored.
                if (_props != null && _props.Recipient != null) {
                    return _props.RecipientType;
                }

                throw new IxleRenException("Streaming job does not have a recipient.");
            }
        }

        public string GetRecipientData(string key)
        {
            string result;

            if (_props == null || _props.Recipient == null || !_props.Recipient.Fields.TryGetValue(key, out result)) {
                throw new IxleRenException("Streaming job does not have a recipient with field '" + key + "'.");
            }

            return result;
        }

        /// <summary>
        /// Works only for a level the StreamingContextData currently has entered; any other level
        /// throws.
        /// </summary>
        public void SetScriptData(int level, string key, string value)
        {
            _data.SetValue(level, key, value);
        }

        public string GetScriptData(int level, string key)
        {
            return _data.GetValue(level, key);
        }

    }
}
