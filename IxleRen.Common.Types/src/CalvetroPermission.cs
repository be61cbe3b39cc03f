using System;
using System.Collections.Generic;
using IxleRen.Common.Utils;

namespace IxleRen.Common.Types
{
  /// <summary>
  /// The type for a permission-attribute.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = false)]
  public class CalvetroPermissionInfoAttribute : System.Attribute
  {

    /// <summary>
    /// Is this permission visible via GetPermissions()
    /// </summary>
    public bool IsVisible
    {
      get;
      set;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public CalvetroPermissionInfoAttribute()
      : base()
    {
      // Hidden by default; a permission is only listed when it is explicitly marked visible.
      IsVisible = false;
    }
  }

  /// <summary>
  /// Helpclass for permission.
  /// </summary>
  public static class CalvetroPermissionHelper
  {


    /// <summary>
    /// Returns all visible permissions.
    /// </summary>
    /// <returns></returns>
    public static List<CalvetroPermission> GetVisibleCalvetroPermissions()
    {
      List<CalvetroPermission> enumList = new List<CalvetroPermission>();
      Type enumType = typeof(CalvetroPermission);

      // Permissions whose field has no CalvetroPermissionInfoAttribute, or whose attribute has
      // IsVisible false, are left out.
      foreach (CalvetroPermission permissionEnum in EnumHelper.GetValues(enumType))
      {
        CalvetroPermissionInfoAttribute[] enumTypeAttributes = (CalvetroPermissionInfoAttribute[])enumType.GetField(permissionEnum.ToString()).GetCustomAttributes(typeof(CalvetroPermissionInfoAttribute), false);
        if (enumTypeAttributes.Length > 0 && enumTypeAttributes[0].IsVisible)
        {
          enumList.Add(permissionEnum);
        }
      }

      return enumList;
    }


  }

  /// <summary>
  /// Attribute type keys of UserPermissions
  /// </summary>
  public static class CalvetroPermissionAttributes
  {
    /// <summary>
    /// The name of the current user.
    /// </summary>
    public static string UserId = "UserId";
    /// <summary>
    /// These are public static fields that are not read-only, so any code can reassign these keys.
    /// </summary>
    public static string StudioStartFolderName = "StudioStartFolder";
    public static string StudioStartSystemOId = "StudioStartSystemOId";
    public static string StartFolderName = "StartFolder";
    public static string StartSystemOId = "StartSystemOId";
  }

}
