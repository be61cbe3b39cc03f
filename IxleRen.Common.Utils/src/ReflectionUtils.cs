/*
 * Derives a property name from its accessor method: for a special-name method such as get_Count,
 * the text after the first underscore, Count, is returned, and any other method throws.
 */
using System;
using System.Reflection;

namespace IxleRen.Common.Utils
{
    public class ReflectionUtils
    {
        #region Public Methods
        public static string GetPropertyName(MethodBase methodBase)
        {
            if (methodBase.IsSpecialName) // can be either a get or a set
            {
                return methodBase.Name.Substring(methodBase.Name.IndexOf('_') + 1);
            }
            else
            {
                throw new InvalidOperationException(string.Format(SR.MethodNotAProperty(methodBase.DeclaringType.Name, methodBase.Name)));
            }
        }
        #endregion Public Methods
    }
}
