/*
 * Handles a POST by parsing a JSON payload and calling a stored procedure with three of its
 * integer fields plus the session user's organisation id. It returns the first result table as
 * JSON. The organisation comes from the session, not the request body.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using Newtonsoft.Json.Linq;
using LordeFen.Portal;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPost(object str)
        {
            // The payload needs MainTypeId, StoreLocationId and RoundGroup; since jdata is
            // dynamic, a missing field fails at run time.
            dynamic jdata = JObject.Parse(str.ToString());
            DataSet ds = await clConnObj.getDataSetAsync(
                "sExamination.pDiagnosisTrackerEmployeeRoundsGet",
                CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, jdata.MainTypeId.Value),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, jdata.StoreLocationId.Value),
                clConnObj.GetSqlParam("@rRoundGroup", SqlDbType.Int, jdata.RoundGroup.Value)
            );
            // Only the first table is serialized; any further tables are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
