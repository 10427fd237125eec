/*
 * Lists the store locations assigned to the signed-in user within the organisation, skipping
 * obsolete ones and optionally narrowed to a single id. The user and organisation come from
 * SecuritySession, and the rows become dropdown items.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// The store locations the user holds a permission for (assigned in sSecurity.tUserLocation);
        /// 0 gives all of them, any other value only that store location.
        /// </summary>
        public async Task<List<SelectListItem>> GetPermissionBasedLocationDropDownList(int storeLocationId)
        {
            // The (@rStoreLocationId = 0 OR SLM.Id = @rStoreLocationId) clause makes 0 a wildcard.
            // For example, 0 gives every assigned location, while 7 gives location 7 only if the
            // user is assigned to it, and otherwise no rows.
            var rows = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(
                "SELECT SLM.Id ,SLM.Title from sIp.tStoreLocationMaster SLM INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId = @rUserId AND SLM.OrgId = @rOrgId AND SLM.IsObsolete = 0 AND (@rStoreLocationId = 0 OR SLM.Id = @rStoreLocationId) ORDER BY SLM.Title",
                CommandType.Text,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()));
            // Value holds the id as text and Text the title, in title order.
            return rows.Select(r => new SelectListItem { Value = r.Id.ToString(), Text = r.Title }).ToList();
        }
    }
}
