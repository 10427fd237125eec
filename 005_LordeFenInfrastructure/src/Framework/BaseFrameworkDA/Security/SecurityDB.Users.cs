/*
 * Reads, creates and modifies the organisation's users and replaces their role mappings, each
 * through one stored procedure. UserCreate and UserModify share the parameter list that UserParams
 * builds, and UserModify only adds the user's id to it. Both read the procedure's scalar answer as
 * a number, so any answer that does not parse comes back as 0. The role mapping save runs
 * synchronously and turns an exception into a logged false.
 */
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;

namespace LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security
{
    /// <summary>
    /// Users of the create-user screens: search, create, modify and their role mappings.
    /// </summary>
    public partial class SecurityDB
    {
        /// <summary>
        /// The organisation's users matching the filter's login title, display title, role, source, code and name.
        /// </summary>
        public async Task<List<User>> GetUserByLoginUserName(User filter, int locationId)
        {
            // Each null text in the filter is sent as empty text, while the role, source type and
            // the two flags go as their number or Boolean text. The procedure's rows come back as
            // a list in the order it gives them.
            return (await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pUserByLoginUserNameGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rDisplayTitle", SqlDbType.NVarChar, filter.DisplayTitle ?? ""),
                clOnnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar, filter.LoginTitle ?? ""),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, filter.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rRoleId", SqlDbType.Int, filter.RoleId.ToString()),
                clOnnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, filter.UserSourceTypeId.ToString()),
                clOnnObj.GetSqlParam("@rSourceCode", SqlDbType.NVarChar, filter.EmployeeCode ?? ""),
                clOnnObj.GetSqlParam("@rSourcename", SqlDbType.NVarChar, filter.EmployeeFullName ?? ""),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, filter.IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rIsMultiRole", SqlDbType.Bit, filter.IsMultiRole.ToString()),
                clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, locationId.ToString()))).ToList();
        }

        /// <summary>
        /// The users already holding the filter's login title or source (employee); empty when none.
        /// </summary>
        public async Task<List<User>> LoginUserNameGet(User filter, int locationId)
        {
            // A user counts as taken either by login title or by its source, given as source id,
            // source type and employee code together. The obsolete flag and location narrow the
            // check.
            return (await clOnnObj.ExecuteSQLAsync<User>("[sSecurity].[pLoginUserNameGet]", CommandType.StoredProcedure,
                clOnnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar, filter.LoginTitle ?? ""),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, filter.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, filter.UserSourceId.ToString()),
                clOnnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.Int, filter.UserSourceTypeId.ToString()),
                clOnnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, filter.EmployeeCode ?? ""),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, filter.IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, locationId.ToString()))).ToList();
        }

        /// <summary>
        /// The new user's id; 0 or less when not saved.
        /// </summary>
        public async Task<long> UserCreate(User user)
        {
            // The password sent is the user's NewPassword, with null sent as empty text. Nothing
            // is checked here before the call.
            string value = await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserAdd]", CommandType.StoredProcedure, UserParams(user));
            // A scalar of "57" gives 57. Null, empty or non-numeric text gives 0, which is why 0
            // or less means not saved.
            return long.TryParse(value, out long id) ? id : 0;
        }

        /// <summary>
        /// 1 when saved.
        /// </summary>
        public async Task<int> UserModify(User user)
        {
            // Append adds @rId after the eleven shared parameters, and ToArray turns the sequence
            // back into the array the call takes. The procedure therefore receives twelve
            // parameters, @rCreatedUserId among them.
            var parameters = UserParams(user).Append(clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, user.Id.ToString())).ToArray();
            string value = await clOnnObj.ExecuteSQLScalarAsync("[sSecurity].[pUserModify]", CommandType.StoredProcedure, parameters);
            // This is parsed like UserCreate's answer: "1" gives 1, and anything that is not an
            // integer gives 0.
            return int.TryParse(value, out int result) ? result : 0;
        }

        /// <summary>
        /// Replaces the user's roles with those of the XML; false when the save fails.
        /// </summary>
        public bool AddOrDeleteUserRoleMappings(long userId, string roleXml, long createdUserId)
        {
            // This method runs synchronously, unlike the other user methods here.
            try
            {
                // The role XML travels as NVarChar text, with null sent as empty text.
                clOnnObj.ExecuteDMLSQLQuery("[sSecurity].[pUserRoleMappingAddOrDelete]",
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                    clOnnObj.GetSqlParam("@rXmlDoc", SqlDbType.NVarChar, roleXml ?? ""),
                    clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, createdUserId.ToString()));
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the database, is logged with its message and
                // reaches the caller only as false.
                Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// A new array is built on every call, so UserModify can extend it without changing what
        /// UserCreate sends. Null texts become empty text, and numbers and flags are sent in their
        /// string form.
        /// </summary>
        private Microsoft.Data.SqlClient.SqlParameter[] UserParams(User user)
        {
            return new[]
            {
                clOnnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar, user.LoginTitle ?? ""),
                clOnnObj.GetSqlParam("@rDisplayTitle", SqlDbType.NVarChar, user.DisplayTitle ?? ""),
                clOnnObj.GetSqlParam("@rLoginPassword", SqlDbType.NVarChar, user.NewPassword ?? ""),
                clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, user.OrgId.ToString()),
                clOnnObj.GetSqlParam("@rUserSourceId", SqlDbType.BigInt, user.UserSourceId.ToString()),
                clOnnObj.GetSqlParam("@rUserSourceTypeId", SqlDbType.Int, user.UserSourceTypeId.ToString()),
                clOnnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, user.StoreLocationId.ToString()),
                clOnnObj.GetSqlParam("@rMobileNo", SqlDbType.NVarChar, user.MobileNo ?? ""),
                clOnnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, user.Email ?? ""),
                clOnnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, user.IsObsolete.ToString()),
                clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, user.CreatedUserId.ToString())
            };
        }
    }
}
