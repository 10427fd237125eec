using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    public class ProviderSetupWiseDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        private readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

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
                if (providerMaster.IsObsolete || providerMaster.IsConfirmByProvider || string.IsNullOrWhiteSpace(providerMaster.EmailId))
                {
                    continue;
                }
                await clConnObj.ExecuteDMLSQLAsync("[sSupport].[pProviderConfirmationEmailSend]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, providerMaster.ProviderId.ToString()),
                    clConnObj.GetSqlParam("@rEmailId", SqlDbType.NVarChar, providerMaster.EmailId),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));
                queued++;
            }
            return queued;
        }
    }
}
