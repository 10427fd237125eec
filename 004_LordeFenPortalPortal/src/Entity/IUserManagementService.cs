/*
 * Contract for validating a user by password or LDAP, or by username alone for single sign-on, and
 * for storing a device token; both checks return tuples that start with a bool.
 */
using System;
using System.Threading.Tasks;

namespace LordeFen.Portal.Portal.Entity
{
    public interface IUserManagementService
    {
        Task<Tuple<bool, string, string, string>> IsValidUser(int orgid, string username, string password, string hostAddress, string sessionId, bool IsLDAP, string lanip);
        Task<Tuple<bool, string, string, string, string>> IsValidUserSso(int orgid, string username);
        Task<int> DeviceTokenAdd(LoginUserSsoOut LoginUserObj, int OrgId, string DeviceToken, int OSTypeId);
    }
}
