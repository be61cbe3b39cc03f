/*
 * Wraps the repository calls for mastertemplatecodes, their revisions and their content. Each call
 * forwards to a generic helper on Objects with a class id and the native getter for the returned
 * type. The one extra data member, IsText, is sent to the native create call and is also exposed
 * to the shared RepositoryObject code as the Subtype string "text" or empty. Calls on the object
 * use ClassIds.Mastertemplatecode, while revision and content calls use
 * ClassIds.MASTERTEMPLATECODEREVISION with a revision id. Viewing takes more selectors than the
 * other object types here, and the id-based listing can recurse.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A mastertemplatecode of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Mastertemplatecode : RepositoryObject
    {
        /// <summary>
        /// The property below maps this value to and from the Subtype string, and it is passed as
        /// is to the native create call.
        /// </summary>
        [DataMember]
        public bool IsText { get; set; }

        /// <summary>
        /// The mapping is lossy and case-sensitive. True gives "text" and false gives String.Empty.
        /// Setting anything but exactly "text", for example "Text", null or "binary", gives false,
        /// so reading back yields String.Empty.
        /// </summary>
        internal override string Subtype
        {
            get { return IsText ? "text" : String.Empty; }
            set { IsText = value == "text"; }
        }

        public static ResultWithWarning ChangeMastertemplatecodeName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Mastertemplatecode, id, name);
        }

        public static Mastertemplatecode ChangeMastertemplatecodeRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // Changes the status of the given revision; the Tip variant below passes no revision
            // reference.
            return Objects.ChangeStatus<Mastertemplatecode>(authenticationHandle, ClassIds.Mastertemplatecode, id, revision, status, NativeMethods.GetMastertemplatecode);
        }

        public static Mastertemplatecode ChangeMastertemplatecodeRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Mastertemplatecode>(authenticationHandle, ClassIds.Mastertemplatecode, id, status, NativeMethods.GetMastertemplatecode);
        }

        public static ResultWithWarning CreateNewMastertemplatecode(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Mastertemplatecode body)
        {
            // body.Name and body.IsText are read only when the delegate runs, so a null body
            // surfaces as a NullReferenceException at that point.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewMastertemplatecode(s, ref p, body.Name, body.IsText, out d));
        }

        public static Mastertemplatecode DeleteMastertemplatecode(AuthenticationHandle authenticationHandle, string id)
        {
            // Returns the mastertemplatecode itself, read through GetMastertemplatecode.
            return Objects.Delete<Mastertemplatecode>(authenticationHandle, ClassIds.Mastertemplatecode, id, NativeMethods.GetMastertemplatecode);
        }

        public static MastertemplatecodeRevision LockMastertemplatecode(AuthenticationHandle authenticationHandle, string id)
        {
            // Lock, Unlock and View return the revision type and so pass
            // GetMastertemplatecodeRevision, while Delete, Reject and the status changes return
            // the object through GetMastertemplatecode.
            return Objects.Lock<MastertemplatecodeRevision>(authenticationHandle, ClassIds.Mastertemplatecode, id, NativeMethods.GetMastertemplatecodeRevision);
        }

        public static Mastertemplatecode MastertemplatecodeData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Mastertemplatecode>(authenticationHandle, ClassIds.Mastertemplatecode, id, NativeMethods.GetMastertemplatecode);
        }

        public static Mastertemplatecode RejectMastertemplatecode(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Mastertemplatecode>(authenticationHandle, ClassIds.Mastertemplatecode, id, reason, NativeMethods.GetMastertemplatecode);
        }

        public static MastertemplatecodeRevision UnlockMastertemplatecode(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<MastertemplatecodeRevision>(authenticationHandle, ClassIds.Mastertemplatecode, id, NativeMethods.GetMastertemplatecodeRevision);
        }

        public static MastertemplatecodeRevision ViewMastertemplatecode(AuthenticationHandle authenticationHandle, string id, string stamp, string status, string minStatus, bool userIndependent)
        {
            // Unlike the letterbook and library views, this one forwards a stamp and a minimum
            // status alongside status and userIndependent, through a wider Objects.View overload.
            return Objects.View<MastertemplatecodeRevision>(authenticationHandle, ClassIds.Mastertemplatecode, id, stamp, status, minStatus, userIndependent, NativeMethods.GetMastertemplatecodeRevision);
        }
    }

    /// <summary>
    /// A revision of a mastertemplatecode.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class MastertemplatecodeRevision : ObjectRevision
    {
        public static MastertemplatecodeRevision ChangeMastertemplatecodeDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // The id here is a revision id, hence ClassIds.MASTERTEMPLATECODEREVISION rather than
            // ClassIds.Mastertemplatecode.
            return Objects.DescribeRevision<MastertemplatecodeRevision>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, id, description, NativeMethods.GetMastertemplatecodeRevision);
        }

        public static MastertemplatecodeRevision DeleteMastertemplatecodeRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<MastertemplatecodeRevision>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, id, NativeMethods.GetMastertemplatecodeRevision);
        }

        public static MastertemplatecodeRevision MastertemplatecodeRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            // Reads a single revision by its own id.
            return Objects.Revision<MastertemplatecodeRevision>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, id, NativeMethods.GetMastertemplatecodeRevision);
        }

        public static MastertemplatecodeRevision RejectMastertemplatecodeRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            // reason is forwarded to Objects.RejectRevision, and the result is typed as the
            // revision and uses the revision getter.
            return Objects.RejectRevision<MastertemplatecodeRevision>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, id, reason, NativeMethods.GetMastertemplatecodeRevision);
        }
    }

    /// <summary>
    /// The mastertemplatecodes found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Mastertemplatecodes", ItemName = "Mastertemplatecode")]
    public partial class MastertemplatecodeCollection : List<Mastertemplatecode>
    {
        public static MastertemplatecodeCollection MastertemplatecodeCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool recurse, bool includeDeleted)
        {
            // The parent can be of any class passed in, such as a project or a folder; the local
            // exists because the native call takes it by ref.
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // recurse fills the native argument that the letterbook and library listings fix to
            // false, and includeDeleted is forwarded unchanged.
            return Objects.List<MastertemplatecodeCollection, Mastertemplatecode>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MastertemplatecodeCollection(s, ref parent, recurse, includeDeleted, out n, out a));
        }

        public static MastertemplatecodeCollection MastertemplatecodeCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool includeDeleted)
        {
            // The path form scopes the listing to a path within the project and offers no recurse
            // flag.
            return Objects.List<MastertemplatecodeCollection, Mastertemplatecode>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MastertemplatecodeCollectionPath(s, project, path, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a mastertemplatecode.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "MastertemplatecodeRevisions", ItemName = "MastertemplatecodeRevision")]
    public partial class MastertemplatecodeRevisionCollection : List<MastertemplatecodeRevision>
    {
        public static MastertemplatecodeRevisionCollection MastertemplatecodeRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Revisions go through Objects.Revisions instead of Objects.List.
            return Objects.Revisions<MastertemplatecodeRevisionCollection, MastertemplatecodeRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.MastertemplatecodeRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a mastertemplatecode revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class MastertemplatecodeContent : ObjectContent
    {
        public static MastertemplatecodeContent MastertemplatecodeContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content is addressed by revision id under the revision class id.
            return Objects.Content<MastertemplatecodeContent>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, revisionId);
        }

        public static MastertemplatecodeContent SaveMastertemplatecodeRevision(AuthenticationHandle authenticationHandle, string revisionId, MastertemplatecodeContent content)
        {
            // Writes content to the revision named by revisionId and returns what Objects.Save
            // produces.
            return Objects.Save<MastertemplatecodeContent>(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, revisionId, content);
        }
    }
}
