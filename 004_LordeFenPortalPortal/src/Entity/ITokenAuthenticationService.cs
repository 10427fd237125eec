/*
 * Contract for checking a login, by username and password or by single sign-on email; each check
 * returns a tuple whose first item is a bool.
 */
using System;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Entity
{
    public interface ITokenAuthenticationService
    {
        Task<Tuple<bool, string>> IsAuthenticated(TokenRequest request, bool allowMoreSessions);
        Task<Tuple<bool, LoginUserSsoOut>> IsAuthenticatedSso(TokenRequestSso request);
    }
}
