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
	public class ObjectPermissionMapper : AbstractORMapper
	{
		#region "members"
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion "members"

		#region "Constructors"
		static ObjectPermissionMapper()
		{
			// Per the constructor calls in this file, the eighth argument is canReset. Among the
			// flags passed here, only description is both writable and resettable.
			IxleRenPropertyDescriptor[] prds =
			{
				new IxleRenPropertyDescriptor("objectname", "ObjectName", typeof(string), string.Empty,
				true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.None, -1),

				new IxleRenPropertyDescriptor("description", "Description", typeof(string),
				string.Empty, false, false, true, true, SR.Description, SR.Identification, RepositoryTable.None, -1),

				new IxleRenPropertyDescriptor("objectTypePermission", "ObjectTypePermission", typeof(IxleRenObjectType),
				string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.None, -1),

				new IxleRenPropertyDescriptor("objectActionPermission", "ObjectActionPermission", typeof(CalvetroObjectActionPermission),
				string.Empty, true, true, true, false, SR.Descrobjname, SR.Identification, RepositoryTable.None, -1),
			};
			// This runs once per process, and every object of this type clones from the collection
			// built here.
			fPropertyCollection = CreatePropertyDescriptorCollection(prds, typeof(ObjectPermissionMapper));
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
				return IxleRenObjectType.ObjectPermission;
			}
		}

		/// <summary>
		/// Read only property
		/// gets the full classname (including namespace)
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.UserRepository.Types.ObjectPermission"; }
		}

		/// <summary>
		/// Read only property
		/// gets the simple name
		/// </summary>
		public override string SimpleName
		{
			get { return "objectpermission"; }
		}

		/// <summary>
		/// Read only property
		/// gets the display name
		/// </summary>
		public override string DisplayName
		{
			get { return "ObjectPermission"; }
		}
		#endregion
	}
}
