/*
 * Exercises the Support screens' page models through the test web host, with a session store that
 * stands in for the signed-in user. One test calls the asset check report's static parameter
 * builder directly. The others fetch a rendered page first, so that its antiforgery token and
 * script calls can be reused, and then post or GET a handler. They judge the result by the status
 * code, by which data members an ErrorSink capture saw reached, or by what the handler left in the
 * session.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceAssetChecks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LordeFen.Tests.Pages
{
    /// <summary>
    /// In xUnit, classes that share the "Controllers" collection never run in parallel with one
    /// another, so the error captures and session state of one test do not interleave with those of
    /// another.
    /// </summary>
    [Collection("Controllers")]
    public class SupportScreensTests : IClassFixture<WebStartFactory>
    {
        /// <summary>
        /// IClassFixture gives every test in this class one shared factory, and with it one test
        /// host.
        /// </summary>
        private readonly WebStartFactory factory;

        public SupportScreensTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// The ambulance asset check report takes the date range only for a configured (day/week)
        /// template, and heads the report with the HTML-encoded ambulance, year and month codes.
        /// </summary>
        [Theory]
        [InlineData(false, "@rAmbulanceId,@rCheckYear,@rCheckMonth,@rBuilder1,@rBuilder2")]
        [InlineData(true, "@rAmbulanceId,@rCheckYear,@rCheckMonth,@rFromDate,@rToDate,@rBuilder1,@rBuilder2")]
        public void Asset_check_report_parameters_follow_the_template_kind(bool isConfig, string expectedNames)
        {
            // The "AMB<1>" ambulance code is there to show the HTML encoding in @rBuilder1. The
            // last argument picks between the two parameter lists.
            var parameters = IndexModel.GetParameters(4, 2026, 12, "AMB<1>", "2026", "Dec", "2026-12-01", "2026-12-31", isConfig);

            // Names are joined in their returned order, so an extra name, a missing name or a
            // reordered list all fail the test. The config case adds @rFromDate and @rToDate after
            // @rCheckMonth.
            Assert.Equal(expectedNames, string.Join(",", parameters.Select(p => p.Name)));
            // Traced: the "AMB<1>" passed in comes back as "AMB&lt;1&gt;", while the year "2026"
            // and month "Dec" pass through unchanged, each behind its bold label and followed by
            // <br>.
            Assert.Equal("<b>Ambulance Code : </b>AMB&lt;1&gt;<br><b>Check Year : </b>2026<br><b>Check Month : </b>Dec<br>",
                parameters.Single(p => p.Name == "@rBuilder1").Value);
        }

        /// <summary>
        /// A signed-in user who holds only the read right on these screens and posts a save or delete anyway (a
        /// form, the script's JSON or a GET, with the session's token) is refused before the job reaches its data
        /// class.
        /// </summary>
        [Theory]
        [InlineData("json", "Ergonomics/Update?handler=ErgonomicsEntryAddOrUpdate", "ErgonomicsEntryDB.ErgonomicsEntryAddOrUpdate")]
        [InlineData("form", "Ergonomics/Update?handler=Delete&Id={id}", "CommonUtilityDB.DeleteRecord")]
        [InlineData("form", "Other/AffiliatedServiceMaster/Create?hdnNavId=1", "ConnectTypeMasterDB.InsertAffiliatedServiceMaster")]
        [InlineData("form", "Other/AmbulanceLog/Update?handler=Delete&Id={id}", "AmbulanceLogDB.DeleteAmbulanceLog")]
        [InlineData("form", "Other/AmbulanceMaster/Update?handler=Delete&Id=1", "CommonUtilityDB.DeleteRecord")]
        [InlineData("get", "Other/BioMedicalWaste/Update?handler=DocumentDelete&DELId=1", "UpdateModel.OnGetDocumentDelete")]
        [InlineData("get", "Other/HealthCounselling/Update?handler=Delete&_connectid=1", "HealthCounsellingDB.DeleteHealthCounsellingRecord")]
        [InlineData("get", "Other/HealthCounselling/Update?handler=DocumentDelete&DELId=1", "UpdateModel.OnGetDocumentDelete")]
        [InlineData("form", "Other/VehicleMaster/Update?handler=Save", "VehicleMasterDB.CreateVehicleMaster")]
        [InlineData("form", "Other/VehicleMaster/Update?handler=Delete", "DeleteHelper.DeleteRecord")]
        public async Task Save_or_delete_without_the_right_reaches_no_data_class(string how, string url, string member)
        {
            // The session grants only the read right, on each of the seven screen and task pairs
            // that the inline cases post to.
            var store = SignedInSessionStore.WithReadRightOnly(
                ((int)SupportScreenId.Ergonomics.ErgonomicsEntry, (int)TaskId.Ergonomics.ErgonomicsEntry),
                ((int)SupportScreenId.Other.AffiliatedServiceMaster, (int)TaskId.Other.AffiliatedServiceMaster),
                ((int)SupportScreenId.Other.AmbulanceLog, (int)TaskId.Support.AmbulanceLog),
                ((int)SupportScreenId.Other.AmbulanceMaster, (int)TaskId.Support.AmbulanceMaster),
                ((int)SupportScreenId.Other.BioMedicalWaste, (int)TaskId.Support.BioMedicalWaste),
                ((int)SupportScreenId.Other.HealthCounselling, (int)TaskId.Support.HealthCounselling),
                ((int)SupportScreenId.Other.VehicleMaster, (int)TaskId.Support.VehicleMaster));
            // Puts an upload configuration entry in the session's configuration list so the
            // document handlers find one.
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Utility.UploadConfiguration"] = "Local Drive" });
            var client = store.Client(factory);
            // The BioMedicalWaste Index page is fetched only for its token and script call data.
            // The same session token is then used for the posts to every other screen.
            var page = new ScriptCall(await (await client.GetAsync("/Pages/Support/Other/BioMedicalWaste/Index")).Content.ReadAsStringAsync());
            // "{id}" becomes "1" encoded by Common.Encode and then URL-escaped. URLs with a
            // literal Id=1 are left untouched.
            url = "/Pages/Support/" + url.Replace("{id}", Uri.EscapeDataString(Common.Encode("1")));
            // The capture starts after the page load, so members reached while rendering do not
            // count against the handler under test.
            var errors = ErrorSink.Capture();

            // "get" sends a plain GET. "json" posts through the page's script call: for example,
            // "Ergonomics/Update?handler=ErgonomicsEntryAddOrUpdate" splits into the path
            // "/Pages/Support/Ergonomics/Update" and the handler "ErgonomicsEntryAddOrUpdate".
            // "form" posts the token along with both HiddenId and hiddenID, so whichever casing a
            // model binds receives an id.
            var response = how == "get" ? await client.GetAsync(url)
                : how == "json" ? await page.Post(client, url.Split('?')[0], url.Split("handler=")[1], new JObject { ["Id"] = 1, ["Line"] = "L1", ["EmployeeCode"] = "E1" })
                : await client.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["__RequestVerificationToken"] = page.Token,
                    ["Name"] = "Van one",
                    ["Code"] = "V1",
                    ["HiddenId"] = "1",
                    ["hiddenID"] = "1"
                }));

            // A 400 would mean the request was turned away by the token or model check, not by the
            // rights check this test is about.
            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached(member));
        }

        /// <summary>The bio-medical waste entry offers its Save button to a user with the create right.</summary>
        [Fact]
        public async Task Bio_medical_waste_entry_offers_save_with_the_create_right()
        {
            // Unlike the read-only store above, this store sets no screen or permission lists in
            // the session.
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);

            var html = await (await client.GetAsync("/Pages/Support/Other/BioMedicalWaste/Create")).Content.ReadAsStringAsync();

            // Matches the button's exact closing markup, so a Save label that appears elsewhere on
            // the page does not pass.
            Assert.Contains(">Save</button>", html);
        }

        /// <summary>
        /// A save or delete of the ambulance asset checks that fails (here at SQL Server, which does not run) answers
        /// with an error status, so the screen shows that it failed instead of the empty answer of a success.
        /// </summary>
        [Theory]
        [InlineData("SaveAssets")]
        [InlineData("SaveParameters")]
        [InlineData("SaveMedicines")]
        [InlineData("SaveAmbulanceRemark")]
        [InlineData("DeleteAsset")]
        [InlineData("DeleteAll")]
        public async Task A_failed_asset_check_save_or_delete_answers_an_error(string handler)
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 });
            // The day/week template configuration is set to "false" for the Index page to read
            // while it loads.
            store.Session.SetObject("Configuration_ConfigurationItemList", new Dictionary<string, string> { ["Ambulance.TemplateDayWeekWise"] = "false" });
            var client = store.Client(factory);
            const string url = "/Pages/Support/Other/AmbulanceAssetChecks/Index";
            // Loading the Index page supplies the token and script call that the handler post
            // reuses.
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());

            // One body carries the fields of all six handlers, so each handler finds what it reads
            // and fails only at the database.
            var response = await page.Post(client, url, handler, JObject.Parse(
                "{\"AmbulanceId\":1,\"Year\":2026,\"Month\":12,\"str\":\"<Table />\",\"flag\":1,\"AssetId\":1,\"DayRemark\":3,\"Remark\":\"Tyre worn\"}"));

            // With SQL Server unreachable, every handler must surface the failure as a 500.
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        }

        /// <summary>
        /// An ambulance log saved with a patient and then another saved in the same session without one: the
        /// second does not take the first one's patient from the session.
        /// </summary>
        [Theory]
        [InlineData("Create?hdnNavId=1")]
        [InlineData("Update?hdnNavId=1&Id={id}")]
        public async Task An_ambulance_log_without_a_patient_does_not_keep_the_previous_patient(string url)
        {
            var store = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 5, StoreLocationId = 1, LocationId = 1 });
            // Registers the AmbulanceLog screen against its task, so the permission below applies
            // to it.
            store.Session.SetObject("Security_ScreenListData", new List<Screen> { new Screen { ScreenId = (int)SupportScreenId.Other.AmbulanceLog, TaskId = (int)TaskId.Support.AmbulanceLog } });
            // Org 1 and user 5 match the LoggedInUser above. Read, Create and Update are granted
            // and Delete is not, which is enough for both the Create and Update posts.
            store.Session.SetObject("Security_TaskPermissionsByUserId", new List<Permissions> { new Permissions { TaskID = (int)TaskId.Support.AmbulanceLog, OrgId = 1, UserId = 5, Read = true, Create = true, Update = true } });
            var client = store.Client(factory);
            // The Create page is fetched for the token, and that token also serves the Update
            // case.
            var page = new ScriptCall(await (await client.GetAsync("/Pages/Support/Other/AmbulanceLog/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            url = "/Pages/Support/Other/AmbulanceLog/" + url.Replace("{id}", Uri.EscapeDataString(Common.Encode("1")));
            var form = new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = page.Token,
                ["HiddenId"] = "1",
                ["Ambulance"] = "1",
                ["LogDate"] = "2025-06-01",
                ["InTime"] = "10:00",
                ["OutTime"] = "11:00",
                ["FromLocation"] = "Gate",
                ["ToLocation"] = "Clinic",
                ["SourceTypeCheckBoxList"] = "Employee",
                ["PatientNameHiddenField"] = "7"
            };
            // The first post carries patient "7" in PatientNameHiddenField, with the source type
            // Employee.
            await client.PostAsync(url, new FormUrlEncodedContent(form));
            // store.Session is the session that the client posts with, so the handler's write can
            // be read here.
            Assert.Equal("7", store.Session.GetString("PatientSourceId"));

            // The second post differs only by the missing patient field, so any PatientSourceId
            // left after it could only have come from the first save.
            form.Remove("PatientNameHiddenField");
            await client.PostAsync(url, new FormUrlEncodedContent(form));

            Assert.Null(store.Session.GetString("PatientSourceId"));
        }
    }
}
