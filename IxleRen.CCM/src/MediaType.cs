/*
 * A repository object for media types, built from a ccm:MediaType element through
 * XmlUtils.WrapCreation. The static constructor sets the creator and registers ObjectID as the
 * attribute that identifies such elements in XmlProcessException.
 */
using IxleRen.Common.Utils;

using System;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class MediaType : CcmRepositoryObject
    {
        protected MediaType() { }

        public static MediaType Create(XElement element, CcmConfiguration config)
        {
            return XmlUtils.WrapCreation(Creator, element, config);
        }

        /// <summary>
        /// Assigned in the static constructor, which runs before Create first uses it.
        /// </summary>
        private static readonly Func<XElement, CcmConfiguration, MediaType> Creator;

        static MediaType()
        {
            Creator = (element, config) =>
            {
                var mt = new MediaType();
                mt.Initialize(element, config);
                return mt;
            };

            XmlProcessException.AddIdentifyingAttribute(CcmNamespaces.Ccm + "MediaType", "ObjectID");
        }
    }
}
