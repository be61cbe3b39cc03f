/*
 * Describes database alias objects to the repository layer: their item and MR_DATABASE_ALIAS_ATTR
 * tables, their key column, their stored procedure and the properties a property grid shows for
 * them. A static constructor builds the descriptor list once and binds each property to a column
 * ordinal read from new typed data tables. It then attaches custom editors to three descriptors by
 * array position and stores the collection that PropertyCollection returns to every instance.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Drawing.Design;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Common.Foundation;
using IxleRen.Repository.TypedDataSet;
#pragma warning disable 1591

namespace IxleRen.Common.Foundation
{
	internal class DatabaseAliasMapper: AbstractORMapper
	{
		/// <summary>
		/// Shared by all instances; assigned once in the static constructor and returned as is by
		/// PropertyCollection.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;

	    #region Static constructor

		static DatabaseAliasMapper()
		{
		    // These tables are created only to read column ordinals, so each descriptor points at
		    // the same column position that the typed data set uses.
		    DataSetDatabaseAlias.MrItemDataTable item = new DataSetDatabaseAlias.MrItemDataTable();
		    DataSetDatabaseAlias.MrDatabaseAliasAttrDataTable dbAlias = new DataSetDatabaseAlias.MrDatabaseAliasAttrDataTable();
			// ObjectName accepts 1 to 256 non-whitespace characters: "SalesDb" passes, while
			// "Sales Db" or an empty string fails with the size message. Top and Left get no table
			// or ordinal, so they are not bound to a column here.
			IxleRenPropertyDescriptor[] descriptors = 
			{
				new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.Item, item.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty, false, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.Item, item.ITM_LABELColumn.Ordinal)
				{
					ValidFormatRegEx = new Regex(@"^\S{1,256}$"),
					InvalidFormatMsg = SR.StringIsLongerThanConfiguredSize("ObjectName", 256)
				},
				new IxleRenPropertyDescriptor("objectid", "ObjectId", typeof(string), string.Empty, true, false, true, false, SR.Descrid, SR.Identification, RepositoryTable.Item, item.ITM_OIDColumn.Ordinal),
				new IxleRenPropertyDescriptor("dbtype", "DatabaseType", typeof(DBType), DBType.Void, false, false, false, false, SR.DatabaseType, SR.Common, RepositoryTable.DatabaseAliasAttr, dbAlias.DBA_DATABASE_TYPEColumn.Ordinal),
				new IxleRenPropertyDescriptor("connectionstring", "ConnectionString", typeof(string), string.Empty, true, false, true, false, SR.ConnectionString, SR.Common, RepositoryTable.DatabaseAliasAttr, dbAlias.DBA_CONNECTION_STRINGColumn.Ordinal),
				new IxleRenPropertyDescriptor("encryptedpassword", "EncryptedPassword", typeof(string), string.Empty, true, false, false, false, SR.EncryptedPassword, SR.Common, RepositoryTable.DatabaseAliasAttr, dbAlias.DBA_ENCRYPTED_PASSWORDColumn.Ordinal),
				new IxleRenPropertyDescriptor("sqltemplate", "SqlTemplate", typeof(string), string.Empty, false, false, true, true, SR.SqlTemplate, SR.Common, RepositoryTable.DatabaseAliasAttr, dbAlias.DBA_SQL_TEMPLATEColumn.Ordinal),
				new IxleRenPropertyDescriptor("sqlfieldtemplate", "SqlFieldTemplate", typeof(string), string.Empty, false, false, true, true, SR.SqlFieldTemplate, SR.Common, RepositoryTable.DatabaseAliasAttr, dbAlias.DBA_SQL_FIELD_TEMPLATEColumn.Ordinal),
				new IxleRenPropertyDescriptor("top", "Top", typeof(float), 10F, false, false, false, false, SR.Descry, SR.Position),
				new IxleRenPropertyDescriptor("left", "Left", typeof(float), 10F, false, false, false, false, SR.Descrx, SR.Position),
			};
			// These indexes depend on the array order above: 4 is connectionstring, 6 is
			// sqltemplate and 7 is sqlfieldtemplate. Inserting or reordering a descriptor moves
			// these editors onto the wrong property.
			descriptors[4].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.ConnectionStringGridEditor);
			descriptors[6].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);
			descriptors[7].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

			// Runs last so that the collection captures the descriptors after their editors have
			// been set.
			fPropertyCollection = CreatePropertyDescriptorCollection(descriptors, typeof(DatabaseAliasMapper));
		}

		#endregion

		#region Public properties

		public override IxleRenObjectType ObjectType { get { return IxleRenObjectType.DatabaseAlias; } }
		public override string SimpleName { get { return "databasealias"; } }
		public override PropertyDescriptorCollection PropertyCollection { get { return fPropertyCollection; } }
		public override string SpecificAttributeDataTableName { get { return "MrDatabaseAliasAttr"; } }
        public override string SpecificAttributeTableDatabaseName { get { return "MR_DATABASE_ALIAS_ATTR"; } }
		public override string SpecificAttributeDataTablePK { get { return "DBA_DBID"; } }

		#endregion

		#region Public methods

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetDatabaseAlias();
		}

		public override bool CanHavePersistedChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns null, so database aliases report no reference data table.
		/// </summary>
		public override string ReferenceDataTableName { get { return null; } }
		public override string StoredProcedureForSingleItemLoading { get { return "GET_DATABASE_ALIAS"; } }

        /// <summary>
        /// Database aliases are marked as not versioned.
        /// </summary>
        public override bool IsVersionedType { get { return false; } }
	    #endregion
	}
}
#pragma warning restore 1591
