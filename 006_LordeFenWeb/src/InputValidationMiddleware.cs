using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;

namespace LordeFen.Web
{
    /// <summary>
    /// Rejects JSON POST, PUT and PATCH bodies with a string value that holds an HTML tag or starts
    /// with a formula character. A tag passes only inside well-formed XML free of dangerous
    /// elements. Excluded paths and all other requests pass through unchecked.
    /// </summary>
    public class InputValidationMiddleware
    {
        private readonly RequestDelegate _next;

        public InputValidationMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task InvokeAsync(HttpContext context)
        {
            if (SecurityMiddlewareOptions.ShouldSkip(context))
            {
                await _next(context);
                return;
            }
            var method = context.Request.Method;
            bool isDataReceivingMethod =
                    HttpMethods.IsPost(method) ||
                    HttpMethods.IsPut(method) ||
                    HttpMethods.IsPatch(method);

            if (context.Request.HasJsonContentType() && isDataReceivingMethod)
            {
                // Buffering lets the body be read here and again by model binding.
                context.Request.EnableBuffering();

                // leaveOpen is true, so disposing the reader does not close the request body.
                using (StreamReader reader = new StreamReader(context.Request.Body, Encoding.UTF8, false, -1, true))
                {
                    var str = await reader.ReadToEndAsync();

                    // Rewound before any decision, so the next component reads from the start.
                    context.Request.Body.Position = 0;

                    if (!string.IsNullOrWhiteSpace(str))
                    {
                        string decryptedJson = str;

                        // The request body may be a JSON-quoted encrypted string. If it
                        // can't be unquoted and decrypted, the raw body is scanned instead.
                        string? payload = null;
                        try
                        {
                            payload = JsonConvert.DeserializeObject<string>(str);
                        }
                        catch (JsonReaderException)
                        {
                            payload = null;
                        }

                        if (!string.IsNullOrWhiteSpace(payload))
                        {
                            try
                            {
                                // The decrypted text replaces the raw body only when it is
                                // non-blank.
                                string candidate = LordeFen.Core.Common.Common.DecryptAPIString_unicode(payload);

                                if (!string.IsNullOrWhiteSpace(candidate))
                                {
                                    decryptedJson = candidate;
                                }
                            }
                            catch
                            {
                                // Payload was not Base64-encoded ciphertext — scan it as plain text.
                            }
                        }

                        // Bodies that are not valid JSON after the decrypt attempt are passed on
                        // unscanned.
                        if (!string.IsNullOrWhiteSpace(decryptedJson) && IsValidJson(decryptedJson))
                        {
                            string? violation = FindViolation(decryptedJson);

                            if (violation is not null)
                            {
                                await WriteRejectionAsync(context, violation);
                                return;
                            }
                        }
                    }
                }
            }

            await _next(context);
        }

        /// <summary>
        /// A quoted string only counts as valid when its content is JSON too. A body of "\"hello\""
        /// is therefore invalid and never scanned.
        /// </summary>
        public static bool IsValidJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }

