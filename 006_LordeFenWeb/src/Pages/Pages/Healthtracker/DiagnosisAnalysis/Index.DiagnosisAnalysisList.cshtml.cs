/*
 * Serves a Razor Pages handler that turns a JSON filter string from the client into parameters for
 * a stored procedure and returns the procedure's first result table as JSON. Most filter values
 * come from the parsed request, while the organisation and user ids come from the signed-in
 * session rather than from the request. Any failure along the way is logged and answered with a
 * JSON empty string instead of an error status.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Reached by a GET request whose handler name is DiagnosisAnalysisList; _str must be a
        /// JSON object holding every property read below, or the call falls through to the catch.
        /// </summary>
        public async Task<JsonResult> OnGetDiagnosisAnalysisList(string _str)
        {
            try
            {
                // Parsing as dynamic means each property is looked up at run time, so a null _str,
                // malformed JSON, or a missing property (which yields null before .Value is read)
                // throws and lands in the catch.
                dynamic _params = JObject.Parse(_str.ToString());

                // Every argument is read before the call, so one bad field stops the whole query;
                // the three flag values and both session ids are turned into strings first, while
                // the rest go to GetSqlParam as raw JSON scalars.
                DataSet ds = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeepDiagnosisAnalysis]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rMaINTypeId", SqlDbType.Int, _params.MaINTypeId.Value),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, _params.SetupGroupId.Value),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, _params.SetupId.Value),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, _params.SectorId.Value),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, _params.VerticalId.Value),
                    clConnObj.GetSqlParam("@rCompanyGroupId", SqlDbType.Int, _params.CompanyGroupId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCompanyId", SqlDbType.Int, _params.EmployeeCompanyId.Value),
                    clConnObj.GetSqlParam("@rLocationMainGroupId", SqlDbType.Int, _params.LocationMainGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationSubGroupId", SqlDbType.Int, _params.LocationSubGroupId.Value),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, _params.LocationId.Value),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, _params.StoreLocationId.Value),
                    clConnObj.GetSqlParam("@rFunctionId", SqlDbType.Int, _params.FunctionId.Value),
                    clConnObj.GetSqlParam("@rDepartmentGroupId", SqlDbType.Int, _params.DepartmentGroupId.Value),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, _params.DepartmentId.Value),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, _params.EmployeeCode.Value),
                    clConnObj.GetSqlParam("@rEmployeeLname", SqlDbType.VarChar, _params.empLastName.Value),
                    clConnObj.GetSqlParam("@rEmployeeFname", SqlDbType.VarChar, _params.empFirstName.Value),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, _params.fromDate.Value),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, _params.toDate.Value),
                    clConnObj.GetSqlParam("@rColumnName", SqlDbType.VarChar, _params.ColumnName.Value),
                    clConnObj.GetSqlParam("@rMasterId", SqlDbType.Int, _params.MasterId.Value),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.NVarChar, _params.TargetGroupId.Value),
                    clConnObj.GetSqlParam("@rmtype", SqlDbType.Int, _params.TypeId.Value),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsActiveHealth", SqlDbType.Int, _params.IsActiveHealth.Value.ToString()),
                    clConnObj.GetSqlParam("@rIsOPDSetup", SqlDbType.Int, _params.IsOPDSetup.Value.ToString()),
                    clConnObj.GetSqlParam("@rDojfromDate", SqlDbType.VarChar, _params.DojfromDate.Value),
                    clConnObj.GetSqlParam("@rDOJtoDate", SqlDbType.VarChar, _params.DOJtoDate.Value),
                    clConnObj.GetSqlParam("@rIsBusinessWise", SqlDbType.Bit, _params.IsBusinessWise.Value.ToString())
                    );

                // Only the first table of the result is sent back; if the procedure returns no
                // table, the index throws and the catch answers instead.
                return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
            }
            catch (Exception ex)
            {
                // Logs the whole exception, with its own message as the log text.
                Log.Error(ex, ex.Message);
                // The caller gets the same JSON empty string for bad input, a missing field or a
                // database error.
                return new JsonResult("");
            }
        }
    }
}
