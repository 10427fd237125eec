/*
 * Handles a JSON POST by running a sector examination stored procedure with four integer filters
 * taken from the body, and returns its first result table as a JSON array.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;

using LordeFen.Core.Common;

using Serilog;
using Newtonsoft.Json.Linq;

using System.Data;
namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetCountryNameGraph([FromBody] object Obj)
        {
            try
            {
                DataSet ds = new DataSet();
                // Reads the body as a dynamic JObject; each of Type, SectorId, VerticalId and
                // CompanyGroupID must be present, since a missing one makes .Value throw.
                dynamic nvsFields = JObject.Parse(Obj.ToString());

                ds = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rType", System.Data.SqlDbType.Int, nvsFields.Type.Value), clConnObj.GetSqlParam("@rSectorId", System.Data.SqlDbType.Int, nvsFields.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", System.Data.SqlDbType.Int, nvsFields.VerticalId.Value), clConnObj.GetSqlParam("@rCompanyGroupID", System.Data.SqlDbType.Int, nvsFields.CompanyGroupID.Value));

                // Only the first table is sent back.
                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure yields a JSON empty string rather than an array, so callers must
                // accept both shapes.
                return new JsonResult("");
            }
        }
    }
}
