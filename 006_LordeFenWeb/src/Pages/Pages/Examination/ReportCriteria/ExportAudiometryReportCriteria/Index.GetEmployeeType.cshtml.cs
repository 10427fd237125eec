/*
 * Returns employee types as select-list items in JSON, for the signed-in user's organisation, from
 * a Razor Pages POST handler. A positive EmployeeType in the posted JSON fetches that single type.
 * Otherwise every type for the organisation is fetched. Any exception is logged, and an
 * empty-string result is returned.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using System.Data;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.ReportCriteria.ExportAudiometryReportCriteria
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetEmployeeTypeAsync(object Obj)
        {
            // Parsing happens before the try, so a body that is not valid JSON throws out of the
            // handler instead of reaching the catch.
            dynamic obj = JObject.Parse(Obj.ToString());
            try
            {
                var strStoredProcedure = "";

                // For example, {"EmployeeType": 3} looks up type 3, while 0 or a negative value
                // takes the organisation-wide branch.
                if (obj.EmployeeType > 0)
                {
                    strStoredProcedure = common.usp_GetEmployeeType;

                    // Both queries pass @rIsObsolete as false and take the organisation id from
                    // the session, not from the request.
                    var RefEmployeeType = await clConnObj.ExecuteSQLAsync<SelectListItem>(strStoredProcedure, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, obj.EmployeeType.ToString()));

                    return new JsonResult(RefEmployeeType);
                }
                else
                {
                    strStoredProcedure = common.usp_GetEmployeeEenTypeByOrg;

                    SqlParameter[] param1 = new SqlParameter[2] 
                    {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    };
                    
                    var RefEmployeeType = await clConnObj.ExecuteSQLAsync<SelectListItem>(strStoredProcedure, System.Data.CommandType.StoredProcedure, param1);

                    return new JsonResult(RefEmployeeType);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure callers get a JSON string rather than a list, so client code must
                // handle both shapes.
                return new JsonResult("");
            }
        }
    }
}
