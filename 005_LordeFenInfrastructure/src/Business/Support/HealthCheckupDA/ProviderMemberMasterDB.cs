/*
 * Adds, updates, deletes and lists provider members through sSupport procedures, building a new
 * clConn for each call. Saving and updating share one private path. That path hashes a non-empty
 * password with Common.EncryptToHashString before sending it and turns the procedure's scalar into
 * a CommonDataOut status. The list, single-record and dropdown reads filter by the OrgId on the
 * passed model, while writes record the session user. Nothing in this file catches exceptions, so
 * database failures reach the caller.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.HealthCheckupDA
{
    /// <summary>
    /// Login users of providers. Passwords are stored as the one-way hash the sign-in compares with.
    /// </summary>
    public partial class ProviderMemberMasterDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Read only by the password hashing in AddOrUpdate.
        /// </summary>
        private readonly IConfiguration _Configuration;

        private clConn clConnObj => new clConn(strConnectionString);

        public ProviderMemberMasterDB(IOptions<ConnectionStrings> strConnectionString, IConfiguration configuration)
        {
            this.strConnectionString = strConnectionString;
            _Configuration = configuration;
        }

        /// <summary>
        /// Save and update run the same code and send the same parameters, Id included.
        /// </summary>
        public Task<CommonDataOut> SaveProviderMember(ProviderMemberMaster member) => AddOrUpdate(member);

        public Task<CommonDataOut> UpdateProviderMember(ProviderMemberMaster member) => AddOrUpdate(member);

        public async Task<int> DeleteProviderMemberMaster(int id)
        {
            string value = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pProviderMemberMasterDelete]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // The int id goes to a BigInt parameter, and a null or non-numeric scalar becomes 0.
            return int.TryParse(value, out int result) ? result : 0;
        }

        public async Task<List<ProviderMemberMaster>> GetProviderMemberMasterList(ProviderMemberMaster filter)
        {
            // Org and provider come from the filter, and LoginTitle is passed exactly as held.
            return (await clConnObj.ExecuteSQLAsync<ProviderMemberMaster>("[sSupport].[pProviderMemberMasterListGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, filter.OrgId.ToString()),
                clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, filter.ProviderId.ToString()),
                clConnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar, filter.LoginTitle))).ToList();
        }

        public async Task<ProviderMemberMaster> GetProviderMemberById(ProviderMemberMaster filter)
        {
            // Returns null when the procedure yields no row.
            return (await clConnObj.ExecuteSQLAsync<ProviderMemberMaster>("[sSupport].[pProviderMemberMasterGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, filter.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, filter.OrgId.ToString()))).FirstOrDefault();
        }

        public async Task<List<SelectListItem>> GetProviderDropdownList(ProviderMemberMaster filter)
        {
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>("[sSupport].[pProviderDropdownGet]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, filter.OrgId.ToString()))).ToList();
        }

        private async Task<CommonDataOut> AddOrUpdate(ProviderMemberMaster member)
        {
            string value = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pProviderMemberMasterAddUpdate]", CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, member.Id.ToString()),
                clConnObj.GetSqlParam("@rLoginTitle", SqlDbType.NVarChar, member.LoginTitle),
                clConnObj.GetSqlParam("@rPassword", SqlDbType.NVarChar, string.IsNullOrEmpty(member.Password) ? null : Common.EncryptToHashString(member.Password, _Configuration)),
                clConnObj.GetSqlParam("@rEmail", SqlDbType.NVarChar, member.Email),
                clConnObj.GetSqlParam("@rDisplayTitle", SqlDbType.NVarChar, member.DisplayTitle),
                clConnObj.GetSqlParam("@rMobileNo", SqlDbType.NVarChar, member.MobileNo),
                clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, member.ProviderId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, member.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, member.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            // For example, a scalar of "12" gives status 12 and Success. A scalar of "0", "-1",
            // null or non-numeric text gives the failure message.
            int status = int.TryParse(value, out int result) ? result : 0;
            return new CommonDataOut
            {
                StatusCode = status,
                StatusMessage = status > 0 ? "Success" : "Request failure, please contact to system administrator."
            };
        }
    }
}
