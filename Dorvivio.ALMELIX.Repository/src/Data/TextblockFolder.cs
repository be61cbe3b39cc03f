/*
 * Exposes textblock folder operations as static methods that pass the TextblockFolder class id to
 * the shared Objects helpers. Calls returning a folder also pass NativeMethods.GetTextblockFolder
 * as the reader. New folders can sit under another folder or directly under a project, and listing
 * wraps the native call in a lambda for Objects.List.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A textblock folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class TextblockFolder : RepositoryObject
    {
        public static ResultWithWarning ChangeTextblockFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.TextblockFolder, id, name);
        }

        public static TextblockFolder DeleteTextblockFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<TextblockFolder>(authenticationHandle, ClassIds.TextblockFolder, id, NativeMethods.GetTextblockFolder);
        }

        public static TextblockFolder NewTextblockFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            // The parent is another textblock folder. Both creation methods make a
            // TextblockFolder, and only the parent class id differs.
            return Objects.NewFolder<TextblockFolder>(authenticationHandle, ClassIds.TextblockFolder, folderId, ClassIds.TextblockFolder, name, NativeMethods.GetTextblockFolder);
        }

        public static TextblockFolder NewTextblockFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            // The parent is the project itself.
            return Objects.NewFolder<TextblockFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.TextblockFolder, name, NativeMethods.GetTextblockFolder);
        }

        public static ResultWithWarning PasteInTextblockFolder(AuthenticationHandle authenticationHandle, string id)
        {
            // Pastes into the folder named by id and returns a ResultWithWarning instead of the
            // folder.
            return Objects.Paste(authenticationHandle, ClassIds.TextblockFolder, id);
        }

        public static TextblockFolder TextblockFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<TextblockFolder>(authenticationHandle, ClassIds.TextblockFolder, id, NativeMethods.GetTextblockFolder);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "TextblockFolders", ItemName = "TextblockFolder")]
    public partial class TextblockFolderCollection : List<TextblockFolder>
    {
        /// <summary>
        /// parentClassId decides whether a project or a folder is listed; the parent is a local so
        /// the lambda can pass it by ref.
        /// </summary>
        public static TextblockFolderCollection TextblockFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<TextblockFolderCollection, TextblockFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }

        public static TextblockFolderCollection TextblockFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Looks the folders up by the project and path strings instead of an object reference.
            return Objects.List<TextblockFolderCollection, TextblockFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockFolderCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }
}
