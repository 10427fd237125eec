/*
 * Looks up a named value in the session's configuration item list, gives back an empty string only
 * when that lookup throws, and declares three notification enums.
 */
namespace LordeFen.Infrastructure.Helper;

using LordeFen.SessionHelper;

public class ConfigurationHelper
{
    public static string GetUserConfigurationValue(string key)
    {
        var val = "";
        try
        {
            SecuritySession.ConfigurationItemList.TryGetValue(key, out val);
        }
        catch
        {
            val = "";
        }
        
        return val;
    }

    public enum enumNotificationEvents { Circular = -1 }
    public enum enumNotificationModeType { Push = -1 }
    public enum enumNotificationPriorityType { Normal = -1 }
}
