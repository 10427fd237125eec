/*
 * Backs a page for creating pantry inspection records: its handlers return an organisation id,
 * dropdown data, the pantry detail list, and save a new inspection by passing posted JSON fields
 * to a stored procedure. The constructor reads the connection strings from configuration, sets the
 * screen title and works out create permission before any handler runs. Every use of clConnObj or
 * _common builds a fresh helper from those stored connection strings. Most handlers catch
 * exceptions, log them and answer with an empty JSON string, while the insert handler returns the
 * error message as JSON instead.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System.Data;
using Serilog;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure;
using System.Collections.Immutable;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using LordeFen.Portal;
using System.Reflection.Emit;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionDetail
{
    public class CreateModel : MasterPageModel
    {
        public readonly IOptions<ConnectionStrings> strConnectionStrings;
        private readonly IConfiguration configuration;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        /// <summary>
        /// A new clConn is built on every access, so the insert handler creates several instances
        /// that share no state.
        /// </summary>
        public clConn clConnObj
        {
            get { return new(strConnectionStrings); }
        }
        /// <summary>
        /// A new helper is built on every access, using both strConnectionStrings and
        /// configuration, so both must already be set.
        /// </summary>
        public CommonPantryInspectionDetail _common
        {
            get { return new CommonPantryInspectionDetail(strConnectionStrings, configuration); }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) :
            base(httpContextAccessor, _strConnectionString)
        {
            // This field comes from configuration, not from the injected options passed to the
            // base class, and it must be set before the screen title lookup on the next line uses
            // it.
            strConnectionStrings = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.CanteenScreenId.Master.PantryInspectionDetail, strConnectionStrings);
            this.configuration = configuration;
            // Only AllowCreate is worked out, so AllowEdit and AllowDelete keep their default of
            // false.
            GetPermission();
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.CanteenScreenId.Master.PantryInspectionDetail, BaseFrameworkBE.PermissionType.Create);
        }
        public JsonResult? OnPostGetOrgId()
        {
            try
            {
                return _common.OnPostGetOrgId();

            }
            catch (Exception ex)
            {
                // Failures still produce a normal JSON response, holding an empty string, rather
                // than an error status.
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostLoadDropDowns()
        {
            try
            {
                DataSet objDs = await _common.LoadDropDowns();
                // Only the second table of the dataset is sent back; if fewer than two tables come
                // back, the index throws and the catch returns an empty string.
                return new JsonResult(clConnObj.DataTableToJSONArray(objDs.Tables[1], false));
            }
            catch (Exception ex)
            { Log.Error(ex.Message, ex); return new JsonResult(""); }
        }

        public void OnGet()
        {

        }

        public async Task<IActionResult> OnPostPantryDetailsListGet()
        {
            try
            {
                // The audit entry is written before the list is fetched, so if auditing fails the
                // list is never loaded and an empty string is returned.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.PantryInspectionDetail, "Save", 0, "", 3, 2023, false, false);
                IActionResult searchView = await _common.PantryDetailsListGet();
                return searchView;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostInsertPantryInspection([FromBody] Object Obj)
        {
            // Parsing happens outside the try, so a body that is not valid JSON throws out of the
            // handler; a missing field instead gives a null member whose ToString fails inside the
            // try.
            dynamic jdata = JObject.Parse(Obj.ToString());


            DataSet ds = new DataSet();
            string resultData = string.Empty;
            try
            {
                ds = await clConnObj.getDataSetAsync("[sCanteen].[pPantryInspectionDetailAdd]", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rInspectionDate", SqlDbType.VarChar, jdata.InspectionDate.ToString()),
                   clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                   clConnObj.GetSqlParam("@rpDetailsTotalObtain", SqlDbType.NVarChar, jdata.pDetailsTotalObtain.ToString()),
                   clConnObj.GetSqlParam("@rpDetailsPerRemark", SqlDbType.NVarChar, jdata.pDetailsPerRemark.ToString()),
                   clConnObj.GetSqlParam("@rStatusDetails", SqlDbType.NVarChar, jdata.pStatusDetails.ToString()),
                   clConnObj.GetSqlParam("@rpDetails", SqlDbType.NVarChar, jdata.pDetails.ToString()));

                // Only the first table is serialized, and the audit entry is written only when at
                // least one table comes back; otherwise resultData stays empty.
                if (ds != null && ds.Tables.Count > 0)
                {
                    resultData = clConnObj.DataTableToJSONArray(ds.Tables[0], false);
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.CanteenScreenId.Master.PantryInspectionDetail, "Save", 0, "", 3, 2023, false, false);
                }
            }
            catch (Exception ex)
            {
                // The error goes back as a pair of 0 and the exception message, serialized the
                // same way as a result.
                var effRows = new fc<int, string>(0, ex.Message);
                resultData = JsonConvert.SerializeObject(effRows);
            }

            // resultData is already a JSON string, so the client receives it as an encoded string
            // value and must parse it again.
            return new JsonResult(resultData);
        }

    }
}
