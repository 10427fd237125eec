/*
 * Serves a page that lists safety incident log entries filtered by employee code, incident type,
 * date range and participant type. The constructor resolves the connection settings, screen title,
 * create permission, company-dropdown flag and navigation id. OnGet and OnPost both call
 * GetAvailableIncidentDetails and then AvailableIncidentDataBind. The first stores the query
 * result in SafetySession.IncidentLogList, and the second reads that session list into
 * lstIncidentListing, so the two must run in that order. Both handlers rebind the incident type
 * dropdown before the page renders.
 */
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Web.Resources.Resourcefiles;
using System.Data;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Localization;
using LordeFen.Core;
using System.Data.SqlTypes;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.IncidentLog
{
    public class IndexModel : MasterPageModel
    {
        public bool AllowCreate { get; set; } 
        [BindProperty]
        public string ScreenName { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string ToDate { get; set; }
        [BindProperty]
        public bool IsCompanyShow { get; set; }


        [BindProperty]
        public int ParticipantTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlParticipantType { get; set; }

        [BindProperty]
        public int IncedentTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlIncedentType { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> lstIncidentListing { get; set; }

        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<SafetyResource> _localizer { get; set; }
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access builds a new CommonFunction from the current connection settings and
        /// configuration; no instance is cached.
        /// </summary>
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Like commonFunction, every use of clConnObj creates a fresh clConn, so each query call
        /// gets its own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        private IncidentLogDB IncidentLogListServiceClient()
        {
            return new IncidentLogDB(strConnectionString);
        }

        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection settings come from configuration rather than the injected options
            // parameter, and they must be assigned before SetScreenTitle on the next line uses
            // them.
            strConnectionString = getconnectionstring(configuration); 
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.IncidentLog, strConnectionString);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.IncidentLog, PermissionType.Create); 
            // A null setting leaves IsCompanyShow false, but bool.Parse throws on any non-null
            // value other than a true/false string.
            if (ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible") != null && bool.Parse(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsCompanydropdownVisible")))
            {
                IsCompanyShow = true;
            }
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }

        #region OnGet
        public void OnGet()
        {
            try
            {
                BindDropDownList();
                // The initial GET has no posted employee code, so the load passes "*" as the
                // filter value instead of null.
                if(EmployeeCode == null)
                    EmployeeCode = "*";
                GetAvailableIncidentDetails();
                AvailableIncidentDataBind();
            }
            catch (Exception e)
            {
                Log.Error(e,e.Message);         
                TempData["ErrorMessage"] = "Error On Loading Data";
            }

            // Rebinding after the try block means a failure in the search or bind steps still
            // leaves the incident type dropdown filled.
            BindDropDownList();
        }

        #region BindDropDown
        public void BindDropDownList()
        {            
            ddlIncedentType = BindIncedentTypeDropDownList();           
        }

     

        public List<SelectListItem> BindIncedentTypeDropDownList()
        {
            bool rIsObsolete = false;
            const string spName = DatabaseObjects.Procedures.OccuStaticDataGetIncidentTypeList;
            // Blocks on the async call through Result; the query asks for non-obsolete types of
            // the user's organisation with status type 4.
            IEnumerable<SelectListItem> items = clConnObj.ExecuteSQLAsync<SelectListItem>(spName, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                                                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                        clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "4")).Result;
            return items.ToList();
        }
        #endregion


        #region OnPost
        public IActionResult OnPost()
        {
            try
            {
                // A null, empty or whitespace-only code skips the search and sets only the error
                // message.
                if (EmployeeCode != null && !string.IsNullOrEmpty(EmployeeCode.Trim()))
                {
                    GetAvailableIncidentDetails();
                    AvailableIncidentDataBind();
                }
                else
                {
                    TempData["ErrorMessage"] = "Enter Employee Code to Search";
                }
            }
            catch (Exception e)
            {
                Log.Error(e,e.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            // The dropdown is reloaded from the database on every post rather than trusting the
            // posted list.
            BindDropDownList();
            return Page();
        }
        #endregion OnPost

        #endregion OnGet
        #region Method to Get Available Incident Details
        private void GetAvailableIncidentDetails()
        {
            LordeFen.Core.Business.Safety.IncidentBE.IncidentListing oIncident = new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing();
            oIncident.EmployeeCode = EmployeeCode;
            // A value of 0 or below leaves IncidentTypeId at its default, so no incident type
            // filter is applied.
            if (IncedentTypeId > 0)
            {
                oIncident.IncidentTypeId = IncedentTypeId;
            }

            if (!string.IsNullOrEmpty(FromDate))
            {
                // Convert.ToDateTime parses with the current culture; text it cannot read throws
                // and is caught by the calling handler.
                oIncident.FromDate = Convert.ToDateTime(FromDate);
            }
            else
            {
                // An empty start date becomes the SqlDateTime minimum (1753-01-01) rather than
                // DateTime.MinValue, which lies below SQL Server's datetime range.
                oIncident.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
            }
            if (!string.IsNullOrEmpty(ToDate))
            {
                oIncident.ToDate = Convert.ToDateTime(ToDate);
            }
            else
            {
                oIncident.ToDate = DateTime.MaxValue;
            }
            oIncident.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // Convert.ToBoolean returns false for a null setting, so an absent key leaves
            // EmployeeStoreLocationId unset.
            if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                oIncident.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // The result goes into session state rather than being returned;
            // AvailableIncidentDataBind depends on this having run first.
            SafetySession.IncidentLogList = IncidentLogListServiceClient().GetIncidentLogList(oIncident, false);

        }
        #endregion
        #region Method to Bind Data
        private void AvailableIncidentDataBind()
        {
            // A null session list triggers a second query with an empty filter, so the page shows
            // unfiltered results.
            if (SafetySession.IncidentLogList == null)
            {
                List<LordeFen.Core.Business.Safety.IncidentBE.IncidentListing> lstIncident = IncidentLogListServiceClient().GetIncidentLogList(new LordeFen.Core.Business.Safety.IncidentBE.IncidentListing(), false);


                // If that query returns null and ParticipantTypeId is 0, the next branch assigns
                // null to lstIncidentListing.
                if (lstIncident != null && ParticipantTypeId > 0)
                {
                    lstIncidentListing = lstIncident.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else if (ParticipantTypeId == 0)
                {
                    lstIncidentListing = lstIncident;
                }
                else
                {
                    // Only a negative ParticipantTypeId reaches this branch, which sets a
                    // localized error and leaves the listing unassigned.
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                }
            }
            else
            {
                // For example, ParticipantTypeId 2 keeps only entries whose
                // ParticipantSourceTypeId is 2; a negative id falls to the else branch and shows
                // the whole list.
                if (ParticipantTypeId > 0)
                {
                    lstIncidentListing = SafetySession.IncidentLogList.Where(s => s.ParticipantSourceTypeId == ParticipantTypeId).ToList();
                }
                else
                {
                    lstIncidentListing = SafetySession.IncidentLogList;
                }
            }
        }
        #endregion Method to Bind Data
    }
}
