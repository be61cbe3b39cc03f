/*
 * Lists a container's libraries, each with its level, and keeps only those that have a revision at
 * the requested status. The type is fixed to the project's library type, and Folder.ReadFolder
 * calls this ReadItems override.
 */
using System;
using System.Xml.Linq;

namespace GetProjectListing
{
    internal class LibraryFolder : Folder
    {
        public LibraryFolder(Folder parent, string name) : base(parent, name, null, GetProjectListing.Project.Library)
        {
        }

        internal override void ReadItems(RestInterface connection, string uriPath, string status)
        {
            if (uriPath != null)
                connection.UPDATE(uriPath, this.Type.Plural,
                    (element) =>
                    {
                        foreach (var item in element.Elements(RestInterface.Ns + this.Type.Singular))
                        {
                            // Each listed entry needs Name, Id and Level children; a missing one
                            // makes Element return null, and reading its Value throws.
                            var contain = new Library(this, 
                                item.Element(RestInterface.Ns + "Name").Value,
                                item.Element(RestInterface.Ns + "Id").Value,
                                item.Element(RestInterface.Ns + "Level").Value);
                            if (contain.ReadItem(connection, status))
                            {
                                this.Items.Add(contain);
                            }
                        }
                    });
        }
    }
}
