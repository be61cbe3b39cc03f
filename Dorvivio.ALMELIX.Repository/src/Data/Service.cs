/*
 * Holds the service-level data shapes and session calls: version reports, the engine's validation
 * id, instance and bill-of-materials configuration, server jobs, clipboard transfer and the list
 * of user actions. Every NativeMethods call here has its status handed to Native.HandleError
 * before anything it returned is used. Most calls take the session from the AuthenticationHandle.
 * Some types are plain data contracts the caller fills and that are then turned into native
 * arguments: ServerParameters becomes a ServerParameters2Interop, and ClipboardContents becomes an
 * unmanaged array of ObjectRef.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// The version of this REST interface; clients check it before they log on.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ApiVersion
    {
        /// <summary>
        /// The values 2 and 1 are set only here. DataContractSerializer does not run constructors
        /// when it deserializes, so an ApiVersion read from a message carries whatever Major and
        /// Minor the message held.
        /// </summary>
        public ApiVersion()
        {
            Major = 2;
            Minor = 1;
        }

        [DataMember]
        public int Major { get; set; }

        [DataMember]
        public int Minor { get; set; }
    }

    /// <summary>
    /// The version of the repository engine behind the interface.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ProductVersion
    {
        public ProductVersion()
        {
            // Building a ProductVersion queries the engine twice, once for the about strings and
            // once for the four version numbers. The properties are assigned only after both calls
            // have returned through HandleError.
            string company, product, version, copyright;
            Native.HandleError(NativeMethods.About(out company, out product, out version, out copyright));
            uint major, release, modification, build;
            Native.HandleError(NativeMethods.Version(out major, out release, out modification, out build));
            Company = company;
            Product = product;
            Copyright = copyright;
            Version = String.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", major, release, modification, build);
        }

        [DataMember]
        public string Company { get; set; }

        [DataMember]
        public string Product { get; set; }

        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public string Copyright { get; set; }
    }

    /// <summary>
    /// The id the repository hands out to tell which run of the engine answered.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ValidationId
    {
        /// <summary>
        /// The id is read from the engine for this session when the object is built, so it holds
        /// the engine's value as of construction.
        /// </summary>
        public ValidationId(AuthenticationHandle authenticationHandle)
        {
            string id;
            Native.HandleError(NativeMethods.GetPanicId(authenticationHandle.Session, out id));
            Id = id;
        }

        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Writes this instance's Id to the engine, then returns a fresh ValidationId read back
        /// from the engine instead of this instance. The caller therefore sees the value the engine
        /// holds after the write.
        /// </summary>
        public ValidationId Set(AuthenticationHandle authenticationHandle)
        {
            Native.HandleError(NativeMethods.SetPanicId(authenticationHandle.Session, Id));
            return new ValidationId(authenticationHandle);
        }
    }

    /// <summary>
    /// The configuration of this instance of the repository engine. The same layout is handed to
    /// the native library.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class InstanceConfig
    {
        /// <summary>
        /// Under sequential layout the marshaler works from fields in declaration order, with
        /// Unicode strings, so this field, not the Settings property, is what reaches native code.
        /// Adding or reordering fields changes the layout the native side receives.
        /// </summary>
        internal string settings;

        [DataMember]
        public string Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Throws out a null config before the native call. No authentication handle is taken, so
        /// no session is involved.
        /// </summary>
        public static void Set(InstanceConfig instanceConfig)
        {
            ParameterCheck.NonNull(instanceConfig, "instanceConfig");
            Native.HandleError(NativeMethods.SetInstanceConfig(instanceConfig));
        }
    }

    /// <summary>
    /// The bill-of-materials configuration, as JSON text.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class BomConfig
    {
        [DataMember]
        public string Json { get; set; }

        public static BomConfig Get(AuthenticationHandle authenticationHandle)
        {
            string config;
            // The JSON comes back as text and is stored in a new BomConfig without parsing.
            Native.HandleError(NativeMethods.BomConfigJson(authenticationHandle.Session, out config));
            return new BomConfig { Json = config };
        }
    }

    /// <summary>
    /// A job for the repository server and its parameters.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ServerParameters
    {
        [DataMember]
        public string Job { get; set; }

        [DataMember]
        public string Parameters { get; set; }
    }

    /// <summary>
    /// Adds no members to ServerParameters. It is a separate contract type that ServerJob2.Execute
    /// accepts.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ServerParameters2 : ServerParameters
    {
    }

    /// <summary>
    /// What a server job reported.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ServerJob
    {
        [DataMember]
        public string Job { get; set; }

        [DataMember]
        public Message Result { get; set; }

        /// <summary>
        /// Creates the job and fills it through Run, so the returned job carries both the job name
        /// that was sent and the message the engine reported.
        /// </summary>
        public static ServerJob Execute(AuthenticationHandle authenticationHandle, ServerParameters parameters)
        {
            ServerJob job = new ServerJob();
            job.Run(authenticationHandle, parameters);
            return job;
        }

        /// <summary>
        /// Shared by both Execute methods. The caller's Job and Parameters are copied into a
        /// ServerParameters2Interop for the native call, and Job and Result are assigned only after
        /// the native status has passed through HandleError.
        /// </summary>
        internal void Run(AuthenticationHandle authenticationHandle, ServerParameters parameters)
        {
            ParameterCheck.NonNull(parameters, "parameters");
            IntPtr result;
            Native.HandleError(NativeMethods.ExecuteServerJob(authenticationHandle.Session, new ServerParameters2Interop { Job = parameters.Job, Parameters = parameters.Parameters }, out result));
            Job = parameters.Job;
            // The result pointer from the native call is turned into a Message by
            // Native.ReadMessage.
            Result = Native.ReadMessage(result);
        }
    }

    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ServerJob2 : ServerJob
    {
        /// <summary>
        /// Gives ServerJob2 its own Execute, typed on ServerParameters2 and returning a ServerJob2.
        /// The work is the same Run as the base class.
        /// </summary>
        public static ServerJob2 Execute(AuthenticationHandle authenticationHandle, ServerParameters2 parameters)
        {
            ServerJob2 job = new ServerJob2();
            job.Run(authenticationHandle, parameters);
            return job;
        }
    }

    /// <summary>
    /// Objects to put on the clipboard, to be cut or copied.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ClipboardContents
    {
        [DataMember]
        public ObjectRefCollection Objects { get; set; }

        [DataMember]
        public bool Cut { get; set; }
    }

    /// <summary>
    /// Calls that work on objects of any kind, or on the session.
    /// </summary>
    internal static class GenericActions
    {
        /// <summary>
        /// Returns the string that Objects.Copy hands back for the copied object.
        /// </summary>
        internal static string MakeCopyHere(AuthenticationHandle authenticationHandle, ClassIds classId, string id)
        {
            return Objects.Copy(authenticationHandle, classId, id);
        }

        /// <summary>
        /// The synchronous flag passes straight to the native purge call.
        /// </summary>
        internal static void Purge(AuthenticationHandle authenticationHandle, bool synchronous)
        {
            Native.HandleError(NativeMethods.Purge(authenticationHandle.Session, synchronous));
        }

        internal static void SetLanguage(AuthenticationHandle authenticationHandle, string language)
        {
            Native.HandleError(NativeMethods.SetLanguage(authenticationHandle.Session, language));
        }

        internal static void TransferPutOnClipboard(AuthenticationHandle authenticationHandle, ClipboardContents contents)
        {
            ParameterCheck.NonNull(contents, "contents");
            // A null Objects list is treated as empty, so the native call then gets a count of
            // zero. Each entry is reduced to its ObjectRef before the refs are packed into one
            // unmanaged block.
            List<ObjectRef> refs = (contents.Objects ?? new ObjectRefCollection()).ConvertAll(o => o.ObjectRef);
            IntPtr block = Native.ToArray(refs);
            // The block is released with Marshal.FreeHGlobal in the finally clause, so it is freed
            // even when HandleError does not return normally. The block from Native.ToArray has to
            // be one that FreeHGlobal can release.
            try
            {
                // Cut chooses between the two native calls; both receive the same count and block.
                if (contents.Cut)
                {
                    Native.HandleError(NativeMethods.TransferPutOnClipboardForCut(authenticationHandle.Session, refs.Count, block));
                }
                else
                {
                    Native.HandleError(NativeMethods.TransferPutOnClipboardForCopy(authenticationHandle.Session, refs.Count, block));
                }
            }
            finally
            {
                Marshal.FreeHGlobal(block);
            }
        }
    }

    /// <summary>
    /// An action the user can take in a context.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class UserAction
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "UserActions", ItemName = "UserAction")]
    public class UserActionCollection : List<UserAction>
    {
        /// <summary>
        /// The actions open to the user outside any object.
        /// </summary>
        public static UserActionCollection AvailableActions(AuthenticationHandle authenticationHandle)
        {
            // The parameterless form asks for actions with ClassIds.Unknown and a null id as its
            // context.
            return AvailableActions(authenticationHandle, ClassIds.Unknown, null);
        }

        /// <summary>
        /// The actions open to the user on the object.
        /// </summary>
        public static UserActionCollection AvailableActions(AuthenticationHandle authenticationHandle, ClassIds classId, string id)
        {
            ObjectRef context = new ObjectRef(classId, id);
            uint size;
            IntPtr data;
            Native.HandleError(NativeMethods.AvailableActions(authenticationHandle.Session, ref context, out size, out data));
            UserActionCollection actions = new UserActionCollection();
            // Native.ReadArray reads size entries from data for this session. Each NamedData
            // becomes one UserAction holding its name and description, added in the order the
            // entries are enumerated.
            foreach (NamedData action in Native.ReadArray<NamedData>(authenticationHandle.Session, size, data))
            {
                actions.Add(new UserAction { Name = action.Name, Description = action.Description });
            }
            return actions;
        }
    }
}
