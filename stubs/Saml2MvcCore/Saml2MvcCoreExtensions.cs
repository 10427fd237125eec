// Stands in for ITfoxtec.Identity.Saml2.MvcCore: turns SAML 2.0 bindings into MVC results, reads the ASP.NET Core
// request for the bindings and keeps the SAML sign-in as an ASP.NET Core cookie session.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ITfoxtec.Identity.Saml2.MvcCore
{
    public static class Saml2MvcCoreExtensions
    {
        private const string AuthenticationScheme = "saml2";

        public static IActionResult ToActionResult(this Saml2RedirectBinding binding)
        {
            return new RedirectResult(binding.RedirectLocation.OriginalString);
        }

        public static IActionResult ToActionResult(this Saml2PostBinding binding)
        {
            return new ContentResult { ContentType = "text/html", Content = binding.PostContent };
        }

        public static Http.HttpRequest ToGenericHttpRequest(this HttpRequest request)
        {
            return new Http.HttpRequest
            {
                Method = request.Method,
                QueryString = request.QueryString.Value,
                Query = ToNameValueCollection(request.Query),
                Form = request.Method == "POST" && request.HasFormContentType ? ToNameValueCollection(request.Form) : null,
            };
        }

        public static async Task<ClaimsPrincipal> CreateSession(this Saml2AuthnResponse saml2AuthnResponse, HttpContext httpContext, Func<ClaimsPrincipal, ClaimsPrincipal> claimsTransform = null)
        {
            var principal = new ClaimsPrincipal(saml2AuthnResponse.ClaimsIdentity);
            if (claimsTransform != null)
            {
                principal = claimsTransform(principal);
            }
            // The real CreateSession also takes lifetime and isPersistent for these properties.
            // This stub always signs in with empty ones.
            await httpContext.SignInAsync(AuthenticationScheme, principal, new AuthenticationProperties());
            return principal;
        }

        public static async Task<Saml2LogoutRequest> DeleteSession(this Saml2LogoutRequest saml2LogoutRequest, HttpContext httpContext)
        {
            await httpContext.SignOutAsync(AuthenticationScheme);
            return saml2LogoutRequest;
        }

        private static NameValueCollection ToNameValueCollection(IEnumerable<KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues>> items)
        {
            var collection = new NameValueCollection();
            foreach (var item in items)
            {
                collection.Add(item.Key, item.Value);
            }
            return collection;
        }
    }
}
