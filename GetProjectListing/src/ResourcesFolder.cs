/*
 * Lists a container's resources, each with its resource type, and keeps only those that have a
 * revision at the requested status. The type is fixed to the project's resource type, and
 * Folder.ReadFolder calls this ReadItems override.
 */
using System;
using System.Xml.Linq;

namespace GetProjectListing
{
    internal class ResourcesFolder : Folder
    {
        public ResourcesFolder(Folder parent, string name) : base(parent, name, null, GetProjectListing.Project.Resource)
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
                            // Each listed entry needs Name, Id and ResourceType children; a
                            // missing one makes Element return null, and reading its Value throws.
                            var contain = new Resource(this,
                                item.Element(RestInterface.Ns + "Name").Value,
                                item.Element(RestInterface.Ns + "Id").Value,
                                item.Element(RestInterface.Ns + "ResourceType").Value);
                            if (contain.ReadItem(connection, status))
                            {
                                this.Items.Add(contain);
                            }
                        }
                    });
        }
    }
}
