/*
 * Parses one rule that runs on a communication. Its match element becomes either an XPath
 * Condition or null, the latter for the match-all form. Each action element becomes one of the
 * communication-level action objects. The inherited Initialize drives the two parse methods, and
 * Create wraps construction in XmlUtils.WrapCreation with the configuration passed through.
 */
using System;
using System.Xml.Linq;

using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class CommunicationRule : CommunicationStepRule
    {
        private enum CommunicationMatchType
        {
            MatchCommunication,
            MatchAllCommunications
        }

        /// <summary>
        /// MatchCommunication reads its WhenXPath attribute into a Condition.
        /// MatchAllCommunications returns null and reads no attribute.
        /// </summary>
        protected override Condition ParseMatch( XElement match )
        {
            switch ( match.Choice< CommunicationMatchType >( CcmNamespaces.Ccm ) )
            {
                case CommunicationMatchType.MatchCommunication:
                    return new Condition( match.RequiredAttribute( "WhenXPath" ).Value );

                case CommunicationMatchType.MatchAllCommunications:
                    return null;

                default:
                    // This default is reached only if Choice yields a value outside the enum.
                    throw new CcmException("Unreachable code reached in CommunicationRule.ParseMatch.");
            }
        }

        /// <summary>
        /// Each member pairs with the action class of the same name in the switch in ParseAction.
        /// </summary>
        private enum CommunicationActionType
        {
            SelectSlots,
            DeselectSlots,
            AddCoverLetter,
            SelectRecipientType,
            SetChannel,
            InitializeAllowedChannels,
            FilterAllowedChannels,
            RemoveAllowedChannels,
            SortAllowedChannels,
            ModifyOrganisationalMetadata,
            ArchiveSlots
        }

        /// <summary>
        /// Only SelectSlots, AddCoverLetter and ModifyOrganisationalMetadata receive the
        /// configuration. The other actions are built from the element alone.
        /// </summary>
        protected override CommunicationStepRuleAction ParseAction(
            XElement action,
            CcmConfiguration config)
        {
            switch (action.Choice<CommunicationActionType>( CcmNamespaces.Ccm ))
            {
                case CommunicationActionType.SelectSlots:
                    return SelectSlots.Create( action, config );
                case CommunicationActionType.DeselectSlots:
                    return DeselectSlots.Create( action );
                case CommunicationActionType.AddCoverLetter:
                    return AddCoverLetter.Create( action, config );
                case CommunicationActionType.SelectRecipientType:
                    return SelectRecipientType.Create( action );
                case CommunicationActionType.SetChannel:
                    return SetChannel.Create( action );
                case CommunicationActionType.InitializeAllowedChannels:
                    return InitializeAllowedChannels.Create( action );
                case CommunicationActionType.FilterAllowedChannels:
                    return FilterAllowedChannels.Create( action );
                case CommunicationActionType.RemoveAllowedChannels:
                    return RemoveAllowedChannels.Create( action );
                case CommunicationActionType.SortAllowedChannels:
                    return SortAllowedChannels.Create( action );
                case CommunicationActionType.ModifyOrganisationalMetadata:
                    return ModifyOrganisationalMetadata.Create( action, config );
                case CommunicationActionType.ArchiveSlots:
                    return ArchiveSlots.Create( action );

                default:
                    throw new CcmException("Unreachable code reached in CommunicationRule.ParseAction.");
            }
        }

        private static readonly Func<XElement, CcmConfiguration, CommunicationRule> Creator =
            (element, config) =>
            {
                var result = new CommunicationRule();
                result.Initialize( element, config );

                return result;
            };

        public static CommunicationRule Create( XElement element, CcmConfiguration config )
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }
    }
}
