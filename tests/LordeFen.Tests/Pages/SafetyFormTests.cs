using System.Net;
using System.Text.RegularExpressions;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class SafetyFormTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public SafetyFormTests(WebStartFactory factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// The injury form's Save button carries the name its handler tests (Request.Form["Save"]), so posting the
        /// rendered form with an injury date after today reaches the handler's date check and shows its message.
        /// </summary>
        [Fact]
        public async Task Injury_form_posted_with_a_future_date_shows_the_handlers_date_message()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory, followRedirects: true);
            const string url = "/Pages/Safety/Incident/InjuryForm/Update";
            string page = await client.GetStringAsync(url);
            string form = Regex.Match(page, "<form id=\"form1\".*?</form>", RegexOptions.Singleline).Value;
            var fields = SignedInSessionStore.FormFields(form);
            var save = Regex.Match(form, "<button type=\"submit\" name=\"([^\"]+)\" value=\"([^\"]+)\"[^>]*>Save</button>");

            Assert.True(save.Success);
            Assert.Contains("__RequestVerificationToken", fields.Keys);
            Assert.Contains("EmployeeCode", fields.Keys);
            Assert.Contains("IncidentDateTime", fields.Keys);
            fields["EmployeeCode"] = "E1";
            fields["IncidentDateTime"] = DateTime.Today.AddDays(2).ToString("yyyy-MM-dd");
            fields[save.Groups[1].Value] = save.Groups[2].Value;

            var response = await client.PostAsync(url, new FormUrlEncodedContent(fields));

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("Future date is not allowed in injury date", await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The injury form's Update link is checked for an id that Encode made: a list's Edit link (id and hdnNavId) opens
        /// the form, and an id that no Encode made goes to MyDashboard.
        /// </summary>
        [Fact]
        public async Task Injury_form_opens_from_an_encoded_link_and_refuses_another_id()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);
            const string url = "/Pages/Safety/Incident/InjuryForm/Update?Id=";

            var opened = await client.GetAsync(url + LordeFen.Core.Common.Common.Encode("7") + "&hdnNavId=3");
            var refused = await client.GetAsync(url + "7!");

            Assert.Equal(HttpStatusCode.OK, opened.StatusCode);
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            Assert.EndsWith("/main/baseframework/MyDashboard", refused.Headers.Location!.ToString());
        }

        /// <summary>
        /// A user who may open the injury form, incident listing, permit template and observation screens but holds only
        /// their read right is refused when a delete or create handler is called anyway: its data job is never reached.
        /// </summary>
        [Theory]
        [InlineData("POST", "Incident/InjuryForm/Update?Id={0}&handler=Delete", "UpdateModel.OnPostDelete")]
        [InlineData("POST", "Incident/IncidentListing/Index?incidentid={0}&handler=CreateLog", "CreateIncidentListAccident")]
        [InlineData("POST", "Permit/PermitTemplateMaster/Update?TemplateMasterId=3&handler=DeleteTemplateMaster", "DeletePermitTemplateMaster")]
        [InlineData("GET", "Incident/Observation/Update?ActionDetailsId=3&handler=DeleteActionDetails", "OnGetDeleteActionDetails")]
        [InlineData("GET", "Incident/Observation/Update?DELId=3&handler=DocumentDelete", "OnGetDocumentDelete")]
        public async Task Delete_or_create_without_the_right_reaches_no_data_job(string method, string page, string member)
        {
            var client = SignedInSessionStore.WithReadRightOnly(
                ((int)SafetyScreenId.Incident.InjuryForm, (int)TaskId.Incident.InjuryForm),
                ((int)SafetyScreenId.Incident.IncidentListing, (int)TaskId.Incident.IncidentListing),
                ((int)SafetyScreenId.Permit.PermitTemplateMaster, (int)TaskId.Permit.PermitTemplateMaster),
                ((int)SafetyScreenId.Incident.Observation, (int)TaskId.Incident.Observation)).Client(factory);
            string id = Uri.EscapeDataString(LordeFen.Core.Common.Common.Encode("3"));
            var form = SignedInSessionStore.FormFields(await client.GetStringAsync("/Pages/Safety/Incident/InjuryForm/Update?Id=" + id));
            var errors = ErrorSink.Capture();

            var request = new HttpRequestMessage(new HttpMethod(method), "/Pages/Safety/" + string.Format(page, id));
            if (method == "POST")
                request.Content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                    ["DetailHiddenField"] = "3"
                });
            var response = await client.SendAsync(request);

            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// A worker profile posted back with the day-first date of birth that its screen shows passes the date check and
        /// reaches its save (which, with no database here, fails and logs), rather than failing at the check.
        /// </summary>
        [Fact]
        public async Task Worker_profile_posted_with_its_shown_date_of_birth_reaches_the_save()
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);
            var form = SignedInSessionStore.FormFields(await client.GetStringAsync("/Pages/Safety/Incident/InjuryForm/Update"));
            var errors = ErrorSink.Capture();

            await client.PostAsync("/Pages/Safety/Permit/WorkerProfile/Update", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["HiddenId"] = "4",
                ["FirstName"] = "Asha",
                ["LastName"] = "Rao",
                ["DOB"] = "25/12/1990"
            }));

            Assert.True(errors.Reached("CreateOrUpdateData"));
        }

        /// <summary>
        /// The HIRA and permit-approval employee look-ups called with no employee code answer (an empty employee) instead of
        /// failing with a server error.
        /// </summary>
        [Theory]
        [InlineData("Hira/Create?handler=EmpMultiCodeChange")]
        [InlineData("Permit/ApprovePermit/Index?handler=EmployeeDetails")]
        public async Task Employee_look_up_without_a_code_answers_an_empty_employee(string page)
        {
            var client = new SignedInSessionStore(new LoggedInUser { UserId = 2, OrgId = 1, LocationId = 1, StoreLocationId = 1, SessionId = "S-1" }).Client(factory);

            var response = await client.GetAsync("/Pages/Safety/" + page);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }
    }
}
