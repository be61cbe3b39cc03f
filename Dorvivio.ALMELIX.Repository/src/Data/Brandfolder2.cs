/*
 * Exposes the same brand folders as Brandfolder under a second type. Reads, creation and listing
 * use the same ClassIds.Brandfolder and NativeMethods.GetBrandFolder, so only the type the Objects
 * helpers build differs. The collection keeps the data-contract names Brandfolders and
 * Brandfolder, so its serialized form is named like BrandfolderCollection's.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A brand folder of a project, as v2 clients see it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Brandfolder2 : RepositoryObject
    {
        public static Brandfolder2 BrandfolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Brandfolder2>(authenticationHandle, ClassIds.Brandfolder, id, NativeMethods.GetBrandFolder);
        }

        public static Brandfolder2 NewBrandfolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            // Creation always targets a project parent, and the result is read back as a
            // Brandfolder2 rather than a Brandfolder.
            return Objects.NewFolder<Brandfolder2>(authenticationHandle, ClassIds.Project, projectId, ClassIds.Brandfolder, name, NativeMethods.GetBrandFolder);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Brandfolders", ItemName = "Brandfolder")]
    public partial class Brandfolder2Collection : List<Brandfolder2>
    {
        public static Brandfolder2Collection Brandfolder2CollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // This makes the same native listing call as BrandfolderCollection; the local parent
            // lets the lambda pass it by ref.
            return Objects.List<Brandfolder2Collection, Brandfolder2>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.BrandFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }
}
