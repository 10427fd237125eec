/*
 * Backs a search page whose browser script posts AJAX requests to named page handlers and gets
 * JSON back. The constructor resolves a connection string and screen title. Most handlers read the
 * signed-in user's org, user or location id from SecuritySession and take the remaining filter
 * values from a JSON request body. They then run a stored procedure through a fresh clConn and
 * serialize the first result table. The bound properties declared here are not read by any of the
 * handlers; filter values arrive only in the request bodies.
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
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDSearch
{
    /// <summary>
    /// Handler methods are reached by the OnPost prefix plus a handler name. Each returns a
    /// JsonResult so the page script can fill dropdowns and the result grid without a full page
    /// post.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned from IConfiguration in the constructor, not from the injected options that go
        /// to the base class. Every clConnObj access uses this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Stays null if the constructor's try block fails before or during SetScreenTitle.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }


        [BindProperty]
        public string EmpCode { get; set; }

        [BindProperty]
        public string EmpFName { get; set; }

        [BindProperty]
        public string EmpLName { get; set; }


        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }

        [BindProperty]
        public List<SelectListItem> TypeList { get; set; }

        [BindProperty]
        public List<SelectListItem> SubLocList { get; set; }

        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }

        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }

        [BindProperty]
        public int ExaminationTypeId { get; set; }

        [BindProperty]
        public int TypeId { get; set; }

        [BindProperty]
        public int SubLocId { get; set; }

        [BindProperty]
        public int RoundId { get; set; }

        [BindProperty]
        public int RoundGroupId { get; set; }




        [BindProperty]
        public string FromDate { get; set; }

        [BindProperty]
        public string DOJFromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        [BindProperty]
        public string DOJToDate { get; set; }


        [BindProperty]
        public int SubLocationId { get; set; }

        [BindProperty]
        public bool IsActiveHealth { get; set; }



        [BindProperty]
        public bool OPDSetup { get; set; }


        [BindProperty]
        public List<SelectListItem> DignosisTracker { get; set; }

        [BindProperty]
        public int[] DignosisTrackerId { get; set; }

        [BindProperty]
        public List<SelectListItem> SubLocationList { get; set; }


        [BindProperty]
        public List<SelectListItem> Condition { get; set; }


        [BindProperty]
        public int BussinessId { get; set; }

        [BindProperty]
        public int ConditionId { get; set; }

        [BindProperty]
        public List<SelectListItem> TargetGroupList { get; set; }

        [BindProperty]
        public int TargetGroupId { get; set; }



        [BindProperty]
        public List<SelectListItem> BussinessList { get; set; }



        [BindProperty]
        public int VericalId { get; set; }

        [BindProperty]
        public List<SelectListItem> VerticalList { get; set; }

        [BindProperty]
        public int CompanyGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> CompanyGroupList { get; set; }

        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public List<SelectListItem> CompanyList { get; set; }

        [BindProperty]
        public int LocationMainId { get; set; }

        [BindProperty]
        public List<SelectListItem> LocationMainList { get; set; }

        [BindProperty]
        public int LocSubGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> LocSubGroupList { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public List<SelectListItem> LocationList { get; set; }

        [BindProperty]
        public int FunctionId { get; set; }

        [BindProperty]
        public List<SelectListItem> FunctionList { get; set; }


        [BindProperty]
        public int DepartmentGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> DepartmentGroupList { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]
        public List<SelectListItem> DepartmentList { get; set; }




        [BindProperty]
        public bool IsOtherFilter { get; set; }

        /// <summary>
        /// Errors are logged and swallowed, so the page still constructs. In that case
        /// strConnectionString stays null and every later clConnObj access receives that null.
        /// </summary>
        public IndexModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration
        ) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run before SetScreenTitle, which takes the resolved connection string as an
                // argument.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MISScreenId.MIS.LSDSearch, strConnectionString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Each read builds a new clConn. A handler that calls GetSqlParam several times creates
        /// one instance per call plus one for the query itself, so no connection state is shared
        /// between those calls.
        /// </summary>
        private clConn clConnObj { get => new(strConnectionString); }

        public JsonResult OnPostOrgId()
        {
            // Answers "0" instead of throwing when the session has no profile; the handlers that
            // follow have no such check.
            return new JsonResult(SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0");
        }

        /// <summary>
        /// Runs four independent checks against the same task id. It returns them as an anonymous
        /// object serialized with the property names AllowView, AllowEdit, AllowDelete and
        /// AllowCreate. The page's own AllowEdit, AllowDelete and AllowCreate properties are not
        /// set here.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            Boolean IsViewable = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.LSDSearch, PermissionType.Viewable);
            Boolean IsEditable = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.LSDSearch, PermissionType.Editable);
            Boolean IsDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.LSDSearch, PermissionType.Deletable);
            Boolean IsCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.LSDSearch, PermissionType.Creatable);
            
            var _response = new
            {
                AllowView = IsViewable,
                AllowEdit = IsEditable,
                AllowDelete = IsDelete,
                AllowCreate = IsCreate,
            };
            return new JsonResult(_response);
        }
        /// <summary>
        /// Dereferences UserProfile without a null check, so a session without a profile throws
        /// here. The org and user ids are passed as strings while typed Int and BigInt.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {

            var dataSet = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
              clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
              clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // Only the first table is serialized. If the procedure returns no result set,
            // Tables[0] throws.
            return new JsonResult(clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }

        /// <summary>
        /// The body is bound as object, turned back into text and re-parsed with JObject.Parse so
        /// members can be read dynamically. Keys are matched case-sensitively. A missing key gives
        /// null, and the following .Value throws at runtime. Example body:
        /// {"LocationMainId":2,"LocationSubId":0,"FunctionId":0,"LocationId":0,"DepartmentGroupId":0,"Type":1}.
        /// </summary>
        public async Task<JsonResult> OnPostBindLocationSubGroup([FromBody] object _str)
        {
            dynamic str = JObject.Parse(_str.ToString());
            DataSet dataSet = await clConnObj.getDataSetAsync("sExamination.pExaminationLocationGet", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, str.LocationMainId.Value),
                    clConnObj.GetSqlParam("@rLocationSubId", SqlDbType.Int, str.LocationSubId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, str.FunctionId.Value),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, str.LocationId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, str.DepartmentGroupId.Value),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                      clConnObj.GetSqlParam("@rType", SqlDbType.Int, str.Type.Value));

            return new JsonResult(clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }
        /// <summary>
        /// Same dynamic-body pattern as OnPostBindLocationSubGroup. This handler reads the key
        /// "CompanyGroupID" with a capital D, while the search handler reads "CompanyGroupId".
        /// Because lookup is case-sensitive, the client must send each spelling to the matching
        /// handler.
        /// </summary>
        public async Task<JsonResult> OnPostBindSectorData([FromBody] object _str)
        {
            dynamic str = JObject.Parse(_str.ToString());

            DataSet dataSetCommon = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rType", SqlDbType.Int, str.Type.Value),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, str.SectorId.Value),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, str.VerticalId.Value),
                  clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, str.CompanyGroupID.Value));

            return new JsonResult(clConnObj.DataTableToJSON(dataSetCommon.Tables[0]));
        }
        /// <summary>
        /// This is the only handler wrapped in try/catch, so a missing key, a bad value or a
        /// database error is logged and the client still receives a normal JSON response. The other
        /// handlers let exceptions escape.
        /// </summary>
        public async Task<JsonResult> OnPostSearchDiagnosisTrackerEmployee([FromBody] object _str)
        {
            try
            {
                // Most keys are PascalCase, but the name and date keys are camelCase
                // (empFirstName, empLastName, fromDate, toDate). The client must match that
                // spelling exactly.
                dynamic str = JObject.Parse(_str.ToString());
                // Org and user ids come from the session; every other filter comes from the body.
                // The dates are passed as VarChar exactly as sent, with no parsing on this side.
                // Any date format rules are therefore left to the procedure.
                DataSet dataSet = await clConnObj.getDataSetAsync("[sExamination].[pLSDListGet]", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, str.SectorId.Value),
                  clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, str.VerticalId.Value),
                  clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, str.CompanyGroupId.Value),
                  clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, str.EmployeeCompanyId.Value),
                  clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, str.LocationMainGroupId.Value),
                  clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, str.LocationSubGroupId.Value),
                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, str.LocationId.Value),
                  clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, str.FunctionId.Value),
                  clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, str.DepartmentGroupId.Value),
                  clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, str.DepartmentId.Value),
                   clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, str.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, str.empLastName.Value),
                     clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, str.empFirstName.Value),
                      clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, str.fromDate.Value),
                       clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, str.toDate.Value),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, str.TargetGroupId.Value),
                          clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                          // The screen builds no condition of its own: no text from the request is run as SQL.
                          clConnObj.GetSqlParam("@rSqlColdition", SqlDbType.VarChar, ""));
                // Uses DataTableToJSONArray rather than the DataTableToJSON used by the other
                // handlers. As elsewhere, only the first result table is returned.
                return new JsonResult(clConnObj.DataTableToJSONArray(dataSet.Tables[0], false));
            }
            catch (Exception EX)
            {
                Serilog.Log.Error(EX, EX.Message);
                // Serializes an empty string, so a failed search reaches the client as the JSON
                // text "" rather than as an error status.
                return new JsonResult("");
            }
        }
    }
}
