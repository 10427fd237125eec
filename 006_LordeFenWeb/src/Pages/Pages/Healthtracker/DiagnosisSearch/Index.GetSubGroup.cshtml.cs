/*
 * Serves a POST handler for diagnosis subgroups: it reads Id and FlagType from the posted JSON,
 * passes them with the signed-in user's organization id to [sExamination].[pGetSubGroups], and
 * returns the first result table as JSON.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using Newtonsoft.Json.Linq;
using LordeFen.SessionHelper;
using Newtonsoft.Json.Serialization;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetSubGroupAsync(object str)
        {
            // The posted text must be a JSON object with Id and FlagType properties, which are
            // resolved only at run time.
            dynamic jsonData = JObject.Parse(str.ToString());
            // The organization id comes from the session, not the request.
            DataSet dataSet = await clConnObj.getDataSetAsync("[sExamination].[pGetSubGroups]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, 4, jsonData.Id.Value.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, 4, jsonData.FlagType.Value.ToString()),
                                                                                                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            // Only the first result table is returned; any later ones are ignored.
            return new JsonResult(clConnObj.DataTableToJSON(dataSet.Tables[0]));
        }
    }
}
