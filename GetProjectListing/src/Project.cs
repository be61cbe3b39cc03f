/*
 * Models one project as a fixed tree of folders, each tied to an item type. ReadFolders builds
 * that tree and then has each top folder read its contents for the given status. ToXml writes the
 * project with its folders sorted by name. The static ItemType descriptors are shared by every
 * project and reused when the folders are built.
 */
namespace GetProjectListing
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Project objects represent Projects in PVi.
    /// </summary>
    internal class Project : RepositoryObject
    {
        /// <summary>
        /// Shared, read-only descriptors passed to folders; Mastertemplate uses the name
        /// "Mastertemplatecode", which is also one of the names DocumentTemplate matches when
        /// finding a source.
        /// </summary>
        public static readonly ItemType Brand = new ItemType("Brand", "Brandfolder", "Brandfolders", true, false, true);
        public static readonly ItemType Contentwizard = new ItemType("Contentwizard");
        public static readonly ItemType Culture = new ItemType("Culture", false);
        public static readonly ItemType Databackbone = new ItemType("Databackbone", false);
        public static readonly ItemType Documentationdocument = new ItemType("Documentationdocument", "DocumentationFolder", "Documentationfolders", true, true, true);
        public static readonly ItemType Documenttemplate = new ItemType("Documenttemplate", false);
        public static readonly ItemType Envelope = new ItemType("Envelope", false);
        public static readonly ItemType Fieldset = new ItemType("Fieldset");
        public static readonly ItemType Form = new ItemType("Form");
        public static readonly ItemType Letterbook = new ItemType("Letterbook", false);
        public static readonly ItemType Library = new ItemType("Library", "Library", "Libraries", false, true, true);
        public static readonly ItemType Mastertemplate = new ItemType("Mastertemplatecode");
        public static readonly ItemType Metadata = new ItemType("Metadata", false, true, true);
        public static readonly ItemType Pagestyle = new ItemType("Pagestyle", "Brandfolder", "Brandfolders", false, true, false);
        public static readonly ItemType Quickdocument = new ItemType("Quickdocument", false);
        public static readonly ItemType Resource = new ItemType("Resource", false);
        public static readonly ItemType Staticdocument = new ItemType("Staticdocument", false);
        public static readonly ItemType Stylesheet = new ItemType("Stylesheet", "Brandfolder", "Brandfolders", false, true, false);
        public static readonly ItemType Textblock = new ItemType("Textblock");
        public static readonly ItemType View = new ItemType("View");
        public static readonly ItemType Empty = new ItemType(string.Empty);
        
        public Project(ProjectGroup parent, string name, string id)
            : base(parent, name, id)
        {
        }

        /// <summary>
        /// Null until ReadFolders runs, so ToXml needs ReadFolders to have been called first.
        /// </summary>
        public List<Folder> Folders { get; private set; }

        public void ReadFolders(RestInterface connection, string status)
        {
            // In the Content folder, document templates and resources go through their own Add
            // methods instead of AddSubfolder.
            Folder folder = new Folder(this, "Content");
            folder.AddSubfolder("Views", Project.View);
            folder.AddSubfolder("Forms", Project.Form);
            folder.AddSubfolder("Textblocks", Project.Textblock);
            folder.AddSubfolder("Contentwizards", Project.Contentwizard);
            folder.AddDocumentTemplatesFolder("Documenttemplates");
            folder.AddSubfolder("Letterbooks", Project.Letterbook);
            folder.AddSubfolder("Quickdocuments", Project.Quickdocument);
            folder.AddSubfolder("Staticdocuments", Project.Staticdocument);
            folder.AddSubfolder("Envelopes", Project.Envelope);
            folder.AddResourcesFolder("Resources");
            folder.AddSubfolder("Metadata", Project.Metadata);

            Folder data = new Folder(this, "Data");
            data.AddSubfolder("Fieldsets", Project.Fieldset);
            data.AddItem("Databackbone", Project.Databackbone);
            
            // Unlike Content and Data, the Mastertemplates folder itself is given an item type.
            Folder mastertemplates = new Folder(this, "Mastertemplates", Project.Mastertemplate);
            mastertemplates.AddSubfolder("Documentation", Project.Documentationdocument);
            mastertemplates.AddLibraryFolder("Libraries");

            StylingFolder stylingFolder = new StylingFolder(this);
            // This order sets only the order in which folders are read; output order comes from
            // the name sort in ToXml.
            Folders = new List<Folder> { folder, mastertemplates, data, stylingFolder };            

            foreach (Folder f in Folders)
            {
                // Folders are read one after another, so an exception in one stops the reading of
                // those after it.
                f.ReadFolder(connection, status);
            }
        }

        public override XElement ToXml()
        {
            XElement project = new XElement("Project", new XAttribute("Name", this.Name));
            // Sorting by name makes the output order independent of the order in which folders
            // were built.
            foreach (Folder f in Folders.OrderBy(o => o.Name))
            {
                project.Add(f.ToXml());
            }

            return project;
        }
    }
}
