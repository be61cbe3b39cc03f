/*
 * Describes the CSV converter runtime component. The static constructor builds two descriptors
 * that are not backed by any repository table, and the overrides give the component type, names,
 * runtime class and assembly, plus the extra assemblies to reference. Every instance shares the
 * same static collection.
 */
using IxleRen.Common.Types;
using IxleRen.Common.Utils;
using System.ComponentModel;
using System.Data;
using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
	/// <summary>
	/// This class represents the ObjectMapper for the data converter.
	/// </summary>
	public class ComponentCsvConverterMapper : AbstractComponentMapper
	{
		#region Private member data

		/// <summary>
		/// Filled once by the static constructor and returned by PropertyCollection.
		/// </summary>
		private static PropertyDescriptorCollection _propertyCollection;

		#endregion

		#region Public properties
        
		public override IxleRenComponentType IxleRenComponentType
		{
			// Identifies this mapper's component kind.
			get { return IxleRenComponentType.CsvConverter; }
		}

		/// <summary>
		/// Gets the class name.
		/// </summary>
		public override string SimpleName
		{
			get { return "csvconverter"; }
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		public override string DisplayName
		{
			get { return "CsvConverter"; }
		}

		/// <summary>
		/// Gets the assembly-qualified class name.
		/// </summary>
		public override string FullClassName
		{
			// Runtime class that lives in the assembly named below.
			get { return "IxleRen.Xdata.RuntimeComponent.CsvConverter"; }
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
		static ComponentCsvConverterMapper()
		{
			// Both entries use RepositoryTable.NotApplicable and ordinal -1, so neither is read
			// from a data table column.
			var propertyDescriptors = new[]
			{
				new IxleRenPropertyDescriptor("configuration", "Configuration", typeof (string),
					string.Empty, false, true, true, true, SR.Desc_Configuration, SR.Common, RepositoryTable.NotApplicable,
					-1),
				new IxleRenPropertyDescriptor("outputdirectory",
					"OutputDirectory", typeof (string), string.Empty, false, true, true, true, SR.Desc_OutputDirectory, SR.Common,
					RepositoryTable.NotApplicable, -1)
			};
			// Index 0 is configuration. Its editor and type converter are taken from
			// PropertyEditorConsts.AssemblyName, not from the system design assembly.
			propertyDescriptors[0].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.Csv2XmlConfigurationEditor);
			propertyDescriptors[0].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.ExclusiveShortStringConverter);

			// Index 1 is outputdirectory and uses the folder name editor.
			propertyDescriptors[1].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);

			// Creates the shared collection from the array after editors and converters are set.
			_propertyCollection = CreatePropertyDescriptorCollection(propertyDescriptors, typeof (ComponentCsvConverterMapper));
		}

		#endregion

		#region Other properties and methods

		protected override string[] GetAssembliesToReference()
		{
			// Appends both Xdata assemblies after the base list, which keeps the base entries
			// first.
			return ArrayUtils.Concat(base.GetAssembliesToReference(),new[]
			{
				"IxleRen.Xdata.BusinessFacade.dll",
				"IxleRen.Xdata.RuntimeComponent.dll"
			});
		}

		#endregion
	}
}
