/*
 * Wraps SQL Server stored procedures for referential-integrity checks, record removal, provider
 * appointment status and logs, hospitalization review logs and dashlet settings, and also clears a
 * LazyCache memory cache. Each database method turns its inputs into string values through
 * GetSqlParam on a clConn built from the injected connection options. It then runs one procedure
 * and converts the scalar, row set or DataSet that comes back. The only state kept between calls
 * is those options, so the methods can be called in any order. Every failure is logged; three
 * methods then throw, and the rest return a default value or, for ClearAllCache, nothing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.UtilityBE;
using LazyCache;
using LazyCache.Providers;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using LordeFen.Core.Business.Support.ClaimIntimationBE;

namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    public class CommonUtilityDB
    {
        /// <summary>
        /// Connection options, the only instance state; they are read again on every access to
        /// clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        const string storedProcedureName = "[sCommon].[pReferentialIntegrityWithTableIdCheck]";
        /// <summary>
        /// The table to remove from is named by string at call time, so this one procedure serves
        /// any table.
        /// </summary>
        const string _RecordRemove = "sCommon.pRecordRemove";

        /// <summary>
        /// Each access builds a fresh clConn from the stored options, so one method call creates
        /// one instance per GetSqlParam call plus one for the execute call.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Constructor for accessing connection details from connection well (configuration).
        /// </summary>
        public CommonUtilityDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// This method is used for referential integrity checking
        /// </summary>
        public async Task<bool> CheckForReferalIntigrity(CommonUtility commanUitlity)
        {
            // Stays false when the procedure reports anything other than 1; a failure is logged
            // and rethrown to the caller.
            bool returnValue = false;
            try
            {
                // The first result set must hold a Result column and the second a ScreenTitle
                // column; a missing table or row throws, is logged, and is rethrown.
                using (DataSet ds = await clConnObj.getDataSetAsync(storedProcedureName,
                CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTableId", SqlDbType.Int, ((int)commanUitlity.TableEnumValue).ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, commanUitlity.TableRowId.ToString()) ,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, commanUitlity.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, string.Empty), 
                    clConnObj.GetSqlParam("@rIsReturnScreenName",SqlDbType.Bit,"0")
                }))
                {
                    // Result is read through its string form: a value of 1 gives true, and any
                    // other number leaves false. A DBNull becomes an empty string and makes
                    // Convert throw FormatException, which is logged and rethrown.
                    if (Convert.ToInt32(ds.Tables[0].Rows[0]["Result"].ToString()) == 1)
                    {
                        returnValue= true;
                    }

                    // The screen title is written back onto the caller's object, so the argument
                    // is changed as a side effect. This runs after the Result check whatever its
                    // outcome, but only if the second table has a row.
                    commanUitlity.SourceCodeName = ds.Tables[1].Rows[0]["ScreenTitle"].ToString();

                }
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                throw;
            }
            return returnValue;
        }
        /// <summary>
        /// This method is used for referential screen listing
        /// </summary>
        public async Task<List<CommonUtility>> GetReferralScreen(CommonUtility commanUtility)
        {
            List<CommonUtility> commonUtilitiesDataList = new List<CommonUtility>();
            // The flag travels as the text "1" or "0" in a Bit parameter, so the bool is first
            // reduced to a byte.
            byte IsScreenNameReturn = 0;
            if (commanUtility.IsScreenNameReturn)
            {
                IsScreenNameReturn = 1;
            }
            try
            {
                // Pairs the names ScreenName and ScreeName and hands them to customMapper before
                // the query runs.
                Dictionary<string, string> mapper = new Dictionary<string, string>()
                {
                    {"ScreenName","ScreeName" }
                };
                clConnObj.customMapper<CommonUtility>(mapper);
                // This call sends @rId as Int, while CheckForReferalIntigrity sends a BigInt; both
                // send the numeric enum value.
                var data = await clConnObj.ExecuteSQLAsync<CommonUtility>(storedProcedureName,CommandType.StoredProcedure,
                new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTableId", SqlDbType.Int, ((int)commanUtility.TableEnumValue).ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, commanUtility.TableRowId.ToString()) ,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, commanUtility.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, commanUtility.FieldName),
                    clConnObj.GetSqlParam("@rIsReturnScreenName", SqlDbType.Bit,IsScreenNameReturn.ToString())
               } );
                // On any failure the error is logged and the empty list created above is returned.
                // Callers therefore see the same result for a failure and for a procedure that
                // found no rows.
                commonUtilitiesDataList = data.ToList();
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return commonUtilitiesDataList;
        }
        /// <summary>
        /// Removes a row through sCommon.pRecordRemove and returns the procedure's scalar as an
        /// int. A null scalar converts to 0, and any exception is logged and also yields 0, so 0
        /// covers both cases.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId,long id, string TableName)
        {
            int ReturnCode = 0;
            try
            {
                var Result = await clConnObj.ExecuteSQLScalarAsync(_RecordRemove, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTableName",SqlDbType.NVarChar,TableName),
                    clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgId.ToString()),
                    });
                ReturnCode = Convert.ToInt32(Result);
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Sends the new status with the appointment details and returns the procedure's scalar as
        /// a long; errors are logged and rethrown.
        /// </summary>
        public async Task<long> ChangeProviderAppointmentStatus(ProviderAppointment providerAppointmentAddIn)
        {
            long returnId = 0;
            string SPFunc = "[sSupport].[pChangeProviderAppointmentStatus]";
            try
            {
                // The date is sent as an empty string when its string form is exactly
                // "1900-01-01", and otherwise is parsed and reformatted as yyyy-MM-dd. A null
                // PreferredTime or Remark is sent as an empty string.
                returnId =Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(SPFunc, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,providerAppointmentAddIn.Id.ToString()),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,providerAppointmentAddIn.StatusId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,providerAppointmentAddIn.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, (providerAppointmentAddIn.AppointmentDate.ToString()!="1900-01-01" ? Convert.ToDateTime(providerAppointmentAddIn.AppointmentDate).ToString("yyyy-MM-dd"):"")),
                    clConnObj.GetSqlParam("@rPreferredTime",SqlDbType.NVarChar, providerAppointmentAddIn.PreferredTime ?? ""),
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar, providerAppointmentAddIn.Remark ?? ""),               
                    }));
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                throw;
            }
            return returnId;
        }
        
        /// <summary>
        /// Adds one log row for an appointment status change and returns nothing; null Remark
        /// becomes an empty string.
        /// </summary>
        public async Task ProviderAppointmentLog(long Id, int StatusId, long CreatedUserId, string Remark)
        {
            try
            {
                await clConnObj.ExecuteDMLSQLAsync("[sSupport].[pProviderAppointmentLogAdd]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,Id.ToString()),
                    clConnObj.GetSqlParam("@rStatusId",SqlDbType.Int,StatusId.ToString()),                
                    clConnObj.GetSqlParam("@rCreatedUserId",SqlDbType.BigInt,CreatedUserId.ToString()),                
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar, Remark ?? ""),               
                    });
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
                // The caller receives a new Exception with a fixed message and no inner exception,
                // so the original detail survives only in the log.
                throw new Exception("Error Creating Provider Appointment Log");
            }
        }


        /// <summary>
        /// Returns every result set of the log procedure for one appointment, with the id sent as
        /// an Int. On failure the empty DataSet created first is returned instead.
        /// </summary>
        public async Task<DataSet> ProviderAppointmentLogGet(MedicalTeamReview medicalTeamAddIn)
        {
            DataSet ds = new DataSet();
            string SPFunc = "[sSupport].[pProviderAppointmentLogGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPFunc, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rProviderAppointmentId",SqlDbType.Int,medicalTeamAddIn.ProviderAppointmentId.ToString())                                
                    });
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ds;
        }
        /// <summary>
        /// Same shape as ProviderAppointmentLogGet, but it reads the health-indicator log
        /// procedure.
        /// </summary>
        public async Task<DataSet> ProviderAppointmentHealthIndicatorLogGet(MedicalTeamReview medicalTeamAddIn)
        {
            DataSet ds = new DataSet();
            string SPFunc = "[sSupport].[pProviderAppointmentHealthIndicatorLogGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPFunc, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rProviderAppointmentId",SqlDbType.Int,medicalTeamAddIn.ProviderAppointmentId.ToString())                                
                    });
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ds;
        }
        /// <summary>
        /// Removes the entries of the memory cache behind a newly created CachingService by reading
        /// LazyCache and Microsoft.Extensions.Caching internals through reflection.
        /// </summary>
        public void ClearAllCache()
        {
            try
            {
                IAppCache _cache = new CachingService();
                var _memoryCacheProvider = _cache.CacheProvider as MemoryCacheProvider;
                if (_memoryCacheProvider != null)
                {
                    // Reads the private field "cache" and the non-public EntriesCollection
                    // property. If either lookup finds nothing, the null-conditional chain yields
                    // null and nothing is removed.
                    var cache = typeof(MemoryCacheProvider).GetField("cache", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(_memoryCacheProvider) as Microsoft.Extensions.Caching.Memory.MemoryCache;
                    var entriesCollection = typeof(Microsoft.Extensions.Caching.Memory.MemoryCache).GetProperty("EntriesCollection", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(cache) as System.Collections.ICollection;

                    if (entriesCollection != null)
                    {
                        foreach (var entry in entriesCollection)
                        {
                            // Each entry's Key is read by reflection, and the entry is removed
                            // through IAppCache using the key's ToString text.
                            var key = entry?.GetType().GetProperty("Key")?.GetValue(entry);
                            if (key != null)
                            {
                                _cache.Remove(key.ToString());
                            }
                        }
                    }
                }
                    
            }
            catch (Exception dt)
            {
                   // Any exception, including one from the reflection steps, is logged and not
                   // rethrown.
                   Log.Error(dt, dt.Message);
            }
        }
        /// <summary>
        /// Fetches the medical review log by ticket number. A null TicketNumber throws inside the
        /// try, and the empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> hospitalizationReviewLogGet(HospitalizationReview hospitalizationReviewAddIn)
        {
            DataSet ds = new DataSet();
            string SPFunc = "[sHospitalization].[pMedicalReviewLogGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPFunc, CommandType.StoredProcedure,
                    new SqlParameter[] {
                    clConnObj.GetSqlParam("@rTicketNumber",SqlDbType.NVarChar,hospitalizationReviewAddIn.TicketNumber.ToString())
                    });
            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ds;
        }
        /// <summary>
        /// Loads the dashlet settings for an organisation, screen and user, with OrgId sent as
        /// SmallInt. On failure an empty DataSet is returned.
        /// </summary>
        public async Task<DataSet> GetDashletSetting(ManageDashletSettings manageDashlet)
        {
            DataSet ds = new DataSet();
            string SPFunc = "[sCommon].[pManageDashletSettingGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPFunc, CommandType.StoredProcedure,
                                   new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,manageDashlet.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rScreenId",SqlDbType.Int,manageDashlet.screenId.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,manageDashlet.UserId.ToString()),
                                  });

            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ds;
        }
        /// <summary>
        /// Saves the dashboard JSON through an add-or-update procedure and returns whatever result
        /// sets it produces. A null dashboardJson throws inside the try, and the empty DataSet is
        /// returned.
        /// </summary>
        public async Task<DataSet> SaveManageDashletSetting(ManageDashletSettings manageDashlet)
        {
            DataSet ds = new DataSet();
            string SPFunc = "[sCommon].[pManageDashletSettingAddUpdate]";
            try
            {
                ds = await clConnObj.getDataSetAsync(SPFunc, CommandType.StoredProcedure,
                new SqlParameter[] {
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt,manageDashlet.OrgId.ToString()),
                clConnObj.GetSqlParam("@rScreenId",SqlDbType.Int,manageDashlet.screenId.ToString()),
                clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,manageDashlet.UserId.ToString()),
                clConnObj.GetSqlParam("@rDashboardJson",SqlDbType.NVarChar,manageDashlet.dashboardJson.ToString())
                    });

            }
            catch (Exception dt)
            {
                Log.Error(dt, dt.Message);
            }
            return ds;
        }
    }
}
