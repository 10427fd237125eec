/*
 * Checks that Reset User Password, fed a row drawn the way the page's script draws it, reaches the
 * role save. It renders the page through a handlerless post and serializes an EmployeePassword
 * with the app's own JSON settings. It then runs the view's inline script under node, with a
 * stubbed document and MutationObserver, so that the script renames the fields. The renamed names,
 * paired with the serialized values plus a RoleId, make up the DataList row that is posted.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class EmployeePasswordScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public EmployeePasswordScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// A row that Search draws from the program's camelCase answer (a field named after each column, as site.js
        /// draws it), renamed by the view's own script and given a role, makes "Reset User Password" send Id,
        /// EmployeeId, TypeId and RoleId as OnPostResetUserPasswordAsync reads them, so it reaches the role save.
        /// </summary>
        [Fact]
        public async Task Employee_password_reset_of_a_drawn_row_reaches_the_role_save()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            // The configuration list is put in the session before the client is built from the
            // store, so the page finds Security.IsEnableStrongPassword set to false.
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Security.IsEnableStrongPassword"] = "false" });
            var client = store.Client(factory);
            const string url = "/Pages/BaseFramework/Security/EmployeePassword";
            // Its OnGet reads SQL Server; a post that names no handler renders the view alone.
            string token = new ScriptCall(await (await client.GetAsync("/Pages/BaseFramework/Utilities/ImportAsset/Index")).Content.ReadAsStringAsync()).Token;
            string html = await (await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { ["__RequestVerificationToken"] = token }))).Content.ReadAsStringAsync();
            var page = new ScriptCall(html);
            // The settings come from the running app, so the property names match the program's
            // answer rather than the C# names.
            var settings = factory.Services.GetRequiredService<IOptions<MvcNewtonsoftJsonOptions>>().Value.SerializerSettings;
            var record = JObject.FromObject(new EmployeePassword { Id = 5, EmployeeId = 7, TypeId = 1 }, JsonSerializer.Create(settings));
            // Node gets the view's first inline script and the property names as arguments. The
            // stub returns those names as the page's fields and keeps the observer callback, which
            // is called once after the script runs so that its renaming takes effect. The
            // resulting names are then printed as JSON.
            var node = Process.Start(new ProcessStartInfo("node", new[] { "-e",
                "let seen; global.MutationObserver = class { constructor(f) { seen = f; } observe() { } };" +
                "const fields = JSON.parse(process.argv[2]).map(name => ({ name }));" +
                "global.document = { getElementById: () => ({}), querySelectorAll: () => fields };" +
                "eval(process.argv[1]); if (seen) seen(); process.stdout.write(JSON.stringify(fields.map(f => f.name)));",
                Regex.Match(html, @"<script>([\s\S]*?)</script>").Groups[1].Value, new JArray(record.Properties().Select(p => p.Name)).ToString() }) { RedirectStandardOutput = true })!;
            var names = JArray.Parse(node.StandardOutput.ReadToEnd()).Select(n => (string)n).ToList();
            node.WaitForExit();
            // Names and values are paired by position, so the script must keep the fields in
            // order. Booleans stay JSON booleans and every other value is sent as text.
            var row = new JObject(names.Zip(record.Properties(), (name, p) => new JProperty(name, p.Value.Type == JTokenType.Boolean ? p.Value : p.Value.ToString()))) { ["RoleId"] = "3" };
            var body = page.Body();
            body["DataList"] = new JArray(row);
            var errors = ErrorSink.Capture();

            await page.Send(client, url, "ResetUserPassword", page.BodyFor("ResetUserPassword", body));

            Assert.All(new[] { "Id", "EmployeeId", "TypeId", "RoleId" }, key => Assert.True(row.ContainsKey(key), key));
            Assert.True(errors.Reached("EmployeePasswordDB.CreateEmployeeRole"), string.Join(" | ", errors.Events.Select(e => e.RenderMessage())));
        }
    }
}
