/*
 * Adds AntiXssMiddleware to the request pipeline; its place among other Use calls decides which
 * requests it sees.
 */
using Microsoft.AspNetCore.Builder;

namespace LordeFen.Web.Middleware
{
    public static class AntiXssMiddlewareExtension
    {
        public static IApplicationBuilder UseAntiXssMiddleware(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<AntiXssMiddleware>();
        }

    }
}
