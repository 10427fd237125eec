/*
 * Handles a POST carrying four integer filters in a JSON body, runs the sector examination stored
 * procedure with them, and returns its first result table as JSON.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetDataToGraph([FromBody] object _str)
        {
            // A missing property makes its `.Value` access throw at runtime.
            dynamic json = Newtonsoft.Json.Linq.JObject.Parse(_str.ToString());
            DataSet result = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rType", SqlDbType.Int, json.Type.Value), clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, json.SectorId.Value), clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, json.VerticalId.Value), clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, json.CompanyGroupID.Value));
            // Any further result sets are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(result.Tables[0]));
        }
    }
}
