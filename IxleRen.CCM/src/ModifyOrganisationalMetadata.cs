/*
 * Rule action that sets one organisational metadata entry on a communication to the evaluated
 * value of an expression. The key comes from the required Key attribute and is checked against the
 * configured organisational metadata keys when the rules are loaded, so an unknown key fails at
 * load time rather than during communication. Apply evaluates the expression and passes the key
 * and value to the communication.
 */
using System;
using System.Diagnostics;
using System.Xml.Linq;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class ModifyOrganisationalMetadata : CommunicationStepRuleAction
    {
        public string Key { get; private set; }

        public Expression Expression { get; private set; }

        /// <summary>
        /// The key check runs after the expression is parsed, so a missing Key attribute or child
        /// element is reported before an unknown key.
        /// </summary>
        protected void Initialize(XElement element, CcmConfiguration config)
        {
            Key = element.RequiredAttribute("Key").Value;

            Expression = IxleRen.CCM.Expression.Create(element.RequiredFirstElement());

            if (!config.Settings.OrganisationalMetadata.Keys.ContainsKey(Key))
            {
                throw new XmlProcessException(element, "Key '{0}' is not defined in the Organisational Metadata Configuration.", Key);
            }
        }

        protected ModifyOrganisationalMetadata()
            : base("ModifyOrganisationalMetadata")
        { }

        /// <summary>
        /// Takes the configuration as well, because Initialize needs it to validate the key.
        /// </summary>
        private static readonly Func<XElement, CcmConfiguration, ModifyOrganisationalMetadata> Creator = (element, config) =>
        {
            var action = new ModifyOrganisationalMetadata();

            action.Initialize(element, config);

            return action;
        };

        public static ModifyOrganisationalMetadata Create(XElement element, CcmConfiguration config)
        {
            return XmlUtils.WrapCreation(Creator, element, config);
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

            // The value is whatever the expression yields for this communication; unlike the
            // channel actions, this one does not require allowed channels to be initialized.
            var value = communication.EvaluateExpression(Expression);
            communication.ModifyOrganisationalMetadata(Key, value);

            if (context.LogVerbose)
            {
                context.Logger.TraceEvent(TraceEventType.Verbose, 0, "Set organisational metadata '{0}' to '{1}'.", Key, value);
            }
        }
    }
}
