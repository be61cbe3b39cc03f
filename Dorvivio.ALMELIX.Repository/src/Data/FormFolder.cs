/*
 * Exposes form folder operations as static calls on the shared Objects helpers. Each call passes
 * ClassIds.FormFolder and GetFormFolder so that results come back as FormFolder. The folder class
 * renames, deletes, reads, creates folders inside a folder or a project, and pastes. The
 * collection class lists subfolders by parent reference or by path.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A form folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FormFolder : RepositoryObject
    {
        /// <summary>
        /// Returns a ResultWithWarning, not the renamed folder.
        /// </summary>
        public static ResultWithWarning ChangeFormFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.FormFolder, id, name);
        }

        /// <summary>
        /// Reads the folder back through GetFormFolder, so the caller gets a FormFolder.
        /// </summary>
        public static FormFolder DeleteFormFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<FormFolder>(authenticationHandle, ClassIds.FormFolder, id, NativeMethods.GetFormFolder);
        }

        public static FormFolder FormFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<FormFolder>(authenticationHandle, ClassIds.FormFolder, id, NativeMethods.GetFormFolder);
        }

        /// <summary>
        /// The first class id is the parent's class and the second the kind of folder made. Here
        /// both are FormFolder; the project variant below only swaps the parent class for
        /// ClassIds.Project.
        /// </summary>
        public static FormFolder NewFormFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            return Objects.NewFolder<FormFolder>(authenticationHandle, ClassIds.FormFolder, folderId, ClassIds.FormFolder, name, NativeMethods.GetFormFolder);
        }

        public static FormFolder NewFormFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            return Objects.NewFolder<FormFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.FormFolder, name, NativeMethods.GetFormFolder);
        }

        /// <summary>
        /// Pastes into the folder with the given id and returns a ResultWithWarning.
        /// </summary>
        public static ResultWithWarning PasteInFormFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.FormFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "FormFolders", ItemName = "FormFolder")]
    public partial class FormFolderCollection : List<FormFolder>
    {
        public static FormFolderCollection FormFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // parent is a local so the lambda can pass it by ref; the caller's class id lets a
            // project or a folder be listed.
            return Objects.List<FormFolderCollection, FormFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FormFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }

        public static FormFolderCollection FormFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Lists by project and path, with the same includeDeleted filter.
            return Objects.List<FormFolderCollection, FormFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FormFolderCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }
}
