/*
 * Builds and maintains an XML image of one composed correspondence; rule conditions and
 * expressions are evaluated against it, and rule actions change it through typed wrappers. The
 * constructor copies brand, sender, recipients, organisational metadata and slots from the source
 * correspondence into a ccm:Correspondence element. Each wrapper (XTypedAttribute, XEmbedded,
 * XMetadata, XList, XAllowedChannels) is both a node in that tree and the holder of the typed
 * value, so reads come from the wrapper and writes update the XML at once.
 * TransformToCommunication turns the element into a ccm:Communication for one label, and
 * TransformToCorrespondence undoes that, so the object can be cycled through several
 * communications. Trace snapshots of the current tree go through one lazily created
 * TraceXmlWriter.
 */
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class CommunicationWorkObject
    {
        #region Nested types

        /// <summary>
        /// Slot element of the work object; slot conditions are evaluated against this element
        /// alone, and the typed properties read back the attributes it holds. Selected, Disposable
        /// and Archive are absent on a slot built from the source correspondence until
        /// TransformToCommunication or a setter adds them.
        /// </summary>
        private class XSlot : XElement, ICommunicationSlot
        {
            public XTypedAttribute<bool> XSelected { get; set; }
            
            public XTypedAttribute<bool> XDisposable { get; set; }

            public XTypedAttribute<bool> XArchive { get; set; }
            private XTypedAttribute<Overlay> XOverlay { get; set; }
            private XEmbedded<SlotType> XSlotType { get; set; }

            public string SlotName { get; private set; }
            public CorrespondenceType CorrespondenceType { get; private set; }
            public IReadOnlyDictionary<Channel, Document> Documents { get; set; }
            public Document DefaultDocument { get; set; }
            /// <summary>
            /// Adds the attribute on the first set and updates it in place afterwards, so the
            /// element does not carry the attribute twice; Archive and Overlay follow the same
            /// pattern.
            /// </summary>
            public bool Selected
            {
                get { return XSelected.Value; }
                set
                {
                    if (XSelected == null)
                    {
                        XSelected = new XTypedAttribute<bool>("Selected", value, XmlConvert.ToString);
                        Add(XSelected);
                    }
                    else
                    {
                        XSelected.Set(value);
                    }
                }
            }
            public bool Archive
            {
                get { return XArchive.Value; }
                set
                {
                    if (XArchive == null)
                    {
                        XArchive = new XTypedAttribute<bool>("Archive", value, XmlConvert.ToString);
                        Add(XArchive);
                    }
                    else
                    {
                        XArchive.Set(value);
                    }
                }
            }

            /// <summary>
            /// Null when the correspondence type defines no overlay for this slot; the attribute
            /// text is the overlay's default name.
            /// </summary>
            public Overlay Overlay
            {
                get { return XOverlay == null ? null : XOverlay.Value; }
                set
                {
                    if (XOverlay == null)
                    {
                        XOverlay = new XTypedAttribute<Overlay>("Overlay", value, ov => ov.DefaultName);
                        Add(XOverlay);
                    }
                    else
                    {
                        XOverlay.Set(value);
                    }

                }
            }
            public SlotType SlotType { get { return XSlotType.Embedded; } }
            public bool Disposable { get { return XDisposable.Value; } }
            /// <summary>
            /// True only for slots built by the cover-letter constructor.
            /// </summary>
            public bool ExtraCoverLetter { get; private set; }
            
            /// <summary>
            /// Evaluates against this slot element, not the whole work object XML.
            /// </summary>
            public bool Match(Condition condition)
            {
                if(condition == null)
                {
                    throw new ArgumentNullException("condition");
                }

                return condition.Evaluate(this);
            }

            /// <summary>
            /// The slot name must be a key of correspondenceType.Documents; that entry supplies the
            /// overlay and slot type.
            /// </summary>
            public XSlot(Slot slot, CorrespondenceType correspondenceType) : base(CcmNamespaces.Ccm + "Slot")
            {
                var correspondenceTypeDocument = correspondenceType.Documents[slot.Name];
                SlotName = slot.Name;
                CorrespondenceType = correspondenceType;
                Documents = slot.Variants;
                DefaultDocument = slot.DefaultDocument;
                
                Add(new XAttribute("Name", SlotName));
                // With no overlay, Add receives null, which XContainer.Add ignores, so no Overlay
                // attribute is written.
                CreateAndAddOverlay(correspondenceTypeDocument.Overlay);
                
                CreateAndAddSlotType(correspondenceTypeDocument.SlotType);
                ExtraCoverLetter = false;
            }

            /// <summary>
            /// Cover-letter slot: it starts with Selected true, Archive false and the given
            /// Disposable flag, and ExtraCoverLetter is set to true after the base constructor set
            /// it false.
            /// </summary>
            public XSlot(Slot slot, CorrespondenceType correspondenceType, bool disposable)
                : this(slot, correspondenceType)
            {  
                XSelected = new XTypedAttribute<bool>("Selected", true, XmlConvert.ToString);
                XDisposable = new XTypedAttribute<bool>("Disposable", disposable, XmlConvert.ToString);
                XArchive = new XTypedAttribute<bool>("Archive", false, XmlConvert.ToString);
                Add(XSelected, XDisposable, XArchive);
                ExtraCoverLetter = true;
            }

            private void CreateAndAddOverlay(Overlay overlay)
            {
                XOverlay = overlay == null ? null : new XTypedAttribute<Overlay>("Overlay", overlay, ol => ol.DefaultName);
                Add(XOverlay);
            }

            private void CreateAndAddSlotType(SlotType slotType)
            {
                // The SlotType child carries the type's default name and a Customs element holding
                // the elements of its plugin config, or an empty Customs when there is none.
                XSlotType = new XEmbedded<SlotType>(CcmNamespaces.Ccm + "SlotType", slotType);
                XSlotType.Add(new XAttribute("Name", slotType.DefaultName));
                XSlotType.Add(new XElement(CcmNamespaces.Ccm + "Customs",
                    slotType.PluginConfig == null ? null : slotType.PluginConfig.Elements()));
                Add(XSlotType);
            }

        }

        #endregion

        #region Properties

        public ComposedCorrespondence SourceCorrespondence { get; private set; }

        public string Label { get { return XLabel == null ? null : XLabel.Value; } }
        public string Brand { get { return XBrand == null ? null : XBrand.Value; } }

        public string RecipientType
        {
            get { return XRecipientType == null ? null : XRecipientType.Value; }
            set
            {
                if(value == null) { throw new InvalidOperationException("RecipientType of a CommunicationWorkObject may not be set to null."); }

                // Created on the first set and updated in place afterwards;
                // TransformToCorrespondence removes the attribute and resets the field to null, so
                // the next communication starts without it.
                if (XRecipientType == null)
                {
                    XRecipientType = new XAttribute("RecipientType", value);
                    Xml.Add(XRecipientType);
                }
                else
                {
                    XRecipientType.Value = value;
                }
            }
        }
        public Channel Channel
        {
            get { return XChannel == null ? null : XChannel.Value; }
            set
            {
                if(value == null) { throw new InvalidOperationException("Channel of a CommunicationWorkObject may not be set to null."); }

                if (XChannel == null)
                {
                    XChannel = new XTypedAttribute<Channel>("Channel", value, ch => ch.DefaultName);
                    Xml.Add(XChannel);
                }
                else
                {
                    XChannel.Set(value);
                }
            }
        }

        public Contact Sender { get { return XSender == null ? null : XSender.Embedded; } }
        /// <summary>
        /// Resolves the recipient whose Recipients key equals the current RecipientType; null until
        /// RecipientType is set.
        /// </summary>
        public Contact Recipient { get { return XRecipientType == null ? null : XRecipients[XRecipientType.Value].Embedded; } }

        public IEnumerable<ICommunicationSlot> Slots { get { return XSlots; } }

        /// <summary>
        /// Empty until channels are set; the element holding them appears in the XML only after
        /// InitializeAllowedChannels.
        /// </summary>
        public IEnumerable<Channel> AllowedChannels
        {
            get { return XAllowedChannels.AllowedChannels; }
        }

        public IEnumerable<ConceptCommunication> Communications
        {
            get { return XCommunications.Select(kvp => kvp.Value.Embedded); }
        }

        /// <summary>
        /// Set by InitializeAllowedChannels and cleared by TransformToCommunication, so each
        /// communication starts with it false.
        /// </summary>
        public Boolean AppliedInitializeAllowedChannelsAction { get; set; }

        public ExtraCoverLetter ExtraCoverLetter { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Root element seen by conditions, expressions and trace files; its name switches between
        /// ccm:Correspondence and ccm:Communication.
        /// </summary>
        private XElement Xml { get; set; }

        private XAttribute XLabel { get; set; }
        private XAttribute XBrand { get; set; }
        private XAttribute XRecipientType { get; set; }
        private XTypedAttribute<Channel> XChannel { get; set; }
        private XEmbedded<Contact> XSender { get; set; }
        private XDictionary<string, XEmbedded<Contact>> XRecipients { get; set; }
        private XDictionary<string, XMetadata> XOrganisationalMetadata { get; set; }
        private XList<XSlot> XSlots { get; set; }
        private XAllowedChannels XAllowedChannels { get; set; }
        private XDictionary<string, XEmbedded<ConceptCommunication>> XCommunications { get; set; }
        
        /// <summary>
        /// Set after the first failed trace write; from then on WriteTraceXml writes nothing for
        /// this object.
        /// </summary>
        private bool TraceErrorOccurred { get; set; }
        private TraceXmlWriter TraceXmlWriter { get; set; }
        
        #endregion

        #region Constructor

        public CommunicationWorkObject(ComposedCorrespondence correspondence)
        {
            SourceCorrespondence = correspondence;

            Xml = new XElement(CcmNamespaces.Ccm + "Correspondence");
            // Declares the ccm, ct, data and st prefixes on the root, so serialized XML uses these
            // prefixes instead of generated ones.
            Xml.Add(
                new XAttribute(XNamespace.Xmlns + "ccm", CcmNamespaces.Ccm.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "ct", CcmNamespaces.Contact.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "data", CcmNamespaces.Data.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "st", CcmNamespaces.SlotType.NamespaceName)
            );
            
            if (correspondence.Brand != null)
            {
                XBrand = new XAttribute("Brand", correspondence.Brand);
                Xml.Add(XBrand);
            }
            else
            {
                XBrand = null;
            }
            XLabel = null;
            XRecipientType = null;
            XChannel = null;

            if (correspondence.Sender != null)
            {
                XSender = new XEmbedded<Contact>(CcmNamespaces.Ccm + "Sender", correspondence.Sender);
                XSender.Add(correspondence.Sender.ToXml());
                Xml.Add(XSender);
            }
            else
            {
                XSender = null;
            }

            // One Recipient element per recipient, keyed by recipient type and tagged with a Type
            // attribute; Recipient looks entries up by that key.
            XRecipients = new XDictionary<string, XEmbedded<Contact>>(CcmNamespaces.Ccm + "Recipients");
            foreach (var recipient in correspondence.Recipients)
            {
                var embedded = new XEmbedded<Contact>(CcmNamespaces.Ccm + "Recipient", recipient.Value);
                embedded.Add(new XAttribute("Type", recipient.Key));
                embedded.Add(recipient.Value.ToXml());
                XRecipients.DictionaryAdd(recipient.Key, embedded);
            }
            Xml.Add(XRecipients);

            // Each value becomes an element named after its key in the data namespace and keeps
            // its original value, which TransformToCorrespondence restores.
            XOrganisationalMetadata = new XDictionary<string, XMetadata>(CcmNamespaces.Ccm + "OrganisationalMetadata");
            foreach (var metadataValue in correspondence.OrganisationalMetadata)
            {
                var metadata = new XMetadata(metadataValue.Key, metadataValue.Value);
                XOrganisationalMetadata.DictionaryAdd(metadataValue.Key, metadata);
            }
            Xml.Add(XOrganisationalMetadata);

            // Must run after SourceCorrespondence is assigned, because slot creation reads its
            // correspondence type.
            CreateAndAddXSlots(correspondence);

            XCommunications = new XDictionary<string, XEmbedded<ConceptCommunication>>(CcmNamespaces.Ccm + "Communications");
            Xml.Add(XCommunications);

            // Created here but not added to Xml; InitializeAllowedChannels attaches it.
            XAllowedChannels = new XAllowedChannels();
            AppliedInitializeAllowedChannelsAction = false;
        }

        /// <summary>
        /// Builds one slot element per composed slot in pack order and appends the Slots list to
        /// the root; used at construction and when TransformToCorrespondence rebuilds the slots.
        /// </summary>
        private void CreateAndAddXSlots(ComposedCorrespondence correspondence)
        {
            XSlots = new XList<XSlot>(CcmNamespaces.Ccm + "Slots");
            foreach (var slot in correspondence.ComposedDocumentPack.Slots)
            {
                XSlots.Add(new XSlot(slot, SourceCorrespondence.CorrespondenceType));
            }
            Xml.Add(XSlots);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new dictionary of the current values, including changes made by
        /// ModifyOrganisationalMetadata.
        /// </summary>
        public Dictionary<string, string> OrganisationalMetadata()
        {
            return XOrganisationalMetadata.ToDictionary(
                xmetadata => xmetadata.Key,
                xmetadata => xmetadata.Value.Value);
        }

        /// <summary>
        /// The writer is created on the first call, so the trace folder passed then is used for
        /// every later file. Names start with the standard parts, then the caller's parts. For
        /// example, with label Letter, rule R1 and action type SetChannel, the fifth file is
        /// 0004-Communication-Letter-After-R1-SetChannel.xml.
        /// </summary>
        public void WriteTraceXml(string traceFolder, ITraceSource traceSource, params string[] nameParts)
        {
            if (!TraceErrorOccurred)
            {
                try
                {
                    if (TraceXmlWriter == null)
                    {
                        TraceXmlWriter = new TraceXmlWriter(traceFolder);
                    }
                    TraceXmlWriter.WriteTraceXml(Xml, TraceStandardNameParts.Concat(nameParts));
                }
                catch (Exception ex)
                {
                    // The failure is logged as a warning instead of rethrown, so a trace problem
                    // does not stop rule processing.
                    TraceErrorOccurred = true;
                    traceSource.TraceEvent(TraceEventType.Warning, 0, "An error occurred whilst writing a trace XML file: {0}", ExceptionUtils.CreateErrorMessage(ex));
                }
            }
        }

        private IEnumerable<string> TraceStandardNameParts
        {
            get
            {
                // A label exists only between TransformToCommunication and
                // TransformToCorrespondence, so it tells the two states apart in file names.
                if (XLabel != null)
                {
                    return new[] { "Communication", XLabel.Value };
                }
                else
                {
                    return new[] { "Correspondence" };
                }
            }
        }

        public void TransformToCommunication(string label)
        {
            if (label == null) { throw new ArgumentNullException("label"); }

            XLabel = new XAttribute("Label", label);
            Xml.Add(XLabel);
            Xml.Name = CcmNamespaces.Ccm + "Communication";

            // Allowed channels start empty for each communication, and the flag is cleared so an
            // initialize action can run again.
            XAllowedChannels.Clear();
            AppliedInitializeAllowedChannelsAction = false;

            foreach (var xslot in XSlots)
            {
                // Every slot starts unselected, not archived and not disposable; these attributes
                // disappear again when TransformToCorrespondence rebuilds the slots.
                xslot.XSelected = new XTypedAttribute<bool>("Selected", false, XmlConvert.ToString);
                xslot.XArchive = new XTypedAttribute<bool>("Archive", false, XmlConvert.ToString);
                xslot.XDisposable = new XTypedAttribute<bool>("Disposable", false, XmlConvert.ToString);
                xslot.Add(xslot.XSelected, xslot.XArchive, xslot.XDisposable);
            }

            // Removed from the tree but kept in XCommunications, so its entries survive and
            // TransformToCorrespondence can re-attach it.
            XCommunications.Remove();
        }

        /// <summary>
        /// Restores the correspondence state after a communication. Metadata changed by
        /// ModifyOrganisationalMetadata returns to its original values. Slots are rebuilt from the
        /// source correspondence, dropping per-communication selection and overlay changes. The
        /// label, recipient type and channel attributes are removed.
        /// </summary>
        public void TransformToCorrespondence()
        {
            Xml.Name = CcmNamespaces.Ccm + "Correspondence";

            // The element is attached only after InitializeAllowedChannels, so it is removed only
            // when it is a child of the root.
            if (XAllowedChannels.Parent == Xml)
            {
                XAllowedChannels.Remove();
            }

            foreach (var metadata in XOrganisationalMetadata)
            {
                metadata.Value.Reset();
            }

            XSlots.Remove();
            CreateAndAddXSlots(SourceCorrespondence);

            if (XLabel != null)
            {
                XLabel.Remove();
            }
            XLabel = null;
            if (XRecipientType != null)
            {
                XRecipientType.Remove();
            }
            XRecipientType = null;
            if (XChannel != null)
            {
                XChannel.Remove();
            }
            XChannel = null;
            ExtraCoverLetter = null;
            // Re-attaches the Communications list at the end of the root, including any concept
            // communications added in the meantime.
            Xml.Add(XCommunications);
        }

        public bool Match(Condition condition, CcmContext context)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            // Conditions see the whole root element with every attribute and child added so far.
            return condition.Evaluate(Xml);
        }

        /// <summary>
        /// Runs lazily: nothing happens until the result is enumerated. All slot elements are
        /// detached, then each is tested and re-appended in its original order. A matching slot is
        /// yielded before it is re-appended, so the caller receives it while it is detached from
        /// Slots. Enumerating to the end restores the complete list.
        /// </summary>
        public IEnumerable<ICommunicationSlot> MatchSlots(
            Func<ICommunicationSlot, bool> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }

            var set = new List<XSlot>(XSlots);
            XSlots.RemoveNodes();
            foreach (var xslot in set)
            {
                if (predicate(xslot))
                {
                    yield return xslot;
                }
                XSlots.Add(xslot);
            }
        }

        public bool ContainsConceptCommunication(string label)
        {
            return XCommunications.ContainsKey(label);
        }

        /// <summary>
        /// The entry is keyed by label; its element records label, recipient type and channel
        /// default name, so the channel must not be null.
        /// </summary>
        public void AddConceptCommunication(ConceptCommunication conceptCommunication)
        {
            var xembedded = new XEmbedded<ConceptCommunication>(CcmNamespaces.Ccm + "Communication", conceptCommunication);
            xembedded.Add(new XAttribute("Label", conceptCommunication.Label));
            xembedded.Add(new XAttribute("RecipientType", conceptCommunication.RecipientType));
            xembedded.Add(new XAttribute("Channel", conceptCommunication.Channel.DefaultName));
            XCommunications.DictionaryAdd(conceptCommunication.Label, xembedded);
        }

        public bool RemoveConceptCommunication(string label)
        {
            return XCommunications.DictionaryRemove(label);
        }

        public void SetAllowedChannels(IEnumerable<Channel> newAllowedChannels)
        {
            XAllowedChannels.Set(newAllowedChannels);
        }

        /// <summary>
        /// SetAllowedChannels and RemoveAllowedChannels change the list without attaching the
        /// element, so conditions on the root see allowed channels only after this call.
        /// </summary>
        public void InitializeAllowedChannels(IEnumerable<Channel> initialAllowedChannels)
        {
            AppliedInitializeAllowedChannelsAction = true;
            SetAllowedChannels(initialAllowedChannels);
            Xml.Add(XAllowedChannels);
        }

        public void RemoveAllowedChannels(Predicate<Channel> match)
        {
            XAllowedChannels.RemoveAll(match);
        }

        public string EvaluateExpression(Expression expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            return expression.Evaluate(Xml);
        }

        /// <summary>
        /// Only keys taken from the source correspondence can be changed; the change marks the
        /// XMetadata as changed, so TransformToCorrespondence resets it.
        /// </summary>
        public void ModifyOrganisationalMetadata(string key, string value)
        {
            if (key == null) { throw new ArgumentNullException("key"); }

            if (!XOrganisationalMetadata.ContainsKey(key))
            {
                throw new CcmException("Internal error: communication '{0}' does not contain mandatory organisational metadata value '{1}'.", Label, key);
            }

            XOrganisationalMetadata[key].Value = value;
        }

        /// <summary>
        /// Gives callers outside this class a cover-letter slot built from the private slot type.
        /// </summary>
        public static ICommunicationSlot CreateCoverLetterSlot(Slot slot,
            CorrespondenceType correspondenceType, bool disposable)
        {
            return new XSlot(slot, correspondenceType, disposable);
        }

        #endregion
    }
}
