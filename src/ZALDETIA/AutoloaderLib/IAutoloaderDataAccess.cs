using System;

namespace ZALDETIA.AutoloaderLib
{
    /// <summary>The update service's sign-in, as the autoloader and the load-test wrapper call it.</summary>
    public interface IAutoloaderDataAccess
    {
        /// <summary>Signs the user in to the update service; false when the name or password is refused.</summary>
        bool AuthenticateUserSimple(string UserName, string Password, ref Guid UserID, ref string SessionID, string WebAuthenticationKey, ref DateTime SessionEnd);
    }
}
