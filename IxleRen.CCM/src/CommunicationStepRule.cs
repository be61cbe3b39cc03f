/*
 * Base for correspondence and communication rules read from XML. Initialize takes the Reference
 * attribute, parses the first child element as the match condition through the subclass's
 * ParseMatch, and parses every later element as an action through ParseAction. Apply then tests
 * the condition against a CommunicationWorkObject. On a match it runs the actions in document
 * order on that same work object, optionally writing a trace file after each one. Subclasses must
 * call Initialize before Apply, since Actions is set only there.
 */
using IxleRen.Common.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public abstract class CommunicationStepRule
    {
        #region Static properties & constructor

        /// <summary>
        /// Runs once for the type, before its first use, and registers Reference as the identifying
        /// attribute with XmlProcessException for both rule element names.
        /// </summary>
        static CommunicationStepRule()
        {
            XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "CorrespondenceRule", "Reference");
            XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "CommunicationRule", "Reference");
        }

        #endregion

        #region Properties

        public string Reference { get; private set; }

        public Condition Condition { get; private set; }
        private IReadOnlyList<CommunicationStepRuleAction> Actions { get; set; }

        #endregion

        #region Methods

        protected void Initialize(XElement element, CcmConfiguration config)
        {
            // The reference must be present and must pass VerifyRestrictedName; it names the rule
            // in log lines, error messages and trace file names.
            Reference = element.RequiredAttribute("Reference").Value;
            XmlUtils.VerifyRestrictedName(Reference);
            Condition = ParseMatch(element.RequiredFirstElement());
            var actions = new List<CommunicationStepRuleAction>();
            actions.XmlFill(
                element.Elements(2).Skip(1),
#pragma warning disable 618
                (el, _) => ParseAction(el, config));
#pragma warning restore 618
            Actions = actions;
        }

        /// <summary>
        ///     Applies this rule on the passed correspondence.
        /// </summary>
        /// <param name="workObject">The correspondence to which to apply this rule.</param>
        /// <param name="context">The context of this rule.</param>
        /// <param name="traceFolder">
        ///     If not null, a trace folder where trace output files may be written after the execution of
        ///     relevant rule actions (pass null if trace writing should be disabled).
        /// </param>
        public void Apply(CommunicationWorkObject workObject, CcmContext context, string traceFolder)
        {
            if (workObject == null)
            {
                throw new ArgumentNullException("workObject");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Used only in log and error text.
            var ruleKind = this is CorrespondenceRule ? "correspondence rule" : "communication rule";
            try
            {
                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Applying {0} with reference '{1}'.",
                        ruleKind, Reference);
                }
                // A rule without a condition matches every work object.
                var match = Condition == null || workObject.Match(Condition, context);
                if (context.LogVerbose)
                {
                    context.Logger.TraceEvent(TraceEventType.Verbose, 0, match ? "Rule matches." : "Rule does not match.");
                }
                if (!match) { return; }
                foreach (var action in Actions)
                {
                    action.Apply(workObject, context, traceFolder);
                    // Trace name parts are After, the rule reference and the action type, so each
                    // file shows the state left by one action.
                    if (traceFolder != null)
                    {
                        workObject.WriteTraceXml(traceFolder, context.Logger, "After", Reference, action.Type);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps any failure from matching, logging or actions and names the rule kind and
                // reference; the null-argument checks above run outside the try and are not
                // wrapped.
                throw new CcmException(ex, "Error applying {0} with reference '{1}'.", ruleKind, Reference);
            }
        }

        protected abstract Condition ParseMatch(XElement match);

        [Obsolete("To enable the new and improved Action handling - where the action gets to examine the destructed elements", false)]
        protected abstract CommunicationStepRuleAction ParseAction(XElement action, CcmConfiguration config);

        #endregion
    }
}
