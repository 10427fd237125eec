/*
 * Authentication channels: authenticator app is 1, SMS is 2, mail is 3.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public enum AuthenticationPermission
    {
        AuthenticatorAPP = 1,
        SMS = 2,
        Mail = 3
    }
}
