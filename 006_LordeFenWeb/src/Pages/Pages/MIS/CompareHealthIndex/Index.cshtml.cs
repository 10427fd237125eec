/*
 * Page model that fills a set of filter dropdowns and runs a comparison search between two rounds,
 * all through AJAX POST handlers returning JSON. Each handler parses the posted JSON body, calls a
 * stored procedure either directly through clConn or through ExaminationDB, and returns the first
 * result table as JSON. The filters cascade by parent id: business to vertical, vertical to
 * company group, company group to company, function to department group, and department group to
 * department. All handlers share the connection options set in the constructor and read org, user
 * or store location from the session user profile.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.MIS.CompareHealthIndex
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring(configuration), so the
        /// helpers here use that value rather than the injected option passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> _appSetting;
        public string ScreenName { get; set; }

        #region Properties
        /// <summary>
        /// Bound from the form, but OnPostSearchDatas reads its rounds from the JSON body (Round1,
        /// Round2) instead of from these properties.
        /// </summary>
        [Required]
        [BindProperty]
        public int OLDRoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlOLDRound { get; set; }
        [Required]
        [BindProperty]
        public int NEWRoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlNEWRound { get; set; }
        
        [BindProperty]
        public bool IsAdvanceSearch { get; set; }
        [BindProperty]
        public string? EmployeeCode { get; set; }
        [BindProperty]
        public int BusinessId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }
        [BindProperty]
        public int VerticalId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlFunction { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }
        /// <summary>
        /// Rows for the comparison list; every column, including the percentages, is held as a
        /// string.
        /// </summary>
        [BindProperty]
        public List<GetRepeatEmployeeList> RepeatEmployeeList { get; set; }

        #endregion
        /// <summary>
        /// Each read builds a new ExaminationDB from the current options, so no instance is shared
        /// between calls.
        /// </summary>
        private LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB DBObject
        {
            get =>
                new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, _appSetting);
        }
        /// <summary>
        /// The base class gets the injected connection options, while this class keeps the
        /// configuration-derived ones, so the screen title lookup uses the latter.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> appSetting, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            _appSetting = appSetting;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.CompareHealthIndex, strConnectionString);
        }
        /// <summary>
        /// Like DBObject, each access creates a new clConn; one handler can touch several separate
        /// instances.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public class GetRepeatEmployeeList
        {
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public string PercentageOLD { get; set; }
            public string PercentageNew { get; set; }
            public string Symbol { get; set; }   
        }

        /// <summary>
        /// Does nothing; the page's data arrives through the later AJAX handler calls.
        /// </summary>
        public void OnGet()
        {
            
        }

        public void OnPost()
        {
            
        }

        /// <summary>
        /// Loads the top-level dropdown data in one stored procedure call, scoped by the signed-in
        /// user's org, user id and store location.
        /// </summary>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            DataSet var_tblResult_BindDropDowns = new DataSet();
            try
            {
                // All three values come from the session profile and are passed as text; the
                // client sends nothing here.
                SqlParameter[] arrsqlparam = { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                            ,clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) ,
                };
                var_tblResult_BindDropDowns = await clConnObj.getDataSetAsync("[sExamination].[pDropDownsGet]", CommandType.StoredProcedure, arrsqlparam);                
            }
            catch (Exception ex)
            {
                // TempData is kept for a later request, so this message does not appear in the
                // JSON returned by this call.
                TempData["ErrorMessage"] = "Error on Load Dropdown";
                Log.Error(ex, ex.Message);
            }

            // Only the first table of the DataSet is serialised; any further result sets from the
            // procedure are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindDropDowns.Tables[0]));
        }

        /// <summary>
        /// Expects a body like {"BusinessId": 2}; the id is passed on as text, without the
        /// CheckNullInt call the sibling handlers use.
        /// </summary>
        public async Task<IActionResult> OnPostBindVertical([FromBody] object _obj)
        {
            DataSet var_tblResult_BindVertical = new DataSet();
            try
            {
                // A missing key makes data.BusinessId null, so .Value throws at run time; the
                // catch below logs it and sets the error message.
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax

                var_tblResult_BindVertical = await clConnObj.getDataSetAsync("[sExamination].[pVerticalsGet]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rBusinessId", SqlDbType.Int, data.BusinessId.Value.ToString()));
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load Vertical Dropdown";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindVertical.Tables[0]));
        }
        /// <summary>
        /// Company groups for the posted VerticalId, filtered by the session org through
        /// ExaminationDB.
        /// </summary>
        public async Task<IActionResult> OnPostBindCompanyGroup([FromBody] object _obj)
        {
            DataSet var_tblResult_BindCompanyGroup = new DataSet();
            try
            {
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax
                // Here the raw JValue.Value goes to CheckNullInt, whereas the other handlers
                // convert it to a string first.
                var_tblResult_BindCompanyGroup = await DBObject.BindCompanyGroup(LordeFen.Core.Common.Common.CheckNullInt(data.VerticalId.Value), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load CompanyGroup Dropdown";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindCompanyGroup.Tables[0]));
        }

        /// <summary>
        /// Companies for the posted CompanyGroupId and the session org.
        /// </summary>
        public async Task<IActionResult> OnPostBindCompany([FromBody] object _obj)
        {
            DataSet var_tblResult_BindCompany = new DataSet();
            try
            {
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax
                var_tblResult_BindCompany = await DBObject.BindCompany(LordeFen.Core.Common.Common.CheckNullInt(data.CompanyGroupId.Value.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load Company Dropdown";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindCompany.Tables[0]));
        }
        /// <summary>
        /// Department groups for the posted FunctionId; unlike the company and department lookups,
        /// no org id is sent.
        /// </summary>
        public async Task<IActionResult> OnPostBindDepartmentGroup([FromBody] object _obj)
        {
            DataSet var_tblResult_BindDepartmentGroup = new DataSet();
            try
            {
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax
                // CheckNullInt's result is passed as the parameter value here, where other calls
                // pass text.
                var_tblResult_BindDepartmentGroup = await clConnObj.getDataSetAsync("[sExamination].[pDepartmentGroupGet]", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(data.FunctionId.Value.ToString())));
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load Vertical Dropdown";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindDepartmentGroup.Tables[0]));
        }

        /// <summary>
        /// Departments for the posted DepartmentGroupId and the session org, through ExaminationDB.
        /// </summary>
        public async Task<IActionResult> OnPostBindDepartment([FromBody] object _obj)
        {
            DataSet var_tblResult_BindDepartment = new DataSet();
            try
            {
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax
                var_tblResult_BindDepartment = await DBObject.BindDepartments(LordeFen.Core.Common.Common.CheckNullInt(data.DepartmentGroupId.Value.ToString()), SecuritySession.UserProfile.OrgId);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load Company Dropdown";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_BindDepartment.Tables[0]));
        }

        /// <summary>
        /// Runs the comparison search. The body needs ten keys: Round1, Round2, Code, Business,
        /// Vertical, CompanyGroup, Company, Function, DepartmentGroup and Department.
        /// </summary>
        public async Task<IActionResult> OnPostSearchDatas([FromBody] object _obj)
        {
            DataSet var_tblResult_Search = new DataSet();
            try
            {
                dynamic data = JObject.Parse(_obj.ToString());//To get the content from ajax

                // Each value is turned to text from JValue.Value. For example,
                // {"Round1":3,"Round2":5,...} gives "3" for @rRound1 and "5" for @rRound2.
                // Integers are sized 4 and Code is a varchar of up to 300.
                SqlParameter[] arrsqlparam = { clConnObj.GetSqlParam("@rRound1", SqlDbType.Int, 4, data.Round1.Value.ToString()),
                    clConnObj.GetSqlParam("@rRound2", SqlDbType.Int, 4, data.Round2.Value.ToString())
                    ,clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, data.Code.Value.ToString())
                    ,clConnObj.GetSqlParam("@rBusiness", SqlDbType.Int, 4, data.Business.Value.ToString())
                    ,clConnObj.GetSqlParam("@rVertical", SqlDbType.Int, 4, data.Vertical.Value.ToString())
                    ,clConnObj.GetSqlParam("@rCompanyGroup", SqlDbType.Int, 4, data.CompanyGroup.Value.ToString())
                    ,clConnObj.GetSqlParam("@rCompany", SqlDbType.Int, 4, data.Company.Value.ToString())
                    ,clConnObj.GetSqlParam("@rFunction", SqlDbType.Int, 4, data.Function.Value.ToString())
                    ,clConnObj.GetSqlParam("@rDepartmentGroup", SqlDbType.Int, 4, data.DepartmentGroup.Value.ToString())
                    ,clConnObj.GetSqlParam("@rDepartment", SqlDbType.Int, 4, data.Department.Value.ToString())
                    ,clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString())
                };

                // Store location comes from the session rather than the body, so results stay
                // limited to the user's location.
                var_tblResult_Search = await clConnObj.getDataSetAsync("[sExamination].[pCompareDatasGet]", CommandType.StoredProcedure, arrsqlparam);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on load Vertical Dropdown";
                Log.Error(ex, ex.Message);
            }

            // The JSON rows presumably match GetRepeatEmployeeList's fields, but the shape is set
            // by the procedure; nothing here maps or checks the columns.
            return new JsonResult(clConnObj.DataTableToJSON(var_tblResult_Search.Tables[0]));
        }
    }
}
