/*
 * Data helper for the employee transfer-in screen. It loads the origin and destination location
 * dropdowns for the session's organisation and location, and it saves a record through a stored
 * procedure. It creates a new connection object on every property access, logs and swallows
 * exceptions, and returns an empty list when a read fails. The save method turns the procedure's
 * status number into a dictionary keyed by "Id" and "Tempvalue" for the calling page.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTransferIn
{
    public class CommonEmployeeTransferIn
    {
        /// <summary>
        /// Stored procedure that CreateOrUpdatePrintTemplate calls for both insert and update.
        /// </summary>
        const string _InsertUpdateEmployeeGroupMasterData = "sHrm.pEmployeeGroupMasterAdd";
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Builds a new clConn from the stored options on every access, including each GetSqlParam
        /// call.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }

        public CommonEmployeeTransferIn(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;

        }

        /// <summary>
        /// Both location lists send the same three parameters: IsObsolete 0 plus the session's
        /// OrgId and LocationId. Only the SQL text differs, so any difference between the two lists
        /// comes from the queries themselves.
        /// </summary>
        public async Task<List<SelectListItem>> GetFromLocationList()
        {
            // Returned unchanged when the query throws, so the page gets an empty dropdown instead
            // of null.
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();

            try
            {
                string Query = Sqls.Hrm.Employee.EmployeeTransferInSqlBE.FillFromLocation;
                IEnumerable<SelectListItem> selectLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    new SqlParameter[] {
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                           clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId)
                });


                employeeDetailslist = selectLists.ToList();

            }

            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return employeeDetailslist;
        }

        public async Task<List<SelectListItem>> GetToLocationList()
        {
            // Starts empty so that a failure leaves the destination dropdown empty rather than
            // null.
            List<SelectListItem> employeeDetailslist = new List<SelectListItem>();

            try
            {
                string Query = Sqls.Hrm.Employee.EmployeeTransferInSqlBE.FillToLocation;
                IEnumerable<SelectListItem> selectLists = await clConnObj.ExecuteSQLAsync<SelectListItem>(Query, CommandType.Text,
                    new SqlParameter[] {
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 0),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                           clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,SecuritySession.UserProfile.LocationId)
                });


                employeeDetailslist = selectLists.ToList();

            }

            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            return employeeDetailslist;
        }

        /// <summary>
        /// Uses the same status mapping as the sub-type save, except that no cache entry is
        /// cleared, no EmployeeTypeId is sent, and every failure reports "Error in Saving Data"
        /// whether or not the record had an Id.
        /// </summary>
        public async Task<Dictionary<string, string>> CreateOrUpdatePrintTemplate(EmployeeDetails employeeDetails)
        {

            // Left at 0 when the input is null or the call throws, and then compared like any
            // other status.
            int Result = 0;


            try
            {
                if (employeeDetails != null)
                {
                    DataSet ds = await clConnObj.getDataSetAsync(_InsertUpdateEmployeeGroupMasterData, CommandType.StoredProcedure,
                            new SqlParameter[] {
                           clConnObj.GetSqlParam("@rId", SqlDbType.Int,(int)employeeDetails.Id),
                           clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,employeeDetails.OrgId),
                           clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, employeeDetails.Code),
                           clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, employeeDetails.Title),
                           clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, employeeDetails.IsObsolete.ToString()),
                           clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,(int)employeeDetails.CreatedUserId),
                           clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, (int)employeeDetails.UpdatedUserId)
                            });

                    // Only the first cell of the first table is read as the status; an empty
                    // result throws and is caught below.
                    Result = Convert.ToInt32(ds.Tables[0].Rows[0][0]);

                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            string temp;
            // Update is checked before the general positive test. Only results that are neither
            // the Update value nor positive can reach the duplicate checks.
            if (Result == Convert.ToInt16(StatusEnum.Update))
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTransferIn, AuditAction.Update.ToString(), employeeDetails.Id, "Id- " + employeeDetails.Id + ", Title-" + employeeDetails.Title, (int)LordeFen.Core.EnumBE.ApplicationID.Hrm_App, (int)ModuleID.EmployeeManagement, false);

                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", "Updated SuccessFully" } };
            }
            else if (Result > 0)
            {
                // A create audit entry carries record id 0 and the title prefixed with "Title".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTransferIn, AuditAction.Create.ToString(), 0, "Title" + employeeDetails.Title, (int)LordeFen.Core.EnumBE.ApplicationID.Hrm_App, (int)ModuleID.EmployeeManagement, false);

                temp = "Created SuccessFully";
                return new Dictionary<string, string>() { { "Id", "1" }, { "Tempvalue", temp } };
            }
            else if (Result == Convert.ToInt16(StatusEnum.DuplicateCode))
            {
                temp = "Code Already Exist";
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", temp } };
            }
            else if (Result == Convert.ToInt16(StatusEnum.DuplicateName))
            {
                temp = "Name Already Exist";
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", temp } };
            }
            else
            {
                // Any other status, including 0 from a null input or a caught exception, is
                // reported as a save error.
                return new Dictionary<string, string>() { { "Id", "2" }, { "Tempvalue", "Error in Saving Data" } };
            }


        }
    }
}
