/*
 * Reads and writes verification-team records for incidents and fills the status and employee
 * drop-down lists, running all SQL through a clConn helper that is built fresh on each read of
 * clConnObj. Organisation, store location and user come from SecuritySession.UserProfile when a
 * profile exists and fall back to the caller's arguments otherwise, so the same methods serve
 * callers with and without a session. On error the lookups return null, the record query returns
 * an empty list and the save returns 0, each after logging the exception through Serilog.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class CorrectiveActionValidationDB
    {
        /// <summary>
        /// Stored procedure names: the list query calls the Get procedure, and the save calls the
        /// Add procedure and reads back a single scalar.
        /// </summary>
        private const string _GetCorrectiveActionValidation = "sSafety.pIncidentVerificationTeamGet";
        private const string _InsertOrUpdateCorrectiveActionValidation = "sSafety.pIncidentVerificationTeamAdd";
        /// <summary>
        /// Connection settings taken from options and passed unchanged to every clConn instance.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CorrectiveActionValidationDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Returns a new clConn on every read, so one method call that uses it for both the query
        /// and each parameter works with several separate instances, and none is kept between
        /// calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public async Task<List<SelectListItem>> LoadDropDownsStatus()
        {
            try
            {
                string dQuery = "select Id as Value,Title as Text from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";

                // Every argument is sent as a string with an explicit SQL type and size; the
                // status type id is the enum's integer value turned into text, and @rIsObsolete
                // bound to false keeps obsolete status rows out.
                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(dQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, Convert.ToInt32(StatusTypeEnum.Incident_Corrective_Action_Status).ToString())
              })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Callers get null rather than an empty list when the query fails, so they must
                // check before binding the list.
                return null;
            }
        }
        /// <summary>
        /// Lists employees linked to non-obsolete reviewer rows of one organisation, with the first
        /// and last name joined by a single space as the display text.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsEmployee(int? cOrgId)
        {
            try
            {
                // The session organisation wins when a profile exists, and cOrgId is used only
                // without one: no profile and cOrgId 12 binds 12. If both are null, ToString on
                // the empty int? yields an empty string.
                int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                // DISTINCT collapses an employee who appears in several reviewer rows into one
                // list entry.
                string dQuery = "Select DISTINCT EM.Id As Value, EM.FirstName + ' ' + EM.LastName AS Text " +
                    "from sHrm.tEmployeeMaster EM LEFT JOIN sSafety.tTeamFormationReviewer TFR ON TFR.EmployeeId = EM.Id " +
                    " WHERE TFR.OrgId = @rOrgId AND TFR.IsObsolete = @rIsObsolete";

                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(dQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, nOrgId.ToString())
              })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Filters verification records through the Get procedure, using the fields of the passed
        /// object as criteria, and maps each returned row to a CorrectiveActionValidation.
        /// </summary>
        public async Task<List<CorrectiveActionValidation>> GetCorrectiveActionValidationData(CorrectiveActionValidation Correctiveactionvalidation, int? cOrgId, int? cStoreLocationId)
        {
            // Session values override the arguments here too, and they are resolved before the try
            // block.
            int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
            int? nStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
            List<CorrectiveActionValidation> CorrectiveValidationList = new List<CorrectiveActionValidation>();

            try
            {
                string str_VerificationFromDate = "";
                // A null FromDate is sent as the fixed string 1900-01-01; a set date is formatted
                // as year-month-day, so any time of day is dropped.
                if (Correctiveactionvalidation.FromDate == null)
                {
                    str_VerificationFromDate = "1900-01-01";
                }
                else
                {
                    str_VerificationFromDate = Correctiveactionvalidation.FromDate == DateTime.MinValue ? "" : Correctiveactionvalidation.FromDate.Value.ToString("yyyy-MM-dd");
                }

                // ToDate follows the same rule as FromDate.
                string str_VerificationToDate = "";
                if (Correctiveactionvalidation.ToDate == null)
                {
                    str_VerificationToDate = "1900-01-01";
                }
                else
                {
                    str_VerificationToDate = Correctiveactionvalidation.ToDate == DateTime.MinValue ? "" : Correctiveactionvalidation.ToDate.Value.ToString("yyyy-MM-dd");
                }

                // A null Remarks is sent as an empty string, and EmployeeId is bound as
                // @rTeamEmployeeId with type BigInt.
                var output = await clConnObj.ExecuteSQLAsync<CorrectiveActionValidation>(_GetCorrectiveActionValidation,
                   CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int,Correctiveactionvalidation.Id.ToString()),
                       clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,nOrgId.ToString()),
                       clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int,Correctiveactionvalidation.IncidentId.ToString()),
                       clConnObj.GetSqlParam("@rTeamEmployeeId", SqlDbType.BigInt,Correctiveactionvalidation.EmployeeId.ToString()),
                       clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int,Correctiveactionvalidation.StatusId.ToString()),
                       clConnObj.GetSqlParam("@rRemarks", SqlDbType.NVarChar,Correctiveactionvalidation.Remarks??""),
                       clConnObj.GetSqlParam("@rVerificationFromDate", SqlDbType.DateTime,str_VerificationFromDate),
                       clConnObj.GetSqlParam("@rVerificationToDate", SqlDbType.DateTime,str_VerificationToDate),
                       clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,Correctiveactionvalidation.IsObsolete.ToString()),
                       clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,nStoreLocationId.ToString())
                       });
                // On any exception this assignment is skipped, and the empty list created above is
                // returned.
                CorrectiveValidationList = output.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return CorrectiveValidationList;
        }
        /// <summary>
        /// Saves one verification record by passing its Id together with its fields to the Add
        /// procedure, and returns that procedure's scalar result as an int.
        /// </summary>
        public async Task<int> InsertOrUpdateCorrectiveActionValidation(CorrectiveActionValidation correctiveActionValidation, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            int Result = 0;
            try
            {
                // Organisation, user and store location each come from the session profile if one
                // is present, else from the matching argument; nUserId is bound as
                // @rCreatedUserId.
                int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? nUserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                int? nStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                // VarifiedDate is sent as date-only text when set, otherwise null is passed to
                // GetSqlParam; a null Remarks becomes an empty string.
                var result = await clConnObj.ExecuteSQLScalarAsync(_InsertOrUpdateCorrectiveActionValidation, CommandType.StoredProcedure, new SqlParameter[] {
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, correctiveActionValidation.Id.ToString()),
                     clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, correctiveActionValidation.IncidentId.ToString()),
                     clConnObj.GetSqlParam("@rTeamEmployeeId", SqlDbType.BigInt, correctiveActionValidation.EmployeeId.ToString()),
                     correctiveActionValidation.VarifiedDate.HasValue ? clConnObj.GetSqlParam("@rVarifiedDate", SqlDbType.DateTime, correctiveActionValidation.VarifiedDate.Value.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rVarifiedDate", SqlDbType.DateTime, null),
                     clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, correctiveActionValidation.StatusId.ToString()),
                     clConnObj.GetSqlParam("@rRemarks", SqlDbType.NVarChar, correctiveActionValidation.Remarks ?? ""),
                     clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, correctiveActionValidation.OrderIndex.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nOrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, nStoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (correctiveActionValidation.IsObsolete).ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, nUserId.ToString())
                     });
                // Convert.ToInt32 turns a null scalar into 0, and a value that cannot convert
                // throws into the catch below, which also leaves 0.
                Result = Convert.ToInt32(result);
                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so 0 here marks a failed save.
            return Result;
        }
    }
}
