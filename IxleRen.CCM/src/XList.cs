/*
 * Element whose direct child elements of type T are enumerated as a typed sequence in document
 * order; children of any other type are skipped.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class XList<T> : XElement, IEnumerable<T> where T : XElement
    {
        public XList(XName name) : base(name) { }

        public IEnumerator<T> GetEnumerator()
        {
            return Elements().OfType<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
