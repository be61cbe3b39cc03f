/*
 * Lists the document templates of a container and keeps only those that have a revision at the
 * requested status. The folder's type is fixed to the project's document template type.
 * Folder.ReadFolder builds the listing path from that type and calls this ReadItems override,
 * which creates DocumentTemplate objects in place of plain items.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;

namespace GetProjectListing
{
    internal class DocumentTemplatesFolder : Folder
    {
        /// <summary>
        /// The id is null, so Folder.ReadFolder takes the project or the parent's id as the
        /// container, depending on the type's RootInProject flag.
        /// </summary>
        public DocumentTemplatesFolder(Folder parent, string name) : base(parent, name, null, GetProjectListing.Project.Documenttemplate)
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
                            var contain = new DocumentTemplate(this,
                                item.Element(RestInterface.Ns + "Name").Value,
                                item.Element(RestInterface.Ns + "Id").Value);
                            if (contain.ReadItem(connection, status))
                            {
                                this.Items.Add(contain);
                            }
                        }
                    });
        }
    }
}
