/*
 * Serves JSON option lists to the audiometry report criteria page: organisations, checkups and
 * employee types, each scoped to the signed-in user's organisation taken from the security
 * session. Each handler builds a SQL text command with GetSqlParam, runs it through clConnObj and
 * wraps the resulting SelectListItem rows in a JsonResult. Exceptions are logged with Serilog
 * instead of being rethrown; on failure the organisation and employee-type handlers return an
 * empty string, while the checkup handler returns the list it has built so far.
 */
#region USING REGION

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using System;
using System.Data;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Linq;

#endregion

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.AudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {

        #region FUNCTION REGION

        public async Task<JsonResult> OnGetOrgsAsync(object Obj)
        {
            // Obj is parsed as JSON from its ToString text before the try block, so a parse
            // exception here is not caught or logged by this method.
            dynamic data = JObject.Parse(Obj.ToString());

            try
            {
                // A positive EmployeeType picks CHECKUP_ORG and adds the type as a third
                // parameter; for example, 3 narrows the organisations to type 3, while 0 falls
                // back to the ORG query with only the obsolete flag and organisation.
                if (data.EmployeeType > 0)
                {
                    string psSQL = SQL.CHECKUP_ORG;
                    var selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(psSQL, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString()));
                    return new JsonResult(selectListItems);
                }
                else
                {
                    string psSQL = SQL.ORG;
                    IEnumerable<SelectListItem> selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(psSQL, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(selectListItems);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On failure the client gets a JSON string rather than an array.
                return new JsonResult("");
            }           

        }

        public async Task<JsonResult> OnGetAllCheckUpAsync(object Obj,bool isAbnormalChecked)
        {
            List<SelectListItem> dataList = new List<SelectListItem>();
            try
            {
                // "All" is added before the query, so it stays the first entry even when the query
                // returns no rows or fails.
                dataList.Add(new SelectListItem("All", "All"));
                    // The "~" placeholder in the SQL template is replaced by c.[Name] before the
                    // command is executed.
                    String psSQL = SQL.GET_CHIEF_COMPLAINT_ByForConxLinkName.Replace("~", "c.[Name]");
                    // Mode.Edit is passed through GetHashCode, which for an int-backed enum yields
                    // its numeric value; the checkup id is given as the text "null".
                    List<SelectListItem> today_checkups = await clConnObj.ExecuteSQLAsync<SelectListItem>(psSQL, CommandType.Text,
                        clConnObj.GetSqlParam("@rCheckUpId", SqlDbType.BigInt, "null"),
                        clConnObj.GetSqlParam("@rObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rCurrentUserStampId", SqlDbType.BigInt, SecuritySession.UserProfile.CurrentUserStampId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rMode", SqlDbType.Int, Mode.Edit.GetHashCode().ToString()),
                        clConnObj.GetSqlParam("@rLinkName", SqlDbType.NVarChar, "Audiometry")
                        );
                    dataList.AddRange(today_checkups);
               
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // The return sits outside the try block, so an exception still yields at least the
            // "All" entry.
            return new JsonResult(dataList);

        }

        public async Task<JsonResult> OnGetEmployeeTypesAsync()
        {
            try
            {
                string psSQL = SQL.EMPLOYEE_TYPE;
                IEnumerable<SelectListItem> selectListItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(psSQL, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));

                return new JsonResult(selectListItems);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #endregion
    }
}
