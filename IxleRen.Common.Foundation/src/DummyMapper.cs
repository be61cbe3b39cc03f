/*
 * Maps the Dummy object type onto three typed tables: the shared item table, a type-specific
 * attribute table and a relation attribute table. The static constructor builds five descriptors
 * once. It takes ordinals from typed DataTables created only for that lookup and marks the
 * relation-table descriptor as a relation property before freezing the list. The overriding
 * properties give the base mapper the names and keys of the attribute and relation tables. They
 * also switch off creation of a get stored procedure and versioning for this type. The static
 * descriptor collection is the only state shared between instances.
 */
using System;
using System.Data;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Default Implementation of a mapper.
	/// Overwrites default implementation of some methods
	/// </summary>
	public class DummyMapper : AbstractORMapper
	{
		/// <summary>
		/// Filled once in the static constructor and shared by all instances, so any change through
		/// PropertyCollection is seen by every DummyMapper.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		
		/// <summary>
		/// Runs once, before the type is first used. It builds the array first, then adjusts one
		/// entry, then wraps the array in the collection, and that order lets the relation flag be
		/// set before CreatePropertyDescriptorCollection sees the descriptors.
		/// </summary>
		static DummyMapper()
		{
			// These three tables are created only to read column ordinals. Each descriptor's
			// ordinal follows the column order of the generated DataSetDummy.
			DataSetDummy.MrItemDataTable mrItemDataTable = new IxleRen.Repository.TypedDataSet.DataSetDummy.MrItemDataTable();
			DataSetDummy.MrDummyAttrDataTable mrAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetDummy.MrDummyAttrDataTable();
			DataSetDummy.MrDummyRelAttrDataTable mrRelAttrDataTable = new IxleRen.Repository.TypedDataSet.DataSetDummy.MrDummyRelAttrDataTable();
            // A full DataSetDummy instance, needed here because table positions are only known on
            // a DataSet's table collection.
            DataSetDummy dataSetDummyManager = new DataSetDummy();
            
            // DataTableCollection.IndexOf returns the zero-based position of the named table, or
            // -1 when no table has that name.
            int IndexColAttributes1 = dataSetDummyManager.Tables.IndexOf("MrItem");
			int IndexColAttributes2 = dataSetDummyManager.Tables.IndexOf("MrDummyAttr");
			int IndexColAttributes4 = dataSetDummyManager.Tables.IndexOf("MrDummyRelAttr");
			
			
			// Kept in a local array rather than passed inline, because one entry is changed by
			// index before the collection is built.
			IxleRenPropertyDescriptor[] descriptors =
				                                   new IxleRenPropertyDescriptor[] {
				                                   	new IxleRenPropertyDescriptor(
				                                       "description",
				                                       "Description",
				                                       typeof(string), 
				                                       string.Empty,
				                                       false,
				                                       false,
				                                       false,
				                                       true,
				                                       SR.Description,
				                                       SR.Common,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_DESCRIPTIONColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                       "objectname",
				                                       "ObjectName",
				                                       typeof(string), 
				                                       string.Empty,
				                                       true,
				                                       true,
				                                       true,
				                                       false,
				                                       SR.Descrobjname,
				                                       SR.Identification,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_LABELColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                   		"text",
				                                   		"Text",
				                                        typeof (string),
				                                        string.Empty,
				                                        false,
				                                         true,
				                                       true, 
				                                        true, 
				                                        "description for DataLink",
				                                        SR.Common,
				                                        RepositoryTable.SpecificAttributes,
				                                        mrAttrDataTable.DUM_TEXTColumn.Ordinal
				                                       ),
				                                 	new IxleRenPropertyDescriptor(
				                                   		"relationtext",
				                                   		"RelationText",
				                                        typeof (string),
				                                        "default",
				                                        false,
				                                         true,
				                                        true,
				                                        true,
				                                        "description for DataLink",
				                                        SR.Common,
				                                        RepositoryTable.RelationAttributes,
				                                        mrRelAttrDataTable.DRA_REL_TEXTColumn.Ordinal),
				                                   	new IxleRenPropertyDescriptor(
				                                       "objectid",
				                                       "ObjectId",
				                                       typeof(string), 
				                                       string.Empty,
				                                       true,
				                                       false,
				                                       false,
				                                       false,
				                                       SR.Descrid,
				                                       SR.Identification,
				                                       RepositoryTable.MrItem,
				                                       mrItemDataTable.ITM_OIDColumn.Ordinal)
				                                   };
			
            // Index 3 is the relationtext descriptor, the only one mapped to
            // RepositoryTable.RelationAttributes. Inserting or reordering entries above it would
            // put this flag on the wrong property.
            descriptors[3].IsRelationProperty = true;
			
			// Called only after the relation flag is set, so the stored collection already holds
			// the flagged descriptor.
			fPropertyCollection = 
				CreatePropertyDescriptorCollection(descriptors, typeof(DummyMapper));
		}






        /// <summary>
        /// Property Collection
        /// </summary>
        public override PropertyDescriptorCollection PropertyCollection
        {
            // Returns the shared static collection, not a copy.
            get { return fPropertyCollection; }
        }


        /// <summary>
        /// type of objects that are loaded via this mapper.
        /// </summary>
        public override IxleRenObjectType ObjectType
        {
            // The Dummy object type is the one this mapper answers for.
            get { return IxleRenObjectType.Dummy; }
        }

        /// <summary>
        /// Get the name of the specific attribute table
        /// </summary>
        public override string SpecificAttributeDataTableName
        {
            // Typed DataSet name of the attribute table, the same name looked up with IndexOf in
            // the static constructor.
            get { return "MrDummyAttr"; }
        }

        /// <summary>
        /// Get the name of the specific attribute table in the database
        /// </summary>
        public override string SpecificAttributeTableDatabaseName
        {
            // Database name of the same attribute table; a rename has to change both names.
            get { return "MR_DUMMY_ATTR"; }
        }


        /// <summary>
        /// Get the primary key column for the specific attribute table.
        /// </summary>
        public override string SpecificAttributeDataTablePK
        {
            // Primary key of the attribute table, with the DUM_ prefix also used by DUM_TEXT.
            get { return "DUM_DBID"; }
        }

        /// <returns>a new typed DataSet</returns>
        public override DataSet CreateTypedDataSet()
        {
            // Returns a new empty DataSetDummy on each call, so loads never share a DataSet.
            return new IxleRen.Repository.TypedDataSet.DataSetDummy();
        }

        /// <summary>
        /// Get the name of the specific relation attribute table
        /// </summary>
        public override string RelationAttributeDataTableName
        {
            // Typed DataSet name of the relation attribute table that holds the DRA_REL_TEXT
            // column behind RelationText.
            get { return "MrDummyRelAttr"; }
        }

        
        /// <summary>
        /// Get the primary key column for the specific relation attribute table.
        /// </summary>
        public override string RelationAttributeDataTablePK
        {
            // Primary key of the relation attribute table, with the same DRA_ prefix as
            // DRA_REL_TEXT.
            get { return "DRA_DBID"; }
        }


        /// <summary>
        /// Get the name of the specific relation attribute table in the database
        /// </summary>
        public override string RelationAttributeTableDatabaseName
        {
            // Database name of the relation attribute table; it has to be kept in step with the
            // DataSet name above.
            get { return "MR_DUMMY_REL_ATTR"; }
        }        
        

        /// <summary>
        /// Determines if a "get"-Stored Procedure should be created for this type.
        /// </summary>
        public override bool CreateGetStoredProcedure
        {
            // Always false, so no get stored procedure is requested for this type.
            get { return false; }
        }


        /// <summary>
        /// Determines, if the specified mapper is designed for versioned objects.
        /// </summary>
        public override bool IsVersionedType
        {
            // Always false, so Dummy items are handled as unversioned.
            get { return false; }
        }
		
		
	}
}
