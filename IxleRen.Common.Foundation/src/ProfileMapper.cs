/*
 * Describes how the profile object type maps to repository storage and XML. A static constructor
 * builds a single descriptor collection that every instance shares. That collection holds two
 * string properties, bound by column ordinal to the item table. The overrides supply the element
 * name, the runtime class name, the attribute table names and the primary key, the typed DataSet,
 * and the stored procedures and table list used for loading. The type is not versioned and has no
 * reference data table.
 */
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;

namespace IxleRen.Common.Foundation
{
	//*****************************************************************************************
	// Profile Mapper (Mapper for the ProfileAttributeCollection)
	//*****************************************************************************************

	public class ProfileMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static ProfileMapper()
		{
			//Those declarations are used as table ordinal indicators for the strongly typed datatable
			DataSetProfile.MrItemDataTable itemDataTable = new DataSetProfile.MrItemDataTable();
			DataSetProfile.MrProfileAttrDataTable profileDataTable = new DataSetProfile.MrProfileAttrDataTable();
		
			// Builds two descriptors: objectname and description. Both are bound to the item
			// table, and their column positions are read as ordinals from a fresh typed
			// MrItemDataTable, so they follow that typed schema if it changes.
			fPropertyCollection = CreatePropertyDescriptorCollection
			(
				new IxleRenPropertyDescriptor[]
				{
					// Attributes comprising the identification of an item

					new IxleRenPropertyDescriptor
					(
						"objectname",
						"ObjectName",
						typeof(string),
						string.Empty,
						true,
						false,
						true,
						false,
						SR.Descrobjname,
						SR.Identification,
						RepositoryTable.MrItem,
						itemDataTable.ITM_LABELColumn.Ordinal
					),

                    // Common attributes
                    new IxleRenPropertyDescriptor
					(
						"description",
						"Description",
						typeof(string),
						string.Empty,
						false,
						false,
						true,
						true,
						SR.Description,
						SR.Common,
						RepositoryTable.MrItem,
						itemDataTable.ITM_DESCRIPTIONColumn.Ordinal
					)
				}, typeof (ProfileMapper)
			);
		}


		//	Properties
		//----------------------------------------------------------------
		//
		//
		// (overrides IPropertyDescriptorProviderMapper.PropertyDescriptorCollection)
		public override PropertyDescriptorCollection PropertyCollection 
		{
			get
			{ 
				// This is the same static collection for every ProfileMapper instance, filled once
				// by the static constructor.
				return fPropertyCollection; 
			}
		}
		//
		// (overrides AbstractORMapper.ObjectType)
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				return IxleRenObjectType.Profile; 
			}
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
				// Names the runtime class that a profile maps to. This is separate from
				// SimpleName, which is the XML element name.
				return "IxleRen.UserRepository.Types.ProfileAttributeCollection"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// Used as the element name when objects of this type are written to XML.
				return "profile"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				return "Profile"; 
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeDataTableName)
		public override string SpecificAttributeDataTableName
		{
			get
			{ 
				// The DataSet table name, not the database table name;
				// SpecificAttributeTableDatabaseName gives the database name.
				return "MrProfileAttr";
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeTableDatabaseName)
		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
				return "MR_PROFILE_ATTR";
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeDataTablePK)
		public override string SpecificAttributeDataTablePK
		{
			get
			{ 
				// The primary key column of the specific attribute table.
				return "PRO_DBID";
			}
		}
		//
		// (overrides AbstractMapper.CreateTypedDataSet)
		public override DataSet CreateTypedDataSet()
		{
			// Each call returns a new, empty typed DataSet.
			return new DataSetProfile();
		}
		//
		// (overrides AbstractORMapper.StoredProcedureForSingleItemLoading)
		public override string StoredProcedureForSingleItemLoading
		{
			get
			{
				return "GET_PROFILE";
			}
		}

		//
		// (overrides AbstractORMapper.StoredProcedureForCompleteHierarchyLoading)
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get
			{
				return "GET_PROFILE_EX";
			}
		}

		//
		// (overrides AbstractORMapper.TableNamesForCompleteHierarchyLoading)
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get
			{
				// A new array is built on each get, so a caller that changes it does not affect
				// later calls. It names the hierarchy table, the item table and both profile
				// attribute tables.
				return new string[]
				{
					"MrHierarchy",
					"MrItem",
					"MrProfileAttr",
					"MrProfileAttributeAttr"
				};
			}
		}

		//
		// (overrides AbstractORMapper.ReferenceDataTableName)
		public override string ReferenceDataTableName
		{
			get
			{
				// Null means profiles have no reference data table.
				return null;
			}
		}
		//
		// (overrides AbstractMapper.IsVersionedType)
		public override bool IsVersionedType
		{
			get
			{
				return false;
			}
		}
	}
}
