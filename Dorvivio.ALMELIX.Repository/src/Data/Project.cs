/*
 * Handles project-level operations: creating, reading, selecting the working project, batch status
 * and unlock runs, and project settings. Most methods build an ObjectRef for the project, call a
 * NativeMethods function with the session of the authentication handle, pass the status code to
 * Native.HandleError, and only then read any output pointer with Native.Read, ReadArray or
 * ReadMessage. Methods that change state, such as NewProject, SetWorkingProject and
 * SetObjectConfigurationId, finish by reading the object back, so callers get the stored state and
 * not their input. Model languages and document types come from one native settings structure that
 * is fetched again on every call.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// A project: the top folder that holds a project's objects.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Project : RepositoryObject
    {
        /// <summary>
        /// Reads the project through the shared Data helper with the project getter; NewProject and
        /// SetWorkingProject also use it to return the stored project.
        /// </summary>
        public static Project GetProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            return Objects.Data<Project>(authenticationHandle, ClassIds.Project, projectId, NativeMethods.GetProject);
        }

        /// <summary>
        /// Creates a project with its standard folders and databackbone.
        /// </summary>
        public static Project NewProject(AuthenticationHandle authenticationHandle, CreateProjectParams parameters)
        {
            // parameters is checked before any of its properties are read. Only Name is passed as
            // is; the other three fall back to String.Empty when null.
            ParameterCheck.NonNull(parameters, "parameters");
            ObjectRef project;
            Native.HandleError(NativeMethods.CreateProject(authenticationHandle.Session, parameters.Name, parameters.DocumentType ?? String.Empty, parameters.ModelLanguage ?? String.Empty, parameters.OnlineUri ?? String.Empty, out project));
            // Creation yields only a reference, so the project is read back by the id the native
            // call returned, which costs a second native round trip.
            return GetProject(authenticationHandle, project.ObjectId);
        }

        public static ResultWithWarning PasteInProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            return Objects.Paste(authenticationHandle, ClassIds.Project, projectId);
        }

        public static void CleanupProject(AuthenticationHandle authenticationHandle, string projectId)
        {
            // Builds the project reference from the id alone and returns nothing; any failure
            // surfaces only through Native.HandleError.
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            Native.HandleError(NativeMethods.CleanupProject(authenticationHandle.Session, ref project));
        }

        public static ObjectRefClass GetWorkingProject(AuthenticationHandle authenticationHandle)
        {
            // The native call fills a reference, which is returned wrapped in ObjectRefClass
            // rather than as a full Project.
            ObjectRef project;
            Native.HandleError(NativeMethods.GetActiveProject(authenticationHandle.Session, out project));
            return new ObjectRefClass(project);
        }

        public static Project SetWorkingProject(AuthenticationHandle authenticationHandle, ObjectRefClass projectId)
        {
            // The wrapper must be non-null because its ObjectRef is copied into a local that is
            // passed by ref. After the native call the project is read using the ObjectId in that
            // local, not the wrapper's.
            ParameterCheck.NonNull(projectId, "projectId");
            ObjectRef project = projectId.ObjectRef;
            Native.HandleError(NativeMethods.SetActiveProject(authenticationHandle.Session, ref project));
            return GetProject(authenticationHandle, project.ObjectId);
        }

        public static void ClearWorkingProject(AuthenticationHandle authenticationHandle)
        {
            // Clearing reuses SetActiveProject with a Project reference whose id is null instead
            // of a separate native call.
            ObjectRef none = new ObjectRef(ClassIds.Project, null);
            Native.HandleError(NativeMethods.SetActiveProject(authenticationHandle.Session, ref none));
        }

        /// <summary>
        /// Gives every object of the project that is not locked the status; the native report
        /// tells what was done.
        /// </summary>
        public static Message BatchChangeObjectRevisionStatus(AuthenticationHandle authenticationHandle, string projectId, string status)
        {
            // The report pointer is read only after HandleError has accepted the status, and is
            // turned into a Message for the caller.
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            IntPtr report;
            Native.HandleError(NativeMethods.ChangeObjectRevisionStatusBatch(authenticationHandle.Session, ref project, status, out report));
            return Native.ReadMessage(report);
        }

        /// <summary>
        /// Releases the locks on every object of the project, saving them with the description.
        /// </summary>
        public static Message BatchUnlockObject(AuthenticationHandle authenticationHandle, string projectId, string description)
        {
            // Same sequence as the batch status change: native call, status check, then the report
            // read into a Message.
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            IntPtr report;
            Native.HandleError(NativeMethods.UnlockObjectBatch(authenticationHandle.Session, ref project, description, out report));
            return Native.ReadMessage(report);
        }

        public static ProjectInfo GetProjectInfo(AuthenticationHandle authenticationHandle, string projectId)
        {
            // Only the standard folders and the databackbone are filled here; the project itself
            // is left unset.
            ProjectInfo info = new ProjectInfo();
            info.Fill(authenticationHandle, projectId);
            return info;
        }

        public static ProjectInfo2 GetProjectInfo2(AuthenticationHandle authenticationHandle, string projectId)
        {
            // Fill runs first and then the project is read, so the result takes two separate
            // native reads. If the second one fails, the folder data already read is not returned.
            ProjectInfo2 info = new ProjectInfo2();
            info.Fill(authenticationHandle, projectId);
            info.Project = GetProject(authenticationHandle, projectId);
            return info;
        }
    }

    /// <summary>
    /// What a new project is created from.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class CreateProjectParams
    {
        /// <summary>
        /// Required for creation; it is the one field NewProject passes without a null fallback.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// May be null; NewProject then sends an empty string. The same holds for ModelLanguage and
        /// OnlineUri.
        /// </summary>
        [DataMember]
        public string DocumentType { get; set; }

        [DataMember]
        public string ModelLanguage { get; set; }

        [DataMember]
        public string OnlineUri { get; set; }
    }

    /// <summary>
    /// The projects of a group.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Projects", ItemName = "Project")]
    public class ProjectCollection : List<Project>
    {
        /// <summary>
        /// Lists the projects of the group; "*all" lists every project and an empty name the
        /// projects outside any group.
        /// </summary>
        public static ProjectCollection ProjectCollectionId(AuthenticationHandle authenticationHandle, string groupName, bool includeDeleted)
        {
            // A null group name is sent as an empty string, so null and "" list the same projects.
            return Objects.List<ProjectCollection, Project>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.ProjectCollection(s, groupName ?? String.Empty, includeDeleted, out n, out a));
        }
    }

    /// <summary>
    /// A group of projects.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ProjectGroup
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }
    }

    /// <summary>
    /// All project groups; the ETag changes whenever the groups do.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ProjectGroups", ItemName = "ProjectGroup")]
    public class ProjectGroupCollection : List<ProjectGroup>
    {
        /// <summary>
        /// A parameterless constructor is needed for the serializer to create the collection; it
        /// makes an empty list without any native call.
        /// </summary>
        public ProjectGroupCollection()
        {
        }

        /// <summary>
        /// Fills the list from one native call. ReadArray reads size entries from the returned
        /// pointer, and each id is formatted with the invariant culture so the string does not
        /// depend on the current thread culture.
        /// </summary>
        public ProjectGroupCollection(AuthenticationHandle authenticationHandle)
        {
            uint size;
            IntPtr groups;
            Native.HandleError(NativeMethods.ProjectGroups(authenticationHandle.Session, out size, out groups));
            foreach (NamedData group in Native.ReadArray<NamedData>(authenticationHandle.Session, size, groups))
            {
                Add(new ProjectGroup { Id = group.Id.ToString(CultureInfo.InvariantCulture), Name = group.Name });
            }
        }

        /// <summary>
        /// The tag depends on the number of groups, their order and each id and name. For an empty
        /// list it is 0 formatted as "00000000"; for one group it is 1 * 31 plus the hash of
        /// "id/name". Reordering the groups gives a different tag.
        /// </summary>
        public string ETag
        {
            get
            {
                int hash = Count;
                foreach (ProjectGroup group in this)
                {
                    // The arithmetic wraps on int overflow in C#'s default unchecked context, and
                    // the separator keeps, for example, id "1" with name "2x" apart from id "12"
                    // with name "x".
                    hash = hash * 31 + (group.Id + "/" + group.Name).GetHashCode();
                }
                // "x8" pads to at least eight lowercase hex digits; a negative hash prints as its
                // 32-bit two's complement, so the tag is always exactly eight characters.
                return hash.ToString("x8", CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// The standard folders and the databackbone of a project.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ProjectInfo
    {
        [DataMember]
        public ObjectRefClass Databackbone { get; set; }

        [DataMember]
        public ObjectRefClass TextblockFolder { get; set; }

        [DataMember]
        public ObjectRefClass ViewFolder { get; set; }

        [DataMember]
        public ObjectRefClass FormFolder { get; set; }

        [DataMember]
        public ObjectRefClass FieldsetFolder { get; set; }

        [DataMember]
        public ObjectRefClass ContentwizardFolder { get; set; }

        [DataMember]
        public ObjectRefClass MastertemplatecodeFolder { get; set; }

        [DataMember]
        public ObjectRefClass Brandfolder { get; set; }

        /// <summary>
        /// A single native call returns every standard folder at once; each raw reference is
        /// wrapped in its own ObjectRefClass, so all eight properties are replaced together. Being
        /// internal, it is only called from code in this assembly, such as GetProjectInfo.
        /// </summary>
        internal void Fill(AuthenticationHandle authenticationHandle, string projectId)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            IntPtr data;
            Native.HandleError(NativeMethods.ProjectStdFolders(authenticationHandle.Session, ref project, out data));
            ProjectFoldersData folders = Native.Read<ProjectFoldersData>(authenticationHandle.Session, data);
            Databackbone = new ObjectRefClass(folders.Databackbone);
            TextblockFolder = new ObjectRefClass(folders.TextblockFolder);
            ViewFolder = new ObjectRefClass(folders.ViewFolder);
            FormFolder = new ObjectRefClass(folders.FormFolder);
            FieldsetFolder = new ObjectRefClass(folders.FieldsetFolder);
            ContentwizardFolder = new ObjectRefClass(folders.ContentwizardFolder);
            MastertemplatecodeFolder = new ObjectRefClass(folders.MastertemplatecodeFolder);
            Brandfolder = new ObjectRefClass(folders.Brandfolder);
        }
    }

    /// <summary>
    /// ProjectInfo together with the project itself.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ProjectInfo2 : ProjectInfo
    {
        /// <summary>
        /// Filled by GetProjectInfo2 after the folders; it stays null on objects built through
        /// GetProjectInfo.
        /// </summary>
        [DataMember]
        public Project Project { get; set; }
    }

    /// <summary>
    /// The configuration of a project, tab by tab.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ObjectConfig
    {
        [DataMember]
        public string General { get; set; }

        [DataMember]
        public string TestModel { get; set; }

        [DataMember]
        public string StyleDocument { get; set; }

        [DataMember]
        public string Project { get; set; }

        /// <summary>
        /// Runs four native reads in a fixed order, each checked before the next starts. The four
        /// pointers are read into settings strings only after all the calls have succeeded. classId
        /// is chosen by the caller, so this is not limited to projects.
        /// </summary>
        public static ObjectConfig GetObjectConfigurationId(AuthenticationHandle authenticationHandle, ClassIds classId, string id)
        {
            ObjectRef objRef = new ObjectRef(classId, id);
            IntPtr session = authenticationHandle.Session;
            IntPtr general, testModel, styleDocument, project;
            Native.HandleError(NativeMethods.GetGeneralTab(session, ref objRef, out general));
            Native.HandleError(NativeMethods.GetTestModelTab(session, ref objRef, out testModel));
            Native.HandleError(NativeMethods.GetStyleDocumentTab(session, ref objRef, out styleDocument));
            Native.HandleError(NativeMethods.GetProjectTab(session, ref objRef, out project));
            return new ObjectConfig
            {
                General = Native.Read<GeneralTab>(session, general).Settings,
                TestModel = Native.Read<TestModelTab>(session, testModel).Settings,
                StyleDocument = Native.Read<StyleDocumentTab>(session, styleDocument).Settings,
                Project = Native.Read<ProjectTab>(session, project).Settings
            };
        }

        public static ObjectConfig SetObjectConfigurationId(AuthenticationHandle authenticationHandle, ClassIds classId, string id, ObjectConfig config)
        {
            // config must be non-null. Its four strings, including any null ones, are written in a
            // single native call, and the configuration is then read back tab by tab.
            ParameterCheck.NonNull(config, "config");
            ObjectRef objRef = new ObjectRef(classId, id);
            Native.HandleError(NativeMethods.SetProjectConfig(authenticationHandle.Session, ref objRef,
                new GeneralTab { Settings = config.General }, new TestModelTab { Settings = config.TestModel },
                new StyleDocumentTab { Settings = config.StyleDocument }, new ProjectTab { Settings = config.Project }));
            return GetObjectConfigurationId(authenticationHandle, classId, id);
        }
    }

    /// <summary>
    /// The model languages a project can be created with.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "ModelLanguages", ItemName = "ModelLanguage")]
    public class ModelLanguageCollection : List<string>
    {
        public static ModelLanguageCollection CollectLanguages()
        {
            ModelLanguageCollection languages = new ModelLanguageCollection();
            // Splits the comma-separated list and drops empty entries without trimming: "A,,B"
            // gives "A" and "B", while "A, B" gives "A" and " B".
            languages.AddRange(Settings().ModelLanguages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            return languages;
        }

        /// <summary>
        /// Fills a new settings structure through a by-ref native call each time it runs; nothing
        /// is cached, so each list request queries the native side again.
        /// </summary>
        internal static RepositorySettings Settings()
        {
            RepositorySettings settings = new RepositorySettings();
            Native.HandleError(NativeMethods.GetSettings(ref settings));
            return settings;
        }
    }

    /// <summary>
    /// The document file formats a project can be created for.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "DocumentFileFormats", ItemName = "DocumentFileFormat")]
    public class ProjectDocumentFileFormatCollection : List<string>
    {
        public static ProjectDocumentFileFormatCollection CollectDocumenttypes()
        {
            ProjectDocumentFileFormatCollection formats = new ProjectDocumentFileFormatCollection();
            // Uses the same settings read and split rules as the model languages, applied to the
            // DocumentTypes field instead.
            formats.AddRange(ModelLanguageCollection.Settings().DocumentTypes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            return formats;
        }
    }
}
