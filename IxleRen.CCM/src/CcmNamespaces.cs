/*
 * Defines the XML namespaces and prefixes used in CCM documents, and builds one shared
 * XmlNamespaceManager that maps the ccm, dbb, data, ct and st prefixes to their namespace URIs.
 * XPathCompile compiles expressions against that manager so they can use those prefixes.
 */
using IxleRen.Common.Utils;

using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace IxleRen.CCM
{
    public class CcmNamespaces
    {
        public static readonly XNamespace Ccm = "http://www.galtarix.com/ccm";

        public const string CcmPrefix = "ccm";

        public static readonly XNamespace Data = "http://www.galtarix.com/ccm/data";

        public const string DataPrefix = "data";

        public static readonly XNamespace Dbb = "urn:itp:backbone";

        public const string DbbPrefix = "dbb";

        public static readonly XNamespace Contact = "http://www.galtarix.com/ccm/contact";

        public const string ContactPrefix = "ct";

        /// <summary>
        /// No prefix is declared for the Manifest namespace, and it is not added to XPathResolver.
        /// </summary>
        public static readonly XNamespace Manifest = "http://www.galtarix.com/ccm/documentPack/1.0";

        public static readonly XNamespace SlotType = "http://www.galtarix.com/ccm/slottype";

        public const string SlotTypePrefix = "st";

        public static XmlNamespaceManager XPathResolver { get; private set; }

        /// <summary>
        /// The static constructor runs before any member is first used, so XPathResolver is filled
        /// before XPathCompile reads it.
        /// </summary>
        static CcmNamespaces()
        {
            XPathResolver = new XmlNamespaceManager(new NameTable());
            XPathResolver.AddNamespace(CcmPrefix, Ccm.ToString());
            XPathResolver.AddNamespace(DbbPrefix, Dbb.ToString());
            XPathResolver.AddNamespace(DataPrefix, Data.ToString());
            XPathResolver.AddNamespace(ContactPrefix, Contact.ToString());
            XPathResolver.AddNamespace(SlotTypePrefix, SlotType.ToString());
        }

        public static XPathExpression XPathCompile(string xpath)
        {
            return XPathExpression.Compile(xpath, XPathResolver);
        }
    }
}
