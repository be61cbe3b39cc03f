/*
 * Wraps the repository calls for letterbooks, their revisions and their content. Each method
 * forwards to a generic helper on Objects with the matching class id and a native getter for the
 * type it returns. Calls addressed to a letterbook use ClassIds.Letterbook, while calls on a
 * single revision or on revision content use ClassIds.LetterbookRevision and take that revision's
 * id. Lock, Unlock and View return the revision, read with GetLetterbookRevision, whereas status
 * changes, delete and reject return the letterbook itself. The collection types list letterbooks
 * under a project and revisions under a parent.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A letterbook of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Letterbook : RepositoryObject
    {
        public static ResultWithWarning ChangeLetterbookName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Letterbook, id, name);
        }

        public static Letterbook ChangeLetterbookRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // Sets the status on the revision named by revision, while the Tip variant below
            // passes no revision reference at all.
            return Objects.ChangeStatus<Letterbook>(authenticationHandle, ClassIds.Letterbook, id, revision, status, NativeMethods.GetLetterbook);
        }

        public static Letterbook ChangeLetterbookRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Letterbook>(authenticationHandle, ClassIds.Letterbook, id, status, NativeMethods.GetLetterbook);
        }

        public static ResultWithWarning CreateNewLetterbook(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Letterbook body)
        {
            // Only body.Name reaches the native create call. The lambda captures body, so a null
            // body fails with a NullReferenceException only when the delegate is invoked, not when
            // this method is entered.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewLetterbook(s, ref p, body.Name, out d));
        }

        public static Letterbook DeleteLetterbook(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Letterbook>(authenticationHandle, ClassIds.Letterbook, id, NativeMethods.GetLetterbook);
        }

        public static Letterbook LetterbookData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Letterbook>(authenticationHandle, ClassIds.Letterbook, id, NativeMethods.GetLetterbook);
        }

        public static LetterbookRevision LockLetterbook(AuthenticationHandle authenticationHandle, string id)
        {
            // Returns a LetterbookRevision rather than a Letterbook, so the revision getter is the
            // one passed along.
            return Objects.Lock<LetterbookRevision>(authenticationHandle, ClassIds.Letterbook, id, NativeMethods.GetLetterbookRevision);
        }

        public static Letterbook RejectLetterbook(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Letterbook>(authenticationHandle, ClassIds.Letterbook, id, reason, NativeMethods.GetLetterbook);
        }

        public static LetterbookRevision UnlockLetterbook(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<LetterbookRevision>(authenticationHandle, ClassIds.Letterbook, id, NativeMethods.GetLetterbookRevision);
        }

        public static LetterbookRevision ViewLetterbook(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // status and userIndependent are passed straight through to Objects.View; this
            // overload takes no stamp or minimum-status argument.
            return Objects.View<LetterbookRevision>(authenticationHandle, ClassIds.Letterbook, id, status, userIndependent, NativeMethods.GetLetterbookRevision);
        }
    }

    /// <summary>
    /// A revision of a letterbook.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class LetterbookRevision : ObjectRevision
    {
        public static LetterbookRevision ChangeLetterbookRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // The id here names a revision, which is why the revision class id is used instead of
            // ClassIds.Letterbook.
            return Objects.DescribeRevision<LetterbookRevision>(authenticationHandle, ClassIds.LetterbookRevision, id, description, NativeMethods.GetLetterbookRevision);
        }

        public static LetterbookRevision DeleteLetterbookRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<LetterbookRevision>(authenticationHandle, ClassIds.LetterbookRevision, id, NativeMethods.GetLetterbookRevision);
        }

        public static LetterbookRevision RejectLetterbookRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<LetterbookRevision>(authenticationHandle, ClassIds.LetterbookRevision, id, reason, NativeMethods.GetLetterbookRevision);
        }
    }

    /// <summary>
    /// The letterbooks found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Letterbooks", ItemName = "Letterbook")]
    public partial class LetterbookCollection : List<Letterbook>
    {
        public static LetterbookCollection LetterbookCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted, string status)
        {
            // The parent is fixed to the project class, so this method lists only from a project
            // id.
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            // The third native argument is fixed to false and status is forwarded as given; the
            // parent local exists because the native call takes it by ref.
            return Objects.List<LetterbookCollection, Letterbook>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LetterbookCollection(s, ref parent, false, includeDeleted, status, out n, out a));
        }

        public static LetterbookCollection LetterbookCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            // Unlike the id-based listing, this path form has no status argument.
            return Objects.List<LetterbookCollection, Letterbook>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LetterbookCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a letterbook.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "LetterbookRevisions", ItemName = "LetterbookRevision")]
    public partial class LetterbookRevisionCollection : List<LetterbookRevision>
    {
        public static LetterbookRevisionCollection LetterbookRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Revision lists go through Objects.Revisions rather than Objects.List, with a
            // delegate that takes one pointer and returns a uint and a pointer through out
            // parameters.
            return Objects.Revisions<LetterbookRevisionCollection, LetterbookRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LetterbookRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a letterbook revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class LetterbookContent : ObjectContent
    {
        public static LetterbookContent LetterbookContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content is addressed by revision id, not by letterbook id.
            return Objects.Content<LetterbookContent>(authenticationHandle, ClassIds.LetterbookRevision, revisionId);
        }

        public static LetterbookContent SaveLetterbookRevision(AuthenticationHandle authenticationHandle, string revisionId, LetterbookContent content)
        {
            // Writes content to the revision named by revisionId and returns the LetterbookContent
            // that Objects.Save produces.
            return Objects.Save<LetterbookContent>(authenticationHandle, ClassIds.LetterbookRevision, revisionId, content);
        }
    }
}
