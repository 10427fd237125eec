/*
 * Calls two page helpers directly, with no web host: the CheckSessionAttribute's handler-executing
 * hook and the JsonStringModelBinder. Each test builds a DefaultHttpContext by hand. The in-memory
 * Session below supplies the session feature for the attribute, while a query string and a body
 * stream feed the binder. Results are read straight from the filter context's Result and the
 * binding context's Result.
 */
using System.Text;
using LordeFen.Web.Pages.Pages;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Session;
using Xunit;

namespace LordeFen.Tests.Pages
{
    public class ExaminationPagesTests
    {
        /// <summary>
        /// Keeps byte arrays in a dictionary, always reports itself available, and does nothing on
        /// load or commit, so whatever the test stores is exactly what the attribute reads back.
        /// </summary>
        private sealed class Session : ISession
        {
            private readonly Dictionary<string, byte[]> values = new();
            public bool IsAvailable => true;
            public string Id => "test";
            public IEnumerable<string> Keys => values.Keys;
            public void Clear() => values.Clear();
            public Task CommitAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public Task LoadAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;
            public void Remove(string key) => values.Remove(key);
            public void Set(string key, byte[] value) => values[key] = value;
            public bool TryGetValue(string key, out byte[] value) => values.TryGetValue(key, out value);
        }

        /// <summary>
        /// A report criteria page marked [CheckSession] sends a request without a signed-in session to the login page.
        /// </summary>
        [Theory]
        [InlineData(null, true)]
        [InlineData("S-1", false)]
        public void CheckSession_sends_requests_without_a_session_to_login(string sessionId, bool redirected)
        {
            var http = new DefaultHttpContext();
            var session = new Session();
            // SetString UTF-8 encodes the text and stores it through Set; for the null row no
            // SessionID key exists, which is the row expected to redirect.
            if (sessionId != null) session.SetString("SessionID", sessionId);
            // HttpContext.Session is served from ISessionFeature, so setting the feature is how
            // the attribute sees this session.
            http.Features.Set<ISessionFeature>(new SessionFeature { Session = session });
            var pageContext = new PageContext(new ActionContext(http, new RouteData(), new CompiledPageActionDescriptor()));
            // The context gets an empty filter list, no handler method, no arguments and a bare
            // object as the handler instance; only its Result is checked afterwards.
            var context = new PageHandlerExecutingContext(pageContext, new List<IFilterMetadata>(), null, new Dictionary<string, object>(), new object());

            // Calling the hook outside the pipeline shows its decision only through
            // context.Result, which is the value that would short-circuit the handler.
            new CheckSessionAttribute().OnPageHandlerExecuting(context);

            // For the null row, Result must be a RedirectResult whose Url ends in the login path;
            // for "S-1", Result stays null, so the handler would run.
            if (redirected)
                Assert.EndsWith("/Pages/BaseFramework/Security/Login", Assert.IsType<RedirectResult>(context.Result).Url);
            else
                Assert.Null(context.Result);
        }

        /// <summary>
        /// The JSON text a criteria handler receives: the named query value, else the request body.
        /// </summary>
        [Theory]
        [InlineData("?Obj=%7B%22a%22%3A1%7D", "", "{\"a\":1}")]
        [InlineData("", "{\"b\":2}", "{\"b\":2}")]
        public async Task JsonStringModelBinder_binds_the_query_value_or_else_the_body(string query, string body, string expected)
        {
            var http = new DefaultHttpContext();
            // In the first row, the query "?Obj=%7B%22a%22%3A1%7D" decodes to {"a":1} and the body
            // is empty; in the second row there is no query and the body carries {"b":2}.
            http.Request.QueryString = new QueryString(query);
            http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
            var metadata = new EmptyModelMetadataProvider().GetMetadataForType(typeof(object));
            // The value provider sees only the query under the model name "Obj", so the body can
            // reach the binder only through the HttpContext request stream.
            var binding = DefaultModelBindingContext.CreateBindingContext(new ActionContext(http, new RouteData(), new ActionDescriptor()),
                new QueryStringValueProvider(BindingSource.Query, http.Request.Query, System.Globalization.CultureInfo.InvariantCulture),
                metadata, new BindingInfo(), "Obj");

            await new JsonStringModelBinder().BindModelAsync(binding);

            // The model is compared as plain text, so the JSON must come back unparsed.
            Assert.Equal(expected, binding.Result.Model);
        }
    }
}
