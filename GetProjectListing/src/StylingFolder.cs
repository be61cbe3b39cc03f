/*
 * Reads the styling tree of a project: one folder per listed theme, each with fixed "pagestyle"
 * and "stylesheet" children. These children take the theme's id but their own types. ReadFolder
 * replaces Folder.ReadFolder completely, so no items or hand-added folders are read at this level
 * or the theme level. Only the two children of each theme are read, through the normal
 * Folder.ReadFolder.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;

namespace GetProjectListing
{
    internal class StylingFolder : Folder
    {
        /// <summary>
        /// The parent is the project, so ToXml writes this as a Styling element. Themes share its
        /// type and become Folder elements, while the two children differ in type and are written
        /// as pagestyle and stylesheet.
        /// </summary>
        public StylingFolder(Project parent)
            : base(parent, "Styling", GetProjectListing.Project.Brand)
        {
        }

        public override void ReadFolder(RestInterface connection, string status)
        {
            string containerid = "project/" + this.Project.Id;
            // Read subfolders
            FindSubFolders(connection, this.Type.FolderPlural + "/id/" + containerid);
            foreach (Folder folder in Folders)
            {
                foreach (Folder sub in folder.Folders)
                {
                    sub.ReadFolder(connection, status);
                }
            }
        }

        /// <summary>
        /// Folder's FindSubFolders is private, so this class has its own, which replaces Folders
        /// with the themes.
        /// </summary>
        private void FindSubFolders(RestInterface connection, string uriPath)
        {
            this.Folders = connection.GET<List<Folder>>(uriPath, this.Type.FolderPlural,
                (element) =>
                {
                    var containerList = new List<Folder>();
                    foreach (var folder in element.Elements(RestInterface.Ns + this.Type.FolderSingular))
                    {
                        var theme = new Folder( this,
                            folder.Element(RestInterface.Ns + "Name").Value,
                            folder.Element(RestInterface.Ns + "Id").Value, GetProjectListing.Project.Brand);
                        // Because the child shares the theme's id, its ReadFolder lists from the
                        // Pagestyle type's FolderSingular followed by "/" and the theme id.
                        var pagestyle = new Folder(theme, "pagestyle", theme.Id, GetProjectListing.Project.Pagestyle);
                        theme.Folders.Add(pagestyle);
                        var stylesheet = new Folder(theme, "stylesheet", theme.Id, GetProjectListing.Project.Stylesheet);
                        theme.Folders.Add(stylesheet);
                        containerList.Add(theme);
                    }
                    return containerList;
                });
        }
    }
}
