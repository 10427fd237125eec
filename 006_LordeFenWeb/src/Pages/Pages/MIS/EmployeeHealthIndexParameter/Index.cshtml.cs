/*
 * Backs a Razor page with POST handlers that return JSON. Most handlers run one stored procedure
 * through clConn and serialize the first table of the resulting DataSet; two instead return a
 * value straight from the user's SecuritySession profile. Request input arrives in one of three
 * forms: a raw [FromBody] string used as a fetch type, search text or id; a JSON object parsed
 * with Newtonsoft; or a DataTables paging model. That input is combined with organization, user,
 * user group and store location ids taken from the session. The constructor resolves the
 * connection string first, because the screen title lookup and every clConn and helper built later
 * read that field.
 */
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.Hubs;
using Quartz;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthIndexParameter
{
    public partial class IndexModel : MasterPageModel
    {
        #region Define Variables

        /// <summary>
        /// Holds the options returned by getconnectionstring in the constructor, not the options
        /// injected into it. clConnObj, ExaminationService, SMSHelperObject and the screen title
        /// lookup all read this field.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<AppSettings> appSetting;
        public readonly IHttpContextAccessor _ContextAccessor;
        /// <summary>
        /// Configuration kept only to build the AlertNotification returned by SMSHelperObject.
        /// </summary>
        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;

        public readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment;
        private readonly IHubContext<ChatHub> hubContext;

        #endregion 


        #region Properties
        /// <summary>
        /// Resolved once per page instance in the constructor, from the MIS screen id for this page
        /// and the resolved connection string.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Bound from posted form data on POST requests only, since BindProperty does not bind on
        /// GET unless told to.
        /// </summary>
        [BindProperty]
        public bool IsOtherFilter { get; set; }
        #endregion Properties


        #region Object
        /// <summary>
        /// Builds a new ExaminationDB on every call from the resolved connection string and app
        /// settings; nothing is cached between calls.
        /// </summary>
        public ExaminationDB ExaminationService()
        {
            return new ExaminationDB(strConnectionString, appSetting);
        }

        #endregion

        /// <summary>
        /// The injected connection string options go to the base class, while this class keeps its
        /// own value resolved from configuration.
        /// </summary>
        public IndexModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
                                 IHttpContextAccessor httpContextAccessor,
                                 Microsoft.Extensions.Options.IOptions<AppSettings> _appSetting,
                                Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle below, which reads this.strConnectionString; the
            // field is still null until this assignment.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.EmployeeHealthIndexParameter, this.strConnectionString);
            _ContextAccessor = httpContextAccessor;
            appSetting = _appSetting;
            _Configuration = configuration;

        }



        /// <summary>
        /// Expression-bodied, so every access creates a new clConn. Within one handler, the
        /// getDataSetAsync call and each GetSqlParam call use separate instances that share only
        /// the connection string.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        public LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification SMSHelperObject
        {
            get
            {
                // A fresh AlertNotification is constructed on each read of the property, so no
                // instance is shared between reads.
                return new AlertNotification(strConnectionString, _Configuration, appSetting);
            }
        }
        /// <summary>
        /// Renders the page with no server-side data; lists and dropdowns are filled through the
        /// OnPost handlers below.
        /// </summary>
        public void OnGet() {  }



        #region Bind Dropdowns

        public async Task<JsonResult> OnPostBindDropDowns()
        {
            // Reads nothing from the request, so the examination types returned depend only on the
            // session organization and user.
            var _getExaminationMainTypeExamination = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())


                                );
            // Only the first result table is serialized and any later ones are dropped. If the
            // procedure returns no result set, Tables[0] throws instead of yielding an empty list;
            // the same holds for every handler below that reads Tables[0].
            return new JsonResult(clConnObj.DataTableToJSON(_getExaminationMainTypeExamination.Tables[0]));
        }



        #endregion 

        #region Dropdown on change

        public async Task<JsonResult> OnPostBindRoundsGroup([FromBody] object str)
        {
            // The raw request body is used as the fetch type string; Convert.ToString turns a null
            // body into an empty string rather than throwing.
            var argStr = Convert.ToString(str);
            // Organization, user and user group come from the session, not from the request, so
            // the client can only choose the fetch type.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSChemePanelGroup_GetBindDropDown_ProgressReport", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
                clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rUserGroupId", SqlDbType.Int, SecuritySession.UserProfile.UserGroupID.ToString())
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }



        public async Task<JsonResult> OnPostBindLocationSubGroup([FromBody] object str)
        {
            var argStr = Convert.ToString(str);
            // Same shape as OnPostBindRoundsGroup with a different procedure: the body is the
            // fetch type and identity comes from the session.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelLocationSubGroup_GetBindDropDown_ProgressReport", CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
            clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
            clConnObj.GetSqlParam("@rUserGroupId", SqlDbType.Int, SecuritySession.UserProfile.UserGroupID.ToString())
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

        public async Task<JsonResult> OnPostBindSectorData([FromBody] object str)
        {

            var argStr = Convert.ToString(str);

            // The sector, employee type and employee subtype handlers call this same procedure
            // with identical session parameters, so the fetch type in the body is the only thing
            // that decides which list comes back.
            DataSet _ds = await clConnObj.getDataSetAsync("pEmployeeHealthIndexParameter_GetBindDropDown", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
            clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
            clConnObj.GetSqlParam("@rUserGroupId", SqlDbType.Int, SecuritySession.UserProfile.UserGroupID.ToString())
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;


        }


        public async Task<JsonResult> OnPostBindEmpType([FromBody] object str)
        {
            var argStr = Convert.ToString(str);

            // Identical to OnPostBindSectorData apart from the handler name; the client's fetch
            // type selects the list.
            DataSet _ds = await clConnObj.getDataSetAsync("pEmployeeHealthIndexParameter_GetBindDropDown", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
            clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
            clConnObj.GetSqlParam("@rUserGroupId", SqlDbType.Int, SecuritySession.UserProfile.UserGroupID.ToString())
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

        public async Task<JsonResult> OnPostBindEmpSubType([FromBody] object str)
        {
            var argStr = Convert.ToString(str);

            DataSet _ds = await clConnObj.getDataSetAsync("pEmployeeHealthIndexParameter_GetBindDropDown", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
            clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
            clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
            clConnObj.GetSqlParam("@rUserGroupId", SqlDbType.Int, SecuritySession.UserProfile.UserGroupID.ToString())
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

        public async Task<JsonResult> OnPostHealthAnalysisEmployeeGet([FromBody] object str)
        {
            var argStr = Convert.ToString(str);
            // User, employee and scheme are fixed at "0" and the search text is the string "0", so
            // only the fetch type and the session organization vary between calls.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelHealthAnalysis_GetSingleExamination_ProgressReport", CommandType.StoredProcedure,

            clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, "0"),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSchemeId", SqlDbType.Int, "0")
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

        public async Task<JsonResult> OnPostHealthAnalysisEmployeeGetArray([FromBody] object str)
        {
            var argStr = Convert.ToString(str);
            // Sends the session user and an empty search text with the start index fixed at 0;
            // OnPostHealthAnalysisEmployeeGetArrayWithPagination is the variant that takes the
            // start index from the request.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelHealthAnalysis_GetEmp_ProgressReport", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argStr),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, "0")
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }
        #endregion
        public async Task<JsonResult> OnPostBindEmployeeHealth([FromBody] object str)
        {
            var argStr = Convert.ToString(str);
            // Runs the same procedure as OnPostBindNotGeneratedIndex with identical arguments. The
            // body is the search text, the assessment id is fixed at 100002, and every other
            // filter, sort and paging value is zero or empty.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelEmployeeHealthIndex_incrementalnew_GetEmployeeHealthIndex_NotGenerated", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, argStr),
                clConnObj.GetSqlParam("@rAssessmentId", SqlDbType.Int, "100002"),

                clConnObj.GetSqlParam("@rUserOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rOrgStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rExaminationId", SqlDbType.VarChar, "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rInflammatoryRiskId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDateFrom", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rDateTo", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, "0")
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }


        #region Auto Complete 
        public JsonResult OnPostGetOrgId()
        {
            JsonResult result;
            // Returns the session organization id as a JSON string, or "0" when
            // SecuritySession.UserProfile is null, so the client gets a value instead of an
            // exception.
            if (SecuritySession.UserProfile != null)
            {
                result = new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                result = new JsonResult("0");
            }

            return result;
        }

        #region Get Employee List AutoComplate
        /// <summary>
        /// This Method Use to Get Employee For AutoComplate
        /// </summary>
        /// <param name="prefix"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostGetEmployeeListAutoComplate(string prefix)
        {
            // prefix is bound from the form or query string, not the body, and must be non-null
            // because Replace is called on it. Square brackets are removed before it is sent as
            // @rCode, the location comes from the session, and @rForCanteen is always sent as 1.
            var EmployeeList = new List<string>();
            DataSet _ds = await clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", CommandType.StoredProcedure,


             clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, prefix.Replace("[", "").Replace("]", "")),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rForCanteen", SqlDbType.Int, (1).ToString())

             );
            foreach (DataRow _Row in _ds.Tables[0].Rows)
            {
                // Each row becomes "code:Id", with colons and square brackets stripped from the
                // code so the code itself holds no colon. For example, a code of "[AB:12]" with Id
                // 7 yields "AB12:7".
                string code = _Row["code"].ToString().Replace(":", "").Replace("[", "").Replace("]", "");
                EmployeeList.Add(string.Format("{0}:{1}", code, _Row["Id"]));
            }
            // Returned as a JSON array of strings; an empty result table gives an empty array.
            return new JsonResult(EmployeeList.ToArray());





        }
        #endregion Get Employee List AutoComplate
        #endregion Auto Complete

        public async Task<JsonResult> OnPostBindRoundsByRoundGroup([FromBody] object str)
        {
            // The body string is passed as the round group id for an Int parameter.
            var RoundId = Convert.ToString(str);

            // The session organization and user are sent alongside the requested group id.
            var _getRoundData = await clConnObj.getDataSetAsync("pMISRound_GetRoundByRoundGroupId_ProgressReport", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundId)
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_getRoundData.Tables[0]));
            return result;

        }

        #region Bind DataGrid

        public async Task<JsonResult> OnPostBindNotGeneratedIndex([FromBody] object str)
        {
            // The body is the search text; the assessment id 100002 and the zero or empty filter,
            // sort and paging values match OnPostBindEmployeeHealth.
            var argStr = Convert.ToString(str);
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelEmployeeHealthIndex_incrementalnew_GetEmployeeHealthIndex_NotGenerated", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, argStr),
                clConnObj.GetSqlParam("@rAssessmentId", SqlDbType.Int, "100002"),

                clConnObj.GetSqlParam("@rUserOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rOrgStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rExaminationId", SqlDbType.VarChar, "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rInflammatoryRiskId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDateFrom", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rDateTo", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, "0")
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }
        public async Task<JsonResult> OnPostBindNotGeneratedIndexWihPagination(string str, DataTableAjaxPostModel AjaxPostModel)
        {
            // str and AjaxPostModel are bound from the form or query string rather than the body.
            // The DataTables model supplies sorting and paging, while the filters keep the same
            // defaults as OnPostBindNotGeneratedIndex.
            var argSchemePanelHealthAnalysis = str;

            // AjaxPostModel.order must hold at least one entry, since order[0].column is read
            // unconditionally. start and length become @rstartIndex and @rpgSize, so start 20 with
            // length 10 requests rows from index 20 with a page size of 10.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelEmployeeHealthIndex_incrementalnew_GetEmployeeHealthIndex_NotGenerated", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, argSchemePanelHealthAnalysis),
                 clConnObj.GetSqlParam("@rAssessmentId", SqlDbType.Int, "100002"),

                clConnObj.GetSqlParam("@rUserOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rOrgStoreLocationId", SqlDbType.VarChar, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rExaminationId", SqlDbType.VarChar, "0"),
                clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rInflammatoryRiskId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, "0"),
                clConnObj.GetSqlParam("@rDateFrom", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rDateTo", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, AjaxPostModel.SortOrderDir),
                clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, AjaxPostModel.order[0].column),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, (AjaxPostModel.start).ToString()),
                clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, (AjaxPostModel.length).ToString())
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

        public async Task<JsonResult> OnPostHealthAnalysisEmployeeGetArrayWithPagination(string str, DataTableAjaxPostModel AjaxPostModel)
        {
            var argSchemePanelHealthAnalysis = str;

            // Only start is forwarded from the DataTables model; no page size or sort is sent, and
            // str is the fetch type rather than a search text.
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelHealthAnalysis_GetEmp_ProgressReport", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, argSchemePanelHealthAnalysis),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, ""),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, (AjaxPostModel.start).ToString())
                 );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }


        public async Task<JsonResult> OnPostBindNotGeneratedIndexWihPaginationforExport([FromBody] object str)
        {
            // The body is URL-decoded first, then everything before the first '{' is dropped so a
            // prefixed payload still parses. A body with no '{' makes IndexOf return -1 and
            // Substring throw.
            var data1 = System.Web.HttpUtility.UrlDecode(str.ToString());
            // Parsed as dynamic, and each key below is cast to JValue. Every key must therefore be
            // present with a scalar value: a missing key yields null, and the following .Value
            // access throws.
            dynamic item = JObject.Parse(data1.Substring(data1.IndexOf("{")));
            // Both branches return the raw value, so a JSON null date reaches the procedure as a
            // null parameter value.
            var DateFrom = ((Newtonsoft.Json.Linq.JValue)item.DateFrom).Value != null ? ((Newtonsoft.Json.Linq.JValue)item.DateFrom).Value : null;
            var DateTo = ((Newtonsoft.Json.Linq.JValue)item.DateTo).Value != null ? ((Newtonsoft.Json.Linq.JValue)item.DateTo).Value : null;
            var DueDateFrom = ((Newtonsoft.Json.Linq.JValue)item.DueDateFrom).Value;
            var DueDateTo = ((Newtonsoft.Json.Linq.JValue)item.DueDateTo).Value;
            var EmployeeId = ((Newtonsoft.Json.Linq.JValue)item.EmployeeId).Value;
            var EmployeeType = ((Newtonsoft.Json.Linq.JValue)item.EmployeeType).Value;

            var GenderId = ((Newtonsoft.Json.Linq.JValue)item.GenderId).Value;
            // Keys read with this null-to-0 pattern send 0 when their JSON value is null. Keys
            // read without it, such as EmployeeId, GenderId and InflammatoryRiskId, pass a JSON
            // null straight through.
            var HealthIndexCategoryGrade = ((Newtonsoft.Json.Linq.JValue)item.HealthIndexCategoryGrade).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.HealthIndexCategoryGrade).Value;
            var HealthIndexCategoryId = ((Newtonsoft.Json.Linq.JValue)item.HealthIndexCategoryId).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.HealthIndexCategoryId).Value;
            var RiskFactorsFlag = ((Newtonsoft.Json.Linq.JValue)item.RiskFactorsFlag).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.RiskFactorsFlag).Value;
            var RiskPrioritiesFlag = ((Newtonsoft.Json.Linq.JValue)item.RiskPrioritiesFlag).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.RiskPrioritiesFlag).Value;

            var AssessmentId = ((Newtonsoft.Json.Linq.JValue)item.AssessmentId).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.AssessmentId).Value;
            var ExaminationId = ((Newtonsoft.Json.Linq.JValue)item.ExaminationId).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.ExaminationId).Value;
            var InflammatoryRiskId = ((Newtonsoft.Json.Linq.JValue)item.InflammatoryRiskId).Value;
            var OrgStoreLocationId = ((Newtonsoft.Json.Linq.JValue)item.OrgStoreLocationId).Value;
            var SearchText = ((Newtonsoft.Json.Linq.JValue)item.SearchText).Value;
            
            var SectorId = ((Newtonsoft.Json.Linq.JValue)item.SectorId).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.SectorId).Value;
            var SortCol = ((Newtonsoft.Json.Linq.JValue)item.SortCol).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.SortCol).Value;
            // SortDir and FetchType stay null when their JSON value is null, rather than falling
            // back to 0.
            var SortDir = ((Newtonsoft.Json.Linq.JValue)item.SortDir).Value == null ? null : ((Newtonsoft.Json.Linq.JValue)item.SortDir).Value;
            // The start index is read from the key rowStart, not StartIndex, unlike the other
            // paging keys in this payload.
            var StartIndex = ((Newtonsoft.Json.Linq.JValue)item.rowStart).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.rowStart).Value;
            var PageSize = ((Newtonsoft.Json.Linq.JValue)item.PageSize).Value == null ? 0 : ((Newtonsoft.Json.Linq.JValue)item.PageSize).Value;

            var FetchType = ((Newtonsoft.Json.Linq.JValue)item.FetchType).Value == null ? null : ((Newtonsoft.Json.Linq.JValue)item.FetchType).Value;
            var CategoryId = ((Newtonsoft.Json.Linq.JValue)item.CategoryId).Value==null? 0 :((Newtonsoft.Json.Linq.JValue)item.CategoryId).Value;

            // Unlike the other handlers for this procedure, every filter here comes from the
            // request, including the store location. Only the organization is taken from the
            // session, the employee subtype is fixed at 0, and @rFetchType is always "All".
            DataSet _ds = await clConnObj.getDataSetAsync("pMISSchemePanelEmployeeHealthIndex_incrementalnew_GetEmployeeHealthIndex_NotGenerated", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, SearchText),
                   clConnObj.GetSqlParam("@rAssessmentId", SqlDbType.Int, AssessmentId),

                   clConnObj.GetSqlParam("@rUserOrganizationId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rOrgStoreLocationId", SqlDbType.VarChar, OrgStoreLocationId),
                   clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, EmployeeId),
                   clConnObj.GetSqlParam("@rExaminationId", SqlDbType.VarChar, ExaminationId),
                   clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, GenderId),
                   clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeType),
                   clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, 0),
                   clConnObj.GetSqlParam("@rInflammatoryRiskId", SqlDbType.Int, InflammatoryRiskId),
                   clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, SectorId),
                   clConnObj.GetSqlParam("@rDateFrom", SqlDbType.VarChar, DateFrom),
                   clConnObj.GetSqlParam("@rDateTo", SqlDbType.VarChar, DateTo),
                   clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, SortDir),
                   clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, SortCol),
                   clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, StartIndex),
                   clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, PageSize),
                   clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, "All"),
                   clConnObj.GetSqlParam("@rCategoryId", SqlDbType.Int, CategoryId),
                   clConnObj.GetSqlParam("@rHealthIndexCategoryGrade", SqlDbType.Int, HealthIndexCategoryGrade),
                   clConnObj.GetSqlParam("@rHealthIndexCategoryId", SqlDbType.Int, HealthIndexCategoryId),
                   clConnObj.GetSqlParam("@rRiskFactorsFlag", SqlDbType.Int, RiskFactorsFlag),
                   clConnObj.GetSqlParam("@rRiskPrioritiesFlag", SqlDbType.Int, RiskPrioritiesFlag)
                    );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;

        }


        public async Task<JsonResult> OnPostGetHealthIndexGroupParameters([FromBody] object str)
        {
            // Parses from the first '{' without URL decoding, unlike the export handler; a body
            // lacking '{' throws.
            Newtonsoft.Json.Linq.JObject item = Newtonsoft.Json.Linq.JObject.Parse(str.ToString().Substring(str.ToString().IndexOf("{")));

            // Convert.ToString of a missing key gives an empty string, so absent and empty keys
            // are treated alike. Text fields become null, SortCol, SortDir, StartIndex and
            // PageSize become 0, and ids become null; a non-numeric value in a numeric key makes
            // Convert.ToInt32 throw. For example, {"SortCol":"","PageSize":"25"} yields SortCol 0,
            // PageSize 25 and SearchText null.
            string? SearchText = string.IsNullOrEmpty(Convert.ToString(item["SearchText"])) ? null : (string?)Convert.ToString(item["SearchText"]);
            int? OrgId = string.IsNullOrEmpty(Convert.ToString(item["OrgId"])) ? null : (int?)Convert.ToInt32(item["OrgId"]);
            int? SortCol = string.IsNullOrEmpty(Convert.ToString(item["SortCol"])) ? 0 : (int?)Convert.ToInt32(item["SortCol"]);
            int? SortDir = string.IsNullOrEmpty(Convert.ToString(item["SortDir"])) ? 0 : (int?)Convert.ToInt32(item["SortDir"]);
            int? StartIndex = string.IsNullOrEmpty(Convert.ToString(item["StartIndex"])) ? 0 : (int?)Convert.ToInt32(item["StartIndex"]);
            int? PageSize = string.IsNullOrEmpty(Convert.ToString(item["PageSize"])) ? 0 : (int?)Convert.ToInt32(item["PageSize"]);
            int? UserID = string.IsNullOrEmpty(Convert.ToString(item["UserID"])) ? null : (int?)Convert.ToInt32(item["UserID"]);
            string? ExportFlag = string.IsNullOrEmpty(Convert.ToString(item["ExportFlag"])) ? null : (string?)Convert.ToString(item["ExportFlag"]);
            int? EmployeeId = string.IsNullOrEmpty(Convert.ToString(item["EmployeeId"])) ? null : (int?)Convert.ToInt32(item["EmployeeId"]);
            string? FetchType = string.IsNullOrEmpty(Convert.ToString(item["FetchType"])) ? null : (string?)Convert.ToString(item["FetchType"]);


            // @rOrgId and @rUserID come from the session, while paging, export flag, employee and
            // fetch type come from the parsed body.
            var _ds = await clConnObj.getDataSetAsync("pMISEmployeeHealthIndexParameteras_incrementalnew_GetHealthIndexGroupParameters_NotGenerated", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, SearchText),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, SortDir),
                    clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, SortCol),
                    clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, StartIndex),
                    clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, PageSize),
                    clConnObj.GetSqlParam("@rUserID", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rExportFlag", SqlDbType.VarChar, ExportFlag),
                    clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, EmployeeId),
                    clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, FetchType)
                    );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }

       

        public async Task<JsonResult> OnPostGetEmployeeHealthIndexParameterWithMailNotGenerate([FromBody] object str)
        {
            // Parses the same keys and forwards them to the same procedure as
            // OnPostGetHealthIndexGroupParameters, so both handlers return the same table for the
            // same body.
            Newtonsoft.Json.Linq.JObject item = Newtonsoft.Json.Linq.JObject.Parse(str.ToString().Substring(str.ToString().IndexOf("{")));

            string? SearchText = string.IsNullOrEmpty(Convert.ToString(item["SearchText"])) ? null : (string?)Convert.ToString(item["SearchText"]);
            int? OrgId = string.IsNullOrEmpty(Convert.ToString(item["OrgId"])) ? null : (int?)Convert.ToInt32(item["OrgId"]);
            int? SortCol = string.IsNullOrEmpty(Convert.ToString(item["SortCol"])) ? 0 : (int?)Convert.ToInt32(item["SortCol"]);
            int? SortDir = string.IsNullOrEmpty(Convert.ToString(item["SortDir"])) ? 0 : (int?)Convert.ToInt32(item["SortDir"]);
            int? StartIndex = string.IsNullOrEmpty(Convert.ToString(item["StartIndex"])) ? 0 : (int?)Convert.ToInt32(item["StartIndex"]);
            int? PageSize = string.IsNullOrEmpty(Convert.ToString(item["PageSize"])) ? 0 : (int?)Convert.ToInt32(item["PageSize"]);
            int? UserID = string.IsNullOrEmpty(Convert.ToString(item["UserID"])) ? null : (int?)Convert.ToInt32(item["UserID"]);
            string? ExportFlag = string.IsNullOrEmpty(Convert.ToString(item["ExportFlag"])) ? null : (string?)Convert.ToString(item["ExportFlag"]);
            int? EmployeeId = string.IsNullOrEmpty(Convert.ToString(item["EmployeeId"])) ? null : (int?)Convert.ToInt32(item["EmployeeId"]);
            string? FetchType = string.IsNullOrEmpty(Convert.ToString(item["FetchType"])) ? null : (string?)Convert.ToString(item["FetchType"]);


            var _ds = await clConnObj.getDataSetAsync("pMISEmployeeHealthIndexParameteras_incrementalnew_GetHealthIndexGroupParameters_NotGenerated", CommandType.StoredProcedure,

                clConnObj.GetSqlParam("@rSearchText", SqlDbType.VarChar, SearchText),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),

                clConnObj.GetSqlParam("@rSortdir", SqlDbType.Int, SortDir),
                clConnObj.GetSqlParam("@rSortcol", SqlDbType.Int, SortCol),
                clConnObj.GetSqlParam("@rstartIndex", SqlDbType.Int, StartIndex),
                clConnObj.GetSqlParam("@rpgSize", SqlDbType.Int, PageSize),
                clConnObj.GetSqlParam("@rUserID", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rExportFlag", SqlDbType.VarChar, ExportFlag),
                clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.Int, EmployeeId),
                clConnObj.GetSqlParam("@rFetchType", SqlDbType.VarChar, FetchType)
            );
            JsonResult result = new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
            return result;
        }
        #endregion



        #region Page Setup 




        public JsonResult OnPostStoreLocationId()
        {
            JsonResult result;
            // Same null guard as OnPostGetOrgId, returning the session store location id as a
            // string, or "0" without a profile.
            if (SecuritySession.UserProfile != null)
            {
                result = new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            else
            {
                result = new JsonResult("0");
            }

            return result;
        }
        #endregion
    }



}
