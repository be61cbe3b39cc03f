using System;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// A script variable: a plain value with its <see cref="MonalisaVariableType"/>, or an object
  /// wrapped in a <see cref="ComplexTypeWrapper"/>.
  /// </summary>
  public class MonalisaVariable
  {
    private readonly object fValue;
    private readonly MonalisaVariableType fValueType;

    /// <summary>
    /// Strings, numbers and booleans are kept as they are; any other object is wrapped as a
    /// complex type.
    /// </summary>
    public MonalisaVariable(object value)
    {
      switch (Type.GetTypeCode(value == null ? null : value.GetType()))
      {
        case TypeCode.Empty:
        case TypeCode.DBNull:
          fValueType = MonalisaVariableType.MVUnknown;
          break;
        case TypeCode.String:
        case TypeCode.Char:
          fValueType = MonalisaVariableType.MVString;
          break;
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
          fValueType = MonalisaVariableType.MVInteger;
          break;
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
          fValueType = MonalisaVariableType.MVBigInteger;
          break;
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
          fValueType = MonalisaVariableType.MVDouble;
          break;
        case TypeCode.Boolean:
          fValueType = MonalisaVariableType.MVBoolean;
          break;
        default:
          fValueType = MonalisaVariableType.MVComplexType;
          value = value as ComplexTypeWrapper ?? new ComplexTypeWrapper(value);
          break;
      }
      fValue = value;
    }

    public MonalisaVariableType ValueType
    {
      get { return fValueType; }
    }

    /// <summary>
    /// The value; for a complex type its <see cref="ComplexTypeWrapper"/>.
    /// </summary>
    public object NativeValue
    {
      get { return fValue; }
    }

    public object GetNativeValue()
    {
      return fValue;
    }

    /// <summary>
    /// The wrapper of a complex type; null for a plain value.
    /// </summary>
    public ComplexTypeWrapper ComplexTypeValue
    {
      get { return fValue as ComplexTypeWrapper; }
    }
  }
}
