using LordeFen.Portal.Portal.Entity;
using System;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    public interface ITokenAuthenticationService
    {
        Task<Tuple<bool, string>> IsAuthenticated(TokenRequest request, bool allowMoreSessions);
        Task<Tuple<bool, LoginUserSsoOut>> IsAuthenticatedSso(TokenRequestSso request);
    }
}
