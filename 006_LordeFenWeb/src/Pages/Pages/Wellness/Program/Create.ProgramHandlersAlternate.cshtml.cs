/*
 * Serves a Razor page for creating a wellness program. The GET handler fills the form's dropdown
 * sources: program types, subtypes, categories, assigned surveys, doctors and locations. The
 * ProgramData post handler copies the bound form fields into a program payload and turns the
 * comma-separated location and doctor ids into integer arrays. It then serializes the payload in
 * camel case, posts it to a CreateProgram endpoint on a configured API and returns the response
 * text to the caller. A second GET handler reloads the assigned-survey list on request, and
 * ProgramModel and StaffModel describe the posted payload and the staff and location lists.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using System.Text;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Localization;
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using Microsoft.Extensions.Configuration;
using System.Text.Json.Nodes;
using System.Text.Json;
using LordeFen.Infrastructure;
using LordeFen.Core;
namespace LordeFen.Web.Pages.Pages.Wellness.Program
{
    /// <summary>
    /// Page model for the add-program screen; the base class supplies the session, survey list,
    /// screen name and the ProgramModel and StaffModel members used by the handlers.
    /// </summary>
    public class CreateModel : BasePage
    {
        private readonly HttpClient _clientV;
        private readonly ClaimsUser _userClaims;
        private readonly UserSessionModel UserSession;
        private ProgramHandlers _ProgramHandlers;
        private IConfiguration Configuration;

        /// <summary>
        /// Claims and session data are read once here, so every handler in this request uses the
        /// same user and company.
        /// </summary>
        public CreateModel(ApplicationContext context, IStringLocalizer<HelperClass> helper, HttpClient client, IConfiguration config, IStringLocalizer<CreateModel> localize)
           : base(context, helper, config, localize)
        {
            _clientV = client;
            _userClaims = GetUserInfo();
            UserSession = GetSessionInfo();
            m_context = context;
            pageCode = "184";
            _ProgramHandlers = new ProgramHandlers(context);
            Configuration = config;
            this.localize = localize;
        }
        /// <summary>
        /// Form fields marked SupportsGet also bind from the query string on GET requests; the
        /// others bind only on posts.
        /// </summary>
        [BindProperty]
        public int employeeID { get; set; }
        [BindProperty]
        public int companyID { get; set; }
        [BindProperty]
        public string? FromDeptRange { get; set; }
        [BindProperty]
        public string? ToDeptRange { get; set; }
        [BindProperty]
        public string? FromLocRange { get; set; }
        [BindProperty]
        public string? ToLocRange { get; set; }
        [BindProperty]
        public string? ProgramDoctorCSV { get; set; }
        [BindProperty]
        public string? ProgramLocationCSV { get; set; }
        [BindProperty(SupportsGet = true)]
        public DateTime? ProgramFromDate { get; set; }
        [BindProperty(SupportsGet = true)]
        public DateTime? ProgramToDate { get; set; }
        [BindProperty(SupportsGet = true)]
        public string? ProgramFromTime { get; set; }
        [BindProperty(SupportsGet = true)]
        public string? ProgramToTime { get; set; }
        [BindProperty(SupportsGet = true)]
        public DateTime? ProgramRegisterUptoDatetime { get; set; }
        [BindProperty]
        public string? CommaLocationId { get; set; }
        [BindProperty]
        public int programmasterId { get; set; }
        [BindProperty]
        public int ProgramTypeId { get; set; }
        [BindProperty]
        public string Type { get; set; } = string.Empty;
        [BindProperty]
        public int ProgramSubTypeId { get; set; }
        [BindProperty]
        public string? ProgramTitle { get; set; }
        [BindProperty]
        public string? ProgramDescription { get; set; }

        [BindProperty]
        public short ProgramCategoryId { get; set; }
        [BindProperty]
        public int MHIIndicatorId { get; set; }
        [BindProperty]
        public int ProgramAssignedSurveyId { get; set; }

        [BindProperty]
        public bool ProgramIsSurveyRequired { get; set; }
        [BindProperty]
        public bool ProgramIsRegistrationRequired { get; set; }
        /// <summary>
        /// Not bound; the post handler works from the comma-separated strings instead of these
        /// arrays.
        /// </summary>
        public int[]? LocationId { get; set; }
        public int[]? DoctorId { get; set; }
        public List<SelectListItem> programTypeList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> programSubTypeList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> programCategoryList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> mHICategoryIndicatorList { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> ddlLocation { get; set; } = new List<SelectListItem>();
        public List<SelectListItem> ddlDoctor { get; set; } = new List<SelectListItem>();
        /// <summary>
        /// Builds the empty form: registration-required starts checked, and the survey list is
        /// fetched with zero employee and company ids.
        /// </summary>
        public async Task<IActionResult> OnGetAsync()
        {
            ProgramIsRegistrationRequired = true;
            int LanguageID = GetLangIdFromReq;
            programTypeList = await ProgramHandlers.ProgramType();
            programSubTypeList = await ProgramHandlers.ProgramSubType();
            programCategoryList = await ProgramHandlers.ProgramCategory();
            SurveyList = await ProfileHandlers.GetAssignedSurveyList(employeeId: 0, companyId: 0, LanguageID);
            ScreenName = " Add Program Master";

            // Doctors come from the supervisor list filtered by the "Doctor" company role, scoped
            // to the session's company and known-as name.
            StaffModel.ListStaff = await _ProgramHandlers.GetSupervisorList(companyrole: "Doctor", employeeId: 0, UserSession.CompanyId, db, knownAs: UserSession.KnownAs);
            StaffModel.LocationList = await _ProgramHandlers.GetLocationList(UserSession.EmployeeId, UserSession.CompanyId, db, "4");

            return Page();
        }

        /// <summary>
        /// Called by the form's post; it answers with the API's response body rather than
        /// redirecting, so the page script handles success or error.
        /// </summary>
        public async Task<JsonResult> OnPostProgramData()
        {
            string? _response = null;
            var statusCode = 0;
            int LanguageID = GetLangIdFromReq;

            Dictionary<string, string?> headerDictionary = new Dictionary<string, string?>();
            // The first segment of the returnUrl header becomes the API path prefix;
            // "wellness/program/create" gives appName "wellness". If the header starts with "/",
            // the first segment and so appName are empty.
            headerDictionary = CommonMethods.GetHeaders(HttpContext);
            var app_url = headerDictionary["returnUrl"];
            string[] appsplit = app_url.Split('/');
            var appName = appsplit[0];
            ProgramModel.ProgramTypeId = ProgramTypeId;
            ProgramModel.ProgramSubTypeId = ProgramSubTypeId;
            ProgramModel.ProgramTitle = ProgramTitle;
            ProgramModel.ProgramDescription = ProgramDescription;
            ProgramModel.ProgramCategoryId = ProgramCategoryId;
            ProgramModel.MHICategoryIndicatorId = MHIIndicatorId;
            ProgramModel.ProgramAssignedSurveyId = ProgramAssignedSurveyId;
            ProgramModel.ProgramIsRegistrationRequired = ProgramIsRegistrationRequired;
            ProgramModel.ProgramIsSurveyRequired = ProgramIsSurveyRequired;
            ProgramModel.ProgramFromDate = ProgramFromDate;
            ProgramModel.ProgramToDate = ProgramToDate;
            ProgramModel.ProgramFromTime = ProgramFromTime;
            ProgramModel.ProgramToTime = ProgramToTime;
            ProgramModel.ProgramRegisterUptoDatetime = ProgramRegisterUptoDatetime;
            // A missing location string becomes "", which splits to one empty entry, so the array
            // is [0]. An unparsable entry also maps to 0: "3,,7" gives [3, 0, 7].
            ProgramModel.Location = (CommaLocationId ?? string.Empty).Split(',').Select(str => int.TryParse(str, out var num) ? num : 0).ToArray();
            // Doctor ids are parsed the same way, with no null fallback: "5,x" gives [5, 0].
            ProgramModel.Doctor = ProgramDoctorCSV.Split(',').Select(str => int.TryParse(str, out var num) ? num : 0).ToArray();

            ProgramModel.LanguageId = LanguageID;

            // Camel-case serialization makes ProgramTypeId go out as programTypeId, the casing the
            // API body uses.
            var requestBody = LordeFen.Infrastructure.Utils.SerializeObjectCamelCase(ProgramModel);

            StringContent content = new StringContent(requestBody, Encoding.UTF8, "application/json");
            // The scheme, host and controller come from the DevAPIConfig section. The request path
            // is "{appName}/{controller}/CreateProgram" on that host.
            var scheme = Configuration.GetValue<string>("DevAPIConfig:APIScheme");
            var host = Configuration.GetValue<string>("DevAPIConfig:APIHost");
            var controller = Configuration.GetValue<string>("DevAPIConfig:APIController");
            UriBuilder builder = new()
            {
                Scheme = scheme,
                Host = host,
                Path = string.Format("{0}/{1}/CreateProgram", appName, controller),
            };

            HttpResponseMessage response = await _clientV.PostAsync(builder.ToString(), content);
            // When the body is non-empty it is parsed only to read its statusCode field. The
            // JsonResult wraps the raw text, so the client receives it as a JSON string and must
            // parse it again.
            _response = response.Content.ReadAsStringAsync().Result;
            if (!string.IsNullOrEmpty(_response))
            {
                JsonNode jsonNode = JsonObject.Parse(_response);
                statusCode = (int)jsonNode["statusCode"];


            }

            return new JsonResult(_response);

        }
        /// <summary>
        /// Reloads the survey list for an AJAX call. checkSurvey is passed as the employee id and
        /// id as the company id, and the result goes back as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetAssignedSurvey(int checkSurvey, short id)
        {
            int LanguageID = GetLangIdFromReq;
            SurveyList = await ProfileHandlers.GetAssignedSurveyList(employeeId: checkSurvey, companyId: id, LanguageID);
            return new JsonResult(SurveyList);
        }
    }
    /// <summary>
    /// Fields of the create-program request body; the post handler fills every field except
    /// Program_made_by.
    /// </summary>
    public class ProgramModel
    {
        public int? ProgramTypeId { get; set; }
        public int? ProgramSubTypeId { get; set; }

        public string? ProgramTitle { get; set; }
        public string? ProgramDescription { get; set; }

        public short ProgramCategoryId { get; set; }
        public bool ProgramIsRegistrationRequired { get; set; }
        public bool ProgramIsSurveyRequired { get; set; }
        public int ProgramAssignedSurveyId { get; set; }
        public DateTime? ProgramFromDate { get; set; }
        public DateTime? ProgramToDate { get; set; }
        public string? ProgramFromTime { get; set; }
        public string? ProgramToTime { get; set; }
        public int MHICategoryIndicatorId { get; set; }
        public DateTime? ProgramRegisterUptoDatetime { get; set; }
        public int? Program_made_by { get; set; }
        public int LanguageId { get; set; }
        /// <summary>
        /// Set from the parsed CSV strings, so they hold 0 wherever an entry could not be parsed.
        /// </summary>
        public int[] Location { get; set; }
        public int[] Doctor { get; set; }

    }
    /// <summary>
    /// Holds the doctor and location lists loaded by the GET handler for the form's pickers.
    /// </summary>
    public class StaffModel
    {
        public List<TblStaffMas>? ListStaff { get; set; }
        public List<TblLocation>? LocationList { get; set; }
    }
}
