/*
 * Static calls on documentation documents, their revisions, lists and revision content, forwarding
 * to generic Objects helpers. These documents are stored through the general document calls of
 * NativeMethods, so creating and listing pass the kind string "documentation", and data is read
 * back with GetDocument or GetDocumentRevision. Document-level calls use
 * ClassIds.Documentationdocument; lock, unlock and view return the revision read back rather than
 * the document. IsText is a serialized flag forwarded when a new document is made.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A documentationdocument of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Documentationdocument : RepositoryObject
    {
        /// <summary>
        /// Forwarded to CreateNewDocument when a document is made, and serialized with the other
        /// data members.
        /// </summary>
        [DataMember]
        public bool IsText { get; set; }

        public static ResultWithWarning ChangeDocumentationName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            // Renames by document id and returns only the ResultWithWarning.
            return Objects.Rename(authenticationHandle, ClassIds.Documentationdocument, id, name);
        }

        public static ResultWithWarning CreateNewDocumentationdocument(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Documentationdocument body)
        {
            // Only body.Name and body.IsText reach the native call, together with the fixed kind
            // string "documentation"; a null body throws once the lambda runs.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocument(s, ref p, body.Name, "documentation", body.IsText, out d));
        }

        public static Documentationdocument DeleteDocumentation(AuthenticationHandle authenticationHandle, string id)
        {
            // Deletes the document and returns it reread with GetDocument.
            return Objects.Delete<Documentationdocument>(authenticationHandle, ClassIds.Documentationdocument, id, NativeMethods.GetDocument);
        }

        public static Documentationdocument DocumentationdocumentData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Documentationdocument>(authenticationHandle, ClassIds.Documentationdocument, id, NativeMethods.GetDocument);
        }

        /// <summary>
        /// Named plainly Lock; it locks the document and returns its revision read with
        /// GetDocumentRevision.
        /// </summary>
        public static DocumentationdocumentRevision Lock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<DocumentationdocumentRevision>(authenticationHandle, ClassIds.Documentationdocument, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// Counterpart of Lock, also returning the revision.
        /// </summary>
        public static DocumentationdocumentRevision Unlock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<DocumentationdocumentRevision>(authenticationHandle, ClassIds.Documentationdocument, id, NativeMethods.GetDocumentRevision);
        }

        public static DocumentationdocumentRevision ViewDocumentation(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // status and userIndependent are forwarded unchanged; the chosen revision is read with
            // GetDocumentRevision.
            return Objects.View<DocumentationdocumentRevision>(authenticationHandle, ClassIds.Documentationdocument, id, status, userIndependent, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a documentationdocument.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumentationdocumentRevision : ObjectRevision
    {
        /// <summary>
        /// Revision-level call: id is a revision id and the revision is reread with
        /// GetDocumentRevision after the description is set.
        /// </summary>
        public static DocumentationdocumentRevision ChangeDocumentationDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<DocumentationdocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, description, NativeMethods.GetDocumentRevision);
        }

        public static DocumentationdocumentRevision DeleteDocumentationRevision(AuthenticationHandle authenticationHandle, string id)
        {
            // Deletes one revision and returns it reread.
            return Objects.DeleteRevision<DocumentationdocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }

        public static DocumentationdocumentRevision DocumentationRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            // Reads the details of one revision by revision id.
            return Objects.Revision<DocumentationdocumentRevision>(authenticationHandle, ClassIds.PagestyleRevision, id, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// The documentationdocuments found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Documentationdocuments", ItemName = "Documentationdocument")]
    public partial class DocumentationdocumentCollection : List<Documentationdocument>
    {
        public static DocumentationdocumentCollection DocumentationdocumentCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Passes the same kind string as creation, "documentation", to the general document
            // list.
            return Objects.List<DocumentationdocumentCollection, Documentationdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollection(s, ref parent, "documentation", includeDeleted, out n, out a));
        }

        public static DocumentationdocumentCollection DocumentationdocumentCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Path form of the same list, with the project and folder path given as strings.
            return Objects.List<DocumentationdocumentCollection, Documentationdocument>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollectionPath(s, project, path, "documentation", includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a documentationdocument.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "DocumentationdocumentRevisions", ItemName = "DocumentationdocumentRevision")]
    public partial class DocumentationdocumentRevisionCollection : List<DocumentationdocumentRevision>
    {
        public static DocumentationdocumentRevisionCollection DocumentationRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // The parent class comes from the caller, and revisions are read with the general
            // document revision list.
            return Objects.Revisions<DocumentationdocumentRevisionCollection, DocumentationdocumentRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a documentationdocument revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumentationdocumentContent : ObjectContent
    {
        public static DocumentationdocumentContent DocumentationContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Reads the stored content by revision id through Objects.Content.
            return Objects.Content<DocumentationdocumentContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId);
        }

        public static DocumentationdocumentContent SaveDocumentationRevision(AuthenticationHandle authenticationHandle, string revisionId, DocumentationdocumentContent content)
        {
            // Writes the content to the revision and returns the content as reported back by
            // Objects.Save.
            return Objects.Save<DocumentationdocumentContent>(authenticationHandle, ClassIds.PagestyleRevision, revisionId, content);
        }
    }
}
