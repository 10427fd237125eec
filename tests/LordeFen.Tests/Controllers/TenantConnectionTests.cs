/*
 * Builds controllers directly over made-up HTTP contexts to check where each one takes its
 * organisation, user and document rights from. Make constructs the named controller with null for
 * every dependency these checks do not touch, and OrgOfDatabase reads back by reflection the
 * connection options that controller chose. Each test constructs SecuritySession over its context
 * before any controller; where a signed-in user is wanted, SecuritySession.UserProfile is set
 * afterwards. TokenCaller and WithContext prepare callers with no profile but a bearer identity of
 * user 2 in organisation 1, and several tests count reaching a data-layer member as success.
 */
using System.Reflection;
using System.Security.Claims;
using System.Text;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Tests.Web;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace LordeFen.Tests.Controllers
{
    /// <summary>
    /// xUnit does not run classes of one collection in parallel, which keeps the static
    /// SecuritySession and InitialIncidentLogSession values set here from crossing other controller
    /// tests.
    /// </summary>
    [Collection("Controllers")]
    public class TenantConnectionTests
    {
        /// <summary>
        /// An empty configuration shared by every controller built here.
        /// </summary>
        private static readonly IConfiguration Configuration = new ConfigurationBuilder().Build();

        /// <summary>
        /// Any name not listed, such as the Appointment case, falls to the AppointmentController
        /// arm.
        /// </summary>
        private static object Make(string controller, IHttpContextAccessor context) => controller switch
        {
            "AHCDashboard" => new AHCDashboardController(null, Options.Create(new AppSettings()), null, context, Configuration, null),
            "AHCTracking" => new AHCTrackingController(null, Options.Create(new AppSettings()), null, context, Configuration, null),
            "CommonDll" => new CommonDllController(null, Configuration, context, Options.Create(new AppSettings())),
            "CommonFileUpload" => new CommonFileUploadController(context, null, null, Configuration),
            "Employees" => new EmployeesController(null, context, Configuration),
            "ImportFreezePeriodicList" => new ImportFreezePeriodicListController(null, Options.Create(new AppSettings()), null, context, Configuration, null),
            "RegisterPandemicCase" => new LordeFen.Web.Controllers.PandemicManagement.RegisterPandemicCaseController(Options.Create(new ConnectionStrings()), null, context, context, Configuration, Options.Create(new AppSettings())),
            "TestListing" => new TestListingController(null, null, Options.Create(new AppSettings()), context, Configuration, null),
            "TravelAdvisory" => new LordeFen.Web.Controllers.TravelManangement.TravelAdvisoryController(null, null, context, context, Configuration, Options.Create(new AppSettings())),
            "TravelRequest" => new LordeFen.Web.Controllers.TravelManangement.TravelRequestController(null, null, context, context, Configuration, Options.Create(new AppSettings())),
            _ => new AppointmentController(null, context, Configuration, null),
        };

        /// <summary>
        /// Controllers keep their connection options under one of two field names; the first name
        /// found is used and the OrgId of its options is returned.
        /// </summary>
        private static int OrgOfDatabase(object controller) =>
            ((IOptions<ConnectionStrings>)(controller.GetType().GetField("strConnectionString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?? controller.GetType().GetField("_strConnectionString", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .GetValue(controller)).Value.OrgId;

        /// <summary>
        /// A caller without a session (the mobile app) gets the database of its OrgId header; a signed-in user keeps
        /// the database of the organisation in the session, whatever the header names.
        /// </summary>
        [Theory]
        [InlineData("AHCDashboard")]
        [InlineData("AHCTracking")]
        [InlineData("CommonDll")]
        [InlineData("CommonFileUpload")]
        [InlineData("Employees")]
        [InlineData("ImportFreezePeriodicList")]
        [InlineData("RegisterPandemicCase")]
        [InlineData("Appointment")]
        [InlineData("TestListing")]
        [InlineData("TravelAdvisory")]
        [InlineData("TravelRequest")]
        public void The_OrgId_header_chooses_the_database_only_when_no_user_is_signed_in(string controller)
        {
            var context = new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } };
            // Header names organisation 2 while no user profile is set yet, so the first
            // controller must take 2 from the header.
            context.HttpContext.Request.Headers["OrgId"] = "2";
            new SecuritySession(context);

            Assert.Equal(2, OrgOfDatabase(Make(controller, context)));

            // The profile is set between the two constructions, so the second controller must read
            // it at construction and let organisation 1 beat the header's 2.
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 1 };
            Assert.Equal(1, OrgOfDatabase(Make(controller, context)));
        }

        /// <summary>A signed-in user may see but not delete Prevent Occurrence's documents, whatever the permission headers say.</summary>
        [Fact]
        public async Task A_signed_in_user_gets_the_document_rights_of_the_screen_not_of_the_headers()
        {
            var context = new HttpContextAccessor { HttpContext = new DefaultHttpContext { Session = new MemorySession() } };
            // Headers claim both read and delete rights; since delete is expected to be refused,
            // the controller must not take its rights from here.
            foreach (var (name, value) in new[] { ("OrgId", "1"), ("ReadPermission", "true"), ("DeletePermission", "true") })
                context.HttpContext.Request.Headers[name] = value;
            context.HttpContext.Request.Body = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("{\"Id\":3}"));
            new SecuritySession(context);
            SecuritySession.UserProfile = new LoggedInUser { OrgId = 1, UserId = 5 };
            // Session state before the call: a lead investigator whose safety permission grants
            // read only, which is what the expected rights follow.
            InitialIncidentLogSession.IncidentLog_AccessType = (int)InvestigatorType.LeadInvestigator;
            InitialIncidentLogSession.InitialIncidentSafetyPermission = new InitialIncidentSafetyPermission { Read = true };
            var controller = new PreventOccurrenceController(null, null, context, Configuration, Options.Create(new AppSettings()))
            {
                // The accessor and ControllerContext point at one HttpContext, so whichever the
                // controller reads, it sees the same request.
                ControllerContext = new Microsoft.AspNetCore.Mvc.ControllerContext { HttpContext = context.HttpContext }
            };

            await controller.GetPreventOccurrenceDocuments();

            bool Right(string name) => (bool)typeof(PreventOccurrenceController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            Assert.True(Right("ReadPermission"));
            Assert.False(Right("DeletePermission"));
        }

        /// <summary>
        /// A caller without a session (the mobile app) signed in by its token as user 2 of organisation 1, sending the given
        /// headers and body; the controller's own context is that request.
        /// </summary>
        private static HttpContextAccessor TokenCaller(string body, params (string Name, string Value)[] headers)
        {
            // No profile is set on SecuritySession afterwards, so the only identity is these
            // claims: organisation 1, user 2.
            var http = new DefaultHttpContext
            {
                Session = new MemorySession(),
                User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim("OrgId", "1"), new Claim("UserId", "2") }, "Bearer"))
            };
            foreach (var (name, value) in headers)
                http.Request.Headers[name] = value;
            // Even an empty body is given as a stream, so an action reading the body finds one.
            http.Request.Body = new MemoryStream(Encoding.UTF8.GetBytes(body));
            var context = new HttpContextAccessor { HttpContext = http };
            new SecuritySession(context);
            return context;
        }

        /// <summary>
        /// A controller built by hand has no ControllerContext; this attaches the accessor's
        /// HttpContext and returns the same instance so it can wrap a constructor call.
        /// </summary>
        private static T WithContext<T>(T controller, IHttpContextAccessor context) where T : Microsoft.AspNetCore.Mvc.ControllerBase
        {
            controller.ControllerContext = new Microsoft.AspNetCore.Mvc.ControllerContext { HttpContext = context.HttpContext };
            return controller;
        }
        /// <summary>The mobile location list is asked for the user and organisation of the token, whatever the UserId and OrgId headers name.</summary>
        [Fact]
        public async Task The_mobile_location_list_is_that_of_the_token_user()
        {
            // Headers name organisation 2 and user 7 while the claims say 1 and 2; the assertions
            // expect the claims to win.
            var controller = (CommonDllController)Make("CommonDll", TokenCaller("", ("OrgId", "2"), ("UserId", "7")));

            await controller.MobLoadAllLocationDropDownLists();

            Assert.Equal(2L, controller.cUserId);
            Assert.Equal(1, controller.cOrgId);
        }
        /// <summary>The app's prevent occurrence is saved under the user of the token, whatever the UserId header names.</summary>
        [Fact]
        public async Task A_prevent_occurrence_is_saved_under_the_token_user()
        {
            var context = TokenCaller("{\"Id\":0,\"IncidentId\":5}", ("OrgId", "1"), ("UserId", "7"), ("StoreLocationId", "1"));
            var controller = WithContext(new PreventOccurrenceController(null, null, context, Configuration, Options.Create(new AppSettings())), context);

            await controller.SaveOrUpdatePreventOccurrence();

            // The field holds a long, so the expected value is written 2L; a boxed int 2 would not
            // compare equal to it.
            Assert.Equal(2L, typeof(PreventOccurrenceController).GetField("cUserId", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller));
        }
        /// <summary>The privilege health location list takes its user and organisation from the token: a body naming only the location reaches the lookup.</summary>
        [Fact]
        public async Task The_privilege_health_location_list_needs_no_user_in_the_body()
        {
            // Only the location is in the body, so reaching the lookup shows user and organisation
            // came from the token.
            var context = TokenCaller("{\"LocationId\":\"1\"}", ("OrgId", "1"));
            var controller = WithContext(new PrivilegeHealthServiceController(Configuration, context), context);
            var errors = ErrorSink.Capture();

            await controller.LoadLocationDropDownList();

            Assert.True(errors.Reached("CommonFunction.LoadDropDownsLocationMaster"));
        }
        /// <summary>The app's root cause investigation is saved under the user of the token: a save without a UserId header reaches its data class.</summary>
        [Fact]
        public async Task A_root_cause_investigation_is_saved_without_a_user_header()
        {
            // No UserId header at all; the save must still get as far as the data class's add
            // method.
            var context = TokenCaller("{\"Id\":0,\"IncidentId\":5,\"ProbableCause\":\"Wet floor\"}", ("OrgId", "1"));
            var controller = WithContext(new RootCauseInvestigationController(null, context, Configuration), context);
            var errors = ErrorSink.Capture();

            await controller.SaveOrUpdateRootCauseInvestigation();

            Assert.True(errors.Reached("RootCauseInvestigationDB.RootCauseInvestigationAdd"));
        }
        /// <summary>An MHI score import takes its user and organisation from the token: a form without them goes on to look for its file.</summary>
        [Fact]
        public async Task An_mhi_score_import_needs_no_user_in_the_form()
        {
            var context = TokenCaller("", ("OrgId", "1"));
            // The form carries every import field except user and organisation, and no file.
            context.HttpContext.Request.Form = new FormCollection(new Dictionary<string, Microsoft.Extensions.Primitives.StringValues>
            {
                ["InsertType"] = "1", ["LocationId"] = "1", ["LastUpdateType"] = "1", ["RoundGroupId"] = "1"
            });
            var controller = WithContext(new LordeFen.Web.Controllers.Wellness.MHIScoreController(Options.Create(new ConnectionStrings()), null, context, context, Configuration, Options.Create(new AppSettings())), context);

            var result = await controller.UploadFile();

            // Matched character for character against the controller's text for a missing file;
            // getting it means the form was accepted without user fields.
            Assert.Equal("Couldm't find file, Please try again", result.StatusMessage);
        }
    }
}
