/*
 * Maps process items to the MrProcess tables by extending AbstractProcessSystemMapper, overriding
 * only the attribute table names, key column, typed data set, stored procedure and loading flags.
 * Item creation lets the base class build the item, then fills the new item's reference pool from
 * the rows passed in.
 */
using System.ComponentModel.Design;
using System.Data;
using System.Data.Odbc;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.Foundation;
using IxleRen.Repository.TypedDataSet;
#pragma warning disable 1591

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// ORMapper class for the table MrProcess.
    /// </summary>
    public abstract class AbstractProcessMapper : AbstractProcessSystemMapper
    {
        public override string SpecificAttributeDataTableName { get { return "MrProcessAttr"; } }
        public override string SpecificAttributeTableDatabaseName { get { return "MR_PROCESS_ATTR"; } }
        /// <summary>
        /// Set to true, so loading a data set for this type asks for all references to be marked as
        /// deleted.
        /// </summary>
        public override bool MarkAllReferencesAsDeletedIfLoadingDataSet { get { return true; } }

        public override RepositoryItem CreateItem(DataRow itemRow, DataRow attributeRow, DataRow relationAttributeRow, DataRow[] referenceRows, long? parentRelationId, bool inheritAttributes, string parentRelationOId, string externalChild)
        {
            RepositoryItem item = base.CreateItem(itemRow, attributeRow, relationAttributeRow, referenceRows, parentRelationId, inheritAttributes, parentRelationOId, externalChild);

            // Runs only after the base call has returned the item, because the pool is filled on
            // that object; referenceRows are passed through unchanged.
            this.PopulateReferencePool(item, referenceRows);

            return item;
        }

        #region Public methods
        public override string SpecificAttributeDataTablePK { get { return "PRC_DBID"; } }

        public override DataSet CreateTypedDataSet()
        {
            return new DataSetProcess();
        }

        /// <summary>
        /// Process items report that they have no persisted children.
        /// </summary>
        public override bool CanHavePersistedChildren { get { return false; } }
        public override string StoredProcedureForSingleItemLoading { get { return "GET_PROCESS"; } }
        #endregion
    }
}

#pragma warning restore 1591
