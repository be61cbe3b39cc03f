namespace IxleRen.Common.Types
{
  /// <summary>
  /// Attributes available by IxleRenObjectType enums.
  /// </summary>
  /// <remarks>Only applyable for Fields.</remarks>
  [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
  public class CalvetroTypeInfoAttribute : System.Attribute
  {
    /// <summary>
    /// indicates whether an object is dependant from other objects or not.
    /// </summary>
    /// <remarks>Mastertable can have netry tables</remarks>
    private bool fIsDependant;
    /// <summary>
    /// Indicates whether an object is controlled by object rights or not.
    /// </summary>
    private bool fHasObjectRights;
    /// <summary>
    /// Indicates whether an object type can be created or not.
    /// </summary>
    private bool fCreateByUser;

    /// <summary>
    /// indicates whether an object is dependant from other objects or not.
    /// </summary>
    /// <remarks>Mastertable can have netry tables</remarks>
    public bool IsDependant
    {
      // Set through named arguments on enum fields and read by reflection in
      // IxleRenObjectHelper.
      get
      {
        return fIsDependant;
      }
      set
      {
        fIsDependant = value;
      }
    }

    /// <summary>
    /// Indicates whether an object is controlled by object rights or not.
    /// </summary>
    public bool HasObjectRights
    {
      get
      {
        return fHasObjectRights;
      }
      set
      {
        fHasObjectRights = value;
      }
    }

    /// <summary>
    /// Indicates whether an object type can be created by the user or not.
    /// </summary>
    public bool CreateByUser
    {
      get
      {
        return fCreateByUser;
      }
      set
      {
        fCreateByUser = value;
      }
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public CalvetroTypeInfoAttribute()
      : base()
    {
      // Every flag defaults to false, so an attribute written without named arguments marks an
      // independent type that has no object rights and cannot be created by the user.
      IsDependant = false;
      HasObjectRights = false;
      CreateByUser = false;
    }
  }
}
