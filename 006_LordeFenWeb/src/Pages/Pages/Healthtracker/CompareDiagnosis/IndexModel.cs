/*
 * Serves a Razor page that compares diagnosis results between two examination rounds, with
 * handlers that answer client-side script in JSON rather than rendering server data. The GET
 * handler does nothing. Two light handlers return the user's org id and a list-permission flag.
 * The data handlers each parse a JSON body where needed, call one stored procedure through a fresh
 * clConn with values from the session's UserProfile, and return only the first result table as
 * JSON. All database access depends on the connection string that the constructor resolves from
 * configuration.
 */
#region User Namespaces

using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data.SqlTypes;
using LordeFen.Core.Framework.BaseFrameworkBE;

#endregion User Namespaces

#region User Namespaces
namespace LordeFen.Web.Pages.Pages.HealthTracker.CompareDiagnosis
{
    using Microsoft.AspNetCore.Http;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using LordeFen.Core.Framework.BaseFrameworkBE;

    #endregion User Namespaces
    public class IndexModel : MasterPageModel
    {
        #region Private Declarations       
        /// <summary>
        /// Resolved from IConfiguration in the constructor, not taken from the injected options,
        /// which go only to the base class; if that resolution throws, this stays null.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion Private Declarations
        /// <summary>
        /// Filled once in the constructor from the screen-title lookup; it stays null if the
        /// constructor's try block fails before assignment.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #region Public Dynamic Declarations
        /// <summary>
        /// The bound lists and ids below are never populated or read by the handlers in this class,
        /// which exchange data as JSON with the client instead.
        /// </summary>
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> SubLocList { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> OldRoundList { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> NewRoundList { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> OldRoundGroupList { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> NewRoundGroupList { get; set; }        
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DignosisTracker { get; set; }
        #endregion Public Dynamic Declarations
        
        #region Public Declarations
        [BindProperty]
        public int SubLocId { get; set; }
        [BindProperty]
        public int OldRoundId { get; set; }
        [BindProperty]
        public int OldRoundGroupId { get; set; }
        [BindProperty]
        public int NewRoundId { get; set; }
        [BindProperty]
        public int NewRoundGroupId { get; set; }        
        [BindProperty]
        public int[] DignosisTrackerId { get; set; }

        [BindProperty]
        public string FromDate { get; set; }
        [BindProperty]
        public string DOJFromDate { get; set; }

        [BindProperty]
        public string ToDate { get; set; }

        [BindProperty]
        public string DOJToDate { get; set; }

        #endregion Public Declarations

        [BindProperty]
        public int SubLocationId { get; set; }
        [BindProperty]
        public bool IsActiveHealth { get; set; }

        /// <summary>
        /// The initializer and a bool's default agree, so an absent posted value leaves this false
        /// either way.
        /// </summary>
        [BindProperty]
        public bool OPDSetup { get; set; } 
            = false;

        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> SubLocationList { get; set; }

        [BindProperty]
        public int BussinessId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> BussinessList { get; set; }
        [BindProperty]
        public int VericalId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> VerticalList { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> CompanyGroupList { get; set; }
        [BindProperty]
        public int CompanyId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> CompanyList { get; set; }
        [BindProperty]
        public int LocationMainId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocationMainList { get; set; }

        [BindProperty]
        public int LocSubGroupId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocSubGroupList { get; set; }

        [BindProperty]
        public int LocationId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> LocationList { get; set; }
        [BindProperty]
        public int FunctionId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> FunctionList { get; set; }
        [BindProperty]
        public int DepartmentGroupId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentGroupList { get; set; }
        [BindProperty]
        public int DepartmentId { get; set; }
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> DepartmentList { get; set; }
        [BindProperty]
        public bool IsOtherFilter { get; set; }
        #region Constructor
        /// <summary>
        /// The injected options go to the base constructor, while this class uses its own
        /// connection string from configuration. Any exception is logged and swallowed, so the page
        /// still constructs, but with a null connection string or screen name.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(MISScreenId.MIS.CompareDiagnosis, strConnectionString);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #endregion Constructor

        #region Database Declarations

        /// <summary>
        /// Every read builds a new clConn, so each use inside one handler (parameter building, the
        /// query and JSON conversion) touches a separate instance and no connection state carries
        /// between them.
        /// </summary>
        private clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Empty because the page loads its data afterwards through the POST handlers.
        /// </summary>
        public void OnGet()
        {
        }

        #endregion Events
        #region PostBack Events
        public JsonResult OnPostOrgId()
        {
            // Returns the org id as a string, or "0" when there is no user profile in the session.
            return new JsonResult(SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0");
        }
        public JsonResult OnPostLoadPermissions()
        {
            // Wraps the single compare-diagnosis list permission in a ResponseModel so the client
            // gets one boolean in a standard envelope.
            ResponseModel<bool> _p = new ResponseModel<bool>(SecurityHelper.IsTaskPermissionAllowed(TaskId.MIS.CompareDiagnosis, PermissionType.CompareDignosis_List));
            return new JsonResult(_p);
        }
        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            // Dropdown data is scoped by the session's org, store location and user id. The user
            // id parameter uses the GetSqlParam overload without a size, as several calls below
            // do.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetDiagnosisDropdowns]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                ,clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                , clConnObj.GetSqlParam("@rUserid", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
            // Only Tables[0] is converted; any further result sets from the procedure are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostBindOnChangeDropDowns([FromBody] dynamic _str)
        {
            // The dynamic body is turned back into text and reparsed as a JObject, so its fields
            // can be read as dynamic members. The body is expected to look like {"Id": 5, "Flag":
            // 2}.
            dynamic _objFilter = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());

            // Id is passed as the raw JSON value while Flag is converted to a string first. The
            // procedure, not this code, decides which list a given Flag returns.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetALLOnChangeDropdowns]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 4, _objFilter.Id.Value)

                , clConnObj.GetSqlParam("@rFlag", System.Data.SqlDbType.Int, 4, _objFilter.Flag.Value.ToString())
                );
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Expects a JSON body with SubLocationId, OldRoundGroupId and NewRoundGroupId, which
        /// together narrow the rounds offered for the comparison.
        /// </summary>
        public async Task<JsonResult> OnPostBindRounds([FromBody] dynamic _str)
        {
            dynamic _objFilter = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());

            // The sub-location is sent as @rId, and both round-group ids use the overload without
            // a size argument.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetRounds]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 4, _objFilter.SubLocationId.Value)

                , clConnObj.GetSqlParam("@rOldRoundGroupId", System.Data.SqlDbType.Int, _objFilter.OldRoundGroupId.Value)

                , clConnObj.GetSqlParam("@rNewRoundGroupId", System.Data.SqlDbType.Int, _objFilter.NewRoundGroupId.Value)
                );
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<JsonResult> OnPostCompareDiagnosis([FromBody] dynamic _str)
        {
            dynamic _objFilter = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());

            // Columns is sent as VarChar with size -1, which the SQL client treats as
            // varchar(max), so a long column list is not cut off; the org and user always come
            // from the session, not the body.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pCompareDiagnosisGet]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rRound1Id", System.Data.SqlDbType.Int, 4, _objFilter.OLDRound.Value)
                , clConnObj.GetSqlParam("@rRound2Id", System.Data.SqlDbType.Int, 4, _objFilter.NEWRound.Value)

                , clConnObj.GetSqlParam("@rBusinessId", System.Data.SqlDbType.Int, 4, _objFilter.Business.Value)

                , clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, 4, _objFilter.Vertical.Value)

                , clConnObj.GetSqlParam("@rCompanyGroupId", System.Data.SqlDbType.Int, 4, _objFilter.CompanyGroup.Value)

                , clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, 4, _objFilter.Company.Value)

                , clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, 4, _objFilter.Function.Value)

                , clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, 4, _objFilter.DepartmentGroup.Value)

                , clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, 4, _objFilter.Department.Value)

                , clConnObj.GetSqlParam("@rSubLocationId", System.Data.SqlDbType.Int, 4, _objFilter.SubLocation.Value)

                , clConnObj.GetSqlParam("@rColumns", System.Data.SqlDbType.VarChar, -1, _objFilter.Columns.Value)

                , clConnObj.GetSqlParam("@rOLDRoundGroup", System.Data.SqlDbType.Int, 4, _objFilter.OLDRoundGroup.Value)

                , clConnObj.GetSqlParam("@rNewRoundGroup", System.Data.SqlDbType.Int, 4, _objFilter.NewRoundGroup.Value)

                , clConnObj.GetSqlParam("@rUserid", System.Data.SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString())

                , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
            // As in the other handlers, only the first table reaches the client, so the comparison
            // grid is shaped entirely by that result set.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Saves the posted column selection as the user's default tracker. It expects a body like
        /// {"Columns": "..."} in the same format that the compare handler sends.
        /// </summary>
        public async Task<JsonResult> OnPostSetDefaultTracker([FromBody] dynamic _str)
        {
            // The audit entry is written before the body is parsed or saved, so it is recorded
            // even when the later steps fail.
            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MISScreenId.MIS.CompareDiagnosis, "Set default tracker");
            dynamic _objFilter = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
            // Only Columns comes from the request; the user and org ids are taken from the
            // session, so a user can set only their own default.
            System.Data.DataSet ds = await clConnObj.getDataSetAsync("[sCommon].[pSetDefaultTracker]", System.Data.CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rColumns", System.Data.SqlDbType.VarChar, -1, _objFilter.Columns.Value)
        
                , clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, 4, SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, 4, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                );
            // The procedure's first table is returned as JSON, so whatever it reports after saving
            // reaches the client unchanged.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        #endregion PostBack Events      
    }
}
