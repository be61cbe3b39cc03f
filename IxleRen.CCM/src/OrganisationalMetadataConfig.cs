using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
	/// <summary>
	/// The set of organisational metadata keys that are allowed, each with an optional default
	/// value.
	/// </summary>
	public class OrganisationalMetadataConfig
	{
		public struct Key
		{
			public string Name;
			public string Default;
		}
		private readonly Dictionary<string, Key> _keys;

		public IReadOnlyDictionary<string, Key> Keys { get; private set; }

		protected OrganisationalMetadataConfig()
		{
			_keys = new Dictionary<string, Key>();
			Keys = _keys;
		}

		protected void Initialize(XElement element)
		{
			foreach (var keyElement in element.Elements(CcmNamespaces.Ccm + "Metadata"))
			{
				var keyName = keyElement.RequiredAttribute("Key").Value;
				var key = new Key{Name=keyName, Default=keyElement.OptionalAttributeValue("DefaultValue")};
				// Dictionary.Add throws on a repeated Key attribute, so duplicate keys in the
				// configuration fail while the configuration is loaded.
				_keys.Add(key.Name, key);
			}
		}

		public static OrganisationalMetadataConfig Create(XElement element)
		{
			return XmlUtils.WrapCreation(Creator, element);
		}

		private static readonly Func<XElement, OrganisationalMetadataConfig> Creator = element =>
		{
			var r = new OrganisationalMetadataConfig();
			r.Initialize(element);
			return r;
		};

		/// <summary>
		/// Validate and update the organisational metadata for the use with this configuration.
		/// If the configuration has no default value for keys that are not in the metadata, an error is produced.
		/// If the metadata has items for which this key is not valid, an error is produced.
		/// </summary>
		/// <param name="metadata">A mapping from keys to values, provided by the request.</param>
		/// <exception cref="CcmException">The metadata is invalid.</exception>
		public void ValidateAndSetDefaults(IDictionary<string, string> metadata)
		{
			foreach (var key in Keys.Values)
			{
				// Defaults are filled in before unknown keys are checked, so a missing key that
				// has a default never causes an error. Keys are compared with the dictionary's own
				// comparer.
				if (!metadata.ContainsKey(key.Name))
				{
					// A DefaultValue attribute that is absent gives null, which makes the key
					// required. An empty-string default still counts as a default.
					if (key.Default == null)
						throw new CcmException("Required key '{0}' is missing from the organisational metadata, and has no default value.", key.Name);
					metadata[key.Name] = key.Default;
				}
			}
			// The metadata passed in is changed in place. If it is empty, it ends up holding every
			// default, or the method throws for the first key that has no default.
			foreach (var key in metadata.Keys)
			{
				if (!Keys.ContainsKey(key))
					throw new CcmException("Key '{0}' is not allowed in the organisational metadata.", key);
			}
		}

		/// <summary>
		/// Validate and update the organisational metadata of correspondence (either from imports or serialised form) for the use with this configuration.
		/// If the configuration has no default value for keys that are not in the metadata, an error is produced.
		/// If the metadata has items for which this key is not valid, an error is produced.
		/// </summary>
		/// <param name="element">The element to modify.</param>
		/// <exception cref="CcmException">The metadata is invalid.</exception>
		public void ValidateAndSetDefaultsXml(XElement element)
		{
			// Keys are matched only by local name, so child elements in any namespace count.
			// Defaults that are added use the Data namespace.
			var actualKeys = new HashSet<string>(element.Elements().Select(kel => kel.Name.LocalName));
			foreach (var key in Keys.Values)
			{
				if (!actualKeys.Contains(key.Name))
				{
					if (key.Default != null)
						element.Add(new XElement(CcmNamespaces.Data + key.Name, key.Default));
					else
						throw new CcmException("Required key '{0}' is missing from the organisational metadata, and has no default value.", key.Name);
				}
			}
			// All unknown keys are collected into one message here, unlike the dictionary version,
			// which stops at the first one.
			var unknownKeys = string.Join(", ", actualKeys.Where(key => !Keys.ContainsKey(key)));
			if (!string.IsNullOrEmpty(unknownKeys))
				throw new CcmException("The following keys are not allowed in the organisational metadata: {0}", unknownKeys);
		}

		/// <summary>
		/// Check if an organisational metadata key is defined in this configuration.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <exception cref="CcmException">The key is not defined in this configuration.</exception>
		public Key MustGet(string key)
		{
			Key result;
			if (Keys.TryGetValue(key, out result))
				return result;
			throw new CcmException("Key '{0}' is not defined in the organisational metadata configuration.", key);
		}
	}
}
