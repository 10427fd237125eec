using LazyCache;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Settings and session checks for the mobile app.
    /// </summary>
    public class MobileCommonService
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;

        public MobileCommonService(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            _configuration = configuration;
        }

        /// <summary>
        /// The organisation's configuration value of each key asked for (null when it has none).
        /// </summary>
        public Task<GetAppSettingValueOut> GetAppSettingValues(List<AppSettingValueListIn> appSettingValueListIn)
        {
            GetAppSettingValueOut appSettingValueOut = new GetAppSettingValueOut();
            try
            {
                Helper helper = new Helper(strConnectionString);
                foreach (AppSettingValueListIn item in appSettingValueListIn)
                {
                    string value = helper.GetUserConfigurationValueDirect(strConnectionString.Value.OrgId, 0, item.key);
                    appSettingValueOut.AppSettingValueListOut.Add(new AppSettingValueListOut { key = item.key, value = value });
                }
                appSettingValueOut.StatusCode = 1;
                appSettingValueOut.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                appSettingValueOut.StatusCode = -1;
                appSettingValueOut.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return Task.FromResult(appSettingValueOut);
        }

        /// <summary>
        /// "true" while the device is the one that signed in last for the user (the key that sign-in
        /// keeps when only one session is allowed), else "false".
        /// </summary>
        public Task<string> MobCheckActiveUser(ActiveLogin activeLogin)
        {
            IAppCache cache = new CachingService();
            string activeDevice = cache.Get<string>($"{activeLogin.OrgId}_{activeLogin.UserId}_UniqueKey");
            bool active = activeDevice != null && activeDevice == activeLogin.UniqueId;
            return Task.FromResult(active ? "true" : "false");
        }
    }
}
