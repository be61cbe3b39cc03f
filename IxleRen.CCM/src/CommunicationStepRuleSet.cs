/*
 * Holds the list of rules parsed from an XML element's child elements, each child parsed by the
 * subclass's ParseRule. The public static Apply overloads check their arguments and then funnel
 * into one private loop. That loop runs each rule in turn on the shared work object and, when a
 * trace folder is given, writes trace XML before and after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public abstract class CommunicationStepRuleSet
    {
        protected abstract CommunicationStepRule ParseRule( XElement rule, CcmConfiguration config );

        public IReadOnlyList<CommunicationStepRule> Rules { get; private set; }

        protected void Initialize(
            XElement element,
            CcmConfiguration config)
        {
            var rules = new List<CommunicationStepRule>();
            // Each child element is handed to the subclass's ParseRule. The second lambda argument
            // is ignored.
            rules.XmlFill( element.Elements(), (el, _) => ParseRule( el, config ) );
            Rules = rules;
        }

        public static void Apply(
            CommunicationStepRuleSet set,
            CommunicationWorkObject workObject,
            CcmContext context,
            String traceFolder)
        {
            if (set == null) { throw new ArgumentNullException( "set" ); }
            if (workObject == null) { throw new ArgumentNullException( "workObject" ); }
            if (context == null) { throw new ArgumentNullException("context"); }

            Apply( set.Rules, workObject, context, traceFolder );
        }

        public static void Apply(
            IEnumerable<CommunicationStepRuleSet> sets,
            CommunicationWorkObject workObject,
            CcmContext context,
            String traceFolder)
        {
            if (sets == null) { throw new ArgumentNullException( "sets" ); }
            if (workObject == null) { throw new ArgumentNullException( "workObject" ); }
            if (context == null) { throw new ArgumentNullException("context"); }

            // The sets are flattened into a single rule sequence, set by set. For example, two
            // sets of three rules each give one run of six rules with one Initial trace and one
            // Final trace, not one pair per set.
            Apply( sets.SelectMany( set => set.Rules ), workObject, context, traceFolder );
        }

        private static void Apply(
            IEnumerable<CommunicationStepRule> rules,
            CommunicationWorkObject workObject,
            CcmContext context,
            String traceFolder)
        {
            // A null traceFolder turns off both trace writes. With an empty rule list and a folder
            // given, both traces are still written.
            if (traceFolder != null)
            {
                workObject.WriteTraceXml( traceFolder, context.Logger, "Initial" );
            }

            foreach (var rule in rules)
            {
                rule.Apply( workObject, context, traceFolder );
            }

            if (traceFolder != null)
            {
                workObject.WriteTraceXml( traceFolder, context.Logger, "Final" );
            }
        }
    }
}
