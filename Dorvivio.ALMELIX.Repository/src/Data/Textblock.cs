/*
 * Exposes textblock and textblock revision operations as static methods. Each one hands the
 * Textblock or TextblockRevision class id to the shared Objects helpers, together with the native
 * reader for its return type. Calls returning a textblock pass NativeMethods.GetTextblockData, and
 * calls returning a revision pass NativeMethods.TextblockRevisionDetails. Listing methods wrap the
 * native list call in a lambda, which Objects.List or Objects.Revisions invokes with the session.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A textblock of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Textblock : RepositoryObject
    {
        [DataMember]
        public bool IsRich { get; set; }

        /// <summary>
        /// Carries the rich flag in string form: true maps to "rich" and false to an empty string.
        /// The setter treats only the exact, case-sensitive "rich" as true, so null or "Rich" clear
        /// the flag.
        /// </summary>
        internal override string Subtype
        {
            get { return IsRich ? "rich" : String.Empty; }
            set { IsRich = value == "rich"; }
        }

        public static ResultWithWarning ChangeTextblockName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            // Returns a ResultWithWarning rather than the reloaded textblock.
            return Objects.Rename(authenticationHandle, ClassIds.Textblock, id, name);
        }

        public static Textblock ChangeTextblockRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // The revision argument picks which revision gets the new status; the textblock is
            // read back with GetTextblockData.
            return Objects.ChangeStatus<Textblock>(authenticationHandle, ClassIds.Textblock, id, revision, status, NativeMethods.GetTextblockData);
        }

        public static Textblock ChangeTextblockRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            // Same as ChangeTextblockRevisionStatus without a revision argument, going through
            // Objects.ChangeStatusTip.
            return Objects.ChangeStatusTip<Textblock>(authenticationHandle, ClassIds.Textblock, id, status, NativeMethods.GetTextblockData);
        }

        public static ResultWithWarning CreateNewTextblock(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Textblock body)
        {
            // Only Name and IsRich of body reach the native create, so other Textblock fields are
            // ignored. The lambda dereferences body, so it must not be null.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewTextblock(s, ref p, body.Name, body.IsRich, out d));
        }

        public static Textblock DeleteTextblock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Textblock>(authenticationHandle, ClassIds.Textblock, id, NativeMethods.GetTextblockData);
        }

        public static TextblockRevision LockTextblock(AuthenticationHandle authenticationHandle, string id)
        {
            // Lock and Unlock return the revision, not the textblock, read with
            // TextblockRevisionDetails.
            return Objects.Lock<TextblockRevision>(authenticationHandle, ClassIds.Textblock, id, NativeMethods.TextblockRevisionDetails);
        }

        public static Textblock RejectTextblock(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Textblock>(authenticationHandle, ClassIds.Textblock, id, reason, NativeMethods.GetTextblockData);
        }

        public static Textblock TextblockData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Textblock>(authenticationHandle, ClassIds.Textblock, id, NativeMethods.GetTextblockData);
        }

        public static TextblockRevision UnlockTextblock(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<TextblockRevision>(authenticationHandle, ClassIds.Textblock, id, NativeMethods.TextblockRevisionDetails);
        }

        public static TextblockRevision ViewTextblock(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // status and userIndependent pass through to Objects.View unchanged.
            return Objects.View<TextblockRevision>(authenticationHandle, ClassIds.Textblock, id, status, userIndependent, NativeMethods.TextblockRevisionDetails);
        }
    }

    /// <summary>
    /// A revision of a textblock.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class TextblockRevision : ObjectRevision
    {
        public static TextblockRevision ChangeTextblockDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // Revision calls address the revision by its own id under the TextblockRevision class.
            return Objects.DescribeRevision<TextblockRevision>(authenticationHandle, ClassIds.TextblockRevision, id, description, NativeMethods.TextblockRevisionDetails);
        }

        public static TextblockRevision DeleteTextblockRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<TextblockRevision>(authenticationHandle, ClassIds.TextblockRevision, id, NativeMethods.TextblockRevisionDetails);
        }

        public static TextblockRevision RejectTextblockRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<TextblockRevision>(authenticationHandle, ClassIds.TextblockRevision, id, reason, NativeMethods.TextblockRevisionDetails);
        }

        public static TextblockRevision TextblockRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<TextblockRevision>(authenticationHandle, ClassIds.TextblockRevision, id, NativeMethods.TextblockRevisionDetails);
        }
    }

    /// <summary>
    /// The textblocks found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Textblocks", ItemName = "Textblock")]
    public partial class TextblockCollection : List<Textblock>
    {
        /// <summary>
        /// parentClassId decides whether the parent is a project or a folder. recurse,
        /// includeDeleted and filter pass through unchanged, and the parent is a local so the
        /// lambda can pass it by ref.
        /// </summary>
        public static TextblockCollection TextblockCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool recurse, bool includeDeleted, string filter)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<TextblockCollection, Textblock>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockCollection(s, ref parent, recurse, includeDeleted, filter, out n, out a));
        }

        public static TextblockCollection TextblockCollectionLockedByUser(AuthenticationHandle authenticationHandle, bool thisUser)
        {
            // thisUser is passed straight to the native query.
            return Objects.List<TextblockCollection, Textblock>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockCollectionLockedByUser(s, thisUser, out n, out a));
        }

        public static TextblockCollection TextblockCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // Looks the textblocks up by the project and path strings instead of an object
            // reference.
            return Objects.List<TextblockCollection, Textblock>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a textblock.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "TextblockRevisions", ItemName = "TextblockRevision")]
    public partial class TextblockRevisionCollection : List<TextblockRevision>
    {
        public static TextblockRevisionCollection TextblockRevisionCollectionParent(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, string status, bool recursive, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Goes through Objects.Revisions rather than Objects.List because the entries are
            // revisions; status is passed as given.
            return Objects.Revisions<TextblockRevisionCollection, TextblockRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockRevisionCollection(s, ref parent, status, recursive, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a textblock revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class TextblockContent : ObjectContent
    {
        public static TextblockContent SaveTextblockRevision(AuthenticationHandle authenticationHandle, string revisionId, TextblockContent content)
        {
            // The content is saved against the revision id under the TextblockRevision class.
            return Objects.Save<TextblockContent>(authenticationHandle, ClassIds.TextblockRevision, revisionId, content);
        }
    }
}
