/*
 * Enumerations for the text system: data source and object kinds, insertion rules, container
 * formats, validity check results, and requirement levels for components and variables.
 */
using System;
using System.Windows.Forms;

namespace IxleRen.Common.Types
{
  public enum TextSystemDataSourceType
  {
    None = 0,
    Pool = 1,
    DataModel = 2,
    XPath = 3
  }

  public enum TextSystemObjectType
  {
    Unknown = 0,
    DocumentReference = 1,
    Document = 2,
    Block = 3,
    Variable = 4
  }

  public enum TextInsertionRule
  {
    Deactivated = 0,
    Required = 1,
    Activated = 2,
    Disabled = 3,
    ProposalTextBaseOrBlockWithChildren = 4
  }

  public enum TextContainerType
  {
    None = 0,
    Plain = 1,
    Complex = 2,
    RTF = Complex
  }

  public enum ValidityCheckResult
  {
    Ok = 0,
    Failed = 1,
    NoRegExAvailable = 2
  }

  public enum TextComponentType
  {
    Free = 0,
    Required = 1,
    Optional = 2
  }

  public enum TextComponentVariableType
  {
    Free = 0,
    Required = 1,
    Optional = 2
  }

  public enum TextWorkVariableDataType
  {
    /// <summary>
    /// Each value is its letter's char code, so String is 'S', which is 83, and casting the char
    /// 'S' to this enum gives String; Text shares that value.
    /// </summary>
    String = 'S',
    Long = 'L',
    Float = 'F',
    Boolean = 'B',
    Text = String
  }
}
