/*
 * Gives a project's brand folders their repository calls. Each static method pairs a string id
 * with ClassIds.Brandfolder and hands it to a shared Objects helper. Where data comes back, the
 * method also passes NativeMethods.GetBrandFolder so the helper can build a Brandfolder. The
 * collection type lists the folders under any parent, named by class id and id.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A brand folder of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Brandfolder : RepositoryObject
    {
        public static Brandfolder BrandfolderId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Brandfolder>(authenticationHandle, ClassIds.Brandfolder, id, NativeMethods.GetBrandFolder);
        }

        public static IObjectFactory<Brandfolder> Factory
        {
            // A new FolderFactory is built on every read of this property, so nothing is cached
            // between reads.
            get { return new FolderFactory<Brandfolder>(ClassIds.Brandfolder, NativeMethods.GetBrandFolder); }
        }

        public static Brandfolder NewBrandfolderInProject(AuthenticationHandle authenticationHandle, string projectId, string name)
        {
            // The parent is always addressed as ClassIds.Project while the new folder gets
            // ClassIds.Brandfolder, and the name is passed on unchanged.
            return Objects.NewFolder<Brandfolder>(authenticationHandle, ClassIds.Project, projectId, ClassIds.Brandfolder, name, NativeMethods.GetBrandFolder);
        }

        public static ResultWithWarning PasteInBrandfolder(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Paste(authenticationHandle, ClassIds.Brandfolder, id);
        }

        public static ResultWithWarning Rename(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Brandfolder, id, name);
        }
    }

    /// <summary>
    /// The subfolders of a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Brandfolders", ItemName = "Brandfolder")]
    public partial class BrandfolderCollection : List<Brandfolder>
    {
        public static BrandfolderCollection BrandfolderCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // parent is a local captured by the lambda, which lets it be passed by ref to the
            // native listing call; the helper supplies the session and takes back the count and
            // the array pointer.
            return Objects.List<BrandfolderCollection, Brandfolder>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.BrandFolderCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }
}
