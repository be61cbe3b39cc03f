/*
 * Contract for an object whose XML data is read and replaced as one string.
 */
namespace IxleRen.Common.Types
{
    public interface IXsdSetXmlDataContext
    {
        string XmlData { get; set; }
    }
}
