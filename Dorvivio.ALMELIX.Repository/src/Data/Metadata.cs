/*
 * Wraps the repository's native calls for metadata objects in typed static methods, grouped by
 * what they act on: the object itself, one of its revisions, the list of objects in a project, the
 * list of revisions, and a revision's content. Each method passes its arguments to a shared helper
 * on Objects. Object-level calls use ClassIds.Metadata, while revision and content calls use
 * ClassIds.MetadataRevision, so the id each method takes must be of the kind matching that class
 * id. Methods that return a typed object hand the helper the matching NativeMethods getter,
 * GetMetadata or GetMetadataRevision.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A metadata of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Metadata : RepositoryObject
    {
        /// <summary>
        /// Renaming returns the helper's ResultWithWarning rather than the renamed object, so a
        /// caller who needs the new state must read it again, for example with MetadataData.
        /// </summary>
        public static ResultWithWarning ChangeMetadataName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Metadata, id, name);
        }

        /// <summary>
        /// Unlike the tip variant below, this one names the revision whose status changes; both
        /// return the whole metadata object through GetMetadata.
        /// </summary>
        public static Metadata ChangeMetadataRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Metadata>(authenticationHandle, ClassIds.Metadata, id, revision, status, NativeMethods.GetMetadata);
        }

        public static Metadata ChangeMetadataRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Metadata>(authenticationHandle, ClassIds.Metadata, id, status, NativeMethods.GetMetadata);
        }

        public static Metadata DeleteMetadata(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Metadata>(authenticationHandle, ClassIds.Metadata, id, NativeMethods.GetMetadata);
        }

        /// <summary>
        /// Lock, Unlock and View return a revision rather than the object, which is why they pair
        /// MetadataRevision with GetMetadataRevision while still addressing the object by
        /// ClassIds.Metadata and its id.
        /// </summary>
        public static MetadataRevision LockMetadata(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<MetadataRevision>(authenticationHandle, ClassIds.Metadata, id, NativeMethods.GetMetadataRevision);
        }

        public static Metadata MetadataData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Metadata>(authenticationHandle, ClassIds.Metadata, id, NativeMethods.GetMetadata);
        }

        public static Metadata RejectMetadata(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Metadata>(authenticationHandle, ClassIds.Metadata, id, reason, NativeMethods.GetMetadata);
        }

        public static MetadataRevision UnlockMetadata(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<MetadataRevision>(authenticationHandle, ClassIds.Metadata, id, NativeMethods.GetMetadataRevision);
        }

        /// <summary>
        /// The status and userIndependent arguments go to the helper unchanged.
        /// </summary>
        public static MetadataRevision ViewMetadata(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<MetadataRevision>(authenticationHandle, ClassIds.Metadata, id, status, userIndependent, NativeMethods.GetMetadataRevision);
        }
    }

    /// <summary>
    /// A revision of a metadata.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class MetadataRevision : ObjectRevision
    {
        /// <summary>
        /// From here on the id is a revision id, so ClassIds.MetadataRevision is used; passing an
        /// object id here would address the wrong class.
        /// </summary>
        public static MetadataRevision ChangeMetadataRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<MetadataRevision>(authenticationHandle, ClassIds.MetadataRevision, id, description, NativeMethods.GetMetadataRevision);
        }

        public static MetadataRevision DeleteMetadataRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<MetadataRevision>(authenticationHandle, ClassIds.MetadataRevision, id, NativeMethods.GetMetadataRevision);
        }

        public static MetadataRevision RejectMetadataRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<MetadataRevision>(authenticationHandle, ClassIds.MetadataRevision, id, reason, NativeMethods.GetMetadataRevision);
        }
    }

    /// <summary>
    /// The metadatas found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Metadatas", ItemName = "Metadata")]
    public partial class MetadataCollection : List<Metadata>
    {
        /// <summary>
        /// The project id is wrapped as an ObjectRef of class Project, and the lambda passes that
        /// captured variable by ref to the native list call. The third native argument is fixed to
        /// false; only includeDeleted comes from the caller.
        /// </summary>
        public static MetadataCollection MetadataCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<MetadataCollection, Metadata>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MetadataCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        /// <summary>
        /// Addresses the project by its path string instead of an id, and, unlike the id variant,
        /// this native call takes no fixed flag.
        /// </summary>
        public static MetadataCollection MetadataCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<MetadataCollection, Metadata>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MetadataCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a metadata.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "MetadataRevisions", ItemName = "MetadataRevision")]
    public partial class MetadataRevisionCollection : List<MetadataRevision>
    {
        /// <summary>
        /// The parent's class id comes from the caller, so the same call lists revisions under any
        /// parent kind the native side accepts.
        /// </summary>
        public static MetadataRevisionCollection MetadataRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<MetadataRevisionCollection, MetadataRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MetadataRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a metadata revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class MetadataContent : ObjectContent
    {
        /// <summary>
        /// Content is addressed by revision id, and no native getter is passed here, unlike the
        /// object and revision calls.
        /// </summary>
        public static MetadataContent MetadataContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<MetadataContent>(authenticationHandle, ClassIds.MetadataRevision, revisionId);
        }

        /// <summary>
        /// Returns the content as the helper hands it back after saving, not the argument that was
        /// passed in.
        /// </summary>
        public static MetadataContent SaveMetadataRevision(AuthenticationHandle authenticationHandle, string revisionId, MetadataContent content)
        {
            return Objects.Save<MetadataContent>(authenticationHandle, ClassIds.MetadataRevision, revisionId, content);
        }
    }
}
