/*
 * Wraps a user in an IPrincipal. The identity's name is the user's UserId and its authentication
 * type is "Calvetro".
 */
using System.Security.Principal;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// The principal that a host sets on Thread.CurrentPrincipal for a user.
    /// </summary>
    public class CalvetroPrincipal : ICalvetroPrincipal
    {
        private readonly CalvetroUserInfo fUser;
        private readonly IIdentity fIdentity;

        public CalvetroPrincipal(CalvetroUserInfo user)
        {
            fUser = user;
            // A null UserId becomes the empty name; a null user throws NullReferenceException
            // here.
            fIdentity = new GenericIdentity(user.UserId ?? string.Empty, "Calvetro");
        }

        public CalvetroUserInfo User
        {
            get { return fUser; }
        }

        public IIdentity Identity
        {
            get { return fIdentity; }
        }

        public bool IsInRole(string role)
        {
            // No role is ever granted; every role query answers false.
            return false;
        }
    }
}
