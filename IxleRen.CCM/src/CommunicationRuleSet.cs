/*
 * A rule set whose rules are parsed as CommunicationRule. The base class supplies the parsing loop
 * and the Apply logic, and CreateCommunication runs the plugin's sets of this kind.
 */
using System;
using System.Xml.Linq;

using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class CommunicationRuleSet : CommunicationStepRuleSet
    {
        protected override CommunicationStepRule ParseRule(
            XElement rule,
            CcmConfiguration config)
        {
            return CommunicationRule.Create( rule, config );
        }

        private static readonly Func<XElement, CcmConfiguration, CommunicationRuleSet> Creator = (element, config) =>
        {
            var result = new CommunicationRuleSet();
            result.Initialize(element, config);

            return result;
        };

        public static CommunicationRuleSet Create(
            XElement element,
            CcmConfiguration config)
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }
    }
}
