/*
 * An item that also carries a library level. LibraryFolder reads the level from the listing, and
 * ToXml writes it as an extra LibraryLevel attribute.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;

namespace GetProjectListing
{
    /// <summary>
    /// Represents a library in a project.
    /// </summary>
    internal class Library : Item
    {
        public string LibraryLevel { get; private set; }

        /// <summary>
        /// The level comes from the listing's Level element, and the type is taken from the folder.
        /// </summary>
        public Library(Folder folder, string name, string id, string level) : base(folder, name, id)
        {
            LibraryLevel = level;
        }

        /// <summary>
        /// Needs ModifyDate and ModifyDescription set by a found revision and a non-null level,
        /// because XAttribute rejects null.
        /// </summary>
        public override System.Xml.Linq.XElement ToXml()
        {
            return new XElement(Type.OutputTypeName,
                 new XAttribute("Name", Name),
                 new XAttribute("ModificationDate", ModifyDate),
                 new XAttribute("ModificationDescription", ModifyDescription),
                 new XAttribute("LibraryLevel", LibraryLevel));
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
