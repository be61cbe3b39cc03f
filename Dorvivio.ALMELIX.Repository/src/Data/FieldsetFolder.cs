/*
 * Exposes fieldset folder operations as static calls on the shared Objects helpers. Each call
 * passes ClassIds.FieldsetFolder and GetFieldsetFolder so that results come back as
 * FieldsetFolder. The folder class adds creation inside a folder or a project, pasting and a
 * factory property, and the collection class lists subfolders by parent reference or by path.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A fieldset folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FieldsetFolder : RepositoryObject
    {
        /// <summary>
        /// Returns a ResultWithWarning, not the renamed folder.
        /// </summary>
        public static ResultWithWarning ChangeFieldsetFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.FieldsetFolder, id, name);
        }

        /// <summary>
        /// Each read builds a new FolderFactory bound to ClassIds.FieldsetFolder and
        /// GetFieldsetFolder; nothing is cached, so two reads give two distinct factory objects.
        /// </summary>
        public static IObjectFactory<FieldsetFolder> Factory
        {
            get { return new FolderFactory<FieldsetFolder>(ClassIds.FieldsetFolder, NativeMethods.GetFieldsetFolder); }
        }

        public static FieldsetFolder FieldsetFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<FieldsetFolder>(authenticationHandle, ClassIds.FieldsetFolder, id, NativeMethods.GetFieldsetFolder);
        }

        /// <summary>
        /// The first class id names the parent's class and the second the kind of folder made. Here
        /// both are FieldsetFolder; NewFieldsetFolderInProject differs only in passing
        /// ClassIds.Project as the parent class.
        /// </summary>
        public static FieldsetFolder NewFieldsetFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            return Objects.NewFolder<FieldsetFolder>(authenticationHandle, ClassIds.FieldsetFolder, folderId, ClassIds.FieldsetFolder, name, NativeMethods.GetFieldsetFolder);
        }

        public static FieldsetFolder NewFieldsetFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            return Objects.NewFolder<FieldsetFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.FieldsetFolder, name, NativeMethods.GetFieldsetFolder);
        }

        /// <summary>
        /// Pastes into the folder with the given id and returns a ResultWithWarning rather than a
        /// folder.
        /// </summary>
        public static ResultWithWarning PasteInFieldsetFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.FieldsetFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "FieldsetFolders", ItemName = "FieldsetFolder")]
    public partial class FieldsetFolderCollection : List<FieldsetFolder>
    {
        public static FieldsetFolderCollection FieldsetFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // parent is a local so the lambda can pass it by ref; the caller's class id lets the
            // same call list under a project or a folder.
            return Objects.List<FieldsetFolderCollection, FieldsetFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FieldsetFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }

        public static FieldsetFolderCollection FieldsetFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Lists by project and path instead of a parent reference, with the same
            // includeDeleted filter.
            return Objects.List<FieldsetFolderCollection, FieldsetFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FieldsetFolderCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }
}
