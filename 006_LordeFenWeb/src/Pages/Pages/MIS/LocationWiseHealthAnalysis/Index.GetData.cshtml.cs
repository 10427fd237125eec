/*
 * Answers a page post with round data for a setup group and store location: it reads the posted
 * JSON, substitutes the signed-in user's location when none is chosen, runs a stored procedure and
 * returns its first table as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.MIS.LocationWiseHealthAnalysis
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// The posted object's text must be a JSON object with SetupGroupId and StoreLocationId
        /// properties.
        /// </summary>
        public async Task<JsonResult> OnPostGetData(object _str)
        {
            dynamic JodataList = JObject.Parse(_str.ToString());
            // A location of "0" is replaced by the location in the user's session profile.
            if (JodataList.StoreLocationId.Value == "0")
            {
                JodataList.StoreLocationId.Value = SecuritySession.UserProfile.StoreLocationId;
            }
            
                var dataItemProcResult11 = this.clConnObj.getDataSetAsync(
                    "sExamination.pBindRoundByLocationRoundGroup",
                    CommandType.StoredProcedure,
                    this.clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, JodataList.SetupGroupId.Value),
                    this.clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, JodataList.StoreLocationId.Value)
                    
                );
            DataSet dt = await dataItemProcResult11;
            // Only the first table of the result set is sent back.
            return new JsonResult(this.clConnObj.DataTableToJSON(dt.Tables[0]));
        }
    }
}
