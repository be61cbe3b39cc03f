/*
 * Holds the fields shared by registered correspondences and converts them between three forms: XML
 * from a request (Initialize), a database record whose collections are stored as JSON strings
 * (CreateDatabaseObject and FillFromDatabaseObject), and XML output (ToXml). Recipients,
 * organisational metadata and preferred channels live in private fields that are mirrored into the
 * matching properties. Both constructors set field and property together, so Initialize can fill
 * the collections in place. FromDatabaseObject picks the composed or uncomposed subclass from the
 * record. AddDebugImportPack copies a document pack file into the storage location derived from
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Newtonsoft.Json;
using IxleRen.Common.Types;
using IxleRen.Common.Types.CcmDbAccess;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// Base class containing attributes shared by registered composed and uncomposed correspondences.
    /// </summary>
    public abstract class RegisteredCorrespondence : Correspondence
    {
        /// <summary>
        /// Copy constructor for registered correspondences.
        /// </summary>
        /// 
        /// <param name="correspondence">Correspondence to copy</param>
        protected RegisteredCorrespondence(RegisteredCorrespondence correspondence)
        {
            // Scalar values are copied across one by one; Sender is assigned the same Contact
            // instance as the source.
            Id = correspondence.Id;
            Reference = correspondence.Reference;
            RequestId = correspondence.RequestId;
            Brand = correspondence.Brand;
            CorrespondenceType = correspondence.CorrespondenceType;
            Sender = correspondence.Sender;
            BundlingAllowed = correspondence.BundlingAllowed;

            // Although lists and Dictionaries are mutable there are no situations where the code
            // will be adding or removing items to recipients, organisationalmetadata or preferred
            // channels. So we can "simplify" and just do a shallow copy of the references
            // to all of these lists.
            _preferredChannels = correspondence._preferredChannels;
            // Each property is given the same instance as its field, so an in-place change made
            // through one is visible through the other.
            PreferredChannels = _preferredChannels;
            _recipients = correspondence._recipients;
            Recipients = _recipients;
            _organisationalMetadata = correspondence._organisationalMetadata;
            OrganisationalMetadata = _organisationalMetadata;
        }
        
        /// <summary>
        /// Create an empty RegisteredCorrespondence.
        /// </summary>
        protected RegisteredCorrespondence()
        {
            // These collections must exist before Initialize runs, because it adds to them in
            // place, and FillFromDatabaseObject throws InvalidOperationException if any of them is
            // null.
            _preferredChannels = new List<Channel>();
            PreferredChannels = _preferredChannels;
            _recipients = new Dictionary<string, Contact>();
            Recipients = _recipients;
            _organisationalMetadata = new Dictionary<string, string>();
            OrganisationalMetadata = _organisationalMetadata;
        }

        /// <summary>
        /// Initialize this correspondence from XML.
        /// </summary>
        /// <param name="element">XML element containing correspondence definition</param>
        /// <param name="requestId">ID of parent request</param>
        /// <param name="context">CcmContext used to find correspondence type and channels</param>
        /// <param name="type">Request type; organisational metadata is not validated for instructions</param>
        protected virtual void Initialize(XElement element, long requestId, CcmContext context, RequestType type)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            // In debug mode the ID comes from the context's debug counter instead of the database
            // generator, so no database call is made here.
            Id = (!context.Debug) ? context.Database.GenerateRegisteredCorrespondenceId() : context.DebugCorrespondenceNextId;
            Reference = element.RequiredAttribute(XName.Get("Reference")).Value;
            RequestId = requestId;
            Brand = element.OptionalAttributeValue(XName.Get("Brand"), null);
            // The DocumentPackTemplate child is required, and the correspondence type is looked up
            // in the cached types by that template.
            DocumentPackTemplate documentPackTemplate = DocumentPackTemplate.Create(element.RequiredElement(CcmNamespaces.Ccm + "DocumentPackTemplate"));
            CorrespondenceType = context.Config.Cache.CorrespondenceType.MustGetByDocumentPackTemplate(documentPackTemplate);

            // Element returns null when there is no Sender child, so Sender is optional and may
            // end up null; the validation below checks for that.
            Sender = Contact.Create(element.Element(CcmNamespaces.Ccm + "Sender"));
            // Recipients are keyed by their required Type attribute.
            _recipients.XmlFill(element.RequiredElement(CcmNamespaces.Ccm + "Recipients").Elements(CcmNamespaces.Ccm + "Recipient", 1), Contact.Create, (el, ct) => el.RequiredAttribute(XName.Get("Type")).Value);

            // Validate correspondence-specific fields contained in Sender and Recipients
            if (Sender != null)
                Sender.ValidateAndAddMissingFields("Sender", context.Config.Settings.Contact);
            // Each recipient is validated under its Type key, and missing contact fields are added
            // from the configured contact settings.
            foreach (var recipient in _recipients)
                recipient.Value.ValidateAndAddMissingFields(recipient.Key, context.Config.Settings.Contact);

            XElement communicationProfile = element.Element(CcmNamespaces.Ccm + "CommunicationProfile");
            if (communicationProfile != null)
            {
                // BundlingAllowed stays unset when the attribute is absent; XmlConvert.ToBoolean
                // accepts "true", "false", "1" and "0" and throws on anything else.
                XAttribute bundlingAllowed = communicationProfile.Attribute(XName.Get("BundlingAllowed"));
                if (bundlingAllowed != null)
                    BundlingAllowed = bundlingAllowed.Value(XmlConvert.ToBoolean);

                XElement channels = communicationProfile.Element(CcmNamespaces.Ccm + "Channels");
                if (channels != null)
                {
                    // The Preferred channel is added first, then each Fallback in document order,
                    // so index 0 is always the preferred channel; ToXml relies on this order when
                    // it writes the channels back.
                    _preferredChannels.Add(channels.RequiredElement(CcmNamespaces.Ccm + "Preferred").Value(context.Config.Cache.Channel.MustGetById));
                    _preferredChannels.XmlFill(channels.Elements(CcmNamespaces.Ccm + "Fallback"), (el, ix) => context.Config.Cache.Channel.MustGetById(el.Value));
                }
            }

            // Every child element of OrganisationalMetadata becomes one entry keyed by its local
            // name, so the namespace is dropped. Only text values are allowed, and an element with
            // sub-elements is rejected.
            _organisationalMetadata.XmlFill(element.RequiredElement(CcmNamespaces.Ccm + "OrganisationalMetadata").Elements(), el =>
                {
                    if (el.HasElements)
                        throw new XmlProcessException(el, "An OrganisationalMetadata element may not have sub-elements");

                    return el.Value;
                }
                , (el, ct) => el.Name.LocalName);

            // For instructions the metadata is kept exactly as given, with no validation and no
            // defaults added.
            if(type != RequestType.Instruction)
                context.Config.Settings.OrganisationalMetadata.ValidateAndSetDefaults(_organisationalMetadata);
        }

        /// <summary>
        /// Create a database object for this correspondence.
        /// </summary>
        /// <returns>A <see cref="DbRegisteredCorrespondance"/> instance</returns>
        public virtual DbRegisteredCorrespondance CreateDatabaseObject()
        {
            // The template supplies Project and Documentpacktemplate below, so serialization
            // cannot proceed without it.
            if (CorrespondenceType == null || CorrespondenceType.DocumentPackTemplate == null)
                throw new InvalidOperationException("No CorrespondenceType with DocumentPackTemplate set");
            if (PreferredChannels == null)
                throw new InvalidOperationException("No PreferredChannels set");

            // The collections are stored as JSON strings, and channels are stored as their
            // ObjectIds with null entries dropped. A new record starts with status Empty and only
            // CreateAt set, in UTC.
            var record = new DbRegisteredCorrespondance
            {
                Id = Id,
                RequestId = RequestId,
                Reference = Reference,
                Project = CorrespondenceType.DocumentPackTemplate.Project,
                Documentpacktemplate = CorrespondenceType.DocumentPackTemplate.Name,
                Sender = (Sender == null) ? null : JsonConvert.SerializeObject(Sender, DbBom.JsonSerializerSettings),
                Recipients = JsonConvert.SerializeObject(Recipients, DbBom.JsonSerializerSettings),
                Organisationalmetadata = JsonConvert.SerializeObject(OrganisationalMetadata, DbBom.JsonSerializerSettings),
                Brand = Brand,
                Preferredchanneltypes = JsonConvert.SerializeObject(PreferredChannels.Where(c => c != null).Select(c => c.ObjectId), DbBom.JsonSerializerSettings),
                ItemStatus = ItemStatus.Empty,
                CreateAt = DateTime.UtcNow,
                StartAt = null,
                FinishAt = null,
                ErrorAt = null,
                ErrorMessage = null
            };
            // When BundlingAllowed is unset, the record's own default value for that field is
            // kept.
            if (BundlingAllowed.HasValue)
                record.BundlingAllowed = BundlingAllowed.Value;

            return record;
        }

        /// <summary>
        /// Initialize this correspondence from a database record.
        /// </summary>
        /// 
        /// <param name="record">Database record</param>
        /// <param name="config">Configuration</param>
        protected void FillFromDatabaseObject(DbRegisteredCorrespondance record, CcmConfiguration config)
        {
            // Both the correspondence type and the channel caches are needed below to rebuild
            // references from stored names and IDs.
            if (record == null)
                throw new ArgumentNullException("record");
            if (config == null || config.Cache == null || config.Cache.CorrespondenceType == null || config.Cache.Channel == null)
                throw new ArgumentNullException("config");
            if (_recipients == null || _organisationalMetadata == null || _preferredChannels == null)
                throw new InvalidOperationException(string.Format("New RegisteredCorrespondence for correspondence with ID {0} has uninitialized fields", record.Id));

            Id = record.Id;
            RequestId = record.RequestId;
            Reference = record.Reference;
            // The correspondence type is rebuilt from the stored project and template name,
            // matching what CreateDatabaseObject wrote.
            CorrespondenceType = config.Cache.CorrespondenceType.MustGetByDocumentPackTemplate(new DocumentPackTemplate(record.Project, record.Documentpacktemplate));
            Sender = (record.Sender == null) ? null : JsonConvert.DeserializeObject<Contact>(record.Sender, DbBom.JsonSerializerSettings);
            // Deserializing replaces the collections the constructor created; a stored JSON "null"
            // yields null here, which is caught by the checks at the end.
            Recipients = _recipients = JsonConvert.DeserializeObject<Dictionary<string, Contact>>(record.Recipients, DbBom.JsonSerializerSettings);
            OrganisationalMetadata = _organisationalMetadata = JsonConvert.DeserializeObject<Dictionary<string, string>>(record.Organisationalmetadata, DbBom.JsonSerializerSettings);
            Brand = record.Brand;
            if (record.BundlingAllowed.HasValue)
                BundlingAllowed = record.BundlingAllowed.Value;
            // A null list means the stored value was JSON "null", so this throws instead of
            // leaving the channels empty.
            List<string> preferredChannelTypes = JsonConvert.DeserializeObject<List<string>>(record.Preferredchanneltypes, DbBom.JsonSerializerSettings);
            if (preferredChannelTypes == null)
                throw new JsonException(String.Format("Failed to deserialize Preferred Channels for correspondence with ID {0}", record.Id));

            // Each stored ObjectId is resolved back through the channel cache, keeping the stored
            // order, so the preferred channel is again at index 0.
            PreferredChannels = _preferredChannels = preferredChannelTypes.Select(id => config.Cache.Channel.MustGetById(id)).ToList();

            // These checks run after assignment, so when one throws, the object has already been
            // partly filled from the record.
            if (Reference == null)
                throw new CcmException("Database record for correspondence with ID {0} has no Reference", record.Id);
            // Sender may be null
            if (_recipients == null)
                throw new CcmException("Database record for correspondence with ID {0} has no Recipients", record.Id);
            // An empty metadata object deserializes to an empty dictionary and passes; only a
            // stored "null" fails here.
            if (_organisationalMetadata == null)
                throw new CcmException("Database record for correspondence with ID {0} has no OrganisationalMetadata", record.Id);
        }
        /// <summary>
        /// Create a new registered correspondence from a database record.
        /// </summary>
        /// <param name="record">Database record</param>
        /// <param name="config">Configuration</param>
        /// <returns>A <see cref="RegisteredCorrespondence"/> instance</returns>
        public static RegisteredCorrespondence FromDatabaseObject(DbRegisteredCorrespondance record, CcmConfiguration config)
        {
            // The Importeddocumentpack flag picks the subclass: true builds a composed
            // correspondence, false an uncomposed one.
            return record.Importeddocumentpack
                ? (RegisteredCorrespondence)RegisteredComposedCorrespondence.CreateFromDatabaseObject(record, config)
                : RegisteredUncomposedCorrespondence.CreateFromDatabaseObject(record, config);
        }
        /// <summary>
        /// Serialize this correspondence to XML.
        /// </summary>
        /// <param name="context">CcmContext containing namespaces</param>
        /// <returns>An XML element</returns>
        public virtual XElement ToXml(CcmContext context)
        {
            // LINQ to XML ignores null content, so the optional Brand, Sender, BundlingAllowed and
            // Channels parts are simply left out when unset. Metadata entries are written in the
            // Data namespace, and BundlingAllowed is written as lower-case "true" or "false".
            return new XElement(CcmNamespaces.Ccm + "RegisteredCorrespondence",
                new XAttribute(XName.Get("Id"), Id),
                new XAttribute(XName.Get("RequestId"), RequestId),
                new XAttribute(XName.Get("Reference"), Reference),
                (Brand != null) ? new XAttribute(XName.Get("Brand"), Brand) : null,
                (Sender != null) ? new XElement(CcmNamespaces.Ccm + "Sender", Sender.ToXml()) : null,
                new XElement(CcmNamespaces.Ccm + "Recipients", _recipients.Select(kvp => new XElement(CcmNamespaces.Ccm + "Recipient", new XAttribute(XName.Get("Type"), kvp.Key), kvp.Value.ToXml()))),
                new XElement(CcmNamespaces.Ccm + "OrganisationalMetadata", _organisationalMetadata.Select(kvp => new XElement(CcmNamespaces.Data + kvp.Key, kvp.Value))),
                new XElement(CcmNamespaces.Ccm + "CommunicationProfile",
                    BundlingAllowed.HasValue ? new XAttribute(XName.Get("BundlingAllowed"), BundlingAllowed.Value ? "true" : "false") : null,
                    (_preferredChannels.Count > 0) ? new XElement(CcmNamespaces.Ccm + "Channels",
                        new XElement(CcmNamespaces.Ccm + "Preferred", _preferredChannels[0].ObjectId),
                        _preferredChannels.Skip(1).Select(channel => new XElement(CcmNamespaces.Ccm + "Fallback", channel.ObjectId))) : null),
                CorrespondenceType.DocumentPackTemplate.ToXml());
        }

        /// <summary>
        /// Add the indicated document pack to the local storage for this
        /// correspondence (For debug purposes).
        /// </summary>
        /// 
        /// <param name="importPackFile">The document pack to import.</param>
        /// <param name="context">the current context.</param>
        /// 
        /// <returns>The absolute path to the created document pack.</returns>
        public string AddDebugImportPack(string importPackFile, CcmContext context)
        {
    
            // Calculate the path to where the document pack will be stored
            var documentPackPath = System.IO.Path.Combine(context.Config.Settings.StorageFolder,
                StorageLocation.DocumentPackZip(Id));

            // Ensure that a path exists
            var uniqueFolderPath = System.IO.Path.GetDirectoryName(documentPackPath);
            // GetDirectoryName returns null for a root path, so the folder is created only when
            // there is a parent directory and it does not exist yet.
            if (uniqueFolderPath != null && !System.IO.Directory.Exists(uniqueFolderPath))
            {
                // File.Copy below does not overwrite, so a second import for the same Id throws
                // IOException because the pack already exists.
                System.IO.Directory.CreateDirectory(uniqueFolderPath);
            }

            // Save the file
            System.IO.File.Copy(importPackFile, documentPackPath);

            // Return the path to the created document pack
            return documentPackPath;
        }

        /// <summary>
        /// Recipient information.
        /// </summary>
        private Dictionary<string, Contact> _recipients;
        /// <summary>
        /// Organisational metadata.
        /// </summary>
        private Dictionary<string, string> _organisationalMetadata;
        /// <summary>
        /// Preferred delivery channels in order of preference.
        /// </summary>
        private List<Channel> _preferredChannels;
    }
}
