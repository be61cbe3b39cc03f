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
	public class ObjectPermissionsMapper : AbstractORMapper
	{
		#region "members"
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion "members"

		#region "Constructors"
		static ObjectPermissionsMapper()
		{
			IxleRenPropertyDescriptor[] prds =
			{
				// as the object name is stored separately in the repository and not in part of the attributes, 
				// we set the 'isSpecificAttribute' flag to false in the first two property descriptors
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty,
				false, false, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.None, -1),
				new IxleRenPropertyDescriptor("description", "Description", typeof(string),
				string.Empty, false, false, true, true, SR.Description, SR.Identification, RepositoryTable.None, -1),
			};
			// Index 1 is the description descriptor, so reordering the array moves the multi-line
			// editor to another property.
			prds[1].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

			fPropertyCollection = CreatePropertyDescriptorCollection(prds, typeof(ObjectPermissionsMapper));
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
			get
			{
				return IxleRenObjectType.ObjectPermissions;
			}
		}

		/// <summary>
		/// Read only property
		/// gets the full classname (including namespace)
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.UserRepository.Types.ObjectPermissionCollection"; }
		}

		/// <summary>
		/// Read only property
		/// gets the simple name
		/// </summary>
		public override string SimpleName
		{
			get { return "objectpermissions"; }
		}

		/// <summary>
		/// Read only property
		/// gets the display name
		/// </summary>
		public override string DisplayName
		{
			get { return "ObjectPermissions"; }
		}

		#endregion
	}
}
