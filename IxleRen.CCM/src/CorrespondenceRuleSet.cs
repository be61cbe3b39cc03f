/*
 * A rule set whose rules are parsed as CorrespondenceRule. It reuses the base class's parsing loop
 * and Apply logic unchanged.
 */
using System;
using System.Xml.Linq;

using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class CorrespondenceRuleSet : CommunicationStepRuleSet
    {
        protected override CommunicationStepRule ParseRule(
            XElement rule,
            CcmConfiguration config)
        {
            return CorrespondenceRule.Create( rule, config );
        }

        private static readonly Func<XElement, CcmConfiguration, CorrespondenceRuleSet> Creator = (element, config) =>
        {
            var result = new CorrespondenceRuleSet();
            result.Initialize(element, config);

            return result;
        };

        public static CorrespondenceRuleSet Create(
            XElement element,
            CcmConfiguration config)
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }
    }
}
