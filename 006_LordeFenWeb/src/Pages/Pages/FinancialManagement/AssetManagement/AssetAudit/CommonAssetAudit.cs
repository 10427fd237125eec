/*
 * Supplies the asset audit pages with dropdown lists for locations, categories and statuses, and
 * looks up audit records by audit code. The location and category lists are passed through from
 * CommonFunction, while the status and audit-code lookups run parameterised SQL text through a
 * clConn. The audit-code lookup scopes its query to the signed-in user's organisation and store
 * location, read from SecuritySession. The injected connection options and configuration are the
 * only stored state, and every helper is rebuilt from them when it is used.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit
{
    public partial class CommonAssetAudit
    {
        #region "Properties / Constructor"

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonAssetAudit(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }

        /// <summary>
        /// Each access builds a new clConn from the stored options, so one method can create
        /// several instances.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        CommonFunction _commonFunction => new(strConnectionString, configuration);

        #endregion

        #region "Enum"

        /// <summary>
        /// No member has the value zero, so default(AssetCheckEnum) is not a named value.
        /// </summary>
        public enum AssetCheckEnum
        {
            Yes = 1,
            No = 2
        }

        #endregion 

        #region "Common"

        public async Task<List<SelectListItem>> LoadLocation()
        {
            List<SelectListItem> Locations = await _commonFunction.LoadAssetLocationDropDown();
            return Locations;
        }

        public async Task<List<SelectListItem>> LoadStatus()
        {
            bool rIsObsolete = false;

            string sql = getfpStatusRecords;

            // Runs the SQL text held in getfpStatusRecords with @rIsObsolete set from a local
            // false value.
            var exec = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]
                    {
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, rIsObsolete.ToString())
                    });
            IEnumerable<SelectListItem> StatusList = exec;
            return StatusList.ToList();
        }

        public async Task<List<SelectListItem>> LoadCategory()
        {
            List<SelectListItem> Category = await _commonFunction.LoadAssetCategoryDropDown();
            return Category;
        }

        public async Task<List<LordeFen.Core.Business.FinancialManagementBE.AssetAudit>> GetAssetAuditNoList(string AssetAuditNo)
        {
            List<LordeFen.Core.Business.FinancialManagementBE.AssetAudit> AssetAudit = new List<LordeFen.Core.Business.FinancialManagementBE.AssetAudit>();

            try
            {

                string sql = getAssetAuditNoList;

                // Runs getAssetAuditNoList with the user's OrgId and StoreLocationId plus the
                // given code; an empty result yields an empty list.
                var exec = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.FinancialManagementBE.AssetAudit>(sql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]
                    {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, AssetAuditNo),
                    });
                AssetAudit = (exec.ToList());
                return AssetAudit;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion        

    }
}
