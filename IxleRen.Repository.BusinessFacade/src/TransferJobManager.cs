namespace IxleRen.Repository.BusinessFacade
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using IxleRen.Common.Types;
    using IxleRen.Repository.Types;
    using IxleRen.Security.Types;

    /// <summary>
    /// Imports the items of a transfer folder into a system, step by step, and records the
    /// transfer and its state. An item's data file is &lt;oid&gt;.xml in the transfer folder:
    /// <code>
    /// &lt;item oid="..." type="Script" name="..." description="..."&gt;
    ///   &lt;attribute alias="..."&gt;value&lt;/attribute&gt;
    ///   &lt;reference oid="..." system="..." type="Script" /&gt;
    ///   &lt;customattribute name="..."&gt;value&lt;/customattribute&gt;
    /// &lt;/item&gt;
    /// </code>
    /// The data file of a system itself (its OId is the system's) holds the system's references
    /// and custom attributes.
    /// </summary>
    public class TransferJobManager
    {
        private readonly CalvetroUserInfo fUser;

        public TransferJobManager(CalvetroUserInfo user)
        {
            fUser = user;
        }

        /// <summary>
        /// Records a new import from the transfer folder into the system, and gives its id.
        /// </summary>
        public void StartImport(string transferFolder, string systemOId, out long transferId)
        {
            using (var db = new RepositoryDatabase())
            {
                transferId = db.Insert(
                    "INSERT INTO MR_TRANSFER (TRF_SYSTEM_DBID, TRF_DIRECTORY, TRF_USER, TRF_STATE) VALUES (@system, @directory, @user, @state)",
                    "@system", db.GetSystemDbId(systemOId),
                    "@directory", transferFolder,
                    "@user", fUser.UserId,
                    "@state", (int)RepositoryTransferState.Started);
            }
        }

        /// <summary>
        /// Creates the item in the system from its data file, or, when the system has it already,
        /// gives it the file's name, description and attributes as a new revision (unless
        /// skipExistingItems, when the item is left as it is and not processed further).
        /// </summary>
        internal TransferItemResult ImportItem(string transferFolder, string systemOId, long transferId, string itemOId, bool skipExistingItems)
        {
            var result = new TransferItemResult();
            try
            {
                var data = ReadItemFile(transferFolder, itemOId);
                var type = (IxleRenObjectType)Enum.Parse(typeof(IxleRenObjectType), (string)data.Attribute("type"), true);
                using (var db = new RepositoryDatabase())
                {
                    var systemDbId = db.GetSystemDbId(systemOId);
                    var itemDbId = FindItem(db, systemDbId, systemOId, itemOId);
                    if (itemDbId == null)
                    {
                        itemDbId = db.Insert(
                            "INSERT INTO MR_ITEM (ITM_OID, ITM_LABEL, ITM_DESCRIPTION, ITM_ITEM_TYPE_DBID, ITM_VERSION_NR, ITM_IS_DELETED, ITM_REVISION, ITM_SYSTEM_DBID) "
                            + "VALUES (@oid, @label, @description, @type, 0, 'n', 1, @system)",
                            "@oid", itemOId,
                            "@label", (string)data.Attribute("name"),
                            "@description", (string)data.Attribute("description"),
                            "@type", (short)type,
                            "@system", systemDbId);
                    }
                    else if (skipExistingItems)
                    {
                        return result;
                    }
                    else
                    {
                        db.Execute(
                            "UPDATE MR_ITEM SET ITM_LABEL = @label, ITM_DESCRIPTION = @description, ITM_ITEM_TYPE_DBID = @type, ITM_REVISION = ITM_REVISION + 1 WHERE ITM_DBID = @item",
                            "@label", (string)data.Attribute("name"),
                            "@description", (string)data.Attribute("description"),
                            "@type", (short)type,
                            "@item", itemDbId);
                        db.Execute("DELETE FROM MR_ITEM_ATTR WHERE IAT_ITEM_DBID = @item", "@item", itemDbId);
                    }
                    foreach (var attribute in data.Elements("attribute"))
                    {
                        SystemManager.SetAttribute(db, itemDbId.Value, (string)attribute.Attribute("alias"), attribute.Value);
                    }
                }
                result.ProcessItem = true;
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ErrorMessage(itemOId, ex);
            }
            return result;
        }

        /// <summary>
        /// Gives the item of the system the references of its data file, in place of those it had.
        /// </summary>
        public TransferItemResult ImportItemDependencies(string transferFolder, string systemOId, long transferId, string itemOId)
        {
            var result = new TransferItemResult();
            try
            {
                var data = ReadItemFile(transferFolder, itemOId);
                using (var db = new RepositoryDatabase())
                {
                    var itemDbId = GetItem(db, systemOId, itemOId);
                    db.Execute("DELETE FROM MR_REFERENCE WHERE ITR_USER_ITEM_DBID = @item", "@item", itemDbId);
                    foreach (var reference in data.Elements("reference"))
                    {
                        db.Execute(
                            "INSERT INTO MR_REFERENCE (ITR_USER_ITEM_DBID, ITR_USED_ITEM_OID, ITR_SYSTEM_OID_OF_USED_ITEM, ITR_REFERENCE_TYPE_DBID) VALUES (@item, @oid, @system, @type)",
                            "@item", itemDbId,
                            "@oid", (string)reference.Attribute("oid"),
                            "@system", (string)reference.Attribute("system") ?? systemOId,
                            "@type", (short)(RepositoryReferenceType)Enum.Parse(typeof(RepositoryReferenceType), (string)reference.Attribute("type"), true));
                    }
                }
                result.ProcessItem = true;
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ErrorMessage(itemOId, ex);
            }
            return result;
        }

        /// <summary>
        /// Gives the item of the system the custom attributes of its data file; those it had and
        /// the file lacks are removed unless keepOtherAttributes.
        /// </summary>
        public TransferProgress ImportCustomAttributes(string transferFolder, string systemOId, long transferId, string itemOId, bool keepOtherAttributes)
        {
            var progress = new TransferProgress();
            try
            {
                var data = ReadItemFile(transferFolder, itemOId);
                using (var db = new RepositoryDatabase())
                {
                    var itemDbId = GetItem(db, systemOId, itemOId);
                    if (!keepOtherAttributes)
                    {
                        db.Execute("DELETE FROM MR_CUSTOM_ATTR WHERE CUA_ITEM_DBID = @item", "@item", itemDbId);
                    }
                    foreach (var attribute in data.Elements("customattribute"))
                    {
                        db.Execute("DELETE FROM MR_CUSTOM_ATTR WHERE CUA_ITEM_DBID = @item AND CUA_NAME = @name", "@item", itemDbId, "@name", (string)attribute.Attribute("name"));
                        db.Execute(
                            "INSERT INTO MR_CUSTOM_ATTR (CUA_ITEM_DBID, CUA_NAME, CUA_VALUE) VALUES (@item, @name, @value)",
                            "@item", itemDbId,
                            "@name", (string)attribute.Attribute("name"),
                            "@value", attribute.Value);
                    }
                }
            }
            catch (Exception ex)
            {
                progress.ErrorMessage = ErrorMessage(itemOId, ex);
            }
            return progress;
        }

        /// <summary>
        /// Ends the transfer in the given state.
        /// </summary>
        public void FinishTransfer(long transferId, string systemOId, RepositoryTransferState state)
        {
            using (var db = new RepositoryDatabase())
            {
                db.Execute("UPDATE MR_TRANSFER SET TRF_STATE = @state WHERE TRF_DBID = @transfer", "@state", (int)state, "@transfer", transferId);
            }
        }

        private static XElement ReadItemFile(string transferFolder, string itemOId)
        {
            return XDocument.Load(Path.Combine(RepConfigService.CreateTransferDirectoryPath(transferFolder), itemOId + ".xml")).Root;
        }

        /// <summary>
        /// The database id of the item of the system, or the system's own when the OIds are the
        /// same; null when the system has no such item.
        /// </summary>
        private static long? FindItem(RepositoryDatabase db, long systemDbId, string systemOId, string itemOId)
        {
            if (string.Equals(itemOId, systemOId, StringComparison.OrdinalIgnoreCase))
            {
                return systemDbId;
            }
            var rows = db.Query(
                "SELECT ITM_DBID FROM MR_ITEM WHERE ITM_OID = @oid AND ITM_SYSTEM_DBID = @system AND ITM_IS_DELETED = 'n'",
                "@oid", itemOId,
                "@system", systemDbId);
            return rows.Length == 0 ? (long?)null : Convert.ToInt64(rows[0]["ITM_DBID"]);
        }

        private static long GetItem(RepositoryDatabase db, string systemOId, string itemOId)
        {
            var itemDbId = FindItem(db, db.GetSystemDbId(systemOId), systemOId, itemOId);
            if (itemDbId == null)
            {
                throw new InvalidOperationException(string.Format("System '{0}' has no item '{1}'.", systemOId, itemOId));
            }
            return itemDbId.Value;
        }

        private static string ErrorMessage(string itemOId, Exception ex)
        {
            return string.Format("Item '{0}': {1}", itemOId, ex.Message);
        }
    }
}
