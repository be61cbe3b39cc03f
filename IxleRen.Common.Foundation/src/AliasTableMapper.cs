/*
 * Maps alias tables. Six descriptors describe the table: five read MrItem columns and
 * multiplevalues reads MrAliasTableAttr. The version-number descriptor gets a dedicated type
 * converter before the collection is built. The hierarchy load also names MrAliasTableKeyAttr, so
 * a table's keys are read together with the table itself.
 */
using System;
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

//it is public to allow clients use it as a common base type for their mappers
namespace IxleRen.Common.Foundation
{
	public class AliasTableMapper : AbstractORMapper
    {
        private static readonly PropertyDescriptorCollection fPropertyCollection;

        static AliasTableMapper ()
        {
            DataSetAliasTable.MrItemDataTable        itemTable               = new DataSetAliasTable.MrItemDataTable ();
            DataSetAliasTable.MrAliasTableAttrDataTable aliasTableAttrTable  = new DataSetAliasTable.MrAliasTableAttrDataTable ();

            // multiplevalues takes its display name from SR.MultipleValues, while the others use
            // fixed strings, and it defaults to false.
            IxleRenPropertyDescriptor[] myProperties = {
				new IxleRenPropertyDescriptor( "description", "Description", typeof(string), string.Empty, false, false, true, true, SR.Description, SR.Common, RepositoryTable.MrItem, itemTable.ITM_DESCRIPTIONColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectname", "ObjectName", typeof(string), string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_LABELColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "multiplevalues", SR.MultipleValues, typeof(bool), false, false, false, true, false, SR.MultipleValuesDesc, SR.Common, RepositoryTable.MrAliasTableAttr, aliasTableAttrTable.AT_MULTIPLE_VALUESColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "objectid", "ObjectId", typeof(string), string.Empty, true, false, false, false, SR.Descrid, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_OIDColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "vernr", "Version", typeof(int), 0, true, false, true, false, SR.VersionNumber, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_NRColumn.Ordinal ),
				new IxleRenPropertyDescriptor( "verlabel", "VersionLabel", typeof(string), string.Empty, true, false, true, false, SR.VersionLabel, SR.Identification, RepositoryTable.MrItem, itemTable.ITM_VERSION_LABELColumn.Ordinal ) 
            };
            // Picks the entry by its position from the end: with six entries, Length-2 is index 4,
            // the "vernr" descriptor. Adding an entry after verlabel would move the converter onto
            // the wrong property.
            myProperties[myProperties.Length-2].SetTypeConverter( PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.VersionNumberTypeConverter );
            // Built only after the converter is set, so the shared collection already includes it.
            fPropertyCollection = CreatePropertyDescriptorCollection (myProperties, typeof (AliasTableMapper) );
        }


        public override IxleRenObjectType ObjectType
        {
            get { return IxleRenObjectType.AliasTablePersistent; }
        }
        
        public override string SimpleName
        {
            get { return "aliastable"; }
        }

		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}


		public override string SpecificAttributeDataTableName
		{
			get { return "MrAliasTableAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_ALIAS_TABLE_ATTR"; }
		}

		public override string SpecificAttributeDataTablePK
		{
			get { return "AT_DBID"; }
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetAliasTable();
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get {return "GET_ALIAS_TABLE"; }
		}

		/// <summary>
		/// Used for the full hierarchy; GET_ALIAS_TABLE above loads only the table's own item.
		/// </summary>
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get {return "GET_ALIAS_TABLE_EX"; }
		}

		/// <summary>
		/// Includes MrAliasTableKeyAttr, the attribute table of AliasTableKeyMapper, so keys are
		/// loaded along with their table.
		/// </summary>
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get { return new string[] { "MrHierarchy", "MrItem","MrAliasTableAttr", "MrAliasTableKeyAttr", "MrReference" }; }
		}
    }
}
