/*
 * Exposes resource operations as static calls that each forward to a shared Objects helper,
 * passing the class id that tells the engine which kind of object the id names. Where an object
 * comes back, the call also passes the native getter that matches the returned type. Calls on
 * Resource take a resource id with ClassIds.Resource, and calls on ResourceRevision take a
 * revision id with ClassIds.ResourceRevision. Lock, unlock and view sit on Resource but return a
 * revision, so they pair the resource class id with GetResourceRevision. The collection types fill
 * lists through native callbacks that report a count and a block, and content is read by revision
 * id.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A resource of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Resource : RepositoryObject
    {
        [DataMember]
        public string ResourceType { get; set; }

        /// <summary>
        /// Subtype has no storage of its own: it reads and writes ResourceType. A value set through
        /// either name is seen through the other, and it is serialized as the ResourceType member.
        /// </summary>
        internal override string Subtype
        {
            get { return ResourceType; }
            set { ResourceType = value; }
        }

        public static ResultWithWarning ChangeResourceName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Resource, id, name);
        }

        /// <summary>
        /// The revision argument picks which revision gets the new status, while the Tip variant
        /// below takes only the resource id. Both read the resource back with GetResource.
        /// </summary>
        public static Resource ChangeResourceRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Resource>(authenticationHandle, ClassIds.Resource, id, revision, status, NativeMethods.GetResource);
        }

        public static Resource ChangeResourceRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Resource>(authenticationHandle, ClassIds.Resource, id, status, NativeMethods.GetResource);
        }

        /// <summary>
        /// The parent class id comes from the caller, so the same call creates a resource under
        /// whatever kind of parent the engine accepts. Only body.Name and body.ResourceType are
        /// sent. They are read inside the callback, so body must not be null when Objects.Create
        /// invokes it.
        /// </summary>
        public static ResultWithWarning CreateNewResource(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Resource body)
        {
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewResource(s, ref p, body.Name, body.ResourceType, out d));
        }

        public static Resource DeleteResource(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Resource>(authenticationHandle, ClassIds.Resource, id, NativeMethods.GetResource);
        }

        /// <summary>
        /// The lock addresses the resource by its own id but returns a ResourceRevision, so the
        /// getter passed is the revision one, matching the type argument.
        /// </summary>
        public static ResourceRevision LockResource(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<ResourceRevision>(authenticationHandle, ClassIds.Resource, id, NativeMethods.GetResourceRevision);
        }

        public static Resource RejectResource(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Resource>(authenticationHandle, ClassIds.Resource, id, reason, NativeMethods.GetResource);
        }

        public static Resource ResourceData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Resource>(authenticationHandle, ClassIds.Resource, id, NativeMethods.GetResource);
        }

        public static ResourceRevision UnlockResource(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<ResourceRevision>(authenticationHandle, ClassIds.Resource, id, NativeMethods.GetResourceRevision);
        }

        /// <summary>
        /// The status and userIndependent values go straight to Objects.View; which revision they
        /// select is decided there.
        /// </summary>
        public static ResourceRevision ViewResource(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<ResourceRevision>(authenticationHandle, ClassIds.Resource, id, status, userIndependent, NativeMethods.GetResourceRevision);
        }
    }

    /// <summary>
    /// A revision of a resource.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ResourceRevision : ObjectRevision
    {
        /// <summary>
        /// These calls take a revision id, not a resource id, which is why they pass
        /// ClassIds.ResourceRevision.
        /// </summary>
        public static ResourceRevision ChangeResourceRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<ResourceRevision>(authenticationHandle, ClassIds.ResourceRevision, id, description, NativeMethods.GetResourceRevision);
        }

        public static ResourceRevision DeleteResourceRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<ResourceRevision>(authenticationHandle, ClassIds.ResourceRevision, id, NativeMethods.GetResourceRevision);
        }

        public static ResourceRevision RejectResourceRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<ResourceRevision>(authenticationHandle, ClassIds.ResourceRevision, id, reason, NativeMethods.GetResourceRevision);
        }

        public static ResourceRevision ResourceRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<ResourceRevision>(authenticationHandle, ClassIds.ResourceRevision, id, NativeMethods.GetResourceRevision);
        }
    }

    /// <summary>
    /// The resources found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Resources", ItemName = "Resource")]
    public partial class ResourceCollection : List<Resource>
    {
        /// <summary>
        /// The parent is always built as a project reference, so projectId must name a project. It
        /// is held in a local so the callback can pass it by ref, since a lambda cannot capture a
        /// ref parameter.
        /// </summary>
        public static ResourceCollection ResourceCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            // The native call fills n with the item count and a with the block of items, and
            // Objects.List builds the returned collection from that call.
            return Objects.List<ResourceCollection, Resource>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ResourceCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        /// <summary>
        /// Looks the project up by the project string instead of by id, so no ObjectRef is built;
        /// includeDeleted passes through unchanged.
        /// </summary>
        public static ResourceCollection ResourceCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<ResourceCollection, Resource>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ResourceCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a resource.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ResourceRevisions", ItemName = "ResourceRevision")]
    public partial class ResourceRevisionCollection : List<ResourceRevision>
    {
        /// <summary>
        /// Unlike the resource list, the parent class id here is the caller's. The result is built
        /// through Objects.Revisions rather than Objects.List.
        /// </summary>
        public static ResourceRevisionCollection ResourceRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<ResourceRevisionCollection, ResourceRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ResourceRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a resource revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ResourceContent : ObjectContent
    {
        /// <summary>
        /// Content is looked up by revision id with ClassIds.ResourceRevision, and no getter is
        /// passed.
        /// </summary>
        public static ResourceContent ResourceContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<ResourceContent>(authenticationHandle, ClassIds.ResourceRevision, revisionId);
        }
    }
}
