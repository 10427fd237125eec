/*
 * Parses a JSON query argument, passes four of its values as integer parameters to a stored
 * procedure, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async System.Threading.Tasks.Task<JsonResult> OnGetPopulateSearchGridDetailAsync( object str)
        {
            // The argument's text must be a JSON object with type, SectorId, VerticalId and
            // CompanyGroupID properties; reading Value on a missing one fails at runtime.
            dynamic objParsed = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
            // Each value is handed over as a string but declared SqlDbType.Int.
            System.Data.DataSet dataSet = await this.clConnObj.getDataSetAsync(
              "sExamination.pExaminationSectorGet",
              System.Data.CommandType.StoredProcedure,
              this.clConnObj.GetSqlParam("@rType", SqlDbType.Int, objParsed.type.Value.ToString()),
              this.clConnObj.GetSqlParam("@rSectorId", SqlDbType.Int, objParsed.SectorId.Value.ToString()),
              this.clConnObj.GetSqlParam("@rVerticalId", SqlDbType.Int, objParsed.VerticalId.Value.ToString()),
              this.clConnObj.GetSqlParam("@rCompanyGroupID", SqlDbType.Int, objParsed.CompanyGroupID.Value.ToString()));
            // Only the first result table is returned; any further result sets are dropped.
            return new JsonResult(( object )this.clConnObj.DataTableToJSON((System.Data.DataTable)dataSet.Tables[0]));
        }
    }
}
