using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    /// <summary>
    /// A rule set contains a list of rules to convert ApplicationBackbones to DocumentBackbones
    /// </summary>
    public class ApplicationRuleSet
    {
        private static readonly Func<XElement, CcmSettings, ApplicationRuleSet> Creator =
            (element, settings) =>
            {
                ApplicationRuleSet ruleSet = new ApplicationRuleSet();
                ruleSet.Initialize(element, settings);
                return ruleSet;
            };

        private readonly List<ApplicationRule> _rules;

        /// <summary>
        /// The set of rules in this rule set in priority order.
        /// </summary>
        public IReadOnlyList<ApplicationRule> Rules { get; private set; }

        protected ApplicationRuleSet()
        {
            _rules = new List<ApplicationRule>();
            Rules = _rules;
        }

        protected void Initialize(XElement element, CcmSettings settings)
        {
            // Rules are kept in document order; this order is the priority order used in Apply.
            _rules.XmlFill(element.Elements(CcmNamespaces.Ccm + "ApplicationRule"), (el, _) => ApplicationRule.Create(el, settings));

            // An empty rule set would reject every event with the no-correspondence error, so it
            // is refused when it loads.
            if (Rules.Count == 0)
            {
                throw new XmlProcessException(element, "An ApplicationRuleSet must have at least one ApplicationRule");
            }
        }

        /// <summary>
        /// Create a rule set for converting ApplicationWorkObjects into DocumentWorkObjects
        /// </summary>
        /// <param name="element">An Xml element that represents the rule set to create</param>
        /// <param name="settings">Settings for the current CCM</param>
        /// <returns>The rule set that has been created</returns>
        public static ApplicationRuleSet Create(XElement element, CcmSettings settings)
        {
            return XmlUtils.WrapCreation<ApplicationRuleSet, CcmSettings>(Creator, element, settings);
        }

        /// <summary>
        /// Turn an ApplicationWorkObject, into a set of child DocumentWorkObjects to be created.
        /// </summary>
        /// <param name="applicationPack">The application pack to generate document packs from</param>
        /// <param name="context">The CCM environment used to generate the document packs</param>
        /// <param name="traceFolder">The folder in which to write trace information to, or null to disable trace writing</param>
        /// <returns>An iterator over all the child DocumentWorkObjects to be created</returns>
        public IEnumerable<XElement> Apply(ApplicationWorkObject applicationPack, CcmContext context, string traceFolder)
        {
            bool ignored = false;
            bool corresponded = false;

            if (traceFolder != null)
            {
                applicationPack.WriteTraceXml(traceFolder, context.Logger, "Initial");
            }

            // For all rules that match the application pack
            foreach (ApplicationRule rule in Rules.Where(rule => rule.Matches(applicationPack, context)))
            {
                // Produce the child document pack or packs; we explicitly expect the generator to either create a document pack, or explicitly elect to ignore the backbone
                XElement documentChild = rule.Apply(applicationPack, context, traceFolder);

                // Did the correspondence produce anything?
                if (documentChild == null)
                {
                    // If we've already produced correspondences but then we get an ignored, just throw an exception; too confusing otherwise
                    if (corresponded)
                    {
                        throw new XmlProcessException(applicationPack.Xml, "Application Event had already produced a Correspondence, but was then explicitly ignored.");
                    }
                    // An ignore before any pack is produced ends processing, so later matching
                    // rules produce nothing.
                    ignored = true;

                    // But...we expect to only ignore an event if no rule does - so now stop processing since we can only get 'findings' from this onwards
                    break;
                }

                if (traceFolder != null)
                {
                    applicationPack.WriteTraceXml(documentChild, traceFolder, context.Logger, "Final");
                }

                // And add it to the list of produced child document packs
                yield return documentChild;

                // Set only after the yield resumes, so a caller that stops after the first pack
                // never reaches this line.
                corresponded = true;
            }

            // If we matched no rules if means the generator has thrown us an inconsistence; either ignore explicitly (which means no rule should match), or
            // ensure all available configurations are represented in a rule
            if (!ignored && !corresponded)
            {
                throw new XmlProcessException(applicationPack.Xml, "Application Event did not produce any Correspondences, but was not explicitly ignored.");
            }
        }
    }
}
