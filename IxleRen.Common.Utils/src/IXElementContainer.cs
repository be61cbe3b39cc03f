using System.Xml.Linq;

namespace IxleRen.Common.Utils
{
    /// <summary>
    /// An object that is backed by an XML element.
    /// </summary>
    public interface IXElementContainer
    {
        /// <summary>
        /// This is the element used as the location in XmlFill error messages.
        /// </summary>
        XElement MyXElement { get; }
    }
}
