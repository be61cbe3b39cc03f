/*
 * A typed DataTable of repository items keyed by their OId. The table builds every row as an
 * MrFolderContentRow through its NewRowFromBuilder override. The row's properties then read the
 * columns by name, so the column names here and in the row must match.
 */
using System;
using System.Data;

namespace IxleRen.Repository.Types.DataSetFolderContent
{
    /// <summary>
    /// Rows of repository items (a folder's content, or the forms or printers found for an item).
    /// </summary>
    public class MrFolderContentDataTable : DataTable
    {
        public MrFolderContentDataTable()
            : base("MrFolderContent")
        {
            Columns.Add("ItemLabel", typeof(string));
            Columns.Add("ItemTypeDbId", typeof(int));
            Columns.Add("ItemOId", typeof(string));
            Columns.Add("ItemDbId", typeof(long));
            // ItemOId is the primary key. A row with an OId already in the table throws a
            // ConstraintException, and a null ItemOId is rejected.
            PrimaryKey = new[] { Columns["ItemOId"] };
        }

        public MrFolderContentRow AddMrFolderContentRow(string itemLabel, int itemTypeDbId, string itemOId, long itemDbId)
        {
            // Rows.Add takes the values in column order: label, type id, OId, then db id. The cast
            // holds because NewRowFromBuilder creates every row as MrFolderContentRow.
            return (MrFolderContentRow)Rows.Add(itemLabel, itemTypeDbId, itemOId, itemDbId);
        }

        protected override Type GetRowType()
        {
            return typeof(MrFolderContentRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new MrFolderContentRow(builder);
        }
    }

    public class MrFolderContentRow : DataRow
    {
        internal MrFolderContentRow(DataRowBuilder builder)
            : base(builder)
        {
        }

        public string ItemLabel
        {
            get { return (string)this["ItemLabel"]; }
        }

        public int ItemTypeDbId
        {
            get { return (int)this["ItemTypeDbId"]; }
        }

        public string ItemOId
        {
            get { return (string)this["ItemOId"]; }
        }
    }
}
