/*
 * Runs the communication stage for one composed correspondence. Both the correspondence rule set
 * and the communication rule sets must be configured first. It then wraps the correspondence in a
 * work object and runs the correspondence rule set over it, with an optional trace directory for
 * that correspondence. The rules produce concept communications. Each one first gets its optional
 * extra cover letter composed. It is then turned into an electronic communication if its channel
 * is marked Separate, or a print communication otherwise, and both lists are returned together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public static class CommunicationStep
    {
        public static CommunicatedCorrespondence Apply(ComposedCorrespondence correspondence,
                                                       CcmContext context,
                                                       string componentTraceDirectory)
        {
            // Both checks fail fast with a CcmException, before any work object or trace directory
            // is created.
            if (context.Config.Plugin == null || context.Config.Plugin.CorrespondenceRuleSet == null)
                throw new CcmException("No correspondence rules configured.");

            if (context.Config.Plugin.CommunicationRuleSets == null)
                throw new CcmException("No communication rules configured.");

            CommunicationWorkObject workObject = new CommunicationWorkObject(correspondence);
            // May be null, either because no trace root was given or because creating the
            // directory failed; the null is passed on as is.
            string ruleTraceDirectory = GetAndCreateTraceDirectory(componentTraceDirectory, correspondence.Id, context);
            CommunicationStepRuleSet.Apply(context.Config.Plugin.CorrespondenceRuleSet, workObject, context, ruleTraceDirectory);

            // Cover letters are composed in this first pass, before the split below, so each
            // inserted cover letter slot is already among the concept's slots when the print and
            // electronic objects are built from it.
            int nSelectedCommunications = 0;
            foreach (var concept in workObject.Communications)
            {
                concept.ComposeExtraCoverLetter(context);
                ++nSelectedCommunications;
            }

            // Zero communications is not an error: a warning is logged and an empty result is
            // still returned.
            if (nSelectedCommunications == 0)
            {
                context.Logger.TraceEvent(
                    TraceEventType.Warning,
                    20,
                    "Correspondence with reference '{0}' and ID {1} did not result in any communications after the Communication Step; no output will be produced.",
                    correspondence.Reference,
                    correspondence.Id);
            }
            else
            {
                context.Logger.TraceEvent(
                    TraceEventType.Verbose,
                    0,
                    "Correspondence with reference '{0}' and ID {1} resulted in {2} communications after the Communication Step.",
                    correspondence.Reference,
                    correspondence.Id,
                    nSelectedCommunications);
            }

            var printResult = new List<PrintCommunication>();
            var electronicResult = new List<ElectronicCommunication>();
            foreach (ConceptCommunication concept in workObject.Communications)
            {
                // For example, three concepts of which one has a Separate channel give one
                // electronic and two print communications.
                if (concept.Channel.Separate)
                    electronicResult.Add(new ElectronicCommunication(concept, context));
                else
                    printResult.Add(new PrintCommunication(concept, context));
            }

            return new CommunicatedCorrespondence(correspondence, printResult, electronicResult);
        }

        /// <summary>
        /// Conditionally creates a trace directory for communication. The directory is only created if a parent
        /// directory for ruleset traces is configured, and if it can be created without error.
        /// </summary>
        /// <param name="traceRootDirectory">Path to the ruleset trace parent directory for communication.</param>
        /// <param name="correspondenceId">The ID of the correspondence to be communicated.</param>
        /// <param name="context">CCM context.</param>
        /// <returns>The trace directory for that particular correspondence.</returns>
        private static string GetAndCreateTraceDirectory(string traceRootDirectory, long correspondenceId, CcmContext context)
        {
            try
            {
                // For a root of "traces" and ID 42 this yields
                // traces/Communication-Correspondence-42 using the platform separator;
                // CreateDirectory does nothing if the directory already exists.
                string correspondenceTraceDirectory = string.IsNullOrEmpty(traceRootDirectory)
                                                          ? null
                                                          : Path.Combine(
                                                              traceRootDirectory,
                                                              string.Format("Communication-Correspondence-{0}", correspondenceId));
                if (correspondenceTraceDirectory != null)
                    Directory.CreateDirectory(correspondenceTraceDirectory);
                return correspondenceTraceDirectory;
            }
            catch (Exception ex)
            {
                // Any failure, such as an invalid path or missing permission, is logged as a
                // warning and swallowed, so a tracing problem does not stop the step.
                context.Logger.TraceEvent(
                    TraceEventType.Warning,
                    0,
                    "An error occurred whilst initializing trace mode for communication of correspondence with ID {0}: {1}",
                    correspondenceId,
                    ex.CreateErrorMessage());
                return null;
            }
        }
    }
}
