/*
 * Exposes staticdocument operations as static calls that forward to the shared Objects helpers,
 * passing the class id and, where an object comes back, the native getter for the returned type.
 * Calls on Staticdocument take the document id with ClassIds.Staticdocument. Its lock, unlock and
 * view return a StaticdocumentRevision through GetStaticdocumentRevision. Calls on the revision
 * type take a revision id with ClassIds.StaticdocumentRevision. Lists come back through native
 * callbacks that report a count and a block of items. Content is read or saved by revision id.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A staticdocument of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Staticdocument : RepositoryObject
    {
        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Subtype is backed by Extension, so setting either one sets the value that is serialized
        /// as Extension.
        /// </summary>
        internal override string Subtype
        {
            get { return Extension; }
            set { Extension = value; }
        }

        public static ResultWithWarning ChangeStaticdocumentName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Staticdocument, id, name);
        }

        public static Staticdocument ChangeStaticdocumentRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // The revision argument names which revision gets the status, whereas the Tip variant
            // below takes only the document id. Both read the document back with
            // GetStaticdocument.
            return Objects.ChangeStatus<Staticdocument>(authenticationHandle, ClassIds.Staticdocument, id, revision, status, NativeMethods.GetStaticdocument);
        }

        public static Staticdocument ChangeStaticdocumentRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Staticdocument>(authenticationHandle, ClassIds.Staticdocument, id, status, NativeMethods.GetStaticdocument);
        }

        public static ResultWithWarning CreateNewStaticdocument(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Staticdocument body)
        {
            // Only body.Name and body.Extension are sent. They are read inside the callback when
            // Objects.Create runs it, so body must not be null. The parent class id is whatever
            // the caller gives.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewStaticdocument(s, ref p, body.Name, body.Extension, out d));
        }

        public static Staticdocument DeleteStaticdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Staticdocument>(authenticationHandle, ClassIds.Staticdocument, id, NativeMethods.GetStaticdocument);
        }

        /// <summary>
        /// Lock, unlock and view address the document by its own id but return revisions, which is
        /// why they pass GetStaticdocumentRevision, matching the type argument.
        /// </summary>
        public static StaticdocumentRevision LockStaticdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<StaticdocumentRevision>(authenticationHandle, ClassIds.Staticdocument, id, NativeMethods.GetStaticdocumentRevision);
        }

        /// <summary>
        /// The reason goes to Objects.Reject with the document id, and the document is read back
        /// with GetStaticdocument.
        /// </summary>
        public static Staticdocument RejectStaticdocument(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Staticdocument>(authenticationHandle, ClassIds.Staticdocument, id, reason, NativeMethods.GetStaticdocument);
        }

        public static Staticdocument StaticdocumentData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Staticdocument>(authenticationHandle, ClassIds.Staticdocument, id, NativeMethods.GetStaticdocument);
        }

        public static StaticdocumentRevision UnlockStaticdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<StaticdocumentRevision>(authenticationHandle, ClassIds.Staticdocument, id, NativeMethods.GetStaticdocumentRevision);
        }

        public static StaticdocumentRevision ViewStaticdocument(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<StaticdocumentRevision>(authenticationHandle, ClassIds.Staticdocument, id, status, userIndependent, NativeMethods.GetStaticdocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a staticdocument.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class StaticdocumentRevision : ObjectRevision
    {
        /// <summary>
        /// These revision calls take a revision id, not a document id, hence
        /// ClassIds.StaticdocumentRevision.
        /// </summary>
        public static StaticdocumentRevision ChangeStaticdocumentRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<StaticdocumentRevision>(authenticationHandle, ClassIds.StaticdocumentRevision, id, description, NativeMethods.GetStaticdocumentRevision);
        }

        public static StaticdocumentRevision DeleteStaticdocumentRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<StaticdocumentRevision>(authenticationHandle, ClassIds.StaticdocumentRevision, id, NativeMethods.GetStaticdocumentRevision);
        }

        public static StaticdocumentRevision RejectStaticdocumentRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<StaticdocumentRevision>(authenticationHandle, ClassIds.StaticdocumentRevision, id, reason, NativeMethods.GetStaticdocumentRevision);
        }

        public static StaticdocumentRevision StaticdocumentRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<StaticdocumentRevision>(authenticationHandle, ClassIds.StaticdocumentRevision, id, NativeMethods.GetStaticdocumentRevision);
        }
    }

    /// <summary>
    /// The staticdocuments found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Staticdocuments", ItemName = "Staticdocument")]
    public partial class StaticdocumentCollection : List<Staticdocument>
    {
        /// <summary>
        /// The parent is always built as a project reference, so projectId must name a project. It
        /// is a local so the callback can pass it by ref to the native list call.
        /// </summary>
        public static StaticdocumentCollection StaticdocumentCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<StaticdocumentCollection, Staticdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.StaticdocumentCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        /// <summary>
        /// No parent reference is built here. The list is chosen by the native call from the
        /// session and the thisUser flag, which passes through unchanged.
        /// </summary>
        public static StaticdocumentCollection StaticdocumentCollectionLockedByUser(AuthenticationHandle authenticationHandle, bool thisUser)
        {
            return Objects.List<StaticdocumentCollection, Staticdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.StaticdocumentCollectionLockedByUser(s, thisUser, out n, out a));
        }

        /// <summary>
        /// Looks the project up by the project string instead of by id, with includeDeleted passed
        /// through.
        /// </summary>
        public static StaticdocumentCollection StaticdocumentCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<StaticdocumentCollection, Staticdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.StaticdocumentCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a staticdocument.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "StaticdocumentRevisions", ItemName = "StaticdocumentRevision")]
    public partial class StaticdocumentRevisionCollection : List<StaticdocumentRevision>
    {
        /// <summary>
        /// The parent class id comes from the caller, so revisions can be listed under any parent
        /// reference the engine accepts. The list is built through Objects.Revisions.
        /// </summary>
        public static StaticdocumentRevisionCollection StaticdocumentRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<StaticdocumentRevisionCollection, StaticdocumentRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.StaticdocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a staticdocument revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class StaticdocumentContent : ObjectContent
    {
        /// <summary>
        /// Sends the caller's content for the given revision id under
        /// ClassIds.StaticdocumentRevision and returns the StaticdocumentContent that Objects.Save
        /// produces.
        /// </summary>
        public static StaticdocumentContent SaveStaticdocumentRevision(AuthenticationHandle authenticationHandle, string revisionId, StaticdocumentContent content)
        {
            return Objects.Save<StaticdocumentContent>(authenticationHandle, ClassIds.StaticdocumentRevision, revisionId, content);
        }

        /// <summary>
        /// Reads content by revision id; no getter is passed.
        /// </summary>
        public static StaticdocumentContent StaticdocumentContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<StaticdocumentContent>(authenticationHandle, ClassIds.StaticdocumentRevision, revisionId);
        }
    }
}
