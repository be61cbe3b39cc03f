/*
 * Groups the application, correspondence and communication rule sets into one object, copying the
 * communication sets into a list when built.
 */
using System.Collections.Generic;

namespace IxleRen.CCM
{
    /// <summary>
    /// Represents the configuration for the CCM plugin from the Adaptive Configuration file.
    /// </summary>
    public class CcmPluginConfiguration
    {
        public ApplicationRuleSet ApplicationStep { get; set; }

        public CorrespondenceRuleSet CorrespondenceRuleSet { get; set; }

        public IReadOnlyList<CommunicationRuleSet> CommunicationRuleSets { get; set; }

        public CcmPluginConfiguration(ApplicationRuleSet applicationStep, CorrespondenceRuleSet correspondenceRuleSet,
            IEnumerable<CommunicationRuleSet> communicationRuleSets)
        {
            ApplicationStep = applicationStep;
            CorrespondenceRuleSet = correspondenceRuleSet;
            // A null argument leaves CommunicationRuleSets null, not empty, so readers must check
            // for null.
            if (communicationRuleSets != null)
            {
                // Copying runs a lazy sequence, such as a LINQ Select, once here rather than on
                // each read.
                CommunicationRuleSets = new List<CommunicationRuleSet>(communicationRuleSets);
            }
        }
    }
}
