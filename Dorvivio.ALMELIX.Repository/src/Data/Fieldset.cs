/*
 * Exposes fieldset operations as static methods that each forward to one shared Objects helper.
 * Each call passes a class id, an id and, for typed results, a NativeMethods getter that matches
 * the returned type. Fieldset adds an IsStatus flag that is serialized, sent when a fieldset is
 * created and mirrored as the Subtype string. The revision, collection and content classes cover
 * single revisions, listings by id or by path, and reading or saving the content of a revision. No
 * state is kept between calls.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A fieldset of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Fieldset : RepositoryObject
    {
        /// <summary>
        /// Serialized as a data member and also passed to the native create call, so the same flag
        /// is used on the wire and when a fieldset is made.
        /// </summary>
        [DataMember]
        public bool IsStatus { get; set; }

        /// <summary>
        /// Maps IsStatus to and from a string: true reads as "status" and false as an empty string.
        /// The setter is an exact, case-sensitive compare, so "status" sets true while "Status", an
        /// empty string or null all set false; true round-trips as "status" and back to true.
        /// </summary>
        internal override string Subtype
        {
            get { return IsStatus ? "status" : String.Empty; }
            set { IsStatus = value == "status"; }
        }

        /// <summary>
        /// Returns a ResultWithWarning, not a Fieldset, so no object is read back here.
        /// </summary>
        public static ResultWithWarning ChangeFieldsetName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Fieldset, id, name);
        }

        /// <summary>
        /// Takes an explicit revision reference; the Tip variant below makes the same call without
        /// one. Both return the Fieldset through GetFieldset.
        /// </summary>
        public static Fieldset ChangeFieldsetRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Fieldset>(authenticationHandle, ClassIds.Fieldset, id, revision, status, NativeMethods.GetFieldset);
        }

        public static Fieldset ChangeFieldsetRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Fieldset>(authenticationHandle, ClassIds.Fieldset, id, status, NativeMethods.GetFieldset);
        }

        public static ResultWithWarning CreateNewFieldset(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Fieldset body)
        {
            // body is read only when Objects.Create runs the delegate, so Name and IsStatus are
            // taken at that moment; a null body fails inside the helper. s and p come from the
            // helper, and the native call writes its result to d.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewFieldset(s, ref p, body.Name, body.IsStatus, out d));
        }

        public static Fieldset DeleteFieldset(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Fieldset>(authenticationHandle, ClassIds.Fieldset, id, NativeMethods.GetFieldset);
        }

        public static Fieldset FieldsetData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Fieldset>(authenticationHandle, ClassIds.Fieldset, id, NativeMethods.GetFieldset);
        }

        /// <summary>
        /// Lock, Unlock and View use the object class id but read back with GetFieldsetRevision, so
        /// they return a FieldsetRevision.
        /// </summary>
        public static FieldsetRevision LockFieldset(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<FieldsetRevision>(authenticationHandle, ClassIds.Fieldset, id, NativeMethods.GetFieldsetRevision);
        }

        public static Fieldset RejectFieldset(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Fieldset>(authenticationHandle, ClassIds.Fieldset, id, reason, NativeMethods.GetFieldset);
        }

        public static FieldsetRevision UnlockFieldset(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<FieldsetRevision>(authenticationHandle, ClassIds.Fieldset, id, NativeMethods.GetFieldsetRevision);
        }

        public static FieldsetRevision ViewFieldset(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<FieldsetRevision>(authenticationHandle, ClassIds.Fieldset, id, status, userIndependent, NativeMethods.GetFieldsetRevision);
        }
    }

    /// <summary>
    /// A revision of a fieldset.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FieldsetRevision : ObjectRevision
    {
        public static FieldsetRevision ChangeFieldsetRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<FieldsetRevision>(authenticationHandle, ClassIds.FieldsetRevision, id, description, NativeMethods.GetFieldsetRevision);
        }

        public static FieldsetRevision DeleteFieldsetRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<FieldsetRevision>(authenticationHandle, ClassIds.FieldsetRevision, id, NativeMethods.GetFieldsetRevision);
        }

        /// <summary>
        /// Reads the details of one revision by its revision id through Objects.Revision, built by
        /// GetFieldsetRevision.
        /// </summary>
        public static FieldsetRevision FieldsetRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Revision<FieldsetRevision>(authenticationHandle, ClassIds.FieldsetRevision, id, NativeMethods.GetFieldsetRevision);
        }

        public static FieldsetRevision RejectFieldsetRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<FieldsetRevision>(authenticationHandle, ClassIds.FieldsetRevision, id, reason, NativeMethods.GetFieldsetRevision);
        }
    }

    /// <summary>
    /// The fieldsets found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Fieldsets", ItemName = "Fieldset")]
    public partial class FieldsetCollection : List<Fieldset>
    {
        /// <summary>
        /// parent is a local so it can be passed by ref from inside the lambda; recurse and
        /// includeDeleted pass through unchanged, and the native call returns the count in n and
        /// the array in a.
        /// </summary>
        public static FieldsetCollection FieldsetCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool recurse, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<FieldsetCollection, Fieldset>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FieldsetCollection(s, ref parent, recurse, includeDeleted, out n, out a));
        }

        /// <summary>
        /// The path form takes the project and a path instead of a parent reference, and keeps both
        /// the recurse and includeDeleted flags.
        /// </summary>
        public static FieldsetCollection FieldsetCollectionPath(AuthenticationHandle authenticationHandle, string project, string path, bool recurse, bool includeDeleted)
        {
            return Objects.List<FieldsetCollection, Fieldset>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FieldsetCollectionPath(s, project, path, recurse, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a fieldset.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "FieldsetRevisions", ItemName = "FieldsetRevision")]
    public partial class FieldsetRevisionCollection : List<FieldsetRevision>
    {
        /// <summary>
        /// The caller names the parent class, and the result goes through Objects.Revisions rather
        /// than Objects.List.
        /// </summary>
        public static FieldsetRevisionCollection FieldsetRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<FieldsetRevisionCollection, FieldsetRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.FieldsetRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a fieldset revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class FieldsetContent : ObjectContent
    {
        /// <summary>
        /// Content is addressed by revision id with ClassIds.FieldsetRevision and needs no getter.
        /// </summary>
        public static FieldsetContent FieldsetContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<FieldsetContent>(authenticationHandle, ClassIds.FieldsetRevision, revisionId);
        }

        /// <summary>
        /// Returns the FieldsetContent that Objects.Save gives back.
        /// </summary>
        public static FieldsetContent SaveFieldsetRevision(AuthenticationHandle authenticationHandle, string revisionId, FieldsetContent content)
        {
            return Objects.Save<FieldsetContent>(authenticationHandle, ClassIds.FieldsetRevision, revisionId, content);
        }
    }
}
