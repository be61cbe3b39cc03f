/*
 * Parses one rule that runs on a whole correspondence. It mirrors CommunicationRule, using a
 * correspondence-level match choice and three actions that create communications, remove them or
 * raise an error.
 */
using System;
using System.Xml.Linq;

using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class CorrespondenceRule : CommunicationStepRule
    {
        private enum CorrespondenceMatchType
        {
            MatchCorrespondence,
            MatchAllCorrespondences
        }

        /// <summary>
        /// MatchCorrespondence reads WhenXPath into a Condition. MatchAllCorrespondences returns
        /// null and reads no attribute.
        /// </summary>
        protected override Condition ParseMatch( XElement match )
        {
            switch ( match.Choice< CorrespondenceMatchType >( CcmNamespaces.Ccm ) )
            {
                case CorrespondenceMatchType.MatchCorrespondence:
                    return new Condition( match.RequiredAttribute( "WhenXPath" ).Value );

                case CorrespondenceMatchType.MatchAllCorrespondences:
                    return null;

                default:
                    throw new CcmException("Unreachable code reached in CorrespondenceRule.ParseMatch.");
            }
        }

        private enum CorrespondenceActionType
        {
            CreateCommunication,
            RemoveCommunication,
            RaiseError
        }

        /// <summary>
        /// None of these three actions uses the configuration. CreateCommunication instead reaches
        /// the communication rule sets through the context when it is applied.
        /// </summary>
        protected override CommunicationStepRuleAction ParseAction(
            XElement action,
            CcmConfiguration config)
        {
            switch (action.Choice<CorrespondenceActionType>( CcmNamespaces.Ccm ))
            {
                case CorrespondenceActionType.CreateCommunication:
                    return CreateCommunication.Create( action );
                case CorrespondenceActionType.RemoveCommunication:
                    return RemoveCommunication.Create( action );
                case CorrespondenceActionType.RaiseError:
                    return RaiseError.Create( action );

                default:
                    // This default is reached only if Choice yields a value outside the enum.
                    throw new CcmException("Unreachable code reached in CorrespondenceRule.ParseAction.");
            }
        }

        private static readonly Func<XElement, CcmConfiguration, CorrespondenceRule> Creator = (element, config) =>
        {
            var result = new CorrespondenceRule();
            result.Initialize(element, config);

            return result;
        };

        public static CorrespondenceRule Create( XElement element, CcmConfiguration config )
        {
            return XmlUtils.WrapCreation( Creator, element, config );
        }
    }
}
