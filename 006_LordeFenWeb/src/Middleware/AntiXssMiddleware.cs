/*
 * Screens incoming requests for script-like text before the rest of the pipeline runs. Invoke
 * checks the path, then the URL-decoded query string, then the body, and the first hit ends the
 * request through RespondWithAnError with nothing downstream run. To read the body it swaps
 * Request.Body for an in-memory copy rewound to the start, so later components read the same
 * bytes, and it restores the original stream once the next component returns. The error body
 * object is built on the first rejection and reused after that.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Middleware
{
    /// <summary>
    /// Rejects a request when its path, query string or body contains a phrase from
    /// CrossSiteScriptingValidation, answering 400 with a JSON error. Multipart form posts skip
    /// the body check.
    /// </summary>
    public class AntiXssMiddleware
    {
        private readonly RequestDelegate _next;
        /// <summary>
        /// Built on the first rejection and kept for later ones; its ErrorCode is 500 while the
        /// response status is 400.
        /// </summary>
        private ErrorResponse _error;
        private readonly int _statusCode = (int)System.Net.HttpStatusCode.BadRequest;

        public AntiXssMiddleware(RequestDelegate next )
        {
            _next = next ?? throw new ArgumentNullException(nameof(next));
        }

        public async Task Invoke(HttpContext context)
        {
            // Multipart bodies, such as file uploads, are never buffered or scanned; only their
            // path and query string are checked before the next component.
            if (!CheckMultiPart(context))
            {

                //Check XSS in URL
                if (!string.IsNullOrWhiteSpace(context.Request.Path.Value))
                {
                    var url = context.Request.Path.Value;

                    if (CrossSiteScriptingValidation.IsDangerousString(url, out _))
                    {
                        await RespondWithAnError(context).ConfigureAwait(false);
                        return;
                    }
                }


                //Check XSS in query string
                if (!string.IsNullOrWhiteSpace(context.Request.QueryString.Value))
                {
                    // Decoded once here; IsDangerousString keeps decoding until the text stops
                    // changing.
                    var queryString = WebUtility.UrlDecode(context.Request.QueryString.Value);

                    if (CrossSiteScriptingValidation.IsDangerousString(queryString, out _))
                    {
                        await RespondWithAnError(context).ConfigureAwait(false);
                        return;
                    }
                }

                //Check xss in request Body
                var originalBody = context.Request.Body;

                try
                {

                    // Replaces Request.Body with the buffer as a side effect.
                    var requestBody = await ReadRequestBody(context);

                    if (CrossSiteScriptingValidation.IsDangerousString(requestBody, out _))
                    {
                        await RespondWithAnError(context).ConfigureAwait(false);
                        return;
                    }

                    await _next(context).ConfigureAwait(false);

                }
                finally
                {

                    // Runs on rejection and on success, so the original stream is back in place
                    // whenever this middleware returns.
                    context.Request.Body = originalBody;

                }
            }
            else
            {

                // Same path and query checks as above in one condition; the body is left unread.
                if ((!string.IsNullOrWhiteSpace(context.Request.Path.Value) && CrossSiteScriptingValidation.IsDangerousString(context.Request.Path.Value, out _))
                    || (!string.IsNullOrWhiteSpace(context.Request.QueryString.Value) && CrossSiteScriptingValidation.IsDangerousString(WebUtility.UrlDecode(context.Request.QueryString.Value), out _)))
                {
                    await RespondWithAnError(context).ConfigureAwait(false);
                    return;
                }

                await _next(context).ConfigureAwait(false);

            }
        }


        #region Utilities
        /// <summary>
        /// Case-sensitive and needs the semicolon: "multipart/form-data; boundary=x" counts, but a
        /// bare "multipart/form-data" is buffered and scanned like any other body.
        /// </summary>
        private static bool CheckMultiPart(HttpContext context)
        {

            if ((context is not null && context.Request is not null) && context.Request.ContentType != null && context.Request.ContentType.Contains("multipart/form-data;"))
            {

                return true;

            }
            return false;
        }

        /// <summary>
        /// Copies the whole body into memory before any check, whatever its size.
        /// </summary>
        private static async Task<string> ReadRequestBody(HttpContext context)
        {

            var buffer = new MemoryStream();

            await context.Request.Body.CopyToAsync(buffer);

            context.Request.Body = buffer;

            // Rewinds the buffer so the reader starts at the first byte.
            buffer.Position = 0;

            var encoding = Encoding.UTF8;

            // Read as UTF-8; the reader is not disposed, which would also close the buffer now
            // serving as Request.Body.
            var requestBody = await new StreamReader(buffer, encoding).ReadToEndAsync();

            // Rewinds again so the next component reads the body from the start.
            context.Request.Body.Position = 0;

            return requestBody;
        }

        private async Task RespondWithAnError(HttpContext context)
        {

            // Clear drops headers and any buffered body; it throws if the response has already
            // started.
            context.Response.Clear();

            // Adds the P3P header through the CrossSiteScriptingValidation extension.
            context.Response.Headers.AddHeaders();

            context.Response.ContentType = "application/json; charset=utf-8";

            context.Response.StatusCode = _statusCode;

            _error ??= new ErrorResponse()
            {
                Description = "Xss Attack Found By AntiXssMiddleware",
                ErrorCode = 500
            };

            await context.Response.WriteAsync(CrossSiteScriptingValidation.ToJSON(_error));

        }

        #endregion Utilities
    }

}
