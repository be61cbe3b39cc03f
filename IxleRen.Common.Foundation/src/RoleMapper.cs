/*
 * Describes how the role object type maps to repository storage and XML. A static constructor
 * builds one shared descriptor collection of four properties. The name and description are bound
 * to the item table. Xml and priority are bound to the role attribute table, with ordinals taken
 * from typed data table instances. The overrides supply the element name, the class and assembly
 * names, the attribute table names and key, the typed DataSet, and the loading procedures and
 * table list. GetAssembliesToReference adds the role type's assembly to the list it inherits.
 */
using System;
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;
using DataSetRole = IxleRen.Repository.TypedDataSet.DataSetRole;

namespace IxleRen.Common.Foundation
{
	//*****************************************************************************************
	// Role Mapper (Mapper for the Role Type)
	//*****************************************************************************************

	public class RoleMapper : AbstractORMapper
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static RoleMapper()
		{
			//Those declarations are used as table ordinal indicators for the strongly typed datatable
			DataSetRole.MrItemDataTable itemDataTable = new DataSetRole.MrItemDataTable();
            // Needed for the ordinals of the ROL_XML and ROL_PRIORITY columns used by the last two
            // descriptors.
            DataSetRole.MrRoleAttrDataTable roleDataTable = new DataSetRole.MrRoleAttrDataTable();
		
			// The first two descriptors are bound to the item table. Xml, a string whose flags are
			// all false, and priority, an int with default 0 whose display name comes from
			// SR.Priority, are bound to the role attribute table.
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
						true,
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
						true,
						true,
						true,
						SR.Description,
						SR.Common,
						RepositoryTable.MrItem,
						itemDataTable.ITM_DESCRIPTIONColumn.Ordinal
					),
                    new IxleRenPropertyDescriptor
                    (
                        "xml",
                        "Xml",
                        typeof(string),
                        string.Empty,
                        false,
                        false,
                        false,
                        false,
                        SR.Xml,
                        SR.Common,
                        RepositoryTable.MrRoleAttr,
                        roleDataTable.ROL_XMLColumn.Ordinal
                    ),
                    new IxleRenPropertyDescriptor
                    (
                        "priority",
                        SR.Priority,
                        typeof(int),
                        0,
                        false,
                        true,
                        true,
                        true,
                        SR.RolePriorityDesc,
                        SR.Common,
                        RepositoryTable.MrRoleAttr,
                        roleDataTable.ROL_PRIORITYColumn.Ordinal
                    )
				
				}, typeof (RoleMapper)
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
				// Returns the one static collection shared by all RoleMapper instances.
				return fPropertyCollection; 
			}
		}
		//
		// (overrides AbstractORMapper.ObjectType)
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				// Identifies this mapper's type among the repository object types.
				return IxleRenObjectType.Role; 
			}
		}
		//
		// (overrides AbstractORMapper.AssemblyName)
		public override string AssemblyName
		{
			get
			{
				// Also used by GetAssembliesToReference below, so changing it changes the
				// assemblies referenced.
				return "IxleRen.UserRepository.Types";
			}
		}
		//
		// (overrides AbstractMapper.GetAssembliesToReference)
		protected override string[] GetAssembliesToReference ()
		{
			// Combines the base class's assembly list with AssemblyName. For example, a base list
			// of { "A" } gives { "A", "IxleRen.UserRepository.Types" }.
			return IxleRen.Common.Utils.ArrayUtils.Concat ( base.GetAssembliesToReference(), new string[] { AssemblyName } );
		}
		//
		// (overrides AbstractORMapper.FullClassName)
		public override string FullClassName
		{
			get
			{ 
                // The runtime class that roles map to, in the assembly that AssemblyName names.
                return "IxleRen.UserRepository.Types.Role"; 
			}
		}
		//
		// (overrides AbstractORMapper.SimpleName)
		public override string SimpleName
		{
			get
			{ 
				// The XML element name for role objects.
				return "role"; 
			}
		}
		//
		// (overrides AbstractMapper.DisplayName)
		public override string DisplayName
		{
			get
			{ 
				return "Role"; 
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeDataTableName)
		public override string SpecificAttributeDataTableName
		{
			get
			{ 
                // The DataSet table that holds the role-specific columns named in the descriptors.
                return "MrRoleAttr";
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeTableDatabaseName)
		public override string SpecificAttributeTableDatabaseName
		{
			get
			{
                // The database table behind the MrRoleAttr DataSet table.
                return "MR_ROLE_ATTR";
			}
		}
		//
		// (overrides AbstractORMapper.SpecificAttributeDataTablePK)
		public override string SpecificAttributeDataTablePK
		{
			get
			{ 
                // The primary key column of the role attribute table.
                return "ROL_DBID";
			}
		}
		//
		// (overrides AbstractMapper.CreateTypedDataSet)
		public override DataSet CreateTypedDataSet()
		{
			// Each call returns a new, empty typed role DataSet.
			return new DataSetRole();
		}
		
		//
		// (overrides AbstractORMapper.ReferenceDataTableName)
		public override string ReferenceDataTableName
		{
			get
			{
				// Roles have no reference data table.
				return null;
			}
		}
		//
		// (overrides AbstractORMapper.StoredProcedureForSingleItemLoading)
		public override string StoredProcedureForSingleItemLoading
		{
			get
			{
				// The stored procedure for loading a single role.
				return "GET_ROLE";
			}
		}
		//
		// (overrides AbstractORMapper.StoredProcedureForCompleteHierarchyLoading)
		public override string StoredProcedureForCompleteHierarchyLoading
		{
			get
			{
				// The stored procedure for loading a role with its complete hierarchy.
				return "GET_ROLE_EX";
			}
		}
		//
		// (overrides AbstractORMapper.TableNamesForCompleteHierarchyLoading)
		public override string[] TableNamesForCompleteHierarchyLoading
		{
			get
			{
                // A new array on each get. Besides the role's own tables, it lists CustomAttrLink
                // and both profile attribute tables.
                return new string[] 
                {
                    "MrHierarchy",
                    "CustomAttrLink",
                    "MrItem",
                    "MrRoleAttr",
                    "MrProfileAttr",
                    "MrProfileAttributeAttr"
                };
			}
		}
		//
		// (overrides AbstractMapper.IsVersionedType)
		public override bool IsVersionedType
		{
			get
			{
				// Roles are not a versioned type.
				return false;
			}
		}
	}
}
