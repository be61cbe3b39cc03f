/*
 * Describes a stored object: its name, id and type, plus who last changed it and when. All of
 * these are fixed by the constructor and exposed read-only, and DebuggerStepThrough makes the
 * debugger step over each getter.
 */
using System;
using System.Diagnostics;

namespace IxleRen.Common.Types
{
    public class ItemInfo
    {
        private string fObjectName;
        private string fObjectId;
        private IxleRenObjectType fObjectType;
        private DateTime fLastModifiedAt;
        private string fLastModifiedBy;

        /// <summary>
        /// The database id goes through the auto-property, while the other values land in private
        /// fields.
        /// </summary>
        public ItemInfo(string objectName, string objectId, IxleRenObjectType objectType, DateTime lastModifiedAt, string lastModifiedBy,long databaseID)
        {
            fObjectName = objectName;
            fObjectId = objectId;
            fObjectType = objectType;
            fLastModifiedAt = lastModifiedAt;
            fLastModifiedBy = lastModifiedBy;
            DatabaseID = databaseID;
        }

        public string Name
        {
            [DebuggerStepThrough]
            get { return fObjectName; }
        }
        public string ObjectId
        {
            [DebuggerStepThrough]
            get { return fObjectId; }
        }
        public IxleRenObjectType ObjectType
        {
            [DebuggerStepThrough]
            get { return fObjectType; }
        }
        public DateTime LastModifiedAt
        {
            [DebuggerStepThrough]
            get { return fLastModifiedAt; }
        }
        public string LastModifiedBy
        {
            [DebuggerStepThrough]
            get { return fLastModifiedBy; }
        }
        /// <summary>
        /// Unlike the other members, DatabaseID is set by the constructor but stays writable
        /// afterwards.
        /// </summary>
        public long DatabaseID { get; set; }
    }
}
