/*
 * Serves the asset adjustment screen's lookups. Location, category and status dropdowns come from
 * shared helpers, while reasons and adjustment numbers are read through stored procedures. Each
 * call builds fresh helper objects from the injected connection options and configuration, so no
 * state is kept between calls.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAudit;
using System.Data;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetAdjustment
{
    public class CommonAssetAdjustment
    {
        private const string pAssetAdjustmentNoListGet = "[sAssetManagement].[pAssetAdjustmentNoListGet]";
        private const string pAssetAdjustmentReasonGet = "[sAssetManagement].[pAssetAdjustmentReasonGet]";

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonAssetAdjustment(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }

        /// <summary>
        /// This property is expression-bodied, so every read creates a new clConn. Each read inside
        /// a method, including those made to build parameters, gets its own instance.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        private CommonFunction _commonFunction => new(strConnectionString, configuration);

        public Task<List<SelectListItem>> LoadLocation() => _commonFunction.LoadAssetLocationDropDown();

        public Task<List<SelectListItem>> LoadCategory() => _commonFunction.LoadAssetCategoryDropDown();

        /// <summary>
        /// Status values are shared with asset audit, so this reuses that class with the same
        /// connection options and configuration.
        /// </summary>
        public Task<List<SelectListItem>> LoadStatus() => new CommonAssetAudit(strConnectionString, configuration).LoadStatus();

        public async Task<List<SelectListItem>> LoadRason()
        {
            // Asks the reason procedure for entries whose obsolete flag matches false, and maps
            // each row to a SelectListItem.
            var exec = await clConnObj.ExecuteSQLAsync<SelectListItem>(pAssetAdjustmentReasonGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()));
            return exec.ToList();
        }

        public async Task<List<LordeFen.Core.Business.FinancialManagementBE.AssetAdjustment>> GetAssetAdjustmentNoList(string AssetAdjustmentNo)
        {
            // Scopes the lookup to the signed-in user's organization and store location from the
            // session, and passes AssetAdjustmentNo as @rCode.
            var exec = await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.FinancialManagementBE.AssetAdjustment>(pAssetAdjustmentNoListGet, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, AssetAdjustmentNo));
            return exec.ToList();
        }
    }
}
