//20441

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using System.Data;
using System.Web;
using static LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Connection settings used by every database call on this page. The constructor fills it
        /// from configuration, and clConnObj wraps it for each call.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Set once, in the constructor, from the title lookup for the location-wise health
        /// analysis screen id.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowPrint { get; set; }


        [BindProperty]
        public int ddlExaminationTypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlExaminationTypeList { get; set; }

        [BindProperty]
        public int Business { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlBusiness { get; set; }

        [BindProperty]
        public int Vertical { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlVertical { get; set; }

        [BindProperty]
        public int CompanyGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompanyGroup { get; set; }

        public string MandatoryTextSpan { get; set; }
        /// <summary>
        /// Filled by OnGet with the indicator labels from the common master data source, so the
        /// page can render them on the initial GET.
        /// </summary>
        public List<IndicatorConfiguration> IndicatorLabels { get; set; }

        /// <summary>
        /// Bound from posted form data on a normal form post. The JSON handlers below read their
        /// own request bodies instead.
        /// </summary>
        [BindProperty]
        public bool IsOtherFilter { get; set; }

        /// <summary>
        /// Each read creates a new clConn over the same settings. A handler that names clConnObj
        /// several times therefore works with several separate instances. For example,
        /// OnPostChangedddlSector uses four: three to build parameters and one to run the
        /// procedure, plus one more to convert the result.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        /// <summary>
        /// The injected options go to the base class. The page's own field is rebuilt from
        /// configuration through getconnectionstring, and all handlers here use that field.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // Runs on every construction, so the title lookup uses the connection built on the
            // line above and must stay after it.
            ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.MISScreenId.MIS.LocationWiseHealthAnalysis, strConnectionString);
        }




        /// <summary>
        /// Loads only the indicator labels. It blocks on the task's Result rather than awaiting it,
        /// so the label query finishes before the page renders.
        /// </summary>
        public async Task OnGet()
        {
            LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB master = new LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB(strConnectionString);
            IndicatorLabels = master.GetIndicatorConfigurationLabel().Result;
        }

        public IActionResult OnPostGetOrgId()
        {
            // The org id is returned as a JSON string, not a number. When no profile is in session
            // the answer is the string "0".
            return new JsonResult(SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0");
        }

        /// <summary>
        /// This Function is used to get Bind Dropdown
        /// </summary>
        /// <returns>async Task<IActionResult></returns>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            try
            {
                // The main examination types come from the caller's org and user ids in the
                // session profile. The request sends no parameters.
                DataSet dsbind = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserProfile.UserId.ToString())
                    );


                // Only the first result table is converted to a JSON array. Any further tables
                // from the procedure are dropped.
                return new JsonResult(clConnObj.DataTableToJSONArray(dsbind.Tables[0], false));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // On any failure the client receives an empty JSON string instead of an array, and
                // the error is only logged.
                return new JsonResult("");
            }

        }

        /// <summary>
        /// This function is used to get Sector From Business Type
        /// </summary>
        /// <returns></returns>
        public async Task<JsonResult> OnPostChangedddlSector([FromBody] dynamic Obj)
        {
            // The id is read from the dynamic JSON body and passed as the examination type. This
            // handler has no try/catch, so a failed call or a body without id propagates as an
            // exception.
            SqlParameter[] param = {
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, Obj.id.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                };
            // pGetHierarchyFromExaminationType also serves OnPostChangeddlVertical and
            // OnPostChangedddlCompnayGroup. Each handler keeps one table of the result by
            // position: this one table 0, the vertical handler table 1, the company group handler
            // table 4.
            DataSet dsResult = await clConnObj.getDataSetAsync("sMaster.pGetHierarchyFromExaminationType", CommandType.StoredProcedure, param);

            return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[0], false));
        }

        public async Task<JsonResult> OnPostChangeddlVertical([FromBody] dynamic Obj)
        {
            SqlParameter[] param = {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeGroupId", System.Data.SqlDbType.Int, Obj.id.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                };

            DataSet dsResult = await clConnObj.getDataSetAsync("sMaster.pGetHierarchyFromExaminationType", CommandType.StoredProcedure, param);
            return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[1], false));
        }

        /// <summary>
        /// Its parameters match OnPostChangedddlSector exactly; only the table index differs. It
        /// returns table 4, so the procedure must return at least five tables or the indexer
        /// throws.
        /// </summary>
        public async Task<JsonResult> OnPostChangedddlCompnayGroup([FromBody] dynamic Obj)
        {
            SqlParameter[] param = {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, Obj.id.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                };
            DataSet dsResult = await clConnObj.getDataSetAsync("sMaster.pGetHierarchyFromExaminationType", CommandType.StoredProcedure, param);
            return new JsonResult(clConnObj.DataTableToJSONArray(dsResult.Tables[4], false));
        }



        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] dynamic Obj)
        {
            try
            {
                // Round data is fetched for the posted store location. The action type is fixed to
                // "Filter" for every call from this page.
                DataSet dsRoundData = await clConnObj.getDataSetAsync("sTransaction.pGetRoundData", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgID", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.BigInt, Obj.Location.ToString()),
                    clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.BigInt, ((Obj.RoundGroup == null) ? null : Obj.RoundGroup.ToString())),
                    clConnObj.GetSqlParam("@rActionType", System.Data.SqlDbType.VarChar, "Filter"));

                DataTable dt = dsRoundData.Tables[0];
                return new JsonResult(clConnObj.DataTableToJSONArray(dt, false));
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // On failure the handler returns null, not a JsonResult. The client does not get
                // the empty-string answer that other handlers give.
                return null;;
            }
        }

        public async Task<JsonResult> OnPostBindRoundsByRoundGroup([FromBody] dynamic _str)
        {
            // Takes only the round group type id from the body and returns the first table of
            // pGetRoundGroupTypeBind. There is no error handling.
            DataSet dsRoundGroupData = await clConnObj.getDataSetAsync("sMaster.pRoundGroupTypeBind", CommandType.StoredProcedure,                   
                    clConnObj.GetSqlParam("@rRoundGroupTypeId", System.Data.SqlDbType.Int, _str.RoundGroupTypeId.ToString()));

            DataTable dt = dsRoundGroupData.Tables[0];
            return new JsonResult(clConnObj.DataTableToJSONArray(dt, false));
        }
        public async Task<IActionResult> OnPostBindLocationSubGroup([FromBody] dynamic Obj)
        {


            // Starts as an empty table so the conversion at the end still runs when the query
            // fails. The client then gets whatever DataTableToJSONArray yields for a table with no
            // rows.
            DataTable dt = new DataTable();
            try
            {
                DataSet dsLocationSubGroup = await clConnObj.getDataSetAsync("sTransaction.pGetSelectedLocation", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rStoreLocationTypeId", System.Data.SqlDbType.Int, Obj.id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rReset", System.Data.SqlDbType.Int, Obj.reset.ToString())

                 );
                dt = dsLocationSubGroup.Tables[0];
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return new JsonResult(clConnObj.DataTableToJSONArray(dt, false));
        }

        public async Task<IActionResult> OnPostFetchSectorData([FromBody] dynamic Obj)
        {
            try
            {
                // Sends eight values, six of them from the body, to the physical health change
                // graph procedure. OnPostgetSectorData calls the same procedure with a different
                // parameter set.
                DataSet dsData = await clConnObj.getDataSetAsync("pGetPhysicialHealthChangeGraph", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rTaskListId", System.Data.SqlDbType.Int, Obj.taskListId.ToString()),
                   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rExaminationMainTypeId", System.Data.SqlDbType.Int, Obj.examinationMainTypeId.ToString()),
                   clConnObj.GetSqlParam("@rJourneyId", System.Data.SqlDbType.Int, Obj.journeyId.ToString()),
                   clConnObj.GetSqlParam("@rEmployeeId", System.Data.SqlDbType.Int, Obj.employeeId.ToString()),
                   clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, Obj.companyGroupId.ToString()),
                   clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, Obj.verticalId.ToString()),
                   clConnObj.GetSqlParam("@rExaminationTypeId", System.Data.SqlDbType.Int, Obj.examinationTypeId.ToString())
                );
                // The whole DataSet is serialized, so the client receives every result table. The
                // other handlers turn only one table into an array.
                return new JsonResult(dsData);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return new JsonResult("");
            }
        }


        public async Task<IActionResult> OnPostBindEmployeeHealth([FromBody] dynamic Obj)
        {

            // The body is read in two forms. The JObject becomes a dictionary here so single keys
            // can be pulled out, and the next line turns the whole body into one string. Indexing
            // the dictionary throws KeyNotFoundException if a listed key is missing from the body.
            // A key present with a null value becomes an empty string through Convert.ToString.
            dynamic dynamicObject = ((Newtonsoft.Json.Linq.JObject)Obj).ToObject<Dictionary<string, object>>(); // the body is a JObject, read below as a dictionary
            string s = clConnObj.GetToStringFromDynamicObject(Obj);

            // Fixed size of fourteen, filled in order from index 0 to 13. Adding a parameter means
            // raising this size and using the next index.
            SqlParameter[] parms = new SqlParameter[14];
            parms[0] = clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString());
            parms[1] = clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());
            // The full body text goes to the procedure as @rFilters, on top of the single values
            // below, so the procedure can read filters that have no parameter of their own.
            parms[2] = clConnObj.GetSqlParam("@rFilters", System.Data.SqlDbType.NVarChar, s);
            parms[3] = clConnObj.GetSqlParam("@rCommonPeriodTypeId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonPeriodTypeId"]));
            // Values reach GetSqlParam as text. For example, a body with "commonFromMonth": 4
            // gives "4" here, sent as an int parameter.
            parms[4] = clConnObj.GetSqlParam("@rCommonFromMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromMonth"]));
            parms[5] = clConnObj.GetSqlParam("@rCommonFromYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromYear"]));
            parms[6] = clConnObj.GetSqlParam("@rCommonToMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToMonth"]));
            parms[7] = clConnObj.GetSqlParam("@rCommonToYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToYear"]));
            parms[8] = clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["fromDate"]));
            parms[9] = clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["toDate"]));
            // The body key is companyGroupTypeId, while the parameter is @rCompanyGroupId. A
            // client must send the former.
            parms[10] = clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["companyGroupTypeId"]));
            parms[11] = clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["verticalId"]));
            parms[12] = clConnObj.GetSqlParam("@rExaminationMainTypeId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["examinationMainTypeId"]));
            parms[13] = clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["pageIndex"]));

            // Only table 0 of the grid procedure is returned. No try/catch surrounds this call, so
            // database errors propagate out of the handler.
            DataSet dsEmpHealthData = await clConnObj.getDataSetAsync("pGetEmployeeHealthAnalysisDataForGrid", CommandType.StoredProcedure, parms);

            DataTable dT = dsEmpHealthData.Tables[0];
            return new JsonResult(clConnObj.DataTableToJSONArray(dT, false));
        }


        public async Task<IActionResult> OnPostEmployeeListAutoComplate([FromBody] dynamic Obj)
        {

            // The search text is required in the body. The search runs for the session user and
            // org.
            DataSet dsEmpAutoComplete = await clConnObj.getDataSetAsync("pFetchEmployeeAutoComplete", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSearchText", System.Data.SqlDbType.NVarChar, Obj.searchText.ToString())
                );

            DataTable dt = dsEmpAutoComplete.Tables[0];
            return new JsonResult(clConnObj.DataTableToJSONArray(dt, false));
        }

        public async Task<JsonResult> OnPostgetSectorData([FromBody] dynamic Obj)
        {
            // Both conversions run before the try block. A body that is not a JObject, or that
            // fails to serialize, throws out of the handler instead of returning the empty string
            // below.
            string s = clConnObj.GetToStringFromDynamicObject(Obj);
            dynamic dynamicObject = ((Newtonsoft.Json.Linq.JObject)Obj).ToObject<Dictionary<string, object>>(); // the body is a JObject, read below as a dictionary

            try
            {
                // Unlike OnPostFetchSectorData, this call to the graph procedure sends the filter
                // string, age, group or count choice, period fields, dates and a graph display
                // parameter. It sends no task, journey or employee ids.
                SqlParameter[] parms = {
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rFilters", System.Data.SqlDbType.NVarChar,s),
                    clConnObj.GetSqlParam("@Age", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["age"])),
                    clConnObj.GetSqlParam("@rGroupNCount", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["grpOrCount"])),
                    clConnObj.GetSqlParam("@rCommonPeriodTypeId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonPeriodTypeId"])),
                    clConnObj.GetSqlParam("@rCommonFromMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromMonth"])),
                    clConnObj.GetSqlParam("@rCommonFromYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromYear"])),
                    clConnObj.GetSqlParam("@rCommonToMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToMonth"])),
                    clConnObj.GetSqlParam("@rCommonToYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToYear"])),
                    clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["preFromDate"])),
                    clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["preToDate"])),
                    clConnObj.GetSqlParam("@rGraphDisplayParameter", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["graphParameter"]))
                };

                DataSet dsData = await clConnObj.getDataSetAsync("pGetPhysicialHealthChangeGraph", CommandType.StoredProcedure,parms);

                // Returns the full DataSet, as OnPostFetchSectorData does, so the client reads
                // each graph series table by position.
                return new JsonResult(dsData);

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                // Failure yields an empty JSON string, which the client has to tell apart from a
                // serialized DataSet.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// This method is used to get Location Wise Location data on View Details button from index level.
        /// </summary>
        /// <param name="Obj">This parameter created for accepting the dynamic data form view.</param>
        /// <returns>IActionResult</returns>
        public async Task<IActionResult> OnPostHealthAnalysisEmployeeGet([FromBody] dynamic Obj)
        {
            DataTable dt = new DataTable();
            try
            {
                string Filter = clConnObj.GetToStringFromDynamicObject(Obj);
                dynamic dynamicObject = ((Newtonsoft.Json.Linq.JObject)Obj).ToObject<Dictionary<string, object>>(); // the body is a JObject, read below as a dictionary
               

                SqlParameter[] parms = new SqlParameter[14];
                parms[0] = clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString());
                parms[1] = clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString());
                parms[2] = clConnObj.GetSqlParam("@rFilters", System.Data.SqlDbType.NVarChar, Filter);
                parms[3] = clConnObj.GetSqlParam("@rCommonPeriodTypeId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonPeriodTypeId"]));
                parms[4] = clConnObj.GetSqlParam("@rCommonFromMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromMonth"]));
                parms[5] = clConnObj.GetSqlParam("@rCommonFromYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonFromYear"]));
                parms[6] = clConnObj.GetSqlParam("@rCommonToMonth", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToMonth"]));
                parms[7] = clConnObj.GetSqlParam("@rCommonToYear", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["commonToYear"]));
                parms[8] = clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["fromDate"]));
                parms[9] = clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, Convert.ToString((dynamicObject as IDictionary<string, object>)["toDate"]));
                parms[10] = clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["companyGroupTypeId"]));
                parms[11] = clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["verticalId"]));
                parms[12] = clConnObj.GetSqlParam("@rExaminationMainTypeId", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["examinationMainTypeId"]));
                parms[13] = clConnObj.GetSqlParam("@rPageIndex", System.Data.SqlDbType.Int, Convert.ToString((dynamicObject as IDictionary<string, object>)["pageIndex"]));

                // Only the first table replaces the empty table created above. If the call fails,
                // dt keeps its empty value.
                DataSet dsResult = await clConnObj.getDataSetAsync("pGetLocationWiseDataMIS", CommandType.StoredProcedure, parms);
                dt= dsResult.Tables[0];
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }

            // Runs whether or not the query succeeded, so this handler always answers with the
            // converted table.
            return new JsonResult(clConnObj.DataTableToJSONArray(dt, false));
        }



        /// <summary>
        /// On this method get store location Id
        /// </summary>
        /// <returns>JsonResult</returns>
        public JsonResult OnPostStoreLocationId()
        {
            // As in OnPostGetOrgId, a missing profile gives the string "0". Otherwise the session
            // store location id is sent back as a string.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.StoreLocationId.ToString());
            }
            return new JsonResult("0");
        }
    }
}
