/*
 * Describes the role mapping type. It derives from AliasTableMapper and overrides only the
 * descriptors, the object type, the element name, versioning and generation of the get stored
 * procedure. A static constructor builds one shared collection of three string properties, all
 * bound by ordinal to the item table. Every other setting comes from AliasTableMapper.
 */
using System.Data;
using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;
using DataSetProfile = IxleRen.Repository.TypedDataSet.DataSetProfile;
using DataSetAliasTable = IxleRen.Repository.TypedDataSet.DataSetAliasTable;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// Mapper for the RoleMapping type.
	/// </summary>
	public class RoleMappingMapper : AliasTableMapper		
	{
		// Member variables
		//----------------------------------------------------------------
		//
		private static PropertyDescriptorCollection fPropertyCollection;

		//	Initiate the module
		//----------------------------------------------------------------
		//
		static RoleMappingMapper()
		{
			//Those declarations are used as table ordinal indicators for the strongly typed datatable
			DataSetAliasTable.MrItemDataTable itemDataTable = new DataSetAliasTable.MrItemDataTable();
			DataSetAliasTable.MrAliasTableAttrDataTable aliasTableDataTable = new DataSetAliasTable.MrAliasTableAttrDataTable();
		
			// Description comes first here, before the identification properties objectname and
			// objectid. Objectid is bound to the ITM_OID column.
			fPropertyCollection = CreatePropertyDescriptorCollection
			(
				new IxleRenPropertyDescriptor[]
				{
					// Common attribute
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
					),

					// Attributes comprising the Identification of Item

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

					new IxleRenPropertyDescriptor
					(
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
						itemDataTable.ITM_OIDColumn.Ordinal
					)
				},
				typeof (RoleMappingMapper)
			);
		}


		/// <summary>
		/// (overrides AbstractORMapper.ObjectType)
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get
			{ 
				// Identifies this mapper's type among the repository object types.
				return IxleRenObjectType.RoleMapping; 
			}
		}
		/// <summary>
		/// (overrides AbstractORMapper.SimpleName)
		/// </summary>
		public override string SimpleName
		{
			get
			{ 
				// The XML element name for role mapping objects.
				return "rolemapping"; 
			}
		}

		/// <summary>
		/// (overrides AbstractMapper.IsVersionedType)
		/// </summary>
		public override bool IsVersionedType
		{
			get
			{
				// Role mappings are not a versioned type.
				return false;
			}
		}

		/// <summary>
		/// (overrides AbstractORMapper.CreateGetStoredProcedure)
		/// </summary>
		public override bool CreateGetStoredProcedure
		{
			get
			{
				// Returns false, turning off the generated get stored procedure for this type.
				return false;
			}
		}

		//
		// (overrides IPropertyDescriptorProviderMapper.PropertyDescriptorCollection)
		public override PropertyDescriptorCollection PropertyCollection 
		{
			get
			{ 
				// Returns the one static collection shared by all instances.
				return fPropertyCollection; 
			}
		}

	}
}
