/*
 * Maps the corporatebrand calls onto the Objects helpers. Object-level calls use
 * ClassIds.Corporatebrand with NativeMethods.GetCorporatebrandData, and calls that return a
 * revision pass NativeMethods.GetCorporatebrandRevision. Revision-level calls address their ids
 * with ClassIds.CorporatebrandRevision. Corporatebrands are listed per project: the id form always
 * builds a project reference and the path form takes only the project. CorporatebrandContent reads
 * and saves one revision's content by revision id.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A corporatebrand of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Corporatebrand : RepositoryObject
    {
        public static ResultWithWarning ChangeCorporatebrandName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Corporatebrand, id, name);
        }

        public static Corporatebrand ChangeCorporatebrandRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // The revision is chosen by the caller's ObjectRefClass, but the returned object is
            // the corporatebrand, built with GetCorporatebrandData.
            return Objects.ChangeStatus<Corporatebrand>(authenticationHandle, ClassIds.Corporatebrand, id, revision, status, NativeMethods.GetCorporatebrandData);
        }

        public static Corporatebrand ChangeCorporatebrandRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            // There is no revision argument here; the helper gets only the id and the new status.
            return Objects.ChangeStatusTip<Corporatebrand>(authenticationHandle, ClassIds.Corporatebrand, id, status, NativeMethods.GetCorporatebrandData);
        }

        public static Corporatebrand CorporatebrandData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Corporatebrand>(authenticationHandle, ClassIds.Corporatebrand, id, NativeMethods.GetCorporatebrandData);
        }

        public static ResultWithWarning CreateNewCorporatebrand(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Corporatebrand body)
        {
            // Only body.Name is sent to the native create. The helper builds the parent reference
            // from the given class id and id and passes it into the lambda by ref.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewCorporatebrand(s, ref p, body.Name, out d));
        }

        public static Corporatebrand DeleteCorporatebrand(AuthenticationHandle authenticationHandle, string id)
        {
            // Returns the corporatebrand built with the data getter instead of a status result.
            return Objects.Delete<Corporatebrand>(authenticationHandle, ClassIds.Corporatebrand, id, NativeMethods.GetCorporatebrandData);
        }

        public static CorporatebrandRevision LockCorporatebrand(AuthenticationHandle authenticationHandle, string id)
        {
            // Lock, unlock and view return a CorporatebrandRevision, so they pass the revision
            // getter.
            return Objects.Lock<CorporatebrandRevision>(authenticationHandle, ClassIds.Corporatebrand, id, NativeMethods.GetCorporatebrandRevision);
        }

        public static Corporatebrand RejectCorporatebrand(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Corporatebrand>(authenticationHandle, ClassIds.Corporatebrand, id, reason, NativeMethods.GetCorporatebrandData);
        }

        public static CorporatebrandRevision UnlockCorporatebrand(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<CorporatebrandRevision>(authenticationHandle, ClassIds.Corporatebrand, id, NativeMethods.GetCorporatebrandRevision);
        }

        public static CorporatebrandRevision ViewCorporatebrand(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<CorporatebrandRevision>(authenticationHandle, ClassIds.Corporatebrand, id, status, userIndependent, NativeMethods.GetCorporatebrandRevision);
        }
    }

    /// <summary>
    /// A revision of a corporatebrand.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class CorporatebrandRevision : ObjectRevision
    {
        public static CorporatebrandRevision ChangeCorporatebrandRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // Here id names a revision, hence ClassIds.CorporatebrandRevision.
            return Objects.DescribeRevision<CorporatebrandRevision>(authenticationHandle, ClassIds.CorporatebrandRevision, id, description, NativeMethods.GetCorporatebrandRevision);
        }

        public static CorporatebrandRevision DeleteCorporatebrandRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<CorporatebrandRevision>(authenticationHandle, ClassIds.CorporatebrandRevision, id, NativeMethods.GetCorporatebrandRevision);
        }

        public static CorporatebrandRevision RejectCorporatebrandRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<CorporatebrandRevision>(authenticationHandle, ClassIds.CorporatebrandRevision, id, reason, NativeMethods.GetCorporatebrandRevision);
        }
    }

    /// <summary>
    /// The corporatebrands found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Corporatebrands", ItemName = "Corporatebrand")]
    public partial class CorporatebrandCollection : List<Corporatebrand>
    {
        /// <summary>
        /// The parent is always built as ClassIds.Project from projectId, whatever kind of id the
        /// caller holds.
        /// </summary>
        public static CorporatebrandCollection CorporatebrandCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            // The third native argument is always false here; only includeDeleted comes from the
            // caller.
            return Objects.List<CorporatebrandCollection, Corporatebrand>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CorporatebrandCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        public static CorporatebrandCollection CorporatebrandCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            // Names the project by string and takes no path, unlike the contentwizard path
            // listing.
            return Objects.List<CorporatebrandCollection, Corporatebrand>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CorporatebrandCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a corporatebrand.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "CorporatebrandRevisions", ItemName = "CorporatebrandRevision")]
    public partial class CorporatebrandRevisionCollection : List<CorporatebrandRevision>
    {
        public static CorporatebrandRevisionCollection CorporatebrandRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Revisions are listed under whatever parent class id and id are given, through
            // Objects.Revisions.
            return Objects.Revisions<CorporatebrandRevisionCollection, CorporatebrandRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CorporatebrandRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a corporatebrand revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class CorporatebrandContent : ObjectContent
    {
        public static CorporatebrandContent CorporatebrandContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content is addressed by revision id under ClassIds.CorporatebrandRevision.
            return Objects.Content<CorporatebrandContent>(authenticationHandle, ClassIds.CorporatebrandRevision, revisionId);
        }

        public static CorporatebrandContent SaveCorporatebrandRevision(AuthenticationHandle authenticationHandle, string revisionId, CorporatebrandContent content)
        {
            // Saves the given content against that revision and returns the helper's result.
            return Objects.Save<CorporatebrandContent>(authenticationHandle, ClassIds.CorporatebrandRevision, revisionId, content);
        }
    }
}
