/*
 * Serves a canteen pantry inspection list page by taking the signed-in user's profile from
 * SecuritySession, calling stored procedures through clConn and returning the results as JSON.
 * Request bodies are parsed into dynamic JObjects, and their fields are passed to SQL parameters
 * as strings. Drop-down data comes from CommonPantryInspectionDetail. The insert path fills blank
 * fields with defaults, saves the inspection and writes an audit entry when the procedure returns
 * a table.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Azure.Storage.Blob;
using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Web;
using System;
using Microsoft.AspNetCore.Mvc.Controllers;
using LordeFen.Web.Pages.Pages.Canteen.PantryInspectionDetail;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Canteen.PantryInspectionList
{
    public class CommonPantryInspectionList
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public CommonPantryInspectionList(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            this.configuration = configuration;
        }
        /// <summary>
        /// Each read of this property builds a new clConn from the stored connection-string
        /// options, so no connection object is kept between calls.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj { get { return new LordeFen.Core.Common.clConn(strConnectionString); } }
        public CommonPantryInspectionDetail commonPantryInspectionDetail
        {
            // Each read creates a new detail helper with the same options and configuration, and
            // drop-down loading is delegated to it.
            get { return new CommonPantryInspectionDetail(strConnectionString, configuration); }
        }
        public JsonResult OnPostGetOrgId()
        {
            // With no user profile in session the client gets "0" instead of an error.
            string orgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                orgId = SecuritySession.UserProfile.OrgId.ToString();
            }
            return new JsonResult(orgId);
        }
        public async Task<IActionResult> LoadDropDowns()
        {
            DataSet ds = await commonPantryInspectionDetail.LoadDropDowns();
            // Only the second table (index 1) of the detail helper's data set is returned,
            // converted to a JSON array.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[1], false));
        }
        public async Task<IActionResult> OnPostPentryInspectionGet([FromBody] object Obj)
        {
            dynamic Input = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // The store location comes from the session rather than the request, and the from and
            // to dates are sent as text for the procedure to interpret.
            DataSet DS = await clConnObj.getDataSetAsync("[sCanteen].[pPentryInspectionGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, Input.PentryId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, Input.FromDate.ToString()), clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, Input.ToDate.ToString()));
            return new JsonResult(clConnObj.DataTableToJSONArray(DS.Tables[0], false));
        }
        public async Task<IActionResult> OnPostInsertPantryInspection(object Obj)
        {
            dynamic Input = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            DataSet DS = new DataSet();
            string JResult = string.Empty;
            try
            {
                // Blank inputs are replaced before binding: text fields become an empty string and
                // numeric fields become "0", so an empty ObtainMark is sent as the Int value 0.
                string InspectionDate = string.IsNullOrEmpty(Input.InspectionDate.ToString()) ? "" : Input.InspectionDate.ToString();
                string Item = string.IsNullOrEmpty(Input.PentryId.ToString()) ? "0 " : Input.PentryId.ToString();
                string Remark = string.IsNullOrEmpty(Input.InsepectionRemark.ToString()) ? "" : Input.InsepectionRemark.ToString();
                string ObtainMark = string.IsNullOrEmpty(Input.ObtainMark.ToString()) ? "0" : Input.ObtainMark.ToString();
                string TotalMark = string.IsNullOrEmpty(Input.TotalMark.ToString()) ? "0" : Input.TotalMark.ToString();
                string Percentage = string.IsNullOrEmpty(Input.Percentage.ToString()) ? "0" : Input.Percentage.ToString();
                string PStatus = string.IsNullOrEmpty(Input.PStatus.ToString()) ? "0" : Input.PStatus.ToString();
                // All detail rows travel as the JSON text of PentryInspectionDetail in one
                // NVarChar parameter, and the procedure unpacks them.
                string ListItem = Input.PentryInspectionDetail.ToString();
                // The record Id is taken from the request, while the organisation and creating
                // user come from the session profile.
                DS = await clConnObj.getDataSetAsync("[sCanteen].[pPantryInspectionAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, Input.Id.ToString()),
                    clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, Item),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rInspectionDate", SqlDbType.VarChar, InspectionDate),
                    clConnObj.GetSqlParam("@rInsepectionRemark", SqlDbType.NVarChar, Remark),
                    clConnObj.GetSqlParam("@rObtainMark", SqlDbType.Int, ObtainMark),
                    clConnObj.GetSqlParam("@rTotalMark", SqlDbType.Int, TotalMark),
                    clConnObj.GetSqlParam("@rPercentage", SqlDbType.Decimal, Percentage),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rPentryInspectionStatusId", SqlDbType.Int, PStatus),
                    clConnObj.GetSqlParam("@rPentryInspectionDetail", SqlDbType.NVarChar, ListItem)
                );
                // The JSON result is built, and the audit entry written, only when the procedure
                // returns at least one table; otherwise the client receives an empty string.
                if (DS != null && DS.Tables.Count > 0)
                {
                    JResult = clConnObj.DataTableToJSONArray(DS.Tables[0], false);
                    // The audit entry is awaited after the save, so a failure here is caught below
                    // and the already-built result is still returned.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20405, "Save", 0, "", 3, 2023);

                }

            }
            catch (Exception Ex)
            {
                // The exception is logged and not rethrown, so the client gets whatever JResult
                // held at that point.
                Log.Error(Ex, Ex.Message);
            }
            return new JsonResult(JResult);
        }
        public async Task<IActionResult> OnPostPantryItemListGet([FromBody] object Obj)
        {
            dynamic Input = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
            // Lists the items bound to the given PentryId and returns the first table as a JSON
            // array.
            DataSet DS = await clConnObj.getDataSetAsync("[sCanteen].[pPentryItemListBind]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rPentryId", SqlDbType.Int, Input.PentryId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSONArray(DS.Tables[0], false));
        }
    }

}
