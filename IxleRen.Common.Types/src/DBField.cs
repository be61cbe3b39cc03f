namespace IxleRen.Common.Types
{
  public class DBField
  {
    private object fFieldValue;
    private DBFieldType fDbFieldType; 

    public override string ToString()
    {
      // Returns an empty string when FieldValue is null.
      return fFieldValue == null ? string.Empty : fFieldValue.ToString();
    }

    /// <summary>
    /// Gets / Sets the value of the field.
    /// </summary>
    public object FieldValue
    {
      get
      {
        return fFieldValue;	
      }
      set
      {
        // Holds any object. Nothing checks that it matches DbFieldType.
        fFieldValue = value;
      }
    }
    /// <summary>
    /// Gets / Sets the type of the field.
    /// </summary>
    public DBFieldType DbFieldType
    {
      get
      {
        return fDbFieldType;	
      }
      set
      {
        fDbFieldType = value;
      }
    }
  }
}
