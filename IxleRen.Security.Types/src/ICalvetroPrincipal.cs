using System.Security.Principal;

namespace IxleRen.Security.Types
{
    /// <summary>
    /// The thread principal of a signed-in user; User carries its attributes and permissions.
    /// </summary>
    public interface ICalvetroPrincipal : IPrincipal
    {
        CalvetroUserInfo User { get; }
    }
}
