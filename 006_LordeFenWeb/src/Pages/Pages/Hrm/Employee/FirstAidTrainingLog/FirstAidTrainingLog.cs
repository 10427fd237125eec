/*
 * Data access for first-aid training logs, calling SQL Server stored procedures through clConn.
 * Organisation, location, store location and user ids come from SecuritySession.UserProfile rather
 * than from callers, so each query and insert is scoped to the signed-in user's session. The list
 * and lookup methods log exceptions and return null, while the create method reports failure
 * through its result dictionary. The nested FirstAidTrainingLog class is the row type for both the
 * employee picker on the Create page and the log listing on the Index page.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.FirstAidTrainingLog
{
    public class CommonFirstAidTrainingLog
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonFirstAidTrainingLog(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn, and below it a new EmployeeDetailsDB, is built on each access from the
        /// stored connection options.
        /// </summary>
        public clConn clConn
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private EmployeeDetailsDB EmployeeDetailsDBObject
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }
        /// <summary>
        /// Looks up one employee by code for the session's organisation and location; a null code
        /// or any exception gives null.
        /// </summary>
        public async Task<EmployeeDetails> GetEmployeeDetails(string EmpCode)
        {
            try
            {
                if (EmpCode != null)
                {
                    return await EmployeeDetailsDBObject.GetEmployeeDetails(SecuritySession.UserProfile.OrgId, 0, EmpCode, SecuritySession.UserProfile.LocationId);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Create binds IsChecked from its checkboxes to choose which EmployeeId values are saved.
        /// </summary>
        public class FirstAidTrainingLog
        {
            public int Id { get; set; }

            public long EmployeeId { get; set; }

            public string Code { get; set; }

            public string Name { get; set; }

            public DateTime FirstAidTrainingDate { get; set; }

            public string StoreLocationId { get; set; }

            public string FirstAidTrainingDateStr { get; set; }

            public DateTime CreatedDateTime { get; set; }

            public bool IsChecked { get; set; }

        }
        /// <summary>
        /// Employees offered for training, filtered by a single code and a multi-code string that
        /// are passed straight to the procedure; returns null, not an empty list, when the call
        /// throws.
        /// </summary>
        public async Task<List<FirstAidTrainingLog>> GetEmployeeList(string code, string multiCode)
        {
            try
            {
                return (await clConn.ExecuteSQLAsync<FirstAidTrainingLog>("[sHrm].[pFirstAidTrainingLogEmployeeGet]",
           System.Data.CommandType.StoredProcedure,
           clConn.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
           clConn.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
           clConn.GetSqlParam("@rMultiCode", SqlDbType.NVarChar, multiCode)
           )).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;

        }
        /// <summary>
        /// One procedure call inserts the date for every id in the comma-separated employeeIds, and
        /// its scalar result is read as an int.
        /// </summary>
        public async Task<IDictionary<string, string>?> CreateFirstAidTrainingLog(DateTime FirstAidTraining, string employeeIds)
        {
            int Result = 0;
            try
            {
                // The date is sent as a "yyyy-MM-dd HH:mm:ss" string, so the time of day is kept;
                // the created and updated user ids are both the current user.
                Result = Convert.ToInt32(await clConn.ExecuteSQLScalarAsync("[sHrm].[pFirstAidTrainingLogAdd]",
                CommandType.StoredProcedure,
                clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                clConn.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                clConn.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConn.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                clConn.GetSqlParam("@rFirstAidTrainingDate", SqlDbType.DateTime, FirstAidTraining.ToString("yyyy-MM-dd HH:mm:ss")),
                clConn.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, employeeIds)
                ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // A positive scalar counts as success and writes an audit entry for the Create action;
            // zero, a negative value or a caught exception (Result stays 0) returns the Id "2"
            // dictionary, so the caller never gets null from here.
            if (Result > 0)
            {
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.FirstAidTrainingLog, "Save",
                    0, "", (int)AuditFormType.Create, 2023);
                return new Dictionary<string, string>(){
                       {"Id", "1"}, {"Tempvalue", "Created SuccessFully"}
                   };
            }
            return new Dictionary<string, string>(){
                       {"Id", "2"},{"Tempvalue", "Error in Saving Data"}
                   };

        }

        public async Task<List<FirstAidTrainingLog>?> GetFirstAidTrainingLogData(DateTime? FromDate, DateTime? ToDate, string employeeIds)
        {
            try
            {
                return (
                    await clConn.ExecuteSQLAsync<FirstAidTrainingLog>("[sHrm].[pFirstAidTrainingLogGet]",
                        CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConn.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                        clConn.GetSqlParam("@rFromDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(FromDate)),
                        clConn.GetSqlParam("@rToDate", SqlDbType.DateTime, LordeFen.Core.Common.Common.ConvertDateToStringNull(ToDate)),
                        clConn.GetSqlParam("@rMultiCode", SqlDbType.NVarChar, employeeIds))
                    ).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return null;
        }
    }
}
