/*
 * Two page handlers that fill dropdown-style lists for the export vital report criteria page, both
 * limited to the signed-in user's organisation. Each one parses the posted JSON and reads its
 * EmployeeTypeGroup value, then runs one of two stored procedures. The rows come back as
 * SelectListItem objects and are returned as JSON. Errors are logged and answered with an empty
 * JSON string.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportVitalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Returns employee entries: those in one group when a group is chosen, or all employee
        /// types when none is chosen.
        /// </summary>
        public async Task<JsonResult> OnPostFillEmployeeType(object Obj)
        {
            try
            {
                dynamic objData = JObject.Parse(Obj.ToString());
                // A positive value picks the group procedure. For example, 3 sends "3" as
                // @rEmployeeTypeGroupId, while 0 or a negative value runs the type procedure with
                // no group parameter.
                if (objData.EmployeeTypeGroup > 0)
                {
                    var strSQL = @" EXECUTE Rpt_ExportVital_IndexFillEmplGroup @rIsObsolete, @rOrgId, @rEmployeeTypeGroupId";
                    // @rIsObsolete is sent as the string "False", from false.ToString(), as
                    // VarChar. @rOrgId comes from the session profile, not from the posted data.
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, objData.EmployeeTypeGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    var strSQL = @" EXECUTE Rpt_ExportVital_IndexFillEmplType @rIsObsolete, @rOrgId";
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On failure the client gets a JSON string instead of an array, so the caller must
                // handle both shapes.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Runs the same branch and the same two procedures as OnPostFillEmployeeType, so both
        /// handlers return the same lists for the same input.
        /// </summary>
        public async Task<JsonResult> OnPostFillVitalSummary(object Obj)
        {
            try
            {
                dynamic objData = JObject.Parse(Obj.ToString());
                if (objData.EmployeeTypeGroup > 0)
                {
                    var strSQL = @" EXECUTE Rpt_ExportVital_IndexFillEmplGroup @rIsObsolete, @rOrgId, @rEmployeeTypeGroupId";
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, objData.EmployeeTypeGroup.ToString()));
                    return new JsonResult(result);
                }
                else
                {
                    var strSQL = @" EXECUTE Rpt_ExportVital_IndexFillEmplType @rIsObsolete, @rOrgId";
                    var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.VarChar, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) });
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
