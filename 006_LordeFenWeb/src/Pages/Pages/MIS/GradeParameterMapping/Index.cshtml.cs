/*
 * Backs a Razor page where health-index groups and round groups are chosen, grades and parameters
 * are listed, and grade-to-parameter mappings are saved. It also looks up and saves canteen
 * employees. Each OnPost handler is called with a JSON body, runs one stored procedure through a
 * fresh clConn and returns JSON. Organisation and store location always come from
 * SecuritySession.UserProfile, never from the request. Failures are logged and noted in TempData,
 * and the handler still goes on to build its response.
 */
using System.ComponentModel.DataAnnotations;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.MIS.GradeParameterMapping
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set once in the constructor from the screen-title lookup for the GradeParameterMapping
        /// screen id.
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Holds the connection options. The constructor replaces the injected instance with the
        /// one built from IConfiguration, so every database call here uses that value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        [Required]
        public int HealthIndexGroupId { get; set; } = 0;

        [BindProperty]
        public List<SelectListItem> ddlHealthIndexGroup { get; set; }

        [BindProperty]
        public int RoundGroupId { get; set; } = 0;

        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; }
        [BindProperty]
        public List<GetGradeList> GradeList { get; set; }

        [BindProperty]
        public List<GetNotMapGradeList> NotMapGradeList { get; set; }

        [BindProperty]
        public List<GetParameterList> ParameterList { get; set; }


        /// <summary>
        /// The connection string is assigned before SetScreenTitle runs, because that call receives
        /// it. The injected options are handed only to the base class.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = base.getconnectionstring(configuration);
            ScreenName = SetScreenTitle(MISScreenId.MIS.GradeParameterMapping, strConnectionString);
            GetPermission();

        }

        /// <summary>
        /// Each read builds a new clConn from strConnectionString. A handler that reads it twice,
        /// for the query and for DataTableToJSON, works with two separate instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);

            }
        }

        /// <summary>
        /// Runs during construction, so it sets AllowEdit for every request. A failed permission
        /// check is logged, and AllowEdit then keeps its default of false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)MISScreenId.MIS.GradeParameterMapping, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the four flags as one JSON object, e.g. {AllowCreate:true, AllowEdit:false,
        /// AllowDelete:false, AllowView:true}. The client can fetch the rights in a single post
        /// rather than rely on the page properties.
        /// </summary>
        public IActionResult OnPostLoadPermissions()
        {
            var per = new
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.GradeParameterMapping, PermissionType.Create),
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.GradeParameterMapping, PermissionType.Update),
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.GradeParameterMapping, PermissionType.Delete),
                AllowView = SecurityHelper.IsTaskPermissionAllowed(MISScreenId.MIS.GradeParameterMapping, PermissionType.Read)
            };

            return new JsonResult(per);
        }

        /// <summary>
        /// Takes no request body. The health-index group list is filtered only by the signed-in
        /// user's organisation.
        /// </summary>
        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthIndexGroupMasterBind]", System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Load Dropdown";
                Log.Error(ex, ex.Message);
            }

            // Only the first result table is serialised. Any further tables the procedure returns
            // are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        public async Task<IActionResult> OnPostCanteenEmployeeBind([FromBody] object _obj)
        {
            DataSet ds = new DataSet();
            try
            {
                // The body is turned back into a dynamic JObject so fields can be read by name. A
                // field the body lacks makes its .Value access throw inside the try, and the catch
                // handles it.
                dynamic getObj = JObject.Parse(_obj.ToString());

                ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthIndexGradeBind]", System.Data.CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rHealthIndexGroupId", System.Data.SqlDbType.Int, getObj.CanteenId.Value.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, getObj.RoundGroupId.Value.ToString())
                                                    );


            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Bind";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Filters by the caller's organisation and store location plus the EmployeeCode from the
        /// body. That code is sent as an Int parameter, so it must be numeric text.
        /// </summary>
        public async Task<IActionResult> OnPostCanteenEmployeeBindList([FromBody] object _obj)
        {
            DataSet ds = new DataSet();
            try
            {
                dynamic getObj = JObject.Parse(_obj.ToString());

                ds = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenEmployeeBindList]", System.Data.CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.Int, getObj.EmployeeCode.Value.ToString())
                                                    );


            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Bind list";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }

        /// <summary>
        /// Writes the audit entry before the insert, and only when the session has an id. The
        /// insert itself runs either way. The stored procedure's scalar result is returned to the
        /// client as a JSON string.
        /// </summary>
        public async Task<IActionResult> OnPostInsertGradeParameterMapping([FromBody] object _obj)
        {
            string ReturnStr = "";

            try
            {
                dynamic getObj = JObject.Parse(_obj.ToString());

                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // The audit detail is built from the bound HealthIndexGroupId and RoundGroupId
                    // properties, for example "HealthIndexGroupId-3,RoundGroupId-7". If the posted
                    // form did not supply them, both read 0.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)MISScreenId.MIS.GradeParameterMapping, "Save", 0, "HealthIndexGroupId-" + this.HealthIndexGroupId.ToString()+ ",RoundGroupId-" + this.RoundGroupId.ToString(), (int)AuditChangeType.Insert, 2023);
                }

                // ParameterID and GradeID are passed as VarChar, so they may carry several ids in
                // one string, while the group and round ids must be integers.
                ReturnStr = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGradeParameterMappingAdd]", System.Data.CommandType.StoredProcedure,
                                                                        clConnObj.GetSqlParam("@rParameterID", System.Data.SqlDbType.VarChar, getObj.ParameterID.Value.ToString()),
                                                                        clConnObj.GetSqlParam("@rGradeID", System.Data.SqlDbType.VarChar, getObj.GradeID.Value.ToString()),
                                                                        clConnObj.GetSqlParam("@rHealthIndexGroupId", System.Data.SqlDbType.Int, getObj.HealthIndexGroupId.Value.ToString()),
                                                                        clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, getObj.RoundGroupId.Value.ToString())
                                                                    );

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Saving";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(ReturnStr.ToString());
        }

        /// <summary>
        /// Sends no audit entry. EmployeeID goes through as text and CanteenId as an integer, and
        /// the scalar reply is returned unchanged.
        /// </summary>
        public async Task<IActionResult> OnPostInsertCanteenEmployeeList([FromBody] object _obj)
        {
            
            // Starts empty, so a failed save returns an empty JSON string to the client.
            string ReturnStr = "";

            try
            {

                dynamic getObj = JObject.Parse(_obj.ToString());

                ReturnStr = await clConnObj.ExecuteSQLScalarAsync("[sCanteen].[pCanteenEmployeeSave]", System.Data.CommandType.StoredProcedure,
                                                                        clConnObj.GetSqlParam("@rEmployeeID", System.Data.SqlDbType.VarChar, getObj.EmployeeID.Value.ToString()),
                                                                        clConnObj.GetSqlParam("@rCanteenId", System.Data.SqlDbType.Int, getObj.CanteenId.Value.ToString())
                                                                    );

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Saving";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(ReturnStr.ToString());
        }

        /// <summary>
        /// Unlike the other handlers, this one parses the body before its try block, so a malformed
        /// body is not caught here.
        /// </summary>
        public async Task<IActionResult> OnPostGetEmployeeListAutoComplate([FromBody] object _obj)
        {
            dynamic getObj = JObject.Parse(_obj.ToString());

            List<string> returnList = new List<string>();

            DataSet empList = new DataSet();

            try
            {
                // Square brackets are removed from the typed prefix before it reaches @rCode, and
                // @rForCanteen is always "1".
                empList = await clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", System.Data.CommandType.StoredProcedure,
                                                             clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, getObj.prefix.Value.ToString().Replace("[","").Replace("]", "")),
                                                             clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                                             clConnObj.GetSqlParam("@rForCanteen", System.Data.SqlDbType.Int, "1")
                                                         );
                foreach (DataRow dr in empList.Tables[0].Rows)
                {
                    // Each entry has the form "code:Id". Colons and brackets are removed from the
                    // code so that the only colon is the separator; code "A:1[2]" with Id 45
                    // becomes "A12:45".
                    returnList.Add(string.Format("{0}:{1}", dr["code"].ToString()
                                                                .Replace(":", "")
                                                                .Replace("[", "")
                                                                .Replace("]", ""), dr["Id"]));
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Saving";
                Log.Error(ex, ex.Message);
            }

            // Returns an empty array if the lookup failed or found nothing.
            return new JsonResult(returnList.ToArray());
        }

        /// <summary>
        /// Lists grades not yet mapped for the caller's organisation and the given RoundGroupId. It
        /// reads only RoundGroupId from the body.
        /// </summary>
        public async Task<IActionResult> OnPostExecutiveGradeBind([FromBody] object _obj)
        {
            DataSet ds = new DataSet();
            try
            {
                dynamic getObj = JObject.Parse(_obj.ToString());

                ds = await clConnObj.getDataSetAsync("[sExamination].[pHealthIndexExecutiveGradeNotMappingList]", System.Data.CommandType.StoredProcedure,
                                                    clConnObj.GetSqlParam("@rOrgID", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, getObj.RoundGroupId.Value.ToString())
                                                    );


            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on ExecutiveGradeBind";
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }


        /*Grad List*/
        public class GetGradeList
        {
            /// <summary>
            /// Row shape for the bound GradeList. IsCheck holds a per-row flag next to the grade's
            /// id, serial number, code and title.
            /// </summary>
            public long GradeId { get; set; }

            public bool IsCheck { get; set; }

            public string SrNo { get; set; }

            public string GradeCode { get; set; }

            public string GradeTitle { get; set; }
        }

        /// <summary>
        /// Same fields as GetGradeList, kept as a separate type for the bound NotMapGradeList.
        /// </summary>
        public class GetNotMapGradeList
        {
            public long GradeId { get; set; }

            public bool IsCheck { get; set; }

            public string SrNo { get; set; }

            public string GradeCode { get; set; }

            public string GradeTitle { get; set; }
        }


        /// <summary>
        /// Row shape for ParameterList, with ParameterId and HealthIndexParameter in place of the
        /// grade fields.
        /// </summary>
        public class GetParameterList
        {
            public long ParameterId { get; set; }

            /// <summary>
            /// Holds a per-row flag for each parameter, in the same way as IsCheck on the grade
            /// rows.
            /// </summary>
            public bool IsCheck { get; set; }

            public string SrNo { get; set; }

            public string ParameterCode { get; set; }

            public string HealthIndexParameter { get; set; }
        }


    }
}
