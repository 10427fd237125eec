using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Session;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace LordeFen.Tests.Web
{
    /// <summary>
    /// Hands every request of the program one session, signed in as the login leaves it (SessionID, the user's
    /// profile, two-factor done), for the tests that open screens and call the API as a signed-in user.
    /// </summary>
    internal sealed class SignedInSessionStore : ISessionStore
    {
        public MemorySession Session { get; } = new MemorySession();

        public SignedInSessionStore(LoggedInUser user)
        {
            Session.SetString("SessionID", user.SessionId ?? "test");
            Session.SetObject("Security_UserProfile", user);
            Session.SetObject("Security_TwoFactorAuthenticated", true);
        }

        public ISession Create(string sessionKey, TimeSpan idleTimeout, TimeSpan ioTimeout, Func<bool> tryEstablishSession, bool isNewSessionKey) => Session;

        /// <summary>A client of the program whose requests all run in this signed-in session.</summary>
        public HttpClient Client(WebStartFactory factory, bool followRedirects = false) =>
            factory.WithWebHostBuilder(b => b.ConfigureTestServices(s => s.AddSingleton<ISessionStore>(this)))
                .CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = followRedirects });

        /// <summary>The named inputs of a rendered page (checkboxes aside) with their values, as a browser posts them.</summary>
        public static Dictionary<string, string> FormFields(string html) =>
            Regex.Matches(html, "<input(?=[^>]*\\bname=\"([^\"]+)\")(?![^>]*type=\"checkbox\")(?:(?=[^>]*\\bvalue=\"([^\"]*)\"))?[^>]*>")
                .GroupBy(m => m.Groups[1].Value).ToDictionary(g => g.Key, g => WebUtility.HtmlDecode(g.First().Groups[2].Value));
    }

    /// <summary>Collects what the program logs, to see which data-access class a job reached (no SQL Server here).</summary>
    internal sealed class ErrorSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new();

        public void Emit(LogEvent logEvent) { lock (Events) Events.Add(logEvent); }

        public static ErrorSink Capture()
        {
            var sink = new ErrorSink();
            Log.Logger = new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger();
            return sink;
        }

        /// <summary>True when an error was logged from within the named member.</summary>
        public bool Reached(string member) => Events.Any(e => e.Exception?.StackTrace?.Contains(member) == true);
    }
}
