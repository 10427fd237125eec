using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SupportScriptTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SupportScriptTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// Vaccine Type Create's Save sends Code, Title, VaccineMasterId and the dose grid (VaccineTypeMasterDetailList) as
        /// SaveOrUpdate reads them, and reaches VaccineTypeMasterCommon.CreateOrUpdateVaccineTypeMaster.
        /// </summary>
        [Fact]
        public async Task Vaccine_type_create_save_sends_the_type_and_its_dose_rows()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Support/Vaccination/VaccineTypeMaster/Create";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            Assert.All(new[] { "Code", "Title", "VaccineMasterId", "VaccineTypeMasterDetailList" }, key => Assert.True(body.ContainsKey(key), key));
            body["Code"] = "VT1";
            body["Title"] = "Hepatitis B";
            body["VaccineMasterId"] = "2";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, page.Control("SaveOrUpdate").GetAttributeValue("data-handler", ""), body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.True(errors.Reached("VaccineTypeMasterCommon.CreateOrUpdateVaccineTypeMaster"), string.Join(" | ", errors.Events.Select(e => e.Exception?.Message)));
        }

        /// <summary>
        /// Health Document Upload's Delete Document, which the script posts as a form with the form's token, reaches the
        /// document's delete for a user with the delete right; a plain GET of that handler (a link followed from another
        /// site) does not.
        /// </summary>
        [Fact]
        public async Task Health_document_delete_is_a_post_with_the_token_and_a_get_deletes_nothing()
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });
            var client = store.Client(factory);
            const string url = "/Pages/Support/HealthLibrary/HealthDocumentUpload/Update";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/Support/Vaccination/VaccineTypeMaster/Create")).Content.ReadAsStringAsync());

            var errors = ErrorSink.Capture();
            await client.GetAsync(url + "?handler=DeleteDocument&docId=7");
            Assert.False(errors.Reached("HealthLibraryDB.DeleteHealthDocument"));

            errors = ErrorSink.Capture();
            await client.PostAsync(url + "?handler=DeleteDocument", new MultipartFormDataContent { { new StringContent("7"), "docId" }, { new StringContent(form["__RequestVerificationToken"]), "__RequestVerificationToken" } });
            Assert.True(errors.Reached("HealthLibraryDB.DeleteHealthDocument"));
        }
    }
}
