/*
 * Exposes documenttemplates, their revisions and lists of both as static calls that each take an
 * AuthenticationHandle and hand the work to the shared Objects helpers. Object-level calls pass
 * ClassIds.Documenttemplate with the object's id. Revision-level calls pass
 * ClassIds.DocumenttemplateRevision with a revision id. The list calls build a parent ObjectRef
 * and wrap the matching NativeMethods listing call in a lambda. Each helper that returns a typed
 * result is given the NativeMethods getter for that same type, so the generic argument and the
 * getter must change together.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A documenttemplate of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Documenttemplate : RepositoryObject
    {
        /// <summary>
        /// Sets the description at object level and passes GetDocumenttemplate because the result
        /// is a Documenttemplate. The revision class has a method of the same name that works on a
        /// revision id instead.
        /// </summary>
        public static Documenttemplate ChangeDocumenttemplateDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.Describe<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, description, NativeMethods.GetDocumenttemplate);
        }

        /// <summary>
        /// Rename is the only object call here with no getter and no generic type, because its
        /// result is a ResultWithWarning rather than a documenttemplate.
        /// </summary>
        public static ResultWithWarning ChangeDocumenttemplateName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Documenttemplate, id, name);
        }

        /// <summary>
        /// The revision to change is given as an ObjectRefClass beside the object id; the Tip
        /// variant below takes no revision argument at all.
        /// </summary>
        public static Documenttemplate ChangeDocumenttemplateRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, revision, status, NativeMethods.GetDocumenttemplate);
        }

        public static Documenttemplate ChangeDocumenttemplateRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, status, NativeMethods.GetDocumenttemplate);
        }

        public static Documenttemplate DeleteDocumenttemplate(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, NativeMethods.GetDocumenttemplate);
        }

        public static Documenttemplate DocumenttemplateData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, NativeMethods.GetDocumenttemplate);
        }

        /// <summary>
        /// Lock and Unlock take the documenttemplate's id but return a DocumenttemplateRevision, so
        /// they pass GetDocumenttemplateRevision rather than GetDocumenttemplate.
        /// </summary>
        public static DocumenttemplateRevision LockDocumenttemplate(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<DocumenttemplateRevision>(authenticationHandle, ClassIds.Documenttemplate, id, NativeMethods.GetDocumenttemplateRevision);
        }

        public static Documenttemplate RejectDocumenttemplate(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Documenttemplate>(authenticationHandle, ClassIds.Documenttemplate, id, reason, NativeMethods.GetDocumenttemplate);
        }

        public static DocumenttemplateRevision UnlockDocumenttemplate(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<DocumenttemplateRevision>(authenticationHandle, ClassIds.Documenttemplate, id, NativeMethods.GetDocumenttemplateRevision);
        }

        /// <summary>
        /// The revision that View returns goes through WithBaseAndParameters with the same handle
        /// before the caller gets it; status and userIndependent go to the helper unchanged.
        /// </summary>
        public static DocumenttemplateRevision ViewDocumenttemplate(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<DocumenttemplateRevision>(authenticationHandle, ClassIds.Documenttemplate, id, status, userIndependent, NativeMethods.GetDocumenttemplateRevision).WithBaseAndParameters(authenticationHandle);
        }
    }

    /// <summary>
    /// A revision of a documenttemplate.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DocumenttemplateRevision : ObjectRevision
    {
        /// <summary>
        /// Here id is a revision id, as ClassIds.DocumenttemplateRevision tells the helper, so the
        /// description lands on one revision rather than on the documenttemplate.
        /// </summary>
        public static DocumenttemplateRevision ChangeDocumenttemplateDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<DocumenttemplateRevision>(authenticationHandle, ClassIds.DocumenttemplateRevision, id, description, NativeMethods.GetDocumenttemplateRevision);
        }

        public static DocumenttemplateRevision DeleteDocumenttemplateRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<DocumenttemplateRevision>(authenticationHandle, ClassIds.DocumenttemplateRevision, id, NativeMethods.GetDocumenttemplateRevision);
        }

        public static DocumenttemplateRevision GetById(AuthenticationHandle authenticationHandle, string id)
        {
            // Reads the revision and then runs WithBaseAndParameters on it, the same extra step
            // that ViewDocumenttemplate applies.
            return Objects.Revision<DocumenttemplateRevision>(authenticationHandle, ClassIds.DocumenttemplateRevision, id, NativeMethods.GetDocumenttemplateRevision).WithBaseAndParameters(authenticationHandle);
        }

        public static DocumenttemplateRevision RejectDocumenttemplateRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<DocumenttemplateRevision>(authenticationHandle, ClassIds.DocumenttemplateRevision, id, reason, NativeMethods.GetDocumenttemplateRevision);
        }
    }

    /// <summary>
    /// The documenttemplates found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Documenttemplates", ItemName = "Documenttemplate")]
    public partial class DocumenttemplateCollection : List<Documenttemplate>
    {
        public static DocumenttemplateCollection DocumenttemplateCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted, string status, bool onlyNonInteractive)
        {
            // The parent is always a project here. It is kept in a local because the lambda must
            // pass it by ref to the native call.
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            // The lambda fits the native listing call to the shape Objects.List calls back with: a
            // session pointer goes in, and an item count and a data pointer come out. The literal
            // false and the three filters pass through unchanged.
            return Objects.List<DocumenttemplateCollection, Documenttemplate>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttemplateCollection(s, ref parent, false, includeDeleted, onlyNonInteractive, status, out n, out a));
        }

        public static DocumenttemplateCollection DocumenttemplateCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            // Takes the project as a plain string passed straight to the native call, with no
            // ObjectRef and no status or interactivity filter.
            return Objects.List<DocumenttemplateCollection, Documenttemplate>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttemplateCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a documenttemplate.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "DocumenttemplateRevisions", ItemName = "DocumenttemplateRevision")]
    public partial class DocumenttemplateRevisionCollection : List<DocumenttemplateRevision>
    {
        public static DocumenttemplateRevisionCollection DocumenttemplateRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            // Unlike the lists above, the parent's class is the caller's choice, so this one call
            // lists revisions under any parent kind.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<DocumenttemplateRevisionCollection, DocumenttemplateRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttemplateRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }
}
