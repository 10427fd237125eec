/*
 * Carries a CRM sign-in: username, password and organisation id.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public class CRMUser
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public int orgid { get; set; }
    }
}
