/*
 * Returns JSON option items for the doctor-name dropdown. The handler reads a JSON object from the
 * Obj query value. If its EmployeeType is positive, it runs the doctor query filtered by
 * organization and employee type; otherwise it runs the users query filtered by organization only.
 * Errors are logged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using static LordeFen.Core.Common.clConn;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExaminationStatusReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetDoctorName(object Obj)
        {
            try
            {
                // The Obj query value is parsed as JSON, so a missing or malformed value throws
                // and goes to the catch block.
                dynamic data = JObject.Parse(Request.Query["Obj"].ToString());
                // Zero or negative EmployeeType values use the users query, which gets no
                // employee-type parameter.
                if (data.EmployeeType > 0)
                {

                    string sql = _Sq.doctor;
                    // Both queries use the signed-in user's OrgId and pass IsObsolete as false.
                    var doctor = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, data.EmployeeType.ToString()));
                    return new JsonResult(doctor);
                }
                else
                {

                    string sql = _Sq.users;
                    var users = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                    return new JsonResult(users);
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
                // On failure the caller receives a JSON empty string instead of a list.
                return new JsonResult("");
            }
        }
    }
}
