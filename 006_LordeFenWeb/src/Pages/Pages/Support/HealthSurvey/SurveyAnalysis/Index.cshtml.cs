/*
 * Shows survey analysis results filtered by assigned survey, employee code, name and department. A
 * GET only fills the dropdowns. A POST binds the filters, loads the analysis list, and refills the
 * dropdowns so the re-rendered page still has them. The JSON handlers encrypt and decrypt strings
 * with the shared Common helpers and build a pivot report from the same bound filters.
 */
using System.Data;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Text.Json;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyAnalysis
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        public IConfiguration Configuration { get; }

        public IOptions<ConnectionStrings> strConnectionString { get; }

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }


        [BindProperty]
        public Int32 AssignSurveyId { get; set; }

        public List<SelectListItem> _ddlAssignSurvey { get; set; } // Assigned Survey Dropdown

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public Int32 DepartmentId { get; set; } // Department DropDown

        public List<SelectListItem> _ddlDepartment { get; set; }

        public List<Core.Business.Support.HealthSurveyBE.SurveyAnalysis> _HealthSurveyAnalysisList { get; set; }

        /// <summary>
        /// Creates a new data-access object on each read, using the connection options set in the
        /// constructor.
        /// </summary>
        public HealthSurveyAnalysisDB _HealthSurveyAnalysisDB
        {
            get
            {
                return new HealthSurveyAnalysisDB(strConnectionString);
            }
        }

        /// <summary>
        /// The screen title is resolved with the injected options before strConnectionString is
        /// replaced by the configured value that every later query uses.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle((int)SupportScreenId.HealthSurvey.HealthSurveyAnalysis, _strConnectionString); 

            Configuration = configuration;

            this.strConnectionString = getconnectionstring(configuration);

            // Only the create and update flags are kept; Item3 is not read in this constructor.
            var GetPermissionSet = GetPermission();
            AllowCreate = GetPermissionSet.Item1;
            AllowEdit = GetPermissionSet.Item2;
        }

        public async Task OnGet()
        { 
            await GetAssignSurveyDropdownList();
        }

        /// <summary>
        /// Both calls are needed on POST: the dropdown lists are not posted back, so without the
        /// second call they would be null when the page renders.
        /// </summary>
        public async Task OnPost() 
        {
            await GetHealthSurveyAnalysisList();
            await GetAssignSurveyDropdownList();
        }

        public Tuple<bool, bool,bool>  GetPermission()
        {
            bool isPermissionSave = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.HealthSurveyAnalysis, PermissionType.Create);
            bool isPermissionModify = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.HealthSurveyAnalysis, PermissionType.Update);
            bool isPermissionDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Support.HealthSurveyAnalysis, PermissionType.Delete);


            return new Tuple<bool, bool, bool>(isPermissionSave, isPermissionModify, isPermissionDelete);
        }

        /// <summary>
        /// The stored procedure's result must use "Text"/"Value" columns in table 0 and
        /// "OrganizationDepartment"/"OrganizationDepartmentId" in table 1. The guard only ensures
        /// one table exists, so the department loop also needs a second table. With no tables, both
        /// lists stay null.
        /// </summary>
        public async Task GetAssignSurveyDropdownList()
        {
            DataSet ds = await _HealthSurveyAnalysisDB.GetAssignSurveyDropdownList();

            if (ds != null && ds.Tables.Count > 0)
            {
                _ddlAssignSurvey = new List<SelectListItem>();
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    SelectListItem ddlItem = new SelectListItem();
                    ddlItem.Text = Convert.ToString(ds.Tables[0].Rows[i]["Text"]);
                    ddlItem.Value = Convert.ToString(ds.Tables[0].Rows[i]["Value"]);
                    _ddlAssignSurvey.Add(ddlItem);
                }

                _ddlDepartment = new List<SelectListItem>();
                for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
                {
                    SelectListItem ddlItem = new SelectListItem();
                    ddlItem.Text = Convert.ToString(ds.Tables[1].Rows[i]["OrganizationDepartment"]);
                    ddlItem.Value = Convert.ToString(ds.Tables[1].Rows[i]["OrganizationDepartmentId"]);
                    _ddlDepartment.Add(ddlItem);
                }
            }           
        }


        /// <summary>
        /// The analysis list is filtered by the bound fields AssignSurveyId, Code, Name and
        /// DepartmentId; defaults of 0 or null are passed through as they are.
        /// </summary>
        public async Task GetHealthSurveyAnalysisList()
        {
            Core.Business.Support.HealthSurveyBE.SurveyAnalysis _assignSurveyAnalysis = new Core.Business.Support.HealthSurveyBE.SurveyAnalysis();
            _assignSurveyAnalysis.AssignSurveyId = AssignSurveyId;            
            _HealthSurveyAnalysisList = await _HealthSurveyAnalysisDB.GetHealthSurveyAnalysisList(AssignSurveyId, Code, Name, DepartmentId);
        }

        /// <summary>
        /// Returns the encrypted text together with the UserDetailToken cookie value and the
        /// encrypted access type id, for client-side API calls. The catch also reports issucces 1,
        /// so a failure shows only as an empty result.
        /// </summary>
        public IActionResult OnGetEncryptData(string plainText)
        {
            try
            {
                string cipherText = Core.Common.Common.EncryptAPIData_unicode(plainText);

                
                return new JsonResult(new { issucces = 1, result = cipherText, Jwttoken = Convert.ToString(_httpContextAccessor.HttpContext.Request.Cookies["UserDetailToken"]), AccessId = Core.Common.Common.EncryptAPIData_unicode(Convert.ToString(SecuritySession.UserProfile.AccessTypeId)) }) ;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(new { issucces = 1, result = "" }); 
            }
        }

        /// <summary>
        /// Returns the decrypted string as JSON, or an empty string if decryption throws.
        /// </summary>
        public IActionResult OnPostDecryptData(string cipherText)
        {
            try
            {
                string decryptedPlainText = Core.Common.Common.DecryptAPIString_unicode(cipherText);
                
                return new JsonResult(decryptedPlainText);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(""); 
            }
        }


        /// <summary>
        /// The pivot uses the page's bound filter properties from the same post. It returns the
        /// first table as a JSON array, and JSON null when there are no tables or an error occurs.
        /// </summary>
        public async Task<JsonResult> OnPostPivotDetail(Core.Business.Support.HealthSurveyBE.SurveyAnalysis _surveyAnalysis)
        {
            try
            {
                DataSet ds = await _HealthSurveyAnalysisDB.GeneratePivotReport(AssignSurveyId, Code,Name,DepartmentId);

                if (ds != null && ds.Tables.Count > 0)
                {
                    return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0], false));
                }

                return new JsonResult(null);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
