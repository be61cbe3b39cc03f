/*
 * Element that also carries the typed object it was built from, read back through Embedded.
 */
using System.Xml.Linq;

namespace IxleRen.CCM
{
    public class XEmbedded<T> : XElement
    {
        public T Embedded { get; private set; }

        public XEmbedded(XName name, T value) : base(name)
        {
            Embedded = value;
        }
    }
}
