/*
 * Static calls on a databackbone and its revisions, each forwarding to a generic helper on Objects
 * with a class id and a native reader. Calls on the whole databackbone pass ClassIds.Databackbone
 * and reread either the databackbone with GetDatabackbone or, for lock, unlock and view, a
 * revision with GetDatabackboneRevision. Calls on one revision pass ClassIds.DatabackboneRevision,
 * so their id is a revision id. There is no rename, create or list here; the same partial classes
 * gain project lookup, sync and schema export in DatabackboneSupport.cs.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A databackbone of a project, with the calls on it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class Databackbone : RepositoryObject
    {
        /// <summary>
        /// Sets the status of the named revision and returns the databackbone read back afterwards.
        /// </summary>
        public static Databackbone ChangeDatabackboneRevisionStatus(AuthenticationHandle authenticationHandle, string id, ObjectRefClass revision, string status)
        {
            return Objects.ChangeStatus<Databackbone>(authenticationHandle, ClassIds.Databackbone, id, revision, status, NativeMethods.GetDatabackbone);
        }

        /// <summary>
        /// Works on the tip revision, so only the status is given.
        /// </summary>
        public static Databackbone ChangeDatabackboneRevisionStatusTip(AuthenticationHandle authenticationHandle, string id, string status)
        {
            return Objects.ChangeStatusTip<Databackbone>(authenticationHandle, ClassIds.Databackbone, id, status, NativeMethods.GetDatabackbone);
        }

        /// <summary>
        /// Describes the databackbone object itself; DatabackboneRevision has a method of the same
        /// name that describes a single revision instead.
        /// </summary>
        public static Databackbone ChangeDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            return Objects.Describe<Databackbone>(authenticationHandle, ClassIds.Databackbone, id, description, NativeMethods.GetDatabackbone);
        }

        public static Databackbone DatabackboneData(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Data<Databackbone>(authenticationHandle, ClassIds.Databackbone, id, NativeMethods.GetDatabackbone);
        }

        /// <summary>
        /// Unlike the culture view, this one also takes a stamp and a minimum status; all of them
        /// are forwarded unchanged to Objects.View and the chosen revision is read with
        /// GetDatabackboneRevision.
        /// </summary>
        public static DatabackboneRevision DatabackboneViewRevision(AuthenticationHandle authenticationHandle, string id, string stamp, string status, string minStatus, bool userIndependent)
        {
            return Objects.View<DatabackboneRevision>(authenticationHandle, ClassIds.Databackbone, id, stamp, status, minStatus, userIndependent, NativeMethods.GetDatabackboneRevision);
        }

        /// <summary>
        /// Lock and unlock return the revision read back, not the databackbone.
        /// </summary>
        public static DatabackboneRevision LockDatabackbone(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Lock<DatabackboneRevision>(authenticationHandle, ClassIds.Databackbone, id, NativeMethods.GetDatabackboneRevision);
        }

        public static Databackbone RejectDatabackbone(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            // The reason is passed through as given and the databackbone is reread afterwards.
            return Objects.Reject<Databackbone>(authenticationHandle, ClassIds.Databackbone, id, reason, NativeMethods.GetDatabackbone);
        }

        public static DatabackboneRevision UnlockDatabackbone(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Unlock<DatabackboneRevision>(authenticationHandle, ClassIds.Databackbone, id, NativeMethods.GetDatabackboneRevision);
        }
    }

    /// <summary>
    /// A revision of a databackbone.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DatabackboneRevision : ObjectRevision
    {
        public static DatabackboneRevision ChangeDescription(AuthenticationHandle authenticationHandle, string id, string description)
        {
            // Revision-level call: id is a revision id and the revision is reread after the
            // description is set.
            return Objects.DescribeRevision<DatabackboneRevision>(authenticationHandle, ClassIds.DatabackboneRevision, id, description, NativeMethods.GetDatabackboneRevision);
        }

        public static DatabackboneRevision DatabackboneRevisionDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            // Reads the details of one revision by revision id through Objects.Revision.
            return Objects.Revision<DatabackboneRevision>(authenticationHandle, ClassIds.DatabackboneRevision, id, NativeMethods.GetDatabackboneRevision);
        }

        public static DatabackboneRevision RejectDatabackboneRevision(AuthenticationHandle authenticationHandle, string id, string reason)
        {
            return Objects.RejectRevision<DatabackboneRevision>(authenticationHandle, ClassIds.DatabackboneRevision, id, reason, NativeMethods.GetDatabackboneRevision);
        }
    }

    /// <summary>
    /// The content of a databackbone revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public partial class DatabackboneContent : ObjectContent
    {
        public static DatabackboneContent DatabackboneContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Content of a databackbone revision is only read here; no save call is offered for it
            // in this class.
            return Objects.Content<DatabackboneContent>(authenticationHandle, ClassIds.DatabackboneRevision, revisionId);
        }
    }
}
