using System;
using IxleRen.Common.Types;

namespace IxleRen.Repository.Types
{
    /// <summary>
    /// The info of a repository item (its name, oid and type) as IRepository returns it.
    /// </summary>
    public class RepositoryItemInfo : ItemInfo
    {
        public RepositoryItemInfo(string objectName, string objectId, IxleRenObjectType objectType, DateTime lastModifiedAt, string lastModifiedBy, long databaseID)
            : base(objectName, objectId, objectType, lastModifiedAt, lastModifiedBy, databaseID)
        {
        }

        public string ObjectName
        {
            get { return Name; }
        }
    }
}
