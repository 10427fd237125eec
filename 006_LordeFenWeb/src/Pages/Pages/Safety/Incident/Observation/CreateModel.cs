/*
 * Razor page model for creating an observation. It fills the observation type and department
 * dropdowns, answers AJAX lookups for observation types and employee details, and hands saves to
 * CommonObservation. Uploaded files are expected to be staged beforehand, with their folder path
 * kept in session under "FilePath". Permission flags are computed once when the model is
 * constructed and gate the save handler.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Safety.Incident.Observation
{
    /// <summary>
    /// Each handler builds its own CommonObservation from the stored configuration, so no database
    /// helper is shared between requests.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment env;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.AppSettings> appSettings;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowExecute { get; set; }
        public bool AllowDelete { get; set; }

        public string? ScreenName { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public int PermitId { get; set; }
        [BindProperty] public int ObservationTypeId { get; set; }
        [BindProperty] public int ObservationMainTypeId { get; set; }
        [BindProperty] public int DepartmentId { get; set; }
        [BindProperty] public int RiskLevelId { get; set; }
        [BindProperty] public string ObservationDate { get; set; }
        [BindProperty] public string ObserDesc { get; set; }
        [BindProperty] public bool IsActionRequired { get; set; }
        [BindProperty] public string Controls { get; set; }
        [BindProperty] public string ActionDesc { get; set; }
        [BindProperty] public long EmployeeId { get; set; }
        [BindProperty] public string EmployeeCode { get; set; }
        [BindProperty] public string AcionDDate { get; set; }
        [BindProperty] public string EmailIds { get; set; }
        /// <summary>
        /// These lists are filled by LoadDropDown and stay null if loading fails.
        /// </summary>
        [BindProperty] public List<SelectListItem> ddlDepartment { get; set; }
        [BindProperty] public List<SelectListItem> ObservationTypeList { get; set; }
        [BindProperty] public List<SelectListItem> ddlPermitSection { get; set; }
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, IHttpContextAccessor httpContextAccessor,
                   Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env,IOptions<LordeFen.Core.AppSettings> _appSettings) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection options come from getconnectionstring on the configuration, not
                // from the injected options. That value is what every later helper receives.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SafetyScreenId.Incident.Observation, strConnectionString);
                env = _env;
                _configuration = configuration;
                appSettings = _appSettings;
                GetPermission();
            }
            catch (Exception MyException)
            {
                Log.Error(MyException, MyException.Message);

            }
        }
        private EmployeeDetailsDB EmployeeDetailsDBObject
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        /// <summary>
        /// Sets the four flags for the Observation task from the current user's permissions. Only
        /// AllowCreate is checked inside this model.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.Observation, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.Observation, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.Observation, PermissionType.Delete);
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Incident.Observation, PermissionType.Execute);
        }
        public async Task OnGet()
        {
            try
            {
                // Pre-fills today's date in day/month/year text form before the dropdowns load.
                ObservationDate = DateTime.Today.ToString("dd/MM/yyyy");
                await LoadDropDown();
            }
            catch (Exception MyException)
            {
                Log.Error(MyException, MyException.Message);
            }
        }
        /// <summary>
        /// Returns 0 when the user lacks create permission or an exception escapes. Otherwise it
        /// returns the result id paired with its encoded form; the result message is not sent back.
        /// </summary>
        public async Task<JsonResult> OnPostSaveObservationDetails(ObservationDetailsXml xmlstr)
        {
            string filePath = "";
            try
            {
                // The staged path is taken out of session before the permission check, so even a
                // refused save clears it from session.
                if (HttpContext.Session.GetString("FilePath") != null)
                {
                    filePath = HttpContext.Session.GetString("FilePath");
                    HttpContext.Session.Remove("FilePath");
                }
                if (!AllowCreate)
                {
                    return new JsonResult(0);
                }
                CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
                // Repopulates the dropdown properties before saving; their values are not used by
                // the save itself.
                await LoadDropDown();
                IDictionary<string, string> retvalue = await common.CreateObservation(xmlstr, filePath, false);
                return new JsonResult(new IdPair<string, string>(retvalue["Id"].ToString(), Core.Common.Common.Encode(retvalue["Id"].ToString())));
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return new JsonResult(0);

        }
        
        /// <summary>
        /// Uses the bound ObservationMainTypeId, which is 0 on a plain GET. A null DataSet from
        /// loaddropdowns throws here and is only logged, leaving both lists null.
        /// </summary>
        public async Task LoadDropDown()
        {
            try
            {
                DataSet datasetObservation;
                CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
                DataSet ds = await common.loaddropdowns(ObservationMainTypeId);
                datasetObservation = ds;
                ObservationTypeList = common.DatasetTolist(datasetObservation.Tables[0]);
                ddlDepartment = common.DatasetTolist(datasetObservation.Tables[1]);

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }

        }
        /// <summary>
        /// Has no exception handling of its own. A failed query comes back from LoadObservationType
        /// as null and is serialised as a null JSON value.
        /// </summary>
        public async Task<JsonResult> OnGetObservationType(int OMT)
        {
            CommonObservation common = new CommonObservation(env, strConnectionString, _configuration, appSettings);
            List<SelectListItem> observationTypes = await common.LoadObservationType(OMT);
            return new JsonResult(observationTypes);

        }
        /// <summary>
        /// A null code returns 0 without a lookup. Otherwise the employee is fetched for the
        /// session's organisation and location with 0 passed as the second argument. On failure an
        /// error message is put in TempData and 0 is returned.
        /// </summary>
        public async Task<JsonResult> OnGetEmpCodeChange(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    EmployeeDetails objemployeeDetails = await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);
                    return new JsonResult(objemployeeDetails);
                }
                return new JsonResult(0);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            return new JsonResult(0);
        }
    }
}
