/*
 * Shared helpers for the company master pages: one method loads the company group choices for a
 * dropdown and the other saves a company record, choosing insert or update from the record's Id.
 * Both read the org, user and session from SecuritySession, and each property read builds a fresh
 * clConn or CompanyMasterDB from the stored connection options. InsertOrUpdate turns the numeric
 * database result into a two-entry dictionary whose "Id" is "1" for success or "2" for failure and
 * whose "TempData" holds the message the pages show. After a success it writes an audit entry and
 * drops the cached company dropdown.
 */
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.Security.Authentication;
using Microsoft.AspNetCore.Mvc.Rendering;
using LazyCache;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompanyMaster
{
    using CompanyMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CompanyMaster;

    public partial class CommonCompanyMaster
    {
        /// <summary>
        /// Connection options handed in by the pages; every helper object below is built from them.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public CommonCompanyMaster(IOptions<LordeFen.Core.ConnectionStrings>? _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is built on every read, so no connection helper is shared between calls.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private CompanyMasterDB companyMasterDB
        {
            get
            {
                return new CompanyMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Runs the DropDownCompanyGroup query as plain text with IsObsolete false and the session
        /// org. Any exception is logged and an empty list is returned, so the dropdown renders with
        /// no entries instead of failing the page.
        /// </summary>
        public async Task<List<SelectListItem>> DropDownComapnyGroup()
        {
            List<SelectListItem> Result = new List<SelectListItem>();
            try
            {
                var sql = DropDownCompanyGroup;
                var IsObsolete = false;
                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, System.Data.CommandType.Text,
                           clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                           clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, 1)
                       )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// The Id decides the path: 0 inserts under the session org, and any other value updates.
        /// If the database call throws, Result stays 0 and the method falls through to an error
        /// message.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdate(int OrgId, CompanyMaster companyMasterBE)
        {
            IAppCache cache = new CachingService();
            int Result = 0;
            try
            {
                if (companyMasterBE.Id == 0)
                {
                    Result = await companyMasterDB.InsertCompanyMaster(SecuritySession.UserProfile.OrgId, companyMasterBE);
                }
                else
                {
                    Result = await companyMasterDB.UpdateCompanyMaster(companyMasterBE);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            // Success rules differ by path: an update counts only when the result is exactly 1,
            // and an insert only when it is above 1. For example, Id 12 with result 1 gives
            // "Updated Successfully", Id 0 with result 57 gives "Created Successfully", and Id 0
            // with result 1 ends at "Error in Creating Data".
            if (Result == 1 && companyMasterBE.Id > 0)
            {
                // The audit entry is written only when the session has a SessionId.
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.CompanyMaster, "Update", companyMasterBE.Id, "Id-" + companyMasterBE.Id + " Code-" + companyMasterBE.Code + " Title-" + companyMasterBE.Title, 3, 2023);
                }
                // Removes the entry keyed by org and location, so the changed company is not
                // served from the cached dropdown. For example, org 4 and location 2 give
                // "4_2_LoadDropDownsEmployeeCompanyMaster".
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsEmployeeCompanyMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Updated Successfully" } };
            }
            else if (Result > 1 && companyMasterBE.Id == 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.CompanyMaster, "Create", companyMasterBE.Id, " Code-" + companyMasterBE.Code + " Title-" + companyMasterBE.Title, 3, 2023);
                }
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.LocationId.ToString() + "_LoadDropDownsEmployeeCompanyMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "TempData", "Created Successfully" } };
            }
            else
            if (Result == -102)
            {
                // A result of -102 reports a code clash and -103 below a name clash. Both are
                // checked before the generic errors, so the page can say which field is taken.
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Code Already Exists" } };
            }
            else
            if (Result == -103)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Name Already Exists" } };
            }
            else
            if (companyMasterBE.Id == 0)
            {
                // Any other failure is reported by path: Id 0 as a creation error, otherwise as an
                // update error.
                return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Creating Data" } };
            }
            return new Dictionary<string, string>() { { "Id", "2" }, { "TempData", "Error in Updating Data" } };
        }
    }
}
