/*
 * Wraps the native repository calls for document templates, master template codes, library
 * functions and compile error documents. It turns serializable request types into interop
 * structures and native results into data contract types. Most calls build an ObjectRef from a
 * class id and an id string and invoke a NativeMethods function with the session of the
 * AuthenticationHandle. They pass the native status to Native.HandleError before the out pointer
 * is read or the object is reloaded. Test and prepare runs for v2, v3 and v4 clients all go
 * through a ToInterop conversion and the shared Run or Prepare helpers. Their results become
 * TestModelData or PrepareModelData through one generic reader, and revision parameters are
 * written and read back as tab-separated lines.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// The parameters of a document template test run (v3 clients).
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TestParameters
    {
        [DataMember]
        public string Parameters { get; set; }

        [DataMember]
        public string Language { get; set; }
    }

    /// <summary>
    /// The parameters of a document template test or prepare run (v4 clients), optionally with
    /// the test data to run on.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TestParametersV4 : TestParameters
    {
        public TestParametersV4()
        {
        }

        /// <summary>
        /// Upgrades a v3 request to the v4 shape by copying both fields; with a null argument
        /// Parameters and Language stay null and Testdata is left unset.
        /// </summary>
        public TestParametersV4(TestParameters parameters)
        {
            if (parameters != null)
            {
                Parameters = parameters.Parameters;
                Language = parameters.Language;
            }
        }

        [DataMember]
        public ObjectRefClass Testdata { get; set; }

        /// <summary>
        /// A missing Testdata is sent as a default-constructed ObjectRef rather than null, so the
        /// interop structure always carries a reference value.
        /// </summary>
        internal TestParametersInterop ToInterop()
        {
            return new TestParametersInterop { Parameters = Parameters, Language = Language, Testdata = Testdata == null ? new ObjectRef() : Testdata.ObjectRef };
        }
    }

    /// <summary>
    /// The parameters of a document template run (v2 clients).
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class RunDocumentTemplateParameters
    {
        [DataMember]
        public string Parameters { get; set; }

        /// <summary>
        /// A v2 request carries only the parameter string; Language and Testdata keep whatever
        /// defaults TestParametersInterop has.
        /// </summary>
        internal TestParametersInterop ToInterop()
        {
            return new TestParametersInterop { Parameters = Parameters };
        }
    }

    /// <summary>
    /// What a test run produced: the model data as bytes.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TestModelData
    {
        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>
        /// Generic so one conversion serves both TestModelData and PrepareModelData: RawData.From
        /// reads the native buffer for the session, and only its byte array is kept in the new T.
        /// </summary>
        internal static T From<T>(AuthenticationHandle authenticationHandle, IntPtr data) where T : TestModelData, new()
        {
            return new T { Data = RawData.From(authenticationHandle, data).Data };
        }
    }

    /// <summary>
    /// What a prepare run produced.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class PrepareModelData : TestModelData
    {
    }

    /// <summary>
    /// What a new document template is created from.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class CreateDocumenttemplate
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string RevisionTitle { get; set; }

        [DataMember]
        public ObjectRefClass MasterTemplateCode { get; set; }

        [DataMember]
        public string Parameters { get; set; }
    }

    /// <summary>
    /// The document in which a compilation reported its errors.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ErrordocumentContent : ObjectContent
    {
        /// <summary>
        /// Shared by LibraryRevision and MastertemplatecodeRevision, which differ only in the class
        /// id given here. The revision reference is built from that class id and the revision id,
        /// and Objects.ToContent turns the filled data pointer into the content object.
        /// </summary>
        internal static ErrordocumentContent Read(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            ObjectRef revision = new ObjectRef(classId, revisionId);
            IntPtr data;
            Native.HandleError(NativeMethods.ErrorDocumentContent(authenticationHandle.Session, ref revision, out data));
            return Objects.ToContent<ErrordocumentContent>(authenticationHandle, data);
        }
    }

    /// <summary>
    /// A parameter a master template code declares.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class MastertemplatecodeParameter
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "MastertemplatecodeParameters", ItemName = "MastertemplatecodeParameter")]
    public class MastertemplatecodeParameterCollection : List<MastertemplatecodeParameter>
    {
        /// <summary>
        /// Reads size NamedData entries from the native array and keeps their order. The
        /// Description of each entry is mapped to Type, so for these entries it holds the
        /// parameter's type.
        /// </summary>
        public static MastertemplatecodeParameterCollection MastertemplatecodeParameters(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            ObjectRef revision = new ObjectRef(classId, revisionId);
            uint size;
            IntPtr data;
            Native.HandleError(NativeMethods.GetMasterTemplateCodeParameters(authenticationHandle.Session, ref revision, out size, out data));
            MastertemplatecodeParameterCollection parameters = new MastertemplatecodeParameterCollection();
            foreach (NamedData parameter in Native.ReadArray<NamedData>(authenticationHandle.Session, size, data))
            {
                parameters.Add(new MastertemplatecodeParameter { Name = parameter.Name, Type = parameter.Description });
            }
            return parameters;
        }
    }

    /// <summary>
    /// A function the libraries of a project offer.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class AvailableLibraryFunction
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "AvailableLibraryFunctions", ItemName = "AvailableLibraryFunction")]
    public class AvailableLibraryFunctionCollection : List<AvailableLibraryFunction>
    {
    }

    public partial class Library
    {
        /// <summary>
        /// The project id becomes a Project reference, and each of the count NamedData entries
        /// returned is copied name for name into an AvailableLibraryFunction, keeping the native
        /// order.
        /// </summary>
        public static AvailableLibraryFunctionCollection AvailableLibraryFunctions(AuthenticationHandle authenticationHandle, string projectId)
        {
            ObjectRef project = new ObjectRef(ClassIds.Project, projectId);
            uint count;
            IntPtr data;
            Native.HandleError(NativeMethods.AvailableLibraryFunctions(authenticationHandle.Session, ref project, out count, out data));
            AvailableLibraryFunctionCollection functions = new AvailableLibraryFunctionCollection();
            foreach (NamedData function in Native.ReadArray<NamedData>(authenticationHandle.Session, count, data))
            {
                functions.Add(new AvailableLibraryFunction { Name = function.Name, Description = function.Description });
            }
            return functions;
        }
    }

    public partial class LibraryRevision
    {
        public static ErrordocumentContent ErrordocumentContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Uses the LibraryRevision class id so the shared reader addresses a library revision.
            return ErrordocumentContent.Read(authenticationHandle, ClassIds.LibraryRevision, revisionId);
        }
    }

    public partial class Mastertemplatecode
    {
        /// <summary>
        /// Compiles the revision the caller edits (or else the newest) and returns it with the
        /// generation id compiling gave it.
        /// </summary>
        public static MastertemplatecodeRevision CompileMastertemplatecode(AuthenticationHandle authenticationHandle, string id)
        {
            // The revision to compile is looked up through Objects.View with an empty status and
            // userIndependent false, the same lookup shape a client view uses.
            MastertemplatecodeRevision revision = Objects.View<MastertemplatecodeRevision>(authenticationHandle, ClassIds.Mastertemplatecode, id, String.Empty, false, NativeMethods.GetMastertemplatecodeRevision);
            // The compile addresses the viewed revision under the revision class, not the master
            // template code id the caller passed.
            ObjectRef revRef = new ObjectRef(ClassIds.MASTERTEMPLATECODEREVISION, revision.Id);
            uint generationId;
            bool isCompiled;
            Native.HandleError(NativeMethods.CompileMastertemplatecode(authenticationHandle.Session, ref revRef, out generationId, out isCompiled));
            // Reloading by revision id returns the revision details as stored after the compile
            // rather than the object viewed before it.
            return MastertemplatecodeRevision.MastertemplatecodeRevisionDetailsId(authenticationHandle, revision.Id);
        }

        /// <summary>
        /// Uses the same lookup as CompileMastertemplatecode but a second native compile entry
        /// point. It returns the master template code object itself, read by its id, rather than
        /// the revision.
        /// </summary>
        public static Mastertemplatecode CompileMastertemplatecode2(AuthenticationHandle authenticationHandle, string id)
        {
            MastertemplatecodeRevision revision = Objects.View<MastertemplatecodeRevision>(authenticationHandle, ClassIds.Mastertemplatecode, id, String.Empty, false, NativeMethods.GetMastertemplatecodeRevision);
            ObjectRef revRef = new ObjectRef(ClassIds.MASTERTEMPLATECODEREVISION, revision.Id);
            bool isCompiled;
            Native.HandleError(NativeMethods.CompileMastertemplatecode2(authenticationHandle.Session, ref revRef, out isCompiled));
            return MastertemplatecodeData(authenticationHandle, id);
        }

        /// <summary>
        /// Runs the master template code object directly, with no parameters or status, and returns
        /// the model bytes the run produced.
        /// </summary>
        public static TestModelData TestMastertemplatecodeId(AuthenticationHandle authenticationHandle, string id)
        {
            ObjectRef mastertemplatecode = new ObjectRef(ClassIds.Mastertemplatecode, id);
            IntPtr data;
            Native.HandleError(NativeMethods.RunMastertemplatecode(authenticationHandle.Session, ref mastertemplatecode, out data));
            return TestModelData.From<TestModelData>(authenticationHandle, data);
        }
    }

    public partial class MastertemplatecodeRevision
    {
        public static ErrordocumentContent ErrordocumentContentId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Uses the master template code revision class id so the shared reader addresses that
            // kind of revision.
            return ErrordocumentContent.Read(authenticationHandle, ClassIds.MASTERTEMPLATECODEREVISION, revisionId);
        }
    }

    /// <summary>
    /// A parameter of a document template revision with the value it passes.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class DocumenttemplateParameter
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Value { get; set; }
    }

    public partial class DocumenttemplateRevision
    {
        /// <summary>
        /// The master template code, quick document or static document the template is based on.
        /// </summary>
        [DataMember]
        public ObjectRefClass MasterTemplateCode { get; set; }

        [DataMember]
        public List<DocumenttemplateParameter> Parameters { get; set; }

        /// <summary>
        /// Saves the description and parameters of a revision the caller has locked.
        /// </summary>
        public static DocumenttemplateRevision SaveDocumenttemplateRevisionId(AuthenticationHandle authenticationHandle, string revisionId, DocumenttemplateRevision revision)
        {
            ParameterCheck.NonNull(revision, "revision");
            // The revision is addressed by the revisionId argument; the body supplies only what is
            // saved.
            ObjectRef revRef = new ObjectRef(ClassIds.DocumenttemplateRevision, revisionId);
            // Only the base reference, description and parameter lines are sent; a null
            // MasterTemplateCode is sent as a default ObjectRef.
            DocumenttemplateRevisionInterop content = new DocumenttemplateRevisionInterop
            {
                MasterTemplateCode = revision.MasterTemplateCode == null ? new ObjectRef() : revision.MasterTemplateCode.ObjectRef,
                Description = revision.Description,
                Parameters = DocumenttemplateParameters(revision.Parameters)
            };
            uint generationId;
            // GenerationId must be null or a decimal string in the UInt32 range. Null is sent as 0
            // and "17" as 17, while text such as "abc" or "-1" makes UInt32.Parse throw before the
            // native call runs.
            Native.HandleError(NativeMethods.SaveDocumenttemplateRevision(authenticationHandle.Session, ref revRef, UInt32.Parse(revision.GenerationId ?? "0", CultureInfo.InvariantCulture), content, out generationId));
            // Read again by id so the returned object reflects the stored state rather than the
            // caller's input.
            return GetById(authenticationHandle, revisionId);
        }

        /// <summary>
        /// Parameters travel to the native library as lines of name, type and value separated by
        /// tabs.
        /// </summary>
        internal static string DocumenttemplateParameters(List<DocumenttemplateParameter> parameters)
        {
            // A null list gives an empty string. Null fields become empty text through
            // concatenation. Names, types and values must hold no tab or newline to read back
            // unchanged in WithBaseAndParameters.
            List<string> lines = new List<string>();
            foreach (DocumenttemplateParameter parameter in parameters ?? new List<DocumenttemplateParameter>())
            {
                lines.Add(parameter.Name + "\t" + parameter.Type + "\t" + parameter.Value);
            }
            // Lines are joined by a single newline with none at the end. For example, parameters
            // a/string/x and b/int/3 give "a\tstring\tx\nb\tint\t3".
            return String.Join("\n", lines);
        }

        /// <summary>
        /// The engine keeps what a revision is based on and its parameters as the revision's
        /// content: the reference "class.id", then the parameter lines it was saved with.
        /// </summary>
        internal DocumenttemplateRevision WithBaseAndParameters(AuthenticationHandle authenticationHandle)
        {
            // The stored content is decoded as UTF-8 and split on newlines. Split always returns
            // at least one element, so lines[0] exists even for empty content.
            string[] lines = Encoding.UTF8.GetString(Objects.Content<ObjectContent>(authenticationHandle, ClassIds.DocumenttemplateRevision, Id).Content).Split('\n');
            ObjectRefClass basedOn = new ObjectRefClass(lines[0]);
            // When the first line does not give a filled reference, MasterTemplateCode is set to
            // null instead of an empty reference.
            MasterTemplateCode = basedOn.ObjectRef.Filled() ? basedOn : null;
            Parameters = new List<DocumenttemplateParameter>();
            // Empty lines, including one left by a trailing newline, are skipped. A line with
            // fewer tabs gets null for the missing fields: "a\tstring\tx" gives Name a, Type
            // string and Value x, while "b" gives Name b with Type and Value null.
            foreach (string line in lines.Skip(1).Where(l => l.Length > 0))
            {
                string[] parts = line.Split('\t');
                Parameters.Add(new DocumenttemplateParameter { Name = parts[0], Type = parts.Length > 1 ? parts[1] : null, Value = parts.Length > 2 ? parts[2] : null });
            }
            // Fills this instance in place and returns it so the call can be chained after a load.
            return this;
        }
    }

    public partial class Documenttemplate
    {
        /// <summary>
        /// The revision title is used twice: as the description of the first revision and as its
        /// own argument to the native create. body.Parameters is sent as the raw string the client
        /// gave, unlike SaveDocumenttemplateRevisionId, which builds the lines from a list.
        /// </summary>
        public static ResultWithWarning CreateNewDocumenttemplate(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, CreateDocumenttemplate body)
        {
            ParameterCheck.NonNull(body, "body");
            DocumenttemplateRevisionInterop revision = new DocumenttemplateRevisionInterop
            {
                MasterTemplateCode = body.MasterTemplateCode == null ? new ObjectRef() : body.MasterTemplateCode.ObjectRef,
                Description = body.RevisionTitle,
                Parameters = body.Parameters
            };
            // The lambda captures body and revision, and Objects.Create supplies the session and
            // parent reference. Name goes through unchanged, while a null Description or
            // RevisionTitle is sent as an empty string.
            return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewDocumenttemplate(s, ref p, body.Name, body.Description ?? String.Empty, body.RevisionTitle ?? String.Empty, revision, out d));
        }

        /// <summary>
        /// Creates a document template based on a master template code, quick document or
        /// static document.
        /// </summary>
        public static ResultWithWarning CreateNewDocumenttemplateFromObject(AuthenticationHandle authenticationHandle, ClassIds classId, string id)
        {
            // Here classId and id name the source object, given in the slot Objects.Create uses
            // for the parent, and the native function is handed over directly.
            return Objects.Create(authenticationHandle, classId, id, NativeMethods.CreateNewDocumenttemplateFromObject);
        }

        public static TestModelData TestDocumenttemplateId(AuthenticationHandle authenticationHandle, string id, TestParametersV4 parameters, string status)
        {
            // A null parameters object is replaced by an empty v4 request, so the run gets null
            // Parameters and Language and a default Testdata reference.
            return Run(authenticationHandle, id, (parameters ?? new TestParametersV4()).ToInterop(), status);
        }

        public static TestModelData TestDocumenttemplateIdOld(AuthenticationHandle authenticationHandle, string id, RunDocumentTemplateParameters parameters, string status)
        {
            // v2 entry point: only the parameter string reaches the run.
            return Run(authenticationHandle, id, (parameters ?? new RunDocumentTemplateParameters()).ToInterop(), status);
        }

        public static PrepareModelData PrepareDocumenttemplateId(AuthenticationHandle authenticationHandle, string id, TestParametersV4 parameters, string status)
        {
            // Handles the request like the test entry points, but goes through Prepare, so the
            // result is typed as PrepareModelData.
            return Prepare(authenticationHandle, id, (parameters ?? new TestParametersV4()).ToInterop(), status);
        }

        public static PrepareModelData PrepareDocumenttemplateIdOld(AuthenticationHandle authenticationHandle, string id, RunDocumentTemplateParameters parameters, string status)
        {
            return Prepare(authenticationHandle, id, (parameters ?? new RunDocumentTemplateParameters()).ToInterop(), status);
        }

        private static TestModelData Run(AuthenticationHandle authenticationHandle, string id, TestParametersInterop parameters, string status)
        {
            ObjectRef documenttemplate = new ObjectRef(ClassIds.Documenttemplate, id);
            IntPtr data;
            // A null status is sent as an empty string.
            Native.HandleError(NativeMethods.RunDocumenttemplate(authenticationHandle.Session, ref documenttemplate, status ?? String.Empty, parameters, out data));
            return TestModelData.From<TestModelData>(authenticationHandle, data);
        }

        private static PrepareModelData Prepare(AuthenticationHandle authenticationHandle, string id, TestParametersInterop parameters, string status)
        {
            ObjectRef documenttemplate = new ObjectRef(ClassIds.Documenttemplate, id);
            IntPtr data;
            // Prepare calls a different native function from Run, and the generic reader produces
            // a PrepareModelData.
            Native.HandleError(NativeMethods.PrepareDocumenttemplatecode(authenticationHandle.Session, ref documenttemplate, status ?? String.Empty, parameters, out data));
            return TestModelData.From<PrepareModelData>(authenticationHandle, data);
        }
    }

    public partial class DocumenttemplateCollection
    {
        /// <summary>
        /// The document templates that use the object.
        /// </summary>
        public static DocumenttemplateCollection DocumenttemplateCollectionUsing(AuthenticationHandle authenticationHandle, ClassIds classId, string id, string status, bool includeDeleted)
        {
            ObjectRef used = new ObjectRef(classId, id);
            // The reference is held in a local so the lambda can capture it and pass it by ref. A
            // null status becomes empty, and includeDeleted passes through.
            return Objects.List<DocumenttemplateCollection, Documenttemplate>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.DocumenttemplateCollectionUsing(s, ref used, status ?? String.Empty, includeDeleted, out n, out a));
        }
    }

    public partial class Envelope
    {
        /// <summary>
        /// Prepares a run of the document pack template the envelope holds.
        /// </summary>
        public static PrepareModelData PrepareDocumentpacktemplateId(AuthenticationHandle authenticationHandle, string id, TestParametersV4 parameters, string status)
        {
            ObjectRef envelope = new ObjectRef(ClassIds.Envelope, id);
            IntPtr data;
            // Uses the same defaults as the document template prepare: null parameters become an
            // empty v4 request and a null status an empty string. The reference, however, is to
            // the envelope.
            Native.HandleError(NativeMethods.PrepareDocumentTemplatePackRun(authenticationHandle.Session, ref envelope, status ?? String.Empty, (parameters ?? new TestParametersV4()).ToInterop(), out data));
            return TestModelData.From<PrepareModelData>(authenticationHandle, data);
        }
    }
}
