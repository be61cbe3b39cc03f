/*
 * An item that also carries a resource type. ResourcesFolder reads the type from the listing, and
 * ToXml writes it as an extra ResourceType attribute.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;

namespace GetProjectListing
{
    /// <summary>
    /// Represents a resource in a project.
    /// </summary>
    internal class Resource : Item
    {
        public string ResourceType { get; private set; }

        /// <summary>
        /// The resource type comes from the listing's ResourceType element, and the item type is
        /// taken from the folder.
        /// </summary>
        public Resource(Folder folder, string name, string id, string type)
            : base(folder, name, id)
        {
            ResourceType = type;
        }

        /// <summary>
        /// Needs ModifyDate and ModifyDescription set by a found revision and a non-null resource
        /// type, because XAttribute rejects null.
        /// </summary>
        public override System.Xml.Linq.XElement ToXml()
        {
            return new XElement(Type.OutputTypeName,
                new XAttribute("Name", Name),
                new XAttribute("ModificationDate", ModifyDate),
                new XAttribute("ModificationDescription", ModifyDescription),
                new XAttribute("ResourceType", ResourceType));
        }

        /// <summary>
        /// Reads from
        /// "&lt;Singular&gt;Revision/id/&lt;Singular&gt;/&lt;Id&gt;?status=&lt;status&gt;". It
        /// returns false only when the service reports no revision at that status, and it rethrows
        /// other web errors.
        /// </summary>
        internal override bool ReadRevision(RestInterface connection, string status)
        {
            string path = Type.Singular + "Revision/id/" + Type.Singular + "/" + this.Id + "?status=" + status;
            try
            {
                connection.UPDATE(path, Type.Singular + "Revision", (element) =>
                    {
                        this.ModifyDate = element.Element(RestInterface.Ns + "ModifyDate").Value;
                        this.ModifyDescription = element.Element(RestInterface.Ns + "Description").Value.Replace("\r", "\\r").Replace("\n", "\\n");
                    });
            }
            catch (WebException e)
            {
                if (RestInterface.IsRevisionNotFound(e))
                {
                    // this item does not have the requested status
                    return false;
                }
                throw;
            }
            return true;
        }
    }
}
