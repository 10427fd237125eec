/*
 * Handles a POST carrying a JSON filter string: it runs the examination status stored procedure
 * and returns HTML markup wrapped as a JSON string. Most procedure parameters come from the parsed
 * filter fields. Several are fixed to zero or empty, and the organisation and user ids come from
 * the security session. When the procedure returns tables, indicator labels are loaded into the
 * page's IndicatorLabels property and passed with two of those tables to PrintHtmlReport9, whose
 * string becomes the response. Otherwise a "No Record Found" table is returned, and any exception
 * is logged and yields an empty string.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using Newtonsoft.Json.Linq;
using LordeFen.Infrastructure;
using System.Data;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        #region [ Method Handler ]

        /// <summary>
        /// getMisExaminationDashboardAsync
        /// </summary>
        /// <param name="_str"></param>
        /// <returns></returns>
        public async Task<JsonResult> OnPostGetMisExaminationDashboardAsync(String _str)
        {
            String result = String.Empty;
            try
            {
                // Parsing throws on null or malformed input, which the catch turns into an empty
                // result. Each filter is read through the dynamic JObject, so a field missing from
                // the JSON gives null and its .Value access throws as well.
                dynamic json = JObject.Parse(_str.ToString());
                // Dates are sent as an empty string when blank, otherwise reformatted to
                // yyyy-MM-dd. An employee code of "0" is sent as an empty string, so "0" works as
                // "no employee". Organisation and user ids are taken from the session rather than
                // the request, so the client cannot choose them.
                DataSet clDs = await this.clConnObj.getDataSetAsync(
                "[sExamination].[pExaminationStatusDetail]"
                , System.Data.CommandType.StoredProcedure
                , this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, json.StoreLocationId.Value)
                , this.clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, json.SectorId.Value)
                , this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, json.VerticalId.Value)
                , this.clConnObj.GetSqlParam("@rCompnayGroupId", SqlDbType.Int, json.CompnayGroupId.Value)
                , this.clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, json.FunctionId.Value)
                , this.clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, json.DepartmentGroupId.Value)
                , this.clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, json.DepartmentId.Value)
                , this.clConnObj.GetSqlParam("@rGradeId", SqlDbType.Int, json.GradeId.Value)
                , this.clConnObj.GetSqlParam("@rCompanyId", SqlDbType.Int, json.CompanyId.Value)
                , this.clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, json.GenderId.Value)
                , this.clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, json.RoundGroupId.Value)
                , this.clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, json.RoundId.Value)
                , this.clConnObj.GetSqlParam("@rEmployeeTypeGoupId", SqlDbType.Int, json.EmployeeTypeGoupId.Value)
                , this.clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, json.EmployeeTypeId.Value)
                , this.clConnObj.GetSqlParam("@rEmployeeSubTypeId", SqlDbType.Int, json.EmployeeSubTypeId.Value)
                , this.clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, json.TargetGroupId.Value)
                , this.clConnObj.GetSqlParam("@rParticipantTypeId", SqlDbType.BigInt, "0")
                , this.clConnObj.GetSqlParam("@rDesignationId", SqlDbType.Int, "0")
                , this.clConnObj.GetSqlParam("@rJobTitleId", SqlDbType.Int, "0")
                , this.clConnObj.GetSqlParam("@rCaseCauseId", SqlDbType.Int, "0")
                , this.clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, "0")
                , this.clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.VarChar, "")
                , this.clConnObj.GetSqlParam("@rAgeTo", SqlDbType.VarChar, "")
                , this.clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, json.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(json.FromDate.Value).ToString("yyyy-MM-dd"))
                , this.clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, json.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(json.ToDate.Value).ToString("yyyy-MM-dd"))
                , this.clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, json.EmployeeCode.Value == "0" ? "" : json.EmployeeCode.Value)
                , this.clConnObj.GetSqlParam("@rOrgId", SqlDbType.VarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                , this.clConnObj.GetSqlParam("@rContractorId", SqlDbType.Int, "0")
                , this.clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 0.ToString())
                , this.clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                result = "";
                if (clDs != null && clDs.Tables.Count > 0)
                {
                    // The first table is handed to the report builder together with the second one
                    // and the labels.
                    DataTable clDtTitle = clDs.Tables[0];
                    DataTable clDtResData = clDs.Tables[1];
                    LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB obj = new LordeFen.Infrastructure.Framework.UtilityDA.CommonMasterDB(this.strConnectionString);
                    // Result blocks this async handler until the label lookup finishes.
                    this.IndicatorLabels = obj.GetIndicatorConfigurationLabel().Result;
                    result = PrintHtmlReport9(clDtTitle, clDtResData, this.IndicatorLabels);
                }
                else
                {
                    int colspan = 0;

                    StringBuilder clSB = new StringBuilder();
                    // The fallback table carries the same CSS classes as a normal report, so the
                    // page can show it in the same place.
                    clSB.Append("<table  class='table file-export table-striped table-bordered table-hover'>");
                    clSB.Append("<tr>");
                    clSB.Append("<td colspan=" + colspan + " style=text-align:center>No Record Found</td>");
                    clSB.Append("</tr>");
                    clSB.Append("</table>");
                    result = clSB.ToString();
                }
                // The HTML is returned as a JSON string value, so the client must read it as a
                // string and insert it as markup.
                return new JsonResult(result);
            }
            catch(Exception ex)
            {
                // Errors are logged with the exception, and the client only gets an empty string
                // with no error detail.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        #endregion
    }
}
