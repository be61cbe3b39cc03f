using System;
using IxleRen.Common.Types;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// The user that command-line tools act as: the account that runs them, with every permission.
    /// </summary>
    public static class FakeUser
    {
        public static CalvetroUserInfo Create()
        {
            var user = new CalvetroUserInfo(Environment.UserName);
            foreach (CalvetroPermission permission in Enum.GetValues(typeof(CalvetroPermission)))
            {
                user.AddPermission(permission);
            }
            return user;
        }
    }
}
