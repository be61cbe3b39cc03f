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
	public class ComponentGarbageCollectionMapper : AbstractOdinComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Set once by the static constructor, with no descriptors.
		/// </summary>
		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		/// <summary>
		/// Unlike the non-Odin mappers, this one derives from AbstractOdinComponentMapper.
		/// </summary>
		public override IxleRenComponentType IxleRenComponentType
		{
			get { return IxleRenComponentType.GarbageCollection; }
		}
		/// <summary>
		/// Gets the component name.
		/// </summary>
		public override string SimpleName
		{
			get { return "GarbageCollection"; }
		}

		/// <summary>
		/// Gets the component display.
		/// </summary>
		public override string DisplayName
		{
			get { return "GarbageCollection"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			get { return "IxleRen.CCM.GarbageCollectionComponent"; }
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

		#region Constructor

		/// <summary>
		/// Static constructor.
		/// </summary>
		static ComponentGarbageCollectionMapper()
		{
			// An empty array gives an empty but non-null property collection.
			_propertyCollection = CreatePropertyDescriptorCollection(new IxleRenPropertyDescriptor[0], typeof (ComponentGarbageCollectionMapper));
		}

		#endregion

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
