/*
 * Turns an unhandled exception into a JSON problem response with status 500. UseCustomErrors adds
 * WriteExceptionResponse to the pipeline. That method reads the exception stored by ASP.NET Core's
 * IExceptionHandlerFeature, builds a ProblemDetails from it, logs it with Serilog and writes it as
 * JSON. When the feature or its error is absent, no body is written.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using Serilog;
using System.Diagnostics;

namespace LordeFen.Portal.Portal.Entity
{
    public static class CustomErrorHandler
    {
        public static void UseCustomErrors(this IApplicationBuilder app, IHostEnvironment environment)
        {
            // WriteExceptionResponse does not call next, so requests reaching this component go no
            // further down the pipeline.
            app.Use(WriteExceptionResponse);
        }

        public static Task WriteExceptionResponse(HttpContext httpContext, Func<Task> next)
        {
            // Passes includeDetails as true, so responses carry the exception message in Title and
            // ex.ToString() in Detail.
            return WriteResponse(httpContext, true);
        }

        private async static Task WriteResponse(HttpContext httpContext, bool includeDetails)
        {
            try
            {
                await Task.Run(async () =>
                {
                    var exceptionHandlerPathFeature = httpContext.Features.Get<IExceptionHandlerFeature>();
                    var ex = exceptionHandlerPathFeature?.Error;

                    if (ex != null)
                    {
                        // For an exception with message "Timeout", Title becomes "An error
                        // occured: Timeout"; with includeDetails false it would be "An error
                        // occured" and Detail null.
                        var title = includeDetails ? "An error occured: " + ex.Message : "An error occured";
                        var details = includeDetails ? ex.ToString() : null;

                        var problem = new ProblemDetails
                        {
                            Status = StatusCodes.Status500InternalServerError,
                            Title = title,
                            Detail = details
                        };

                        // Takes the current Activity id first and falls back to the context's
                        // TraceIdentifier; it appears as a "traceId" member of the JSON body.
                        var traceId = Activity.Current?.Id ?? httpContext?.TraceIdentifier;
                        if (traceId != null)
                        {
                            problem.Extensions["traceId"] = traceId;
                        }
                        Log.Error(problem.Title, problem.Detail);
                        httpContext.Response.StatusCode = StatusCodes.Status500InternalServerError;
                        await httpContext.Response.WriteAsJsonAsync(problem);
                    }
                });
            }
            catch (Exception e)
            {
                // Any failure while building or writing the response is logged and swallowed, so
                // the returned task completes normally.
                Log.Error(e, e.Message);
            }
        }
    }
}
