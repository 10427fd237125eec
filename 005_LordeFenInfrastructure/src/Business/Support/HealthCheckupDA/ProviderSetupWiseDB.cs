/*
 * Runs the provider confirmation flow for an organisation. It reads setup-group-wise providers and
 * their confirmation lists, adds a setup group entry, and queues confirmation mails one provider
 * at a time through one procedure. Both mail methods await each send in turn and count only the
 * providers they pass on. If a send throws, the loop stops, the exception reaches the caller and
 * the earlier sends stand. The sub-location list is the only raw SQL here and is scoped to the
 * session user and organisation.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ProviderSetupWiseDB
    {
        /// <summary>
        /// Every clConn this class creates is built from these options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Returns a new instance on each read, so nothing is cached between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public ProviderSetupWiseDB(IOptions<ConnectionStrings> strConnectionString, IOptions<AppSettings> appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            this.appSettingsProperties = appSettingsProperties;
            _context = context;
            _Configuration = configuration;
        }

        /// <summary>
        /// Queues the confirmation mail for each active provider that has not confirmed yet and has a
        /// mail address; returns the number queued.
        /// </summary>
        public async Task<int> SendEmail(List<ProviderMaster> providerMasters, int orgId, long userId)
        {
            int queued = 0;
            foreach (ProviderMaster providerMaster in providerMasters)
            {
                // Obsolete providers, providers that have already confirmed and those with a blank
                // or whitespace mail are skipped without being counted. For example, three
                // providers that are one obsolete, one confirmed and one with a mail of " " give
                // 0.
                if (providerMaster.IsObsolete || providerMaster.IsConfirmByProvider || string.IsNullOrWhiteSpace(providerMaster.EmailId))
                {
                    continue;
                }
                // The user recorded is the userId passed in, not the session user as in
                // ReSendEmail.
                await clConnObj.ExecuteDMLSQLAsync("[sSupport].[pProviderConfirmationEmailSend]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerMaster.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, providerMaster.EmailId),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));
                // The count rises only after the send returns, so it matches completed sends.
                queued++;
            }
            return queued;
        }

        public async Task<int> AddProviderSetupGroupWise(SetupGroupWiseProvider providerDetail)
        {
            string result = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pSetupGroupWiseProviderAdd]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerDetail.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, providerDetail.Status.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // A null or non-numeric scalar gives 0.
            return int.TryParse(result, out int id) ? id : 0;
        }

        /// <summary>
        /// Queues the confirmation mail again for each provider with a mail address; returns the number queued.
        /// </summary>
        public async Task<long> ReSendEmail(List<ProviderMaster> providerMasters, int orgId)
        {
            long queued = 0;
            foreach (ProviderMaster providerMaster in providerMasters)
            {
                // Only a missing or blank mail is skipped here, so obsolete and already-confirmed
                // providers are sent the mail again.
                if (string.IsNullOrWhiteSpace(providerMaster.EmailId))
                {
                    continue;
                }
                // The user recorded is the session user.
                await clConnObj.ExecuteDMLSQLAsync("[sSupport].[pProviderConfirmationEmailSend]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerMaster.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, providerMaster.EmailId),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                queued++;
            }
            return queued;
        }

        public async Task<List<SetupGroupWiseProvider>> GetProviderSetupGroupWise(SetupGroupWiseProvider providerDetail)
        {
            var result = await clConnObj.ExecuteSQLAsync<SetupGroupWiseProvider>("[sSupport].[pSetupGroupWiseProviderGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerDetail.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, providerDetail.Status.ToString()));
            // An empty result gives an empty list, and a failure throws to the caller.
            return result.ToList();
        }

        public Task<DataSet> LoadProviderMaster(SetupGroupWiseProvider providerDetail)
        {
            // The task from getDataSetAsync is returned without being awaited here. A database
            // failure therefore surfaces where the caller awaits it, and no catch applies.
            return clConnObj.getDataSetAsync("[sSupport].[pConfirmByProviderListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerDetail.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, providerDetail.Status.ToString()));
        }

        public Task<DataSet> LoadRoundGroupMaster(SetupGroupWiseProvider providerDetail)
        {
            return clConnObj.getDataSetAsync("[sSupport].[pRoundGroupDrpGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, providerDetail.OrgId.ToString()));
        }

        public Task<DataSet> GetSubLocationList()
        {
            // Lists non-obsolete store locations of the session organisation that are linked to
            // the session user through tUserLocation, ordered by title.
            return clConnObj.getDataSetAsync("SELECT Id ,Title from sIp.tStoreLocationMaster SLM  INNER JOIN sSecurity.tUserLocation UL ON UL.StoreLocationId = SLM.Id WHERE UL.UserId =@rUserId AND SLM.OrgId=@rOrgId  AND SLM.IsObsolete=0 ORDER BY SLM.Title", CommandType.Text,
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
        }
    }
}
