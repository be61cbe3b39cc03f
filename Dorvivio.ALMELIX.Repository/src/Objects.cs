namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// The calls every kind of versioned object and folder shares. Each kind's data classes pass in
    /// their class id and the native calls that read their objects and revisions.
    /// </summary>
    internal static class Objects
    {
        internal delegate IntPtr NativeGet(IntPtr session, ref ObjectRef objRef, out IntPtr data);

        internal delegate IntPtr NativeList(IntPtr session, out uint size, out IntPtr data);

        internal delegate IntPtr NativeCreate(IntPtr session, ref ObjectRef parent, out IntPtr data);

        /// <summary>
        /// Reads the object of class classId with the given id.
        /// </summary>
        internal static T Data<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet get) where T : RepositoryObject, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            IntPtr data;
            Native.HandleError(get(handle.Session, ref objRef, out data));
            return ToObject<T>(Native.Read<ObjectData>(handle.Session, data));
        }

        internal static T ToObject<T>(ObjectData data) where T : RepositoryObject, new()
        {
            T result = new T();
            result.Fill(data);
            return result;
        }

        /// <summary>
        /// Reads the revision of class classId with the given id.
        /// </summary>
        internal static T Revision<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet get) where T : ObjectRevision, new()
        {
            ObjectRef revRef = new ObjectRef(classId, id);
            return Revision<T>(handle, revRef, get);
        }

        private static T Revision<T>(AuthenticationHandle handle, ObjectRef revRef, NativeGet get) where T : ObjectRevision, new()
        {
            IntPtr data;
            Native.HandleError(get(handle.Session, ref revRef, out data));
            T result = new T();
            result.Fill(Native.Read<RevisionData>(handle.Session, data));
            return result;
        }

        /// <summary>
        /// Fills a collection with the objects a native listing returns.
        /// </summary>
        internal static C List<C, T>(AuthenticationHandle handle, NativeList list) where C : List<T>, new() where T : RepositoryObject, new()
        {
            uint size;
            IntPtr data;
            Native.HandleError(list(handle.Session, out size, out data));
            C result = new C();
            foreach (ObjectData item in Native.ReadArray<ObjectData>(handle.Session, size, data))
            {
                result.Add(ToObject<T>(item));
            }
            return result;
        }

        /// <summary>
        /// Fills a collection with the revisions a native listing returns.
        /// </summary>
        internal static C Revisions<C, T>(AuthenticationHandle handle, NativeList list) where C : List<T>, new() where T : ObjectRevision, new()
        {
            uint size;
            IntPtr data;
            Native.HandleError(list(handle.Session, out size, out data));
            C result = new C();
            foreach (RevisionData item in Native.ReadArray<RevisionData>(handle.Session, size, data))
            {
                T revision = new T();
                revision.Fill(item);
                result.Add(revision);
            }
            return result;
        }

        /// <summary>
        /// The revision to show: with a status the newest revision that has it, without one the
        /// revision the caller edits (unless userIndependent) or else the newest.
        /// </summary>
        internal static T View<T>(AuthenticationHandle handle, ClassIds classId, string id, string status, bool userIndependent, NativeGet getRevision) where T : ObjectRevision, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef shown;
            Native.HandleError(NativeMethods.GetObjectViewRevision(handle.Session, ref objRef, status ?? String.Empty, userIndependent, out shown));
            return Revision<T>(handle, shown, getRevision);
        }

        /// <summary>
        /// As View, where minStatus asks for the newest revision with at least that status.
        /// </summary>
        internal static T View<T>(AuthenticationHandle handle, ClassIds classId, string id, string stamp, string status, string minStatus, bool userIndependent, NativeGet getRevision) where T : ObjectRevision, new()
        {
            if (String.IsNullOrEmpty(minStatus))
            {
                return View<T>(handle, classId, id, status, userIndependent, getRevision);
            }
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef shown;
            Native.HandleError(NativeMethods.GetObjectViewRevisionWithMinimalStatus(handle.Session, ref objRef, stamp ?? String.Empty, minStatus, out shown));
            return Revision<T>(handle, shown, getRevision);
        }

        internal static T Lock<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet getRevision) where T : ObjectRevision, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef revRef;
            Native.HandleError(NativeMethods.LockObject(handle.Session, ref objRef, out revRef));
            return Revision<T>(handle, revRef, getRevision);
        }

        internal static T Unlock<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet getRevision) where T : ObjectRevision, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef revRef;
            Native.HandleError(NativeMethods.UnlockObject(handle.Session, ref objRef, out revRef));
            return Revision<T>(handle, revRef, getRevision);
        }

        /// <summary>
        /// Deletes the object and returns it as it was read just before.
        /// </summary>
        internal static T Delete<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet get) where T : RepositoryObject, new()
        {
            T result = Data<T>(handle, classId, id, get);
            ObjectRef objRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.DeleteObjectOrRevision(handle.Session, ref objRef));
            result.Deleted = true;
            return result;
        }

        internal static T DeleteRevision<T>(AuthenticationHandle handle, ClassIds classId, string id, NativeGet getRevision) where T : ObjectRevision, new()
        {
            T result = Revision<T>(handle, classId, id, getRevision);
            ObjectRef revRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.DeleteObjectOrRevision(handle.Session, ref revRef));
            result.Deleted = true;
            return result;
        }

        /// <summary>
        /// Gives the revision the status "accepted" or "published".
        /// </summary>
        internal static T ChangeStatus<T>(AuthenticationHandle handle, ClassIds classId, string id, ObjectRefClass revision, string status, NativeGet get) where T : RepositoryObject, new()
        {
            ParameterCheck.NonNull(revision, "revision");
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef revRef = revision.ObjectRef;
            ObjectRef changed;
            Native.HandleError(NativeMethods.ChangeObjectRevisionStatus(handle.Session, ref objRef, ref revRef, status, out changed));
            return Data<T>(handle, classId, id, get);
        }

        /// <summary>
        /// Gives the newest revision the status.
        /// </summary>
        internal static T ChangeStatusTip<T>(AuthenticationHandle handle, ClassIds classId, string id, string status, NativeGet get) where T : RepositoryObject, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            ObjectRef changed;
            Native.HandleError(NativeMethods.ChangeObjectRevisionStatusTip(handle.Session, ref objRef, status, out changed));
            return Data<T>(handle, classId, id, get);
        }

        /// <summary>
        /// Rejects the newest revision of the object.
        /// </summary>
        internal static T Reject<T>(AuthenticationHandle handle, ClassIds classId, string id, string reason, NativeGet get) where T : RepositoryObject, new()
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.RejectObject(handle.Session, ref objRef, reason ?? String.Empty));
            return Data<T>(handle, classId, id, get);
        }

        internal static T RejectRevision<T>(AuthenticationHandle handle, ClassIds classId, string id, string reason, NativeGet getRevision) where T : ObjectRevision, new()
        {
            ObjectRef revRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.RejectRevision(handle.Session, ref revRef, reason ?? String.Empty));
            return Revision<T>(handle, classId, id, getRevision);
        }

        internal static ResultWithWarning Rename(AuthenticationHandle handle, ClassIds classId, string id, string name)
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            IntPtr data;
            Native.HandleError(NativeMethods.SetNameOnObject(handle.Session, ref objRef, name, out data));
            ObjectData renamed = Native.Read<ObjectData>(handle.Session, data);
            return new ResultWithWarning(renamed.Ref, renamed.Warning);
        }

        /// <summary>
        /// Sets the description of an object or revision and reads it back.
        /// </summary>
        internal static T Describe<T>(AuthenticationHandle handle, ClassIds classId, string id, string description, NativeGet get) where T : RepositoryObject, new()
        {
            SetDescription(handle, classId, id, description);
            return Data<T>(handle, classId, id, get);
        }

        internal static T DescribeRevision<T>(AuthenticationHandle handle, ClassIds classId, string id, string description, NativeGet getRevision) where T : ObjectRevision, new()
        {
            SetDescription(handle, classId, id, description);
            return Revision<T>(handle, classId, id, getRevision);
        }

        private static void SetDescription(AuthenticationHandle handle, ClassIds classId, string id, string description)
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.SetDescriptionOnObject(handle.Session, ref objRef, description ?? String.Empty));
        }

        /// <summary>
        /// Creates an object under the parent through the kind's own native call.
        /// </summary>
        internal static ResultWithWarning Create(AuthenticationHandle handle, ClassIds parentClassId, string parentId, NativeCreate create)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            IntPtr data;
            Native.HandleError(create(handle.Session, ref parent, out data));
            ObjectData created = Native.Read<ObjectData>(handle.Session, data);
            return new ResultWithWarning(created.Ref, created.Warning);
        }

        /// <summary>
        /// Reads the content of a revision with its generation id.
        /// </summary>
        internal static T Content<T>(AuthenticationHandle handle, ClassIds classId, string revisionId) where T : ObjectContent, new()
        {
            ObjectRef revRef = new ObjectRef(classId, revisionId);
            IntPtr data;
            Native.HandleError(NativeMethods.ObjectRevisionContent(handle.Session, ref revRef, out data));
            return ToContent<T>(handle, data);
        }

        internal static T ToContent<T>(AuthenticationHandle handle, IntPtr data) where T : ObjectContent, new()
        {
            // The content bytes lie in the same block, so they are copied before it is freed.
            try
            {
                T result = new T();
                result.Fill((ContentData)System.Runtime.InteropServices.Marshal.PtrToStructure(data, typeof(ContentData)));
                return result;
            }
            finally
            {
                NativeMethods.ITPMDKAPI_FreeData(handle.Session, data);
            }
        }

        /// <summary>
        /// Saves new content into a revision the caller has locked. The generation id must be the
        /// one the content was read with; the content saved is read back with its new id.
        /// </summary>
        internal static T Save<T>(AuthenticationHandle handle, ClassIds classId, string revisionId, T content) where T : ObjectContent, new()
        {
            ParameterCheck.NonNull(content, "content");
            uint generationId;
            if (!UInt32.TryParse(content.GenerationId, NumberStyles.None, CultureInfo.InvariantCulture, out generationId))
            {
                throw new DataException("CMA0046", "'$1' is not a valid generation id", DataExceptionCategory.INVALID, Message.CreateMessage(content.GenerationId ?? String.Empty));
            }
            ObjectRef revRef = new ObjectRef(classId, revisionId);
            DataBuffer buffer = Native.ToBuffer(content.Content);
            try
            {
                string errorMessage = null;
                uint newGenerationId;
                bool isValid;
                Native.HandleError(NativeMethods.SaveObjectRevision(handle.Session, ref revRef, generationId, ref buffer, ref errorMessage, out newGenerationId, out isValid));
            }
            finally
            {
                Native.FreeBuffer(buffer);
            }
            return Content<T>(handle, classId, revisionId);
        }

        /// <summary>
        /// Creates a folder of class folderClassId under the parent.
        /// </summary>
        internal static T NewFolder<T>(AuthenticationHandle handle, ClassIds parentClassId, string parentId, ClassIds folderClassId, string name, NativeGet get) where T : RepositoryObject, new()
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            ObjectRef folder;
            Native.HandleError(NativeMethods.CreateFolder(handle.Session, ref parent, (int)folderClassId, folderClassId == ClassIds.Brandfolder, name, out folder));
            return Data<T>(handle, folderClassId, folder.ObjectId, get);
        }

        /// <summary>
        /// Pastes what the session put on the clipboard into the target.
        /// </summary>
        internal static ResultWithWarning Paste(AuthenticationHandle handle, ClassIds classId, string id)
        {
            ObjectRef target = new ObjectRef(classId, id);
            bool warningPresent;
            IntPtr message;
            Native.HandleError(NativeMethods.GetPasteWarning(handle.Session, ref target, out warningPresent, out message));
            Message warning = Native.ReadMessage(message);
            Native.HandleError(NativeMethods.TransferPaste(handle.Session, ref target));
            return new ResultWithWarning(target, warningPresent && warning != null ? warning.Expanded() : null);
        }

        /// <summary>
        /// Copies the object into its own folder and returns the id of the copy.
        /// </summary>
        internal static string Copy(AuthenticationHandle handle, ClassIds classId, string id)
        {
            ObjectRef source = new ObjectRef(classId, id);
            ObjectRef copy;
            Native.HandleError(NativeMethods.MakeCopyHere(handle.Session, ref source, out copy));
            return copy.ObjectId;
        }
    }
}
