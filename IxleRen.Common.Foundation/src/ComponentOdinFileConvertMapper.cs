/*
 * Describes the file-convert component with the usual identity strings plus five property
 * descriptors, all under the SR.ConvertSettings category, built once in a static constructor.
 * Editors are attached by array index, and one property also gets a type converter. The configured
 * array then becomes the static collection that PropertyCollection returns.
 */
using System.ComponentModel;
using IxleRen.Common.Types;


namespace IxleRen.Common.Foundation
{
  public class ComponentOdinFileConvertMapper : AbstractOdinComponentMapper
  {
    /// <summary>
    /// Set once by the static constructor and shared by all instances.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;
    

    /// <summary>
    /// Index order is load-bearing: 0 LicenceFilename, 1 ProfilePath, 2 TraceFileName, 3
    /// OutputFormat, 4 TraceLevel. The editor calls below use these positions, so a reordered array
    /// would put the file pickers or the output-format list on the wrong property. All five
    /// descriptors share the same flag values and trailing arguments.
    /// </summary>
    static ComponentOdinFileConvertMapper()
    {
      // Create the collection of properties.      
      IxleRenPropertyDescriptor[] lPropertyDescriptors = new IxleRenPropertyDescriptor[]
      {
        new IxleRenPropertyDescriptor("licencefilename", "LicenceFilename", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.OdinObj_DescLicFile, SR.ConvertSettings, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("profilepath", "ProfilePath", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.OdinObj_ProfilePath, SR.ConvertSettings, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("tracefilename", "TraceFileName", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.OdinObj_TraceFileName, SR.ConvertSettings, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("outputformat", "OutputFormat", typeof(string),
          string.Empty, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.OdinObj_OutputFormat, SR.ConvertSettings, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1),
        
        new IxleRenPropertyDescriptor("tracelevel", "TraceLevel", typeof(OdinTraceLevel),
          OdinTraceLevel.Off, false /*isLocked*/, true /*isVisible*/, true /*isReadOnly*/, true /*isModified*/,
          SR.OdinObj_TraceFlags, SR.ConvertSettings, RepositoryTableExtensions.UNDEFINED_TABLE_VALUE, -1)
      };
      
      // Index 0 is the licence file and gets a file-name picker; the same editor is reused for the
      // trace file at index 2.
      lPropertyDescriptors[0].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.FileNameEditor);
      // ProfilePath is a folder, so it takes the folder picker, paired with AssemblySystemDesign
      // as in the other mappers.
      lPropertyDescriptors[1].SetEditor(PropertyEditorConsts.AssemblySystemDesign, PropertyEditorConsts.UI.FolderNameEditor);
      lPropertyDescriptors[2].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.FileNameEditor);
      // OutputFormat is stored as a string with an empty default, yet it is edited through a
      // drop-down list; the type converter on the next line accompanies that editor.
      lPropertyDescriptors[3].SetEditor(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.UI.OdinOutputFormatDropDownListEditor);
      lPropertyDescriptors[3].SetTypeConverter(PropertyEditorConsts.AssemblyName, PropertyEditorConsts.TypeConverter.OdinOutputFormatTypeConverter);

      // Index 4, TraceLevel, is an OdinTraceLevel enum defaulting to Off and receives no explicit
      // editor before the array is turned into the collection.
      fPropertyCollection = CreatePropertyDescriptorCollection(lPropertyDescriptors, typeof(ComponentOdinFileConvertMapper));
      
    }

    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType
      IxleRenComponentType
    {
      get
      {
        return IxleRenComponentType.OdinFileConvert;
      }
    }

    public override string
      SimpleName
    {
      get
      {
        return "odinfileconvert";
      }
    }

    public override string
      DisplayName
    {
      get
      {
        return "OdinFileConvert";
      }
    }

    public override string
      FullClassName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent.OdinFileConvertComponent";
      }
    }

    public override string
      AssemblyName
    {
      get
      {
        return "IxleRen.Odin.RuntimeComponent";
      }
    }

    public override PropertyDescriptorCollection
      PropertyCollection
    {
      get
      {
        return fPropertyCollection;
      }
    }

    #endregion
    #endregion
  }
}
