using System;
using System.Threading;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// The user of the current thread, as the views ask for it.
    /// </summary>
    public static class CalvetroSecurityStatics
    {
        /// <summary>
        /// The user of Thread.CurrentPrincipal; a principal that is no ICalvetroPrincipal throws.
        /// </summary>
        public static CalvetroUserInfo UserInfo
        {
            get
            {
                var principal = Thread.CurrentPrincipal as ICalvetroPrincipal;
                if (principal == null)
                {
                    throw new InvalidOperationException("The current principal is no ICalvetroPrincipal.");
                }
                return principal.User;
            }
        }

        /// <summary>
        /// A default value in the form %name% stands for the user's attribute of that name; any other
        /// value is returned as it is.
        /// </summary>
        public static string ResolveKeyword(string value)
        {
            if (value != null && value.Length > 2 && value.StartsWith("%") && value.EndsWith("%"))
            {
                return UserInfo.GetAttribute(value.Substring(1, value.Length - 2)) ?? value;
            }
            return value;
        }
    }
}
