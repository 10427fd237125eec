using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.WebUtilities;
using Xunit;
using Common = LordeFen.Core.Common.Common;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class AlertExaminationSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public AlertExaminationSaveTests(WebStartFactory factory) => this.factory = factory;

        private HttpClient Client() =>
            new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

        /// <summary>
        /// Safety Alert Setting's Save for a chosen event goes back to the screen with that event under the name its
        /// GET reads (_event), so the screen opens on the same event.
        /// </summary>
        [Fact]
        public async Task Safety_alert_setting_save_goes_back_to_the_chosen_event()
        {
            var client = Client();
            const string url = "/Pages/Components/Alert/SafetyAlertSetting/Index";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["EventId"] = "5";

            var response = await client.PostAsync(url + "?handler=SafetyPermission", new FormUrlEncodedContent(form));

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            var location = new Uri(client.BaseAddress!, response.Headers.Location!);
            var query = QueryHelpers.ParseQuery(location.Query);
            Assert.True(query.ContainsKey("_event"), location.ToString());
            Assert.Equal("5", Common.Decode(query["_event"]!));
        }

        /// <summary>
        /// A signed-in user who may open LLM Configuration (its menu link carries hdnNavId) but has no right to create or
        /// edit there, posting a filled create or update form anyway, is refused before the save reaches its data class.
        /// </summary>
        [Theory]
        [InlineData("Create?hdnNavId=1")]
        [InlineData("Update?hdnNavId=1&Id=")]
        public async Task Llm_configuration_save_without_the_right_reaches_no_data_class(string page)
        {
            var client = SignedInSessionStore.WithReadRightOnly(((int)ClinicalInformationScreenId.Examination.LLMConfiguration, (int)TaskId.Examination.LLMConfiguration)).Client(factory);
            string url = "/Pages/Examination/LLMConfiguration/" + page + (page.EndsWith("=") ? Uri.EscapeDataString(Common.Encode("3")) : "");
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            form["ModelProvider"] = "OpenAI";
            form["ModelName"] = "gpt";
            form["APIKey"] = "key";
            form["LLMReferenceId"] = "1";
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached("AddOrUpdateLLMConfig"));
        }

        /// <summary>
        /// General Template Parameter's Update Not Default, posted by a user who may open the screen but has no right to
        /// edit there, sets no parameter: the job stops before its procedure.
        /// </summary>
        [Fact]
        public async Task General_template_parameter_not_default_without_the_right_updates_nothing()
        {
            var client = SignedInSessionStore.WithReadRightOnly(((int)ClinicalInformationScreenId.Examination.GeneralTemplateParameter, (int)TaskId.Examination.GeneralTemplateParameter)).Client(factory);
            const string url = "/Pages/Examination/GeneralTemplateParameter/Index?hdnNavId=1";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync(url + "&handler=UpdateNotDefault", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["GeneralTemplateId"] = "3",
                ["_listParameterRange[0].Id"] = "7",
                ["_listParameterRange[0].IsNotDefault"] = "true"
            }));

            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached("OnPostUpdateNotDefault"));
        }
    }
}
