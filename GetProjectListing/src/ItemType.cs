/*
 * Derives the REST path segments and output element names of a repository type from its singular
 * name. The flags tell Folder.ReadFolder whether to list items and subfolders. They also say
 * whether a folder without an id is looked up under the project.
 */
using System;

namespace GetProjectListing
{
    internal class ItemType
    {
        public readonly string Plural;
        public readonly string Singular;
        public readonly string FolderPlural;
        public readonly string FolderSingular;
        public readonly string OutputTypeName;
        public readonly string OutputTypeFolderName;
        public readonly bool Folders;
        public readonly bool Items;
        public readonly bool RootInProject;

        /// <summary>
        /// Same as the one-argument form, but items are written under a different element name.
        /// </summary>
        public ItemType(string name, string xmlName) : this (name, true, true, true)
        {
            OutputTypeName = xmlName;
        }

        public ItemType(string name) : this(name, true, true, true)
        {
        }

        public ItemType(string name, bool folders) : this(name, folders, true, true)
        {
        }

        public ItemType(string name, bool folders, bool items, bool rootInProject)
        {
            Singular = name;
            // "Category" gives "Categories" and "Form" gives "Forms"; the comparison is ordinal,
            // so only a lowercase "y" counts.
            if (name.EndsWith("y", StringComparison.Ordinal))
            {
                Plural = name.Substring(0, name.Length - 1) + "ies";
            }
            else
            {
                Plural = name + "s";
            }
            // For example "CategoryFolder" and "CategoryFolders".
            FolderSingular = name + "Folder";
            FolderPlural = FolderSingular + "s";
            if (folders)
            {
                Folders = folders;
            }
            Items = items;
            RootInProject = rootInProject;
            OutputTypeName = Singular;
            OutputTypeFolderName = Singular + "Folder";
        }

        /// <summary>
        /// For types whose folder names don't follow the name + "Folder" pattern; the values set by
        /// the chained constructor are overwritten.
        /// </summary>
        public ItemType(string name, string folderSingular, string folderPlural, bool folders, bool items, bool rootInProject)
            : this(name, folders, items, rootInProject)
        {
            FolderSingular = folderSingular;
            FolderPlural = folderPlural;
        }

        private ItemType()
        {
        }
    }
}
