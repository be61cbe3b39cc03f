using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for distribution components.
	/// </summary>
	public class ComponentDistributionMapper : AbstractComponentMapper
	{
		#region Private member data

		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		public override IxleRenComponentType IxleRenComponentType
		{
			// Component type handled by this mapper.
			get { return IxleRenComponentType.Distribution; }
		}

		/// <summary>
		/// Gets the class name.
		/// </summary>
		public override string SimpleName
		{
			get { return "Distribution"; }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public override string DisplayName
		{
			get { return "Distribution"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// Runtime type that must be found in the assembly named by AssemblyName.
			get { return "IxleRen.CCM.DistributionComponent"; }
		}

		/// <summary>
		/// Gets the assembly name.
		/// </summary>
		public override string AssemblyName
		{
		    get { return "IxleRen.CCM"; }
		}

		/// <summary>
		/// Gets the property collection.
		/// </summary>
		public override PropertyDescriptorCollection PropertyCollection
		{
			get { return _propertyCollection; }
		}

		#endregion

		#region Other properties and methods

		/// <summary>
		/// The Odin runtime assembly is also referenced in addition to CCM.
		/// </summary>
		protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat(base.GetAssembliesToReference(),new []
			{
				"IxleRen.CCM.dll",
				"IxleRen.Odin.RuntimeComponent.dll",
			});
		}

		#endregion
	}
}
