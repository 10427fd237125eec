/*
 * Two page handlers look up employees through the same stored procedure and return matches as a
 * JSON array of "code:Id" strings. Each parses the posted object as JSON and removes square
 * brackets from the search code. Each passes the signed-in user's store location and a canteen
 * flag of 1. Only the first result table is read.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Quartz.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<JsonResult> OnPostGetLocaionDataAsync(object str)
        {
            // The search text is read from the "prefix" property, and only brackets are removed
            // from it.
            dynamic data = JObject.Parse(str.ToString());
            var result = new List<string>();

            DataSet dt = await clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, data.prefix.Value.Replace("[","").Replace("]","")),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rForCanteen", SqlDbType.Int, 1.ToString()));
            foreach (DataRow row in dt.Tables[0].Rows)
            {
                // Colons are removed from the code, so the first colon in each entry separates
                // code from Id. For example, code "A:1" with Id 7 becomes "A1:7".
                result.Add(string.Format("{0}:{1}", row["code"].ToString().Replace(":", "").Replace("[", "").Replace("]", ""), row["Id"]));
            }
            return new JsonResult(result.ToArray());
        }
        public async Task<JsonResult> OnPostGetDaignosisSearchAsync(object str)
        {
            dynamic data = JObject.Parse(str.ToString());
            DataSet dt = await clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", CommandType.StoredProcedure,
            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, data["rCode"].Value.Replace(":","").Replace("[","").Replace("]","")),
            clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
            clConnObj.GetSqlParam("@rForCanteen", SqlDbType.Int, 1.ToString()));

            var result = new List<string>();
            foreach (DataRow row in dt.Tables[0].Rows)
            {
                result.Add(string.Format("{0}:{1}", row["code"].ToString().Replace(":", "").Replace("[", "").Replace("]", ""), row["Id"]));
            }
            return new JsonResult(result.ToArray());
        }

    }
}
