/*
 * Lists safety incidents for the signed-in user's organisation and lets permitted users create a
 * record from a listed incident. The constructor resolves the connection string, screen title,
 * permission flags and the hdnNavId query value. GET and POST both load the incident type list
 * from a stored procedure and then run OnSearchClick. OnSearchClick builds a filter from the bound
 * form fields and session values, queries GetIncidentList and turns each row into a GetSelectList.
 * Each of the two create handlers decodes an incident id, saves a record under its own fixed
 * source type and redirects back to this page.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentListing
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned only in the constructor, from getconnectionstring(configuration) rather than
        /// from the injected options.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// Each read builds a new IncidentListingDB from the current connection strings, so no
        /// database object is shared between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.Safety.IncidentDA.IncidentListingDB DBObject
        {
            get
            {
                return new LordeFen.Infrastructure.Business.Safety.IncidentDA.IncidentListingDB(strConnectionString);
            }
        }

        public string? ScreenName { get; set; }
        /// <summary>
        /// All three flags are set by GetPermission during construction; only AllowCreate is
        /// checked in this class, by the two create handlers.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public List<SelectListItem> ParticipantTypeList { get; set; }

        [BindProperty]
        public List<SelectListItem> IncidentTypeList { get; set; }

        [BindProperty]
        public long EmpId { get; set; }

        [BindProperty]
        public string? EmpCode { get; set; }

        [BindProperty]
        public string? IncidentTime { get; set; }

        [BindProperty]
        public string? FromDate { get; set; }

        [BindProperty]
        public string? ToDate { get; set; }

        /// <summary>
        /// A value of zero or less turns off the participant filter in OnSearchClick.
        /// </summary>
        [BindProperty]
        public int ParticipantTypeId { get; set; }

        [BindProperty]
        public int IncidentTypeId { get; set; }

        /// <summary>
        /// Passed to the search filter as PendingFitness.
        /// </summary>
        [BindProperty]
        public bool isPendingFitness { get; set; }

        [BindProperty]
        public bool isFitness { get; set; }

        [BindProperty]
        public List<GetSelectList> IncidentList { get; set; }

        public int? hdnNavId { get; private set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<Resources.Resourcefiles.SafetyResource> _localizer { get; set; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// strConnectionString must be set first because SetScreenTitle and GetPermission run after
        /// it. Any exception in the try block is logged and swallowed, so the page is still built.
        /// The assignments after the failing step, such as Configuration and _localizer, are then
        /// left unset.
        /// </summary>
        public IndexModel(IStringLocalizer<Resources.Resourcefiles.SafetyResource> localizer, Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.IncidentListing, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                Configuration = configuration;
                _localizer = localizer;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each read creates a new clConn, so LoadIncidentType, which reads it twice, works with
        /// two separate instances.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Checks the incident listing task for the create, update and delete permission types.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentListing, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentListing, PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentListing, PermissionType.Delete);
        }

        /// <summary>
        /// Unlike OnPost, this has no try/catch, so a failure in loading types or searching
        /// propagates out of the handler.
        /// </summary>
        public async Task OnGet()
        {


            IncidentTypeList = await LoadIncidentType();

            OnSearchClick();
        }

        /// <summary>
        /// Runs the same load-then-search steps as OnGet using the posted filter fields. On failure
        /// it logs the error, sets a TempData message and still renders the page.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {

                IncidentTypeList = await LoadIncidentType();

                OnSearchClick();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";

            }

            return Page();
        }

        /// <summary>
        /// incidentid arrives encoded. It is decoded with Common.Decode and converted to Int64, and
        /// a value that will not decode or convert ends in the catch block.
        /// </summary>
        public ActionResult OnPostCreateLog(string incidentid)
        {
            // The permission check happens before the try block, so a user without create rights
            // gets Forbid rather than a TempData message.
            if (!AllowCreate)
                return Forbid();
            try
            {
                var Incident = System.Convert.ToInt64(LordeFen.Core.Common.Common.Decode(incidentid));

               
                long result = 0;
                var incident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();

                incident.Id = Incident;
                incident.SourceTypeId = 9030;
                incident.OrgId = SecuritySession.UserProfile.OrgId;
                // The returned id is stored but never inspected.
                result = DBObject.CreateIncidentListAccident(incident);



                // Set whenever no exception was thrown, whatever value the insert returned.
                TempData["Message"] = "Created Successfully";

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Redirects to GET, so the bound filter values are not carried over and the list
            // reloads with default filters.
            return RedirectToPage("./Index", "");
        }
        /// <summary>
        /// Same flow as OnPostCreateLog, with a different fixed source type. It also records the
        /// current user as creator and saves through CreateIncidentListCustomIncident.
        /// </summary>
        public ActionResult OnPostCustomCreateLog(string incidentid)
        {
            if (!AllowCreate)
                return Forbid();
            try
            {
                var Incident = System.Convert.ToInt64(LordeFen.Core.Common.Common.Decode(incidentid));

             
                long result = 0;
                var incident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();

                incident.Id = Incident;
                incident.SourceTypeId = 24030;
                incident.OrgId = SecuritySession.UserProfile.OrgId;
                incident.CreatedUserId = SecuritySession.UserProfile.UserId;
                result = DBObject.CreateIncidentListCustomIncident(incident);



                TempData["Message"] = "Created Successfully";

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return RedirectToPage("./Index", "");
        }

        public async Task<List<SelectListItem>> LoadIncidentType()
        {
            bool bln = false;
            // The obsolete flag is sent as the text of false and the organisation comes from the
            // session. Each result row is mapped to a SelectListItem.
            var results = await clConnObj.ExecuteSQLAsync<SelectListItem>("pr_Safety_GetIncidentMasterTypeList", CommandType.Text,
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bln.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return results.ToList();

        }


        /// <summary>
        /// Runs synchronously. The results replace IncidentList, which the view renders.
        /// </summary>
        private void OnSearchClick()
        {
            var incident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();

            incident.EmployeeCode = EmpCode;
            incident.IncidentTypeId = IncidentTypeId;
            // Only null skips these fields. Any other text for FromDate or ToDate must parse as a
            // date, or Convert.ToDateTime throws.
            if (IncidentTime != null)
            {
                incident.IncidentTime = IncidentTime;
            }
            if (FromDate != null)
            {
                incident.FromDate = Convert.ToDateTime(FromDate);
            }
            if (ToDate != null)
            {
                incident.ToDate = Convert.ToDateTime(ToDate);
            }
            incident.PendingFitness = isPendingFitness;
            incident.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            incident.OrgId = SecuritySession.UserProfile.OrgId;
            // When this user configuration flag is true, results are limited to employees of the
            // user's own store location. The flag's value must be convertible to a boolean.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                incident.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;


            var data = DBObject.GetIncidentList(incident, false);


            // Filtering happens in memory after the full result set is fetched. Only rows whose
            // ParticipantSourceTypeId equals the selected type are kept.
            if (ParticipantTypeId > 0)
            {
                // This projection is repeated in the else branch, and the two must be changed
                // together to keep the rows the same.
                IncidentList= data.Where(s => s.ParticipantSourceTypeId== ParticipantTypeId).Select(m => new GetSelectList()
                {
                    Id = m.Id,
                    EmpCode = m.EmployeeCode,
                    EmpId = m.EmployeeId,
                    EmpName = m.EmployeeName,
                    FurtherAction = m.FurtherActionTitle,
                    Incidentdate = m.IncidentDate == DateTime.MinValue ? "" : m.IncidentDate.ToString("dd/MM/yyyy"),
                    IncidentPlace = m.PlaceofIncident,
                    IncidentTime = m.IncidentTime,
                    IncidentType = m.IncidentType,
                    SourceId = m.SourceId,
                   FurtherActionId=m.FurtherActionId,
                    CauseId=m.CauseId,
                   IsCustomLog=m.IsCustomLog
                }).ToList();
                   

            }
            else
            {
                // With no participant filter every fetched row is projected. The date handling is
                // the same: DateTime.MinValue becomes an empty string, and any other date is
                // formatted as day/month/four-digit year.
                IncidentList = data.Select(m => new GetSelectList()
                {
                    Id = m.Id,
                    EmpCode = m.EmployeeCode,
                    EmpId = m.EmployeeId,
                    EmpName = m.EmployeeName,
                    FurtherAction = m.FurtherActionTitle,
                    Incidentdate = m.IncidentDate == DateTime.MinValue ? "" : m.IncidentDate.ToString("dd/MM/yyyy"),
                    IncidentPlace = m.PlaceofIncident,
                    IncidentTime = m.IncidentTime,
                    IncidentType = m.IncidentType,
                    SourceId = m.SourceId,
                    FurtherActionId = m.FurtherActionId,
                    CauseId = m.CauseId,
                    IsCustomLog = m.IsCustomLog
                }).ToList();
            }


        }

        /// <summary>
        /// One flat row per incident for the listing grid. The incident date is already formatted
        /// as text, so the view does no date formatting.
        /// </summary>
        public class GetSelectList
        {
            public long EmpId { get; set; }
            public string? EmpCode { get; set; }
            public string? EmpName { get; set; }
            public long Id { get; set; }
            public long SourceId { get; set; }

            public string? IncidentTime { get; set; }
            /// <summary>
            /// Empty when the source date was DateTime.MinValue, otherwise in dd/MM/yyyy form.
            /// </summary>
            public string? Incidentdate { get; set; }
            public string? IncidentPlace { get; set; }
            public string? IncidentType { get; set; }
            public string? FurtherAction { get; set; }
            public int FurtherActionId { get; set; }
            public int CauseId { get; set; }
            public bool IsCustomLog {  get; set; }

        }
    }
}
