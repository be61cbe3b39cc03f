/*
 * Exposes pagestyles through the repository's generic document calls. Every read goes through
 * GetDocument or GetDocumentRevision, and creation and listing pass the fixed document type
 * "pagestyle" to CreateNewDocument, DocumentCollection and DocumentCollectionPath. The class ids
 * stay pagestyle-specific (ClassIds.Pagestyle for the object, ClassIds.PagestyleRevision for
 * revisions and content), so the ids given to each group of methods must match those kinds. Each
 * method is a thin call into a shared helper on Objects, so behaviour on bad ids or failures is
 * decided there.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A pagestyle of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Pagestyle : RepositoryObject
    {
        /// <summary>
        /// Sent to the native creation call as its own argument in CreateNewPagestyle, next to the
        /// name and the "pagestyle" type string.
        /// </summary>
        [DataMember]
        public bool IsText { get; set; }

        public static ResultWithWarning ChangePagestyleName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Pagestyle, id, name);
        }

        /// <summary>
        /// Only the tip form of the status change exists for pagestyles; there is no variant that
        /// names a specific revision.
        /// </summary>
        public static Pagestyle ChangePagestyleRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Pagestyle>(authenticationHandle, ClassIds.Pagestyle, id, status, NativeMethods.GetDocument);
        }

        /// <summary>
        /// The lambda reads body.Name and body.IsText, so body must be non-null by the time the
        /// helper invokes it. The parent is any class id plus id the caller picks. The result is
        /// the helper's ResultWithWarning, not a Pagestyle.
        /// </summary>
        public static ResultWithWarning CreateNewPagestyle(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Pagestyle body)
        {
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocument(s, ref p, body.Name, "pagestyle", body.IsText, out d));
        }

        public static Pagestyle DeletePagestyle(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Pagestyle>(authenticationHandle, ClassIds.Pagestyle, id, NativeMethods.GetDocument);
        }

        /// <summary>
        /// Returns the locked revision, read back through the generic document revision getter.
        /// </summary>
        public static PagestyleRevision Lock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<PagestyleRevision>(authenticationHandle, ClassIds.Pagestyle, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// Reads the pagestyle through the generic document getter, typed as Pagestyle.
        /// </summary>
        public static Pagestyle PagestyleData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Pagestyle>(authenticationHandle, ClassIds.Pagestyle, id, NativeMethods.GetDocument);
        }

        public static Pagestyle RejectPagestyle(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Pagestyle>(authenticationHandle, ClassIds.Pagestyle, id, reason, NativeMethods.GetDocument);
        }

        public static PagestyleRevision Unlock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<PagestyleRevision>(authenticationHandle, ClassIds.Pagestyle, id, NativeMethods.GetDocumentRevision);
        }

        public static PagestyleRevision ViewPagestyle(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<PagestyleRevision>(authenticationHandle, ClassIds.Pagestyle, id, status, userIndependent, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a pagestyle.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class PagestyleRevision : ObjectRevision
    {
        /// <summary>
        /// Takes a revision id, not a pagestyle id, matching ClassIds.PagestyleRevision.
        /// </summary>
        public static PagestyleRevision ChangePagestyleDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<PagestyleRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, description, NativeMethods.GetDocumentRevision);
        }

        public static PagestyleRevision DeletePagestyleRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<PagestyleRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// Reads a single revision by its own id; this is the call to use after a revision id is
        /// known from PagestyleRevisionCollectionId.
        /// </summary>
        public static PagestyleRevision PagestyleRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<PagestyleRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }

        public static PagestyleRevision RejectPagestyleRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<PagestyleRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, reason, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// The pagestyles found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Pagestyles", ItemName = "Pagestyle")]
    public partial class PagestyleCollection : List<Pagestyle>
    {
        /// <summary>
        /// The native list is the generic document list filtered by the "pagestyle" type string;
        /// the parent's class and id come from the caller and are captured in the lambda, which
        /// passes them by ref.
        /// </summary>
        public static PagestyleCollection PagestyleCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<PagestyleCollection, Pagestyle>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollection(s, ref parent, "pagestyle", includeDeleted, out n, out a));
        }

        /// <summary>
        /// Unlike the metadata path listing, this one takes a path within the project in addition
        /// to the project, with the same "pagestyle" filter.
        /// </summary>
        public static PagestyleCollection PagestyleCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            return Objects.List<PagestyleCollection, Pagestyle>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollectionPath(s, project, path, "pagestyle", includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a pagestyle.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "PagestyleRevisions", ItemName = "PagestyleRevision")]
    public partial class PagestyleRevisionCollection : List<PagestyleRevision>
    {
        /// <summary>
        /// The revision list uses DocumentRevisionCollection, which takes no type string, so the
        /// parent reference alone decides which revisions come back.
        /// </summary>
        public static PagestyleRevisionCollection PagestyleRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<PagestyleRevisionCollection, PagestyleRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a pagestyle revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class PagestyleContent : ObjectContent
    {
        /// <summary>
        /// Content is fetched by revision id under ClassIds.PagestyleRevision.
        /// </summary>
        public static PagestyleContent PagestyleContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<PagestyleContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId);
        }

        /// <summary>
        /// Save sends the whole content object for the given revision and returns what the helper
        /// gives back.
        /// </summary>
        public static PagestyleContent SavePagestyleRevision(AuthenticationHandle authenticationHandle, string revisionId, PagestyleContent content)
        {
            return Objects.Save<PagestyleContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId, content);
        }
    }
}
