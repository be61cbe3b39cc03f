/*
 * Maps the contentwizard calls onto the generic Objects helpers, one static method per operation.
 * Calls on Contentwizard use ClassIds.Contentwizard. Those that return the object pass
 * NativeMethods.GetContentwizard, while lock, unlock and view pass
 * NativeMethods.GetContentwizardRevision. ContentwizardRevision addresses revisions by
 * ClassIds.ContentwizardRevision. The two collection types list objects or revisions under a
 * parent, and ContentwizardContent reads and saves one revision's content by its id.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A contentwizard of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Contentwizard : RepositoryObject
    {
        public static ResultWithWarning ChangeContentwizardName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Contentwizard, id, name);
        }

        /// <summary>
        /// The revision to change is named by the caller's ObjectRefClass, but the result is the
        /// contentwizard itself, built with the object getter.
        /// </summary>
        public static Contentwizard ChangeContentwizardRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Contentwizard>(authenticationHandle, ClassIds.Contentwizard, id, revision, status, NativeMethods.GetContentwizard);
        }

        /// <summary>
        /// Unlike ChangeContentwizardRevisionStatus, this takes no revision argument; the helper
        /// gets only the id and the status.
        /// </summary>
        public static Contentwizard ChangeContentwizardRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Contentwizard>(authenticationHandle, ClassIds.Contentwizard, id, status, NativeMethods.GetContentwizard);
        }

        public static Contentwizard ContentwizardData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Contentwizard>(authenticationHandle, ClassIds.Contentwizard, id, NativeMethods.GetContentwizard);
        }

        public static ResultWithWarning CreateNewContentwizard(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Contentwizard body)
        {
            // Only body.Name reaches the native create call. The helper builds the parent
            // reference from the class id and id and passes it into the lambda by ref.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewContentwizard(s, ref p, body.Name, out d));
        }

        public static Contentwizard DeleteContentwizard(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Contentwizard>(authenticationHandle, ClassIds.Contentwizard, id, NativeMethods.GetContentwizard);
        }

        /// <summary>
        /// Locking returns a ContentwizardRevision, so the revision getter is passed instead of the
        /// object getter.
        /// </summary>
        public static ContentwizardRevision LockContentwizard(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<ContentwizardRevision>(authenticationHandle, ClassIds.Contentwizard, id, NativeMethods.GetContentwizardRevision);
        }

        public static Contentwizard RejectContentwizard(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Contentwizard>(authenticationHandle, ClassIds.Contentwizard, id, reason, NativeMethods.GetContentwizard);
        }

        public static ContentwizardRevision UnlockContentwizard(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<ContentwizardRevision>(authenticationHandle, ClassIds.Contentwizard, id, NativeMethods.GetContentwizardRevision);
        }

        /// <summary>
        /// status and userIndependent go to the helper unchanged, and the result is a revision.
        /// </summary>
        public static ContentwizardRevision ViewContentwizard(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<ContentwizardRevision>(authenticationHandle, ClassIds.Contentwizard, id, status, userIndependent, NativeMethods.GetContentwizardRevision);
        }
    }

    /// <summary>
    /// A revision of a contentwizard.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ContentwizardRevision : ObjectRevision
    {
        public static ContentwizardRevision ChangeContentwizardDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // Here id names a revision, so ClassIds.ContentwizardRevision is used rather than the
            // object's class id.
            return Objects.DescribeRevision<ContentwizardRevision>(authenticationHandle, ClassIds.ContentwizardRevision, id, description, NativeMethods.GetContentwizardRevision);
        }

        public static ContentwizardRevision ContentwizardRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<ContentwizardRevision>(authenticationHandle, ClassIds.ContentwizardRevision, id, NativeMethods.GetContentwizardRevision);
        }

        public static ContentwizardRevision DeleteContentwizardRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<ContentwizardRevision>(authenticationHandle, ClassIds.ContentwizardRevision, id, NativeMethods.GetContentwizardRevision);
        }

        public static ContentwizardRevision RejectContentwizardRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<ContentwizardRevision>(authenticationHandle, ClassIds.ContentwizardRevision, id, reason, NativeMethods.GetContentwizardRevision);
        }
    }

    /// <summary>
    /// The contentwizards found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Contentwizards", ItemName = "Contentwizard")]
    public partial class ContentwizardCollection : List<Contentwizard>
    {
        /// <summary>
        /// recurse and includeDeleted go straight to the native listing; parent is a captured local
        /// so the lambda can pass it by ref.
        /// </summary>
        public static ContentwizardCollection ContentwizardCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool recurse, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<ContentwizardCollection, Contentwizard>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ContentwizardCollection(s, ref parent, recurse, includeDeleted, out n, out a));
        }

        public static ContentwizardCollection ContentwizardCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path form builds no ObjectRef: the project and path strings go to the native
            // call as given, and it takes no recurse flag.
            return Objects.List<ContentwizardCollection, Contentwizard>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ContentwizardCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a contentwizard.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ContentwizardRevisions", ItemName = "ContentwizardRevision")]
    public partial class ContentwizardRevisionCollection : List<ContentwizardRevision>
    {
        public static ContentwizardRevisionCollection ContentwizardRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Uses Objects.Revisions rather than Objects.List, with the native revision listing
            // for the given parent.
            return Objects.Revisions<ContentwizardRevisionCollection, ContentwizardRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ContentwizardRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a contentwizard revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ContentwizardContent : ObjectContent
    {
        public static ContentwizardContent ContentwizardContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<ContentwizardContent>(authenticationHandle, ClassIds.ContentwizardRevision, revisionId);
        }

        /// <summary>
        /// Returns exactly what ContentwizardContentId returns for the same revision id.
        /// </summary>
        public static ContentwizardContent ContentwizardOldContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return ContentwizardContentId(authenticationHandle, revisionId);
        }

        public static ContentwizardContent SaveContentwizardOldRevision(AuthenticationHandle authenticationHandle, string revisionId, ContentwizardContent content)
        {
            // Saves through the same path as SaveContentwizardRevision, with the same arguments.
            return SaveContentwizardRevision(authenticationHandle, revisionId, content);
        }

        public static ContentwizardContent SaveContentwizardRevision(AuthenticationHandle authenticationHandle, string revisionId, ContentwizardContent content)
        {
            // The content is saved against the revision id under ClassIds.ContentwizardRevision,
            // and the helper's result is returned.
            return Objects.Save<ContentwizardContent>(authenticationHandle, ClassIds.ContentwizardRevision, revisionId, content);
        }
    }
}
