/*
 * Builds a user's two-factor key by appending the user id to a fixed machine-key string.
 */
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TwoFactorAuthentication
{
   public class AuthenticationCommon
    {
        public string TwoFactorKey(string userid)
        {
            string machinekey = "<TWO_FACTOR_MACHINE_KEY>";
            return machinekey +userid;
        }
    }
}
