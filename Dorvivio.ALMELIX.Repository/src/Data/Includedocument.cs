/*
 * Exposes include document operations on the general document calls of NativeMethods. The literal
 * "include" selects this kind when creating and when listing, and GetDocument or
 * GetDocumentRevision read the results back as the requested type. Includedocument holds the
 * object calls and adds an IsText flag that is sent at creation. The revision, collection and
 * content classes cover single revisions, listings and content read and save through the shared
 * Objects helpers. No state is kept between calls.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// An includedocument of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Includedocument : RepositoryObject
    {
        /// <summary>
        /// Serialized as a data member and passed to the native create call; in these files nothing
        /// else reads it, and no Subtype mapping is given for it.
        /// </summary>
        [DataMember]
        public bool IsText { get; set; }

        /// <summary>
        /// Returns a ResultWithWarning rather than the renamed object.
        /// </summary>
        public static ResultWithWarning ChangeIncludedocumentName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Includedocument, id, name);
        }

        public static ResultWithWarning CreateNewIncludedocument(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Includedocument body)
        {
            // CreateNewDocument is the general document call; "include" picks this kind, and Name
            // and IsText are read from body only when Objects.Create runs the delegate, so a null
            // body fails inside the helper.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocument(s, ref p, body.Name, "include", body.IsText, out d));
        }

        public static Includedocument DeleteIncludedocument(AuthenticationHandle authenticationHandle, string id)
        {
            // The general GetDocument getter is used; the type argument makes the helper return an
            // Includedocument.
            return Objects.Delete<Includedocument>(authenticationHandle, ClassIds.Includedocument, id, NativeMethods.GetDocument);
        }

        public static Includedocument IncludedocumentData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Includedocument>(authenticationHandle, ClassIds.Includedocument, id, NativeMethods.GetDocument);
        }

        /// <summary>
        /// Lock and Unlock use the object class id with GetDocumentRevision, so each returns an
        /// IncludedocumentRevision.
        /// </summary>
        public static IncludedocumentRevision Lock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<IncludedocumentRevision>(authenticationHandle, ClassIds.Includedocument, id, NativeMethods.GetDocumentRevision);
        }

        public static IncludedocumentRevision Unlock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<IncludedocumentRevision>(authenticationHandle, ClassIds.Includedocument, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// status and userIndependent pass straight to Objects.View.
        /// </summary>
        public static IncludedocumentRevision ViewIncludedocument(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<IncludedocumentRevision>(authenticationHandle, ClassIds.Includedocument, id, status, userIndependent, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a includedocument.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class IncludedocumentRevision : ObjectRevision
    {
        /// <summary>
        /// The revision calls take a revision id and read back through GetDocumentRevision as
        /// IncludedocumentRevision.
        /// </summary>
        public static IncludedocumentRevision ChangeIncludedocumentDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<IncludedocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, description, NativeMethods.GetDocumentRevision);
        }

        public static IncludedocumentRevision DeleteIncludedocumentRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<IncludedocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// Reads the details of one revision by its id through Objects.Revision.
        /// </summary>
        public static IncludedocumentRevision IncludedocumentRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<IncludedocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// The includedocuments found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Includedocuments", ItemName = "Includedocument")]
    public partial class IncludedocumentCollection : List<Includedocument>
    {
        public static IncludedocumentCollection IncludedocumentCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // parent is a local so the lambda can pass it by ref; "include" filters the general
            // document listing to this kind.
            return Objects.List<IncludedocumentCollection, Includedocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollection(s, ref parent, "include", includeDeleted, out n, out a));
        }

        public static IncludedocumentCollection IncludedocumentCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path form applies the same "include" filter to a listing by project and path.
            return Objects.List<IncludedocumentCollection, Includedocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollectionPath(s, project, path, "include", includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a includedocument.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "IncludedocumentRevisions", ItemName = "IncludedocumentRevision")]
    public partial class IncludedocumentRevisionCollection : List<IncludedocumentRevision>
    {
        public static IncludedocumentRevisionCollection IncludedocumentRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // The revision listing passes no "include" kind; it lists the revisions of whichever
            // parent the caller names.
            return Objects.Revisions<IncludedocumentRevisionCollection, IncludedocumentRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a includedocument revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class IncludedocumentContent : ObjectContent
    {
        /// <summary>
        /// Content is read by revision id through Objects.Content, with no getter.
        /// </summary>
        public static IncludedocumentContent IncludedocumentContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<IncludedocumentContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId);
        }

        public static IncludedocumentContent SaveIncludedocumentRevision(AuthenticationHandle authenticationHandle, string revisionId, IncludedocumentContent content)
        {
            // Returns the IncludedocumentContent that Objects.Save gives back.
            return Objects.Save<IncludedocumentContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId, content);
        }
    }
}
