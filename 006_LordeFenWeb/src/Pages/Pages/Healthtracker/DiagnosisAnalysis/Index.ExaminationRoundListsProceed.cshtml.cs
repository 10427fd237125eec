/*
 * Parses a JSON argument for its MainTypeId, runs a stored procedure with it and the signed-in
 * user's organization id, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnGetExaminationRoundListsProceed(object _str)
        {
            // A payload without MainTypeId fails on the dynamic .Value access below.
            dynamic jObject = JObject.Parse(_str.ToString());
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationRoundGroupGet"
                , CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jObject.MainTypeId.Value)
                , clConnObj.GetSqlParam("@rOrgid", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
            );
            // Any further result tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
