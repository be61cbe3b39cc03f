/*
 * Builds an overlay configuration object from an XML element. Create hands the private Creator to
 * XmlUtils.WrapCreation, which runs the protected constructor and then Initialize. Initialize
 * fills the inherited repository data first, then reads the storage file path and a mode, so both
 * are set once creation returns.
 */
using System;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class Overlay : CcmRepositoryObject
	{
		private static readonly Func<XElement, CcmConfiguration, Overlay> Creator = (element, config) =>
		{
			var r = new Overlay();
			r.Initialize(element, config);
			return r;
		};

		/// <summary>
		/// Gets the path to the storage file of the overlay.
		/// </summary>
		public string StorageFilePath { get; private set; }

		/// <summary>
		/// Gets the mode of the overlay.
		/// </summary>
		public CcmOverlayMode Mode { get; private set; }

		static Overlay()
		{
			// A static constructor runs once, before the type is first used, so this registration
			// is in place before any overlay element is processed.
			XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "Overlay", "ObjectID");
		}

		protected Overlay()
		{
		}

		protected void Initialize(XElement element, CcmConfiguration config)
		{
			base.Initialize(element, config);
			StorageFilePath = element.RequiredElement(CcmNamespaces.Ccm + "StorageFile").RequiredAttribute("Path").Value;
			Mode = element.RequiredElement(CcmNamespaces.Ccm + "Mode").Value(ConvertToOverlayMode);
		}

		private static CcmOverlayMode ConvertToOverlayMode(string value)
		{
			// Matching ignores case, so "abovepage" works as well; any other text, including an
			// empty value, throws CcmException.
			if (value.Equals("AbovePage", StringComparison.OrdinalIgnoreCase))
				return CcmOverlayMode.AbovePage;

			if (value.Equals("BelowPage", StringComparison.OrdinalIgnoreCase))
				return CcmOverlayMode.BelowPage;

			throw new CcmException("Overlay mode must be either 'AbovePage' or 'BelowPage'.");
		}

		public static Overlay Create(XElement element, CcmConfiguration config)
		{
			return XmlUtils.WrapCreation(Creator, element, config);
		}
	}
}
