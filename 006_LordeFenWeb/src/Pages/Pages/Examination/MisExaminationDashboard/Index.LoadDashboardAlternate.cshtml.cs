/*
 * Serves an AJAX POST that returns dashboard report markup as a JSON string. The JSON body is
 * parsed into a dynamic object whose filter ids feed a stored-procedure call through clConnObj.
 * Fixed zero or empty values and ids read from the current session's user profile are passed
 * alongside them. The first result table goes to PrintHtmlReport8, and if no table comes back a
 * one-cell fallback table is built instead. Any exception is logged and answered with an empty
 * string.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    #region PageModel
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostLoadDashboardAsync([FromBody] dynamic _str)
        {
            try
            {
                DataSet ds = new DataSet();

                // The body is bound as dynamic, so it is turned back into text and parsed again
                // here so its fields can be read by name.
                dynamic obj = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
                // Every filter field read below must be present in the body, because reading a
                // missing property gives null and calling Value on it throws, which ends in the
                // catch block. The date fields pass an empty string through unchanged and
                // otherwise keep only the date part in yyyy-MM-dd form. An employee code of "0" is
                // sent as an empty string. Participant type through contractor are fixed at "0" or
                // "". Org, location and user come from the session, not the request.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pTargetGroupCountDetail]", 4,
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, obj.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, obj.SectorId.Value),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, obj.VerticalId.Value),
                    clConnObj.GetSqlParam("@rCompnayGroupId", SqlDbType.Int, obj.CompnayGroupId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, obj.FunctionId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, obj.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, obj.DepartmentId.Value),
                    clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, obj.GradeId.Value),
                    clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, obj.CompanyId.Value),
                    clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, obj.GenderId.Value),
                    clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, obj.RoundGroupId.Value),
                    clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, obj.RoundId.Value),
                    clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, obj.EmployeeTypeGoupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, obj.EmployeeTypeId.Value),
                    clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, obj.EmployeeSubTypeId.Value),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, obj.TargetGroupId.Value),
                    clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0"),
                    clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rAgeTo", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, obj.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(obj.FromDate.Value).ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, obj.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(obj.ToDate.Value).ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, obj.EmployeeCode.Value == "0" ? "" : obj.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                );

                var tableHtml = string.Empty;

                // Only the first table is rendered, and any further tables in the result are
                // ignored.
                if (ds.Tables.Count > 0)
                {
                    var table8 = ds.Tables[0];
                    tableHtml = PrintHtmlReport8(table8);
                }
                else
                {
                    // When the call returns no tables, a single-row table reading No Record Found
                    // is built instead, with colspan fixed at 0.
                    int colspan = 0;

                    StringBuilder tableHtmlBuilder = new StringBuilder();
                    tableHtmlBuilder.Append("<table  class='table file-export table-striped table-bordered table-hover'>");
                    tableHtmlBuilder.Append("<tr>");
                    tableHtmlBuilder.Append("<td colspan=" + colspan + " style=text-align:center>No Record Found</td>");
                    tableHtmlBuilder.Append("</tr>");
                    tableHtmlBuilder.Append("</table>");
                    tableHtml = tableHtmlBuilder.ToString();
                }
                // The HTML is serialized as a JSON string, so the client receives quoted markup
                // rather than an HTML response.
                return new JsonResult(tableHtml);
            }
            catch (Exception ex)
            {
                // Failures in parsing, the database call or rendering are logged with the
                // exception and answered with an empty string, so the client sees an empty result
                // rather than an error status.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
    #endregion
}
