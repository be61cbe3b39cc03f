/*
 * Rule action that sets a communication's allowed channels from an expression; the other channel
 * actions require this to have run first. Create parses the element's first child element into the
 * expression. Apply evaluates it, converts the text with TextToChannels and passes the resulting
 * channels, in their order, to the communication.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class InitializeAllowedChannels : CommunicationStepRuleAction
    {
        public Expression Expression { get; private set; }

        protected void Initialize(XElement element)
        {
            Expression = IxleRen.CCM.Expression.Create(element.RequiredFirstElement());
        }

        protected InitializeAllowedChannels()
            : base("InitializeAllowedChannels")
        { }

        /// <summary>
        /// Builds and initializes the action; Create runs it through XmlUtils.WrapCreation.
        /// </summary>
        private static readonly Func<XElement, InitializeAllowedChannels> Creator = element =>
        {
            var action = new InitializeAllowedChannels();

            action.Initialize(element);

            return action;
        };

        public static InitializeAllowedChannels Create(XElement element)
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

            // A communication may be initialized only once; a second InitializeAllowedChannels
            // action reaching it raises a CcmException.
            if (communication.AppliedInitializeAllowedChannelsAction)
            {
                throw new CcmException("Allowed Channels may not be initialized twice.");
            }

            var channelsStrings = communication.EvaluateExpression(Expression);
            // Materialized to an array so the conversion runs once, and the same channels are both
            // handed to the communication and listed in the verbose log.
            var channels = TextToChannels(channelsStrings, context).ToArray();
            communication.InitializeAllowedChannels(channels);

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Initialized channels to: {0}", string.Join(", ", from channel in channels select string.Format("'{0}'", channel.DefaultName)));
            }
        }
    }
}
