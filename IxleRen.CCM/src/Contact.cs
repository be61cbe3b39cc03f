using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	public class Contact
	{
		/// <summary>
		/// Read-only view over _fields, so entries added by ValidateAndAddMissingFields show
		/// through it.
		/// </summary>
		public IReadOnlyDictionary<string, string> Fields { get; private set; }
		private readonly Dictionary<string, string> _fields;

		private static readonly Func<XElement, Contact> Creator =
			element =>
			{
				var result = new Contact();
				result.Initialize(element);
				return result;
			};

		protected Contact()
		{
			_fields = new Dictionary<string, string>();
			Fields = _fields;
		}

		/// <summary>
		/// Each child element becomes one field named by its local name, namespace dropped; nested
		/// elements are rejected.
		/// </summary>
		protected void Initialize(XElement element)
		{
			_fields.XmlFill(element.Elements(),
				el =>
				{
					if (el.HasElements)
						throw new XmlProcessException(el, "Contact elements may not have sub-elements");
					return el.Value;
				},
				(el, _) => el.Name.LocalName);
		}

		public static Contact Create(XElement element)
		{
			return XmlUtils.WrapCreation(Creator, element);
		}

		/// <summary>
		/// Fails on the first field the config does not allow, before any blank fields are added.
		/// </summary>
		public void ValidateAndAddMissingFields(string contactName, ContactConfig config)
		{
			// Throw an exception if there were any fields in the data that weren't in the config.
			foreach (string fieldName in _fields.Keys)
			{
				if (!config.Fields.ContainsKey(fieldName))
				{
					throw new CcmException("Field '{0}' is not allowed in the data for contact '{1}'.", fieldName, contactName);
				}
			}
			// Add any fields that are in the config but not in the data, giving each of them a blank value.
			foreach (string fieldName in config.Fields.Values.Select(f => f.Name))
			{
				if (!_fields.ContainsKey(fieldName))
				{
					_fields.Add(fieldName, string.Empty);
				}
			}
		}

		public IEnumerable<XElement> ToXml()
		{
			return Fields.Select(kvp => new XElement(CcmNamespaces.Contact + kvp.Key, kvp.Value));
		}
	}
}
