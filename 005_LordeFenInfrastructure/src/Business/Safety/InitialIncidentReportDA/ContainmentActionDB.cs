/*
 * Reads and writes the containment actions recorded against an incident, and their per-location
 * detail rows, through stored procedures in the sSafety schema. It also loads two lookups: status
 * options for a dropdown, and an employee's details. Every access to clConnObj builds a fresh
 * clConn from the injected connection strings, so no connection object is shared between calls.
 * Org, user and store-location values come from SecuritySession.UserProfile when a profile exists;
 * otherwise the caller's c-prefixed arguments are used, which lets the methods run without a
 * session. Saving is two-stage: ContainmentActionAdd saves the header row first, then passes the
 * resulting id to the private ContainmentActionDetailAdd.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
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
namespace LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA
{
    public class ContainmentActionDB
    {
        #region [Properties]
        /// <summary>
        /// Connection-string options, held only so that each clConn can be built from them and so
        /// that GetEmployeeDetails can hand them to EmployeeSearchDB.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }
        #endregion

        #region [Constructor]
        public ContainmentActionDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region [DB Connection]
        /// <summary>
        /// Expression-bodied property, so every read returns a new clConn. The customMapper call
        /// and the ExecuteSQLAsync call below each get their own instance.
        /// </summary>
        public clConn clConnObj => new clConn(strConnectionString);
        #endregion

        #region [ContainmentAction List]
        /// <summary>
        /// Returns every containment action for containmentAction.IncidentId in the resolved org.
        /// Only IncidentId is read from the argument; its Id is ignored here.
        /// </summary>
        public async Task<List<ContainmentAction>> ContainmentActionGet(ContainmentAction containmentAction, int? cOrgId)
        {
            List<ContainmentAction> lstcontainmentAction = new List<ContainmentAction>();
            try
            {
                string query = string.Empty;

                query = "sSafety.pIncidentContainmentActionGet";


                Dictionary<string, string> mapping = new Dictionary<string, string>();
                // Pairs the ContainmentActionId column with the Id property for customMapper.
                mapping.Add("ContainmentActionId", "Id");

                // A session profile takes precedence over cOrgId. The caller's value is used only
                // when no user is signed in.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                clConnObj.customMapper<ContainmentAction>(mapping);
                lstcontainmentAction = (await clConnObj.ExecuteSQLAsync<ContainmentAction>(query, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, containmentAction.IncidentId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrows after logging, so callers see the original exception rather than an
                // empty list.
                throw;
            }
            return lstcontainmentAction;
        }
        #endregion

        #region [Get ContainmentActionDetail]
        /// <summary>
        /// Unlike the list method, this keys on containmentAction.Id, not IncidentId. It keeps only
        /// the first row returned, so it yields null when the procedure returns no rows.
        /// </summary>
        public async Task<ContainmentActionDetail> ContainmentActionDetailGet(ContainmentAction containmentAction, int? cOrgId)
        {
            ContainmentActionDetail containmentActionDetail = new ContainmentActionDetail();
            try
            {
                string query = string.Empty;

                query = "sSafety.pIncidentContainmentActionDetailGet";


                Dictionary<string, string> mapping = new Dictionary<string, string>();
                mapping.Add("ContainmentActionDetailId", "Id");

                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;

                clConnObj.customMapper<ContainmentActionDetail>(mapping);

                containmentActionDetail = (await clConnObj.ExecuteSQLAsync<ContainmentActionDetail>(query, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, containmentAction.Id.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()))).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return containmentActionDetail;
        }
        #endregion

        #region [Save ContainmentAction]
        /// <summary>
        /// Inserts or updates the header through pIncidentContainmentActionAdd and returns the
        /// procedure's scalar result. On success it also saves ContainmentActionDetailList.
        /// </summary>
        public async Task<int> ContainmentActionAdd(ContainmentAction containmentAction, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            int ContainmentActionId = 0;
            string query = "sSafety.pIncidentContainmentActionAdd";
            try
            {
                // Resolved once here and passed down to ContainmentActionDetailAdd, which resolves
                // them again by the same rule.
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                int? StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;

                var result = await clConnObj.ExecuteSQLScalarAsync(query, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, containmentAction.Id.ToString()),
                        clConnObj.GetSqlParam("@rIncidentId", SqlDbType.Int, containmentAction.IncidentId.ToString()),                                                
                        clConnObj.GetSqlParam("@rActionDescription", SqlDbType.NVarChar, containmentAction.ActionDescription ?? ""),                                           
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, containmentAction.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));

                // Convert.ToInt32 turns a null scalar into 0, so a missing result takes the
                // no-details path below.
                ContainmentActionId = Convert.ToInt32(result);

                // Details are written only when the header procedure reports a positive id. A zero
                // or negative result returns that value without touching
                // ContainmentActionDetailList.
                if (ContainmentActionId > 0)
                {
                    // An existing action (Id > 0) keeps its own id for the details; a new one uses
                    // the id the procedure returned. For example, Id 0 with result 57 saves the
                    // details under 57, while Id 12 saves them under 12 whatever positive value
                    // comes back.
                    if (containmentAction.Id > 0)
                    {
                        await ContainmentActionDetailAdd(containmentAction.ContainmentActionDetailList, containmentAction.Id, OrgId, UserId, StoreLocationId);
                    }
                    else
                    {
                        await ContainmentActionDetailAdd(containmentAction.ContainmentActionDetailList, ContainmentActionId, OrgId, UserId, StoreLocationId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ContainmentActionId;
        }
        #endregion

        #region [Add ContainmentActionDetail]
        /// <summary>
        /// Saves each detail row in list order, one procedure call per row. It returns the id from
        /// the last call, or 0 for an empty list; a null list throws on the foreach.
        /// </summary>
        private async Task<int> ContainmentActionDetailAdd(List<ContainmentActionDetail> containmentActionDetailList, int ContainmentActionId, int? cOrgId, long? cUserId, int? cStoreLocationId)
        {
            int ContainmentActionDetailId = 0;
            string sp = "[sSafety].[pIncidentContainmentActionDetailAdd]";
            try
            {

                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile == null ? cUserId : SecuritySession.UserProfile.UserId;
                int? StoreLocationId = SecuritySession.UserProfile == null ? cStoreLocationId : SecuritySession.UserProfile.StoreLocationId;

                foreach (var containmentActionDetail in containmentActionDetailList)
                {

                    // Each iteration overwrites ContainmentActionDetailId, so the ids of earlier
                    // rows are not kept. If a call fails, nothing in this method undoes the rows
                    // saved before it.
                    ContainmentActionDetailId = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sp, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, containmentActionDetail.Id.ToString()),
                        clConnObj.GetSqlParam("@rContainmentActionId", SqlDbType.Int, ContainmentActionId.ToString()),
                        clConnObj.GetSqlParam("@LocationName", SqlDbType.NVarChar, containmentActionDetail.LocationName ?? ""),
                        clConnObj.GetSqlParam("@rResponsibleEmployeeId", SqlDbType.BigInt, containmentActionDetail.ResponsibleEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rTargetDate", SqlDbType.DateTime, containmentActionDetail.TargetDate.ToString("yyyy/MM/dd")),
                        clConnObj.GetSqlParam("@rImplementation", SqlDbType.NVarChar, containmentActionDetail.Implementation ?? ""),
                        clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, containmentActionDetail.StatusId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, containmentActionDetail.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString())));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The rethrow reaches ContainmentActionAdd's catch, which logs again and rethrows
                // to its caller.
                throw;
            }
            return ContainmentActionDetailId;
        }
        #endregion

        #region [Get Status]
        /// <summary>
        /// Builds dropdown options from sCommon.tStatusMaster for one fixed status type, limited to
        /// rows whose IsObsolete matches false.
        /// </summary>
        public async Task<List<SelectListItem>> GetStatusList()
        {
            List<SelectListItem> lstSelectListItem = new List<SelectListItem>();
            try
            {
                string SqlQuery = string.Empty;
                // Aliasing Id to Value and Title to Text lets the rows bind straight onto
                // SelectListItem properties.
                SqlQuery = "select Id as Value,Title as Text from sCommon.tStatusMaster where StatusTypeId=@rStatusTypeId and IsObsolete=@rIsObsolete";
                lstSelectListItem = (await clConnObj.ExecuteSQLAsync<SelectListItem>(SqlQuery, CommandType.Text,
                                                                  clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, "111"),
                                                                  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return lstSelectListItem;
        }
        #endregion

        #region [Get EmployeeDetails]
        /// <summary>
        /// Looks up an employee by code within the signed-in user's org and location, and wraps the
        /// first match (or null) in a JsonResult.
        /// </summary>
        public async Task<JsonResult> GetEmployeeDetails(string employeeCode)
        {
            try
            {
                EmployeeSearch employeeSearch = new EmployeeSearch();
                EmployeeSearchDB db = new EmployeeSearchDB(strConnectionString);
                employeeSearch.EmployeeCode = employeeCode;
                // Reads SecuritySession.UserProfile directly, with no caller fallback, so this
                // method depends on a signed-in user. It uses LocationId, not the StoreLocationId
                // used by the save methods.
                employeeSearch.OrgId = SecuritySession.UserProfile.OrgId;
                employeeSearch.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                        
                var result = (await db.GetEmployeeDetails(employeeSearch)).FirstOrDefault();
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other methods, failures are logged and swallowed. The caller receives
                // a JsonResult holding an empty string instead of an exception.
                return new JsonResult("");
            }
        }
        #endregion
        #region [ContainmentAction Delete]
        /// <summary>
        /// Returns the delete procedure's scalar result as an int. Its meaning is set by the
        /// procedure, and a null result becomes 0.
        /// </summary>
        public async Task<int> ContainmentActionDelete(ContainmentAction containmentAction, int? cOrgId)
        {
            int statusCode = 0;
            string query = "[sSafety].[pIncidentContainmentActionDelete]";
            try
            {
                int? OrgId = SecuritySession.UserProfile == null ? cOrgId : SecuritySession.UserProfile.OrgId;
                var result = await clConnObj.ExecuteSQLScalarAsync(query, CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rId", SqlDbType.Int, containmentAction.Id.ToString()),
                                             clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()));

                statusCode = Convert.ToInt32(result);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return statusCode;
        }
        #endregion
    }
}
