/*
 * Exposes the repository calls for include folders as static methods on the data-contract types.
 * Each method forwards to a generic helper on Objects with ClassIds.IncludesFolder, which tells
 * the shared code which kind of folder it is acting on. Includefolder reads, creates, renames and
 * pastes into a single folder, and IncludefolderCollection lists the include folders under a
 * parent given either by class and id or by project and path. No state is kept between calls, and
 * every method works under the authentication handle passed in.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// An include folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Includefolder : RepositoryObject
    {
        public static ResultWithWarning ChangeIncludefolderName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.IncludesFolder, id, name);
        }

        public static IObjectFactory<Includefolder> Factory
        {
            // A new FolderFactory is built on every read of this property, tied to the
            // include-folder class id and the shared folder getter.
            get { return new FolderFactory<Includefolder>(ClassIds.IncludesFolder, NativeMethods.GetFolder); }
        }

        public static Includefolder IncludefolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Includefolder>(authenticationHandle, ClassIds.IncludesFolder, id, NativeMethods.GetFolder);
        }

        public static Includefolder NewIncludefolderInFolder(AuthenticationHandle authenticationHandle, string folderId, string name)
        {
            // The parent here is another include folder, so its class id is passed both as the
            // parent class and as the class of the new folder; the project variant below differs
            // only in the parent class.
            return Objects.NewFolder<Includefolder>(authenticationHandle, ClassIds.IncludesFolder, folderId, ClassIds.IncludesFolder, name, NativeMethods.GetFolder);
        }

        public static Includefolder NewIncludefolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            return Objects.NewFolder<Includefolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.IncludesFolder, name, NativeMethods.GetFolder);
        }

        public static ResultWithWarning PasteInIncludefolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.IncludesFolder, id);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Includefolders", ItemName = "Includefolder")]
    public partial class IncludefolderCollection : List<Includefolder>
    {
        public static IncludefolderCollection IncludefolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            // The parent reference is kept in a local because the native call takes it by ref,
            // which needs a variable; the lambda captures it and passes that same variable each
            // time it runs.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<IncludefolderCollection, Includefolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollection(s, ref parent, ClassIds.IncludesFolder, includeDeleted, out n, out a));
        }

        public static IncludefolderCollection IncludefolderCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // This is the same listing addressed by project and path, and the folder class id
            // narrows the shared path call to include folders.
            return Objects.List<IncludefolderCollection, Includefolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FolderCollectionPath(s, project, path, ClassIds.IncludesFolder, includeDeleted, out n, out a));
        }
    }
}
