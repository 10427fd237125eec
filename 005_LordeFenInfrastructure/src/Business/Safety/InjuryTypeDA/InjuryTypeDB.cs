/*
 * Manages injury types through procedures in the sSafety schema: save, delete, single fetch and
 * filtered list. The save and delete methods turn the procedure's integer status into a message
 * and return both as a tuple. They then evict the org's cached injury-type dropdown so it gets
 * rebuilt. Those two methods log and swallow exceptions, while the read methods log and rethrow.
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
using LordeFen.Core.Business.Safety.InjuryTypeBE;
using LordeFen.Core.Business.Support.CalenderEventTypeBE;
using LordeFen.Core.Common;
using LazyCache;
using LordeFen.SessionHelper;
using Serilog;
using System.Threading.Tasks;
namespace LordeFen.Infrastructure.Business.Safety.InjuryTypeDA
{
    public class InjuryTypeDB
    {
        #region [Properties]
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        #endregion

        #region [Constructor]
        public InjuryTypeDB(IOptions<ConnectionStrings> strConnectionString)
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

        #region [Injury Type Save]
        /// <summary>
        /// Inserts or updates a single injury type. OrgId and CreatedUserId come from the argument,
        /// not from the session.
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateInjuryType(InjuryType InjuryType)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string message = "";
            try
            {
                var result = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pInjuryTypeAddUpdate]", CommandType.StoredProcedure,
                                  ClConnObj.GetSqlParam("@rId", SqlDbType.Int, InjuryType.Id.ToString()),
                                  ClConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, InjuryType.Code),
                                  ClConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, InjuryType.Title),
                                  ClConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, InjuryType.IsObsolete.ToString()),
                                  ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, InjuryType.OrgId.ToString()),
                                  ClConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, InjuryType.CreatedUserId.ToString()));

                // A null scalar becomes 0, which falls through to "Error in Saving".
                statusCode = Convert.ToInt32(result);
                // Positive means saved, and -101, -102 and -103 get specific messages. For
                // example, -103 returns (-103, "Name already exist"), and -5 returns (-5, "Error
                // in Saving").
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
                // Evicts the dropdown cache whatever the status, but not when the procedure call
                // throws. The key is built from the session's org, so a null UserProfile throws
                // here; the catch then logs it and replaces the message.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetInjuryTypeDropDownList");
            }
            catch (Exception ex)
            {
                message = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, message);
        }
        #endregion

        #region [Injury Type Delete]
        /// <summary>
        /// Same pattern as the save, with only -101 mapped to its own message.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteInjuryType(int Id, int OrgId)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string message = "";
            try
            {
                var result = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pInjuryTypeDelete]", CommandType.StoredProcedure,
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
                // Evicts the same dropdown key as the save, so a deleted type leaves the cached
                // list.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_GetInjuryTypeDropDownList");
            }
            catch (Exception ex)
            {
                message = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
           return new Tuple<int, string>(statusCode, message);
        }
        #endregion

        #region [Injury Type Get Details]
        /// <summary>
        /// Returns a default InjuryType when no row comes back. Otherwise it copies the first row
        /// of the first table.
        /// </summary>
        public async Task<InjuryType> GetInjuryType(int Id, int OrgId)
        {
            InjuryType injuryType = new InjuryType();
            try
            {
                var ds = await ClConnObj.getDataSetAsync("[sSafety].[pInjuryTypeGet]", CommandType.StoredProcedure,
                                    ClConnObj.GetSqlParam("@rId", SqlDbType.Int, Id),
                                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId));
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    injuryType.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    injuryType.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    injuryType.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    injuryType.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 throws OverflowException for an OrgId outside -32768 to
                    // 32767.
                    injuryType.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return injuryType;
        }
        #endregion

        #region [Injury Type List]
        /// <summary>
        /// Passes Code and Title as filters with OrgId cast to int, and maps every returned row
        /// onto InjuryType.
        /// </summary>
        public async Task<List<InjuryType>> GetInjuryTypeList(InjuryType InjuryType)
        {
            List<InjuryType> InjuryTypes;
            try
            {
                InjuryTypes = (await ClConnObj.ExecuteSQLAsync<InjuryType>("[sSafety].[pInjuryTypeGetList]", CommandType.StoredProcedure,
                                                                        ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, InjuryType.Code),
                                                                        ClConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, InjuryType.Title),
                                                                        ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, (int)InjuryType.OrgId))).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return InjuryTypes;
        }
        #endregion
    }
}
