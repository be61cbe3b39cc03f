/*
 * Gives view folders static entry points for renaming, creating, pasting, looking up and listing,
 * each forwarding to the shared Objects helpers with ClassIds.ViewFolder and, for typed results,
 * NativeMethods.GetViewFolder. Factory exposes the same class id and getter as a FolderFactory.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A view folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ViewFolder : RepositoryObject
    {
        public static ResultWithWarning ChangeViewFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.ViewFolder, id, name);
        }

        public static IObjectFactory<ViewFolder> Factory
        {
            // A new FolderFactory is built on every read of the property, so callers never share
            // one instance.
            get { return new FolderFactory<ViewFolder>(ClassIds.ViewFolder, NativeMethods.GetViewFolder); }
        }

        public static ViewFolder NewViewFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            // The two creation methods differ only in the parent: here a folder id with
            // ClassIds.ViewFolder, below a project id with ClassIds.Project. In both, the class of
            // the new object is ViewFolder.
            return Objects.NewFolder<ViewFolder>(authenticationHandle, ClassIds.ViewFolder, folderId, ClassIds.ViewFolder, name, NativeMethods.GetViewFolder);
        }

        public static ViewFolder NewViewFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            return Objects.NewFolder<ViewFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.ViewFolder, name, NativeMethods.GetViewFolder);
        }

        public static ResultWithWarning PasteInViewFolder(AuthenticationHandle authenticationHandle, string id)
        {
            // Paste targets the folder given by its id, using the ViewFolder class id.
            return Objects.Paste(authenticationHandle, ClassIds.ViewFolder, id);
        }

        public static ViewFolder ViewFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<ViewFolder>(authenticationHandle, ClassIds.ViewFolder, id, NativeMethods.GetViewFolder);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ViewFolders", ItemName = "ViewFolder")]
    public partial class ViewFolderCollection : List<ViewFolder>
    {
        public static ViewFolderCollection ViewFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // The parent reference is built once and passed by ref to the native listing call
            // inside the explicitly typed lambda.
            return Objects.List<ViewFolderCollection, ViewFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ViewFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }

        public static ViewFolderCollection ViewFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path variant locates the folders by project and path strings rather than by a
            // parent reference.
            return Objects.List<ViewFolderCollection, ViewFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ViewFolderCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }
}
