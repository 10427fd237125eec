/*
 * Returns grid data as JSON by parsing the request object into four integer filters, passing them
 * to a stored procedure and serialising its first result table. Any failure is logged and answered
 * with an empty string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using System.Data;

using Serilog;


namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetAsyncGridData(object Obj)
        {
            try
            {
                DataSet ds = null;
                // Each filter is read with .Value on a dynamic property, so a missing property
                // fails at runtime and falls to the catch.
                dynamic jData = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());
                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rType", SqlDbType.Int, jData.Type.Value),
                    clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, jData.SectorId.Value),
                    clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, jData.VerticalId.Value),
                    clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, jData.CompanyGroupID.Value));
                // Only the first table is returned; any further result sets are ignored.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers get an empty JSON string instead of an error status, so they must treat
                // it as failure.
                return new JsonResult("");
            }
        }
    }
}
