/*
 * Reads a manifest slot element into a name, cover-letter and optional flags, a required default
 * document and per-channel variant documents. GetVariant returns the document for a given channel,
 * falling back to the default. Channels are resolved by name through the configuration cache while
 * parsing. Unknown channels are traced and skipped, while duplicates are rejected.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using IxleRen.Common.Utils;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class Slot
    {
        /// <summary>
        /// Backing store exposed read-only through Variants.
        /// </summary>
        private readonly Dictionary<Channel, Document> _variants;

        public string Name { get; private set; }
        public bool Optional { get; private set; }
        public bool CoverLetter { get; private set; }
        public Document DefaultDocument { get; private set; }
        public IReadOnlyDictionary<Channel, Document> Variants { get; private set; }

        public Slot()
        {
            _variants = new Dictionary<Channel, Document>();
            Variants = _variants;
        }

        protected void Initialize(XElement element, string manifestFolder, CcmContext context)
        {
            var nameAttribute = element.Attribute("name");
            if (nameAttribute == null || string.IsNullOrEmpty(nameAttribute.Value))
            {
                throw new CcmException("Slot Identifier not set");
            }

            Name = nameAttribute.Value;
            // A missing attribute means false; XmlConvert.ToBoolean accepts "true", "false", "1"
            // and "0".
            CoverLetter = element.OptionalAttributeValue("coverLetter", XmlConvert.ToBoolean, false);
            Optional = element.OptionalAttributeValue("optional", XmlConvert.ToBoolean, false);
            if (CoverLetter && Optional)
            {
                throw new XmlProcessException(element, "A Cover Letter may not be optional");
            }

            // The default document is read from the slot element itself, and variant documents
            // from its item children.
            DefaultDocument = Document.Create(element, manifestFolder);
            if (DefaultDocument == null)
            {
                throw new XmlProcessException(element, "A default document for a Slot cannot be empty");
            }

            // Only item elements in the Manifest namespace are read as variants.
            foreach (var itemElement in element.Elements(CcmNamespaces.Manifest + "item"))
            {
                // A null channel means the name did not resolve in the cache. The variant is then
                // logged and skipped rather than treated as an error.
                var channel = XmlUtilExtensions.Value<Channel>(itemElement.RequiredAttribute("channel"), context.Config.Cache.Channel.GetByName);
                if (channel == null)
                {
                    context.Logger.TraceInformation(
                        "Ignoring unknown channel variant '{0}' of slot '{1}'.",
                        itemElement.RequiredAttribute("channel").Value, Name);
                    continue;
                }

                // An explicit check gives an XmlProcessException naming the channel and slot,
                // where Dictionary.Add would throw an ArgumentException.
                if (_variants.ContainsKey(channel))
                {
                    throw new XmlProcessException(element, "Duplicate channel variant for channel {0} in slot {1}", channel.ObjectId, Name);
                }

                _variants.Add(channel, Document.Create(itemElement, manifestFolder));
            }
        }

        public static Slot Create(XElement element, string manifestFolder, CcmContext context)
        {
            return XmlUtils.WrapCreation(Creator, element, manifestFolder, context);
        }

        private static readonly Func<XElement, string, CcmContext, Slot> Creator =
            (element, manifestFolder, context) =>
            {
                Slot result = new Slot();
                result.Initialize(element, manifestFolder, context);
                return result;
            };

        /// <summary>
        /// Any channel without a variant, including one skipped during parsing, gets
        /// DefaultDocument.
        /// </summary>
        public Document GetVariant(Channel channel)
        {
            Document variant;
            return Variants.TryGetValue(channel, out variant) ? variant : DefaultDocument;
        }

        /// <summary>
        /// Skips Initialize, so the slot has no variants, CoverLetter is false and none of the
        /// parsing checks run.
        /// </summary>
        public static Slot CreateTestSlot(string name, bool isOptional)
        {
            return new Slot
            {
                Name = name,
                DefaultDocument = Document.CreateTestDocument(),
                Optional = isOptional
            };
        }
    }
}
