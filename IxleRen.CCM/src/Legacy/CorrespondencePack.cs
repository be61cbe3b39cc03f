/*
 * Parses one correspondence-pack XML element into a read-only model and turns it into the header
 * and custom attributes of an Odin process. The CorrespondencePack constructor reads the pack's
 * attributes and builds several parts: a LegacyContact for the recipient and the optional sender,
 * one OutputTarget per output target element, the upper-cased organisational metadata, the
 * DataBackbone and the optional document names. It throws CcmException when the DataBackbone has
 * no child elements, and OutputTarget throws when an email target lacks a device.
 * CreateOdinProcess copies pack fields into a LegacyOdinProcessInfo. CreateOdinCustoms yields
 * name/value pairs, and its predefined names must not collide with metadata keys. All properties
 * have private setters, so values are fixed once a constructor returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace IxleRen.CCM.Legacy
{
	/// <summary>
	/// Holds the contact fields of one Sender or Recipient element, each read from a same-named
	/// child in the Ccm namespace; the object is filled only by its constructor.
	/// </summary>
	class LegacyContact
	{
		public string Name { get; private set; }
		public string Street { get; private set; }
		public string City { get; private set; }
		public string Zip { get; private set; }
		public string Country { get; private set; }
		public string Address1 { get; private set; }
		public string Address2 { get; private set; }
		public string Address3 { get; private set; }
		public string Address4 { get; private set; }
		public string Email { get; private set; }
		public string Phone { get; private set; }
		public string Fax { get; private set; }

		public LegacyContact(XElement contactElement)
		{
			// Name passes false as the last argument while every other field passes true;
			// CreateOdinCustoms skips empty address fields but emits Name unconditionally.
			Name = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Name", false);
			Street = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Street", true);
			City = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "City", true);
			Zip = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Zip", true);
			Country = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Country", true);
			Address1 = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Address1", true);
			Address2 = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Address2", true);
			Address3 = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Address3", true);
			Address4 = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Address4", true);
			Email = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Email", true);
			Phone = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Phone", true);
			Fax = XmlUtil.GetSubElementValue(contactElement, CcmNamespaces.Ccm, "Fax", true);
		}
	}

	/// <summary>
	/// Describes a document that should be distributed.
	/// </summary>
	class CorrespondencePack
	{
		/// <summary>
		/// Written as the SystemOId of every process built by CreateOdinProcess.
		/// </summary>
		const string OdinSystemName = "CCM Core Environment";

		public string Brand { get; private set; }

		/// <summary>
		/// Data that should be passed in the 'DataBackbone' to CCM, along with the document pack name.
		/// </summary>
		public XElement DataBackbone { get; private set; }

		/// <summary>
		/// The CCM Core document pack to be composed with the data.
		/// </summary>
		public string DocumentPack { get; private set; }

		/// <summary>
		/// The names of the optional documents that should be included in the composed document pack.
		/// </summary>
		public HashSet<string> OptionalDocuments { get; private set; }

		/// <summary>
		/// Keys are element local names upper-cased, which is what lets Custom compare them against
		/// the upper-case predefined names; values are copied unchanged into the customs.
		/// </summary>
		public Dictionary<string, string> OrganisationalMetadata { get; private set; }
		public IList<OutputTarget> OutputTargets { get; private set; }

		/// <summary>
		/// Name of the CCM project that holds the <c>DocumentPack</c> to be composed.
		/// </summary>
		public string ProjectName { get; private set; }

		public string Reference { get; private set; }

		public LegacyContact Recipient { get; private set; }
		public LegacyContact Sender { get; private set; }

		// Type to be passed to Odin
		public string Type { get; private set; }

		/// <summary>
		/// Reads the pack in a fixed order and stops at the first exception. The Recipient,
		/// OutputTargets, OrganisationalMetadata and DataBackbone children are fetched without the
		/// extra true argument used for Sender and OptionalDocuments, and their results are used
		/// without a null check.
		/// </summary>
		public CorrespondencePack(XElement packElement)
		{
			Reference = XmlUtil.GetAttribute(packElement, "Reference");
			ProjectName = XmlUtil.GetAttribute(packElement, "ProjectName");
			DocumentPack = XmlUtil.GetAttribute(packElement, "DocumentPack");
			var brand = XmlUtil.GetAttribute(packElement, "Brand", string.Empty);
			// An empty or absent Brand attribute becomes null, so later code only has to test for
			// null; OutputTarget.Device is normalised the same way.
			Brand = string.IsNullOrEmpty(brand) ? null : brand;
			Type = XmlUtil.GetAttribute(packElement, "Type");

			// Sender is optional, as the request template has a sender, to support FromMappableTo
			var senderElement = XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "Sender", true);
			Sender = senderElement == null ? null : new LegacyContact(senderElement);

			var recipientElement = XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "Recipient");
			Recipient = new LegacyContact(recipientElement);

			var outputTargetElements = XmlUtil.GetSubElements(XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "OutputTargets"), CcmNamespaces.Ccm, "OutputTarget", 1);
			// ToList makes each OutputTarget parse, and possibly throw, here rather than on first
			// enumeration.
			OutputTargets = outputTargetElements.Select(ot => new OutputTarget(ot)).ToList();

			var metadataElement = XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "OrganisationalMetadata");
			OrganisationalMetadata = new Dictionary<string, string>();

			// Each direct child becomes one entry; since the key is upper-cased and assigned by
			// indexer, children named ref and REF collapse into a single key REF holding the later
			// value instead of throwing.
			foreach (var field in metadataElement.Elements())
			{
				OrganisationalMetadata[field.Name.LocalName.ToUpperInvariant()] = field.Value;
			}

			DataBackbone = XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "DataBackbone");

			// Elements() sees child elements only, so a DataBackbone holding just text or
			// attributes counts as empty; DocumentComposition passes exactly these child elements
			// to composition.
			if (!DataBackbone.Elements().Any())
			{
				throw new CcmException("<DataBackbone> must have at least one subelement.");
			}

			OptionalDocuments = new HashSet<string>();

			var optionalDocumentsElement = XmlUtil.GetSubElement(packElement, CcmNamespaces.Ccm, "OptionalDocuments", true);

			if (optionalDocumentsElement != null)
			{
				// Duplicate OptionalDocument values fold into one set entry; without an
				// OptionalDocuments element the set stays empty rather than null.
				foreach (var optionalDocumentElement in XmlUtil.GetSubElements(optionalDocumentsElement, CcmNamespaces.Ccm,
				                                                               "OptionalDocument"))
				{
					OptionalDocuments.Add(optionalDocumentElement.Value);
				}
			}
		}

		/// <summary>
		/// Fills only the process header: Documents stays null and Priority keeps the 255 set by
		/// the LegacyOdinProcessInfo constructor. CreateAt is taken in UTC at call time.
		/// </summary>
		public LegacyOdinProcessInfo CreateOdinProcess(string requestRef, string jobId)
		{
			var process = new LegacyOdinProcessInfo
				{
					Id = jobId,
					RequestRef = requestRef,
					BundleName = Reference,
					SystemOId = OdinSystemName,
					Type = Type,
					Title = DocumentPack,
					CreateAt = System.DateTime.UtcNow
				};

			return process;
		}

		/// <summary>
		/// Runs lazily as an iterator: nothing, including the clash check in Custom, happens until
		/// the caller enumerates, and each enumeration repeats every check. Output order is
		/// recipient postal fields, then either email fields or the four address lines depending on
		/// channel, then all metadata entries.
		/// </summary>
		public IEnumerable<LegacyOdinProcessDocumentCustomInfo> CreateOdinCustoms(string channel)
		{
			yield return Custom("REC_NAME", Recipient.Name);

			if (!string.IsNullOrEmpty(Recipient.Street))
			{
				yield return Custom("REC_STREET", Recipient.Street);
			}

			if (!string.IsNullOrEmpty(Recipient.City))
			{
				yield return Custom("REC_CITY", Recipient.City);
			}

			if (!string.IsNullOrEmpty(Recipient.Zip))
			{
				yield return Custom("REC_ZIP", Recipient.Zip);
			}

			if (!string.IsNullOrEmpty(Recipient.Country))
			{
				yield return Custom("REC_COUNTRY", Recipient.Country);
			}

			if (!string.IsNullOrEmpty(Recipient.Phone))
			{
				yield return Custom("REC_PHONE", Recipient.Phone);
			}

			if (!string.IsNullOrEmpty(Recipient.Fax))
			{
				yield return Custom("REC_FAX", Recipient.Fax);
			}

			// The match ignores case, so Email, EMAIL and email all select this branch; any other
			// channel takes the address-line branch.
			if (channel.Equals("Email", System.StringComparison.OrdinalIgnoreCase))
			{
				if (!string.IsNullOrEmpty(Recipient.Email))
				{
					yield return Custom("EMAIL_TO", Recipient.Email);
				}

				// EMAIL_FROM and EMAIL_REPLY_TO both take the sender's email, and both are skipped
				// when there is no Sender or its Email is empty.
				if (Sender != null && !string.IsNullOrEmpty(Sender.Email))
				{
					yield return Custom("EMAIL_FROM", Sender.Email);
				}

				if (Sender != null && !string.IsNullOrEmpty(Sender.Email))
				{
					yield return Custom("EMAIL_REPLY_TO", Sender.Email);
				}

				// The subject is the document pack name, emitted even when no recipient email was.
				yield return Custom("EMAIL_SUBJECT", DocumentPack);
			}
			else
			{
				if (!string.IsNullOrEmpty(Recipient.Address1))
				{
					yield return Custom("REC_ADDRESS1", Recipient.Address1);
				}

				if (!string.IsNullOrEmpty(Recipient.Address2))
				{
					yield return Custom("REC_ADDRESS2", Recipient.Address2);
				}

				if (!string.IsNullOrEmpty(Recipient.Address3))
				{
					yield return Custom("REC_ADDRESS3", Recipient.Address3);
				}

				if (!string.IsNullOrEmpty(Recipient.Address4))
				{
					yield return Custom("REC_ADDRESS4", Recipient.Address4);
				}
			}

			// Metadata entries bypass Custom; their keys are already unique as dictionary keys.
			foreach (var meta in OrganisationalMetadata)
			{
				yield return new LegacyOdinProcessDocumentCustomInfo(meta.Key, meta.Value);
			}
		}


		/// <summary>
		/// Guards each predefined name: a metadata child named rec_city is stored as REC_CITY, so
		/// this throws when REC_CITY is about to be produced. The lookup is case-sensitive, which
		/// works because both sides are upper case.
		/// </summary>
		LegacyOdinProcessDocumentCustomInfo Custom(string name, string value)
		{
			if (OrganisationalMetadata.Keys.Contains(name))
			{
				throw new CcmException("Field '{0}' of the OrganisationalMetadata clashes with a predefined custom attribute,", name);
			}

			return new LegacyOdinProcessDocumentCustomInfo(name, value);
		}
	}

	/// <summary>
	/// Describes one delivery channel and derives its Odin printer type once, at construction.
	/// </summary>
	class OutputTarget
	{
		public string Channel { get; private set; }
		public string Device { get; private set; }
		public bool Instant { get; private set; }
		public bool Archive { get; private set; }
		public OdinPrinterType OdinPrinterType { get; private set; }

		public OutputTarget(XElement outputTargetElement)
		{
			Channel = XmlUtil.GetAttribute(outputTargetElement, "Channel");
			var device = XmlUtil.GetAttribute(outputTargetElement, "Device", string.Empty);
			Device = string.IsNullOrEmpty(device) ? null : device;
			// Instant and Archive default to false when absent; present values go through
			// XmlConvert.ToBoolean, which accepts true, false, 1 and 0 and throws on anything
			// else.
			Instant = XmlUtil.GetAttribute(outputTargetElement, "Instant", System.Xml.XmlConvert.ToBoolean, "false");
			Archive = XmlUtil.GetAttribute(outputTargetElement, "Archive", System.Xml.XmlConvert.ToBoolean, "false");

			// Email takes precedence over Instant: Channel EMAIL with Instant true gives Email,
			// Channel Post with Instant true gives Online, and Channel Post without Instant gives
			// Outsourcing.
			if (Channel.Equals("Email", System.StringComparison.OrdinalIgnoreCase))
			{
				OdinPrinterType = OdinPrinterType.Email;
			}
			else if (Instant)
			{
				OdinPrinterType = OdinPrinterType.Online;
			}
			else
			{
				OdinPrinterType = OdinPrinterType.Outsourcing;
			}

			// An email output channel requires the (email) device to be filled in.
			if (OdinPrinterType == OdinPrinterType.Email && Device == null)
			{
				throw new CcmException("An email output channel must have a non-empty (email) device.");
			}
		}
	}
}
