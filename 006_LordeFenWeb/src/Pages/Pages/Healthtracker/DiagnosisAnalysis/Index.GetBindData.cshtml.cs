/*
 * Parses a posted JSON payload, runs a stored procedure for the given setup group and store
 * location as integer parameters, and returns the first result table as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetBindData(object _str)
        {
            dynamic data = JObject.Parse(_str.ToString());

            // A store location of "0" is replaced with the store location from the session's user
            // profile before the query runs.
            if (data.StoreLocationId.Value == "0")
            {
                data.StoreLocationId.Value = SecuritySession.UserProfile.StoreLocationId;
            }

            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pBindRoundByLocationRoundGroup", System.Data.CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rSetupGroupId", System.Data.SqlDbType.Int, data.SetupGroupId.Value),
                                     clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, data.StoreLocationId.Value));

            // Only the first table of the data set is returned, so any later tables are dropped.
            return new JsonResult(clConnObj.DataTableToJSON(ds.Tables[0]));
        }
    }
}
