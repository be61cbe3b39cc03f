/*
 * Describes the system administration object type to the mapping layer: its object type, its
 * display name and a property collection holding a single description property.
 */
using System.ComponentModel;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// AbstractORMapper for the Enterprise level.
	/// </summary>
	public class SystemAdministrationMapper : AbstractORMapper
	{
		#region Statics

		private static PropertyDescriptorCollection fPropertyCollection;

		/// <summary>
		/// Runs once before the type is first used, so every instance shares the collection built
		/// here.
		/// </summary>
		static SystemAdministrationMapper()
		{
			IxleRenPropertyDescriptor[] propertyArray = new IxleRenPropertyDescriptor[] {
				new IxleRenPropertyDescriptor("description", "Description", typeof(string), string.Empty,
                false, false, true, true, SR.Description, SR.Common)
			};
			// Gives the description property a multi-line editor.
			propertyArray[0].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

			fPropertyCollection = CreatePropertyDescriptorCollection(propertyArray, typeof(SystemAdministrationMapper));
		}

		#endregion

		#region Public properties

		public override IxleRenObjectType ObjectType
		{
			get
			{
				return IxleRenObjectType.SystemAdmin;
			}
		}

		public override PropertyDescriptorCollection PropertyCollection
		{
			get
			{
				return fPropertyCollection;
			}
		}

		public override string DisplayName
		{
			get
			{
				return "SystemAdministration";
			}
		}

		#endregion
	}
}
