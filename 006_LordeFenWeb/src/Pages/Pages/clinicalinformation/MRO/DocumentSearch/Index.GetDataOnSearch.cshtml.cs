/*
 * Handles a search post by reading maintype, storelocationid and roundgroupid from a JSON body and
 * passing them, with the session's org and user ids, to ExaminationService.BindRounds. It returns
 * the first result table as JSON.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;


namespace LordeFen.Web.Pages.Pages.clinicalinformation.MRO.DocumentSearch
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostGetDataOnSearch(object Obj)
        {
            try
            {
                dynamic inp = JObject.Parse(Obj.ToString());
                // A missing or non-numeric field throws here and lands in the catch.
                DataSet ds = await ExaminationService.BindRounds(Convert.ToInt32(inp.maintype.Value), LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, Convert.ToInt32(inp.storelocationid.Value), Convert.ToInt32(inp.roundgroupid.Value), SessionHelper.SecuritySession.UserProfile.UserId);

                return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // Failures still answer 200, with an empty JSON string.
                return new JsonResult("");
            }

        }
    }
}
