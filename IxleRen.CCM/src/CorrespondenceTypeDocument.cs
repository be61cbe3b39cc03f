/*
 * Reads one document slot of a correspondence type: a non-empty slot name, a slot type resolved by
 * identifier from the configuration cache, and an optional overlay resolved the same way. Create
 * runs Initialize through the static Creator via WrapCreation.
 */
using System;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class CorrespondenceTypeDocument
	{
		public string SlotName { get; private set; }
		public SlotType SlotType { get; private set; }
		public Overlay Overlay { get; private set; }

		private static readonly Func<XElement, CcmConfiguration, CorrespondenceTypeDocument> Creator =
			(element, config) =>
			{
				var result = new CorrespondenceTypeDocument();
				result.Initialize(element, config);
				return result;
			};

		protected CorrespondenceTypeDocument()
		{
		}

		protected void Initialize(XElement element, CcmConfiguration config)
		{
			SlotName = element.RequiredAttribute("SlotName").NonEmptyValue();
			// The SlotType element's text goes to the cache lookup MustGetById, so the lookup runs
			// during parsing and depends on what config.Cache holds at that moment.
			SlotType = XmlUtilExtensions.Value<SlotType>(element.RequiredElement(CcmNamespaces.Ccm + "SlotType"), config.Cache.SlotType.MustGetById);
			// Null is passed as the value for an absent Overlay element.
			Overlay = element.OptionalElementValue(CcmNamespaces.Ccm + "Overlay", config.Cache.Overlay.MustGetById, null);
		}

		public static CorrespondenceTypeDocument Create(XElement element, CcmConfiguration config)
		{
			return XmlUtils.WrapCreation<CorrespondenceTypeDocument, CcmConfiguration>(Creator, element, config);
		}
	}
}
