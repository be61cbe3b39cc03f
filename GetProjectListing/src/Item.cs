/*
 * Holds one listed or hand-added item and fetches its revision details at a given status. ReadItem
 * first resolves a missing id and then reads the revision, falling back from "accepted" to
 * "published". ToXml writes the values that reading stored.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Net;


namespace GetProjectListing
{
    /// <summary>
    /// Represents a code container in a project.
    /// </summary>
    internal class Item : RepositoryObject
    {
        public string ModifyDate { get; set; }
        public string ModifyDescription { get; set; }
        public ItemType Type { get; private set; }

        /// <summary>
        /// Listed items take their type from the containing folder.
        /// </summary>
        public Item(Folder folder, string name, string id) : base(folder, name, id)
        {
            Type = folder.Type;
        }

        /// <summary>
        /// Used for hand-added items, which have no id yet, so ReadItem must resolve it.
        /// </summary>
        public Item(Folder folder, string name, ItemType type) : this(folder, name, (string)null)
        {
            Type = type;
        }

        /// <summary>
        /// Returns true only when a revision was found, and callers drop items that return false.
        /// The parent must be a Folder, because the project id is taken through it.
        /// </summary>
        public bool ReadItem(RestInterface connection, string status)
        {
            if (this.Id == null)
            {
                // For example "Category/id/project/42"; Id, Name and FullPath are then replaced
                // from the response.
                string path = this.Type.Singular + "/id/project/" + ((Folder)this.Parent).Project.Id;
                connection.UPDATE(path, this.Type.Singular, (element) =>
                    {
                        this.Id = element.Element(RestInterface.Ns + "Id").Value;
                        this.Name = element.Element(RestInterface.Ns + "Name").Value;
                        this.FullPath = this.Parent.FullPath + "/" + this.Name;
                    });
            }
            bool found = ReadRevision(connection, status);
            // Only the exact, case-sensitive status "accepted" falls back to "published".
            if (!found && status.Equals("accepted", StringComparison.Ordinal))
            {
                found = ReadRevision(connection, "published");
            }
            return found;
        }

        public override XElement ToXml()
        {
            // Needs a successful ReadRevision first, because XAttribute rejects a null value.
            return new XElement(Type.OutputTypeName, 
                new XAttribute("Name", Name),
                new XAttribute("ModificationDate", ModifyDate),
                new XAttribute("ModificationDescription", ModifyDescription));
        }

        internal virtual bool ReadRevision(RestInterface connection, string status)
        {
            // For type "Category", Id "7" and status "accepted" this gives
            // "CategoryRevision/id/Category/7?status=accepted".
            string path = Type.Singular + "Revision/id/" + Type.Singular + "/" + this.Id + "?status=" + status;
            try
            {
                connection.UPDATE(path, Type.Singular + "Revision", (element) =>
                    {
                        this.ModifyDate = element.Element(RestInterface.Ns + "ModifyDate").Value;
                        // Line breaks become the literal two-character text \r and \n, so the
                        // description stays on one line in the attribute.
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
                // Any other web error is rethrown with its stack trace intact and ends the run.
                throw;
            }
            return true;
        }
    }
}
