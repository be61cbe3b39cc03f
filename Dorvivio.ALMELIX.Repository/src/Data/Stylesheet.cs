/*
 * Exposes stylesheet operations on top of the engine's generic document calls. Creation and
 * listing pass the literal kind "stylesheet", and objects and revisions are read back with
 * GetDocument and GetDocumentRevision. The class ids still name stylesheets: ClassIds.Stylesheet
 * for calls by stylesheet id and ClassIds.StylesheetRevision for calls by revision id. Lock,
 * Unlock and ViewStylesheet take the stylesheet id but return a StylesheetRevision. Lists come
 * back through native callbacks that report a count and a block of items.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A stylesheet of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Stylesheet : RepositoryObject
    {
        /// <summary>
        /// IsText is the flag passed to CreateNewDocument when a stylesheet is created.
        /// </summary>
        [DataMember]
        public bool IsText { get; set; }

        public static ResultWithWarning ChangeStylesheetName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Stylesheet, id, name);
        }

        /// <summary>
        /// Changes the status without naming a revision, then reads the stylesheet back with the
        /// generic GetDocument.
        /// </summary>
        public static Stylesheet ChangeStylesheetRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Stylesheet>(authenticationHandle, ClassIds.Stylesheet, id, status, NativeMethods.GetDocument);
        }

        public static ResultWithWarning CreateNewStylesheet(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Stylesheet body)
        {
            // The document kind is always sent as "stylesheet", whatever body holds. body supplies
            // only Name and IsText, which are read inside the callback, so it must not be null.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocument(s, ref p, body.Name, "stylesheet", body.IsText, out d));
        }

        public static Stylesheet DeleteStylesheet(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Stylesheet>(authenticationHandle, ClassIds.Stylesheet, id, NativeMethods.GetDocument);
        }

        /// <summary>
        /// Lock and Unlock address the stylesheet by its id with ClassIds.Stylesheet and return its
        /// revision through GetDocumentRevision, matching the type argument.
        /// </summary>
        public static StylesheetRevision Lock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<StylesheetRevision>(authenticationHandle, ClassIds.Stylesheet, id, NativeMethods.GetDocumentRevision);
        }

        /// <summary>
        /// The reason goes to Objects.Reject, and the stylesheet is read back through GetDocument.
        /// </summary>
        public static Stylesheet RejectStylesheet(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Stylesheet>(authenticationHandle, ClassIds.Stylesheet, id, reason, NativeMethods.GetDocument);
        }

        public static Stylesheet StylesheetData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Stylesheet>(authenticationHandle, ClassIds.Stylesheet, id, NativeMethods.GetDocument);
        }

        public static StylesheetRevision Unlock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<StylesheetRevision>(authenticationHandle, ClassIds.Stylesheet, id, NativeMethods.GetDocumentRevision);
        }

        public static StylesheetRevision ViewStylesheet(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<StylesheetRevision>(authenticationHandle, ClassIds.Stylesheet, id, status, userIndependent, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// A revision of a stylesheet.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class StylesheetRevision : ObjectRevision
    {
        /// <summary>
        /// The revision calls take a revision id, hence ClassIds.StylesheetRevision, with
        /// GetDocumentRevision reading the result.
        /// </summary>
        public static StylesheetRevision ChangeStylesheetDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<StylesheetRevision>(authenticationHandle, ClassIds.StylesheetRevision, id, description, NativeMethods.GetDocumentRevision);
        }

        public static StylesheetRevision DeleteStylesheetRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<StylesheetRevision>(authenticationHandle, ClassIds.StylesheetRevision, id, NativeMethods.GetDocumentRevision);
        }

        public static StylesheetRevision RejectStylesheetRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<StylesheetRevision>(authenticationHandle, ClassIds.StylesheetRevision, id, reason, NativeMethods.GetDocumentRevision);
        }

        public static StylesheetRevision StylesheetRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<StylesheetRevision>(authenticationHandle, ClassIds.StylesheetRevision, id, NativeMethods.GetDocumentRevision);
        }
    }

    /// <summary>
    /// The stylesheets found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Stylesheets", ItemName = "Stylesheet")]
    public partial class StylesheetCollection : List<Stylesheet>
    {
        /// <summary>
        /// The parent class id comes from the caller, unlike the resource and staticdocument lists
        /// that always build a project reference. The "stylesheet" kind tells the generic document
        /// list call which documents are asked for.
        /// </summary>
        public static StylesheetCollection StylesheetCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<StylesheetCollection, Stylesheet>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollection(s, ref parent, "stylesheet", includeDeleted, out n, out a));
        }

        /// <summary>
        /// Takes both a project and a path, which are passed unchanged to the native call together
        /// with the kind and includeDeleted.
        /// </summary>
        public static StylesheetCollection StylesheetCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            return Objects.List<StylesheetCollection, Stylesheet>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentCollectionPath(s, project, path, "stylesheet", includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a stylesheet.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "StylesheetRevisions", ItemName = "StylesheetRevision")]
    public partial class StylesheetRevisionCollection : List<StylesheetRevision>
    {
        /// <summary>
        /// The revision list call takes no kind string; the parent reference alone picks which
        /// revisions are listed.
        /// </summary>
        public static StylesheetRevisionCollection StylesheetRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<StylesheetRevisionCollection, StylesheetRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumentRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a stylesheet revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class StylesheetContent : ObjectContent
    {
        /// <summary>
        /// Sends the caller's content for the given revision id and returns the StylesheetContent
        /// that Objects.Save produces.
        /// </summary>
        public static StylesheetContent SaveStylesheetRevision(AuthenticationHandle authenticationHandle, string revisionId, StylesheetContent content)
        {
            return Objects.Save<StylesheetContent>(authenticationHandle, ClassIds.StylesheetRevision, revisionId, content);
        }

        /// <summary>
        /// Reads content by revision id under ClassIds.StylesheetRevision; no getter is passed.
        /// </summary>
        public static StylesheetContent StylesheetContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<StylesheetContent>(authenticationHandle, ClassIds.StylesheetRevision, revisionId);
        }
    }
}
