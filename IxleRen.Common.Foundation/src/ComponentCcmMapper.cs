using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for the ccm components.
	/// </summary>
	public class ComponentCcmMapper : AbstractComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Holds the PropertyDescriptorCollection.
		/// </summary>
		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		public override IxleRenComponentType IxleRenComponentType
		{
			// Core component type. FullClassName below points at the legacy composition class.
			get { return IxleRenComponentType.CcmCore; }
		}
		/// <summary>
		/// Gets the component name.
		/// </summary>
		public override string SimpleName
		{
			get { return "ccmcore"; }
		}

		/// <summary>
		/// Gets the component display.
		/// </summary>
		public override string DisplayName
		{
			get { return "CCM core"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.CCM.Legacy.DocumentComposition"; }
		}

		/// <summary>
		/// Gets the assembly name.
		/// </summary>
		public override string AssemblyName
		{
		    get { return "IxleRen.CCM"; }
		}

		/// <summary>
		/// Gets the properrt collection.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return _propertyCollection; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Static constructor.
		/// </summary>
		static ComponentCcmMapper()
		{
			// Both settings are folder paths without a repository column, as shown by the ordinal
			// -1.
			var propertyDescriptors = new[]
			{
				new IxleRenPropertyDescriptor("workDirectory", "WorkDirectory", typeof (string), string.Empty, false,
					true, true, true, SR.Desc_CCMWorkDirectory, SR.Common, RepositoryTable.NotApplicable, -1),
				new IxleRenPropertyDescriptor("destinationDirectory", "DestinationDirectory", typeof (string), string.Empty, false,
					true, true, true, SR.Desc_OutputDirectory, SR.Common, RepositoryTable.NotApplicable, -1)

			};
			// Indexes 0 and 1 follow the array order: workDirectory, then destinationDirectory.
			propertyDescriptors[0].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
			propertyDescriptors[1].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);

			_propertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof (ComponentCcmMapper));
		}

		#endregion

		#region Other properties and methods

		/// <summary>
		/// Adds the CCM assembly to the base references.
		/// </summary>
		protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat(base.GetAssembliesToReference(), new []
			{
				"IxleRen.CCM.dll"
			});
		}

		#endregion
	}
}
