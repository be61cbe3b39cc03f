using System.ComponentModel;
using System.Data;
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for application components.
	/// </summary>
	public class ComponentApplicationMapper : AbstractComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Description of the TraceDirectory property.
		/// </summary>
		private static readonly string _descriptionTraceDirectory =
			"Base directory path to write trace XMLs to. When not set, no trace XMLs will be written. The trace XMLs represent the intermediate states of the application rules.";

		/// <summary>
		/// Filled once by the static constructor and shared by all instances.
		/// </summary>
		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties

		public override IxleRenComponentType IxleRenComponentType
		{
			get { return IxleRenComponentType.Application; }
		}

		/// <summary>
		/// Gets the class name.
		/// </summary>
		public override string SimpleName
		{
			get { return "Application"; }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public override string DisplayName
		{
			get { return "Application"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// Runtime type instantiated for this component. It must live in the assembly named by
			// AssemblyName.
			get { return "IxleRen.CCM.ApplicationComponent"; }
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
		static ComponentApplicationMapper()
		{
			// RepositoryTable.NotApplicable with ordinal -1 marks a component setting that has no
			// repository column.
			var propertyDescriptors = new[]
			{
				new IxleRenPropertyDescriptor("traceDirectory", "TraceDirectory", typeof (string), string.Empty, false,
					true, true, true, _descriptionTraceDirectory, SR.Common, RepositoryTable.NotApplicable, -1),
			};
			// Index 0 is traceDirectory, which gets a folder picker in the property editor.
			propertyDescriptors[0].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);

			_propertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof (ComponentApplicationMapper));
		}

		#endregion

		#region Other properties and methods

		/// <summary>
		/// Adds the CCM assembly to the base list so the component type can be resolved.
		/// </summary>
		protected override string[] GetAssembliesToReference()
		{
			return ArrayUtils.Concat(base.GetAssembliesToReference(),new []
			{
				"IxleRen.CCM.dll"
			});
		}

		#endregion
	}
}
