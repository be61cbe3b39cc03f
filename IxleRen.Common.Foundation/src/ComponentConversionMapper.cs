/*
 * Describes the Conversion component and its seven settings, all in the SR.ConvertSettings
 * category. The settings are a license file, a profile folder, a trace file, a trace level, an
 * output folder, an output format and free-form options. The static constructor builds the
 * descriptors, attaches UI editors and one type converter by array index, and then turns the array
 * into a collection shared by all instances. Because editors are attached by position, inserting
 * or reordering descriptors changes which setting gets which editor. The other overrides name the
 * implementing class and assembly and add the runtime assemblies to reference.
 */
using System;
using System.ComponentModel;

using IxleRen.Common.Types;
using IxleRen.Common.Utils;

using IxleRen.Repository.TypedDataSet;

namespace IxleRen.Common.Foundation
{
    /// <summary>
    /// Mapper Class for the Conversion Component.
    /// Contains the collection of properties of the Conversion component.
    /// </summary>
    public class ComponentConversionMapper : AbstractComponentMapper
    {
        #region fields

        /// <summary>
        /// Built once by the static constructor. If that constructor throws, the type cannot be
        /// initialized and every later use of it raises TypeInitializationException.
        /// </summary>
        static PropertyDescriptorCollection _propertyCollection;

        #endregion fields

        #region properties

        public override IxleRenComponentType IxleRenComponentType
        {
            get { return IxleRenComponentType.Conversion; }
        }

        //---------------------------------------------------------------------        
        static ComponentConversionMapper()
        {
            // Six of the settings are strings defaulting to String.Empty. The exception is
            // tracelevel, which is typed OdinTraceLevel and defaults to OdinTraceLevel.Errors.
            // None of them is bound to a repository column: each passes RepositoryTable.None and
            // ordinal -1.
            var descriptors = new IxleRenPropertyDescriptor[]
                              {
                                  new IxleRenPropertyDescriptor("licensefilename", "LicenseFilename", typeof(String), String.Empty, false, true, true, true, SR.OdinObj_DescLicFile, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("profilepath", "ProfilePath", typeof(String), String.Empty, false, true, true, true, SR.OdinObj_ProfilePath, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("tracefilename", "TraceFileName", typeof(String), String.Empty, false, true, true, true, SR.OdinObj_TraceFileName, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("tracelevel", "TraceLevel", typeof(OdinTraceLevel), OdinTraceLevel.Errors, false, true, true, true, SR.OdinObj_TraceFlags, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("outputpath", "OutputPath", typeof(String), String.Empty, false, true, true, true, SR.Desc_ConversionOutputPath, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("outputformat", "OutputFormat", typeof(String), String.Empty, false, true, true, true, SR.OdinObj_OutputFormat, SR.ConvertSettings,RepositoryTable.None,-1 ),
                                  new IxleRenPropertyDescriptor("options", "ConvertOptions", typeof(String), String.Empty, false, true, true, true, SR.OdinObj_Options, SR.ConvertSettings,RepositoryTable.None,-1 )
                              };
            // The indexes follow the array order above: 0 licensefilename, 1 profilepath, 2
            // tracefilename, 4 outputpath, 5 outputformat, 6 options. Index 3, the enum-typed
            // tracelevel, is given no editor here.
            descriptors[0].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.FileNameEditor);
            // Folder paths take their editor from the system design assembly. File names and the
            // other editors come from PropertyEditorConsts.AssemblyName.
            descriptors[1].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
            descriptors[2].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.FileNameEditor);
            descriptors[4].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
            // Output format is the only setting in this mapper that receives a type converter as
            // well as an editor. Both calls use index 5, so they must move together if the array
            // changes.
            descriptors[5].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.OdinOutputFormatDropDownListEditor);
            descriptors[5].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.OdinOutputFormatTypeConverter);
            // ConvertOptions gets the multi-line editor, so its string value can be edited across
            // several lines.
            descriptors[6].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.MultiLineEditor);

            // Runs after every SetEditor and SetTypeConverter call, so the descriptors already
            // carry their editor settings when the collection is built.
            _propertyCollection = AbstractMapper.CreatePropertyDescriptorCollection(descriptors, typeof(ComponentConversionMapper));            
        }
        //---------------------------------------------------------------------
        public override string SimpleName
        {
            get { return "Conversion"; }
        }
        //---------------------------------------------------------------------
        public override string DisplayName
        {
            get { return "Conversion"; }
        }
        //---------------------------------------------------------------------
        public override string FullClassName
        {
            get { return "IxleRen.CCM.ConversionComponent"; }
        }
        //---------------------------------------------------------------------
        public override string AssemblyName
        {
            get { return "IxleRen.CCM"; }
        }
        //---------------------------------------------------------------------
        protected override string[] GetAssembliesToReference()
        {
            // Adds the Odin runtime component assembly next to IxleRen.CCM.dll. Among these
            // mappers, Streaming is the only other one that lists it.
            return ArrayUtils.Concat<string>(
                base.GetAssembliesToReference(),
                new string[] {
            
            "IxleRen.CCM.dll", "IxleRen.Odin.RuntimeComponent.dll"});
        }
        //---------------------------------------------------------------------
        public override PropertyDescriptorCollection PropertyCollection
        {
            get { return _propertyCollection; }
        }

        #endregion
    }
}
