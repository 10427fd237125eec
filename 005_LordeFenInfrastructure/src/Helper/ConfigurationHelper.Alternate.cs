/*
 * Reads a per-user configuration value by key from the session's configuration item list,
 * returning an empty string if the lookup throws.
 */
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Helper
{
    public class ConfigurationHelper
    {
        public static string GetUserConfigurationValue(string key)
        {
            string value = "";

            try
            {
                SecuritySession.ConfigurationItemList.TryGetValue(key, out value);
            }
            catch
            {
                value = "";
            }
            return value;
        }

    }
}
