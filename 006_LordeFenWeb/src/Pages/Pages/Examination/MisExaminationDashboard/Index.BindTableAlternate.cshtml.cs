/*
 * Serves an AJAX handler for the examination dashboard. It turns a JSON filter object into
 * stored-procedure parameters, runs the query and returns an HTML table string as JSON. Filter IDs
 * come from the client, while the organisation, location and user IDs come from the session
 * profile. The first result table is rendered by PrintHtmlReport7. With no tables, a fixed "No
 * Record Found" table is returned, and any exception yields an empty string after logging.
 */
using System;
using System.Text;
using System.Linq;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Localization;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;


namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Takes the filter as a JSON string. Every property read below must exist, because a
        /// missing one gives null and reading .Value on it throws, which lands in the catch and
        /// returns an empty string.
        /// </summary>
        public async Task<JsonResult> OnGetBindTable(string _str)
        {
            try
            {
                DataSet _dsJson = new DataSet();
                dynamic ObjJSON = JObject.Parse(_str.ToString());

                // Sixteen integer filters come straight from the JSON. Participant type,
                // designation, job title, case cause, status and contractor are fixed at "0", and
                // the age range is fixed at "". Non-empty dates are parsed with Convert.ToDateTime
                // under the current culture and re-sent as yyyy-MM-dd, while an empty date is
                // passed as "". An employee code of "0" is sent as "", and any other code is
                // passed unchanged.
                _dsJson = await clConnObj.getDataSetAsync("[sExamination].[pPeriodicExaminationAllDetail]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, ObjJSON.StoreLocationId.Value), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, ObjJSON.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, ObjJSON.VerticalId.Value), clConnObj.GetSqlParam("@rCompnayGroupId", SqlDbType.Int, ObjJSON.CompnayGroupId.Value), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, ObjJSON.FunctionId.Value), clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, ObjJSON.DepartmentGroupId.Value), clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, ObjJSON.DepartmentId.Value), clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, ObjJSON.GradeId.Value), clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, ObjJSON.CompanyId.Value), clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ObjJSON.GenderId.Value), clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, ObjJSON.RoundGroupId.Value), clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, ObjJSON.RoundId.Value), clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, ObjJSON.EmployeeTypeGoupId.Value), clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, ObjJSON.EmployeeTypeId.Value), clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, ObjJSON.EmployeeSubTypeId.Value), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, ObjJSON.TargetGroupId.Value), clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0"), clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rAgeTo", SqlDbType.VarChar, ""), clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (ObjJSON.FromDate.Value.ToString() != "") ? Convert.ToDateTime(ObjJSON.FromDate.Value).ToString("yyyy-MM-dd") : ""), clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (ObjJSON.ToDate.Value.ToString() != "") ? Convert.ToDateTime(ObjJSON.ToDate.Value).ToString("yyyy-MM-dd") : ""), clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (ObjJSON.EmployeeCode.Value != "0") ? ObjJSON.EmployeeCode.Value : ""), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                DataTable dt;
                string sreport = string.Empty;
                // Only the first table of the result set is rendered, and any further tables are
                // ignored.
                if (_dsJson.Tables.Count > 0)
                {
                    dt = _dsJson.Tables[0];
                    sreport = PrintHtmlReport7(dt);
                }
                else
                {
                    // Builds a one-row table with a centred "No Record Found" message for when the
                    // procedure returned no result sets.
                    int colspan = 0;
                    StringBuilder strFormat = new StringBuilder();
                    strFormat.Append("<table  class='table file-export table-striped table-bordered table-hover'>");
                    strFormat.Append("<tr>");
                    strFormat.Append("<td colspan=" + colspan + " style=text-align:center>No Record Found</td>");
                    strFormat.Append("</tr>");
                    strFormat.Append("</table>");
                    sreport = strFormat.ToString();
                }
                // The HTML is serialized as a single JSON string value, not as an object.
                return new JsonResult(sreport);
            }
            catch (Exception ex)
            {
                // The exception is logged with its message, and the caller receives an empty
                // string rather than an error status.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }

        }
    }
}
