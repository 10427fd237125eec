/*
 * Loads corrective-action status choices, looks up one employee by code, and filters and saves
 * incident corrective actions, each call going to SQL Server through a clConn helper created on
 * every read of clConnObj. Organisation, store location and user are taken from
 * SecuritySession.UserProfile when it is set and from the method arguments otherwise. The employee
 * lookup delegates to EmployeeSearchDB with the same connection options and wraps its first match
 * in a JsonResult. Failures are logged with Serilog and turned into null, an empty-string
 * JsonResult, an empty list or 0, depending on the method.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class IncidentCorrectiveActionDB
    {
        /// <summary>
        /// Procedure names for the filtered read and for the save.
        /// </summary>
        private const string _GetIncidentCorrectiveAction = "sSafety.pIncidentCorrectiveActionGet";
        private const string _InsertOrUpdateIncidentCorrectiveAction = "sSafety.pIncidentCorrectiveActionAdd";

        private readonly IOptions<ConnectionStrings> strConnectionString;

        public IncidentCorrectiveActionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Built anew on each access, so no connection helper outlives a single use.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Same status lookup as on the verification side, but here the organisation falls back to
        /// cOrgId when no session profile exists.
        /// </summary>
        public async Task<List<SelectListItem>> LoadDropDownsStatus(int? cOrgId)
        {
            try
            {
                // With no profile and a null cOrgId, ToString yields an empty string for @rOrgId.
                int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                string dQuery = "select Id as Value,Title as Text from sCommon.tStatusMaster where IsObsolete = @rIsObsolete and StatusTypeId = @rStatusTypeId";

                return (await clConnObj.ExecuteSQLAsync<SelectListItem>(dQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, 1, false.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, nOrgId.ToString()),
                  clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, 4, Convert.ToInt32(StatusTypeEnum.Incident_Corrective_Action_Status).ToString())
              })).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Null, not an empty list, signals a failed lookup.
                return null;
            }
        }

        /// <summary>
        /// Finds an employee by code within one organisation and location and returns the first
        /// match as JSON.
        /// </summary>
        public async Task<JsonResult> GetEmployeeDetails(string employeeCode, int OrgId, int LocationId)
        {
            try
            {
                EmployeeSearch employeeSearch = new EmployeeSearch();
                // Uses this class's connection options, so the search runs against the same
                // database.
                EmployeeSearchDB employeeSearchDB = new EmployeeSearchDB(strConnectionString);

                employeeSearch.EmployeeCode = employeeCode;
                employeeSearch.OrgId = OrgId;
                employeeSearch.EmployeeLocationId = LocationId;

                // FirstOrDefault yields null when nothing matches, so the JSON body is null rather
                // than an error.
                return new JsonResult((await employeeSearchDB.GetEmployeeDetails(employeeSearch)).FirstOrDefault());
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // An empty-string JSON body separates a lookup that threw from a lookup that found
                // no match.
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Filters corrective actions through the Get procedure, taking the criteria from the
        /// passed object.
        /// </summary>
        public async Task<List<IncidentCorrectiveAction>> GetIncidentCorrectiveActionData(IncidentCorrectiveAction incidentCorrective, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            List<IncidentCorrectiveAction> IncidentActionList = new List<IncidentCorrectiveAction>();

            try
            {
                int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                // The session store location overrides cStoreLocationId; the value is held as
                // long? and bound as an Int parameter.
                long? nStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;

                string str_TargetFromDate = "";
                // Null dates become 1900-01-01, and set dates keep only the date part as
                // year-month-day; ToDate below repeats the rule.
                if (incidentCorrective.FromDate == null)
                {
                    str_TargetFromDate = "1900-01-01";
                }
                else
                {
                    str_TargetFromDate = incidentCorrective.FromDate == DateTime.MinValue ? "" : incidentCorrective.FromDate.Value.ToString("yyyy-MM-dd");
                }

                string str_TargetToDate = "";
                if (incidentCorrective.ToDate == null)
                {
                    str_TargetToDate = "1900-01-01";
                }
                else
                {
                    str_TargetToDate = incidentCorrective.ToDate == DateTime.MinValue ? "" : incidentCorrective.ToDate.Value.ToString("yyyy-MM-dd");
                }

                // The text criteria CorrectionAction and EmployeeName are sent as empty strings
                // when null, and StatusId is bound under @rResultStatusId.
                var output = await clConnObj.ExecuteSQLAsync<IncidentCorrectiveAction>( _GetIncidentCorrectiveAction,
                    CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.Int,incidentCorrective.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,nOrgId.ToString()),
                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int,incidentCorrective.IncidentId.ToString()),
                        clConnObj.GetSqlParam("@rCorrectionAction", SqlDbType.NVarChar,incidentCorrective.CorrectionAction??""),
                        clConnObj.GetSqlParam("@rResponsibleEmployeeId", SqlDbType.BigInt,incidentCorrective.EmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.NVarChar,incidentCorrective.EmployeeName??""),
                        clConnObj.GetSqlParam("@rTargetFromDate", SqlDbType.DateTime, str_TargetFromDate),
                        clConnObj.GetSqlParam("@rTargetToDate", SqlDbType.DateTime,str_TargetToDate),
                        clConnObj.GetSqlParam("@rResultStatusId", SqlDbType.Int,incidentCorrective.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,incidentCorrective.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,nStoreLocationId.ToString())
                       });
                IncidentActionList = output.ToList();
            }
            catch (Exception ex)
            {
                // Errors are logged and the empty list from the start is returned, so callers
                // cannot tell a failure from a search with no matches.
                Log.Error(ex, ex.Message);
            }
            return IncidentActionList;
        }
        /// <summary>
        /// Saves one corrective action by passing its Id with its fields to the Add procedure, and
        /// returns the procedure's scalar as an int.
        /// </summary>
        public async Task<int> InsertOrUpdateIncidentCorrectiveAction(IncidentCorrectiveAction incidentCorrective, int? cOrgId, int? cStoreLocationId, long? cUserId)
        {
            int Result = 0;
            try
            {
                int? nOrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                // Each value comes from the session profile first and from the arguments
                // otherwise; nUserId becomes @rCreatedUserId.
                long? nUserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                long? nStoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;
                // TargetDate goes as date-only text when set, otherwise null is handed to
                // GetSqlParam; unlike the read, the save sends no EmployeeName.
                var result = await clConnObj.ExecuteSQLScalarAsync(_InsertOrUpdateIncidentCorrectiveAction, CommandType.StoredProcedure, new SqlParameter[] {

                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, incidentCorrective.Id.ToString()),
                     clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, incidentCorrective.IncidentId.ToString()),
                     clConnObj.GetSqlParam("@rCorrectionAction", SqlDbType.NVarChar, incidentCorrective.CorrectionAction.ToString()),
                     clConnObj.GetSqlParam("@rResponsibleEmployeeId", SqlDbType.BigInt, incidentCorrective.EmployeeId.ToString()),
                     incidentCorrective.TargetDate.HasValue ? clConnObj.GetSqlParam("@rTargetDate", SqlDbType.DateTime, incidentCorrective.TargetDate.Value.ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rTargetDate", SqlDbType.DateTime, null),
                     clConnObj.GetSqlParam("@rResultStatusId", SqlDbType.Int, incidentCorrective.StatusId.ToString()),
                     clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, incidentCorrective.OrderIndex.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, nOrgId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, nStoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, (incidentCorrective.IsObsolete).ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, nUserId.ToString())
                     });
                // A null scalar converts to 0, and a value that cannot convert throws, so the
                // catch keeps Result at 0.
                Result = Convert.ToInt32(result);
                return Result;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so it returns 0.
            return Result;
        }
    }
}
