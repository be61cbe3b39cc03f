/*
 * Static entry points for cultures, their revisions, lists and revision content, each a thin
 * wrapper that hands the session, a class id and an id to a generic helper on Objects together
 * with a native reader. Calls on the culture itself pass ClassIds.Culture and calls on a single
 * revision pass ClassIds.CultureRevision, so the id given must belong to the matching kind of
 * object. Results that describe the culture are read back with NativeMethods.GetCulture, while
 * lock, unlock and view return a revision read with NativeMethods.GetCultureRevision. The list
 * methods build a native callback that fills a count and an array pointer, which Objects turns
 * into the typed collection.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A culture of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Culture : RepositoryObject
    {
        /// <summary>
        /// Renaming goes through the shared Objects.Rename, which returns a ResultWithWarning
        /// instead of the culture read back, so callers who need the new state must call
        /// CultureData afterwards.
        /// </summary>
        public static ResultWithWarning ChangeCultureName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Culture, id, name);
        }

        /// <summary>
        /// Sets the status of the named revision of the culture, then reads the culture back
        /// through NativeMethods.GetCulture so the caller receives its state after the change.
        /// </summary>
        public static Culture ChangeCultureRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Culture>(authenticationHandle, ClassIds.Culture, id, revision, status, NativeMethods.GetCulture);
        }

        /// <summary>
        /// Same as ChangeCultureRevisionStatus but acts on the tip revision, so no revision
        /// reference is passed.
        /// </summary>
        public static Culture ChangeCultureRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Culture>(authenticationHandle, ClassIds.Culture, id, status, NativeMethods.GetCulture);
        }

        public static ResultWithWarning CreateNewCulture(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Culture body)
        {
            // The lambda has the shape Objects.Create expects: session, parent reference by ref,
            // and an out pointer for the new object's data. Only body.Name is forwarded to the
            // native call, so other fields of body have no effect here, and a null body throws
            // once the lambda runs.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewCulture(s, ref p, body.Name, out d));
        }

        /// <summary>
        /// Plain read of the culture by its id, also used by the other methods' pattern of
        /// returning data after a change.
        /// </summary>
        public static Culture CultureData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Culture>(authenticationHandle, ClassIds.Culture, id, NativeMethods.GetCulture);
        }

        public static Culture DeleteCulture(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Culture>(authenticationHandle, ClassIds.Culture, id, NativeMethods.GetCulture);
        }

        /// <summary>
        /// Lock and unlock return the revision rather than the culture, because they read back with
        /// GetCultureRevision.
        /// </summary>
        public static CultureRevision LockCulture(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<CultureRevision>(authenticationHandle, ClassIds.Culture, id, NativeMethods.GetCultureRevision);
        }

        public static Culture RejectCulture(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            // The reason is forwarded as given; the culture is reread with GetCulture after the
            // rejection.
            return Objects.Reject<Culture>(authenticationHandle, ClassIds.Culture, id, reason, NativeMethods.GetCulture);
        }

        public static CultureRevision UnlockCulture(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<CultureRevision>(authenticationHandle, ClassIds.Culture, id, NativeMethods.GetCultureRevision);
        }

        /// <summary>
        /// status and userIndependent pass unchanged to Objects.View, and the revision it yields is
        /// read with GetCultureRevision.
        /// </summary>
        public static CultureRevision ViewCulture(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<CultureRevision>(authenticationHandle, ClassIds.Culture, id, status, userIndependent, NativeMethods.GetCultureRevision);
        }
    }

    /// <summary>
    /// A revision of a culture.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class CultureRevision : ObjectRevision
    {
        /// <summary>
        /// Revision calls use ClassIds.CultureRevision, so id here is a revision id, not a culture
        /// id.
        /// </summary>
        public static CultureRevision ChangeCultureRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<CultureRevision>(authenticationHandle, ClassIds.CultureRevision, id, description, NativeMethods.GetCultureRevision);
        }

        public static CultureRevision DeleteCultureRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<CultureRevision>(authenticationHandle, ClassIds.CultureRevision, id, NativeMethods.GetCultureRevision);
        }

        public static CultureRevision RejectCultureRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<CultureRevision>(authenticationHandle, ClassIds.CultureRevision, id, reason, NativeMethods.GetCultureRevision);
        }
    }

    /// <summary>
    /// The cultures found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Cultures", ItemName = "Culture")]
    public partial class CultureCollection : List<Culture>
    {
        public static CultureCollection CultureCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            // The parent is always a project here, whereas the revision list lets the caller
            // choose the parent class. The literal false is a fixed argument of the native list
            // call that the caller cannot change.
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<CultureCollection, Culture>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CultureCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        public static CultureCollection CultureCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            // Finds the project by the string given instead of by an object reference, and passes
            // no fixed flag.
            return Objects.List<CultureCollection, Culture>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CultureCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a culture.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "CultureRevisions", ItemName = "CultureRevision")]
    public partial class CultureRevisionCollection : List<CultureRevision>
    {
        public static CultureRevisionCollection CultureRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // The parent class comes from the caller, so the same call serves any parent the
            // native list accepts.
            return Objects.Revisions<CultureRevisionCollection, CultureRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.CultureRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a culture revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class CultureContent : ObjectContent
    {
        public static CultureContent CultureContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content is read by revision id, so a culture id here names the wrong kind of object.
            return Objects.Content<CultureContent>(authenticationHandle, ClassIds.CultureRevision, revisionId);
        }

        public static CultureContent SaveCultureRevision(AuthenticationHandle authenticationHandle, string revisionId, CultureContent content)
        {
            // Writes the content to the given revision and returns what Objects.Save reports back
            // as the stored content.
            return Objects.Save<CultureContent>(authenticationHandle, ClassIds.CultureRevision, revisionId, content);
        }
    }
}
