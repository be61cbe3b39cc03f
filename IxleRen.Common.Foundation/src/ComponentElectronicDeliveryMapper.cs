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
	public class ComponentElectronicDeliveryMapper : AbstractComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Set once by the static constructor. It holds no descriptors, so this component exposes
		/// no editable settings.
		/// </summary>
		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		public override IxleRenComponentType IxleRenComponentType
		{
			get { return IxleRenComponentType.ElectronicDelivery; }
		}

		/// <summary>
		/// Gets the component name.
		/// </summary>
		public override string SimpleName
		{
			get { return "ElectronicDelivery"; }
		}

		/// <summary>
		/// Gets the component display.
		/// </summary>
		public override string DisplayName
		{
			get { return "ElectronicDelivery"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// Runtime type that must be found in the CCM assembly.
			get { return "IxleRen.CCM.ElectronicDeliveryComponent"; }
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
		static ComponentElectronicDeliveryMapper()
		{
			// An empty descriptor array still yields a non-null collection, so callers can
			// enumerate it safely.
			_propertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[0], typeof (ComponentElectronicDeliveryMapper));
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
