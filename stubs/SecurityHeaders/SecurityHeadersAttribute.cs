// Stands in for SecurityHeadersAttribute and ContentSecurityPolicy of the Joonasw.AspNetCore.SecurityHeaders package.
using System;
using Microsoft.AspNetCore.Mvc.Filters;

namespace Joonasw.AspNetCore.SecurityHeaders
{
    public enum ContentSecurityPolicy
    {
        None,
        AspNetCoreDefault
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    public class SecurityHeadersAttribute : ResultFilterAttribute
    {
        public const string AspNetCoreDefaultPolicy =
            "default-src 'self'; script-src 'self' 'unsafe-inline'; style-src 'self' 'unsafe-inline'; img-src 'self' data:; object-src 'none'; frame-ancestors 'self'; base-uri 'self'; form-action 'self'";

        public ContentSecurityPolicy ContentSecurityPolicy { get; set; } = ContentSecurityPolicy.AspNetCoreDefault;

        public override void OnResultExecuting(ResultExecutingContext context)
        {
            var headers = context.HttpContext.Response.Headers;
            headers.TryAdd("X-Content-Type-Options", "nosniff");
            headers.TryAdd("X-Frame-Options", "SAMEORIGIN");
            headers.TryAdd("Referrer-Policy", "strict-origin-when-cross-origin");
            if (ContentSecurityPolicy == ContentSecurityPolicy.AspNetCoreDefault)
                headers.TryAdd("Content-Security-Policy", AspNetCoreDefaultPolicy);
            base.OnResultExecuting(context);
        }
    }
}
