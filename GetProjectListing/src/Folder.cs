/*
 * Builds a tree of containers in a project and fills it from the REST service. A caller may first
 * add subfolders and items by hand. ReadFolder then resolves those items, lists the container's
 * items and subfolders from the server, and recurses into each child folder, so the tree grows as
 * it is read. Hand-added folders are moved to PriorityFolders because listing replaces Folders
 * with the server's result. ToXml then writes the tree with each level sorted by name.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Linq;

namespace GetProjectListing
{
    /// <summary>
    /// Represents a supported container in a project.
    /// </summary>
    internal class Folder : RepositoryObject
    {
        /// <summary>
        /// After ReadFolder this holds only items whose revision at the requested status was found.
        /// </summary>
        public List<Item> Items { get; protected set; }
        /// <summary>
        /// Stays null unless ReadFolder moved hand-added folders here before listing replaced
        /// Folders; these folders are read and written before the ones in Folders.
        /// </summary>
        public List<Folder> PriorityFolders { get; protected set; }
        public List<Folder> Folders { get; protected set; }
        public ItemType Type { get; protected set; }
        public Project Project { get; protected set; }

        public Folder(Project parent, string name) : this(parent, name, (ItemType)null) {}

        /// <summary>
        /// Top-level folder directly under a project; with a null Type, ReadFolder only reads
        /// hand-added items and child folders.
        /// </summary>
        public Folder(Project parent, string name, ItemType type) : base(parent, name, null)
        {
            Type = type;
            Items = new List<Item>();
            Folders = new List<Folder>();
            this.Project = parent;
        }

        /// <summary>
        /// A null type makes the folder inherit its parent's type, which is how listed subfolders
        /// share their parent's listing paths.
        /// </summary>
        public Folder(Folder parent, string name, string id, ItemType type) : base(parent, name, id)
        {
            if (type != null)
            {
                Type = type;
            }
            else
            {
                Type = parent.Type;
            }
            Items = new List<Item>();
            Folders = new List<Folder>();
            this.PriorityFolders = null;
            this.Project = parent.Project;
        }

        public Folder(Folder parent, string name, string id) : this(parent, name, id, null) { }

        /// <summary>
        /// The Add methods must run before ReadFolder, whose listing step replaces Folders; folders
        /// added here survive that step through PriorityFolders.
        /// </summary>
        public Folder AddLibraryFolder(string name)
        {
            Folder folder = new LibraryFolder(this, name);
            Folders.Add(folder);
            return folder;
        }

        public Folder AddResourcesFolder(string name)
        {
            Folder folder = new ResourcesFolder(this, name);
            Folders.Add(folder);
            return folder;
        }

        public Folder AddDocumentTemplatesFolder(string name)
        {
            Folder folder = new DocumentTemplatesFolder(this, name);
            Folders.Add(folder);
            return folder;
        }

        public Folder AddSubfolder(string name, ItemType type)
        {
            Folder folder = new Folder(this, name, null, type);
            Folders.Add(folder);
            return folder;
        }

        /// <summary>
        /// The item has no id yet; Item.ReadItem looks it up by type within the project when the
        /// folder is read.
        /// </summary>
        public Item AddItem(string name, ItemType type)
        {
            Item item = new Item(this, name, type); 
            Items.Add(item);
            return item;
        }

        public virtual void ReadFolder(RestInterface connection, string status)
        {
            // Items added by hand are read first, and left out when they have no revision at the
            // requested status; items found through listing are read as they are added.
            Items.RemoveAll(item => !item.ReadItem(connection, status));
            if (this.Type != null)
            {
                // For a type named "Category" and Id "7" this gives "CategoryFolder/7".
                string containerid = this.Type.FolderSingular + "/" + this.Id;
                // Folders without an id, which are the typed folders and those added by hand, use
                // the project as container when the type is rooted there, and otherwise the
                // parent's id.
                if (this.Id == null)
                {
                    if (this.Type.RootInProject)
                    {
                        containerid = "project/" + this.Project.Id;
                    }
                    else
                    {
                        containerid = this.Type.FolderSingular + "/" + this.Parent.Id;
                    }
                }
                if (this.Type.Items)
                {
                    // With the example above, items are listed from
                    // "Categories/id/CategoryFolder/7".
                    ReadItems(connection, this.Type.Plural + "/id/" + containerid, status);
                }
                if (this.Type.Folders)
                {
                    // FindSubFolders replaces Folders, so hand-added folders must be moved aside
                    // first or they would be lost.
                    if (this.Folders.Count() > 0)
                    {
                        this.PriorityFolders = this.Folders;
                    }
                    // Listed subfolders inherit this folder's type, and each one reads its own
                    // contents through the loop below.
                    FindSubFolders(connection, this.Type.FolderPlural + "/id/" + containerid);
                }
            }
            if (PriorityFolders != null)
            {
                foreach (var folder in PriorityFolders)
                {
                    folder.ReadFolder(connection, status);
                }
            }
            // Folders now holds the listed subfolders when the type has folders, and otherwise the
            // hand-added ones.
            foreach (var folder in Folders)
            {
                folder.ReadFolder(connection, status);
            }
        }

        public override System.Xml.Linq.XElement ToXml()
        {
            XElement elem;
            Folder parentFolder = Parent as Folder;
            // A folder whose type differs from its parent's, or whose parent is not a folder,
            // becomes an element named after the folder, so its Name must be a valid XML name. A
            // nested folder of the same type becomes a Folder element with a Name attribute.
            if (parentFolder == null || this.Type != parentFolder.Type)
            {
                elem = new XElement(Name);
            }
            else
            {
                elem = new XElement("Folder", new XAttribute("Name", Name));
            }

            // Children are written in name order: priority folders first, then listed folders,
            // then items.
            if (PriorityFolders != null)
            {
                foreach (var folder in PriorityFolders.OrderBy(o => o.Name))
                {
                    elem.Add(folder.ToXml());
                }
            }
            foreach (var folder in Folders.OrderBy(o => o.Name))
            {
                elem.Add(folder.ToXml());
            }
            foreach (var item in Items.OrderBy(o => o.Name))
            {
                elem.Add(item.ToXml());
            }
            return elem;
        }

        /// <summary>
        /// Each child element named by the type's Singular supplies an item's Name and Id. An item
        /// is kept only if ReadItem finds a revision, which costs one or two more requests per
        /// item. Subclasses override this method to create their own item types.
        /// </summary>
        internal virtual void ReadItems(RestInterface connection, string uriPath, string status)
        {
            if (uriPath != null)
                connection.UPDATE(uriPath, this.Type.Plural,
                    (element) =>
                    {
                        foreach (var item in element.Elements(RestInterface.Ns + this.Type.Singular))
                        {
                            var contain = new Item(this, item.Element(RestInterface.Ns + "Name").Value,
                                item.Element(RestInterface.Ns + "Id").Value);
                            if (contain.ReadItem(connection, status))
                            {
                                this.Items.Add(contain);
                            }
                        }
                    });
        }

        /// <summary>
        /// Replaces Folders with a new list holding one folder per listed element, each inheriting
        /// this folder's type; these folders are not read here.
        /// </summary>
        private void FindSubFolders(RestInterface connection, string uriPath)
        {
            this.Folders = connection.GET<List<Folder>>(uriPath, this.Type.FolderPlural,
                (element) =>
                {
                    var containerList = new List<Folder>();
                    foreach (var folder in element.Elements(RestInterface.Ns + this.Type.FolderSingular))
                    {
                        var sub = new Folder(this, folder.Element(RestInterface.Ns + "Name").Value,
                            folder.Element(RestInterface.Ns + "Id").Value);
                        containerList.Add(sub);
                    }
                    return containerList;
                });
        }
    }
}
