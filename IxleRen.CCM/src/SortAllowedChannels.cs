/*
 * Rule action that reorders a communication's allowed channels so that those named by an
 * expression come first, in the expression's order. Apply requires InitializeAllowedChannels to
 * have run, evaluates the expression, converts it with TextToChannels and writes the new order
 * back with SetAllowedChannels. Listed channels that are not currently allowed are skipped, and
 * allowed channels that are not listed are kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class SortAllowedChannels : CommunicationStepRuleAction
    {
        public Expression Expression { get; private set; }

        protected void Initialize(XElement element)
        {
            Expression = IxleRen.CCM.Expression.Create(element.RequiredFirstElement());
        }

        protected SortAllowedChannels()
            : base("SortAllowedChannels")
        { }

        private static readonly Func<XElement, SortAllowedChannels> Creator = element =>
        {
            var action = new SortAllowedChannels();

            action.Initialize(element);

            return action;
        };

        public static SortAllowedChannels Create(XElement element)
        {
            return XmlUtils.WrapCreation(Creator, element);
        }

        public override void Apply(CommunicationWorkObject communication, CcmContext context, string traceFolder)
        {
            if (communication == null)
            {
                throw new ArgumentNullException("communication");
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            if (!communication.AppliedInitializeAllowedChannelsAction)
            {
                throw new CcmException("Allowed Channels must be initialized before they can be sorted.");
            }

            var channelsToSortStrings = communication.EvaluateExpression(Expression);
            var channelsToSort = TextToChannels(channelsToSortStrings, context);

            // Holds the names already placed at the front, so they are not appended again from the
            // original list.
            var sorted = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            // Snapshot of the current allowed list: its order is the fallback, and its names are
            // what listed channels are checked against.
            var unsorted = new List<Channel>();
            var originalNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var channel in communication.AllowedChannels)
            {
                unsorted.Add(channel);
                originalNames.Add(channel.DefaultName);
            }

            var newAllowedChannels = new List<Channel>();

            // Only listed channels that are currently allowed move to the front, in the order the
            // expression gives them; names match without regard to case.
            foreach (var channel in from channel in channelsToSort where originalNames.Contains(channel.DefaultName) select channel)
            {
                newAllowedChannels.Add(channel);

                sorted.Add(channel.DefaultName);
            }

            // The rest follow in their original order. For example, allowed Email, Letter, Sms
            // with expression Sms, Email gives Sms, Email, Letter.
            newAllowedChannels.AddRange(unsorted.Where(channel => !sorted.Contains(channel.DefaultName)));

            communication.SetAllowedChannels(newAllowedChannels);

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Sorted allowed channels to: {0}", string.Join(", ", from channel in newAllowedChannels select string.Format("'{0}'", channel.DefaultName)));
            }
        }
    }
}
