/*
 * Holds the field names allowed for a contact, read from ccm:Field child elements. It checks
 * contact XML against them and adds any fields that are missing. The constructor is protected, so
 * Create builds instances through XmlUtils.WrapCreation and a private creator.
 */
using IxleRen.Common.Utils;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class ContactConfig
    {
        public class Field
        {
            public string Name { get; private set; }

            public Field(XElement element)
            {
                this.Name = element.RequiredAttribute("Name").Value;
            }
        }

        /// <summary>
        /// Keyed by field name. Fields exposes this same dictionary as read-only.
        /// </summary>
        private readonly Dictionary<string, Field> _fields;
        public IReadOnlyDictionary<string, Field> Fields { get; private set; }

        protected ContactConfig()
        {
            _fields = new Dictionary<string, Field>();
            Fields = _fields;
        }

        protected void Initialize(XElement element)
        {
            _fields.XmlFill(element.Elements(CcmNamespaces.Ccm + "Field"), el => new Field(el), (_, f) => f.Name);
        }

        private static readonly Func<XElement, ContactConfig> Creator = element =>
        {
            var c = new ContactConfig();
            c.Initialize(element);
            return c;
        };

        public static ContactConfig Create(XElement element)
        {
            return XmlUtils.WrapCreation(Creator, element);
        }

        public void ValidateAndAddMissingFields(string contactName, XElement contact)
        {
            // Only local names are compared, so a child's namespace is ignored here, and repeated
            // elements count once.
            var existing = new HashSet<string>(contact.Elements().Select(fel => fel.Name.LocalName));

            foreach (var field in existing)
            {
                if (!Fields.ContainsKey(field))
                {
                    throw new CcmException("Field '{0}' is not allowed in the data for contact '{1}'.", field, contactName);
                }
            }

            // Example: with fields Name and City configured, a contact holding only <Name> gets an
            // empty <ct:City> added. An unknown child such as <Fax> fails in the first loop before
            // anything is added.
            foreach (var field in Fields.Values.Select(f => f.Name))
            {
                if (!existing.Contains(field))
                {
                    contact.Add(new XElement(CcmNamespaces.Contact + field));
                }
            }
        }

        public Field MustGet(string field)
        {
            Field f;
            // Throws CcmException rather than returning null when the field is not configured.
            if (Fields.TryGetValue(field, out f))
            {
                return f;
            }

            throw new CcmException("Field '{0}' is not defined in the contact configuration.", field);
        }
    }
}
