/*
 * Keeps each system as an MR_ITEM row of the System type joined to one MR_SYSTEM_ATTR row holding
 * its alias. Its attributes, custom attributes and references live in MR_ITEM_ATTR, MR_CUSTOM_ATTR
 * and MR_REFERENCE, keyed by the item's database id. Each public method opens its own
 * RepositoryDatabase and runs its statements one after another, with no transaction around them,
 * so a failure partway leaves the earlier statements applied. Lookups by OId only see rows whose
 * ITM_IS_DELETED is 'n', so a system marked deleted can't be read, cleaned or deleted again.
 */
namespace IxleRen.Repository.BusinessFacade
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using IxleRen.Common.Types;
    using IxleRen.Repository.Types;
    using IxleRen.Security.Types;

    /// <summary>
    /// Creates, reads, changes and removes the systems of the repository, acting as the given user.
    /// </summary>
    public class SystemManager
    {
        // The user the calls act as.
        private readonly CalvetroUserInfo fUser;

        public SystemManager(CalvetroUserInfo user)
        {
            fUser = user;
        }

        /// <summary>
        /// Every system of the repository; the OIds of those that can't be read are also given
        /// as bad systems.
        /// </summary>
        public List<RepositoryItem> GetSystemList(out string[] badSystemOIds)
        {
            // ExistingSystemOId returns lower-cased OIds ordered by ITM_OID, and each one is then
            // read over a separate connection.
            var systems = new List<RepositoryItem>();
            var badSystems = new List<string>();
            foreach (var systemOId in RepConfigService.ExistingSystemOId)
            {
                // Only InvalidOperationException marks a system bad. For example, a system row
                // with no MR_SYSTEM_ATTR row yields nothing from the join in ReadSystemFromOId,
                // which throws, so that OId goes to badSystems. Any other exception, such as a
                // failed connection, stops the whole listing.
                try
                {
                    systems.Add(ReadSystemFromOId(systemOId));
                }
                catch (InvalidOperationException)
                {
                    badSystems.Add(systemOId);
                }
            }
            badSystemOIds = badSystems.ToArray();
            return systems;
        }

        /// <summary>
        /// Removes every object of the system; with finalDelete false they are only marked deleted.
        /// </summary>
        public void CleanSystem(string systemOId, bool finalDelete)
        {
            using (var db = new RepositoryDatabase())
            {
                // The condition matches items whose ITM_SYSTEM_DBID is the system's id, not the
                // system's own row, which CreateEmptySystem inserts without ITM_SYSTEM_DBID, so
                // the system stays and only its content goes.
                DeleteItems(db, "ITM_SYSTEM_DBID = @system", db.GetSystemDbId(systemOId), finalDelete);
            }
        }

        /// <summary>
        /// Removes the system itself; with finalDelete false it is only marked deleted.
        /// </summary>
        public void DeleteSystem(string systemOId, bool finalDelete)
        {
            using (var db = new RepositoryDatabase())
            {
                var systemDbId = db.GetSystemDbId(systemOId);
                // On a soft delete the alias row is kept, and only the MR_ITEM flag changes; the
                // system's objects are not touched here.
                if (finalDelete)
                {
                    db.Execute("DELETE FROM MR_SYSTEM_ATTR WHERE SYA_ITEM_DBID = @system", "@system", systemDbId);
                }
                DeleteItems(db, "ITM_DBID = @system", systemDbId, finalDelete);
            }
        }

        private static void DeleteItems(RepositoryDatabase db, string itemCondition, long systemDbId, bool finalDelete)
        {
            if (!finalDelete)
            {
                // A soft delete only flags the MR_ITEM rows; their attribute, custom attribute and
                // reference rows stay.
                db.Execute("UPDATE MR_ITEM SET ITM_IS_DELETED = 'y' WHERE " + itemCondition, "@system", systemDbId);
                return;
            }
            // Each entry names a table and its item key column, completed by the IN clause below;
            // with CleanSystem's condition the first becomes DELETE FROM MR_REFERENCE WHERE
            // ITR_USER_ITEM_DBID IN (SELECT ITM_DBID FROM MR_ITEM WHERE ITM_SYSTEM_DBID =
            // @system).
            foreach (var table in new[] { "MR_REFERENCE WHERE ITR_USER_ITEM_DBID", "MR_ITEM_ATTR WHERE IAT_ITEM_DBID", "MR_CUSTOM_ATTR WHERE CUA_ITEM_DBID" })
            {
                // These run before the MR_ITEM delete because the subquery finds the items through
                // MR_ITEM; deleting the items first would leave the dependent rows behind. The
                // subquery has no ITM_IS_DELETED filter, so rows of items already marked deleted
                // go too.
                db.Execute("DELETE FROM " + table + " IN (SELECT ITM_DBID FROM MR_ITEM WHERE " + itemCondition + ")", "@system", systemDbId);
            }
            db.Execute("DELETE FROM MR_ITEM WHERE " + itemCondition, "@system", systemDbId);
        }

        /// <summary>
        /// Creates a system with no objects and returns its database id. Its OId must not be taken.
        /// </summary>
        public long CreateEmptySystem(string aliasName, string systemName, string systemOId)
        {
            using (var db = new RepositoryDatabase())
            {
                // Only undeleted systems count, so the OId of a system that was only marked
                // deleted can be created again as a second MR_ITEM row.
                if (db.Query(
                        "SELECT ITM_DBID FROM MR_ITEM WHERE ITM_OID = @oid AND ITM_ITEM_TYPE_DBID = @type AND ITM_IS_DELETED = 'n'",
                        "@oid", systemOId,
                        "@type", (short)IxleRenObjectType.System).Length > 0)
                {
                    throw new InvalidOperationException(string.Format("System '{0}' already exists.", systemOId));
                }
                // The row starts at version 0 and revision 1, with no ITM_SYSTEM_DBID; Insert
                // returns its identity value.
                var systemDbId = db.Insert(
                    "INSERT INTO MR_ITEM (ITM_OID, ITM_LABEL, ITM_ITEM_TYPE_DBID, ITM_VERSION_NR, ITM_IS_DELETED, ITM_REVISION) VALUES (@oid, @label, @type, 0, 'n', 1)",
                    "@oid", systemOId,
                    "@label", systemName,
                    "@type", (short)IxleRenObjectType.System);
                // ReadSystemFromOId joins on this row, so without it the system exists but can't
                // be read.
                db.Execute(
                    "INSERT INTO MR_SYSTEM_ATTR (SYA_ITEM_DBID, SYA_REVISION, SYA_ALIAS) VALUES (@system, 1, @alias)",
                    "@system", systemDbId,
                    "@alias", aliasName);
                return systemDbId;
            }
        }

        /// <summary>
        /// Applies the attribute changes to the system.
        /// </summary>
        public void UpdateSystem(RepositoryUpdateActionCollection updateActions)
        {
            using (var db = new RepositoryDatabase())
            {
                foreach (var action in updateActions.Actions)
                {
                    SetAttribute(db, updateActions.DatabaseId, action.Alias, action.Value);
                }
            }
        }

        /// <summary>
        /// Works as an upsert: deleting any row with that alias first leaves one row per alias. The
        /// value is stored as invariant-culture text, so 1.5 becomes "1.5" whatever the thread
        /// culture, and null becomes an empty string.
        /// </summary>
        internal static void SetAttribute(RepositoryDatabase db, long itemDbId, string alias, object value)
        {
            db.Execute("DELETE FROM MR_ITEM_ATTR WHERE IAT_ITEM_DBID = @item AND IAT_ALIAS = @alias", "@item", itemDbId, "@alias", alias);
            db.Execute(
                "INSERT INTO MR_ITEM_ATTR (IAT_ITEM_DBID, IAT_ALIAS, IAT_VALUE) VALUES (@item, @alias, @value)",
                "@item", itemDbId,
                "@alias", alias,
                "@value", Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Stores the system administration layout, in place of the one before.
        /// </summary>
        public void SaveLayout(string layoutXml)
        {
            using (var db = new RepositoryDatabase())
            {
                // Deleting every row first leaves at most one layout in MR_LAYOUT; if the insert
                // then fails the table stays empty.
                db.Execute("DELETE FROM MR_LAYOUT");
                db.Execute("INSERT INTO MR_LAYOUT (LAY_XML) VALUES (@xml)", "@xml", layoutXml);
            }
        }

        /// <summary>
        /// Reads the system with its attributes, custom attributes and references.
        /// </summary>
        public RepositoryItem ReadSystemFromOId(string systemOId)
        {
            using (var db = new RepositoryDatabase())
            {
                // The inner join drops systems with no MR_SYSTEM_ATTR row and the filter drops
                // those marked deleted; both lead to the exception below.
                var rows = db.Query(
                    "SELECT ITM_DBID, ITM_OID, ITM_LABEL, ITM_VERSION_NR, SYA_ALIAS FROM MR_ITEM INNER JOIN MR_SYSTEM_ATTR ON SYA_ITEM_DBID = ITM_DBID "
                    + "WHERE ITM_OID = @oid AND ITM_ITEM_TYPE_DBID = @type AND ITM_IS_DELETED = 'n'",
                    "@oid", systemOId,
                    "@type", (short)IxleRenObjectType.System);
                if (rows.Length == 0)
                {
                    throw new InvalidOperationException(string.Format("System '{0}' does not exist.", systemOId));
                }

                // Only the first row is used. RevisionNumber comes from
                // RepositoryVersionConstants, not ITM_REVISION.
                var system = new RepositoryItem(IxleRenObjectType.System)
                {
                    DatabaseId = Convert.ToInt64(rows[0]["ITM_DBID"]),
                    ObjectId = (string)rows[0]["ITM_OID"],
                    VersionNumber = Convert.ToInt32(rows[0]["ITM_VERSION_NR"]),
                    RevisionNumber = RepositoryVersionConstants.CurrentRevision,
                    IsDeleted = RepositoryDeletedState.No,
                    ObjectName = rows[0]["ITM_LABEL"] as string,
                };
                // Attributes are set in this order: the alias under the name "alias", then the
                // MR_ITEM_ATTR rows, then the MR_CUSTOM_ATTR rows, each under its stored name.
                system.SetAttribute("alias", rows[0]["SYA_ALIAS"] as string);
                foreach (var row in db.Query("SELECT IAT_ALIAS, IAT_VALUE FROM MR_ITEM_ATTR WHERE IAT_ITEM_DBID = @item", "@item", system.DatabaseId))
                {
                    system.SetAttribute((string)row["IAT_ALIAS"], row["IAT_VALUE"] as string);
                }
                foreach (var row in db.Query("SELECT CUA_NAME, CUA_VALUE FROM MR_CUSTOM_ATTR WHERE CUA_ITEM_DBID = @item", "@item", system.DatabaseId))
                {
                    system.SetAttribute((string)row["CUA_NAME"], row["CUA_VALUE"] as string);
                }
                foreach (var row in db.Query(
                    "SELECT ITR_USED_ITEM_OID, ITR_SYSTEM_OID_OF_USED_ITEM, ITR_REFERENCE_TYPE_DBID FROM MR_REFERENCE WHERE ITR_USER_ITEM_DBID = @item ORDER BY ITR_DBID",
                    "@item", system.DatabaseId))
                {
                    // The stored type id is cast straight to RepositoryReferenceType; an enum cast
                    // does no check, so a number with no member is kept as it is.
                    system.AddReference(new RepositoryReference(
                        (string)row["ITR_USED_ITEM_OID"],
                        (string)row["ITR_SYSTEM_OID_OF_USED_ITEM"],
                        (RepositoryReferenceType)Convert.ToInt16(row["ITR_REFERENCE_TYPE_DBID"])));
                }
                return system;
            }
        }
    }
}
