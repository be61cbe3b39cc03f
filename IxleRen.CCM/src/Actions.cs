/*
 * Rule actions parsed once from XML configuration elements and later applied to a
 * CommunicationWorkObject. Each action class follows the same pattern: a static Create passes a
 * private Creator delegate to XmlUtils.WrapCreation, and that delegate builds the instance through
 * the protected constructor and reads its attributes in Initialize. Apply checks its arguments,
 * changes the work object and writes trace events when the context's log level allows.
 * CreateCommunication runs the configured communication rule sets on the work object. Those rule
 * sets use the slot, channel, recipient and cover letter actions defined here.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using IxleRen.Common.Utils;
using IxleRen.Odin.DataAccess;

namespace IxleRen.CCM
{
    /// <summary>
    /// Once both arguments are non-null, Apply always throws, carrying the configured Message
    /// attribute. Any rule that reaches this action therefore ends with a CcmException rather than
    /// a change to the work object.
    /// </summary>
    public class RaiseError : CommunicationStepRuleAction
    {
        public String ErrorMessage { get; private set; }

        protected void Initialize(
            XElement element)
        {
            ErrorMessage = element.RequiredAttribute( "Message" ).Value;
        }

        protected RaiseError()
            : base( "RaiseError" ) { }

        /// <summary>
        /// Outside subclasses, instances can only come from Create, because the constructor is
        /// protected. Create runs this delegate through XmlUtils.WrapCreation.
        /// </summary>
        private static readonly Func<XElement, RaiseError> Creator = element =>
        {
            var result = new RaiseError();
            result.Initialize( element );

            return result;
        };

        public static RaiseError Create(
            XElement element)
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject correspondence,
            CcmContext context,
            String traceFolder)
        {
            if (correspondence == null) { throw new ArgumentNullException( "correspondence" ); }
            if (context == null) { throw new ArgumentNullException( "context" ); }

            throw new CcmException( "A user-defined error was raised: {0}", ErrorMessage );
        }
    }

    /// <summary>
    /// Drops a previously created communication, chosen by its label, from the correspondence.
    /// </summary>
    public class RemoveCommunication : CommunicationStepRuleAction
    {
        public String Label { get; private set; }

        protected void Initialize(
            XElement element)
        {
            Label = element.RequiredAttribute( "Label" ).Value;
            // This is the same name check CreateCommunication applies to its labels, so any label
            // that can be created can also be given here.
            XmlUtils.VerifyRestrictedName( Label );
        }

        protected RemoveCommunication()
            : base( "RemoveCommunication" ) { }

        private static readonly Func<XElement, RemoveCommunication> Creator = element =>
        {
            var result = new RemoveCommunication();
            result.Initialize( element );

            return result;
        };

        public static RemoveCommunication Create(
            XElement element)
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject correspondence,
            CcmContext context,
            String traceFolder)
        {
            if (correspondence == null) { throw new ArgumentNullException( "correspondence" ); }
            if (context == null) { throw new ArgumentNullException( "context" ); }

            // RemoveConceptCommunication returns false when no communication carries the label,
            // and that case is treated as an error rather than a no-op. For example, removing
            // label "A" twice in one run throws on the second attempt.
            if (correspondence.RemoveConceptCommunication( Label ))
            {
                if (context.LogInformation)
                {
                    context.Logger.TraceEvent( TraceEventType.Information, 0,
                        "Removed communication with label '{0}'.",
                        Label );
                }
            }
            else
            {
                throw new CcmException( "Cannot remove communication with label '{0}', no such communication exists.", Label );
            }
        }
    }

    /// <summary>
    /// Turns the correspondence work object into a communication and runs the plugin's
    /// communication rule sets on it. If the result has usable slots, it stores a
    /// ConceptCommunication snapshot under Label and then returns the work object to correspondence
    /// form.
    /// </summary>
    public class CreateCommunication : CommunicationStepRuleAction
    {
        public String Label { get; private set; }

        public bool ErrorWhenEmpty { get; private set; }

        protected void Initialize(
            XElement element)
        {
            Label = element.RequiredAttribute( "Label" ).Value;
            XmlUtils.VerifyRestrictedName( Label );

            // The WhenEmpty attribute maps "RaiseError" to true and "AutoRemove" to false. When
            // the attribute is absent, the default is true. The comparison is case-sensitive, so a
            // value such as "autoremove" is rejected with an XmlProcessException.
            ErrorWhenEmpty = element.OptionalAttributeValue( "WhenEmpty", (String textValue) =>
            {
                if (textValue.Equals( "RaiseError" ))  { return true; }
                if (textValue.Equals( "AutoRemove" )) { return false; }

                throw new XmlProcessException( element, "Value for attribute 'WhenEmpty' must be either 'RaiseError' or 'AutoRemove'." );
            }, true );
        }

        protected CreateCommunication()
            : base( "CreateCommunication" ) { }

        private static readonly Func<XElement, CreateCommunication> Creator = element =>
        {
            var result = new CreateCommunication();
            result.Initialize( element );

            return result;
        };

        public static CreateCommunication Create(
            XElement element)
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject workObject,
            CcmContext context,
            String traceFolder)
        {
            if (workObject == null) { throw new ArgumentNullException( "workObject" ); }
            if (context == null) { throw new ArgumentNullException( "context" ); }

            // Every failure inside the block is rewrapped with the label, including the
            // duplicate-label and empty-communication errors thrown here. The original exception
            // is kept as the inner one.
            try
            {
                // Labels must be unique within the correspondence. The check runs before the work
                // object is transformed, so a duplicate is rejected before any communication rule
                // runs.
                if (workObject.ContainsConceptCommunication( Label ))
                {
                    throw new CcmException( "Communications must have a unique label within the correspondence. Cannot create second communication with label '{0}'.", Label );
                }

                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent( TraceEventType.Verbose, 0,
                        "Creating communication '{0}'.",
                        Label );
                }
                // The communication rule sets see the work object in its communication form. They
                // receive the same traceFolder, so they write their own Initial and Final trace
                // files.
                workObject.TransformToCommunication( Label );
                CommunicationStepRuleSet.Apply( context.Config.Plugin.CommunicationRuleSets, workObject, context, traceFolder );

                // Skip communications that do not have any slots
                if (!workObject.Slots.Any( slot => slot.Selected && slot.Documents != null ))
                {
                    // A communication counts as empty unless at least one slot is both Selected
                    // and has non-null Documents. For example, two selected slots that both have
                    // null Documents still count as empty.
                    if (ErrorWhenEmpty)
                    {
                        throw new CcmException( "Communication '{0}' does not contain any slots from the correspondence.", Label );
                    }

                    if (context.LogVerbose)
                    {
                        context.Logger.TraceEvent( TraceEventType.Verbose, 0,
                            "Auto-removed empty communication '{0}'.",
                            Label );
                    }
                    // On the auto-remove path, the work object is returned to correspondence form
                    // with nothing added, so the communication is simply dropped.
                    workObject.TransformToCorrespondence();
                    return;
                }

                // The snapshot is taken while the work object is still in communication form. The
                // log line that follows reads from this snapshot.
                var result = ConceptCommunication.Create( workObject );
                if (context.LogInformation)
                {
                    context.Logger.TraceEvent( TraceEventType.Information, 0,
                        "Created communication with label '{0}' for recipient '{1}' and channel '{2}', with {3} slots.",
                        result.Label, result.RecipientType, result.Channel.DefaultName, result.Slots.Count );
                }

                workObject.TransformToCorrespondence();
                // The snapshot is added only after the switch back to correspondence form. A later
                // CreateCommunication with the same label is then rejected by the duplicate check.
                workObject.AddConceptCommunication(result);
            }
            catch (Exception ex)
            {
                throw new CcmException( ex, "Error creating communication with label '{0}'.", Label );
            }
        }
    }

    /// <summary>
    /// Clears the Selected flag on every currently selected slot whose content satisfies the
    /// WhenXPath condition.
    /// </summary>
    public class DeselectSlots : CommunicationStepRuleAction
    {
        public Condition SlotsCondition { get; private set; }

        protected void Initialize(
            XElement element)
        {
            SlotsCondition = new Condition(element.RequiredAttribute("WhenXPath").Value);
        }

        protected DeselectSlots()
            : base( "DeselectSlots" ) { }

        private static readonly Func<XElement, DeselectSlots> Creator = element =>
        {
            var result = new DeselectSlots();
            result.Initialize(element);

            return result;
        };

        public static DeselectSlots Create(
            XElement element)
        {
            return XmlUtils.WrapCreation(Creator, element);
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Deselecting slots that satisfy '{0}'.",
                    SlotsCondition.XPath.Expression);
            }

            var deselectedSlots = communication.MatchSlots( Match );
            foreach (var slot in deselectedSlots)
            {
                slot.Selected = false;
                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                        "Deselected slot '{0}'.",
                        slot.SlotName);
                }
            }
        }
        
        /// <summary>
        /// Only selected slots are considered, so slots that are already deselected are neither
        /// changed nor logged again.
        /// </summary>
        private bool Match( ICommunicationSlot slot )
        {
            return slot.Selected && slot.Match( SlotsCondition );
        }
    }

    /// <summary>
    /// Attaches one extra cover letter to a communication. The letter is built from a single-slot
    /// document pack template that is looked up in the configuration cache while the rule is
    /// parsed.
    /// </summary>
    public class AddCoverLetter : CommunicationStepRuleAction
    {
        public CorrespondenceType CorrespondenceType { get; private set; }

        public Boolean Disposable { get; private set; }

        protected void Initialize(
            XElement element,
            CcmConfiguration config)
        {
            // The Project and Template attributes together identify the template. It is resolved
            // once here at load time, not for each communication.
            var dpTemplate = new DocumentPackTemplate(
                project: element.RequiredAttribute( "Project" ).Value,
                name: element.RequiredAttribute( "Template" ).Value );
            CorrespondenceType = config.Cache.CorrespondenceType.MustGetByDocumentPackTemplate( dpTemplate );

            if (CorrespondenceType.Documents.Count != 1)
            {
                throw new XmlProcessException( element, "Document pack templates used for cover letters must have exactly one slot." );
            }

            // Disposable is required. XmlConvert.ToBoolean accepts "true", "false", "1" and "0",
            // and throws a FormatException for any other value.
            Disposable = element.RequiredAttribute( "Disposable" ).Value<Boolean>(XmlConvert.ToBoolean );
        }

        protected AddCoverLetter()
            : base("AddCoverLetter") { }

        private static readonly Func<XElement, CcmConfiguration, AddCoverLetter> Creator = (element, config) =>
        {
            var result = new AddCoverLetter();
            result.Initialize(element, config);

            return result;
        };

        public static AddCoverLetter Create(
            XElement element,
            CcmConfiguration config)
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            // Only one cover letter is allowed per communication. A second application throws
            // instead of replacing the first letter.
            if (communication.ExtraCoverLetter != null)
            {
                throw new CcmException( "It is not allowed to apply the AddCoverLetter action more than once on the same communication ({0}).",
                    communication.Label );
            }

            communication.ExtraCoverLetter = new ExtraCoverLetter( CorrespondenceType, Disposable );

            // When Disposable is false, the prefix produces "Added non-disposable cover letter
            // ...". When it is true, the message reads "disposable".
            if (context.LogVerbose)
            {
                context.Logger.TraceEvent( TraceEventType.Verbose, 0,
                    "Added {0}disposable cover letter from document pack template '{1}' and project '{2}' to communication.",
                    Disposable ? string.Empty : "non-", CorrespondenceType.DocumentPackTemplate.Name, CorrespondenceType.DocumentPackTemplate.Project );
            }
        }
    }

    /// <summary>
    /// Sets the Archive flag on every not-yet-archived slot whose content satisfies the WhenXPath
    /// condition.
    /// </summary>
    public class ArchiveSlots : CommunicationStepRuleAction
    {
        public Condition SlotsCondition { get; private set; }

        protected void Initialize(
            XElement element)
        {
            SlotsCondition = new Condition(element.RequiredAttribute("WhenXPath").Value);
        }

        protected ArchiveSlots()
            : base( "ArchiveSlots" ) { }

        private static readonly Func<XElement, ArchiveSlots> Creator = element =>
        {
            var result = new ArchiveSlots();
            result.Initialize(element);

            return result;
        };

        public static ArchiveSlots Create( XElement element )
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Archiving slots that satisfy '{0}'.",
                    SlotsCondition.XPath.Expression);
            }

            var archivedSlots = communication.MatchSlots( Match );
            foreach (var slot in archivedSlots)
            {
                slot.Archive = true;
                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                        "Archived slot '{0}'.",
                        slot.SlotName);
                }
            }
        }

        /// <summary>
        /// Selected is not checked here, so a deselected slot that matches is archived as well.
        /// Slots that are already archived are skipped and not logged again.
        /// </summary>
        private bool Match( ICommunicationSlot slot )
        {
            return !slot.Archive && slot.Match( SlotsCondition );
        }
    }

    /// <summary>
    /// Sets the communication's channel once, from the string its expression evaluates to.
    /// </summary>
    public class SetChannel : CommunicationStepRuleAction
    {
        public Expression Expression { get; private set; }

        protected void Initialize(
            XElement element)
        {
            // Assume there is a single child element
            this.Expression = Expression.Create(element.RequiredFirstElement());
        }

        protected SetChannel()
            : base( "SetChannel" ) { }

        private static readonly Func<XElement, SetChannel> Creator = element =>
        {
            var result = new SetChannel();
            result.Initialize(element);

            return result;
        };

        public static SetChannel Create(
            XElement element)
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            if (communication.Channel != null)
            {
                throw new CcmException( "The SetChannel action may not be applied more than once on the same communication." );
            }

            // The expression is evaluated against the communication to produce a channel name.
            // That name is resolved through the configuration's channel cache at apply time,
            // unlike the lookups in SelectSlots and AddCoverLetter, which happen while parsing.
            communication.Channel = context.Config.Cache.Channel.MustGetByName(communication.EvaluateExpression(this.Expression));
            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Set channel to '{0}'.",
                    communication.Channel.DefaultName);
            }
        }
    }

    /// <summary>
    /// Sets the communication's recipient type once, from the string its expression evaluates to.
    /// </summary>
    public class SelectRecipientType : CommunicationStepRuleAction
    {
        public Expression Expression { get; private set; }

        protected void Initialize(
            XElement element)
        {
            // Assume there is a single child element
            this.Expression = Expression.Create(element.RequiredFirstElement());
        }

        protected SelectRecipientType()
            : base( "SelectRecipientType" ) { }

        private static readonly Func<XElement, SelectRecipientType> Creator = element =>
        {
            var result = new SelectRecipientType();
            result.Initialize(element);

            return result;
        };

        public static SelectRecipientType Create(
            XElement element)
        {
            return XmlUtils.WrapCreation( Creator, element );
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            if (communication.RecipientType != null)
            {
                throw new CcmException( "The SelectRecipientType action may not be applied more than once on the same communication." );
            }

            String recipientType = communication.EvaluateExpression(this.Expression);
            // The evaluated value must be a key in the source correspondence's Recipients. The
            // check comes before the assignment, so on failure RecipientType stays null.
            if (!communication.SourceCorrespondence.Recipients.ContainsKey(recipientType))
            {
                throw new CcmException( "Recipient type '{0}' was selected, but is not present in the communication.", recipientType );
            }

            communication.RecipientType = recipientType;
            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Set recipient type to '{0}'.",
                    recipientType);
            }
        }
    }

    /// <summary>
    /// Marks every unselected slot that satisfies the WhenXPath condition as selected. If the rule
    /// names an overlay, it also assigns that overlay to those slots.
    /// </summary>
    public class SelectSlots : CommunicationStepRuleAction
    {
        public Condition SlotsCondition { get; private set; }

        public Overlay Overlay { get; private set; }

        protected void Initialize(
            XElement element,
            CcmConfiguration config)
        {
            SlotsCondition = new Condition( element.RequiredAttribute( "WhenXPath" ).Value );

            // SetOverlay is optional and is resolved by name while parsing. A null default means
            // Apply leaves the slots' existing overlays unchanged.
            Overlay = element.OptionalAttributeValue( "SetOverlay", config.Cache.Overlay.MustGetByName, defaultValue: null );
        }

        protected SelectSlots()
            : base("SelectSlots") {}

        private static readonly Func<XElement, CcmConfiguration, SelectSlots> Creator = (element, config) =>
        {
            var result = new SelectSlots();
            result.Initialize(element, config);

            return result;
        };

        public static SelectSlots Create( XElement element, CcmConfiguration config )
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }

        public override void Apply(
            CommunicationWorkObject communication,
            CcmContext context,
            String traceFolder)
        {
            if (communication == null) { throw new ArgumentNullException("communication"); }
            if (context == null) { throw new ArgumentNullException("context"); }

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                    "Selecting slots that satisfy '{0}'.",
                    SlotsCondition.XPath.Expression);
            }

            var selectedSlots = communication.MatchSlots( Match );
            foreach(var slot in selectedSlots)
            {
                slot.Selected = true;
                if (Overlay != null)
                {
                    slot.Overlay = Overlay;
                }
                if (context.LogVerbose)
                {
                    var overlayMessage = (Overlay == null) ? String.Empty : String.Format( "and set overlay '{0}'", Overlay.DefaultName );
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0,
                        "Selected slot '{0}'{1}.",
                        slot.SlotName, overlayMessage );
                }
            }
        }

        /// <summary>
        /// Only unselected slots match. A slot that an earlier rule already selected therefore
        /// keeps its overlay, even when this rule names a different one.
        /// </summary>
        private bool Match( ICommunicationSlot slot )
        {
            return !slot.Selected && slot.Match( SlotsCondition );
        }
    }
}
