/*
 * Rebuilds an authenticated principal so that its name is read from the NameIdentifier claim and
 * its roles from Role claims. Other principals come back unchanged.
 */
using System.Security.Claims;

namespace LordeFen.Web.Pages.Pages.SAML
{
    public static class ClaimsTransform
    {
        public static ClaimsPrincipal Transform(ClaimsPrincipal incomingPrincipal)
        {
            if (!incomingPrincipal.Identity.IsAuthenticated)
            {
                return incomingPrincipal;
            }

            var identity = (ClaimsIdentity)incomingPrincipal.Identity;
            // All claims, the authentication type and the bootstrap context carry over.
            return new ClaimsPrincipal(new ClaimsIdentity(incomingPrincipal.Claims, identity.AuthenticationType, ClaimTypes.NameIdentifier, ClaimTypes.Role)
            {
                BootstrapContext = identity.BootstrapContext
            });
        }
    }
}
