/*
 * Issues a fresh login token for the user held in the server-side session, without requiring a
 * Bearer token on the request. TokenGeneration builds the token from the configured
 * TokenManagement options and the profile's user, store location, organisation and access type
 * IDs.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Middleware;
using Serilog;
using Controller = Microsoft.AspNetCore.Mvc.Controller;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    public class TokenInformationController : ControllerBase
    {
        public IOptions<TokenManagement> _tokenManagement;
        public TokenInformationController(IOptions<TokenManagement> tokenManagement)
        {
            _tokenManagement = tokenManagement;
        }
        [AllowAnonymous]
        [HttpGet]
        [ActionName("generateToken")]
        public CommonDataOut GenerateToken()
        {
            CommonDataOut messageInformation = new CommonDataOut();
            // Without a session profile, no token is attempted and the result is 400.
            if (SecuritySession.UserProfile != null)
            {
                TokenGeneration tokenGeneration = new TokenGeneration(_tokenManagement);
                // The IDs are passed as strings in the order user, empty value, store location,
                // organisation, access type.
                string refreshedToken = tokenGeneration.GetLoginToken(SecuritySession.UserProfile.UserId.ToString(), "", SecuritySession.UserProfile.StoreLocationId.ToString(), SecuritySession.UserProfile.OrgId.ToString(), SecuritySession.UserProfile.AccessTypeId.ToString());

                if (!string.IsNullOrEmpty(refreshedToken))
                {
                    messageInformation.StatusCode = StatusCodes.Status200OK;
                    messageInformation.Data = refreshedToken;
                    return messageInformation;
                }
            }
            // Also reached when generation returns null or empty; the code travels in the payload,
            // and the HTTP status itself is not set by this action.
            messageInformation.StatusCode = StatusCodes.Status400BadRequest;
            return messageInformation;
        }
    }
}
