/*
 * Maps each view to the name of the select definition it loads, so callers share one spelling per
 * select.
 */
using System.Collections.Generic;

namespace IxleRen.Odin.OdinViews
{
    internal static class OdinSelectNames
    {
        public const string Process = "ViewProcess";
        public const string ProcessJobs = "ViewProcessJobs";
        public const string Stack = "ViewStacks";
        public const string Envelope = "ViewOpenEnvelopes";
        public const string EnvelopeJobs = "ViewOpenEnvelopesJobs";
        public const string Job = "ViewOpenJobs";
        /// <summary>
        /// Stack editing uses its own set of selects, separate from the plain view selects: one
        /// each for the stack, its jobs, its envelopes and those envelopes' jobs.
        /// </summary>
        public const string StackEditLoadStack = "ViewStackEditStack";
        public const string StackEditJob = "ViewStackEditJobs";
        public const string StackEditEnvelope = "ViewStackEditEnvelopes";
        public const string StackEditEnvJobs = "ViewStackEditEnvelopesJobs";
        public const string Correspondence = "ViewCorrespondence";
        public const string Communication = "ViewCommunication";
        public const string Request = "ViewRequest";
        public const string RequestSummary = "ViewRequestSummary";
    }
}
