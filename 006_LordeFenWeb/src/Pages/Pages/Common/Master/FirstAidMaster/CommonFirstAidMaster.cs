/*
 * Backs the first-aid master pages with data access tied to the signed-in user's session:
 * department lookups, listing and fetching records, saving, deleting and employee lookup. Every
 * query takes its organization from SessionHelper.SecuritySession rather than from the caller, and
 * where they are used, the location and user ids come from there too. Each public async method
 * catches and logs its own exceptions and returns null, 0 or a failure message instead of
 * throwing, so pages see failures as empty values. Saving goes through
 * CreateAndUpdateFirstAidDetails, which picks insert or update by Id, writes an audit entry on
 * success and turns the database result code into a status dictionary via GetResultMessage.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Common.Master.FirstAidMaster;

using FirstAidMaster = LordeFen.Core.Application.MasterBE.FirstAidMaster;

public class CommonFirstAidMaster
{
    /// <summary>
    /// Connection settings handed to every data helper this class creates.
    /// </summary>
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public CommonFirstAidMaster(IOptions<ConnectionStrings> _strConnectionString)
    {
        this.strConnectionString = _strConnectionString;
    }
    /// <summary>
    /// Builds a new FirstAidMasterDB on each access, so no helper state carries over between calls;
    /// clConn below works the same way.
    /// </summary>
    public FirstAidMasterDB FirstAidMasterDB
    {
        get
        {
            FirstAidMasterDB _FirstAidMasterDB = new FirstAidMasterDB(strConnectionString);
            return _FirstAidMasterDB;
        }
    }

    public clConn clConn
    {
        get
        {
            clConn _clConn = new clConn(strConnectionString);
            return _clConn;
        }
    }

    /// <summary>
    /// Returns the session organization's departments as dropdown items, passing false for the
    /// obsolete flag. On any exception it logs and returns null, so callers get a null list rather
    /// than an empty one.
    /// </summary>
    public async Task<List<SelectListItem>> GetDepartmentList()
    {
        try
        {
            string storedProcedureName = AppResources.ORGMST_Sp_DepartmentListGet;

            List<SelectListItem> DepartmentList = (await clConn.ExecuteSQLAsync<SelectListItem>(storedProcedureName, CommandType.Text,
            clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
            clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()))).ToList();
            return DepartmentList;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return null;
    }
    /// <summary>
    /// Lists records matching the filter's other fields. The caller's OrgId and LocationId are
    /// overwritten with the session's organization and store location before the query runs.
    /// Returns null if the query throws.
    /// </summary>
    public async Task<List<FirstAidMaster>> GetFirstAidMasterList(FirstAidMaster firstAidMaster)
    {
        try
        {
            firstAidMaster.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            firstAidMaster.LocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            List<FirstAidMaster> firstAidMasterList = await FirstAidMasterDB.GetFirstAidMasterList(firstAidMaster, true);
            return firstAidMasterList;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Fetches one record by id by reusing the list query with empty Code and Title and taking the
    /// first row. No match gives null, as does an exception.
    /// </summary>
    public async Task<FirstAidMaster> GetFirstAidMasterDetails(int id)
    {
        try
        {
            FirstAidMaster firstAidMaster = new FirstAidMaster
            {
                Id = id,
                OrgId = SessionHelper.SecuritySession.UserProfile.OrgId,
                LocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId,
                Code = "",
                Title = ""
            };
            List<FirstAidMaster> _FirstAidMasterList = await FirstAidMasterDB.GetFirstAidMasterList(firstAidMaster, true);
            return _FirstAidMasterList.FirstOrDefault();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Saves a record and reports the outcome as a dictionary whose "Id" is "1" for success or "2"
    /// for failure and whose "TempData" holds the message. Only the fields the pages post are
    /// copied. Org, store location and both user ids come from the session, and a null Code or
    /// Title becomes an empty string.
    /// </summary>
    public async Task<Dictionary<string, string>> CreateAndUpdateFirstAidDetails(FirstAidMaster firstAidMaster)
    {
        // Stays 0 if the database call throws, which GetResultMessage reports as "Save Failed".
        var result = 0;
        try
        {
            FirstAidMaster _firstAidMaster = new FirstAidMaster
            {
                Id = firstAidMaster.Id,
                OrgId = SessionHelper.SecuritySession.UserProfile.OrgId,
                StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId,
                Code = firstAidMaster.Code != null ? firstAidMaster.Code : "",
                Title = firstAidMaster.Title != null ? firstAidMaster.Title : "",
                OrganizationDepartmentId = firstAidMaster.OrganizationDepartmentId,
                IsObsolete = firstAidMaster.IsObsolete,
                CreatedBy = SessionHelper.SecuritySession.UserProfile.UserId,
                UpdatedBy = SessionHelper.SecuritySession.UserProfile.UserId,
                CustodianEmployeeId = firstAidMaster.CustodianEmployeeId

            };
            // Id 0 means a new record, so insert; any other Id updates that row.
            if (_firstAidMaster.Id == 0)
            {
                result = await FirstAidMasterDB.CreateFirstAidMaster(_firstAidMaster);
            }
            else
            {
                result = await FirstAidMasterDB.UpdateFirstAidMaster(_firstAidMaster);
            }
            // Only a positive result is audited; the activity text is "Save" for inserts and
            // "Update" for edits.
            if (result > 0)
            {
                string strActivityDescription = "Save";
                if (_firstAidMaster.Id != 0)
                {
                    strActivityDescription = "Update";
                }
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.FirstAidMaster, strActivityDescription, 0, "", (int)CommonModuleId.Masters, (int)CommonFunctionalityId.Masters);
            }
        }
        catch (Exception ex) { Log.Error(ex, ex.Message); };
        // Uses the caller's Id to tell create from update. If the audit call throws after a
        // positive result, result is still positive and a success message is returned.
        return GetResultMessage(firstAidMaster.Id, result);
    }
    /// <summary>
    /// Maps the database result code to a status. -102 gives "Code Already Exists", and -103 and
    /// -100 give "Name Already Exists". Any other value at or below 0 gives "Save Failed". A
    /// positive value gives "Updated Successfully" when id is non-zero, otherwise "Created
    /// Successfully". For example, resultNumber 7 with id 0 yields Id "1" and "Created
    /// Successfully".
    /// </summary>
    private static Dictionary<string, string> GetResultMessage(long id, int resultNumber)
    {
        if (resultNumber == -102)
            return new Dictionary<string, string>
            {
                ["Id"] = "2",
                ["TempData"] = "Code Already Exists"
            };
        else if (resultNumber == -103)
            return new Dictionary<string, string>
            {
                ["Id"] = "2",
                ["TempData"] = "Name Already Exists"
            };
        else if (resultNumber == -100)
            return new Dictionary<string, string>
            {
                ["Id"] = "2",
                ["TempData"] = "Name Already Exists"
            };
        else if (resultNumber <= 0)
            return new Dictionary<string, string>
            {
                ["Id"] = "2",
                ["TempData"] = "Save Failed"
            };
        else if (id != 0)
            return new Dictionary<string, string>
            {
                ["Id"] = "1",
                ["TempData"] = "Updated Successfully"
            };
        else
            return new Dictionary<string, string>
            {
                ["Id"] = "1",
                ["TempData"] = "Created Successfully"
            };
    }

    /// <summary>
    /// Looks up an employee by code through the employee search procedure, leaving the name, mobile
    /// and birth-date criteria blank and the id and type filters at 0. Returns the first match, or
    /// null when none matches or the call throws.
    /// </summary>
    public async Task<Employee> GetEmployeeCodeAndName(string code, bool IsDeptationChecked)
    {
        try
        {
            // When the flag is set the location filter is 0; otherwise the session user's
            // LocationId is sent as @rEmployeeLocationId.
            var rDepartmentId = IsDeptationChecked ? 0 : SessionHelper.SecuritySession.UserProfile.LocationId;

            var employee = (await clConn.ExecuteSQLAsync<Employee>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure,
                                clConn.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, code),
                                clConn.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty),
                                clConn.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty),
                                clConn.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty),
                                clConn.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty),
                                clConn.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty),
                                clConn.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, rDepartmentId.ToString()),
                                clConn.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0"),
                                clConn.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0"),
                                clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                                clConn.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                                clConn.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0"))).FirstOrDefault();
            return employee;
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Removes a row from sCommon.tFirstAidMaster through the shared record-removal procedure and
    /// returns its scalar as an int. The Update page treats 1 as deleted, 0 as failure and -101 as
    /// a record still referenced. A thrown exception leaves the result at 0.
    /// </summary>
    public async Task<int> DeleteFirstAidMaster(long id)
    {
        var ReturnCode = 0;
        try
        {
            var result = ((await clConn.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure, clConn.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                                                              clConn.GetSqlParam("@rTableName", SqlDbType.NVarChar, @"sCommon.tFirstAidMaster"),
                                                              clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()))));
            // Convert.ToInt32 turns a null scalar into 0.
            ReturnCode = Convert.ToInt32(result);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return ReturnCode;
    }

    /// <summary>
    /// Shape of one employee search row, returned to the page's script as JSON.
    /// </summary>
    public class Employee
    {
        public long EmployeeId { get; set; }
        public string? EmployeeName { get; set; }
    }
}
