using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Common
{
    public partial class CommonFunction
    {
        /// <summary>
        /// The store locations of the signed-in user of one location type, under one location when
        /// LocationId is not 0, as dropdown items. Named like [sCommon].[pLoadUserSubLocationLists]
        /// beside it; the procedure is not in this repository.
        /// </summary>
        public async Task<List<SelectListItem>> GetUserStoreLocation(int LocationId, int StoreLocationTypeId, string LocationIds = null)
        {
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<SelectListItem>("[sCommon].[pGetUserStoreLocation]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationTypeId", SqlDbType.Int, StoreLocationTypeId.ToString()),
                    clConnObj.GetSqlParam("@rLocationIds", SqlDbType.NVarChar, LocationIds));
                return result.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new List<SelectListItem>();
            }
        }
    }
}
