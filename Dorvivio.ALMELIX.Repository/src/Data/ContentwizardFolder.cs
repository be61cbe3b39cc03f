/*
 * Gives contentwizard folders their rename, read, delete and paste calls and their listings. Each
 * is a thin call on the Objects helpers under ClassIds.ContentwizardFolder. Read and delete pass
 * NativeMethods.GetContentwizardFolder so the helper can return a ContentwizardFolder, while
 * rename and paste return a ResultWithWarning. The collection lists folders under a parent given
 * either as a class id and id or as a project and path.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A contentwizard folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ContentwizardFolder : RepositoryObject
    {
        public static ResultWithWarning ChangeContentwizardFolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.ContentwizardFolder, id, name);
        }

        public static ContentwizardFolder ContentwizardFolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<ContentwizardFolder>(authenticationHandle, ClassIds.ContentwizardFolder, id, NativeMethods.GetContentwizardFolder);
        }

        public static ContentwizardFolder DeleteContentwizardFolder(AuthenticationHandle authenticationHandle, string id)
        {
            // Delete returns a ContentwizardFolder built with the folder getter rather than a
            // status result.
            return Objects.Delete<ContentwizardFolder>(authenticationHandle, ClassIds.ContentwizardFolder, id, NativeMethods.GetContentwizardFolder);
        }

        public static ResultWithWarning PasteInContentwizardFolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.ContentwizardFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ContentwizardFolders", ItemName = "ContentwizardFolder")]
    public partial class ContentwizardFolderCollection : List<ContentwizardFolder>
    {
        public static ContentwizardFolderCollection ContentwizardFolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // parent is a captured local so the lambda can pass it by ref to the native listing.
            return Objects.List<ContentwizardFolderCollection, ContentwizardFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ContentwizardFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }

        public static ContentwizardFolderCollection ContentwizardFolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path form sends the project and path strings as they are, with no ObjectRef.
            return Objects.List<ContentwizardFolderCollection, ContentwizardFolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ContentwizardFolderCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }
}
