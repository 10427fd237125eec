/*
 * Serves JSON handlers for assigning employees to a canteen. Every database call goes through
 * clConnObj, which is built from the injected connection strings. Dropdown loading is handed off
 * to the canteen inspection-detail helper. The two insert handlers parse the posted JSON and pass
 * EmployeeID and CanteenId to a stored procedure. They write audit entries and return the
 * procedure's scalar result as a string. The three try-wrapped handlers log any exception and
 * return an empty string instead.
 */
using Microsoft.AspNetCore.Mvc;
using Serilog;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using System;
using System.Threading.Tasks;
using LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenEmployeeAssign
{
    public class CommonCanteenEmployeeAssign
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read of this property creates a new clConn from the stored options, so no
        /// connection helper is shared between calls.
        /// </summary>
        public Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        readonly IConfiguration configuration;
        public CommonCanteenEmployeeAssign(IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration _configuration)
        {
            this.strConnectionString = _strConnectionString;
            this.configuration = _configuration;
        }

        /// <summary>
        /// Returns the session's organisation id as a string, or "0" when no user profile is in the
        /// session.
        /// </summary>
        public JsonResult OrgIdGet()
        {
            string strorgId = "0";
            if (SecuritySession.UserProfile != null)
            {
                strorgId = SecuritySession.UserProfile.OrgId.ToString(); ;
            }

            return new JsonResult(strorgId);
        }
        /// <summary>
        /// Builds the inspection-detail helper with the same connection options and configuration,
        /// so this page gets that helper's dropdown data unchanged.
        /// </summary>
        public async Task<JsonResult> OnPostLoadDropDowns()
        {
            try
            {
                CommonCanteenInspectionDetail objCommonInspectionDetail = new CommonCanteenInspectionDetail(strConnectionString, configuration);

                return await objCommonInspectionDetail.OnPostLoadDropDowns();

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        public async Task<JsonResult> InsertCanteenEmployee([FromBody] Object Obj)
        {
            try
            {
                // The body is read through its ToString and parsed as a dynamic JObject, so
                // EmployeeID and CanteenId are looked up by name at run time.
                dynamic modal = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                // The "Save" entry is written before the procedure runs and the "Insert" entry
                // after it, so a failing procedure call leaves only the "Save" entry.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20392, "Save", 00, "");


                // CanteenId is passed as a string into an Int parameter, and EmployeeID as
                // VarChar.
                object dr = await clConnObj.ExecuteSQLScalarAsync("[sCanteen].[pCanteenEmployeeAdd]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeID", SqlDbType.VarChar, modal.EmployeeID.ToString()), clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, modal.CanteenId.ToString()));

                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20392, "Insert", 00, "CanteenId-" + modal.CanteenId);



                return new JsonResult(dr.ToString());

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Same flow as InsertCanteenEmployee, but it calls the save procedure and writes only the
        /// "Insert" audit entry, after the call.
        /// </summary>
        public async Task<JsonResult> InsertCanteenEmployeeList([FromBody] Object Obj)
        {
            try
            {
                dynamic modal = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

                object dr = await clConnObj.ExecuteSQLScalarAsync("[sCanteen].[pCanteenEmployeeSave]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeID", SqlDbType.VarChar, modal.EmployeeID.ToString()), clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, modal.CanteenId.ToString()));

                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20392, "Insert", 00, "CanteenId-" + modal.CanteenId);



                return new JsonResult(dr.ToString());

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }


    }
}
