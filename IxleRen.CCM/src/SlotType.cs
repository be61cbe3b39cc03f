/*
 * Reads a slot type from XML: the shared repository fields, the text of a required Form element as
 * FormObjectId, and an optional PluginConfig element. The static constructor registers ObjectID as
 * the identifying attribute of SlotType elements with XmlProcessException.
 */
using System;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class SlotType : CcmRepositoryObject
	{
		public string FormObjectId { get; private set; }
		public XElement PluginConfig { get; private set; }

		private static readonly Func<XElement, CcmConfiguration, SlotType> Creator =
			(element, config) =>
			{
				var result = new SlotType();
				result.Initialize(element, config);
				return result;
			};

		static SlotType()
		{
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "SlotType", "ObjectID");
		}

		protected SlotType()
		{
		}

		protected void Initialize(XElement element, CcmConfiguration config)
		{
			base.Initialize(element, config);
			this.FormObjectId = XmlUtilExtensions.RequiredElement(element, CcmNamespaces.Ccm + "Form").Value;
			// PluginConfig is optional. When it is absent, the property stays null and the
			// namespace step below is skipped.
			this.PluginConfig = element.Element(CcmNamespaces.Ccm + "PluginConfig");
			if (this.PluginConfig == null)
				return;
			// Only the direct children of PluginConfig are passed to ForceNamespace, each with the
			// prefix st and the SlotType namespace. Deeper descendants are not visited by this
			// loop.
			foreach (var xelement in this.PluginConfig.Elements())
				XmlUtilExtensions.ForceNamespace(xelement, "st", CcmNamespaces.SlotType);
		}

		public static SlotType Create(XElement element, CcmConfiguration config)
		{
			return XmlUtils.WrapCreation<SlotType, CcmConfiguration>(SlotType.Creator, element, config);
		}
	}
}
