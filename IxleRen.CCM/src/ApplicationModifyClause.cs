using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents a modification applied to an application pack contained within an application backbone
    /// </summary>
    public abstract class ApplicationModifyClause
    {
        /// <summary>
        /// Each name must match a child element name in the Ccm namespace; Choice maps the
        /// element's single clause child onto one of these values, so adding a clause means adding
        /// a value here and a case in Create.
        /// </summary>
        private enum ModifyClauseType
        {
            SetDocumentPackTemplate,
            ModifyOrganisationalMetadata,
            ModifyDataBackbone,
            AddRecipient,
            ModifyRecipientData,
            AddSender,
            ModifySenderData,
            AddDocument
        }

        /// <summary>
        /// The type of ApplicationModifyClause. Used when tracing, and for debugging.
        /// </summary>
        public string Type { get; private set; }

        /// <summary>
        /// The type string is the name reported in traces, so each subclass passes its own class
        /// name.
        /// </summary>
        protected ApplicationModifyClause(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Called once, straight after the parameterless constructor, and fills the properties that
        /// Apply later reads; a clause is not usable until this has run.
        /// </summary>
        protected abstract void Initialize(XElement element, CcmSettings settings);

        /// <summary>
        /// Apply a modification to an application pack
        /// </summary>
        /// <param name="applicationPack">The application pack to modify</param>
        /// <param name="context">A context to use while applying the modification</param>
        public abstract void Apply(XElement applicationPack, CcmContext context);

        /// <summary>
        /// Lets every clause type share one construct-then-initialize path, so WrapCreation can
        /// wrap the failure of any of them the same way.
        /// </summary>
        private static T Creator<T>(XElement element, CcmSettings settings) where T : ApplicationModifyClause, new()
        {
            T clause = new T();
            clause.Initialize(element, settings);
            return clause;
        }

        /// <summary>
        /// Create a modification to apply to application packs
        /// </summary>
        /// <param name="element">An Xml element that represents the modification</param>
        /// <param name="settings">Settings for the current CCM</param>
        /// <returns>The modification object that has been created</returns>
        public static ApplicationModifyClause Create(XElement element, CcmSettings settings)
        {
            // A missing clause element gives null rather than an exception, so the caller decides
            // whether the clause was optional.
            if (element == null)
            {
                return null;
            }

            // Every enum value has its own case below, so a value returned by Choice always leads
            // to a return.
            switch (element.Choice<ModifyClauseType>(CcmNamespaces.Ccm))
            {
                case ModifyClauseType.SetDocumentPackTemplate:
                    return XmlUtils.WrapCreation<SetDocumentPackTemplate, CcmSettings>(Creator<SetDocumentPackTemplate>, element, settings);
                case ModifyClauseType.ModifyOrganisationalMetadata:
                    return XmlUtils.WrapCreation<ModifyOrganisationalMetadata, CcmSettings>(Creator<ModifyOrganisationalMetadata>, element, settings);
                case ModifyClauseType.ModifyDataBackbone:
                    return XmlUtils.WrapCreation<ModifyDataBackbone, CcmSettings>(Creator<ModifyDataBackbone>, element, settings);
                case ModifyClauseType.AddRecipient:
                    return XmlUtils.WrapCreation<AddRecipient, CcmSettings>(Creator<AddRecipient>, element, settings);
                case ModifyClauseType.ModifyRecipientData:
                    return XmlUtils.WrapCreation<ModifyRecipientData, CcmSettings>(Creator<ModifyRecipientData>, element, settings);
                case ModifyClauseType.AddSender:
                    return XmlUtils.WrapCreation<AddSender, CcmSettings>(Creator<AddSender>, element, settings);
                case ModifyClauseType.ModifySenderData:
                    return XmlUtils.WrapCreation<ModifySenderData, CcmSettings>(Creator<ModifySenderData>, element, settings);
                case ModifyClauseType.AddDocument:
                    return XmlUtils.WrapCreation<AddDocument, CcmSettings>(Creator<AddDocument>, element, settings);
            }

            // Reached only if a value is added to ModifyClauseType without a matching case.
            throw new InvalidOperationException("Unreachable code reached in ApplicationModifyClause.Create");
        }

        /// <summary>
        /// Sets the named contact field if the contact already has it, or appends it as a new last
        /// child if not; only the first element with that name is changed.
        /// </summary>
        private static void ModifyOrAddContactField(XElement contactElement, string field, string value)
        {
            XElement fieldElement = contactElement.Element(CcmNamespaces.Contact + field);
            if (fieldElement == null)
            {
                fieldElement = new XElement(CcmNamespaces.Contact + field, value);
                contactElement.Add(fieldElement);
            }
            else
            {
                fieldElement.Value = value;
            }
        }

        /// <summary>
        /// Describes a modification that changes the document pack template used by an application backbone
        /// </summary>
        public class SetDocumentPackTemplate : ApplicationModifyClause
        {
            /// <summary>
            /// An expression returning the name of the project the document pack template is installed against
            /// </summary>
            public Expression Project { get; private set; }

            /// <summary>
            /// An expression returning the name of the document pack template to use
            /// </summary>
            public Expression Name { get; private set; }

            /// <summary>
            /// Create a SetDocumentPackTemplate modification
            /// </summary>
            public SetDocumentPackTemplate() : base("SetDocumentPackTemplate") { }

            /// <summary>
            /// Project and Name each take the first child element of their wrapper as an
            /// expression, so an empty wrapper fails here at load time rather than at Apply.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                Project = Expression.Create(element.RequiredElement(CcmNamespaces.Ccm + "Project").RequiredFirstElement());
                Name = Expression.Create(element.RequiredElement(CcmNamespaces.Ccm + "Name").RequiredFirstElement());
            }

            /// <summary>
            /// Both expressions are evaluated against the whole application pack before the
            /// template element is inserted.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                string project = Project.Evaluate(applicationPack);
                string name = Name.Evaluate(applicationPack);

                // The template element is inserted as the first child of the pack, so it ends up
                // before a Sender that was added earlier.
                applicationPack.AddFirst(new DocumentPackTemplate(project, name).ToXml());

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Set document pack template to '{0}' from project '{1}'.", name, project);
                }
            }
        }

        /// <summary>
        /// Describes a modification that changes the value of a key in the OrganisationalMetadata element of a document backbone
        /// </summary>
        public class ModifyOrganisationalMetadata : ApplicationModifyClause
        {
            /// <summary>
            /// The key of the value to change
            /// </summary>
            public string Key { get; private set; }

            /// <summary>
            /// An expression returning the value to set the key to
            /// </summary>
            public Expression Value { get; private set; }

            /// <summary>
            /// Create a ModifyOrganisationalMetadata modification
            /// </summary>
            public ModifyOrganisationalMetadata() : base("ModifyOrganisationalMetadata") { }

            /// <summary>
            /// The key is kept as plain text and joined to the Data namespace in Apply.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                Key = element.RequiredAttribute("Key").Value;
                Value = Expression.Create(element.RequiredFirstElement());
            }

            /// <summary>
            /// The pack must already contain OrganisationalMetadata and a child with this key in
            /// the Data namespace; this clause only overwrites values and never creates a key.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                string value = Value.Evaluate(applicationPack);

                // Setting Value replaces all child content of the key element with the text.
                applicationPack.RequiredElement(CcmNamespaces.Ccm + "OrganisationalMetadata").RequiredElement(CcmNamespaces.Data + Key).Value = value;

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Set organisational metadata key '{0}' to value '{1}'.", Key, value);
                }
            }
        }

        /// <summary>
        /// Describes a modification that changes a piece of data in an application pack DataBackbone
        /// </summary>
        public class ModifyDataBackbone : ApplicationModifyClause
        {
            /// <summary>
            /// An XPath containing to the node to change expressed relative to the DataBackbone root element
            /// </summary>
            public string Location { get; private set; }

            /// <summary>
            /// An expression returning the value to set the node to
            /// </summary>
            public Expression Value { get; private set; }

            /// <summary>
            /// Create a ModifyDataBackbone modification
            /// </summary>
            public ModifyDataBackbone() : base("ModifyDataBackbone") { }

            /// <summary>
            /// Location is kept as raw XPath text and is only resolved when Apply runs against each
            /// pack.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                Location = element.RequiredAttribute("Location").Value;
                Value = Expression.Create(element.RequiredFirstElement());
            }

            /// <summary>
            /// Only the first node matched by Location is changed; any other matches are left
            /// alone.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                XElement dataBackbone = applicationPack.RequiredElement(CcmNamespaces.Ccm + "DataBackbone");

                // The XPath is evaluated with the DataBackbone element as its context node, so a
                // relative path starts there; prefixes are resolved through
                // CcmNamespaces.XPathResolver.
                XElement element = dataBackbone.XPathSelectElement(Location, CcmNamespaces.XPathResolver);
                // A path that matches nothing is an error, because a value cannot be written to a
                // node that is not there.
                if (element == null)
                {
                    throw new XmlProcessException(dataBackbone, "XPath expression '{0}' pointing into the DataBackbone did not return any node", Location);
                }

                // Additional check needed as unlike the manifest, XPath length doesn't limit how deeply nested the document can be
                if (!element.Ancestors().Contains(dataBackbone))
                {
                    // Because the ancestor test is strict, the DataBackbone element itself is also
                    // rejected as a target; only elements inside it can be set.
                    throw new XmlProcessException(dataBackbone, "XPath expression '{0}' points to a location outside of the DataBackbone", Location);
                }

                // The value is evaluated only after the target has been checked, so a bad path
                // fails before the expression runs.
                string value = Value.Evaluate(applicationPack);

                // Setting Value replaces the element's children with a single text node.
                element.Value = value;

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Set data backbone node pointed to by expression '{0}' to value '{1}'.", Location, value);
                }
            }
        }

        /// <summary>
        /// Describes a modification that adds a new recipient to a generated item
        /// </summary>
        public class AddRecipient : ApplicationModifyClause
        {
            /// <summary>
            /// The type of the new recipient
            /// </summary>
            public string RecipientType { get; private set; }

            /// <summary>
            /// Create a AddRecipient modification
            /// </summary>
            public AddRecipient() : base("AddRecipient") { }

            /// <summary>
            /// The recipient type is compared with exact, case-sensitive string equality in both
            /// AddRecipient and ModifyRecipientData.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                RecipientType = element.RequiredAttribute("Type").Value;
            }

            /// <summary>
            /// Recipient types must be unique within the pack; this is what lets
            /// ModifyRecipientData find a recipient by its type alone.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                XElement recipients = applicationPack.RequiredElement(CcmNamespaces.Ccm + "Recipients");

                // Every existing Recipient must carry a Type attribute, otherwise
                // RequiredAttribute fails while this check is being made.
                if (recipients.Elements(CcmNamespaces.Ccm + "Recipient").Any(rec => rec.RequiredAttribute("Type").Value == RecipientType))
                {
                    throw new CcmException("Attempted to add recipient with type '{0}', but that recipient already exists.", RecipientType);
                }

                // The new recipient is created with no contact fields; fields are filled in
                // afterwards by ModifyRecipientData clauses.
                recipients.Add(new XElement(CcmNamespaces.Ccm + "Recipient", new XAttribute("Type", RecipientType)));

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Added a new recipient with type '{0}'.", RecipientType);
                }
            }
        }

        /// <summary>
        /// Describes a modification that changes the contact data of a named recipient in a generated item;
        /// if the value is not present in the generated item it will be added
        /// </summary>
        public class ModifyRecipientData : ApplicationModifyClause
        {
            /// <summary>
            /// The recipient type to work on
            /// </summary>
            public string RecipientType { get; private set; }

            /// <summary>
            /// The field within the recipient to modify
            /// </summary>
            public string Field { get; private set; }

            /// <summary>
            /// An expression returning the value to set the field to
            /// </summary>
            public Expression Value { get; private set; }

            /// <summary>
            /// Create a ModifyRecipientData modification
            /// </summary>
            public ModifyRecipientData() : base("ModifyRecipientData") { }

            /// <summary>
            /// The field name is checked against the contact configuration at load time, so an
            /// unknown field stops the rule from loading instead of failing on each event.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                RecipientType = element.RequiredAttribute("Type").Value;
                Field = element.RequiredAttribute("Field").Value;
                if (!settings.Contact.Fields.ContainsKey(Field))
                {
                    throw new XmlProcessException(element, "The specified field '{0}' is not configured in the contact configuration.", Field);
                }
                Value = Expression.Create(element.RequiredFirstElement());
            }

            public override void Apply(XElement applicationPack, CcmContext context)
            {
                // Takes the first recipient whose Type matches; AddRecipient keeps types unique,
                // so at most one recipient can match.
                XElement recipient = applicationPack.RequiredElement(CcmNamespaces.Ccm + "Recipients").Elements(CcmNamespaces.Ccm + "Recipient").FirstOrDefault(rec => rec.RequiredAttribute("Type").Value.Equals(RecipientType));
                if (recipient == null)
                {
                    throw new CcmException("Attempted to set field '{0}' for recipient with type '{1}', but that recipient does not exist.", Field, RecipientType);
                }

                string value = Value.Evaluate(applicationPack);

                ModifyOrAddContactField(recipient, Field, value);

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Modified field '{0}' in recipient with type '{1}' to value '{2}'.", Field, RecipientType, value);
                }
            }
        }

        /// <summary>
        /// Describes a modification that adds a new sender to a generated item;
        /// if a sender already exists the clause will fail with an exception
        /// </summary>
        public class AddSender : ApplicationModifyClause
        {
            /// <summary>
            /// Create a AddSender modification
            /// </summary>
            public AddSender() : base("AddSender") { }

            /// <summary>
            /// AddSender has no settings, so its element is not read.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
            }

            /// <summary>
            /// A pack can have at most one Sender; ModifySenderData needs this clause, or an
            /// existing Sender, to have run first.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                XElement sender = applicationPack.Element(CcmNamespaces.Ccm + "Sender");
                if (sender != null)
                {
                    throw new CcmException("Attempted to add a sender, but a sender was already present.");
                }

                sender = new XElement(CcmNamespaces.Ccm + "Sender");

                // From the XSD, it looks like the sender must come first, before the recipients.
                applicationPack.AddFirst(sender);

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Added a sender.");
                }
            }
        }

        /// <summary>
        /// Describes a modification that changes the contact data of the sender in a generated item;
        /// if the value is not present in the sender it will be added
        /// </summary>
        public class ModifySenderData : ApplicationModifyClause
        {
            /// <summary>
            /// The field within the sender to modify
            /// </summary>
            public string Field { get; private set; }

            /// <summary>
            /// An expression returning the value to set the field to
            /// </summary>
            public Expression Value { get; private set; }

            /// <summary>
            /// Create a ModifySenderData modification
            /// </summary>
            public ModifySenderData() : base("ModifySenderData") { }

            /// <summary>
            /// As with recipients, the field must exist in the contact configuration when the rule
            /// loads.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                Field = element.RequiredAttribute("Field").Value;
                if (!settings.Contact.Fields.ContainsKey(Field))
                {
                    throw new XmlProcessException(element, "The specified field '{0}' is not configured in the contact configuration.", Field);
                }
                Value = Expression.Create(element.RequiredFirstElement());
            }

            public override void Apply(XElement applicationPack, CcmContext context)
            {
                // Only a direct child Sender of the pack is looked at.
                XElement sender = applicationPack.Element(CcmNamespaces.Ccm + "Sender");
                if (sender == null)
                {
                    throw new CcmException("Attempted to set field '{0}' for the sender, but no sender is present.", Field);
                }

                string value = Value.Evaluate(applicationPack);

                ModifyOrAddContactField(sender, Field, value);

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Set field '{0}' in the sender to value '{1}'.", Field, value);
                }
            }
        }

        /// <summary>
        /// Describes a modification that adds an optional document to a generated item
        /// </summary>
        public class AddDocument : ApplicationModifyClause
        {
            /// <summary>
            /// A condition that must evaluate to true for the optional document to be added, or null
            /// if the optional document should always be added
            /// </summary>
            public Condition When { get; private set; }

            /// <summary>
            /// The name of the document to add
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Create a AddDocument modification
            /// </summary>
            public AddDocument() : base("AddDocument") { }

            /// <summary>
            /// WhenXPath is optional; if it is absent, When stays null and the document is always
            /// added.
            /// </summary>
            protected override void Initialize(XElement element, CcmSettings settings)
            {
                Name = element.RequiredAttribute("Name").Value;
                When = element.OptionalAttributeValue("WhenXPath", v => new Condition(v), null);
            }

            /// <summary>
            /// Clauses are not checked for duplicates, so the same document name can be listed more
            /// than once if clauses repeat it.
            /// </summary>
            public override void Apply(XElement applicationPack, CcmContext context)
            {
                if (When == null || When.Evaluate(applicationPack))
                {
                    // The OptionalDocuments container is created on first use and reused by later
                    // AddDocument clauses on the same pack.
                    XElement optionalDocuments = applicationPack.Element(CcmNamespaces.Ccm + "OptionalDocuments");
                    if (optionalDocuments == null)
                    {
                        optionalDocuments = new XElement(CcmNamespaces.Ccm + "OptionalDocuments");

                        // Optional documents must be before the ImportDocuments element; if that element is not present they can just be appended
                        XElement importDocuments = applicationPack.Element(CcmNamespaces.Ccm + "ImportDocuments");
                        if (importDocuments != null)
                        {
                            // Placing the container before ImportDocuments keeps the child order
                            // that the comment above requires.
                            importDocuments.AddBeforeSelf(optionalDocuments);
                        }
                        else
                        {
                            applicationPack.Add(optionalDocuments);
                        }
                    }

                    // The document is listed by name only, as the text content of the element.
                    optionalDocuments.Add(new XElement(CcmNamespaces.Ccm + "OptionalDocument", Name));

                    if (context.LogVerbose)
                    {
                        context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Added optional document with name '{0}'.", Name);
                    }
                }
                else
                {
                    if (context.LogVerbose)
                    {
                        context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Did not add optional document with name '{0}'; condition did not match.", Name);
                    }
                }
            }
        }
    }
}
