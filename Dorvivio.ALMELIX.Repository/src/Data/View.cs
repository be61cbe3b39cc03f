/*
 * Gives views, view revisions, their collections and their content static entry points, each of
 * which forwards to a generic helper in Objects. The class id passed selects the kind of object,
 * and where a typed result comes back, a native getter is passed for that type. Methods on View
 * take a view id with ClassIds.View, while those on ViewRevision and ViewContent take a revision
 * id with ClassIds.ViewRevision. The getter always matches the generic type: NativeMethods.GetView
 * goes with View results and NativeMethods.GetViewRevision with ViewRevision results. Collection
 * methods wrap the native listing call in a lambda with out parameters for Objects.List or
 * Objects.Revisions.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A view of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class View : RepositoryObject
    {
        /// <summary>
        /// Renaming uses the shared Objects.Rename with the View class id and returns its result as
        /// is.
        /// </summary>
        public static ResultWithWarning ChangeViewName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.View, id, name);
        }

        /// <summary>
        /// This differs from ChangeViewRevisionStatusTip only by the revision argument it passes
        /// on; both return a View typed through GetView.
        /// </summary>
        public static View ChangeViewRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<View>(authenticationHandle, ClassIds.View, id, revision, status, NativeMethods.GetView);
        }

        public static View ChangeViewRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<View>(authenticationHandle, ClassIds.View, id, status, NativeMethods.GetView);
        }

        public static ResultWithWarning CreateNewView(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, View body)
        {
            // Only body.Name reaches the native call, through the captured variable, so a null
            // body throws when the lambda runs. The lambda's parameters are typed explicitly
            // because C# requires that when a lambda has ref or out parameters.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewView(s, ref p, body.Name, out d));
        }

        public static View DeleteView(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<View>(authenticationHandle, ClassIds.View, id, NativeMethods.GetView);
        }

        /// <summary>
        /// Lock and Unlock return the revision rather than the view, so they pass GetViewRevision.
        /// </summary>
        public static ViewRevision LockView(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<ViewRevision>(authenticationHandle, ClassIds.View, id, NativeMethods.GetViewRevision);
        }

        public static View RejectView(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<View>(authenticationHandle, ClassIds.View, id, reason, NativeMethods.GetView);
        }

        public static ViewRevision UnlockView(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<ViewRevision>(authenticationHandle, ClassIds.View, id, NativeMethods.GetViewRevision);
        }

        public static View ViewData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<View>(authenticationHandle, ClassIds.View, id, NativeMethods.GetView);
        }

        public static ViewRevision ViewViewRevision(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // status and userIndependent are passed to Objects.View unchanged.
            return Objects.View<ViewRevision>(authenticationHandle, ClassIds.View, id, status, userIndependent, NativeMethods.GetViewRevision);
        }
    }

    /// <summary>
    /// A revision of a view.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ViewRevision : ObjectRevision
    {
        /// <summary>
        /// Methods here use ClassIds.ViewRevision, so every id they take is a revision id, not a
        /// view id.
        /// </summary>
        public static ViewRevision ChangeViewDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<ViewRevision>(authenticationHandle, ClassIds.ViewRevision, id, description, NativeMethods.GetViewRevision);
        }

        public static ViewRevision DeleteViewRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<ViewRevision>(authenticationHandle, ClassIds.ViewRevision, id, NativeMethods.GetViewRevision);
        }

        public static ViewRevision RejectViewRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<ViewRevision>(authenticationHandle, ClassIds.ViewRevision, id, reason, NativeMethods.GetViewRevision);
        }

        public static ViewRevision ViewRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<ViewRevision>(authenticationHandle, ClassIds.ViewRevision, id, NativeMethods.GetViewRevision);
        }
    }

    /// <summary>
    /// The views found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Views", ItemName = "View")]
    public partial class ViewCollection : List<View>
    {
        public static ViewCollection ViewCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            // The parent reference is built once, outside the lambda, and passed by ref to the
            // native listing call each time the lambda runs.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<ViewCollection, View>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ViewCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        public static ViewCollection ViewCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path variant names the location by project and path strings instead of a parent
            // reference.
            return Objects.List<ViewCollection, View>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ViewCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a view.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ViewRevisions", ItemName = "ViewRevision")]
    public partial class ViewRevisionCollection : List<ViewRevision>
    {
        public static ViewRevisionCollection ViewRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Revisions are listed through Objects.Revisions rather than Objects.List, with the
            // view as the parent reference.
            return Objects.Revisions<ViewRevisionCollection, ViewRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ViewRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a view revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class ViewContent : ObjectContent
    {
        public static ViewContent SaveViewRevision(AuthenticationHandle authenticationHandle, string revisionId, ViewContent content)
        {
            // Content is addressed by the revision id with ClassIds.ViewRevision, and the same id
            // serves for saving and for reading it back.
            return Objects.Save<ViewContent>(authenticationHandle, ClassIds.ViewRevision, revisionId, content);
        }

        public static ViewContent ViewContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<ViewContent>(authenticationHandle, ClassIds.ViewRevision, revisionId);
        }
    }
}
