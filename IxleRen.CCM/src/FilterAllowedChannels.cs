/*
 * Rule action that narrows a communication's allowed channels to those named by an expression.
 * Create builds it from an XML element whose first child element becomes the expression. Apply
 * evaluates that expression, turns the text into channels with TextToChannels and removes every
 * allowed channel not among them; InitializeAllowedChannels must have been applied to the
 * communication first.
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
    public class FilterAllowedChannels : CommunicationStepRuleAction
    {
        /// <summary>
        /// Parsed from the element's required first child element; its evaluated text names the
        /// channels to keep.
        /// </summary>
        public Expression Expression { get; private set; }

        protected void Initialize(XElement element)
        {
            Expression = IxleRen.CCM.Expression.Create(element.RequiredFirstElement());
        }

        protected FilterAllowedChannels()
            : base("FilterAllowedChannels")
        { }

        /// <summary>
        /// Constructs and initializes the action in one call; Create passes it to
        /// XmlUtils.WrapCreation.
        /// </summary>
        private static readonly Func<XElement, FilterAllowedChannels> Creator = element =>
        {
            var action = new FilterAllowedChannels();

            action.Initialize(element);

            return action;
        };

        public static FilterAllowedChannels Create(XElement element)
        {
            return XmlUtils.WrapCreation(Creator, element);
        }

        /// <summary>
        /// Names are compared without regard to case, e.g. an expression yielding 'email' keeps an
        /// allowed channel named 'Email'. Channels named in the expression but not currently
        /// allowed are ignored, because this action only removes.
        /// </summary>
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
                throw new CcmException("Allowed Channels must be initialized before they can be filtered.");
            }

            var channelNames = new HashSet<string>(from channel in TextToChannels(communication.EvaluateExpression(Expression), context) select channel.DefaultName, StringComparer.InvariantCultureIgnoreCase);

            communication.RemoveAllowedChannels(channel => !channelNames.Contains(channel.DefaultName));

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Filtered allowed channels by: {0}", string.Join(", ", from name in channelNames select string.Format("'{0}'", name)));
            }
        }
    }
}
