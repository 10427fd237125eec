/*
 * Manages calendar event types through procedures in the sSupport schema: save, delete, single
 * fetch and filtered list. The save and delete methods turn the procedure's integer status into a
 * message and return both as a tuple. They then evict the org's cached event-type list so later
 * readers reload it. Those two methods log and swallow exceptions, while the read methods log and
 * rethrow.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.CalenderEventTypeBE;
using LordeFen.Core.Common;
using LazyCache;
using LordeFen.SessionHelper;
using Serilog;
using System.Threading.Tasks;
namespace LordeFen.Infrastructure.Business.Safety.InjuryTypeDA
{
    public class CalenderEventTypeDB
    {
        #region [Properties]
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        #endregion

        #region [Constructor]
        public CalenderEventTypeDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        #endregion

        #region [DB Connection]
        /// <summary>
        /// Expression-bodied, so each use builds a new clConn from the stored options.
        /// </summary>
        clConn ClConnObj => new clConn(_strConnectionString);
        #endregion

        #region [Calender Event Type Save]
        /// <summary>
        /// Inserts or updates a single calendar event type in one procedure call. Every column,
        /// including OrgId and CreatedUserId, is taken from the argument rather than from the
        /// session.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateCalenderEventType(CalenderEventType CalenderEventType)
        {
            int statusCode = 0;
            // A new CachingService is created per call and is used only for the Remove below.
            IAppCache cache = new CachingService();
            string message = "";
            try
            {
                var result = await ClConnObj.ExecuteSQLScalarAsync("[sSupport].[pCalenderEventTypeAddUpdate]", CommandType.StoredProcedure,
                                  ClConnObj.GetSqlParam("@rId", SqlDbType.Int, CalenderEventType.Id.ToString()),
                                  ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, CalenderEventType.Code),
                                  ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, CalenderEventType.Title),
                                  ClConnObj.GetSqlParam("@rIsTask", SqlDbType.Bit, CalenderEventType.IsTask.ToString()),
                                  ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, CalenderEventType.IsObsolete.ToString()),
                                  ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, CalenderEventType.OrgId.ToString()),
                                  ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CalenderEventType.CreatedUserId.ToString()));

                // A null scalar becomes 0, which falls through to "Error in Saving".
                statusCode = Convert.ToInt32(result);
                // Positive means saved. -101, -102 and -103 are mapped to specific messages, and
                // any other value gets the generic error. For example, a result of -102 returns
                // (-102, "Code already exist").
                if (statusCode > 0)
                    message = "Success";
                else if (statusCode == -101)
                    message = "No record found!!!";
                else if (statusCode == -102)
                    message = "Code already exist";
                else if (statusCode == -103)
                    message = "Name already exist";
                else
                    message = "Error in Saving";
                // Eviction runs for every returned status, failures included, but is skipped when
                // the call above throws. The key uses the session's org, not
                // CalenderEventType.OrgId, and needs a non-null UserProfile.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetCalenderEventTypeList");
            }
            catch (Exception ex)
            {
                // If the eviction itself throws, statusCode keeps the procedure's value but the
                // message is replaced by this generic one.
                message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, message);
        }
        #endregion

        #region [Calender Event Type Delete]
        /// <summary>
        /// Same status handling as the save, except that only -101 has its own message; every other
        /// non-positive value reads "Error in Deleting".
        /// </summary>
        public async Task<Tuple<int, string>> DeleteCalenderEventType(int Id, int OrgId)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string message = "";
            try
            {
                var result = await ClConnObj.ExecuteSQLScalarAsync("[sSupport].[pGetCalenderEventDelete]", CommandType.StoredProcedure,
                                            ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                            ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));

                statusCode = Convert.ToInt32(result);
                if (statusCode > 0)
                {
                    message = "Success";
                }
                else if (statusCode == -101)
                {
                    message = "No record found!!!";
                }
                else
                {
                    message = "Error in Deleting";
                }
                // Evicts the same per-org list key as the save, so a deleted type no longer
                // appears in the cached list.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetCalenderEventTypeList");
            }
            catch (Exception ex)
            {
                message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
           return new Tuple<int, string>(statusCode, message);
        }
        #endregion

        #region [Calender Event Type Detail]
        /// <summary>
        /// Returns a new, empty CalenderEventType (Id 0) when the procedure returns no rows, so
        /// callers can test Id rather than null.
        /// </summary>
        public async Task<CalenderEventType> GetCalenderEventType(int Id, int OrgId)
        {
            CalenderEventType calenderEventType = new CalenderEventType();
            try
            {
                var ds = await ClConnObj.getDataSetAsync("[sSupport].[pGetCalenderEventGet]", CommandType.StoredProcedure,
                                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    calenderEventType.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    calenderEventType.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    // Title is filled from the TypeName column, not from a column called Title.
                    calenderEventType.Title = Convert.ToString(ds.Tables[0].Rows[0]["TypeName"]);
                    calenderEventType.IsTask = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsTask"]);
                    calenderEventType.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return calenderEventType;
        }
        #endregion

        #region [Calender Event Type List]
        /// <summary>
        /// Passes Code and Title as filters along with OrgId and maps every returned row onto
        /// CalenderEventType.
        /// </summary>
        public async Task<List<CalenderEventType>> GetCalenderEventTypeList(CalenderEventType CalenderEventType)
        {
            List<CalenderEventType> calenderEventType;
            try
            {
                calenderEventType = (await ClConnObj.ExecuteSQLAsync<CalenderEventType>("[sSupport].[pCalenderEventTypeList]", CommandType.StoredProcedure,
                                                                        ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, CalenderEventType.Code),
                                                                        ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, CalenderEventType.Title),
                                                                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)CalenderEventType.OrgId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return calenderEventType;
        }
        #endregion
    }
}
