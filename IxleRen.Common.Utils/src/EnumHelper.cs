using System;

namespace IxleRen.Common.Utils
{
  public static class EnumHelper
  {
    #region Interface Implementation

    #region Public Methods

    /// <summary>
    /// Retrieve all the values of an enumeration.
    /// </summary>
    /// <param name="enumType">Type of the enum</param>
    /// <returns>The values of an enumeration as an array.</returns>
    public static Array GetValues(Type enumType)
    {
      // A non-enum type throws ArgumentException, and null throws ArgumentNullException.
      return Enum.GetValues(enumType);
    }

    #endregion

    #endregion
  }
}
