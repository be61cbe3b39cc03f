using System.ComponentModel;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for the XPS conversion component.
	/// </summary>
	public class ComponentXpsConversionMapper : AbstractOdinComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Holds the PropertyDescriptorCollection.
		/// </summary>
		private static PropertyDescriptorCollection fPropertyCollection;
		#endregion

		#region Constructor

		/// <summary>
		/// Static constructor.
		/// </summary>
		static ComponentXpsConversionMapper()
		{
			// No settings are exposed, but the collection is still created so the
			// PropertyCollection getter never returns null.
			fPropertyCollection = CreatePropertyDescriptorCollection(
				new IxleRenPropertyDescriptor[] {},
				typeof (ComponentXpsConversionMapper));
		}
		#endregion
        
		/// <summary>
		/// Component type for XPS conversion, handled through the Odin base mapper.
		/// </summary>
		public override IxleRenComponentType IxleRenComponentType
		{
			get { return IxleRenComponentType.XpsConversion; }
		}
		/// <summary>
		/// Gets the component name.
		/// </summary>
		public override string SimpleName
		{
			get { return "xpsconversion"; }
		}

		/// <summary>
		/// Gets the component display.
		/// </summary>
		public override string DisplayName
		{
			get { return "XpsConversion"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.CCM.XpsConversionComponent"; }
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
			get { return fPropertyCollection; }
		}

		#region Other properties and methods

		/// <summary>
		/// Adds the CCM assembly to the references inherited from the Odin base.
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
