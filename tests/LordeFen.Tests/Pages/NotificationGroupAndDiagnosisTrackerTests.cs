using System.Net;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class NotificationGroupAndDiagnosisTrackerTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public NotificationGroupAndDiagnosisTrackerTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>
        /// A notification group update or delete posted (with the form's token) by a user who may open Notification
        /// Group Master but has no right to edit or delete there is refused before it reaches its save or delete.
        /// </summary>
        [Theory]
        [InlineData("Update", "CreateOrUpdatePage")]
        [InlineData("Update?handler=Delete", "CommonUtilityDB.DeleteRecord")]
        public async Task Notification_group_update_or_delete_without_the_right_reaches_no_data_class(string page, string member)
        {
            var client = SignedInSessionStore.WithReadRightOnly(((int)ComponentsScreenId.Alert.NotificationGroupMaster, (int)TaskId.Alert.NotificationGroupMaster)).Client(factory);
            const string root = "/Pages/Healthtracker/NotificationgroupMaster/";
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync(root + "Update?Id=3")).Content.ReadAsStringAsync());
            var errors = ErrorSink.Capture();

            await client.PostAsync(root + page, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["__RequestVerificationToken"] = form["__RequestVerificationToken"],
                ["NotificationGroupId"] = "3",
                ["Code"] = "NG1",
                ["Title"] = "Night shift"
            }));

            Assert.False(errors.Reached(member));
        }

        /// <summary>
        /// "Metabolic Syndrome", posted from the tracker's rendered form with a sub location chosen, hands its update
        /// procedure the sub location instead of failing on it before the call.
        /// </summary>
        [Fact]
        public async Task Diagnosis_tracker_metabolic_syndrome_update_reaches_its_procedure_with_a_chosen_sub_location()
        {
            var client = new SignedInSessionStore(new LoggedInUser { OrgId = 1, UserId = 2, StoreLocationId = 1, LocationId = 1 }).Client(factory);
            const string url = "/Pages/Healthtracker/DiagnosisTracker/Index";
            var page = new ScriptCall(await (await client.GetAsync(url)).Content.ReadAsStringAsync());
            var body = page.Body();
            body["TMSubLocationId"] = "3";
            body["TMRoundsId"] = "7";
            var errors = ErrorSink.Capture();

            var response = await page.Post(client, url, "UpdateDiagnosisMetabolicSyndrome", body);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains(errors.Events, e => e.Exception?.StackTrace is string s && s.Contains("OnPostUpdateDiagnosisMetabolicSyndrome") && s.Contains("clConn.getDataSetAsync"));
        }
    }
}
