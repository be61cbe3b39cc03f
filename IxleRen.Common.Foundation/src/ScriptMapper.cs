/*
 * Maps script items between the object model and the repository. It names the script's runtime
 * assembly and class, its specific attribute table, that table's key column and the stored
 * procedure for loading a single item. It also builds a descriptor list that ties each property to
 * a repository table and column ordinal. Scripts cannot have persisted children and have no
 * reference table.
 */
using System;
using System.ComponentModel;
using System.Data;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
  public class ScriptMapper : AbstractORMapper
  {
		private static PropertyDescriptorCollection fPropertyCollection;

		#region [ Constructors ]

		static ScriptMapper()
		{
			// These typed tables are created only to read column ordinals, so each descriptor
			// records where its value lives in MrItem or MrScriptAttr.
			DataSetScript.MrItemDataTable item = new DataSetScript.MrItemDataTable();
			DataSetScript.MrScriptAttrDataTable scriptAttr = new DataSetScript.MrScriptAttrDataTable();

			// Properties shared by all items (description, label, object id, version number and
			// version label) point at MrItem columns, and script-specific ones (code, context,
			// definition) point at MrScriptAttr. The version number also gets a type converter
			// through SetTypeConverter.
			fPropertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[] {

					new IxleRenPropertyDescriptor(
									"scriptcode", "ScriptCode", typeof(System.String), String.Empty, false,
										false, false, true, SR.ScriptCode, SR.Common, RepositoryTable.MrScriptAttr,
												scriptAttr.SCA_SCRIPT_CODEColumn.Ordinal),

					new IxleRenPropertyDescriptor(
									"description", "Description", typeof(System.String), String.Empty, false,
											false, false, true, SR.Description, SR.Common, RepositoryTable.MrItem,
													item.ITM_DESCRIPTIONColumn.Ordinal),

					new IxleRenPropertyDescriptor(
									"context", "Context", typeof(ScriptAndConditionContext), ScriptAndConditionContext.Undefined, false,
											false, true, true, SR.ContextDesc, SR.Common, RepositoryTable.MrScriptAttr,
												scriptAttr.SCA_CONTEXTColumn.Ordinal),

					new IxleRenPropertyDescriptor(
									"objectname", "ObjectName", typeof(System.String), String.Empty, true,
										true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem,
												item.ITM_LABELColumn.Ordinal),

					new IxleRenPropertyDescriptor(
								"definition", "Definition", typeof(System.String), String.Empty, false, false, false,
										true, SR.Definition, SR.Common, RepositoryTable.MrScriptAttr,
												scriptAttr.SCA_DEFINITIONColumn.Ordinal),

					new IxleRenPropertyDescriptor(
									"objectid", "ObjectId", typeof(System.String), String.Empty, true, false, false,
											false, SR.Descrid, SR.Identification, RepositoryTable.MrItem,
												item.ITM_OIDColumn.Ordinal),

					new IxleRenPropertyDescriptor(
									"vernr", "Version", typeof(System.Int32), 0, true, false, true, false,
										SR.VersionNumber, SR.Identification, RepositoryTable.MrItem,
												item.ITM_VERSION_NRColumn.Ordinal)
											.SetTypeConverter(PropertyEditorConsts.AssemblyName, 
												PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter),

					new IxleRenPropertyDescriptor(
									"verlabel", "VersionLabel", typeof(System.String), String.Empty, true, false, true,
											false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem,
												item.ITM_VERSION_LABELColumn.Ordinal)

					}, typeof(ScriptMapper));
		}
		#endregion

    #region [ Public Properties ]

    public override IxleRenObjectType ObjectType
    {
      get { return IxleRenObjectType.Script; }
    }

    public override String AssemblyName
    {
      get { return "IxleRen.Monalisa"; }
    }

    public override String FullClassName
    {
      get { return "IxleRen.Monalisa.MonalisaScript"; }
    }

    public override String SimpleName
    {
      get { return "script"; }
    }

    public override String DisplayName
    {
      get { return "Script"; }
    }

    public override PropertyDescriptorCollection PropertyCollection
    {
      get { return fPropertyCollection; }
    }

    /// <summary>
    /// These three names refer to one table: as a data table, as a database table and by its
    /// primary key column.
    /// </summary>
    public override String SpecificAttributeDataTableName
    {
      get { return "MrScriptAttr"; }
    }

    public override String SpecificAttributeTableDatabaseName
    {
      get { return "MR_SCRIPT_ATTR"; }
    }

    public override String SpecificAttributeDataTablePK
    {
      get { return "SCA_DBID"; }
    }

    #endregion

    #region [ Overrided members ]

    /// <summary>
    /// Each call builds a new DataSetScript instance.
    /// </summary>
    public override DataSet CreateTypedDataSet()
    {
      return new DataSetScript();
    }

		/// <summary>
		/// Scripts are leaves in the persisted tree.
		/// </summary>
		public override Boolean CanHavePersistedChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Null: scripts have no reference data table.
		/// </summary>
		public override string ReferenceDataTableName
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Names the stored procedure used to load one script.
		/// </summary>
		public override string StoredProcedureForSingleItemLoading
		{
			get
			{
				return "GET_SCRIPT";
			}
		}
		#endregion

  }
}
