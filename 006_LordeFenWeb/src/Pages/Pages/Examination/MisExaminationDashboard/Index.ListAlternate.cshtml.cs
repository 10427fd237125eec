/*
 * Takes dashboard filter values posted as JSON and passes them to a stored procedure. The
 * organisation, location and user ids come from the session profile. The first result table is
 * returned as an HTML string wrapped in a JsonResult. Database access goes through clConnObj and
 * rendering through PrintHtmlReport10, both members of this partial class. When no table comes
 * back, a one-row "No Record Found" table is sent instead. Any exception is logged and answered
 * with an empty string.
 */
using System;
using System.Data;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using static LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard.IndexModel;

namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The raw JSON text of the body is parsed again into a dynamic JObject, so each filter is
        /// read by property name. A property missing from the body makes its .Value access throw,
        /// and that ends in the catch below.
        /// </summary>
        public async Task<JsonResult> OnPostListAsync([FromBody] JsonElement TreeViewData)
        {
            try
            {
                var _str = TreeViewData;

                // This empty DataSet is replaced by the awaited result of the procedure call.
                DataSet _result = new DataSet();
                dynamic _SerachData = JObject.Parse(_str.ToString());

                // Participant type, designation, job title, case cause, status, age range and
                // contractor are always sent as fixed "0" or "", so the request cannot set them. A
                // blank date string stays blank, and any other date is converted and reduced to
                // yyyy-MM-dd. An employee code of "0" is sent as "". Organisation, location and
                // user ids are read from the session, not from the posted body.
                _result = await clConnObj.getDataSetAsync("[sExamination].[pExaminationCounselingDetail]", System.Data.CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, _SerachData.StoreLocationId.Value),
                 clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, _SerachData.SectorId.Value),
                 clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, _SerachData.VerticalId.Value),
                  clConnObj.GetSqlParam("@rCompnayGroupId", System.Data.SqlDbType.Int, _SerachData.CompnayGroupId.Value),
                 clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, _SerachData.FunctionId.Value),
                 clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, _SerachData.DepartmentGroupId.Value),
                 clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, _SerachData.DepartmentId.Value),
                 clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.Int, _SerachData.GradeId.Value),
                 clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, _SerachData.CompanyId.Value),
                 clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, _SerachData.GenderId.Value),
                 clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, _SerachData.RoundGroupId.Value),
                 clConnObj.GetSqlParam("@rRoundId", System.Data.SqlDbType.Int, _SerachData.RoundId.Value),
                 clConnObj.GetSqlParam("@rEmployeeTypeGoupId", System.Data.SqlDbType.Int, _SerachData.EmployeeTypeGoupId.Value),
                 clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, _SerachData.EmployeeTypeId.Value),
                 clConnObj.GetSqlParam("@rEmployeeSubTypeId", System.Data.SqlDbType.Int, _SerachData.EmployeeSubTypeId.Value),
                 clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, _SerachData.TargetGroupId.Value),
                 clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.BigInt, "0"),
                 clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rCaseCauseId", System.Data.SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, "0"),
                 clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.VarChar,""),
                 clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.VarChar,""),
                 clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, _SerachData.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(_SerachData.FromDate.Value).ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date,  _SerachData.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(_SerachData.ToDate.Value).ToString("yyyy-MM-dd")),
                 clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, _SerachData.EmployeeCode.Value == "0" ? "" : _SerachData.EmployeeCode.Value),
                 clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.VarChar, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int,"0"),
                  clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString())
                 );
                string jsonString = "";
                // Only the first table of the result is rendered, and any later tables are
                // ignored.
                if (_result.Tables.Count > 0)
                {
                    var _rsltDis = _result.Tables[0];

                    jsonString = PrintHtmlReport10(_rsltDis);
                }
                else
                {
                    // The colspan of 0 is written straight into the markup, so the cell reads
                    // colspan=0.
                    int colspan = 0;
                    var bufferstr = new StringBuilder();
                    bufferstr.Append("<table  class='table file-export table-striped table-bordered table-hover'>");
                    bufferstr.Append("<tr>");
                    bufferstr.Append("<td colspan=" + colspan + " style=text-align:center>No Record Found</td>");
                    bufferstr.Append("</tr>");
                    bufferstr.Append("</table>");
                    jsonString = bufferstr.ToString();
                }
                // The HTML is serialized as a single JSON string value, which the caller must read
                // as markup.
                return new JsonResult(jsonString);
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the final return, so a failure reaches
                // the client as an empty string.
                Log.Error(ex, ex.Message); 
            } return new JsonResult("");
        }
    }
}
