/*
 * Maps the print-definition type, deriving directly from AbstractComponentMapper rather than the
 * Odin base, to its identity strings. It additionally names the studio editor class and assembly
 * used to edit that type. No property descriptors are defined.
 */
using System.ComponentModel;
using IxleRen.Common.Types;

namespace IxleRen.Common.Foundation
{
  public class ComponentPrintDefinitionMapper : AbstractComponentMapper
  {
    /// <summary>
    /// Left null because nothing in this class assigns it, so PropertyCollection returns null.
    /// </summary>
    private static PropertyDescriptorCollection fPropertyCollection = null;


    #region AbstractMapper overrides
    #region AbstractComponentMapper overrides

    public override IxleRenComponentType IxleRenComponentType
    {
      get { return IxleRenComponentType.PrintDefinition; }
    }

    public override string SimpleName
    {
      get { return "printdefinition"; }
    }

    public override string DisplayName
    {
      get { return "PrintDefinition"; }
    }

    public override string FullClassName
    {
      get { return "IxleRen.Calvetro.TextSystem.Types.PrintDefinition"; }
    }

    /// <summary>
    /// The type lives in its own assembly, not in the Odin runtime assembly used by the Odin
    /// mappers.
    /// </summary>
    public override string AssemblyName
    {
      get { return "IxleRen.Calvetro.TextSystem.Types"; }
    }

    /// <summary>
    /// Among these mappers, only this one overrides EditorClassName and EditorAssemblyName.
    /// </summary>
    public override string EditorClassName
    {
      get { return "IxleRen.Studio.CalvetroEditor.Editors.PrintDefinitionEditor"; }
    }

    public override string EditorAssemblyName
    {
      get { return "IxleRen.Studio.CalvetroEditor"; }
    }

    public override PropertyDescriptorCollection PropertyCollection
    {
      get { return fPropertyCollection; }
    }
    #endregion
    #endregion
  }
}
