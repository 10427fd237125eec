/*
 * Serves a GET request for canteen inspection details by parsing a JSON argument, running a stored
 * procedure with its canteen and date filters plus the session user's store location, and
 * returning the first result table as a JSON array.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Newtonsoft.Json.Linq;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Canteen.CanteenInspectionDetail
{
    public partial class CommonCanteenInspectionDetail : PageModel
    {
        public async Task<JsonResult> OnGet(object Obj)
        {
            // The argument's string form must be a JSON object with CanteenId, FromDate and
            // ToDate, or the calls below fail.
            dynamic data = JObject.Parse(Obj.ToString());
            // Dates go through unchanged as text, while the store location always comes from the
            // session rather than the request.
            DataSet result = await clConnObj.getDataSetAsync("[sCanteen].[pCanteenInspectionDetailsGet]", CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rCanteenId", SqlDbType.Int, data.CanteenId.ToString()),
                   clConnObj.GetSqlParam("@rFromDate", SqlDbType.VarChar, data.FromDate.ToString()),
                     clConnObj.GetSqlParam("@rToDate", SqlDbType.VarChar, data.ToDate.ToString()),
                           clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
            );

            // Only the first table is returned, so any further result sets are dropped.
            return new JsonResult(clConnObj.DataTableToJSONArray(result.Tables[0], false));
        }
    }
}
