/*
 * Lists path prefixes that InputValidationMiddleware passes on without scanning, plus a form field
 * name list.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Linq;

namespace LordeFen.Web
{
    public static class SecurityMiddlewareOptions
    {
        public static readonly string[] ExcludedPaths = new string[]
        {
            "/Pages/Baseframework/Security/Login",
            "/Pages/BaseFramework/Security/ForgotPassword",
            "/Pages/Baseframework/Security/ResetPassword",
            "/Pages/Baseframework/Security/TwoFactorAuthentication/Authorize"
        };

        public static readonly string[] ExcludedFormFields = new string[]
        {
            "__RequestVerificationToken"

        };

        public static bool ShouldSkip(HttpContext context)
        {
            // A null path becomes empty, which matches no entry.
            var path = context.Request.Path.Value ?? "";

            // Prefix match ignoring case, so "/pages/baseframework/security/login" and any longer
            // path starting with an entry, such as ".../LoginHelp", are skipped too.
            bool isExcluded =  ExcludedPaths.Any(p =>
                    path.StartsWith(p, StringComparison.OrdinalIgnoreCase));

            return isExcluded;
        }

    }

}
