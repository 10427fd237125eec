/*
 * Backs the page that lists accident-with-injury records. The constructor resolves connection
 * settings, the screen title, the create permission, a department-group list and a navigation id
 * from the query string. GET and POST both query FormAccidentWithInjuryDB for the user's
 * organisation and store location between FromDate and ToDate, store the result in SafetySession,
 * and then copy the session list into lstAccidentWithInjury for the view. A blank date bound
 * leaves that end of the range open.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.IncidentBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Safety.IncidentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Common;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Resources.Resourcefiles;
using Serilog;
using System.Data.SqlTypes;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.FormAccidentWithInjury
{
    using FormAccidentWithInjury = LordeFen.Core.Business.Safety.IncidentBE.FormAccidentWithInjury;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }

        [BindProperty]
        public string ScreenName { get; set; }

        [BindProperty]
        public string? FromDate { get; set; }

        [BindProperty]
        public string? ToDate { get; set; }

        [BindProperty]
        public List<FormAccidentWithInjury> lstAccidentWithInjury { get; set; }

        /// <summary>
        /// Read from the hdnNavId query-string value when the page model is constructed.
        /// </summary>
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IStringLocalizer<SafetyResource> _localizer { get; set; }
        public IConfiguration Configuration { get; }

        CommonFunction commonFunction
        {
            get
            {
                CommonFunction generator = new CommonFunction(strConnectionString, Configuration);
                return generator;
            }
        }

        FormAccidentWithInjuryDB MasterServiceClient
        {
            get
            {
                FormAccidentWithInjuryDB masterServiceClient = new FormAccidentWithInjuryDB(strConnectionString);
                return masterServiceClient;
            }
        }

        public IndexModel(IStringLocalizer<SafetyResource> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
                                        base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Incident.FormAccidentWithInjury, strConnectionString);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.FormAccidentWithInjury, PermissionType.Create);
            // Waits on Result, so constructing the page blocks until the department-group query
            // completes.
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext!.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }

        /// <summary>
        /// On GET, errors are only logged, which leaves lstAccidentWithInjury unset; POST also
        /// reports a generic error message.
        /// </summary>
        public void OnGet()
        {
            try
            {
                GetAvailableAccidentDetails();
                AvailableFormAccidentWithInjuryDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.ToString());
            }
        }

        /// <summary>
        /// POST reruns the same query with the posted FromDate and ToDate and re-renders the page
        /// instead of redirecting.
        /// </summary>
        public IActionResult OnPost()
        {
            try
            {
                GetAvailableAccidentDetails();
                AvailableFormAccidentWithInjuryDataBind();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Some Error Occur";
            }
            return Page();
        }

        private void GetAvailableAccidentDetails()
        {
            FormAccidentWithInjury FormAccidentWithInjuryData = new FormAccidentWithInjury();
            // A blank start date becomes the earliest value SqlDateTime can hold, converted
            // through its string form; a blank end date becomes DateTime.MaxValue, so leaving both
            // blank spans the full range.
            FormAccidentWithInjuryData.AccidentFromDate = string.IsNullOrEmpty(FromDate) ? Convert.ToDateTime(SqlDateTime.MinValue.ToString()) : Convert.ToDateTime(FromDate);
            FormAccidentWithInjuryData.AccidentToDate = !string.IsNullOrEmpty(ToDate) ? Convert.ToDateTime(ToDate) : DateTime.MaxValue;
            FormAccidentWithInjuryData.OrgId = SecuritySession.UserProfile.OrgId;
            FormAccidentWithInjuryData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;

            // The result is stored in the session so AvailableFormAccidentWithInjuryDataBind can
            // read it; each query replaces the previous list.
            SafetySession.FormAccidentWithInjuryDatalist = LoadData(FormAccidentWithInjuryData);

        }
        /// <summary>
        /// Passes the entity's Id, date range and store location, but always takes the organisation
        /// from the session rather than from the entity; the callers here never set Id, so it keeps
        /// the entity's default.
        /// </summary>
        private List<FormAccidentWithInjury> LoadData(FormAccidentWithInjury FormAccidentWithInjuryData)
        {
            return MasterServiceClient.GetFormAccidentWithInjuryRecords(FormAccidentWithInjuryData.Id, FormAccidentWithInjuryData.AccidentFromDate, FormAccidentWithInjuryData.AccidentToDate, SecuritySession.UserProfile.OrgId, FormAccidentWithInjuryData.StoreLocationId);
        }

        private void AvailableFormAccidentWithInjuryDataBind()
        {
            // The session list is set just before this runs, so this branch covers a query that
            // returned null; it retries with a fresh entity whose dates and store location are
            // unset, and reports COM_0130 if that also returns null.
            if (SafetySession.FormAccidentWithInjuryDatalist == null)
            {
                List<FormAccidentWithInjury> obj = LoadData(new FormAccidentWithInjury());
                if (obj != null)
                {
                    lstAccidentWithInjury = obj;
                }
                else
                {
                    TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0130");
                }
            }
            else
            {
                lstAccidentWithInjury = SafetySession.FormAccidentWithInjuryDatalist;
            }
        }
        
    }
}
