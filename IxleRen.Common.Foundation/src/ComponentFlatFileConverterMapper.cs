using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for the data converter.
	/// </summary>
	public class ComponentFlatFileConverterMapper : AbstractComponentMapper
	{
		#region Private member data

		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		public override IxleRenComponentType IxleRenComponentType
		{
			get { return IxleRenComponentType.FlatFileConverter; }
		}

		/// <summary>
		/// Gets the class name.
		/// </summary>
		public override string SimpleName
		{
			get { return "flatfileconverter"; }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public override string DisplayName
		{
			get { return "FlatFileConverter"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// The class lives in the Xdata runtime assembly.
			get { return "IxleRen.Xdata.RuntimeComponent.FlatFileConverter"; }
		}

		/// <summary>
		/// Gets the assembly name.
		/// </summary>
		public override string AssemblyName
		{
		    get { return "IxleRen.Xdata.RuntimeComponent"; }
		}

		/// <summary>
		/// Gets the property collection.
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
		static ComponentFlatFileConverterMapper()
		{
			// An empty array means no editable settings, but the collection is still non-null.
			_propertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[0], typeof (ComponentFlatFileConverterMapper));
		}

		#endregion

		#region Other properties and methods

		/// <summary>
		/// The same two Xdata assemblies as the CSV converter are referenced.
		/// </summary>
		protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat(base.GetAssembliesToReference(),new[]
			{
				"IxleRen.Xdata.BusinessFacade.dll",
				"IxleRen.Xdata.RuntimeComponent.dll"
			});
		}

		#endregion
	}
}
