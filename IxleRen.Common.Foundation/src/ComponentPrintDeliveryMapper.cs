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
	public class ComponentPrintDeliveryMapper : AbstractComponentMapper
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
			get { return IxleRenComponentType.PrintDelivery; }
		}
		/// <summary>
		/// Gets the component name.
		/// </summary>
		public override string SimpleName
		{
			// The simple name is prefixed with "ccm", unlike the other delivery mapper.
			get { return "ccmPrintDelivery"; }
		}

		/// <summary>
		/// Gets the component display.
		/// </summary>
		public override string DisplayName
		{
			get { return "CCM PrintDelivery"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// Runtime type that must be found in the CCM assembly.
			get { return "IxleRen.CCM.PrintDeliveryComponent"; }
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
		static ComponentPrintDeliveryMapper()
		{
			// An empty array gives an empty but non-null collection, so no settings are exposed.
			_propertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[0], typeof (ComponentPrintDeliveryMapper));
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
