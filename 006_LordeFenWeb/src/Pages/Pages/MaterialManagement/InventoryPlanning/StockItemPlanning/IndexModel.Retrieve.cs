/*
 * Answers a retrieve post by querying stock items for the posted main group and the session user's
 * organisation, and returns the first result table as JSON.
 */
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc; 
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StockItemPlanning
{
    public partial class IndexModel : MasterPageModel
    {
        public async Task<IActionResult> OnPostretrieveAsync(object Obj)
        {
            // The posted body must be JSON that carries ddlMainGroupId.
            dynamic data2 = Newtonsoft.Json.Linq.JObject.Parse(Obj.ToString()); 
            string args = clConnObj.SP_RetrieveProc;
            // @rIsObsolete is always sent as false.
            DataSet ds = await clConnObj.getDataSetAsync(args, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()), clConnObj.GetSqlParam("@MainGroupId", SqlDbType.Int, data2.ddlMainGroupId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
            await LoadDropDowns();
            // Any later tables in the result set are dropped.
            return new JsonResult(clConnObj.DataTableToJSONArray(ds.Tables[0], false)); 
        }
    }
}
