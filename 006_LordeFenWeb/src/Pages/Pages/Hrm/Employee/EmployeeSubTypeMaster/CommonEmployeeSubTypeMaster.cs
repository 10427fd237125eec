/*
 * Data access for the employee sub-type master screen. Each public method builds a fresh
 * connection helper from the stored connection options and runs either a stored procedure or an
 * SQL text taken from the shared query class. It then maps the rows into EmployeeDetails or
 * SelectListItem lists. The read methods log and swallow any exception and hand back whatever list
 * they already hold. The save method turns the procedure's single status number into a two-entry
 * dictionary that page models read by its "Id" and "Tempvalue" keys, and on success it writes an
 * audit entry and drops the organisation's cached dropdown data.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSubTypeMaster
{
    public class CommonEmployeeSubTypeMaster
    {
        /// <summary>
        /// Stored procedure that returns the sub-type rows matching the six filters passed by
        /// GetAvailableEmployeeDetail.
        /// </summary>
        const string _GetEmployeeSubTypeMasterData = "sHrm.pEmployeeSubTypeMasterGet";
        /// <summary>
        /// One stored procedure serves both insert and update, and the first cell of its result is
        /// read as the status code.
        /// </summary>
        const string _InsertUpdateEmployeeSubTypeMasterData = "sHrm.pEmployeeSubTypeMasterAdd";
        private readonly IOptions<ConnectionStrings> strConnectionString;
    
        /// <summary>
        /// The getter runs on every access, so the execute call and each GetSqlParam call inside
        /// one method each get their own new clConn built from the same options.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }
        /// <summary>
        /// Shared by the two dropdown loaders: each overwrites it on success, and on failure
        /// returns it unchanged. For a fresh instance that is an empty list; on a reused instance
        /// it is the list from the last successful call.
        /// </summary>
        private List<SelectListItem> Result = new List<SelectListItem>();
        public CommonEmployeeSubTypeMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
           
        }

        /// <summary>
        /// Sends all six filters to the read procedure, turning the integers into their text form.
        /// How zero or empty filters narrow the rows is up to the procedure, since no filtering
        /// happens here.
        /// </summary>
        public async Task<List<EmployeeDetails>> GetAvailableEmployeeDetail(int Id, int OrgId, string Code, string Title, int EmployeeTypeGroupId, int EmployeeTypeId)
        {
            // Starts empty, so a failed query gives the caller an empty list rather than null.
            List<EmployeeDetails> employeesubtypelist = new List<EmployeeDetails>();

            try
            {
               IEnumerable<EmployeeDetails> selectLists = await clConnObj.ExecuteSQLAsync<EmployeeDetails>(_GetEmployeeSubTypeMasterData, CommandType.StoredProcedure,
                       new SqlParameter[] {
                           clConnObj.GetSqlParam("@rId", SqlDbType.Int, Id.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                           clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code),
                           clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title),
                           clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, EmployeeTypeGroupId.ToString()),
                           clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, EmployeeTypeId.ToString())
               });


                employeesubtypelist = selectLists.ToList();

            }

            catch (Exception Ex)
            {
                // Failures are only logged, so a caller sees the same empty list for an error as
                // for filters that matched nothing.
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return employeesubtypelist;
        }

        /// <summary>
        /// Saves one sub-type and maps the status code to a result dictionary: Id "1" means saved,
        /// Id "2" means rejected or failed, and Tempvalue carries the message shown to the user.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePrintTemplate(EmployeeDetails employeeDetails)
        {
            IAppCache cache = new CachingService();
            // Stays 0 when the input is null or the database call throws, and that 0 then goes
            // through the same status comparisons below.
            int result = 0;
            try
            {
                if (employeeDetails != null)
                {
                    // The same procedure handles create and update, and the Id sent decides which;
                    // the create page in this folder never sets Id.
                    DataSet ds = await clConnObj.getDataSetAsync(_InsertUpdateEmployeeSubTypeMasterData, CommandType.StoredProcedure,
                            new SqlParameter[] {
                           clConnObj.GetSqlParam("@rId", SqlDbType.Int,(int)employeeDetails.Id),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,employeeDetails.OrgId),
                           clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int,employeeDetails.EmployeeTypeId),
                           clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeDetails.Code),
                           clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeDetails.Title),
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeDetails.IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,(int)employeeDetails.CreatedUserId),
                           clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)employeeDetails.UpdatedUserId)
                            });

                    // Reads only the first column of the first row of the first table and ignores
                    // anything else. A result with no tables or no rows throws here, and the catch
                    // below leaves the status at 0.
                    result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            string temp;
            // Update is tested before the general positive check, so its value wins even if it is
            // positive. The duplicate branches are reached only for results that are neither the
            // Update value nor above zero.
            if (result == Convert.ToInt16(StatusEnum.Update))
            {
                // The audit entry records the updated record's Id and title against the sub-type
                // screen, with the org, user and session taken from the current session.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeSubTypeMaster, AuditAction.Update.ToString(), employeeDetails.Id, "Id- " + employeeDetails.Id + ", Title- " + employeeDetails.Title, (int)LordeFen.Core.EnumBE.ApplicationID.Hrm_App, (int)ModuleID.EmployeeManagement, false);
                // Removes this organisation's cached sub-type dropdowns so the next load reads the
                // changed data; for OrgId 7 the key is "7_LoadDropDownsEmployeeSubTypeMaster".
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeSubTypeMaster");

                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Updated Successfully" } };
            }
            else if (result > 0)
            {
                // Any positive result other than the Update value counts as a create. The audit
                // entry uses 0 as its record id and logs only the title.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeSubTypeMaster, AuditAction.Create.ToString(), 0, "Title- " + employeeDetails.Title, (int)LordeFen.Core.EnumBE.ApplicationID.Hrm_App, (int)ModuleID.EmployeeManagement, false);
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + "LoadDropDownsEmployeeSubTypeMaster");

                temp = "Created Successfully";
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", temp } };
            }
            else if (result == Convert.ToInt16(StatusEnum.DuplicateCode))
            {
                temp = "Code Already Exist";
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", temp } };
            }
            else if (result == Convert.ToInt16(StatusEnum.DuplicateName))
            {
                temp = "Name Already Exist";
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", temp } };
            }
            else
            {

                // Any other status, including the 0 left by a failed call, picks its message from
                // the record Id: 0 gives the saving message and any other Id gives the updating
                // message.
                if (employeeDetails.Id == 0)
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
                else
                    return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Updating Data" } };
            }
           

        }

        /// <summary>
        /// Loads the type-group dropdown for the session's organisation, asking only for rows that
        /// are not obsolete.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeSubTyprGroupMaster()
        {

            try
            {
                string Query = Sqls.Hrm.Employee.EmployeeSubTypeMasterSqlBE.FillEmployeeTypeGroup;

                // The bool is sent as its text form "False" for the Bit parameter.
                bool IsObsolete = false;
                IEnumerable<SelectListItem> selectLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text, 
                       new SqlParameter[] { 
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                });


                Result = selectLists.ToList();

                return Result;

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);

                return Result;

            }
        }

        /// <summary>
        /// Loads the types under the given group Id for the session's organisation. The create page
        /// calls it with 0 on GET and with the chosen group from its JSON handler.
        /// </summary>
        public async Task<List<SelectListItem>> LoadEmployeeSubgroupId(int Id)
        {

            try
            {

                bool IsObsolete = false;
                string Query = Sqls.Hrm.Employee.EmployeeSubTypeMasterSqlBE.FillEmployeeSubTypeGroup;
                IEnumerable<SelectListItem> selectLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                       new SqlParameter[] { 
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, Id),

                });

                
                Result = selectLists.ToList();
                  return Result;

               

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
                return Result;

            }
        }
    }
}
