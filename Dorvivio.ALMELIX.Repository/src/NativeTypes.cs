namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Runtime.InteropServices;

    // Layouts of the data the native repository API takes and hands back. They mirror the
    // structures of stubs/itpmdkapi/itpmdkapi.h; strings are UTF-16, booleans 4-byte BOOLs.

    /// <summary>
    /// What a failing entry point returns; freed with ITPMDKAPI_FreeMsg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ApiError
    {
        internal int Kind;
        internal string Id;
        internal string Text;
    }

    /// <summary>
    /// A block of content bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DataBuffer
    {
        internal uint Size;
        internal IntPtr Data;
    }

    /// <summary>
    /// One project, folder or versioned object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ObjectData
    {
        internal ObjectRef Ref;
        internal ObjectRef Parent;
        internal ObjectRef Project;
        internal string Name;
        internal string Description;
        internal string Path;
        internal string ProjectName;
        internal string Subtype;
        internal string LockedBy;
        internal string Warning;
        internal string CreateDate;
        internal string ModifyDate;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool Deleted;
        internal uint RevisionCount;
    }

    /// <summary>
    /// One revision of a versioned object.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RevisionData
    {
        internal ObjectRef Ref;
        internal ObjectRef Object;
        internal uint Number;
        internal uint GenerationId;
        internal string Name;
        internal string Status;
        internal string Description;
        internal string Reason;
        internal string ModifiedBy;
        internal string ModifyDate;
        internal string LockedBy;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool Deleted;
    }

    /// <summary>
    /// The content of a revision with its generation id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ContentData
    {
        internal ObjectRef Revision;
        internal uint GenerationId;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool ReadOnly;
        internal DataBuffer Content;
    }

    /// <summary>
    /// A project group, a role or any other named entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct NamedData
    {
        internal uint Id;
        internal string Name;
        internal string Description;
    }

    /// <summary>
    /// A message left for a user.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct UserMessageData
    {
        internal ObjectRef Ref;
        internal string Text;
        internal string Date;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool Read;
    }

    /// <summary>
    /// A changeset: a named set of objects of a project that are promoted together.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct ChangesetData
    {
        internal ObjectRef Ref;
        internal ObjectRef Project;
        internal string Name;
        internal string Description;
        internal string Status;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool Active;
        [MarshalAs(UnmanagedType.Bool)]
        internal bool Deleted;
    }

    /// <summary>
    /// One field of a fieldset an editor can use, with the fieldset it belongs to.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct FieldData
    {
        internal ObjectRef Fieldset;
        internal string FieldsetName;
        internal string FieldsetDescription;
        internal string ProjectName;
        internal uint FieldId;
        internal string FieldName;
        internal string FieldDescription;
    }

    /// <summary>
    /// The standard folders of a project.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ProjectFoldersData
    {
        internal ObjectRef Project;
        internal ObjectRef Databackbone;
        internal ObjectRef TextblockFolder;
        internal ObjectRef ViewFolder;
        internal ObjectRef FormFolder;
        internal ObjectRef FieldsetFolder;
        internal ObjectRef ContentwizardFolder;
        internal ObjectRef MastertemplatecodeFolder;
        internal ObjectRef Brandfolder;
    }

    /// <summary>
    /// A role as NewRole and SetRole take it and GetRole returns it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class RoleInterop
    {
        internal uint Id;
        internal string Name;
        internal string Description;
    }

    /// <summary>
    /// The tabs of a project configuration; each carries its settings as one text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class GeneralTab
    {
        internal string Settings;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class TestModelTab
    {
        internal string Settings;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class StyleDocumentTab
    {
        internal string Settings;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class ProjectTab
    {
        internal string Settings;
    }

    /// <summary>
    /// Settings of the repository that need no session: the model languages and the document
    /// file formats projects can be created with, each a comma-separated list.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RepositorySettings
    {
        internal string ModelLanguages;
        internal string DocumentTypes;
    }

    /// <summary>
    /// Parameters of a document template test or prepare run.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class TestParametersInterop
    {
        internal string Parameters;
        internal string Language;
        internal ObjectRef Testdata;
    }

    /// <summary>
    /// Content of a fieldset revision as SaveFieldsetRevision takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class FieldsetContentInterop
    {
        internal DataBuffer Content;
    }

    /// <summary>
    /// Content of a view revision as SaveViewRevision takes it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class ViewContentInterop
    {
        internal DataBuffer Content;
    }

    /// <summary>
    /// A document template revision: the code it is based on and its parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class DocumenttemplateRevisionInterop
    {
        internal ObjectRef MasterTemplateCode;
        internal string Description;
        internal string Parameters;
    }

    /// <summary>
    /// A server job to run.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class ServerParameters2Interop
    {
        internal string Job;
        internal string Parameters;
    }

    /// <summary>
    /// The settings of a textblock folder.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class TextblockFolderConfigInterop2
    {
        internal string Settings;
    }
}
