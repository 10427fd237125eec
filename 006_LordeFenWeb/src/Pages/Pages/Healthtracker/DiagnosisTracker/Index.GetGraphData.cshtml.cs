/*
 * Parses the posted JSON, runs a stored procedure with its round group and a store location, and
 * returns the first result table as a JSON array. Any failure is logged and answered with an empty
 * string.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.HealthTracker.DiagnosisTracker;

public partial class IndexModel : MasterPageModel
{
    #region OnPost
    #region getGraphData
    public async Task<JsonResult> OnPostGetGraphDataAsync(object Obj)
    {
        try
        {
            #region parameters
            dynamic rObj = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString());

            var rSubLocationId = rObj.SubLocation.Value;
            // A sub-location of "0" falls back to the signed-in user's store location from the
            // session.
            if (rSubLocationId.ToString()=="0") rSubLocationId = SecuritySession.UserProfile.StoreLocationId;
            DataSet ds = await clConnObj.getDataSetAsync("sExamination.pBindRoundByLocationRoundGroup", CommandType.StoredProcedure
                , clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.Int,rObj.RoundGroup.ToString())
                , clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,rSubLocationId));
            #endregion
            // Only the first table of the data set is returned.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
        }
        catch (Exception ex)
        {
            Log.Error(ex, ex.Message);
            return new JsonResult("");
        }
    }
    #endregion getGraphData
    #endregion
}
