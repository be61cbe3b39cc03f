/*
 * Wraps the repository calls for libraries, their revisions and their content, forwarding each
 * call to a generic helper on Objects. Each call passes ClassIds.Library or
 * ClassIds.LibraryRevision and the native getter for the returned type. A library carries two
 * extra data members, Level and Extension, and Level also serves as the Subtype used by the shared
 * RepositoryObject code. Creation is the only call here that converts data, turning the textual
 * Level into an unsigned number for the native call. The collection types list libraries by
 * project and revisions by parent.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A library of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Library : RepositoryObject
    {
        /// <summary>
        /// Held as text even though creation parses it as an unsigned integer; see CreateNewLibrary
        /// for how null and non-numeric values behave.
        /// </summary>
        [DataMember]
        public string Level { get; set; }

        [DataMember]
        public string Extension { get; set; }

        /// <summary>
        /// Reads and writes go straight to Level, so setting Subtype to "2" makes Level "2" and the
        /// reverse; no parsing happens here.
        /// </summary>
        internal override string Subtype
        {
            get { return Level; }
            set { Level = value; }
        }

        public static ResultWithWarning ChangeLibraryName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Library, id, name);
        }

        public static Library ChangeLibraryRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            // Changes the status of the given revision; the Tip variant below passes no revision
            // reference.
            return Objects.ChangeStatus<Library>(authenticationHandle, ClassIds.Library, id, revision, status, NativeMethods.GetLibrary);
        }

        public static Library ChangeLibraryRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Library>(authenticationHandle, ClassIds.Library, id, status, NativeMethods.GetLibrary);
        }

        public static ResultWithWarning CreateNewLibrary(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Library body)
        {
            // Level is parsed with the invariant culture inside the lambda, so any error appears
            // when the delegate runs. Only null falls back to "0", giving 0, and "4" gives 4. A
            // value such as "-1" throws OverflowException, and letters throw FormatException. Name
            // and Extension are passed on unchanged.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewLibrary(s, ref p, body.Name, body.Extension, UInt32.Parse(body.Level ?? "0", CultureInfo.InvariantCulture), out d));
        }

        public static Library DeleteLibrary(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Library>(authenticationHandle, ClassIds.Library, id, NativeMethods.GetLibrary);
        }

        public static Library LibraryData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Library>(authenticationHandle, ClassIds.Library, id, NativeMethods.GetLibrary);
        }

        public static LibraryRevision LockLibrary(AuthenticationHandle authenticationHandle, string id)
        {
            // Locking yields the library's revision, read with GetLibraryRevision, not the library
            // itself.
            return Objects.Lock<LibraryRevision>(authenticationHandle, ClassIds.Library, id, NativeMethods.GetLibraryRevision);
        }

        public static Library RejectLibrary(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            // reason is forwarded to Objects.Reject, and the library itself is returned through
            // GetLibrary.
            return Objects.Reject<Library>(authenticationHandle, ClassIds.Library, id, reason, NativeMethods.GetLibrary);
        }

        public static LibraryRevision UnlockLibrary(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<LibraryRevision>(authenticationHandle, ClassIds.Library, id, NativeMethods.GetLibraryRevision);
        }

        public static LibraryRevision ViewLibrary(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            // status and userIndependent pass through unchanged to Objects.View.
            return Objects.View<LibraryRevision>(authenticationHandle, ClassIds.Library, id, status, userIndependent, NativeMethods.GetLibraryRevision);
        }
    }

    /// <summary>
    /// A revision of a library.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class LibraryRevision : ObjectRevision
    {
        public static LibraryRevision ChangeLibraryRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<LibraryRevision>(authenticationHandle, ClassIds.LibraryRevision, id, description, NativeMethods.GetLibraryRevision);
        }

        public static LibraryRevision DeleteLibraryRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<LibraryRevision>(authenticationHandle, ClassIds.LibraryRevision, id, NativeMethods.GetLibraryRevision);
        }

        public static LibraryRevision LibraryRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            // Reads a single revision by its own id under ClassIds.LibraryRevision.
            return Objects.Revision<LibraryRevision>(authenticationHandle, ClassIds.LibraryRevision, id, NativeMethods.GetLibraryRevision);
        }

        public static LibraryRevision RejectLibraryRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<LibraryRevision>(authenticationHandle, ClassIds.LibraryRevision, id, reason, NativeMethods.GetLibraryRevision);
        }
    }

    /// <summary>
    /// The libraries found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Libraries", ItemName = "Library")]
    public partial class LibraryCollection : List<Library>
    {
        public static LibraryCollection LibraryCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted)
        {
            // The parent is fixed to the project class; the local exists because the native call
            // takes the reference by ref.
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            // The third native argument is fixed to false, and unlike the letterbook listing no
            // status filter is offered.
            return Objects.List<LibraryCollection, Library>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LibraryCollection(s, ref parent, false, includeDeleted, out n, out a));
        }

        public static LibraryCollection LibraryCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<LibraryCollection, Library>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LibraryCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a library.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "LibraryRevisions", ItemName = "LibraryRevision")]
    public partial class LibraryRevisionCollection : List<LibraryRevision>
    {
        public static LibraryRevisionCollection LibraryRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            // Revisions are listed through Objects.Revisions, with includeDeleted forwarded to the
            // native call.
            return Objects.Revisions<LibraryRevisionCollection, LibraryRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.LibraryRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a library revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class LibraryContent : ObjectContent
    {
        public static LibraryContent LibraryContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content is addressed by revision id under the revision class id.
            return Objects.Content<LibraryContent>(authenticationHandle, ClassIds.LibraryRevision, revisionId);
        }

        public static LibraryContent SaveLibraryRevision(AuthenticationHandle authenticationHandle, string revisionId, LibraryContent content)
        {
            // Writes content to the revision named by revisionId and returns what Objects.Save
            // produces as LibraryContent.
            return Objects.Save<LibraryContent>(authenticationHandle, ClassIds.LibraryRevision, revisionId, content);
        }
    }
}
