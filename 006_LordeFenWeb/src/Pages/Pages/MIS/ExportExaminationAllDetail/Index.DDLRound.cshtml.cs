/*
 * Serves a Razor Pages POST handler that reads a round group id and a store location id from a
 * JSON string, runs two parameterised queries through the page's shared clConnObj helper, and
 * returns both results as JSON arrays. The first result set is rounds for the signed-in user's
 * organisation, and the second is examination counts per location within the group.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;


namespace LordeFen.Web.Pages.Pages.MIS.ExportExaminationAllDetail
{

    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Obj must be a JSON object with ddlRoundGroupId and ddlStoreLocationId; a non-numeric
        /// value makes Convert.ToInt32 throw, which the catch below turns into an empty result.
        /// </summary>
        public async Task<IActionResult> OnPostDDLRound(string Obj)
        {
            DataSet dsRound = new DataSet();
            DataSet ds = new DataSet();
            try
            {
                dynamic jsonObj = JObject.Parse(Obj.ToString());
                dynamic SetupGroupId = Convert.ToInt32(jsonObj.ddlRoundGroupId.ToString());
                dynamic StoreLocationId = Convert.ToInt32(jsonObj.ddlStoreLocationId.ToString());
                // Only a positive group id triggers the queries.
                if (SetupGroupId > 0)
                {
                    string roundQry = "";
                    // The organisation comes from the session profile, so results are scoped to
                    // the caller's organisation.
                    dsRound = await clConnObj.getDataSetAsync(roundQry, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));

                    string sqlqry = "";
                    // Inner joins drop locations that have no examinations; a location with two
                    // setups of three examinations each gets Total 6.
                    sqlqry += "select Distinct LM.Id,LM.Title,count(E.Id) as Total from sCommon.tLocationMaster LM ";
                    sqlqry += " inner join sIp.tStoreLocationMaster SLM on SLM.LocationId=LM.Id";
                    sqlqry += " inner join sExamination.tSetupMaster SM on SM.storelocationid=SLM.Id ";
                    sqlqry += " inner join sExamination.tExamination E on E.setupid=SM.Id  ";
                    sqlqry += " where SM.SetupGroupId=@SetupGroupId";
                    sqlqry += " Group by  LM.Id,LM.Title";
                    sqlqry += " order by LM.Title asc";
                    ds = await clConnObj.getDataSetAsync(sqlqry, CommandType.Text, clConnObj.GetSqlParam("@SetupGroupId", SqlDbType.Int, SetupGroupId.ToString()));
                }
                else
                {
                    // Clears the page's list properties when no group is chosen.
                    ddlRoundList = null;
                    RoundGroupWiseLocationList = null;
                }

                // Key 1 holds rounds and key 2 holds location counts, so the client can tell the
                // arrays apart.
                Dictionary<int, string> jsonResult = new Dictionary<int, string>();
                jsonResult.Add(1, clConnObj.DataTableToJSONArray(dsRound.Tables[0], false));
                jsonResult.Add(2, clConnObj.DataTableToJSONArray(ds.Tables[0], false));
                // Data is returned only when both tables have rows; otherwise the response is an
                // empty string.
                if (dsRound.Tables.Count > 0 && dsRound.Tables[0].Rows.Count > 0 && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    return new JsonResult(jsonResult.ToList());
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and answered like a no-data response.
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
    }
}
