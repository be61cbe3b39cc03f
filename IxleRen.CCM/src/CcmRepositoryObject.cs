/*
 * Base for repository objects read from XML. It holds an identifier, a default name and
 * description, and per-language translated names and descriptions, and its lookups fall back to
 * the defaults. Subclasses build an instance with the protected constructor and then call
 * Initialize with their element, so both translation dictionaries exist before Initialize fills
 * them.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class CcmRepositoryObject
	{
		public string ObjectId { get; private set; }
		public string DefaultName { get; private set; }
		public string DefaultDescription { get; private set; }

		private readonly Dictionary<string, string> _translatedNames;
		private readonly Dictionary<string, string> _translatedDescriptions;

		protected CcmRepositoryObject()
		{
			_translatedNames = new Dictionary<string, string>();
			_translatedDescriptions = new Dictionary<string, string>();
		}

		/// <summary>
		/// Each Translation child is keyed by its Language attribute and overwrites any earlier
		/// entry for the same language, so with duplicates the last one wins. The config argument
		/// is not read here.
		/// </summary>
		protected void Initialize(XElement element, CcmConfiguration config)
		{
			ObjectId = XmlUtilExtensions.RequiredAttribute(element, "ObjectID").NonEmptyValue();
			DefaultName = XmlUtilExtensions.RequiredAttribute(element, "Name").Value;
			DefaultDescription = element.OptionalElementValue(CcmNamespaces.Ccm + "Description", null);
			foreach (XElement translatedXElement in element.Elements(CcmNamespaces.Ccm + "Translation"))
			{
				string lang = translatedXElement.RequiredAttribute("Language").Value;
				_translatedNames[lang] = translatedXElement.RequiredAttribute("Name").Value;
				string translatedDescription = translatedXElement.OptionalElementValue(CcmNamespaces.Ccm + "Description", null);
				// Blank translated descriptions are skipped, so Description returns
				// DefaultDescription for that language rather than an empty string.
				if (!string.IsNullOrEmpty(translatedDescription))
				{
					_translatedDescriptions[lang] = translatedDescription;
				}
			}
		}

		/// <summary>
		/// Only an exact key matches; for example, with no "fr" Translation, Name("fr") returns
		/// DefaultName.
		/// </summary>
		public string Name(string language)
		{
			string result;
			if (_translatedNames.TryGetValue(language, out result))
			{
				return result;
			}
			return DefaultName;
		}

		public string Description(string language)
		{
			string result;
			if (_translatedDescriptions.TryGetValue(language, out result))
			{
				return result;
			}
			return DefaultDescription;
		}
	}
}
