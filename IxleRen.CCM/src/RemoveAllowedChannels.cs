/*
 * Rule action that removes from a communication's allowed channels every channel named by an
 * expression. The expression comes from the element's first child element. Apply evaluates it,
 * turns the text into channels with TextToChannels and removes the allowed channels whose default
 * name is among them; InitializeAllowedChannels must have run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class RemoveAllowedChannels : CommunicationStepRuleAction
    {
        public Expression Expression { get; private set; }

        protected void Initialize(XElement element)
        {
            Expression = IxleRen.CCM.Expression.Create(element.RequiredFirstElement());
        }

        protected RemoveAllowedChannels()
            : base("RemoveAllowedChannels")
        { }

        private static readonly Func<XElement, RemoveAllowedChannels> Creator = element =>
        {
            var action = new RemoveAllowedChannels();

            action.Initialize(element);

            return action;
        };

        public static RemoveAllowedChannels Create(XElement element)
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
                throw new CcmException("Allowed Channels must be initialized before they can be removed.");
            }

            // The name set is case-insensitive; e.g. an expression giving 'SMS' removes an allowed
            // channel named 'Sms'.
            var channelNames = new HashSet<string>(from channel in TextToChannels(communication.EvaluateExpression(Expression), context) select channel.DefaultName, StringComparer.InvariantCultureIgnoreCase);

            // This is the opposite of FilterAllowedChannels: here listed channels go, while there
            // unlisted ones go. Listed names that are not currently allowed change nothing.
            communication.RemoveAllowedChannels(channel => channelNames.Contains(channel.DefaultName));

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Removed these allowed channels, if they were present: {0}", string.Join(", ", from name in channelNames select string.Format("'{0}'", name)));
            }
        }
    }
}
