/*
 * Handles a Razor Pages POST that takes a JSON filter object from the request body and passes its
 * fields to a stored procedure. It also sends organisation, location and user IDs read from the
 * signed-in user's session profile, not from the request. The procedure's first result cell is
 * returned as the HTML fragment. When that cell is missing or empty, the handler builds a one-row
 * "No Record Found" table instead. Any exception is logged and answered with an empty JSON string,
 * so the caller receives a string in every case.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using Microsoft.AspNetCore.Hosting;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Razor Pages routes a POST whose handler name is MISExaminationDashboardTracker here,
        /// dropping the Async suffix; the body is model-bound into a dynamic value before parsing.
        /// </summary>
        public async Task<JsonResult> OnPostMISExaminationDashboardTrackerAsync([FromBody] dynamic _str)
        {
            try
            {
                DataSet ds = new DataSet();
                // The bound body is turned back into text and parsed as a JObject so each filter
                // can be read as a dynamic member; a field absent from the JSON yields null, and
                // reading its Value throws into the catch block.
                dynamic dData = JObject.Parse(_str.ToString());
                DataTable dt = new DataTable();
                string Html = string.Empty;

                // Most filters pass straight through as their JSON Value. Several parameters are
                // fixed at "0" or an empty string. An empty FromDate or ToDate is sent as an empty
                // string, while any other value is converted to a date and formatted as
                // yyyy-MM-dd. An EmployeeCode of "0" is sent as empty.
                ds = await clConnObj.getDataSetAsync("[sExamination].[pMISExaminationDashboardDiagnosisTracker]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, dData.StoreLocationId.Value),
                                                                     clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, dData.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, dData.VerticalId.Value),
                                                                     clConnObj.GetSqlParam("@rCompnayGroupId", SqlDbType.Int, dData.CompnayGroupId.Value), clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, dData.FunctionId.Value),
                                                                     clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, dData.DepartmentGroupId.Value), clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, dData.DepartmentId.Value),
                                                                     clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, dData.GradeId.Value), clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, dData.CompanyId.Value), clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, dData.GenderId.Value),
                                                                     clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, dData.RoundGroupId.Value), clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, dData.RoundId.Value),
                                                                     clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, dData.EmployeeTypeGoupId.Value), clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, dData.EmployeeTypeId.Value),
                                                                     clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, dData.EmployeeSubTypeId.Value), clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, dData.TargetGroupId.Value),
                                                                     clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0"), clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0"),
                                                                     clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.VarChar, ""),
                                                                     clConnObj.GetSqlParam("@rAgeTo", SqlDbType.VarChar, ""),
                                                                     clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, (dData.FromDate.Value.ToString() == "") ? "" : Convert.ToDateTime(dData.FromDate.Value).ToString("yyyy-MM-dd")),
                                                                     clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, (dData.ToDate.Value.ToString() == "") ? "" : Convert.ToDateTime(dData.ToDate.Value).ToString("yyyy-MM-dd")),
                                                                     clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, (dData.EmployeeCode.Value == "0") ? "" : dData.EmployeeCode.Value), clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                                                     clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0"), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                                                                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));

                // The checks run left to right and short-circuit, so each index is tested before
                // it is read; a DBNull cell converts to an empty string and therefore also takes
                // the fallback branch.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() != "")
                {
                    Html = Convert.ToString(ds.Tables[0].Rows[0][0]);
                }
                else
                {
                    // i is never reassigned, so the fallback cell is written with colspan=0.
                    int i = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<table  class='table file-export table-striped table-bordered table-hover'>");
                    sb.Append("<tr>");
                    sb.Append("<td colspan=" + i + " style=text-align:center>No Record Found</td>");
                    sb.Append("</tr>");
                    sb.Append("</table>");
                    Html = sb.ToString();
                }

                // JsonResult serializes the string, so the client receives the markup as a quoted
                // JSON string rather than raw HTML.
                return new JsonResult(Html);
            }
            catch (Exception ex)
            {
                // The full exception is logged; the empty string returned next differs from the
                // fallback table, which is how a failure shows up to the caller.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
