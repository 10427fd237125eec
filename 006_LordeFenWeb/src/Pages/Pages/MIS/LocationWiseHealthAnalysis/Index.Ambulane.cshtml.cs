/*
 * Parses the JSON argument, passes four integer filters to a stored procedure, and returns its
 * first result table as a JSON array, or an empty string on any error.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis;

public partial class IndexModel : MasterPageModel
{
    public async Task<JsonResult> OnGetAmbulaneAsync(object Obj)
    {
        try
        {
            // A missing Type, SectorId, VerticalId or CompanyGroupID property throws here, and the
            // catch turns that into the empty result.
            dynamic data = JObject.Parse(Obj.ToString());
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rType", SqlDbType.Int, data.Type.ToString()),
            clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, data.SectorId.ToString()),
            clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, data.VerticalId.ToString()),
            clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, data.CompanyGroupID.ToString()));
            // Only the first table is read; if the procedure returns none, the indexing throws
            // into the catch.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            // Failure yields a JSON string rather than an array, so callers must check which they
            // received.
            return new JsonResult("");
        }
    }
}
