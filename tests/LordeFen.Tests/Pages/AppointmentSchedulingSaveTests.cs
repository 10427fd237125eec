using System.Net;
using System.Runtime.CompilerServices;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Tests.Web;
using Microsoft.AspNetCore.WebUtilities;
using Xunit;

namespace LordeFen.Tests.Pages
{
    [Collection("Controllers")]
    public class AppointmentSchedulingSaveTests : IClassFixture<WebStartFactory>
    {
        private readonly WebStartFactory factory;

        public AppointmentSchedulingSaveTests(WebStartFactory factory) => this.factory = factory;

        /// <summary>One program (and client) per fixture for all the cases below, rather than one per case.</summary>
        private static readonly ConditionalWeakTable<WebStartFactory, HttpClient> readOnlyClients = new();

        /// <summary>
        /// A signed-in user who may open Appointment Setup and Meeting Account Master but holds only the read right there,
        /// posting a save, create, change or delete anyway (with the form's token), is refused before the job reaches
        /// its data class.
        /// </summary>
        [Theory]
        [InlineData("AppointmentSetup/Index", "appointmentSetupList[0].IsSave=true&appointmentSetupList[0].Id=1&appointmentSetupList[0].ExamSubTypeId=2", "AddSubTypeList")]
        [InlineData("MeetingAccountMaster/Create?hdnNavId=1", "AccountName=Clinic&AccountEmailId=clinic@example.org", "AppointmentSchedulingDB.CreateMeeting")]
        [InlineData("MeetingAccountMaster/Update", "Id=3&AccountName=Clinic&AccountEmailId=clinic@example.org", "AppointmentSchedulingDB.CreateMeeting")]
        [InlineData("MeetingAccountMaster/Update?handler=Delete&Id=3&Name=Clinic", "", "AppointmentSchedulingDB.DeleteMeetingAccount")]
        public async Task Save_or_delete_without_the_right_reaches_no_data_class(string page, string fields, string member)
        {
            var client = readOnlyClients.GetValue(factory, f => SignedInSessionStore.WithReadRightOnly(
                ((int)FrontOfficeScreenId.AppointmentScheduling.AppointmentSetup, (int)TaskId.Appointment.AppointmentSetup),
                ((int)FrontOfficeScreenId.AppointmentScheduling.MeetingAccountMaster, (int)TaskId.Appointment.MeetingAccountMaster)).Client(f));
            var form = SignedInSessionStore.FormFields(await (await client.GetAsync("/Pages/FrontOffice/AppointmentScheduling/MeetingAccountMaster/Create?hdnNavId=1")).Content.ReadAsStringAsync());
            var body = QueryHelpers.ParseQuery(fields).ToDictionary(f => f.Key, f => f.Value.ToString());
            body["__RequestVerificationToken"] = form["__RequestVerificationToken"];
            var errors = ErrorSink.Capture();

            var response = await client.PostAsync("/Pages/FrontOffice/AppointmentScheduling/" + page, new FormUrlEncodedContent(body));

            Assert.NotEqual(HttpStatusCode.BadRequest, response.StatusCode);
            Assert.False(errors.Reached(member));
        }
    }
}
