/*
 * Exposes the repository calls for mastertemplatecode folders, following the same pattern as
 * include folders. The difference is that ClassIds.MastertemplatecodeFolder is the class id passed
 * to every Objects helper and native folder call. MastertemplatecodeFolder reads, creates, renames
 * and pastes into a single folder, reading folder data through the shared NativeMethods.GetFolder.
 * MastertemplatecodeFolderCollection lists such folders under a parent given by class and id or by
 * project and path. Every method is static and works under the authentication handle passed in.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A mastertemplatecode folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class MastertemplatecodeFolder : RepositoryObject
    {
        public static ResultWithWarning ChangeMastertemplatecodeFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.MastertemplatecodeFolder, id, name);
        }

        public static IObjectFactory<MastertemplatecodeFolder> Factory
        {
            // Each read creates a new FolderFactory bound to this folder class.
            get { return new FolderFactory<MastertemplatecodeFolder>(ClassIds.MastertemplatecodeFolder, NativeMethods.GetFolder); }
        }

        public static MastertemplatecodeFolder MastertemplatecodeFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<MastertemplatecodeFolder>(authenticationHandle, ClassIds.MastertemplatecodeFolder, id, NativeMethods.GetFolder);
        }

        public static MastertemplatecodeFolder NewMastertemplatecodeFolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            // The new folder is nested inside another mastertemplatecode folder, so the same class
            // id serves as both parent class and new folder class; the project variant below
            // differs only in the parent class.
            return Objects.NewFolder<MastertemplatecodeFolder>(authenticationHandle, ClassIds.MastertemplatecodeFolder, folderId, ClassIds.MastertemplatecodeFolder, name, NativeMethods.GetFolder);
        }

        public static MastertemplatecodeFolder NewMastertemplatecodeFolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            return Objects.NewFolder<MastertemplatecodeFolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.MastertemplatecodeFolder, name, NativeMethods.GetFolder);
        }

        public static ResultWithWarning PasteInMastertemplatecodeFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.MastertemplatecodeFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "MastertemplatecodeFolders", ItemName = "MastertemplatecodeFolder")]
    public partial class MastertemplatecodeFolderCollection : List<MastertemplatecodeFolder>
    {
        public static MastertemplatecodeFolderCollection MastertemplatecodeFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            // Kept in a local because the native call takes the parent by ref; the lambda captures
            // this variable.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<MastertemplatecodeFolderCollection, MastertemplatecodeFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollection(s, ref parent, ClassIds.MastertemplatecodeFolder, includeDeleted, out n, out a));
        }

        public static MastertemplatecodeFolderCollection MastertemplatecodeFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The class id argument narrows the shared folder path listing to this folder class.
            return Objects.List<MastertemplatecodeFolderCollection, MastertemplatecodeFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollectionPath(s, project, path, ClassIds.MastertemplatecodeFolder, includeDeleted, out n, out a));
        }
    }
}
