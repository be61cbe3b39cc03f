/*
 * Loads one stacked envelope from a database row joined with its job and contact data, and decodes
 * the metadata, sender and recipient from their JSON columns. Stack uses it for grouping and
 * sorting. For sorting, the envelope is rendered on demand as a ccm:Envelope XML element, that
 * element is cached as an XPath navigator, and each sorting criterion's XPath is evaluated against
 * it.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using Newtonsoft.Json;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using CcmDbBom = IxleRen.Common.Types.CcmDbAccess.DbBom;
using System.Data;

namespace IxleRen.CCM
{
	public class StackingEnvelope
	{
		/// <summary>
		/// Lazily built cache for the Xml property; it stays valid because every property it
		/// reflects is set only in the constructor.
		/// </summary>
		private XPathNavigator _xml;

		public long Id { get; private set; }
		public int JobCount { get; private set; }
		public int PageCount { get; private set; }
		public int PaperCount { get; private set; }
		public decimal Weight { get; private set; }
		public string PostageName { get; private set; }
		public Channel Channel { get; private set; }
		public string PrinterOId { get; private set; }
		public string PrinterName { get; private set; }
		public Contact Sender { get; private set; }
		public Contact Recipient { get; private set; }
		public string RecipientType { get; private set; }
		public IReadOnlyDictionary<string, string> OrganisationalMetadata { get; private set; }
		public IReadOnlyList<string> SortingValues { get; private set; }

		public StackingEnvelope(IDataRecord reader, CcmContext context)
		{
			Id = CcmDbBom.GetMandatoryValueFromReader<long>(reader, "ODE_ID", reader.GetInt64);
			Weight = CcmDbBom.GetMandatoryValueFromReader<decimal>(reader, "ODE_WEIGHT", reader.GetDecimal);
			PaperCount = CcmDbBom.GetMandatoryValueFromReader<int>(reader, "ODE_PAPER_COUNT", reader.GetInt32);
			PageCount = CcmDbBom.GetMandatoryValueFromReader<int>(reader, "ODE_PAGE_COUNT", reader.GetInt32);
			JobCount = CcmDbBom.GetMandatoryValueFromReader<int>(reader, "ODE_JOB_COUNT", reader.GetInt32);
			PostageName = CcmDbBom.GetMandatoryValueFromReader<string>(reader, "ODE_POSTAGE", reader.GetString);
			// MustGetById resolves the channel from the configuration cache by its object id, so
			// an unknown id is not silently ignored.
			Channel = context.Config.Cache.Channel.MustGetById(CcmDbBom.GetMandatoryValueFromReader<string>(reader, "ODJ_CHANNEL_OID", reader.GetString));
			PrinterOId = CcmDbBom.GetMandatoryValueFromReader<string>(reader, "ODJ_PRINTER_OID", reader.GetString);
			PrinterName = CcmDbBom.GetMandatoryValueFromReader<string>(reader, "ODJ_PRINTER_NAME", reader.GetString);

			var omJson = CcmDbBom.GetOptionalClassValueFromReader<string>(reader, "ODE_ORGANISATIONAL_METADATA", reader.GetString);
			// A NULL metadata column becomes an empty dictionary, so ToXml and the metadata
			// intersection never see null.
			OrganisationalMetadata = omJson == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(omJson, CcmDbBom.JsonSerializerSettings);

			var senderJson = CcmDbBom.GetOptionalClassValueFromReader<string>(reader, "PC_SENDER", reader.GetString);
			// The sender column is optional and may leave Sender null; the recipient below is
			// mandatory.
			Sender = senderJson == null ? null : JsonConvert.DeserializeObject<Contact>(senderJson, CcmDbBom.JsonSerializerSettings);
			var recipientJson = CcmDbBom.GetMandatoryValueFromReader<string>(reader, "PC_RECIPIENT", reader.GetString);
			Recipient = JsonConvert.DeserializeObject<Contact>(recipientJson, CcmDbBom.JsonSerializerSettings);
			RecipientType = CcmDbBom.GetMandatoryValueFromReader<string>(reader, "PC_RECIPIENT_TYPE", reader.GetString);
		}

		private XElement ToXml()
		{
			var envelope = new XElement(CcmNamespaces.Ccm + "Envelope");
			envelope.Add(new XAttribute("RecipientType", RecipientType));
			// Channel and printer go in as attributes, so criteria can select them with XPath such
			// as @Channel.
			envelope.Add(new XAttribute("Channel", Channel.DefaultName));
			envelope.Add(new XAttribute("Printer", PrinterName));
			if (Sender != null)
			{
				envelope.Add(new XElement(CcmNamespaces.Ccm + "Sender", Sender.ToXml()));
			}
			envelope.Add(new XElement(CcmNamespaces.Ccm + "Recipient", Recipient.ToXml()));

			var orgMeta = new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata");
			foreach (var kvp in OrganisationalMetadata)
			{
				// Each metadata key becomes an element name in the data namespace, so a key that
				// is not a valid XML name makes this throw.
				orgMeta.Add(new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value));
			}

			envelope.Add(orgMeta);

			return envelope;
		}

		public XPathNavigator Xml
		{
			get
			{
				if (_xml == null)
				{
					// The shared name table is used so that XPath expressions compiled against
					// CcmNamespaces.XPathResolver resolve the same prefixed names.
					_xml = ToXml().CreateNavigator(CcmNamespaces.XPathResolver.NameTable);
				}

				return _xml;
			}
		}

		public void ComputeSortingValues(IEnumerable<SortingCriterion> sortingCriteria)
		{
			// Yields one string per criterion, in criterion order. For example, two criteria give
			// a two-item list that CompareSortingValues compares position by position.
			SortingValues = sortingCriteria.Select(criterion => criterion.XPath.EvaluateToString(Xml)).ToList();
		}
	}
}
