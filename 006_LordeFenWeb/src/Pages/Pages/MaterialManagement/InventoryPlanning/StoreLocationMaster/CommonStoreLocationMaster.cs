/*
 * Supplies the store location dropdown. It queries sIp.tStoreLocationMaster for the signed-in
 * user's organisation, using an IsObsolete parameter built from false, and returns the rows as a
 * list of SelectListItem. Both the Index and Update page models call it to fill their location
 * lists.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.SessionHelper;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.StoreLocationMaster
{
    public class CommonStoreLocationMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonStoreLocationMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// A new clConn is built from the stored connection settings on every access, so no
        /// connection object is kept between calls.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }

        #region Method to Load StoreLocation Master LOV
        public async Task<List<SelectListItem>> LoadLocationMaster()
        {
            bool IsObsolete = false;
            string QueryString = @"select Id,Title as Name from sIp.tStoreLocationMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId";
            // Enumerable.ToList turns the ExecuteSQLAsync result into a concrete list for callers.
            // OrgId comes from the session profile, so results are scoped to the current
            // organisation.
            return System.Linq.Enumerable.ToList(await clConnObj.ExecuteSQLAsync<SelectListItem>(QueryString, CommandType.Text,
                                                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, IsObsolete.ToString()),
                                                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())));
        }
        #endregion
    }
}
