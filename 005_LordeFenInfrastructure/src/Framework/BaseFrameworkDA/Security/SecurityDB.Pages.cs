using System.Data;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// Roles, the organisation's licence settings and permission resets of the BaseFramework
    /// security screens.
    /// </summary>
    public partial class SecurityDB
    {
        /// <summary>
        /// The organisation's roles whose title and remark contain the given texts (empty matches all).
        /// </summary>
        public async Task<List<Role>> RoleSearch(Role role)
        {
            var roles = await clOnnObj.ExecuteSQLAsync<Role>("sSecurity.pRoleGet", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, role.OrgId.ToString()));
            return roles.Where(r => Contains(r.Title, role.Title) && Contains(r.Remark, role.Remark)).ToList();
        }

        private static bool Contains(string value, string part)
        {
            return string.IsNullOrEmpty(part) || (value ?? string.Empty).Contains(part, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The new role's id, or -102 when the title is taken.
        /// </summary>
        public async Task<int> RoleCreate(Role role)
        {
            return Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pRoleAdd]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, role.Title),
                clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, role.Remark ?? string.Empty),
                clOnnObj.GetSqlParam("@rIsSystem", SqlDbType.Bit, role.IsSystem.ToString()),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, role.IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rAccessTypeId", SqlDbType.Int, role.AccessTypeId.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, role.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, role.CreatedUserId.ToString())));
        }

        /// <summary>
        /// At least 0 when saved, -102 when the title is taken, another negative value when the
        /// role is referred to elsewhere and cannot be made inactive.
        /// </summary>
        public async Task<int> RoleModify(Role role)
        {
            return Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pRoleModify]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, role.Id.ToString()),
                clOnnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, role.Title),
                clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, role.Remark ?? string.Empty),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, role.IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rAccessTypeId", SqlDbType.Int, role.AccessTypeId.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, role.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (role.UpdatedUserId > 0 ? role.UpdatedUserId : role.CreatedUserId).ToString())));
        }

        /// <summary>
        /// Saves the licence limits that GetSystemConfiguration reads; 1 when saved.
        /// </summary>
        public async Task<long> ResetSystemConfiguration(int orgId, string licencedUser, string licencedLocation, string licencedEmployee, string licencedUsername, bool isLicencedUser, bool isLicencedLocation, bool isLicencedEmployee)
        {
            return Convert.ToInt64(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pSystemConfigurationModify]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rLicencedUser", SqlDbType.VarChar, licencedUser ?? string.Empty),
                clOnnObj.GetSqlParam("@rLicencedLocation", SqlDbType.VarChar, licencedLocation ?? string.Empty),
                clOnnObj.GetSqlParam("@rLicensedEmployee", SqlDbType.VarChar, licencedEmployee ?? string.Empty),
                clOnnObj.GetSqlParam("@rLicensedUsername", SqlDbType.VarChar, licencedUsername ?? string.Empty),
                clOnnObj.GetSqlParam("@rIsLicencedUser", SqlDbType.Bit, isLicencedUser.ToString()),
                clOnnObj.GetSqlParam("@rIsLicencedLocation", SqlDbType.Bit, isLicencedLocation.ToString()),
                clOnnObj.GetSqlParam("@rIsLicensedEmployee", SqlDbType.Bit, isLicencedEmployee.ToString())));
        }

        /// <summary>
        /// 1 when changed, -201 when the existing password does not match (not checked on a reset).
        /// Both passwords come hashed.
        /// </summary>
        public async Task<long> ChangePassword(User user, bool isReset)
        {
            string sql = "if exists (select 1 from sSecurity.tUser where Id = @rUserId and (@rIsReset = 1 or LoginPassword = @rExistingPassword)) " +
                         "begin update sSecurity.tUser set LoginPassword = @rNewPassword where Id = @rUserId select 1 end " +
                         "else select -201";
            return Convert.ToInt64(await clOnnObj.ExecuteSQLScalarAsync(sql, CommandType.Text,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, user.Id.ToString()),
                clOnnObj.GetSqlParam("@rIsReset", SqlDbType.Bit, isReset.ToString()),
                clOnnObj.GetSqlParam("@rExistingPassword", SqlDbType.NVarChar, user.ExistingPassword ?? string.Empty),
                clOnnObj.GetSqlParam("@rNewPassword", SqlDbType.NVarChar, user.NewPassword)));
        }

        /// <summary>
        /// Gives the organisation's administrator the default permissions again; 1 when done.
        /// </summary>
        public Task<long> ResetPermission(int orgId)
        {
            return ResetPortalUserPermission(orgId, "Admin");
        }

        /// <summary>
        /// Gives the organisation's employees the default permissions again; 1 when done.
        /// </summary>
        public Task<long> ResetEmployeePermission(int orgId)
        {
            return ResetPortalUserPermission(orgId, "Employee");
        }

        private async Task<long> ResetPortalUserPermission(int orgId, string userType)
        {
            return Convert.ToInt64(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pResetPortalUserPermission]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rUserType", SqlDbType.VarChar, userType)));
        }
    }
}
