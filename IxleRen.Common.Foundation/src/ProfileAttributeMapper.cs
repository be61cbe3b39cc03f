using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This mapper class is used in the designtime repository package.
	/// Therefore these mappers have to have their design cameleon.
	/// </summary>
	public class ProfileAttributeMapper : AbstractORMapper
	{
		#region "members"
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion "members"

		#region "Constructors"
		static ProfileAttributeMapper()
		{
			// These throwaway tables exist only to read column ordinals, so the descriptors follow
			// the typed dataset's schema.
			DataSetProfileAttribute.MrItemDataTable mrItem = new DataSetProfileAttribute.MrItemDataTable();
			DataSetProfileAttribute.MrProfileAttributeAttrDataTable mrProfileAttribute = new DataSetProfileAttribute.MrProfileAttributeAttrDataTable();

			// Each descriptor points at a column ordinal in either the item table or the
			// specific-attribute table. Changing the dataset schema changes these ordinals.
			IxleRenPropertyDescriptor[] prds =
			{
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty,
					true, true, true, false, SR.Descrobjname, SR.Identification,
					RepositoryTable.Item, mrItem.ITM_LABELColumn.Ordinal),
				new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty,
					false, true, true, true, SR.Description, SR.Identification,
					RepositoryTable.Item, mrItem.ITM_DESCRIPTIONColumn.Ordinal),
				new IxleRenPropertyDescriptor("mapping", "Mapping", typeof(string), string.Empty, false, true, true,
					true, SR.Mapping, SR.Common, RepositoryTable.SpecificAttribute, mrProfileAttribute.PRA_MAPPINGColumn.Ordinal),
				new IxleRenPropertyDescriptor("value", "Value", typeof(string), string.Empty, false, true, true,
					true, SR.Value, SR.Common, RepositoryTable.SpecificAttribute, mrProfileAttribute.PRA_VALUEColumn.Ordinal),
			};

			fPropertyCollection = CreatePropertyDescriptorCollection(prds, typeof(ProfileAttributeMapper));
		}
		#endregion

		#region "Properties"

		/// <summary>
		/// Read only property
		/// gets the propertydescriptors
		/// </summary>
		public override System.ComponentModel.PropertyDescriptorCollection PropertyCollection
		{
			get { return fPropertyCollection; }
		}

		/// <summary>
		/// Read only property
		/// gets the object type
		/// </summary>
		public override IxleRenObjectType ObjectType
		{
			get { return IxleRenObjectType.ProfileAttribute; }
		}

		/// <summary>
		/// Read only property
		/// gets the full classname (including namespace)
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.UserRepository.Types.ProfileAttribute"; }
		}

		/// <summary>
		/// Read only property
		/// gets the simple name
		/// </summary>
		public override string SimpleName
		{
			get { return "profileattribute"; }
		}

		/// <summary>
		/// Read only property
		/// gets the display name
		/// </summary>
		public override string DisplayName
		{
			get { return "ProfileAttribute"; }
		}

		public override string SpecificAttributeDataTableName
		{
			get { return "MrProfileAttributeAttr"; }
		}

		public override string SpecificAttributeTableDatabaseName
		{
			get { return "MR_PROFILEATTR_ATTR"; }
		}

		/// <summary>
		/// This key column name must match the typed dataset and the database table named above.
		/// </summary>
		public override string SpecificAttributeDataTablePK
		{
			get { return "PRA_DBID"; }
		}

		public override DataSet CreateTypedDataSet()
		{
			return new DataSetProfileAttribute();
		}

		/// <summary>
		/// Profile attributes are leaves, and no children are persisted for them.
		/// </summary>
		public override bool CanHavePersistedChildren
		{
			get { return false; }
		}

		public override string StoredProcedureForSingleItemLoading
		{
			get { return "GET_PROFILE_ATTR"; }
		}

		public override string ReferenceDataTableName
		{
			// Null means this type has no reference table.
			get { return null; }
		}

		public override bool IsVersionedType
		{
			get { return false; }
		}
		#endregion
	}
}
