/*
 * Rejects requests whose Host header names a host outside a configured list. The extension adds
 * ValidateHostMiddleware to the pipeline; the middleware reads the list once when built and checks
 * each request against it before passing it on.
 */
using Microsoft.AspNetCore.Builder;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace LordeFen.Web
{
    public static class MiddlewareExtensions
    {
        public static IApplicationBuilder UseValidateHostMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<ValidateHostMiddleware>();
        }
    }

    public class ValidateHostMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ValidateHostMiddleware> _logger;
        private readonly HashSet<string> _validHosts;

        public ValidateHostMiddleware(RequestDelegate next, ILogger<ValidateHostMiddleware> logger,
                IConfiguration configuration)
        {
            _next = next;
            _logger = logger;

            // Comma-separated and not trimmed, so "a.com, b.com" stores " b.com" and b.com is
            // refused. A missing key leaves host null and Split throws when the middleware is
            // built.
            var host = configuration.GetValue<string>("AppSettings:AllowedHosts");
            _validHosts = new HashSet<string>(host.Split(','), StringComparer.OrdinalIgnoreCase);
        }

        public async Task InvokeAsync(HttpContext context)
        {

            // Host.Host has no port, so "example.com:8443" is compared as "example.com"; case is
            // ignored.
            if (!_validHosts.Contains(context.Request.Host.Host))
            {
                _logger.LogWarning($"Invalid host attempted: {context.Request.Host}");
                // 400 with an empty body; the pipeline stops here.
                context.Response.StatusCode = 400;
                return;
            }

            await _next(context);
        }
    }



}
