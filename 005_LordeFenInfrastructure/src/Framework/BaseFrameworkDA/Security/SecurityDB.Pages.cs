using System.Data;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// Roles, modules, task permissions, the organisation's licence settings and permission resets of the BaseFramework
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
        /// Both passwords come hashed. The change goes through [sSecurity].[pMobChangePassword] for the
        /// user's employee code and organisation, as ForgotPasswordService changes passwords; its Res is the answer.
        /// </summary>
        public async Task<long> ChangePassword(User user, bool isReset)
        {
            string sql = "if exists (select 1 from sSecurity.tUser where Id = @rUserId and (@rIsReset = 1 or LoginPassword = @rExistingPassword)) " +
                         "begin declare @rEmployeeCode nvarchar(100), @rOrgId int " +
                         "select @rEmployeeCode = e.Code, @rOrgId = u.OrgId from sSecurity.tUser u left join sHrm.tEmployeeMaster e on e.Id = u.SourceId where u.Id = @rUserId " +
                         "exec [sSecurity].[pMobChangePassword] @rEmployeeCode = @rEmployeeCode, @rUserPassword = @rNewPassword, @rOrgId = @rOrgId end " +
                         "else select -201 as Res";
            DataSet ds = await clOnnObj.getDataSetAsync(sql, CommandType.Text,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, user.Id.ToString()),
                clOnnObj.GetSqlParam("@rIsReset", SqlDbType.Bit, isReset.ToString()),
                clOnnObj.GetSqlParam("@rExistingPassword", SqlDbType.NVarChar, user.ExistingPassword ?? string.Empty),
                clOnnObj.GetSqlParam("@rNewPassword", SqlDbType.NVarChar, user.NewPassword));
            return Common.CheckDsIsNull(ds) ? Convert.ToInt64(ds.Tables[0].Rows[0]["Res"]) : 0;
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

        public async Task<List<SelectListItem>> GetModuleTypeDDL()
        {
            var items = await clOnnObj.ExecuteSQLAsync<SelectListItem>("[sSecurity].[pModulePermissionTypeGet]", CommandType.StoredProcedure);
            return items.ToList();
        }

        /// <summary>
        /// The modules of a module permission type (0: all), each with Selected set when the
        /// organisation has it.
        /// </summary>
        public async Task<List<User>> GetModulePermision(int orgId, int modulePermissionTypeId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pModulePermissionGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rModulePermissionTypeId", SqlDbType.Int, modulePermissionTypeId.ToString()));
            return items.ToList();
        }

        /// <summary>
        /// Saves the organisation's module permissions given as RoleDashlet rows of a Table XML; 1 when saved.
        /// </summary>
        public async Task<int> CreateModulePermission(int orgId, string permissionXml)
        {
            return Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pModulePermissionAdd]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rXml", SqlDbType.Xml, permissionXml)));
        }

        /// <summary>
        /// The organisation's modules (a module id of 0: all).
        /// </summary>
        public async Task<List<ModuleBase>> GetModules(int moduleId, int orgId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<ModuleBase>("[sSecurity].[pModuleGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
            return items.ToList();
        }

        public async Task<List<TaskPermissions>> GetOrganizationTaskDetails(int orgId, int moduleId, int resourceTypeId, int modulePermissionTypeId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<TaskPermissions>("[sSecurity].[pOrganizationTaskPermissionGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()),
                clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, resourceTypeId.ToString()),
                clOnnObj.GetSqlParam("@rModulePermissionTypeId", SqlDbType.Int, modulePermissionTypeId.ToString()));
            return items.ToList();
        }

        /// <summary>
        /// Saves the organisation's task permissions given as a Tasks XML (TaskID, Permission).
        /// </summary>
        public async Task<bool> ModifyOrganizationTaskPermissions(string taskXml, int orgId)
        {
            await clOnnObj.ExecuteNonQuerySQLAsync("[sSecurity].[pOrganizationTaskPermissionModify]",
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                clOnnObj.GetSqlParam("@rXml", SqlDbType.Xml, taskXml));
            return true;
        }

        /// <summary>
        /// -104 when the organisation has reached its licensed number of users.
        /// </summary>
        public async Task<int> CheckLicencedUserLimit(int orgId)
        {
            return Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pLicencedUserLimitCheck]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())));
        }

        public async Task<List<Role>> GetRolesOfUser(long userId, int orgId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<Role>("[sSecurity].[pUserRoleGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
            return items.ToList();
        }

        /// <summary>
        /// The favourite screens of a user (0: of every user).
        /// </summary>
        public async Task<List<User>> GetUserFavoraiteScreen(long userId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pUserFavoriteScreenGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));
            return items.ToList();
        }

        /// <summary>
        /// Adds each user's favourite screen, or removes it when IsDelete is set.
        /// </summary>
        public Task<long> UserFavoraiteScreenCreate(List<User> users)
        {
            var xml = new System.Text.StringBuilder("<Users>");
            foreach (var user in users)
            {
                xml.Append("<User UserId='" + user.UserId + "' ScreenId='" + user.FavoraiteScreenId + "' ScreenName='" + System.Security.SecurityElement.Escape(user.UserFavoraiteScreen ?? string.Empty) + "' IsDelete='" + (user.IsDelete ? 1 : 0) + "' />");
            }
            xml.Append("</Users>");
            return MultipleUserFavoraiteScreenCreate(xml.ToString(), 0);
        }

        /// <summary>
        /// Adds the favourite screens given as a Users XML (UserId, ScreenId); screenId names the
        /// screen given to every user (0: each row's own).
        /// </summary>
        public async Task<long> MultipleUserFavoraiteScreenCreate(string usersXml, int screenId)
        {
            return Convert.ToInt64(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserFavoriteScreenAdd]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rXml", SqlDbType.Xml, usersXml),
                clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, screenId.ToString())));
        }

        public async Task<DataSet> GetUserPreferenceHomeScreenGet(long userId, int orgId)
        {
            return await clOnnObj.getDataSetAsync("[sSecurity].[pUserPreferenceHomeScreenGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
        }

        /// <summary>
        /// The user's default location (the given one when none is set).
        /// </summary>
        public async Task<int> GetDefaultLocation(long userId, int locationId)
        {
            var value = await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserDefaultLocationGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));
            return string.IsNullOrEmpty(value) ? locationId : Convert.ToInt32(value);
        }

        /// <summary>
        /// Makes the location the user's default one and answers it.
        /// </summary>
        public async Task<int> UpdateDefaultLocation(long userId, int locationId)
        {
            return Convert.ToInt32(await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserDefaultLocationModify]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                clOnnObj.GetSqlParam("@rLocationId", SqlDbType.Int, locationId.ToString())));
        }

        /// <summary>
        /// The modules whose screens the user may mark as favourites (Id, DisplayTitle).
        /// </summary>
        public async Task<List<User>> UserPreferenceModuleGet(long userId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pUserPreferenceModuleGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));
            return items.ToList();
        }

        /// <summary>
        /// The screens of a module (of one resource type, 0: all) that the user may open.
        /// </summary>
        public async Task<List<User>> UserPreferenceModuleScreenGet(long userId, int moduleId, int resourceTypeId)
        {
            var items = await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pUserPreferenceModuleScreenGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                clOnnObj.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()),
                clOnnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, resourceTypeId.ToString()));
            return items.ToList();
        }
    }
}
