/*
 * Serves the editors by fetching XML documents for a revision, listing what may be inserted into
 * it, grouping its available fields by fieldset, and reading or writing folder settings, content
 * and metadata. DataXml.Get is the shared XML path: a kind number picks the document, and the
 * native output is turned into bytes by Objects.ToContent and then decoded as UTF-8.
 * EditFunctions.Available does the same job for lists by binding a revision ObjectRef into a
 * lambda for Objects.List. Every native call made outside a lambda has its status checked by
 * Native.HandleError before any output is read.
 */
namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;
    using System.Text;

    /// <summary>
    /// An XML document the editors read: a databackbone, fieldsets, forms, textblocks or views
    /// as one revision sees them.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class DataXml
    {
        // The kinds of document GetDataXML produces.
        private const uint DatabackboneXml = 1;
        private const uint FieldsetXml = 2;
        private const uint QformXml = 3;
        private const uint TextblockXml = 4;
        private const uint ViewXml = 5;
        /// <summary>
        /// This constant is internal rather than private because ViewWithTextblocksCollection
        /// passes it to Get from outside this class.
        /// </summary>
        internal const uint ViewWithTextblocksXml = 6;

        [DataMember]
        public string Xml { get; set; }

        /// <summary>
        /// The caller's classId lets one method serve any revision class. xmlType must be one of
        /// the kind constants above.
        /// </summary>
        internal static DataXml Get(AuthenticationHandle authenticationHandle, uint xmlType, ClassIds classId, string revisionId)
        {
            ObjectRef revision = new ObjectRef(classId, revisionId);
            IntPtr data;
            Native.HandleError(NativeMethods.GetDataXML(authenticationHandle.Session, xmlType, ref revision, out data));
            // The native data is first turned into ObjectContent through Objects.ToContent, and
            // then its Content bytes are decoded as UTF-8 into Xml.
            return new DataXml { Xml = Encoding.UTF8.GetString(Objects.ToContent<ObjectContent>(authenticationHandle, data).Content) };
        }

        /// <summary>
        /// Each public getter only fixes the kind number; the revision's class still comes from the
        /// caller.
        /// </summary>
        public static DataXml GetDatabackboneXml(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Get(authenticationHandle, DatabackboneXml, classId, revisionId);
        }

        public static DataXml GetFieldsetXml(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Get(authenticationHandle, FieldsetXml, classId, revisionId);
        }

        public static DataXml GetQformXml(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Get(authenticationHandle, QformXml, classId, revisionId);
        }

        public static DataXml GetTextblockXml(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Get(authenticationHandle, TextblockXml, classId, revisionId);
        }

        public static DataXml GetViewXml(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Get(authenticationHandle, ViewXml, classId, revisionId);
        }

        /// <summary>
        /// The textblocks a view revision can show.
        /// </summary>
        public static TextblockCollection GetTextblockFromView(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // The class is fixed to ClassIds.ViewRevision, so revisionId must name a view
            // revision; apart from that this is the same call as
            // EditFunctions.AvailableTextblocks.
            return EditFunctions.Available<TextblockCollection, Textblock>(authenticationHandle, ClassIds.ViewRevision, revisionId, NativeMethods.AvailableTextblocks);
        }
    }

    /// <summary>
    /// The views with their textblocks that a form revision can use, as XML.
    /// </summary>
    public static class ViewWithTextblocksCollection
    {
        public static DataXml ViewWithTextblocksCollectionId(AuthenticationHandle authenticationHandle, string revisionId)
        {
            // Fixed to ClassIds.FormRevision with ViewWithTextblocksXml, so revisionId must name a
            // form revision.
            return DataXml.Get(authenticationHandle, DataXml.ViewWithTextblocksXml, ClassIds.FormRevision, revisionId);
        }
    }

    /// <summary>
    /// What an editor may insert into the revision it edits.
    /// </summary>
    internal static class EditFunctions
    {
        /// <summary>
        /// The shape that every available-items native call shares: the session and the edited
        /// revision go in, and an item count and a data pointer come out. The IntPtr return is
        /// handed back to Objects.List as the lambda's result.
        /// </summary>
        internal delegate IntPtr NativeAvailable(IntPtr session, ref ObjectRef editRevision, out uint count, out IntPtr data);

        /// <summary>
        /// Binds the revision ObjectRef into a lambda so Objects.List can drive any NativeAvailable
        /// call. C must be a list of T that can be created with new, and T must be a
        /// RepositoryObject that can be created with new.
        /// </summary>
        internal static C Available<C, T>(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId, NativeAvailable available) where C : List<T>, new() where T : RepositoryObject, new()
        {
            // Kept in a local so the lambda can pass it by ref each time it is called.
            ObjectRef revision = new ObjectRef(classId, revisionId);
            return Objects.List<C, T>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => available(s, ref revision, out n, out a));
        }

        /// <summary>
        /// The textblocks the revision can use; the databackbone node the editor stands on does
        /// not narrow them here.
        /// </summary>
        internal static TextblockCollection AvailableTextblocks(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId, string databackboneNode)
        {
            return Available<TextblockCollection, Textblock>(authenticationHandle, classId, revisionId, NativeMethods.AvailableTextblocks);
        }

        internal static FormCollection AvailableQforms(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId, string databackboneNode)
        {
            // Lists forms through the same Available path, typed as a FormCollection of Form
            // items.
            return Available<FormCollection, Form>(authenticationHandle, classId, revisionId, NativeMethods.AvailableQForms);
        }

        internal static ViewCollection AvailableViews(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            return Available<ViewCollection, View>(authenticationHandle, classId, revisionId, NativeMethods.AvailableViews);
        }

        internal static ViewCollection AvailableViews(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId, string databackboneNode)
        {
            // Forwards to the overload above, so both overloads return the same list for a given
            // revision.
            return AvailableViews(authenticationHandle, classId, revisionId);
        }

        /// <summary>
        /// The fields the revision can use, grouped by fieldset.
        /// </summary>
        internal static AvailableFieldsetCollection AvailableFields(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            ObjectRef revision = new ObjectRef(classId, revisionId);
            uint count;
            IntPtr data;
            // The native call returns a flat array of fields, and each field carries its
            // fieldset's id, name, description and project name.
            Native.HandleError(NativeMethods.AvailableFields(authenticationHandle.Session, ref revision, out count, out data));
            AvailableFieldsetCollection fieldsets = new AvailableFieldsetCollection();
            // Example: fields A and C in fieldset 7 and field B in fieldset 9, read in the order
            // A, B, C, give fieldset 7 holding A and C, then fieldset 9 holding B. Fieldsets keep
            // the order in which they first appear, and fields keep the native order. A count of
            // zero gives an empty collection.
            foreach (FieldData field in Native.ReadArray<FieldData>(authenticationHandle.Session, count, data))
            {
                // A linear search over the groups built so far, which compares ids with ordinal,
                // case-sensitive string equality.
                AvailableFieldset fieldset = fieldsets.Find(f => f.Id == field.Fieldset.ObjectId);
                if (fieldset == null)
                {
                    // A new group takes its name, description and project name from the first
                    // field seen for that fieldset, and later fields of the same fieldset do not
                    // change them.
                    fieldset = new AvailableFieldset { Id = field.Fieldset.ObjectId, Name = field.FieldsetName, Description = field.FieldsetDescription, ProjectName = field.ProjectName, Fields = new FieldCollection() };
                    fieldsets.Add(fieldset);
                }
                // The numeric field id is formatted with the invariant culture so that the text
                // does not depend on the server's locale.
                fieldset.Fields.Add(new Field { Id = field.FieldId.ToString(System.Globalization.CultureInfo.InvariantCulture), Name = field.FieldName, Description = field.FieldDescription });
            }
            return fieldsets;
        }
    }

    /// <summary>
    /// One field as sent to an editor; Id holds the numeric field id as invariant-culture text.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Field
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }
    }

    /// <summary>
    /// Serialized as a Fields element with one Field element per item.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Fields", ItemName = "Field")]
    public class FieldCollection : List<Field>
    {
    }

    /// <summary>
    /// A fieldset with the fields an editor can use from it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class AvailableFieldset
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string ProjectName { get; set; }

        [DataMember]
        public FieldCollection Fields { get; set; }
    }

    /// <summary>
    /// Serialized as AvailableFieldsets with one AvailableFieldset element per group.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "AvailableFieldsets", ItemName = "AvailableFieldset")]
    public class AvailableFieldsetCollection : List<AvailableFieldset>
    {
    }

    /// <summary>
    /// A textblock with the details of its current revision.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TextblockDetails : RepositoryObject
    {
        public static TextblockDetails TextblockDetailsId(AuthenticationHandle authenticationHandle, string id)
        {
            // Takes the textblock's id rather than a revision id, and reads it through
            // GetTextblockDetailsData.
            return Objects.Data<TextblockDetails>(authenticationHandle, ClassIds.Textblock, id, NativeMethods.GetTextblockDetailsData);
        }
    }

    /// <summary>
    /// The objects a textblock revision is used by.
    /// </summary>
    [CollectionDataContract(Namespace = RepositoryNamespace.Uri, Name = "Impacts", ItemName = "Impact")]
    public class TextblockImpactCollection : List<RepositoryObject>
    {
        public static TextblockImpactCollection TextblockImpactCollectionId(AuthenticationHandle authenticationHandle, ClassIds classId, string revisionId)
        {
            // The class id comes from the caller, and the items are plain RepositoryObject values,
            // so one list can hold users of different kinds.
            ObjectRef revision = new ObjectRef(classId, revisionId);
            return Objects.List<TextblockImpactCollection, RepositoryObject>(authenticationHandle, (IntPtr s, out uint n, out IntPtr a) => NativeMethods.TextblockRevisionImpactCollection(s, ref revision, out n, out a));
        }
    }

    /// <summary>
    /// The settings of a textblock folder.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TextblockFolderConfig
    {
        [DataMember]
        public string Settings { get; set; }

        /// <summary>
        /// Shared by TextblockFolderConfig and TextblockFolderConfig2, so both contracts read the
        /// same settings string through TextblockFolderConfigInterop2.
        /// </summary>
        internal static string Get(AuthenticationHandle authenticationHandle, string folderId)
        {
            ObjectRef folder = new ObjectRef(ClassIds.TextblockFolder, folderId);
            IntPtr data;
            Native.HandleError(NativeMethods.GetTextblockFolderConfig(authenticationHandle.Session, ref folder, out data));
            return Native.Read<TextblockFolderConfigInterop2>(authenticationHandle.Session, data).Settings;
        }

        internal static void Set(AuthenticationHandle authenticationHandle, string folderId, string settings)
        {
            ObjectRef folder = new ObjectRef(ClassIds.TextblockFolder, folderId);
            // The settings are wrapped in a new TextblockFolderConfigInterop2 and passed by value,
            // and any native failure comes out through HandleError.
            Native.HandleError(NativeMethods.SetTextblockFolderConfig(authenticationHandle.Session, ref folder, new TextblockFolderConfigInterop2 { Settings = settings }));
        }

        public static TextblockFolderConfig GetTextblockFolderConfig(AuthenticationHandle authenticationHandle, string folderId)
        {
            return new TextblockFolderConfig { Settings = Get(authenticationHandle, folderId) };
        }

        public static TextblockFolderConfig SetTextblockFolderConfig(AuthenticationHandle authenticationHandle, string folderId, TextblockFolderConfig config)
        {
            // config is checked here before Set reads config.Settings.
            ParameterCheck.NonNull(config, "config");
            Set(authenticationHandle, folderId, config.Settings);
            // Reads the settings back instead of echoing config, so the caller sees what the
            // folder holds after the write.
            return GetTextblockFolderConfig(authenticationHandle, folderId);
        }
    }

    /// <summary>
    /// The settings of a textblock folder (v2 clients).
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class TextblockFolderConfig2
    {
        [DataMember]
        public string Settings { get; set; }

        public static TextblockFolderConfig2 GetTextblockFolderConfig(AuthenticationHandle authenticationHandle, string folderId)
        {
            return new TextblockFolderConfig2 { Settings = TextblockFolderConfig.Get(authenticationHandle, folderId) };
        }

        public static TextblockFolderConfig2 SetTextblockFolderConfig(AuthenticationHandle authenticationHandle, string folderId, TextblockFolderConfig2 config)
        {
            ParameterCheck.NonNull(config, "config");
            TextblockFolderConfig.Set(authenticationHandle, folderId, config.Settings);
            // Like the first contract, this returns a fresh read after the write.
            return GetTextblockFolderConfig(authenticationHandle, folderId);
        }
    }

    public partial class TextblockContent
    {
        /// <summary>
        /// Reads the content of a textblock revision; readOnly asks for it without taking it up
        /// for editing, as a preview does.
        /// </summary>
        public static TextblockContent TextblockContentId(AuthenticationHandle authenticationHandle, string revisionId, bool readOnly)
        {
            ObjectRef revision = new ObjectRef(ClassIds.TextblockRevision, revisionId);
            IntPtr data;
            // readOnly goes to the native call unchanged, and the content is converted only after
            // HandleError has checked the status.
            Native.HandleError(NativeMethods.TextblockRevisionContent(authenticationHandle.Session, readOnly, ref revision, out data));
            return Objects.ToContent<TextblockContent>(authenticationHandle, data);
        }
    }

    public partial class TextblockFolder
    {
        /// <summary>
        /// What pasting the clipboard into the folder would warn about, if anything.
        /// </summary>
        public static Warning GetPasteWarning(AuthenticationHandle authenticationHandle, string folderId)
        {
            ObjectRef folder = new ObjectRef(ClassIds.TextblockFolder, folderId);
            bool warningPresent;
            IntPtr message;
            Native.HandleError(NativeMethods.GetPasteWarning(authenticationHandle.Session, ref folder, out warningPresent, out message));
            // The message is read whether or not warningPresent is set, but it is returned only
            // when warningPresent is true; otherwise Warning.Message is null.
            Message warning = Native.ReadMessage(message);
            return new Warning { Message = warningPresent ? warning : null };
        }
    }

    public partial class ContentwizardFolder
    {
        /// <summary>
        /// The parameter order here is parentId, parentClassId, while Objects.NewFolder takes them
        /// the other way round. The new folder is read back with GetContentwizardFolder.
        /// </summary>
        public static ContentwizardFolder NewContentwizardFolder(AuthenticationHandle authenticationHandle, string parentId, ClassIds parentClassId, string name)
        {
            return Objects.NewFolder<ContentwizardFolder>(authenticationHandle, parentClassId, parentId, ClassIds.ContentwizardFolder, name, NativeMethods.GetContentwizardFolder);
        }
    }

    public partial class Metadata
    {
        /// <summary>
        /// Creates metadata in the project from its initial content.
        /// </summary>
        public static ResultWithWarning CreateNewMetadata(AuthenticationHandle authenticationHandle, ClassIds parentClassId, string parentId, MetadataContent content)
        {
            ParameterCheck.NonNull(content, "content");
            // The buffer is made before the try, so if ToBuffer throws there is nothing to free.
            // Once the buffer exists, the finally frees it whether Create returns or throws.
            DataBuffer buffer = Native.ToBuffer(content.Content);
            try
            {
                // The lambda passes the buffer by ref, so it must run inside this try and before
                // FreeBuffer. The native call gets the parent from Objects.Create and hands the
                // new object's data back through d.
                return Objects.Create(authenticationHandle, parentClassId, parentId, (IntPtr s, ref ObjectRef p, out IntPtr d) => NativeMethods.CreateNewMetadata(s, ref p, ref buffer, out d));
            }
            finally
            {
                Native.FreeBuffer(buffer);
            }
        }
    }

    public partial class ResourceContent
    {
        /// <summary>
        /// Saves new content into a resource revision the caller has locked, with the file
        /// extension of that content.
        /// </summary>
        public static ResourceContent SaveResourceRevision(AuthenticationHandle authenticationHandle, string revisionId, ResourceContent content, string fileExtension)
        {
            ParameterCheck.NonNull(content, "content");
            ObjectRef revision = new ObjectRef(ClassIds.ResourceRevision, revisionId);
            DataBuffer buffer = Native.ToBuffer(content.Content);
            try
            {
                uint generationId;
                // A null GenerationId counts as 0. Any other value must parse as an unsigned
                // 32-bit number in invariant form: "12" gives 12, while "-1" or "4294967296"
                // throws before the native call, and the finally still frees the buffer. A null
                // fileExtension is sent as an empty string.
                Native.HandleError(NativeMethods.SaveResourceRevision(authenticationHandle.Session, ref revision, UInt32.Parse(content.GenerationId ?? "0", System.Globalization.CultureInfo.InvariantCulture), ref buffer, out generationId, fileExtension ?? String.Empty, true));
            }
            finally
            {
                Native.FreeBuffer(buffer);
            }
            // The content is read back after the buffer is freed, so the result reflects what was
            // stored rather than the content passed in.
            return Objects.Content<ResourceContent>(authenticationHandle, ClassIds.ResourceRevision, revisionId);
        }
    }
}
