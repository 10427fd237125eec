/*
 * Supplies the lookup data shared by the audit pages. FillFunctionality, FillAuditType,
 * FillAuditStatus and FillAuditReason each run a fixed SQL text through a fresh clConn with an
 * @rIsObsolete bit built from false, and return the rows as dropdown items. All of them but
 * FillFunctionality also bind the signed-in user's organisation from SecuritySession.
 * FillSublocations asks StoreLocationMasterDB for store locations under the user's location and
 * org, and LoadQuestionnary picks between two query texts by functionality id. The class holds
 * only the connection options, so the calls are independent and can run in any order.
 */
using LordeFen.Core;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Portal;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using System.Data;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.Audit
{
    public class CommonAudit
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Expression-bodied, so every access builds a new data-access object over the same
        /// connection options; nothing is cached between calls.
        /// </summary>
        private StoreLocationMasterDB StoreLocationDBObject => new(strConnectionString);
        private AuditDA AuditDBObject => new(strConnectionString);

        public CommonAudit(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each reference creates a new clConn, so the ExecuteSQLAsync call and each GetSqlParam
        /// call in one statement run on separate instances.
        /// </summary>
        private clConn clConnObj => new(strConnectionString);

        public async Task<List<SelectListItem>> FillFunctionality()
        {
            bool bFlg = false;
            // Unlike the other lookups, only the obsolete flag is bound here and no organisation
            // parameter is sent.
            var sql = mr.auti.s;

            // bFlg.ToString() yields "False", so the bit parameter is handed over as that text,
            // and the rows map straight onto SelectListItem.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bFlg.ToString())]);
            return result.ToList();
        }

        public async Task<List<SelectListItem>> FillAuditType()
        {
            bool bFlg = false;
            var sql = mr.aute.s;

            // OrgId is read from the session profile, which scopes the list to the signed-in
            // user's organisation.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                 [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bFlg.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);
            return result.ToList();
        }
        public async Task<List<SelectListItem>> FillAuditStatus()
        {
            bool bFlg = false;
            var sql = mr.autd.s;

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                 [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bFlg.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);
            return result.ToList();
        }
        public async Task<List<SelectListItem>> FillAuditReason()
        {
            bool bFlg = false;
            var sql = mr.autc.s;

            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                 [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bFlg.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);
            return result.ToList();
        }
        public async Task<List<StoreLocation>> FillSublocations()
        {

            // Both ids come from the session rather than from a caller, so the sub-locations
            // always follow the current user's location and org.
            var oInRecord = new StoreLocation
            {
                LocationId = SecuritySession.UserProfile.LocationId,
                OrgId = SecuritySession.UserProfile.OrgId
            };


            var LocationList = new List<StoreLocation>();
            // The true flag is passed through to GetStoreLocationList as it stands, and its result
            // replaces the empty list before being returned.
            LocationList = await StoreLocationDBObject.GetStoreLocationList(oInRecord, true);

            return LocationList;
        }
        public async Task<List<SelectListItem>> LoadQuestionnary(int funcId)
        {
            string sql = "";
            // Only -1 selects the query text with no functionality filter. Every other value,
            // including 0 from an unset FunctionalityId, is appended to the other text and sorted
            // by Title; for example, 7 gives a query ending in "7 order by Title".
            if (funcId == -1)
            {
                sql = mr.autn.s;

            }
            else
            {
                sql = mr.autm.s + funcId.ToString() + " order by Title";

            }
            bool bFlg = false;

            // Both branches bind the same obsolete and org parameters.
            var result = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text,
                 [clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, bFlg.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())]);
            return result.ToList();
        }


    }
}
