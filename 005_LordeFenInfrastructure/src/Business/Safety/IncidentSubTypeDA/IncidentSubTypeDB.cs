/*
 * Reads and writes incident sub-type master records, and the incident type drop-down list, through
 * SQL Server. Each database call uses a clConn built from the injected connection strings. The
 * sub-type reads log and rethrow errors. The save and delete methods instead turn the procedure's
 * scalar status into a (code, message) tuple and do not throw. The drop-down is cached per
 * organisation and flag, a save removes a separate per-organisation cache entry, and reference
 * checks are passed to CommonUtilityDB.
 */
using System;
using Serilog;
using System.Data;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using LordeFen.Core.Business.Safety.IncidentSubTypeMasterBE;
using static LordeFen.Infrastructure.Framework.UtilityDA.CommonUtilityDB;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LazyCache;

namespace LordeFen.Infrastructure.Business.Safety.IncidentSubTypeDA
{
    public class IncidentSubTypeDB
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        public IncidentSubTypeDB(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        /// <summary>
        /// Each read builds a new clConn over the stored options, so every use in a method,
        /// including each GetSqlParam, gets its own instance and nothing is shared between calls.
        /// </summary>
        private clConn ClConnObj
        {
            get { return new clConn(_strConnectionString); }
        }

        /// <summary>
        /// Returns Id/Title pairs as Value/Text, ordered by title, for the session's organisation.
        /// If anything fails, including the database call inside the cache factory, the error is
        /// logged and the empty DataSet created above is returned.
        /// </summary>
        public async Task<DataSet> GetIncidentTypeMasterDropDownList(bool IsObsolete)
        {
            DataSet _dataset = new DataSet();
            IAppCache cache = new CachingService();
            var queryString = "select Id as Value,Title as Text from [sSafety].[tIncidentTypeMaster] WITH (NOLOCK) where IsObsolete = @rIsObsolete and OrgId = @rOrgId order by Title";
            try
            {
                // The key holds the organisation and IsObsolete, so each flag value is cached
                // separately until the entry expires or is removed.
                _dataset = await cache.GetOrAddAsync(SecuritySession.UserProfile.OrgId.ToString() + "_" + IsObsolete.ToString() + "_GetIncidentTypeMasterDropDownList", async () =>
                {
                    return await ClConnObj.getDataSetAsync(queryString, CommandType.Text, new SqlParameter[] {
                                    ClConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                                    ClConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit,IsObsolete.ToString()),
                                    ClConnObj.GetSqlParam("@rIsShow", System.Data.SqlDbType.Bit,1),
                                });
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _dataset;
        }

        /// <summary>
        /// Sends the entity to the add/update procedure and maps the scalar it returns. Any
        /// positive value means success; -101, -102 and -103 give the not-found, duplicate-code and
        /// duplicate-name messages; anything else, 0 included, gives the save-error message. For
        /// example, a result of "-102" returns (-102, "Code already exist").
        /// </summary>
        public async Task<Tuple<int, string>> CreateorUpdateIncidentSubTypeMaster(IncidentSubTypeMaster IncidentSubTypeMaster)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string response;
            try
            {
                // OrgId and CreatedUserId for the procedure come from the entity, not from the
                // session, while the cache key removed below uses the session's organisation.
                string Result = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentSubTypeMasterAddUpdate]", CommandType.StoredProcedure, new SqlParameter[] {
                            ClConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,IncidentSubTypeMaster.Id.ToString()),
                            ClConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.VarChar, IncidentSubTypeMaster.Code),
                            ClConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, IncidentSubTypeMaster.Title),
                            ClConnObj.GetSqlParam("@rIncidentTypeId", System.Data.SqlDbType.VarChar, IncidentSubTypeMaster.IncidentTypeId),
                            ClConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IncidentSubTypeMaster.IsObsolete.ToString()),
                            ClConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, IncidentSubTypeMaster.OrgId.ToString()),
                            ClConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, IncidentSubTypeMaster.CreatedUserId.ToString()),
                        });
                // A null scalar converts to 0 and ends in the save-error message; a non-numeric
                // one throws here and is handled by the catch.
                statusCode = Convert.ToInt32(Result);
                if (statusCode > 0)
                {
                    response = "Success";
                }
                else if (statusCode == -101)
                {
                    response = "No record found!!!";
                }
                else if (statusCode == -102)
                {
                    response = "Code already exist";
                }
                else if (statusCode == -103)
                {
                    response = "Name already exist";
                }
                else
                {
                    response = "Error in Saving";
                }

                // Runs after every returned status, successful or not, but is skipped when the
                // procedure call or the conversion throws.
                cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_pIncidentSubTypeMasterGetList");
            }
            catch (Exception ex)
            {
                // statusCode keeps whatever was assigned before the failure, so it is 0 unless
                // only the cache removal failed.
                response = "Something went wrong, Please contact to administrator";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, response);
        }

        /// <summary>
        /// Uses the same status mapping as the save, but only -101 has its own message and no cache
        /// entry is removed. A failure is logged and returned as (0, message) and is not rethrown.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteIncidentSubTypeMaster(int Id, int OrgId)
        {
            int statusCode = 0;
            IAppCache cache = new CachingService();
            string response;

            try
            {
                string Result = await ClConnObj.ExecuteSQLScalarAsync("[sSafety].[pIncidentSubTypeMasterDelete]", CommandType.StoredProcedure, new SqlParameter[] {
                            ClConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,Id),
                            ClConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                        });
                statusCode = Convert.ToInt32(Result);
                if (statusCode > 0)
                {
                    response = "Success";
                }
                else if (statusCode == -101)
                {
                    response = "No record found!!!";
                }
                else
                {
                    response = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                response = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, response);
        }

        /// <summary>
        /// Copies the first row of the first result table into a new entity. When no row comes
        /// back, a default entity with unset fields is returned, not null; failures are logged and
        /// rethrown.
        /// </summary>
        public async Task<IncidentSubTypeMaster> GetIncidentSubTypeMaster(int Id, int OrgId)
        {
            IncidentSubTypeMaster IncidentSubTypeMaster = new IncidentSubTypeMaster();
            try
            {
                DataSet ds = await ClConnObj.getDataSetAsync("[sSafety].[pIncidentSubTypeMasterGet]", CommandType.StoredProcedure, new SqlParameter[] {
                            ClConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int,Id),
                            ClConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId),
                        });
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    IncidentSubTypeMaster.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"]);
                    IncidentSubTypeMaster.Code = Convert.ToString(ds.Tables[0].Rows[0]["Code"]);
                    IncidentSubTypeMaster.Title = Convert.ToString(ds.Tables[0].Rows[0]["Title"]);
                    // Convert.ToInt32 and Convert.ToBoolean throw on a DBNull value, whereas
                    // Convert.ToString turns one into an empty string.
                    IncidentSubTypeMaster.IncidentTypeId = Convert.ToInt32(ds.Tables[0].Rows[0]["IncidentTypeId"]);
                    IncidentSubTypeMaster.IncidentType = Convert.ToString(ds.Tables[0].Rows[0]["IncidentType"]);
                    IncidentSubTypeMaster.IsObsolete = Convert.ToBoolean(ds.Tables[0].Rows[0]["IsObsolete"]);
                    // Convert.ToInt16 throws OverflowException for an OrgId outside -32768..32767;
                    // the catch logs it and rethrows.
                    IncidentSubTypeMaster.OrgId = Convert.ToInt16(ds.Tables[0].Rows[0]["OrgId"]);

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return IncidentSubTypeMaster;
        }

        /// <summary>
        /// The procedure filters by code, title, incident type and organisation, and
        /// ExecuteSQLAsync maps its rows onto the entity. This list is not read through the cache;
        /// errors are logged and rethrown.
        /// </summary>
        public async Task<List<IncidentSubTypeMaster>> GetIncidentSubTypeMasterList(IncidentSubTypeMaster IncidentSubTypeMaster)
        {
            List<IncidentSubTypeMaster> IncidentSubTypeMasterList;
            try
            {
                IncidentSubTypeMasterList = (await ClConnObj.ExecuteSQLAsync<IncidentSubTypeMaster>("[sSafety].[pIncidentSubTypeMasterGetList]", CommandType.StoredProcedure, new SqlParameter[] {
                            ClConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar,IncidentSubTypeMaster.Code),
                            ClConnObj.GetSqlParam("@rTitle",SqlDbType.NVarChar,IncidentSubTypeMaster.Title),
                            ClConnObj.GetSqlParam("@rIncidentTypeId",SqlDbType.NVarChar,IncidentSubTypeMaster.IncidentTypeId),
                            ClConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, (int)IncidentSubTypeMaster.OrgId),
                            })).ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return IncidentSubTypeMasterList;
        }

        /// <summary>
        /// Runs the referral-integrity check for this row's Id under the sub-type table enum and
        /// the entity's organisation, returning its result unchanged. Errors are not caught here.
        /// </summary>
        public async Task<bool> IsReffered(IncidentSubTypeMaster IncidentSubTypeMaster)
        {
            CommonUtilityDB CommonUtilityDB = new CommonUtilityDB(_strConnectionString);
            CommonUtility CommonUtility = new CommonUtility()
            {
                TableEnumValue = TableEnum.IncidentSubTypeMasterId,
                IsScreenNameReturn = true,
                OrgId = (int)IncidentSubTypeMaster.OrgId,
                TableRowId = Convert.ToInt32(IncidentSubTypeMaster.Id)
            };
            return await CommonUtilityDB.CheckForReferalIntigrity(CommonUtility);
        }

    }
}
