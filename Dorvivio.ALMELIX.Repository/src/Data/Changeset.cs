/*
 * Wraps the repository's changeset calls and the small report types they return. Each static
 * method builds ObjectRef values from string ids, makes one or more native calls on the session
 * and checks each status with Native.HandleError. It then either re-reads the changeset through
 * the reading constructor or converts the returned block. Changeset holds a flat copy of
 * ChangesetData set by Fill. ObjectRefCollection, RawData, StatusInfo and UsageInfo turn native
 * blocks into serializable lists, bytes and messages. AddObjects, SetObjects and RemoveObjects
 * share ChangeObjects, which allocates the native array and frees it after the call.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// A named set of objects of a project that are promoted together.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Changeset
    {
        /// <summary>
        /// Leaves every property at its default; From fills it afterwards.
        /// </summary>
        public Changeset()
        {
        }

        /// <summary>
        /// Loads the changeset in one native round trip. The id is paired with ClassIds.Changeset,
        /// the status is checked before the returned pointer is read, and Fill copies the fields.
        /// Several mutators below call this after their change so that they return the stored
        /// state.
        /// </summary>
        public Changeset(AuthenticationHandle authenticationHandle, string changesetId)
        {
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            IntPtr data;
            Native.HandleError(NativeMethods.GetChangeset(authenticationHandle.Session, ref changeset, out data));
            Fill(Native.Read<ChangesetData>(authenticationHandle.Session, data));
        }

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ProjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public bool IsActive { get; set; }

        [DataMember]
        public bool Deleted { get; set; }

        /// <summary>
        /// Copies one field per property. Id and ProjectId take only the ObjectId of the Ref and
        /// Project references, so the class ids inside those references are not kept.
        /// </summary>
        private void Fill(ChangesetData data)
        {
            Id = data.Ref.ObjectId;
            ProjectId = data.Project.ObjectId;
            Name = data.Name;
            Description = data.Description;
            Status = data.Status;
            IsActive = data.Active;
            Deleted = data.Deleted;
        }

        /// <summary>
        /// Builds a changeset from data that has already been read, with no further native call;
        /// ChangesetCollection and SetWorkingChangesetForProject use it.
        /// </summary>
        internal static Changeset From(ChangesetData data)
        {
            Changeset changeset = new Changeset();
            changeset.Fill(data);
            return changeset;
        }

        /// <summary>
        /// Only the Name and Description of the passed changeset are sent, and its other properties
        /// are ignored. The result carries the reference of the new changeset, taken from the
        /// returned data, with a null warning.
        /// </summary>
        public static ResultWithWarning CreateNewChangeset(AuthenticationHandle authenticationHandle, string projectId, Changeset changeset)
        {
            ParameterCheck.NonNull(changeset, "changeset");
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            IntPtr data;
            // A null description is sent as an empty string, while Name is passed as it is.
            Native.HandleError(NativeMethods.CreateNewChangeset(authenticationHandle.Session, ref project, changeset.Name, changeset.Description ?? String.Empty, out data));
            return new ResultWithWarning(Native.Read<ChangesetData>(authenticationHandle.Session, data).Ref, null);
        }

        public static ResultWithWarning ChangeChangesetName(AuthenticationHandle authenticationHandle, string changesetId, string name)
        {
            return Objects.Rename(authenticationHandle, ClassIds.Changeset, changesetId, name);
        }

        /// <summary>
        /// The description is set first and then the changeset is read again, which costs a second
        /// native call; a null description again becomes an empty string.
        /// </summary>
        public static Changeset ChangeChangesetDescription(AuthenticationHandle authenticationHandle, string changesetId, string description)
        {
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            Native.HandleError(NativeMethods.SetDescriptionOnObject(authenticationHandle.Session, ref changeset, description ?? String.Empty));
            return new Changeset(authenticationHandle, changesetId);
        }

        /// <summary>
        /// The changeset is read before it is deleted, and Deleted is then set on that copy instead
        /// of being read back. The returned object therefore shows the last stored state with
        /// Deleted true.
        /// </summary>
        public static Changeset DeleteChangeset(AuthenticationHandle authenticationHandle, string changesetId)
        {
            Changeset result = new Changeset(authenticationHandle, changesetId);
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            Native.HandleError(NativeMethods.DeleteObjectOrRevision(authenticationHandle.Session, ref changeset));
            result.Deleted = true;
            return result;
        }

        /// <summary>
        /// Setting a changeset inactive disbands it: its objects are released from it.
        /// </summary>
        public static Changeset Disband(AuthenticationHandle authenticationHandle, string changesetId, bool isActive)
        {
            // Only isActive false triggers the disband call; with true nothing is changed and the
            // current changeset is simply read and returned.
            if (!isActive)
            {
                ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
                Native.HandleError(NativeMethods.DisbandChangeset(authenticationHandle.Session, ref changeset));
            }
            return new Changeset(authenticationHandle, changesetId);
        }

        /// <summary>
        /// status is passed unchanged and a null description becomes empty; the reply pointer is
        /// read into a Message.
        /// </summary>
        public static Message Promote(AuthenticationHandle authenticationHandle, string changesetId, string status, string description)
        {
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            IntPtr message;
            Native.HandleError(NativeMethods.PromoteChangeset(authenticationHandle.Session, ref changeset, status, description ?? String.Empty, out message));
            return Native.ReadMessage(message);
        }

        public static ObjectRefClass GetWorkingChangesetForProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            ObjectRef changeset;
            Native.HandleError(NativeMethods.GetWorkingChangesetForProject(authenticationHandle.Session, ref project, out changeset));
            // The native reference is wrapped in an ObjectRefClass before it is returned.
            return new ObjectRefClass(changeset);
        }

        public static Changeset SetWorkingChangesetForProject(AuthenticationHandle authenticationHandle, string projectId, string changesetId)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            IntPtr data;
            Native.HandleError(NativeMethods.SetWorkingChangesetForProject(authenticationHandle.Session, ref project, ref changeset, out data));
            // Builds the result from the data the set call returns instead of reading the
            // changeset again.
            return From(Native.Read<ChangesetData>(authenticationHandle.Session, data));
        }

        public static void ClearWorkingChangesetForProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            Native.HandleError(NativeMethods.ClearWorkingChangesetForProject(authenticationHandle.Session, ref project));
        }

        public static ObjectRefCollection GetObjects(AuthenticationHandle authenticationHandle, string changesetId)
        {
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            uint count;
            IntPtr data;
            Native.HandleError(NativeMethods.GetChangesetObjects(authenticationHandle.Session, ref changeset, out count, out data));
            // The count and the pointer come from the same call and are handed together to
            // ObjectRefCollection.Read.
            return ObjectRefCollection.Read(authenticationHandle, count, data);
        }

        public static Changeset AddObjects(AuthenticationHandle authenticationHandle, string changesetId, ObjectRefCollection objects)
        {
            return ChangeObjects(authenticationHandle, changesetId, objects, NativeMethods.AddChangesetObjects);
        }

        public static Changeset SetObjects(AuthenticationHandle authenticationHandle, string changesetId, ObjectRefCollection objects)
        {
            return ChangeObjects(authenticationHandle, changesetId, objects, NativeMethods.SetChangesetObjects);
        }

        public static Changeset RemoveObjects(AuthenticationHandle authenticationHandle, string changesetId, ObjectRefCollection objects)
        {
            return ChangeObjects(authenticationHandle, changesetId, objects, NativeMethods.RemoveChangesetObjects);
        }

        /// <summary>
        /// This is the shape shared by the native add, set and remove calls, so ChangeObjects can
        /// take any of them.
        /// </summary>
        private delegate IntPtr ObjectsCall(IntPtr session, ref ObjectRef changeset, uint count, IntPtr collection);

        /// <summary>
        /// Copies the references into one native block and makes the chosen call with the element
        /// count. It then reads the changeset back so the caller sees its new state.
        /// </summary>
        private static Changeset ChangeObjects(AuthenticationHandle authenticationHandle, string changesetId, ObjectRefCollection objects, ObjectsCall call)
        {
            ParameterCheck.NonNull(objects, "objects");
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            // Native.ToArray gets the raw ObjectRef values unwrapped from each ObjectRefClass, in
            // the list's order.
            IntPtr block = Native.ToArray(objects.ConvertAll(o => o.ObjectRef));
            try
            {
                Native.HandleError(call(authenticationHandle.Session, ref changeset, (uint)objects.Count, block));
            }
            finally
            {
                // The finally frees the block whether the call and HandleError return or throw,
                // and it does so before the changeset is re-read.
                Marshal.FreeHGlobal(block);
            }
            return new Changeset(authenticationHandle, changesetId);
        }

        public static RawData Summary(AuthenticationHandle authenticationHandle, string changesetId)
        {
            ObjectRef changeset = new ObjectRef(ClassIds.Changeset, changesetId);
            IntPtr data;
            Native.HandleError(NativeMethods.ChangesetSummary(authenticationHandle.Session, ref changeset, out data));
            // RawData.From copies the bytes out and frees the native block.
            return RawData.From(authenticationHandle, data);
        }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Changesets", ItemName = "Changeset")]
    public class ChangesetCollection : List<Changeset>
    {
        /// <summary>
        /// includeDeleted and restrictToActive go straight to the native filter. Each returned
        /// ChangesetData is converted with Changeset.From, so no native call is made per item.
        /// </summary>
        public static ChangesetCollection ChangesetCollectionId(AuthenticationHandle authenticationHandle, string projectId, bool includeDeleted, bool restrictToActive)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            uint size;
            IntPtr data;
            Native.HandleError(NativeMethods.ChangesetCollection(authenticationHandle.Session, ref project, includeDeleted, restrictToActive, out size, out data));
            ChangesetCollection changesets = new ChangesetCollection();
            changesets.AddRange(Native.ReadArray<ChangesetData>(authenticationHandle.Session, size, data).ConvertAll(Changeset.From));
            return changesets;
        }
    }

    /// <summary>
    /// References to repository objects.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ObjectRefs", ItemName = "ObjectRef")]
    public class ObjectRefCollection : List<ObjectRefClass>
    {
        /// <summary>
        /// Reads count native object references and frees the block.
        /// </summary>
        internal static ObjectRefCollection Read(AuthenticationHandle authenticationHandle, uint count, IntPtr data)
        {
            ObjectRefCollection refs = new ObjectRefCollection();
            // Each native ObjectRef is wrapped in its own ObjectRefClass, and the order of the
            // native array is kept.
            refs.AddRange(Native.ReadArray<ObjectRef>(authenticationHandle.Session, count, data).ConvertAll(r => new ObjectRefClass(r)));
            return refs;
        }
    }

    /// <summary>
    /// The status a changeset is promoted to and why.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class PromotionInfo
    {
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    /// <summary>
    /// The state of a project or changeset as a readable report.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class StatusInfo
    {
        [DataMember]
        public Message Report { get; set; }

        /// <summary>
        /// The reference is copied into a local because a property cannot be passed by ref; the
        /// same call takes a project or a changeset.
        /// </summary>
        public static StatusInfo Info(AuthenticationHandle authenticationHandle, ObjectRefClass changesetOrProject)
        {
            ObjectRef objRef = changesetOrProject.ObjectRef;
            IntPtr info;
            Native.HandleError(NativeMethods.StatusInfo(authenticationHandle.Session, ref objRef, out info));
            return new StatusInfo { Report = Native.ReadMessage(info) };
        }
    }

    /// <summary>
    /// The objects an object uses and the objects that use it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class UsageInfo
    {
        /// <summary>
        /// One native call returns two counted blocks, and each block is read separately, into Uses
        /// and then UsedBy.
        /// </summary>
        public UsageInfo(AuthenticationHandle authenticationHandle, ObjectRefClass forObject)
        {
            ObjectRef objRef = forObject.ObjectRef;
            uint usedCount, usingCount;
            IntPtr used, usings;
            Native.HandleError(NativeMethods.UsageInfo(authenticationHandle.Session, ref objRef, out usedCount, out used, out usingCount, out usings));
            Uses = ObjectRefCollection.Read(authenticationHandle, usedCount, used);
            UsedBy = ObjectRefCollection.Read(authenticationHandle, usingCount, usings);
        }

        [DataMember]
        public ObjectRefCollection Uses { get; set; }

        [DataMember]
        public ObjectRefCollection UsedBy { get; set; }
    }

    /// <summary>
    /// Bytes the repository produced, such as a zip of schemas or a report.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class RawData
    {
        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        /// Reads a native DataBuffer block and frees it.
        /// </summary>
        internal static RawData From(AuthenticationHandle authenticationHandle, IntPtr data)
        {
            try
            {
                // The return value is built before the finally runs, so the buffer is freed only
                // after its bytes are copied out; it is also freed if reading the structure
                // throws.
                return new RawData { Data = Native.FromBuffer((DataBuffer)Marshal.PtrToStructure(data, typeof(DataBuffer))) };
            }
            finally
            {
                NativeMethods.ITPMDKAPI_FreeData(authenticationHandle.Session, data);
            }
        }
    }
}