            try
            {
                JToken token = JToken.Parse(json);

                if (token.Type == JTokenType.String)
                {
                    // Handle cases where the JSON contains a quoted string (e.g., "{\"key\":\"value\"}")
                    string innerJson = token.ToString();
                    // The result is discarded; only whether parsing succeeds matters.
                    JToken.Parse(innerJson);
                }

                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>
        /// Walks every JSON token in the payload and returns a reason string for the
        /// first value that carries an injection payload, no matter how deeply
        /// it is nested. Returns null when the payload is clean.
        /// </summary>
        private string? FindViolation(string json)
        {
            try
            {
                // When the body is a quoted JSON string, the root is a string token and is checked
                // as one value.
                JToken? root = JsonConvert.DeserializeObject<JToken>(json);
                if (root is null)
                {
                    return null;
                }

                return ScanToken(root);
            }
            catch (JsonReaderException)
            {
                // Not parseable JSON — leave it to the form/model binding.
                return null;
            }
        }

        /// <summary>
        /// Recursively scans a token. Objects and arrays are descended regardless of
        /// nesting depth; every string value is checked for an HTML tag or a leading
        /// formula trigger character.
        /// </summary>
        private string? ScanToken(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        string? innerViolation = ScanToken(property.Value);

                        if (innerViolation is not null)
                        {
                            // Each enclosing object adds its property name, for example "address:
                            // city: HTML Tag are not allowed". Array items add no prefix.
                            return property.Name + ": " + innerViolation;
                        }
                    }
                    return null;

                case JTokenType.Array:
                    foreach (JToken item in (JArray)token)
                    {
                        string? innerViolation = ScanToken(item);

                        if (innerViolation is not null)
                        {
                            return innerViolation;
                        }
                    }
                    return null;

                case JTokenType.String:
                    // A JSON null string becomes empty and passes both checks.
                    string value = token.Value<string>() ?? string.Empty;

                    // Any HTML tag is rejected — but a fully well-formed XML string is the
                    // sole allowance, and must then pass the dangerous-tag scan.
                    if (HtmlTagRegex.IsMatch(value) && !IsWellFormedXml(value))
                    {
                        return "HTML Tag are not allowed";
                    }

                    // Only the first non-space character counts, so "  =SUM(A1)" is rejected and
                    // "a=b" is accepted. A minus passes only before a plain number, as in "-12.5".
                    string trimmed = value.TrimStart();
                    if (trimmed.Length > 0 && FormulaTriggerChars.Contains(trimmed[0])
                        && !(trimmed[0] == '-' && decimal.TryParse(trimmed, NumberStyles.Number, CultureInfo.InvariantCulture, out _)))
                    {
                        return "Formula characters are not allowed";
                    }

                    return null;

                // Numbers, booleans, nulls and strings that Newtonsoft parses as dates arrive here
                // and are not checked.
                default:
                    return null;
            }
        }

        /// <summary>
        /// A value is allowed only when it is fully well-formed XML: either an XML
        /// fragment, or a string containing one. Partial tags and malformed XML are rejected.
        /// </summary>
        private static bool IsWellFormedXml(string value)
        {
            // Text starting with "<" is parsed as XML directly. Any other text passes only if it
            // is JSON holding a safe XML string. For example, "text <b>x</b>" is neither and is
            // rejected.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            string trimmed = value.Trim();

            if (trimmed.StartsWith("<", StringComparison.Ordinal))
            {
                return IsSafeXml(trimmed);
            }

            // A string value may itself carry an XML fragment (e.g. JSON-encoded markup).
            try
            {
                JToken innerToken = JToken.Parse(trimmed);

                return ContainsSafeXml(innerToken);
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }

        /// <summary>True when any string value nested in the given token is an XML fragment.</summary>
        private static bool ContainsSafeXml(JToken token)
        {
            // True as soon as any nested string is an XML fragment that passes IsSafeXml.
            if (token.Type == JTokenType.String)
            {
                string? innerValue = token.Value<string>()?.Trim();

                return !string.IsNullOrWhiteSpace(innerValue)
                    && innerValue.StartsWith("<", StringComparison.Ordinal)
                    && IsSafeXml(innerValue);
            }

            bool found = false;
            foreach (JToken child in token.Children())
            {
                if (ContainsSafeXml(child))
                {
                    found = true;
                }
                else if (HtmlTagRegex.IsMatch(child.ToString()))
                {
                    return false;
                }
            }

            return found;
        }

        /// <summary>
        /// Returns true when the input is well-formed XML whose markup avoids
        /// dangerous tags (script/iframe/object/...). Anything that fails to
        /// parse — or that declares a DTD — is treated as unsafe.
        /// </summary>
        private static bool IsSafeXml(string xml)
        {
            // Prohibit makes any DOCTYPE throw, which counts as unsafe. A null resolver fetches no
            // external entities. Fragment allows several root elements and bare text.
            XmlReaderSettings settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                ConformanceLevel = ConformanceLevel.Fragment
            };
            try
            {
                using (StringReader stringReader = new StringReader(xml))
                using (XmlReader xmlReader = XmlReader.Create(stringReader, settings))
                {
                    while (xmlReader.Read())
                    {
                        // The check uses local names, ignoring case and prefix, so "x:SCRIPT" is
                        // also refused.
                        if (xmlReader.NodeType == XmlNodeType.Element &&
                            DangerousXmlTags.Contains(xmlReader.LocalName))
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            catch (XmlException)
            {
                return false;
            }
        }

        private async Task WriteRejectionAsync(HttpContext context, string reason)
        {
            // Status and content type are set on a response nothing has written to yet.
            context.Response.StatusCode = (int)HttpStatusCode.BadRequest;
            context.Response.ContentType = "application/json";

            string json = JsonConvert.SerializeObject(new
            {
                withError = "Invalid input detected.",
                Description = reason
            });

            await context.Response.WriteAsync(json);
        }

        // Any real HTML tag: `<` followed by a letter, `/`, or `!`.
        private static readonly Regex HtmlTagRegex =
            new Regex(@"<[a-zA-Z!/][^>]*>", RegexOptions.Compiled);

        // Leading characters that trigger formula execution in spreadsheet software.
        private static readonly char[] FormulaTriggerChars = new[] { '=', '+', '-', '@', '%', '\t', '\r' };

        // Elements that can execute code or pull in remote resources.
        private static readonly HashSet<string> DangerousXmlTags = new HashSet<string>(
            StringComparer.OrdinalIgnoreCase)
        {
            "script", "iframe", "object", "embed", "link",
            "style", "meta", "img", "svg", "form"
        };
    }
    /// <summary>
    /// Adds InputValidationMiddleware; where this call sits in the pipeline decides which requests
    /// it sees.
    /// </summary>
    public static class InputValidationMiddlewareExtensions
    {
        public static IApplicationBuilder UseInputValidation(this IApplicationBuilder builder)
        {
            return builder.UseMiddleware<InputValidationMiddleware>();
        }
    }

}
