/*
 * Builds the location dropdown in two modes chosen by one parameter. Both modes read Id and Title
 * into DDlRoundDropDownList rows and turn them into SelectListItems, with the user and
 * organisation taken from SecuritySession.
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
        /// Locations for a dropdown: 1 gives the store locations (sub-locations) the user is assigned to,
        /// any other value the locations of the organisation.
        /// </summary>
        public async Task<List<SelectListItem>> GetLocationDropDownList(int locationListType)
        {
            // Type 1 joins sSecurity.tUserLocation and skips obsolete sub-locations, so it lists
            // only the user's active ones. Any other value, such as 0 or 2, uses the second text,
            // which reads only @rOrgId and applies no IsObsolete filter.
            string sql = locationListType == 1
                ? "SELECT SLM.Id ,SLM.Title from sIp.tStoreLocationMaster SLM INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId = @rUserId AND SLM.OrgId = @rOrgId AND SLM.IsObsolete = 0 ORDER BY SLM.Title"
                : "SELECT Id, Title FROM sCommon.tLocationMaster WHERE OrgId = @rOrgId ORDER BY Title";
            // Both texts get the same two parameters, and the second text leaves @rUserId unused.
            var rows = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // The Id becomes the item's Value as text and the Title becomes its Text, keeping the
            // query's title order.
            return rows.Select(r => new SelectListItem { Value = r.Id.ToString(), Text = r.Title }).ToList();
        }
    }
}
