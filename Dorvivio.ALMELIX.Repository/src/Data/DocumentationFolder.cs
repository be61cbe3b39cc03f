/*
 * Static calls for documentation folders: read, rename, create under a project or another folder,
 * paste into a folder, and list subfolders. Each goes through a generic Objects helper with
 * ClassIds.DocumentationFolder as the kind of folder and reads folder data back with
 * NativeMethods.GetFolder, the reader shared by folder kinds. The Factory property hands out a
 * FolderFactory bound to the same class id and reader for code that builds folder objects
 * generically.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A documentation folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumentationFolder : RepositoryObject
    {
        public static ResultWithWarning ChangeDocumentationFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.DocumentationFolder, id, name);
        }

        public static DocumentationFolder DocumentationFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<DocumentationFolder>(authenticationHandle, ClassIds.DocumentationFolder, id, NativeMethods.GetFolder);
        }

        /// <summary>
        /// A new factory is created on every read of the property.
        /// </summary>
        public static IObjectFactory<DocumentationFolder> Factory
        {
            get { return new FolderFactory<DocumentationFolder>(ClassIds.DocumentationFolder, NativeMethods.GetFolder); }
        }

        public static DocumentationFolder NewDocumentationFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            // Both New methods pass the parent's class id first and the class of folder to make
            // second; here the parent is itself a documentation folder.
            return Objects.NewFolder<DocumentationFolder>(authenticationHandle, ClassIds.DocumentationFolder, folderId, ClassIds.DocumentationFolder, name, NativeMethods.GetFolder);
        }

        public static DocumentationFolder NewDocumentationFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            // Same call with a project as the parent, for a folder at the top of the project.
            return Objects.NewFolder<DocumentationFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.DocumentationFolder, name, NativeMethods.GetFolder);
        }

        public static ResultWithWarning PasteInDocumentationFolder(AuthenticationHandle authenticationHandle, string id)
        {
            // Only the target folder is named; the result carries any warning instead of a reread
            // folder.
            return Objects.Paste(authenticationHandle, ClassIds.DocumentationFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Documentationfolders", ItemName = "DocumentationFolder")]
    public partial class DocumentationFolderCollection : List<DocumentationFolder>
    {
        public static DocumentationFolderCollection DocumentationFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // The shared native folder list is filtered to folders of class DocumentationFolder
            // under the parent.
            return Objects.List<DocumentationFolderCollection, DocumentationFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollection(s, ref parent, ClassIds.DocumentationFolder, includeDeleted, out n, out a));
        }

        public static DocumentationFolderCollection DocumentationFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Path form: the parent is found from the project and folder path strings, with the
            // same class filter.
            return Objects.List<DocumentationFolderCollection, DocumentationFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollectionPath(s, project, path, ClassIds.DocumentationFolder, includeDeleted, out n, out a));
        }
    }
}
