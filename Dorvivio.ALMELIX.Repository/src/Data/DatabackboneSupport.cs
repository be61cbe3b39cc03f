/*
 * Adds the databackbone calls that do not fit the generic Objects helpers: finding a project's
 * databackbone, linking it to a project to sync with, fetching its schemas as a zip, and handling
 * test data. These methods call NativeMethods directly with the session from the
 * AuthenticationHandle and pass each returned code to Native.HandleError before using any output.
 * After a change the databackbone is reread through DatabackboneData so callers see its current
 * state. SyncProject is both a data contract and a sequentially laid out class, so one instance
 * serves for serialization and for the native call.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// Which project a databackbone is synchronised with. The same layout is handed to the
    /// native library.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    [StructLayout(LayoutKind.Sequential)]
    public class SyncProject
    {
        /// <summary>
        /// Held as a raw ObjectRef so the sequential layout handed to native code carries the
        /// reference itself; the Project property wraps and unwraps it for serialization.
        /// </summary>
        internal ObjectRef project;

        [DataMember]
        public ObjectRefClass Project
        {
            // Each read builds a new ObjectRefClass from the current field value.
            get { return new ObjectRefClass(project); }
            // A null value stores a default ObjectRef instead of throwing, so assigning null
            // leaves an empty project reference.
            set { project = value == null ? new ObjectRef() : value.ObjectRef; }
        }
    }

    public partial class Databackbone
    {
        /// <summary>
        /// Every project has one databackbone, made together with the project.
        /// </summary>
        public static Databackbone GetDatabackboneOfProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            // The project is addressed by class and id; the native call answers with only a
            // reference to its databackbone.
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            ObjectRef databackbone;
            Native.HandleError(NativeMethods.DatabackboneOfProject(authenticationHandle.Session, ref project, out databackbone));
            // A second round trip turns that reference into full data by its ObjectId.
            return DatabackboneData(authenticationHandle, databackbone.ObjectId);
        }

        public static Databackbone SyncDatabackbone(AuthenticationHandle authenticationHandle, string id, ObjectRefClass syncProjectId)
        {
            // Wraps the reference in a SyncProject; a null syncProjectId ends up as an empty
            // reference through the Project setter.
            return SyncDatabackbone2(authenticationHandle, id, new SyncProject { Project = syncProjectId });
        }

        public static Databackbone SyncDatabackbone2(AuthenticationHandle authenticationHandle, string id, SyncProject syncProject)
        {
            // syncProject goes to native code as the layout-sequential class, so null is refused
            // before the call.
            ParameterCheck.NonNull(syncProject, "syncProject");
            ObjectRef databackbone = new ObjectRef(ClassIds.Databackbone, id);
            Native.HandleError(NativeMethods.SyncDatabackbone(authenticationHandle.Session, ref databackbone, syncProject));
            // Rereads by the id the caller gave, not by anything returned from the sync call.
            return DatabackboneData(authenticationHandle, id);
        }
    }

    public partial class DatabackboneRevision
    {
        /// <summary>
        /// The schemas of the project's databackbone at the given status, zipped.
        /// </summary>
        public static RawData DatabackboneRevisionXsdZip(AuthenticationHandle authenticationHandle, string project, string status)
        {
            IntPtr data;
            // A null status is replaced by an empty string before the native call.
            Native.HandleError(NativeMethods.ProjectDatabackboneGetXsd(authenticationHandle.Session, project, status ?? String.Empty, out data));
            // RawData.From turns the native pointer into the returned zipped data, using the
            // authentication handle.
            return RawData.From(authenticationHandle, data);
        }
    }

    /// <summary>
    /// The revisions of a databackbone.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "DatabackboneRevisions", ItemName = "DatabackboneRevision")]
    public class DatabackboneRevisionCollection : List<DatabackboneRevision>
    {
        /// <summary>
        /// Lets an empty collection be created, for instance by a serializer.
        /// </summary>
        public DatabackboneRevisionCollection()
        {
        }

        /// <summary>
        /// Fetches the revisions into a separate collection through Objects.Revisions and copies
        /// them into this instance with AddRange.
        /// </summary>
        public DatabackboneRevisionCollection(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            AddRange(Objects.Revisions<DatabackboneRevisionCollection, DatabackboneRevision>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DatabackboneRevisionCollection(s, ref parent, includeDeleted, out n, out a)));
        }
    }

    /// <summary>
    /// A set of test data kept with a databackbone revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Testdata : RepositoryObject
    {
        public static ResultWithWarning ChangeTestdataName(AuthenticationHandle authenticationHandle, string testdataId, string name)
        {
            // Renames by test data id and returns only the ResultWithWarning.
            return Objects.Rename(authenticationHandle, ClassIds.Testdata, testdataId, name);
        }

        /// <summary>
        /// Removes the test data from the databackbone revision.
        /// </summary>
        public static Testdata RemoveTestdata(AuthenticationHandle authenticationHandle, string databackboneRevisionId, string testdataId)
        {
            // Deletes by testdataId through Objects.Delete and returns the test data reread with
            // GetTestdata.
            return Objects.Delete<Testdata>(authenticationHandle, ClassIds.Testdata, testdataId, NativeMethods.GetTestdata);
        }
    }

    /// <summary>
    /// The test data sets found under a parent given by class id and id.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Testdatas", ItemName = "Testdata")]
    public class TestdataCollection : List<Testdata>
    {
        public static TestdataCollection TestdataCollectionId(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, bool includeDeleted)
        {
            ObjectRef parent = new ObjectRef(parentClassId, parentId);
            return Objects.List<TestdataCollection, Testdata>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TestDataCollection(s, ref parent, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// The content of a set of test data.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TestdataContent : ObjectContent
    {
        public static TestdataContent TestdataContentId(AuthenticationHandle authenticationHandle, string testdataId)
        {
            // Reads content straight through NativeMethods.ObjectContent on the test data
            // reference rather than through Objects.Content; the pointer is then converted by
            // Objects.ToContent.
            ObjectRef testdata = new ObjectRef(ClassIds.Testdata, testdataId);
            IntPtr data;
            Native.HandleError(NativeMethods.ObjectContent(authenticationHandle.Session, ref testdata, out data));
            return Objects.ToContent<TestdataContent>(authenticationHandle, data);
        }

        /// <summary>
        /// Stores test data with the databackbone revision and returns the test data made.
        /// </summary>
        public static Testdata SetTestdataContent(AuthenticationHandle authenticationHandle, string databackboneRevisionId, TestdataContent content)
        {
            // content is dereferenced below for Content and GenerationId, so null is refused
            // before any native memory is taken.
            ParameterCheck.NonNull(content, "content");
            ObjectRef revision = new ObjectRef(ClassIds.DatabackboneRevision, databackboneRevisionId);
            // The buffer is native memory made from the content; the finally block frees it
            // whether the call returns or throws.
            DataBuffer buffer = Native.ToBuffer(content.Content);
            try
            {
                IntPtr data;
                // A null GenerationId is sent as 0; any other value must parse as an
                // invariant-culture Int32, so "12" sends 12 while "abc" throws a FormatException
                // before the native call, and the buffer is still freed.
                Native.HandleError(NativeMethods.DatabackboneRevisionSetTestdata(authenticationHandle.Session, ref revision, Int32.Parse(content.GenerationId ?? "0", CultureInfo.InvariantCulture), ref buffer, out data));
                // The output pointer is read as ObjectData with the session and converted to the
                // Testdata that was stored.
                return Objects.ToObject<Testdata>(Native.Read<ObjectData>(authenticationHandle.Session, data));
            }
            finally
            {
                Native.FreeBuffer(buffer);
            }
        }
    }
}
