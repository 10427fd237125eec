/*
 * Handles a POST whose JSON body carries four integer filters, passes them to a stored procedure
 * and returns the procedure's first result table as JSON.
 */
using Autofac;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.LSDDiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        
        /// <summary>
        /// Location: Healthtracker/LSDDiagnosisSearch/Index/OnPostLSDDiagnosisValuesAsync
        /// This Api Fetches LSDDiagnosisValues Based Upon Type, SectorId, VerticalId and CompanyGroupID.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> OnPostLSDDiagnosisValuesAsync([FromBody] object _str)
        {
            // The body is read dynamically, so Type, SectorId, VerticalId and CompanyGroupID must
            // all be present; reading .Value on a missing property fails at runtime.
            dynamic JOBJECT = JObject.Parse(_str.ToString());
            // Each JSON value is bound as an Int parameter to the matching procedure argument.
            DataSet _ds = await clConnObj.getDataSetAsync("sExamination.pExaminationSectorGet", CommandType.StoredProcedure, 
                clConnObj.GetSqlParam("@rType", SqlDbType.Int, JOBJECT.Type.Value),
                clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, JOBJECT.SectorId.Value),
                clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, JOBJECT.VerticalId.Value),
                clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, JOBJECT.CompanyGroupID.Value));
            // Only the first result table is serialized; any later result sets are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(_ds.Tables[0]));
        }


    }
}
