/*
 * Returns select-list items as JSON for a POST, picking one of two query texts by whether the
 * posted EmployeeType is positive. Both queries bind @rIsObsolete as false and @rOrgId from the
 * session user's organization. Only the positive branch adds @rEmployeeTypeId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportClinicalReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostDoctorSel([FromBody] dynamic Obj)
        {
            try
            {
                // The posted body is turned back into a JObject so that EmployeeType can be read
                // by name.
                dynamic json = JObject.Parse(Obj.ToString());

                // An EmployeeType of 3 takes this branch, while 0 or a negative value falls to the
                // two-parameter query.
                if (json.EmployeeType > 0)
                {
                    string _Query = (string)mr.auol.s;
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(_Query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, json.EmployeeType.ToString())));
                }
                else
                {
                    string _Query = (string)mr.auok.s;
                    return new JsonResult(await clConnObj.ExecuteSQLAsync<SelectListItem>(_Query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) }));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // On failure the caller gets an empty string, not a list.
                return new JsonResult("");
            }
        }
    }
}
