/*
 * Exposes envelope operations as static methods that each make one call into the shared Objects
 * helpers. Each call passes a class id, an id and, where a typed object comes back, a
 * NativeMethods getter that matches the result type. Envelope holds the calls on the object itself
 * and EnvelopeRevision the calls on one revision. The two collection classes list envelopes and
 * their revisions, and EnvelopeContent reads and saves the content of a revision. Nothing is
 * stored between calls, and each call needs an AuthenticationHandle from the caller. The
 * DataContract attributes decide how these types serialize under RepositoryNamespace.Uri.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// An envelope of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Envelope : RepositoryObject
    {
        /// <summary>
        /// Returns the helper's ResultWithWarning instead of an Envelope, unlike the status, delete
        /// and reject calls below, which read the object back through GetEnvelope.
        /// </summary>
        public static ResultWithWarning ChangeEnvelopeName(AuthenticationHandle authenticationHandle, string id, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Envelope, id, name);
        }

        /// <summary>
        /// Takes an explicit revision reference, while ChangeEnvelopeRevisionStatusTip below makes
        /// the same helper call without one. Both read back through GetEnvelope, so they return the
        /// Envelope and not a revision.
        /// </summary>
        public static Envelope ChangeEnvelopeRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Envelope>(authenticationHandle, ClassIds.Envelope, id, revision, status, NativeMethods.GetEnvelope);
        }

        public static Envelope ChangeEnvelopeRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Envelope>(authenticationHandle, ClassIds.Envelope, id, status, NativeMethods.GetEnvelope);
        }

        public static ResultWithWarning CreateNewEnvelope(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, Envelope body)
        {
            // The delegate captures body and reads body.Name only when Objects.Create invokes it,
            // with the session handle s and parent reference p that the helper supplies; the
            // native call writes its result through d. A null body therefore fails inside the
            // helper rather than on entry, and only Name is sent.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewEnvelope(s, ref p, body.Name, out d));
        }

        public static Envelope DeleteEnvelope(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<Envelope>(authenticationHandle, ClassIds.Envelope, id, NativeMethods.GetEnvelope);
        }

        public static Envelope EnvelopeData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Envelope>(authenticationHandle, ClassIds.Envelope, id, NativeMethods.GetEnvelope);
        }

        /// <summary>
        /// Lock, Unlock and View address the envelope by its object class id but pass
        /// GetEnvelopeRevision, so they hand back an EnvelopeRevision rather than the Envelope.
        /// </summary>
        public static EnvelopeRevision LockEnvelope(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<EnvelopeRevision>(authenticationHandle, ClassIds.Envelope, id, NativeMethods.GetEnvelopeRevision);
        }

        public static Envelope RejectEnvelope(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.Reject<Envelope>(authenticationHandle, ClassIds.Envelope, id, reason, NativeMethods.GetEnvelope);
        }

        public static EnvelopeRevision UnlockEnvelope(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<EnvelopeRevision>(authenticationHandle, ClassIds.Envelope, id, NativeMethods.GetEnvelopeRevision);
        }

        /// <summary>
        /// status and userIndependent go straight to Objects.View; this method adds no checks of
        /// its own.
        /// </summary>
        public static EnvelopeRevision ViewEnvelope(AuthenticationHandle authenticationHandle, string id, string status, bool userIndependent)
        {
            return Objects.View<EnvelopeRevision>(authenticationHandle, ClassIds.Envelope, id, status, userIndependent, NativeMethods.GetEnvelopeRevision);
        }
    }

    /// <summary>
    /// A revision of a envelope.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class EnvelopeRevision : ObjectRevision
    {
        /// <summary>
        /// The revision calls take the id of a revision and pass ClassIds.EnvelopeRevision, not
        /// ClassIds.Envelope as the Envelope calls do.
        /// </summary>
        public static EnvelopeRevision ChangeEnvelopeRevisionDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.DescribeRevision<EnvelopeRevision>(authenticationHandle, ClassIds.EnvelopeRevision, id, description, NativeMethods.GetEnvelopeRevision);
        }

        public static EnvelopeRevision DeleteEnvelopeRevision(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.DeleteRevision<EnvelopeRevision>(authenticationHandle, ClassIds.EnvelopeRevision, id, NativeMethods.GetEnvelopeRevision);
        }

        public static EnvelopeRevision RejectEnvelopeRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<EnvelopeRevision>(authenticationHandle, ClassIds.EnvelopeRevision, id, reason, NativeMethods.GetEnvelopeRevision);
        }
    }

    /// <summary>
    /// The envelopes found in a project or folder.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Envelopes", ItemName = "Envelope")]
    public partial class EnvelopeCollection : List<Envelope>
    {
        /// <summary>
        /// The ObjectRef sits in a local because a ref argument must be a variable; the lambda
        /// captures it and passes ref parent each time the helper runs the delegate, which returns
        /// the count through n and the array through a. The parent is always a project here, and
        /// the third native argument is the literal false.
        /// </summary>
        public static EnvelopeCollection EnvelopeCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted, string status, bool onlyNonInteractive)
        {
            ObjectRef parent = new ObjectRef(ClassIds.Project, projectId);
            return Objects.List<EnvelopeCollection, Envelope>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.EnvelopeCollection(s, ref parent, false, includeDeleted, onlyNonInteractive, status, out n, out a));
        }

        /// <summary>
        /// Finds envelopes by project rather than by id, and passes neither a status nor the
        /// non-interactive flag.
        /// </summary>
        public static EnvelopeCollection EnvelopeCollectionPath(AuthenticationHandle authenticationHandle, string project, bool includeDeleted)
        {
            return Objects.List<EnvelopeCollection, Envelope>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.EnvelopeCollectionPath(s, project, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The revisions of a envelope.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "EnvelopeRevisions", ItemName = "EnvelopeRevision")]
    public partial class EnvelopeRevisionCollection : List<EnvelopeRevision>
    {
        /// <summary>
        /// The caller chooses the parent class, and the result is built by Objects.Revisions rather
        /// than Objects.List.
        /// </summary>
        public static EnvelopeRevisionCollection EnvelopeRevisionCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.Revisions<EnvelopeRevisionCollection, EnvelopeRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.EnvelopeRevisionCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a envelope revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class EnvelopeContent : ObjectContent
    {
        /// <summary>
        /// Content is addressed by revision id with ClassIds.EnvelopeRevision and takes no getter,
        /// unlike the object and revision calls.
        /// </summary>
        public static EnvelopeContent EnvelopeContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            return Objects.Content<EnvelopeContent>(authenticationHandle, ClassIds.EnvelopeRevision, revisionId);
        }

        /// <summary>
        /// Returns whatever EnvelopeContent Objects.Save gives back, not the content argument
        /// itself.
        /// </summary>
        public static EnvelopeContent SaveEnvelopeRevision(AuthenticationHandle authenticationHandle, string revisionId, EnvelopeContent content)
        {
            return Objects.Save<EnvelopeContent>(authenticationHandle, ClassIds.EnvelopeRevision, revisionId, content);
        }
    }
}
