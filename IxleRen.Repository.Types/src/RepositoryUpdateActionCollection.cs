namespace IxleRen.Repository.Types
{
    using System.Collections.Generic;
    using IxleRen.Common.Types;

    /// <summary>
    /// The changes to apply to one repository item, addressed by its OId, database id and type.
    /// </summary>
    public class RepositoryUpdateActionCollection
    {
        private readonly List<RepositoryAttributeChangeAction> fActions = new List<RepositoryAttributeChangeAction>();

        public RepositoryUpdateActionCollection(string objectId, long databaseId, IxleRenObjectType objectType)
        {
            ObjectId = objectId;
            DatabaseId = databaseId;
            ObjectType = objectType;
        }

        public string ObjectId { get; private set; }

        public long DatabaseId { get; private set; }

        public IxleRenObjectType ObjectType { get; private set; }

        public List<RepositoryAttributeChangeAction> Actions
        {
            get { return fActions; }
        }
    }

    /// <summary>
    /// Sets the attribute of the given alias to a new value.
    /// </summary>
    public class RepositoryAttributeChangeAction
    {
        public RepositoryAttributeChangeAction(string alias, object value)
        {
            Alias = alias;
            Value = value;
        }

        public string Alias { get; private set; }

        public object Value { get; private set; }
    }
}
