namespace Dorvivio.ALMELIX.Repository
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// The XML namespace of every data contract the service exchanges.
    /// </summary>
    internal static class RepositoryNamespace
    {
        internal const string Uri = "http://www.dorvivio-itp.com/repository";
    }

    /// <summary>
    /// Content that travels with a generation id; WrapCall copies the Generation-Id request header
    /// into it and answers with the id of the content it returns.
    /// </summary>
    public interface IGenerationId
    {
        string GenerationId { get; set; }
    }

    /// <summary>
    /// Operations shared by all objects of one kind that are not tied to an instance.
    /// </summary>
    public interface IObjectFactory<T>
    {
        T Delete(AuthenticationHandle authenticationHandle, string id);
    }

    /// <summary>
    /// A project, folder or versioned object as the repository reports it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class RepositoryObject : IObjectId
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Path { get; set; }

        [DataMember]
        public string ProjectId { get; set; }

        [DataMember]
        public string ProjectName { get; set; }

        [DataMember]
        public ObjectRefClass Parent { get; set; }

        [DataMember]
        public string LockedBy { get; set; }

        [DataMember]
        public bool Deleted { get; set; }

        [DataMember]
        public string CreateDate { get; set; }

        [DataMember]
        public string ModifyDate { get; set; }

        [DataMember]
        public int Revisions { get; set; }

        /// <summary>
        /// The kind detail the native library keeps with the object (text kind, extension, level,
        /// resource type); each kind shows it under its own member.
        /// </summary>
        internal virtual string Subtype { get { return null; } set { } }

        internal virtual void Fill(ObjectData data)
        {
            Id = data.Ref.ObjectId;
            Name = data.Name;
            Description = data.Description;
            Path = data.Path;
            ProjectId = data.Project.ObjectIdAsUInt == 0 ? null : data.Project.ObjectId;
            ProjectName = data.ProjectName;
            Parent = data.Parent.Empty() ? null : new ObjectRefClass(data.Parent);
            LockedBy = data.LockedBy;
            Deleted = data.Deleted;
            CreateDate = data.CreateDate;
            ModifyDate = data.ModifyDate;
            Revisions = (int)data.RevisionCount;
            Subtype = data.Subtype;
        }
    }

    /// <summary>
    /// One revision of a versioned object; every kind's revision derives from it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ObjectRevision : IObjectId
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string ObjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Number { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Reason { get; set; }

        [DataMember]
        public string ModifiedBy { get; set; }

        [DataMember]
        public string ModifyDate { get; set; }

        [DataMember]
        public string LockedBy { get; set; }

        [DataMember]
        public bool Deleted { get; set; }

        [DataMember]
        public string GenerationId { get; set; }

        internal virtual void Fill(RevisionData data)
        {
            Id = data.Ref.ObjectId;
            ObjectId = data.Object.ObjectId;
            Name = data.Name;
            Number = (int)data.Number;
            Status = data.Status;
            Description = data.Description;
            Reason = data.Reason;
            ModifiedBy = data.ModifiedBy;
            ModifyDate = data.ModifyDate;
            LockedBy = data.LockedBy;
            Deleted = data.Deleted;
            GenerationId = data.GenerationId.ToString(CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The content of one revision; every kind's content derives from it.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ObjectContent : IGenerationId
    {
        [DataMember]
        public string RevisionId { get; set; }

        [DataMember]
        public string GenerationId { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public byte[] Content { get; set; }

        internal void Fill(ContentData data)
        {
            RevisionId = data.Revision.ObjectId;
            GenerationId = data.GenerationId.ToString(CultureInfo.InvariantCulture);
            ReadOnly = data.ReadOnly;
            Content = Native.FromBuffer(data.Content);
        }
    }

    /// <summary>
    /// The outcome of a create, rename or paste: the object concerned and what the repository
    /// warned about, if anything.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class ResultWithWarning
    {
        [DataMember]
        public ObjectRefClass Result { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Warning Warning { get; set; }

        internal ResultWithWarning(ObjectRef result, string warning)
        {
            Result = new ObjectRefClass(result);
            Warning = Warning.Create(warning);
        }
    }

    /// <summary>
    /// A warning that does not stop an operation.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Warning
    {
        [DataMember]
        public Message Message { get; set; }

        internal static Warning Create(string text)
        {
            return String.IsNullOrEmpty(text) ? null : new Warning { Message = Message.CreateMessage(text) };
        }
    }

    /// <summary>
    /// Why a revision is rejected.
    /// </summary>
    [DataContract(Namespace = RepositoryNamespace.Uri)]
    public class Rejection
    {
        [DataMember]
        public string Reason { get; set; }
    }

    /// <summary>
    /// Deletes folders of one class through the generic object calls.
    /// </summary>
    internal class FolderFactory<T> : IObjectFactory<T> where T : RepositoryObject, new()
    {
        private readonly ClassIds classId;
        private readonly Objects.NativeGet get;

        internal FolderFactory(ClassIds classId, Objects.NativeGet get)
        {
            this.classId = classId;
            this.get = get;
        }

        public T Delete(AuthenticationHandle authenticationHandle, string id)
        {
            return Objects.Delete<T>(authenticationHandle, classId, id, get);
        }
    }
}
