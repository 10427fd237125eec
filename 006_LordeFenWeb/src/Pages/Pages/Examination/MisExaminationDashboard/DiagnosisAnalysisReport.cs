/*
 * Builds a diagnosis tracker report page from filter criteria stored as JSON in TempData under
 * "MISExaminitionReportDetails". OnGet parses the JSON and decides which columns to show. It then
 * resolves a round-group name and a sub-location name with two text queries scoped to the user's
 * organisation. Finally it runs the tracker stored procedure with the filters plus the session's
 * org, location and user, and exposes the DataSet as Result. Missing criteria or any exception
 * sends the user back to ./Index.
 */
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Controllers;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.DataModels.ControlModel;
using System;
using System.Data.SqlTypes;
using System.Dynamic;
using System.Threading.Tasks;



namespace LordeFen.Web.Pages.Pages.Examination.MisExaminationDashboard
{
    public partial class DiagnosisAnalysisReport : MasterPageModel
    {
        public async Task<IActionResult> OnGet()
        {
            try
            {
                string Data = string.Empty;
                // Checking the key first matters because the TempData indexer yields null for an
                // absent key, and calling ToString on that would throw.
                if (TempData.ContainsKey("MISExaminitionReportDetails"))
                {
                    Data = TempData["MISExaminitionReportDetails"].ToString();
                    // Keep stops this read from marking the entry for deletion, so a reload or a
                    // later request can still find the same criteria.
                    TempData.Keep("MISExaminitionReportDetails");

                }
                // An absent key and a stored empty string both end here, before any parsing or
                // database call.
                if (string.IsNullOrEmpty(Data))
                {
                    return RedirectToPage("./Index");
                }
                // Malformed JSON makes JObject.Parse throw, which the catch below turns into a
                // logged redirect.
                dynamic json = JObject.Parse(Data.ToString());

                // On a dynamic JObject a missing property reads as null, which means no column
                // selection and so shows the columns. A present but empty ColumnIds string leaves
                // both ColumnIds and IsColumnShown as they were.
                if (json.ColumnIds != null)
                {
                    string ColumnIds = json.ColumnIds.ToString();
                    if (!string.IsNullOrEmpty(ColumnIds))
                    {
                        this.ColumnIds = ParseColumnIds(ColumnIds);
                    }

                }
                else
                {
                    IsColumnShown = true;
                }
                // Both parameters are passed as VarChar strings even though OrgId is declared Int.
                // The result only supplies a display name.
                var Query = Ql.avgk.GetName();
                System.Data.DataSet Report1 = await clConnObj.getDataSetAsync(Query, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.VarChar, json.RoundGroupId.ToString()));
                // The name is the first column of the first row. If there are no tables or no
                // rows, RoundGroupName is left unchanged.
                if (Report1 != null && Report1.Tables.Count > 0 && Report1.Tables[0].Rows.Count > 0)
                {
                    RoundGroupName = Report1.Tables[0].Rows[0].ItemArray[0].ToString();
                }

                var SubLocationQuery = Ql.avgm.GetName();
                System.Data.DataSet SubLocationData = await clConnObj.getDataSetAsync(SubLocationQuery, System.Data.CommandType.Text,
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.VarChar, json.StoreLocationId.ToString()));
                // Unlike the round-group lookup, an empty result here gets a fixed label instead
                // of leaving the name unset.
                if (SubLocationData != null && SubLocationData.Tables.Count > 0 && SubLocationData.Tables[0].Rows.Count>0)
                {
                    SubLocationName = SubLocationData.Tables[0].Rows[0].ItemArray[0].ToString();
                }
                else
                {
                    SubLocationName = "All Sub Location";
                }

                var Query1 = "[sExamination].[pMISExaminationDashboardDiagnosisTrackerReport]";
                // A JSON property missing from the criteria makes its .Value access fail at
                // runtime, and that failure is caught below. Several parameters are always sent as
                // "0" or "", so the page never filters on them. Dates are parsed with
                // Convert.ToDateTime under the current culture and re-sent as yyyy-MM-dd, while an
                // empty date stays "". An EmployeeCode of "0" is sent as an empty string. Org,
                // location and user always come from the session, not from the JSON.
                System.Data.DataSet Report = await clConnObj.getDataSetAsync(Query1, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, json.StoreLocationId.Value),
                        clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, json.SectorId.Value),
                        clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, json.VerticalId.Value),
                        clConnObj.GetSqlParam("@rCompnayGroupId", System.Data.SqlDbType.Int, json.CompnayGroupId.Value),
                        clConnObj.GetSqlParam("@rFunctionId", System.Data.SqlDbType.Int, json.FunctionId.Value),
                        clConnObj.GetSqlParam("@rDepartmentGroupId", System.Data.SqlDbType.Int, json.DepartmentGroupId.Value),
                        clConnObj.GetSqlParam("@rDepartmentId", System.Data.SqlDbType.Int, json.DepartmentId.Value),
                        clConnObj.GetSqlParam("@rGradeId", System.Data.SqlDbType.Int, json.GradeId.Value),
                        clConnObj.GetSqlParam("@rCompanyId", System.Data.SqlDbType.Int, json.CompanyId.Value),
                        clConnObj.GetSqlParam("@rGenderId", System.Data.SqlDbType.Int, json.GenderId.Value),
                        clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, json.RoundGroupId.Value),
                        clConnObj.GetSqlParam("@rRoundId", System.Data.SqlDbType.Int, json.RoundId.Value),
                        clConnObj.GetSqlParam("@rEmployeeTypeGoupId", System.Data.SqlDbType.Int, json.EmployeeTypeGoupId.Value),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, json.EmployeeTypeId.Value),
                        clConnObj.GetSqlParam("@rEmployeeSubTypeId", System.Data.SqlDbType.Int, json.EmployeeSubTypeId.Value),
                        clConnObj.GetSqlParam("@rTargetGroupId", System.Data.SqlDbType.Int, json.TargetGroupId.Value),
                        clConnObj.GetSqlParam("@rParticipantTypeId", System.Data.SqlDbType.BigInt, "0"),
                        clConnObj.GetSqlParam("@rDesignationId", System.Data.SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rJobTitleId", System.Data.SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rCaseCauseId", System.Data.SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rStatusId", System.Data.SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rAgeFrom", System.Data.SqlDbType.VarChar, ""),
                        clConnObj.GetSqlParam("@rAgeTo", System.Data.SqlDbType.VarChar, ""),
                        clConnObj.GetSqlParam("@rFromDate", System.Data.SqlDbType.Date, json.FromDate.Value.ToString() == "" ? "" : Convert.ToDateTime(json.FromDate.Value).ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rToDate", System.Data.SqlDbType.Date, json.ToDate.Value.ToString() == "" ? "" : Convert.ToDateTime(json.ToDate.Value).ToString("yyyy-MM-dd")),
                        clConnObj.GetSqlParam("@rEmployeeCode", System.Data.SqlDbType.VarChar, json.EmployeeCode.Value == "0" ? "" : json.EmployeeCode.Value),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.VarChar, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rContractorId", System.Data.SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    );
                // The whole DataSet is assigned without checking rows, so the page may receive
                // empty tables.
                Result = Report;
                return Page();
            }
            catch (Exception e)
            {
                // Any failure, including parse errors, missing properties and database errors, is
                // logged with its exception before the redirect.
                Serilog.Log.Error(e, e.Message);
                return RedirectToPage("./Index");
            }
        }
    }
}
