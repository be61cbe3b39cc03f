using System;
using System.Collections.Generic;
using IxleRen.Common.Types;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// A signed-in user: its attributes (UserId, start folder, ...) and the permissions granted to it.
    /// </summary>
    [Serializable]
    public class CalvetroUserInfo
    {
        private readonly Dictionary<string, string> fAttributes = new Dictionary<string, string>();
        private readonly List<CalvetroPermission> fPermissions = new List<CalvetroPermission>();

        public CalvetroUserInfo(string userId)
        {
            SetAttribute(CalvetroPermissionAttributes.UserId, userId);
        }

        public string UserId
        {
            get { return GetAttribute(CalvetroPermissionAttributes.UserId); }
        }

        /// <summary>
        /// The attribute's value, or null when the user has none of that name.
        /// </summary>
        public string GetAttribute(string name)
        {
            string value;
            return fAttributes.TryGetValue(name, out value) ? value : null;
        }

        public void SetAttribute(string name, string value)
        {
            fAttributes[name] = value;
        }

        public bool HasPermission(CalvetroPermission permission)
        {
            return fPermissions.Contains(permission);
        }

        public void AddPermission(CalvetroPermission permission)
        {
            if (!fPermissions.Contains(permission))
            {
                fPermissions.Add(permission);
            }
        }
    }
}
