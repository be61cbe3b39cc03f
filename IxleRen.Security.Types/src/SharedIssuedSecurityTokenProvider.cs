using System;
using System.IdentityModel.Tokens;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// The issued token that the clients of the process share for their service channels.
    /// Stand-in: the token-issuing sign-in service is not part of this tree, so the token that
    /// SetMurGenericSecurityToken takes is a plain one for the account that runs the process.
    /// </summary>
    public static class SharedIssuedSecurityTokenProvider
    {
        /// <summary>
        /// The shared token, or null until SetMurGenericSecurityToken has been called.
        /// </summary>
        public static SecurityToken GenericSecurityToken { get; private set; }

        /// <summary>
        /// Takes a token for the current account and keeps it as the shared token.
        /// </summary>
        public static void SetMurGenericSecurityToken()
        {
            GenericSecurityToken = new UserNameSecurityToken(Environment.UserName, null);
        }
    }
}
