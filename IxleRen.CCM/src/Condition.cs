/*
 * Compiles one XPath expression when a Condition is built and evaluates it as a boolean against
 * XML elements; Create turns a missing attribute into a null Condition rather than throwing.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using IxleRen.Common.Utils;

namespace IxleRen.CCM
{
    public class Condition
    {
        public XPathExpression XPath
        {
            get;
            private set;
        }

        public Condition(string xpath)
        {
            XPath = CcmNamespaces.XPathCompile(xpath);
        }

        public static Condition Create(XAttribute xpath)
        {
            if (xpath == null)
            {
                return null;
            }
            return new Condition(xpath.Value);
        }

        public bool Evaluate(XElement xml)
        {
            if (xml == null)
            {
                throw new ArgumentNullException("xml");
            }
            // The navigator uses the name table of the CCM namespace resolver, so names are
            // atomized in the same table the resolver works with.
            var navigable = xml.CreateNavigator(CcmNamespaces.XPathResolver.NameTable);
            return XPath.EvaluateToBoolean(navigable);
        }
    }
}
