using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace LordeFen.Tests.Web
{
    /// <summary>
    /// Starts the web program in-process from its content root, where Program reads
    /// appsettings.json from the current directory.
    /// </summary>
    public class WebStartFactory : WebApplicationFactory<LordeFen.Web.Startup>
    {
        public static readonly string ContentRoot = FindContentRoot();

        public WebStartFactory()
        {
            Directory.SetCurrentDirectory(ContentRoot);
        }

        private static string FindContentRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "006_LordeFenWeb", "src", "appsettings.json")))
                dir = dir.Parent;
            return Path.Combine(dir!.FullName, "006_LordeFenWeb", "src");
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(ContentRoot);
        }
    }

    public class WebStartTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public WebStartTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        [Fact]
        public async Task Root_leads_to_the_login_screen_in_its_layout()
        {
            var client = factory.CreateClient();

            var response = await client.GetAsync("/");
            var html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal("/Pages/Baseframework/Security/Login", response.RequestMessage!.RequestUri!.AbsolutePath);
            Assert.Contains("<title>Login</title>", html);
            Assert.Contains("class=\"main-content\"", html);
            Assert.Contains("name=\"UserName\"", html);
        }

        [Fact]
        public async Task Login_without_a_database_shows_the_sql_client_message()
        {
            var client = factory.CreateClient();
            var page = await (await client.GetAsync("/Pages/BaseFramework/Security/Login")).Content.ReadAsStringAsync();
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;

            var response = await client.PostAsync("/Pages/BaseFramework/Security/Login", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = token,
                ["DefaultOrgId"] = "1",
                ["UserName"] = "admin",
                ["UserPassword"] = Common.EncryptString("secret"),
                ["StoreLocationId"] = "1"
            }));
            var html = await response.Content.ReadAsStringAsync();

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Matches("id=\"lblError\"[^>]*>[^<]*SQL Server", html);
        }

        [Theory]
        [InlineData("http://localhost", false)]
        [InlineData("http://intruder.example", true)]
        public async Task Host_validation_refuses_hosts_not_allowed(string baseAddress, bool refused)
        {
            var client = factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri(baseAddress), AllowAutoRedirect = false });

            var response = await client.GetAsync("/Pages/Common/Default");

            Assert.Equal(refused, response.StatusCode == HttpStatusCode.BadRequest);
        }

        [Theory]
        [InlineData("{\"Name\":\"text <b>bold</b>\"}", "HTML Tag are not allowed")]
        [InlineData("{\"Name\":\"=SUM(A1:A9)\"}", "Formula characters are not allowed")]
        [InlineData("{\"Name\":\"plain text\"}", null)]
        public async Task Input_validation_refuses_tags_and_formulas_in_json(string json, string reason)
        {
            var client = factory.CreateClient();

            var response = await client.PostAsync("/api/v1.0/Nothing/Here", new StringContent(json, Encoding.UTF8, "application/json"));
            var body = await response.Content.ReadAsStringAsync();

            if (reason == null)
                Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            else
            {
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Contains(reason, body);
            }
        }
    }
}
