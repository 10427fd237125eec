/*
 * Answers an employee lookup from the page by reading a prefix from the posted JSON and running a
 * stored procedure scoped to the signed-in user's store location. Matches come back as a JSON list
 * of "code:Id" strings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Data;
using System.Collections.Generic;

using Newtonsoft.Json;
using System.Dynamic;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using Serilog;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MIS.EmployeeHealthAnalysisHierarchy
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnGetEmployeeLookup(Object Obj)
        {
            var oStore = new List<String>();
            try
            {
                DataSet oDataSet = null;
                 // Square brackets are stripped from the prefix before it goes to @rCode. The
                 // location comes from the session profile, and @rForCanteen is fixed at 1.
                 dynamic oDataParams = JObject.Parse(Obj.ToString()); oDataSet = await this.clConnObj.getDataSetAsync("[sSupport].[pEmployeeGet]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, oDataParams.prefix.Value.Replace("[","").Replace("]","")), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()), clConnObj.GetSqlParam("@rForCanteen", SqlDbType.Int, 1.ToString()));
                foreach (DataRow oDR in oDataSet.Tables[0].Rows)
                {
                    // Colons are removed from the code so that the only colon separates code from
                    // Id. For example, code "A:1[2]" with Id 7 becomes "A12:7".
                    oStore.Add((String.Format("{0}:{1}", oDR["code"].ToString().Replace(":", "").Replace("[", "").Replace("]", ""), oDR["Id"])));
                }
                return new JsonResult(oStore);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure, such as a missing prefix or a result with no tables, yields a JSON
                // empty string instead of a list.
                return new JsonResult("");
            }
        }
    }
}
