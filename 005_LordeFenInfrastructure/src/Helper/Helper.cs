/*
 * Reads per-user configuration values and offers small date-format and number-parse helpers. The
 * instance methods either hand the key to ConfigurationHelper or run the stored procedure that
 * lists an organisation's session values and pick one key from its rows. Each direct read builds
 * its own connection from the injected connection strings, so calls share no state. The static
 * helpers need no instance.
 */
using System.Data;
using System.Globalization;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Core
{
    /// <summary>
    /// Reads configuration values: from the signed-in user's session list, or directly from the
    /// database for an organisation, user and store location.
    /// </summary>
    public class Helper
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public Helper(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        public string GetUserConfigurationValue(string key)
        {
            return ConfigurationHelper.GetUserConfigurationValue(key);
        }

        /// <summary>
        /// Null when the organisation has no value for the key or the read fails.
        /// </summary>
        public string GetUserConfigurationValueDirect(int orgId, long userId, string key, int storeLocationId = 0)
        {
            try
            {
                clConn clConnObj = new clConn(strConnectionString);
                var values = clConnObj.ExecuteSQLAsync<CustomDictionary>("[sConfig].[pConfigurationSessionValueGet]",
                                    CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, "0")).Result;
                // Keys match exactly and case-sensitively. With repeated keys the first row wins,
                // and a missing key yields null.
                return values.FirstOrDefault(x => x.ItemKey == key)?.ItemValue;
            }
            catch (Exception ex)
            {
                // A failed read, including one that surfaces through Result, is logged and
                // reported as a missing value.
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        public static string GetAppDateFormat()
        {
            return "yyyy-MM-dd";
        }

        public static long GetLong(string value, long defaultValue)
        {
            // Parses with the invariant culture and integer style only. " -42 " gives -42, while
            // "1,000", "4.5", null or a value past the long range give defaultValue.
            return long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out long result) ? result : defaultValue;
        }
    }
}
