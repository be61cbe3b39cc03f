using System;
using System.Diagnostics;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// Describes a mapping from an input application pack to an output document pack
    /// </summary>
    public class ApplicationRule
    {
        /// <summary>
        /// A unique identifier of the application rule
        /// </summary>
        public string Reference { get; private set; }

        /// <summary>
        /// A correspondence detailing the contents of the output document pack, or null if no pack should be produced
        /// </summary>
        public ApplicationCreateCorrespondence Correspondence { get; private set; }

        /// <summary>
        /// A condition that must be met for the rule to lead to a correspondence being created. If false, an attempt
        /// will be made to fire the next rule
        /// </summary>
        public Condition Condition { get; private set; }

        /// <summary>
        /// Registers Reference so that XmlProcessException messages can identify which
        /// ApplicationRule element caused an error.
        /// </summary>
        static ApplicationRule()
        {
            XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "ApplicationRule", "Reference");
        }

        protected ApplicationRule() { }

        protected void Initialize(XElement element, CcmSettings settings)
        {
            // The MatchEvent condition is required, so every rule must state the events it
            // matches.
            Condition = new Condition(element.RequiredElement(CcmNamespaces.Ccm + "MatchEvent").RequiredAttribute("WhenXPath").Value);
            Reference = element.RequiredAttribute("Reference").Value;
            // Reference has to be a restricted name; it is used in trace output and error
            // messages.
            XmlUtils.VerifyRestrictedName(Reference);

            Correspondence = ApplicationCreateCorrespondence.Create(element.Element(CcmNamespaces.Ccm + "CreateCorrespondence"), settings);

            // Must have one or the other...
            if (Correspondence == null && element.Element(CcmNamespaces.Ccm + "IgnoreEvent") == null)
            {
                // Reference is passed as a format argument, but the message has no placeholder for
                // it.
                throw new XmlProcessException(element, "Rule must have either a CreateCorrespondence or an IgnoreEvent element", Reference);
            }
        }

        /// <summary>
        /// Creates an ApplicationRule 
        /// </summary>
        /// <param name="element">An Xml element that represents the application rule.</param>
        /// <param name="settings">The settings for the current CCM</param>
        /// <returns>The application rule created</returns>
        public static ApplicationRule Create(XElement element, CcmSettings settings)
        {
            return XmlUtils.WrapCreation<ApplicationRule, CcmSettings>(Creator, element, settings);
        }

        /// <summary>
        /// Uses the protected constructor and Initialize inside WrapCreation, so errors carry the
        /// element's context.
        /// </summary>
        private static readonly Func<XElement, CcmSettings, ApplicationRule> Creator =
            (element, settings) =>
            {
                ApplicationRule rule = new ApplicationRule();
                rule.Initialize(element, settings);
                return rule;
            };

        /// <summary>
        /// Match a Rule
        /// </summary>
        /// <param name="applicationPack">The application pack to match against</param>
        /// <param name="context">The CCM environment to use to match the rule</param>
        /// <returns>true if this rule should have Apply called to it</returns>
        public bool Matches(ApplicationWorkObject applicationPack, CcmContext context)
        {
            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Applying application rule with reference '{0}'.", Reference);
            }

            // The condition is evaluated against the application pack's root XML.
            bool match = Condition.Evaluate(applicationPack.Xml);

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, match ? "Rule matches." : "Rule does not match.");
            }

            return match;
        }

        /// <summary>
        /// Convert an ApplicationBackbone to a DocumentBackbone using this rule. This 
        /// should only be called once when an ApplicationBackbone occurs, followed by a single call to apply rule
        /// </summary>
        /// <param name="applicationPack">The application pack to create the correspondence from</param>
        /// <param name="context">The CCM environment in which to perform the mapping</param>
        /// <param name="traceFolder">The folder in which to write trace information to, or null to disable trace writing</param>
        /// <returns>An Xml element containing a DocumentBackbone, or null if the correspondence is null</returns>
        public XElement Apply(ApplicationWorkObject applicationPack, CcmContext context, string traceFolder)
        {
            try
            {
                // Null here means the event is ignored; the rule set treats that as an explicit
                // ignore.
                return Correspondence != null ? Correspondence.Apply(applicationPack, Reference, context, traceFolder) : null;
            }
            catch (Exception e)
            {
                // Wraps any failure so the error names the rule that failed.
                throw new CcmException(e, "Error applying application rule with reference '{0}'.", Reference);
            }
        }
    }
}
