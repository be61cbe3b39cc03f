/*
 * Exposes documenttypes, their revisions, lists of both and the content of a revision as static
 * calls that each take an AuthenticationHandle and delegate to the shared Objects helpers.
 * Object-level calls pass ClassIds.Documenttype with the object's id and read Documenttype results
 * back through GetDocumenttypeData. Revision and content calls pass ClassIds.DocumenttypeRevision
 * with a revision id. Creation and the list calls wrap a NativeMethods call in a lambda that the
 * helper invokes with its session pointer. Each typed helper call pairs its generic argument with
 * the getter for that same type.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A documenttype of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Documenttype : RepositoryObject
    {
        public static ResultWithWarning ChangeDocumenttypeName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Documenttype, id, name);
        }

        /// <summary>
        /// The getter for a Documenttype result in this class is GetDocumenttypeData, and every
        /// Documenttype-returning call here passes it.
        /// </summary>
        public static Documenttype ChangeDocumenttypeRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Documenttype>(authenticationHandle, ClassIds.Documenttype, id, revision, status, NativeMethods.GetDocumenttypeData);
        }

        public static Documenttype ChangeDocumenttypeRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Documenttype>(authenticationHandle, ClassIds.Documenttype, id, status, NativeMethods.GetDocumenttypeData);
        }

        /// <summary>
        /// The parent is given by class and id, and only body.Name reaches the native call, so no
        /// other value set on body is sent. The lambda receives the parent ObjectRef from
        /// Objects.Create by ref and hands the created object's data back through d.
        /// </summary>
        public static ResultWithWarning CreateNewDocumenttype(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Documenttype body)
        {
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocumenttype(s, ref p, body.Name, out d));
        }

        public static Documenttype DeleteDocumenttype(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Documenttype>(authenticationHandle, ClassIds.Documenttype, id, NativeMethods.GetDocumenttypeData);
        }

        public static Documenttype DocumenttypeData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Documenttype>(authenticationHandle, ClassIds.Documenttype, id, NativeMethods.GetDocumenttypeData);
        }

        /// <summary>
        /// Lock, Unlock and View take the documenttype's id but return a revision, so they are
        /// given GetDocumenttypeRevision.
        /// </summary>
        public static DocumenttypeRevision LockDocumenttype(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<DocumenttypeRevision>(authenticationHandle, ClassIds.Documenttype, id, NativeMethods.GetDocumenttypeRevision);
        }

        public static Documenttype RejectDocumenttype(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Documenttype>(authenticationHandle, ClassIds.Documenttype, id, reason, NativeMethods.GetDocumenttypeData);
        }

        public static DocumenttypeRevision UnlockDocumenttype(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<DocumenttypeRevision>(authenticationHandle, ClassIds.Documenttype, id, NativeMethods.GetDocumenttypeRevision);
        }

        public static DocumenttypeRevision ViewDocumenttype(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // The revision goes back exactly as the helper returns it, with no further step
            // applied here.
            return Objects.View<DocumenttypeRevision>(authenticationHandle, ClassIds.Documenttype, id, status, userIndependent, NativeMethods.GetDocumenttypeRevision);
        }
    }

    /// <summary>
    /// A revision of a documenttype.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumenttypeRevision : ObjectRevision
    {
        /// <summary>
        /// Revision-level calls name ClassIds.DocumenttypeRevision, so id must be a revision id,
        /// not the documenttype's id.
        /// </summary>
        public static DocumenttypeRevision ChangeDocumenttypeRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<DocumenttypeRevision>(authenticationHandle, ClassIds.DocumenttypeRevision, id, description, NativeMethods.GetDocumenttypeRevision);
        }

        public static DocumenttypeRevision DeleteDocumenttypeRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<DocumenttypeRevision>(authenticationHandle, ClassIds.DocumenttypeRevision, id, NativeMethods.GetDocumenttypeRevision);
        }

        public static DocumenttypeRevision RejectDocumenttypeRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<DocumenttypeRevision>(authenticationHandle, ClassIds.DocumenttypeRevision, id, reason, NativeMethods.GetDocumenttypeRevision);
        }
    }

    /// <summary>
    /// The documenttypes found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Documenttypes", ItemName = "Documenttype")]
    public partial class DocumenttypeCollection : List<Documenttype>
    {
        public static DocumenttypeCollection DocumenttypeCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            // The parent is always a project and is kept in a local so the lambda can pass it by
            // ref. This list takes no status filter, and the literal false passes through
            // unchanged.
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<DocumenttypeCollection, Documenttype>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttypeCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        public static DocumenttypeCollection DocumenttypeCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            // The project arrives as a string and goes straight to the path-based native call.
            return Objects.List<DocumenttypeCollection, Documenttype>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttypeCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a documenttype.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "DocumenttypeRevisions", ItemName = "DocumenttypeRevision")]
    public partial class DocumenttypeRevisionCollection : List<DocumenttypeRevision>
    {
        public static DocumenttypeRevisionCollection DocumenttypeRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            // The parent's class is chosen by the caller, so revisions can be listed under
            // whatever kind of parent the id belongs to.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<DocumenttypeRevisionCollection, DocumenttypeRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttypeRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a documenttype revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumenttypeContent : ObjectContent
    {
        /// <summary>
        /// Reads by revision id under ClassIds.DocumenttypeRevision and, unlike the object calls,
        /// passes no getter to the helper.
        /// </summary>
        public static DocumenttypeContent DocumenttypeContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<DocumenttypeContent>(authenticationHandle, ClassIds.DocumenttypeRevision, revisionId);
        }

        public static DocumenttypeContent SaveDocumenttypeRevision(AuthenticationHandle authenticationHandle, string revisionId, DocumenttypeContent content)
        {
            // Writes the content into the named revision and returns what the helper gives back,
            // not the content object the caller passed in.
            return Objects.Save<DocumenttypeContent>(authenticationHandle, ClassIds.DocumenttypeRevision, revisionId, content);
        }
    }
}
