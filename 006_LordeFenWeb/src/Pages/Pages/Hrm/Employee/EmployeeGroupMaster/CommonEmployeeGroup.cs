/*
 * Wraps two stored procedures for the employee group master. One reads group rows filtered by id,
 * organisation, code and title. The other inserts or updates one row and returns a status code.
 * The page models in this folder build an instance whenever they need one: the read feeds the list
 * and edit screens, and the write serves both create and update. The write turns the status into a
 * two-entry dictionary whose "Id" is "1" for success or "2" for failure and whose "Tempvalue"
 * holds the message to show. On success it also writes an audit entry and clears an org-scoped
 * cached dropdown.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Xml.Linq;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeGroupMaster
{
    public class CommonEmployeeGroup
    {
        private const string _GetEmployeeGroupMasterData = "sHrm.pEmployeeGroupMasterGet";
        private const string _InsertUpdateEmployeeGroupMasterData = "sHrm.pEmployeeGroupMasterAdd";

        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Expression-bodied, so every reference builds a new clConn from the stored options; each
        /// call below, including the ones that only build parameters, gets its own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        public CommonEmployeeGroup(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }


        /// <summary>
        /// Returns the rows the read procedure yields for the given filters. If the query or the
        /// conversion throws, the error is logged and an empty list is returned, so callers cannot
        /// tell a failure from no matching rows.
        /// </summary>
        public async Task<List<EmployeeDetails>> GetEmployeeGroupMastersDetails(int Id, int OrgId,string Code, string Title)
        {
            List<EmployeeDetails> employeeDetailslist = new List<EmployeeDetails>();
            try
            {
                var result = await clConnObj.ExecuteSQLAsync<EmployeeDetails>(_GetEmployeeGroupMasterData, CommandType.StoredProcedure,
                    new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,Title)});

                employeeDetailslist = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return employeeDetailslist;
        }

        /// <summary>
        /// Saves one group row and maps the procedure's status to a message. Id, OrgId, Code,
        /// Title, IsObsolete and both user ids are sent.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePrintTemplate(EmployeeDetails employeeDetails)
        {
            IAppCache cache = new CachingService();
            // Stays 0 when employeeDetails is null or when the procedure call throws; the branches
            // below then pick a message from that 0.
            int Result = 0;
            try
            {
                if (employeeDetails != null)
                {
                    var result = await clConnObj.getDataSetAsync(_InsertUpdateEmployeeGroupMasterData, CommandType.StoredProcedure,
                        new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int,(int)employeeDetails.Id),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,employeeDetails.OrgId),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,employeeDetails.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeDetails.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,employeeDetails.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,(int)employeeDetails.CreatedUserId),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt,(int)employeeDetails.UpdatedUserId)});

                    // The status is the first column of the first row of the first table. An empty
                    // result throws here and is logged like any other failure, leaving Result at
                    // 0.
                    Result = Convert.ToInt32(result.Tables[0].Rows[0][0]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Updated is tested before the generic positive test, so it gets the update audit
            // entry with the record id and title, while every other positive status is treated as
            // a create.
            if (Result == Convert.ToInt32(TrasanctionResult.Updated))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeGroupMaster, AuditModeConstants.Update, employeeDetails.Id,
                    "Id- " + employeeDetails.Id.ToString() +", Title-" + employeeDetails.Title, (int)HrModuleId.HumanResourceManagement, (int)GeneralMasters.EmployeeGroupMasterCategory);
                // Drops the cached dropdown list for the current organisation so the next load
                // sees the change; for OrgId 5 the key is "5_LoadDropDownsEmployeeGroupMaster".
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeGroupMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            else if (Result > 0)
            {
                // Create audits pass 0 as the record id and describe the row by title only.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                    SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeGroupMaster, AuditModeConstants.Create, 0,
                "Title- " + employeeDetails.Title, (int)HrModuleId.HumanResourceManagement, (int)GeneralMasters.EmployeeGroupMasterCategory);
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeGroupMaster");
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Created SuccessFully" } };
            }
            else if (Result == Convert.ToInt32(TrasanctionResult.DuplicateCode))
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Code Already Exist" } };
            }
            else  if (Result == Convert.ToInt32(TrasanctionResult.DuplicateTitle))
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Name Already Exist" } };
            }
            else  if (employeeDetails.Id == 0)
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
            }
            else
            {
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updating Data" } };
            }
        }

    }
}
