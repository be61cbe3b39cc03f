/*
 * Maps the lookup table item type onto the repository and builds, once per type, the property
 * descriptors that expose its fields. The static constructor reads column ordinals from freshly
 * created typed data tables, so each descriptor points at its item or attribute column. The result
 * goes into a static field that PropertyCollection returns for every instance. The remaining
 * members name the attribute table, its key column, the typed data set and the single-item stored
 * procedure, and they declare that the type has no persisted children and no reference data table.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;


namespace IxleRen.Common.Foundation
{
  public class LookupTableMapper:AbstractORMapper
	{
		#region Member

		  /// <summary>
		  /// Shared by all instances and filled by the static constructor before the type is first
		  /// used.
		  /// </summary>
		  private static PropertyDescriptorCollection fPropertyCollection = null;

		#endregion



		static LookupTableMapper()
		{
			// create collection of IxleRenPropertyDescr
			//            (needed for infrastructure -> access to property grid)
			DataSetLookupTable.MrItemDataTable miDataTable = new DataSetLookupTable.MrItemDataTable();
			DataSetLookupTable.MrLookupTableAttrDataTable spDataTable = new DataSetLookupTable.MrLookupTableAttrDataTable();

			// The last slot is a null placeholder that is filled below; every slot must be set
			// before the array reaches CreatePropertyDescriptorCollection.
			IxleRenPropertyDescriptor[] properties = new IxleRenPropertyDescriptor[]
			{
				new IxleRenPropertyDescriptor("description",    "Description", typeof(string), string.Empty, false,false, true, true,  SR.Description,SR.Common,         RepositoryTable.Item,        miDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("objectname",     "ObjectName",  typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.Item,        miDataTable.ITM_LABELColumn.Ordinal),
        new IxleRenPropertyDescriptor("objectid",       "ObjectId",    typeof(string), string.Empty, true, false, false, false,   SR.Descrid,       SR.Identification, RepositoryTable.Item,        miDataTable.ITM_OIDColumn.Ordinal),
				new IxleRenPropertyDescriptor("lookuptablecontent",    "LookupTableContent",  typeof(string), string.Empty, true, false, false, false,   SR.Descrid,       SR.Identification, RepositoryTable.Attributes,        spDataTable.LT_LOOKUP_TABLE_CONTENTColumn.Ordinal),
        new IxleRenPropertyDescriptor("vernr",          "Version",     typeof(int),    0,         true, false, true, false,   SR.VersionNumber,SR.Identification, RepositoryTable.Item,        miDataTable.ITM_VERSION_NRColumn.Ordinal),
        null
			};


      // Index 4 is the vernr entry, so only the version number gets the
      // VersionNumberTypeConverter.
      properties[4].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter);

      // Replaces the null placeholder at index 5 with the version label descriptor.
      properties[5] = new IxleRenPropertyDescriptor("verlabel", "VersionLabel", typeof(string), string.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.Item, miDataTable.ITM_VERSION_LABELColumn.Ordinal);

			fPropertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(properties, typeof(LookupTableMapper));
		}


		#region AbstractMapper overrides

    public override IxleRenObjectType ObjectType
		{
			get
			{
        return IxleRenObjectType.LookupTable;
			}
		}


		public override string SimpleName
		{
			get
      {
        return "lookuptable";
			}
		}

    public override PropertyDescriptorCollection PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }


    public override String SpecificAttributeDataTableName
    {
      get
      {
        return "MrLookupTableAttr";
      }
    }


    public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_LOOKUP_TABLE_ATTR";
			}
		}


    public override string SpecificAttributeDataTablePK
    {
      get
      {
        return "LT_DBID";
      }
    }


		public override System.Data.DataSet CreateTypedDataSet()
		{
			return new DataSetLookupTable();
		}

    public override bool CanHavePersistedChildren
    {
      get
      {
        return false;
      }
    }


    public override string StoredProcedureForSingleItemLoading 
    {
      get
      {
        return "GET_LOOKUP_TABLE";
      }
    }


    public override string ReferenceDataTableName
    {
      get 
      {
        // Returns null in place of a reference data table name for this item type.
        return null;
      }
    }

		#endregion
	}
}
