/*
 * Handles SAML 2.0 single sign-on and logout with the ITfoxtec library, using the
 * Saml2Configuration supplied through options. Login sends an authentication request carrying the
 * return URL in relay state, and AssertionConsumerService reads the identity provider's posted
 * response, creates the local session with ClaimsTransform and redirects. Logout ends the local
 * session and posts a logout request, LoggedOut reads the provider's logout response, and
 * SingleLogout answers a provider-started logout with a success or denied status. Failures in the
 * sign-in response path are logged and end in a redirect to the site root.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Security.Authentication;
using ITfoxtec.Identity.Saml2;
using ITfoxtec.Identity.Saml2.MvcCore;
using ITfoxtec.Identity.Saml2.Schemas;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using LordeFen.Web.Pages.Pages.SAML;

namespace LordeFen.Web.Controllers
{
    [AllowAnonymous]
    [Route("[controller]/[action]")]
    public class AuthController : Controller
    {
        /// <summary>
        /// Relay-state key under which Login stores the return URL and AssertionConsumerService
        /// looks it up.
        /// </summary>
        private const string relayStateReturnUrl = "ReturnUrl";

        private readonly Saml2Configuration config;

        public AuthController(IOptions<Saml2Configuration> configAccessor)
        {
            config = configAccessor.Value;
        }

        [HttpGet]
        public IActionResult Login(string returnUrl = null)
        {
            var binding = new Saml2RedirectBinding();

            try
            {
                // Stores the caller's return URL in relay state, or the application root when none
                // is given. The identity provider echoes it back to the assertion consumer
                // service.
                binding.SetRelayStateQuery(new Dictionary<string, string>
                {
                    { relayStateReturnUrl, returnUrl ?? Url.Content("~/") }
                });

                return binding.Bind(new Saml2AuthnRequest(config)).ToActionResult();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // After logging, the catch block binds a new request on the same binding object,
                // and an exception thrown here is not caught.
                return binding.Bind(new Saml2AuthnRequest(config)).ToActionResult();
            }
        }




        [HttpPost]
        public async Task<IActionResult> AssertionConsumerService()
        {

            Serilog.Log.Information("ACS started | Path: {Path} | Method: {Method}",
        Request.Path,
        Request.Method);

            try
            {
                // SAML responses arrive through an HTTP POST form, so a request without form
                // content goes straight to the root.
                if (!Request.HasFormContentType)
                {
                    Serilog.Log.Error("ACS called without form content");
                    return Redirect("~/");
                }

                Serilog.Log.Information("Form keys received: {Keys}",
                    string.Join(",", Request.Form.Keys));

                var binding = new Saml2PostBinding();
                var saml2AuthnResponse = new Saml2AuthnResponse(config);

                binding.ReadSamlResponse(Request.ToGenericHttpRequest(), saml2AuthnResponse);

                Serilog.Log.Information("SAML Response Status: {Status}",
                        saml2AuthnResponse.Status);

                // Any status other than Success is thrown as an AuthenticationException, and the
                // catch below turns it into a logged redirect to the root.
                if (saml2AuthnResponse.Status != ITfoxtec.Identity.Saml2.Schemas.Saml2StatusCodes.Success)
                {
                    throw new AuthenticationException($"SAML authentication failed: {saml2AuthnResponse.Status}");
                }

                // The session is created only after the status check passes, and the claims are
                // passed through ClaimsTransform.Transform first.
                await saml2AuthnResponse.CreateSession(HttpContext, claimsTransform: (cp) => ClaimsTransform.Transform(cp));

                var relayStateQuery = binding.GetRelayStateQuery();
                string returnUrl = relayStateQuery.ContainsKey(relayStateReturnUrl)
                    ? relayStateQuery[relayStateReturnUrl]
                    : Url.Content("~/");
                // Only local URLs are used from relay state, so a value such as an absolute
                // external address is replaced with the application root.
                if (!Url.IsLocalUrl(returnUrl))
                {
                    returnUrl = Url.Content("~/");
                }

                Serilog.Log.Information("ACS completed successfully | Redirecting to {ReturnUrl}", returnUrl);
                return Redirect(returnUrl);
            }
            catch (Exception ex)
            {
                // Path and query string are logged with the exception, and every failure in this
                // action ends in the same redirect to the root.
                Serilog.Log.Error(ex,
                "ACS FAILED | Path: {Path} | Query: {QueryString}",
                Request.Path,
                Request.QueryString.ToString());
                return Redirect("~/");
            }
        }

        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<IActionResult> Logout()
        {
            // Only authenticated users start a logout exchange; anyone else is sent to the root.
            if (!User.Identity.IsAuthenticated)
            {
                return Redirect(Url.Content("~/"));
            }

            var binding = new Saml2PostBinding();
            // The local session is deleted before the logout request is bound and posted to the
            // identity provider.
            var saml2LogoutRequest = await new Saml2LogoutRequest(config, User).DeleteSession(HttpContext);
            return binding.Bind(saml2LogoutRequest).ToActionResult();
        }

        [Route("~/[controller]/[action]")]
        public IActionResult LoggedOut()
        {
            var binding = new Saml2PostBinding();

            // Reads the provider's logout response. The result is not checked, and the user is
            // redirected to the root.
            binding.Unbind(Request.ToGenericHttpRequest(), new Saml2LogoutResponse(config));
            return Redirect(Url.Content("~/"));
        }

        /// <summary>
        /// No HTTP method attribute is set, so this route accepts any verb the identity provider
        /// uses.
        /// </summary>
        [Route("~/[controller]/[action]")]
        public async Task<IActionResult> SingleLogout()
        {
            var requestBinding = new Saml2PostBinding();
            var logoutRequest = new Saml2LogoutRequest(config, User);
            Saml2StatusCodes status;
            try
            {
                requestBinding.Unbind(Request.ToGenericHttpRequest(), logoutRequest);
                status = Saml2StatusCodes.Success;
                // The session is deleted only after the incoming request has been unbound. If
                // DeleteSession throws, the status set just above is replaced by RequestDenied.
                await logoutRequest.DeleteSession(HttpContext);
            }
            catch (Exception)
            {
                status = Saml2StatusCodes.RequestDenied;
            }

            var responseBinding = new Saml2PostBinding();
            // Relay state and InResponseTo are copied from the incoming request so the provider
            // can match this response to its logout request.
            responseBinding.RelayState = requestBinding.RelayState;
            var saml2LogoutResponse = new Saml2LogoutResponse(config)
            {
                InResponseToAsString = logoutRequest.IdAsString,
                Status = status,
            };
            return responseBinding.Bind(saml2LogoutResponse).ToActionResult();
        }
    }
}
