/*
 * Runs the archived-examination custom search for the signed-in user and returns the matching rows
 * as JSON. The posted body is parsed into a dynamic JSON object, its filter fields and the
 * session's location, organisation and user ids are passed to a stored procedure, and every row of
 * every returned table is flattened into a list of column-name dictionaries. An audit entry is
 * written only after a successful search, and any failure inside the try block is logged and
 * answered with a JSON null.
 */
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.ExaminationCustomSearch
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The body is bound as a plain object so its raw JSON text can be re-parsed below and its
        /// fields read dynamically by name.
        /// </summary>
        public async Task<JsonResult> OnPostPageModelMethodDataAsync([FromBody] object str)
        {
            // Parsing happens outside the try block, so malformed JSON propagates to the caller
            // instead of producing the JSON null response.
            dynamic jsonParam = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            try
            {

                // Fields read with ?. fall back to "0" or an empty string when absent, while
                // fields read without it (such as EmpIdHistory and ExaminationStatusIdHistory)
                // must be present, or the dynamic ToString call throws and the catch returns null.
                // Dates are reformatted to year-month-day text, or passed as null when not
                // supplied. List filters go through ConvertArrayToString before being sent as
                // NVarChar.
                var dataTables = await clConnObj.getDataSetAsync("[sMro].[pExaminationArchiveCustomSearch]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jsonParam.SubLocIdHistory?.ToString() ?? "0")
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    , clConnObj.GetSqlParam("@rParticipantCode", SqlDbType.NVarChar, jsonParam.EmpCodeHistory?.ToString() ?? "")
                    , clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar, jsonParam.EmpFNameHistory?.ToString() ?? "")
                    , clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, jsonParam.RoundIdHistory?.ToString() ?? "0")
                    , clConnObj.GetSqlParam("@rNationalId", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.NationalIdHistory))
                    , clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, jsonParam.RoundGroupHistoryId?.ToString() ?? "0")
                    , clConnObj.GetSqlParam("@rEmployeeCompanyIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.CompanyIdHistory))
                    , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, jsonParam.EmpIdHistory.ToString())
                    , clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, jsonParam.FromDateHistory != null ? Convert.ToDateTime(jsonParam.FromDateHistory).ToString("yyyy-MM-dd") : null)
                    , clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, jsonParam.ToDateHistory != null ? Convert.ToDateTime(jsonParam.ToDateHistory).ToString("yyyy-MM-dd") : null)
                    , clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, jsonParam.ExaminationStatusIdHistory.ToString())
                    , clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, jsonParam.ExaminationTypeHistory.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, jsonParam.EmployeeTypeIdHistory.ToString())
                    , clConnObj.GetSqlParam("@rTargetGroupIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.TargetGroupIdHistory))
                    , clConnObj.GetSqlParam("@rDepartmentIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.DepartmentIdHistory))
                    , clConnObj.GetSqlParam("@rDesignationIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.DesignationIdHistory))
                    , clConnObj.GetSqlParam("@rCompanyGroupIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.CompanyGroupIdHistory))
                    , clConnObj.GetSqlParam("@rBusinessIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.BussinessIdHistory))
                    , clConnObj.GetSqlParam("@rSubBusinessIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.VericalIdHistory))
                    , clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, jsonParam.IsBussinessWiseHistory?.ToString() ?? "0")
                    , clConnObj.GetSqlParam("@rDepartmentGroupIds", SqlDbType.NVarChar, ConvertArrayToString(jsonParam.DepartmentGroupIdHistory))
                );

                // Results from all tables are merged into one flat list, so two tables of 3 and 2
                // rows yield 5 dictionaries with no marker of which table each came from.
                List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

                foreach (System.Data.DataTable table in dataTables.Tables)
                {
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        // Each row becomes a dictionary keyed by its table's column names, which a
                        // DataTable keeps unique, so ToDictionary does not hit duplicate keys
                        // here.
                        Dictionary<string, object> item = table.Columns.Cast<System.Data.DataColumn>().ToDictionary(column => column.ColumnName, column => row[column]);
                        rows.Add(item);

                    }
                }

                // Awaited before returning, so a failure in the audit write discards the search
                // results and sends null instead.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20555, "Search", 0, "", 3, 2023, false);

                return new JsonResult(rows);
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the client cannot tell an error from a
                // null result.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(null);
            }
        }
    }
}
