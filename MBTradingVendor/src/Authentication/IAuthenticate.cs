using System.Collections.Generic;

namespace DalriRia.Authentication
{
    /// <summary>
    /// Checks a user's login and returns the permitted accounts and routes.
    /// </summary>
    public interface IAuthenticate
    {
        /// <summary>
        /// Returns the permitted accounts and routes, or null when the login is refused or fails.
        /// </summary>
        string Authenticate(string login, string password, List<string> accounts, List<string> routes);
    }
}
