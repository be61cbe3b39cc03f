using System;
using System.Collections.Generic;
using System.Linq;

namespace IxleRen.CCM
{
    /// <summary>
    /// One configured step of a rule; Type names the action kind and appears in trace file names.
    /// </summary>
    public abstract class CommunicationStepRuleAction
    {
        protected CommunicationStepRuleAction(string type)
        {
            Type = type;
        }

        /// <summary>
        /// Converts a string containing one or more channel default names (colon separated) into
        /// Channels via Channel.MustGetByName.
        /// </summary>
        /// <param name="text">
        /// A string containing one or more channels (more precisely channel default names).
        /// If more than one channel, the channels must be separated by a colon.
        /// </param>
        /// <param name="context">
        /// The CCM context. Used to retrieve channels via the potentially database-based config. May not be null.
        /// </param>
        /// <exception cref="ItemNotFoundException">
        /// Thrown if one of the specified channels does not exist.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Thrown if the context is null.
        /// </exception>
        protected static IEnumerable<Channel> TextToChannels(string text, CcmContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            // Empty names are dropped, so "::Email::" gives one channel. The lookup is lazy: an
            // unknown name throws only when the result is enumerated, not when this method
            // returns.
            return text
                .Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(name => context.Config.Cache.Channel.MustGetByName(name));
        }

        /// <summary>
        ///     Applies this rule action on the passed correspondence.
        /// </summary>
        /// <param name="workObject">The correspondence to which to apply this rule action.</param>
        /// <param name="context">The context of this rule action.</param>
        /// <param name="traceFolder">
        ///     If not null, a trace folder where trace output files may be written after the execution of
        ///     relevant rule actions (pass null if trace writing should be disabled).
        /// </param>
        public abstract void Apply(CommunicationWorkObject workObject, CcmContext context, string traceFolder);

        /// <summary>
        ///     The name of this type of rule action.
        /// </summary>
        public string Type { get; private set; }
    }
}
