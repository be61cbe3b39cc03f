/*
 * Handles quickdocuments: reading, renaming, status changes, locking, deletion and creation of the
 * object, plus its revisions, lists and revision content, all through the quickdocument-specific
 * native getters. Object calls use ClassIds.Quickdocument, and revision and content calls use
 * ClassIds.QuickdocumentRevision, so the ids given must match those kinds. The file extension is
 * the distinguishing attribute: it is sent on creation and also serves as the object's Subtype.
 * Each method hands its arguments to a shared helper on Objects, so failure and null handling live
 * there.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A quickdocument of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Quickdocument : RepositoryObject
    {
        /// <summary>
        /// The file extension; CreateNewQuickdocument sends it to the native side next to the name.
        /// </summary>
        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Maps the base class's Subtype onto Extension in both directions, so setting either one
        /// changes the other.
        /// </summary>
        internal override string Subtype
        {
            get { return Extension; }
            set { Extension = value; }
        }

        /// <summary>
        /// Returns the helper's ResultWithWarning, not the renamed object.
        /// </summary>
        public static ResultWithWarning ChangeQuickdocumentName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Quickdocument, id, name);
        }

        /// <summary>
        /// Targets the named revision; the tip variant below changes the status without naming one.
        /// Both return the whole quickdocument.
        /// </summary>
        public static Quickdocument ChangeQuickdocumentRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Quickdocument>(authenticationHandle, ClassIds.Quickdocument, id, revision, status, NativeMethods.GetQuickdocument);
        }

        public static Quickdocument ChangeQuickdocumentRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Quickdocument>(authenticationHandle, ClassIds.Quickdocument, id, status, NativeMethods.GetQuickdocument);
        }

        /// <summary>
        /// The lambda dereferences body when the helper invokes it, so body must be non-null; a
        /// null Extension goes to the native call unchanged.
        /// </summary>
        public static ResultWithWarning CreateNewQuickdocument(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Quickdocument body)
        {
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewQuickdocument(s, ref p, body.Name, body.Extension, out d));
        }

        public static Quickdocument DeleteQuickdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Quickdocument>(authenticationHandle, ClassIds.Quickdocument, id, NativeMethods.GetQuickdocument);
        }

        /// <summary>
        /// Lock, Unlock and View address the object by its own id but return a
        /// QuickdocumentRevision through GetQuickdocumentRevision.
        /// </summary>
        public static QuickdocumentRevision LockQuickdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<QuickdocumentRevision>(authenticationHandle, ClassIds.Quickdocument, id, NativeMethods.GetQuickdocumentRevision);
        }

        public static Quickdocument QuickdocumentData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Quickdocument>(authenticationHandle, ClassIds.Quickdocument, id, NativeMethods.GetQuickdocument);
        }

        public static Quickdocument RejectQuickdocument(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Quickdocument>(authenticationHandle, ClassIds.Quickdocument, id, reason, NativeMethods.GetQuickdocument);
        }

        public static QuickdocumentRevision UnlockQuickdocument(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<QuickdocumentRevision>(authenticationHandle, ClassIds.Quickdocument, id, NativeMethods.GetQuickdocumentRevision);
        }

        /// <summary>
        /// status and userIndependent are passed to the helper as given.
        /// </summary>
        public static QuickdocumentRevision ViewQuickdocument(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<QuickdocumentRevision>(authenticationHandle, ClassIds.Quickdocument, id, status, userIndependent, NativeMethods.GetQuickdocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a quickdocument.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class QuickdocumentRevision : ObjectRevision
    {
        /// <summary>
        /// Takes a revision id, matching ClassIds.QuickdocumentRevision.
        /// </summary>
        public static QuickdocumentRevision ChangeQuickdocumentRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<QuickdocumentRevision>(authenticationHandle, ClassIds.QuickdocumentRevision, id, description, NativeMethods.GetQuickdocumentRevision);
        }

        public static QuickdocumentRevision DeleteQuickdocumentRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<QuickdocumentRevision>(authenticationHandle, ClassIds.QuickdocumentRevision, id, NativeMethods.GetQuickdocumentRevision);
        }

        /// <summary>
        /// Reads one revision by its id with the revision getter.
        /// </summary>
        public static QuickdocumentRevision QuickdocumentRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<QuickdocumentRevision>(authenticationHandle, ClassIds.QuickdocumentRevision, id, NativeMethods.GetQuickdocumentRevision);
        }

        public static QuickdocumentRevision RejectQuickdocumentRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<QuickdocumentRevision>(authenticationHandle, ClassIds.QuickdocumentRevision, id, reason, NativeMethods.GetQuickdocumentRevision);
        }
    }

    /// <summary>
    /// The quickdocuments found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Quickdocuments", ItemName = "Quickdocument")]
    public partial class QuickdocumentCollection : List<Quickdocument>
    {
        /// <summary>
        /// Lists from a Project-class reference built from projectId. The third native argument is
        /// fixed to false, and only includeDeleted comes from the caller.
        /// </summary>
        public static QuickdocumentCollection QuickdocumentCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<QuickdocumentCollection, Quickdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.QuickdocumentCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        /// <summary>
        /// The only listing here with no project or parent: it sends the thisUser flag straight to
        /// the native call and has no includeDeleted option.
        /// </summary>
        public static QuickdocumentCollection QuickdocumentCollectionLockedByUser(AuthenticationHandle authenticationHandle, bool thisUser)
        {
            return Objects.List<QuickdocumentCollection, Quickdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.QuickdocumentCollectionLockedByUser(s, thisUser, out n, out a));
        }

        /// <summary>
        /// Addresses the project by path and, unlike the id variant, passes no fixed flag.
        /// </summary>
        public static QuickdocumentCollection QuickdocumentCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<QuickdocumentCollection, Quickdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.QuickdocumentCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a quickdocument.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "QuickdocumentRevisions", ItemName = "QuickdocumentRevision")]
    public partial class QuickdocumentRevisionCollection : List<QuickdocumentRevision>
    {
        /// <summary>
        /// The parent's class id comes from the caller and is wrapped together with parentId in a
        /// reference that the lambda passes by ref.
        /// </summary>
        public static QuickdocumentRevisionCollection QuickdocumentRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<QuickdocumentRevisionCollection, QuickdocumentRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.QuickdocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a quickdocument revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class QuickdocumentContent : ObjectContent
    {
        /// <summary>
        /// Content is fetched by revision id, without a native getter argument.
        /// </summary>
        public static QuickdocumentContent QuickdocumentContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<QuickdocumentContent>(authenticationHandle, ClassIds.QuickdocumentRevision, revisionId);
        }

        /// <summary>
        /// Saves the given content to the revision and returns the helper's result rather than the
        /// argument.
        /// </summary>
        public static QuickdocumentContent SaveQuickdocumentRevision(AuthenticationHandle authenticationHandle, string revisionId, QuickdocumentContent content)
        {
            return Objects.Save<QuickdocumentContent>(authenticationHandle, ClassIds.QuickdocumentRevision, revisionId, content);
        }
    }
}
