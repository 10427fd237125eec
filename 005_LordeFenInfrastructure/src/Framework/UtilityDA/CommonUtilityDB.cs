/*
 * Runs SQL Server stored procedures through clConn for several features: referential-integrity
 * checks, record removal, provider appointment status and logs, hospitalization review logs,
 * dashlet settings and per-user dashlets. It also clears a LazyCache memory cache. Every query
 * gets its parameters from GetSqlParam, with each value passed as a string alongside a SqlDbType.
 * The only state the calls share is the injected connection-string options, and no call depends on
 * another having run first. Most methods catch every exception, log it with Serilog and return a
 * default (false, 0, an empty list or an empty DataSet); ChangeProviderAppointmentStatus and
 * ProviderAppointmentLog instead throw to the caller.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LazyCache;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Business.Support.OtherBE;
using Microsoft.Extensions.Caching.Memory;
using LordeFen.Core.Business.Support.ClaimIntimationBE;
using Serilog;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Xml.Linq;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Collections;
using System.Reflection;
namespace LordeFen.Infrastructure.Framework.UtilityDA
{
    /// <summary>
    /// Stateless apart from the injected options, so one instance can serve many calls.
    /// </summary>
    public class CommonUtilityDB
    {
        #region "Variable Declaration"
        /// <summary>
        /// Connection settings that are passed unchanged into every clConn the property below
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Shared by CheckForReferalIntigrity and GetReferralScreen; GetUserDashlets and
        /// SaveUserDashlets declare local constants with the same name that hide this one inside
        /// those methods.
        /// </summary>
        private const string storedProcedureName = "[sCommon].[pReferentialIntegrityWithTableIdCheck]";
        private const string _RecordRemove = "sCommon.pRecordRemove";
        /// <summary>
        /// Each read of this property constructs a new clConn, so one method call creates several
        /// instances: one for the execute call and one for every GetSqlParam argument.
        /// </summary>
        private clConn clOnnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #endregion

        #region "Constructor"
        public CommonUtilityDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region "Public Methods"
        /// <summary>
        /// Check For Referal Intigrity
        /// </summary>
        /// <param name="commanUitlity"></param>
        /// <returns>returns Value boolean</returns>
        public async Task<bool> CheckForReferalIntigrity(CommonUtility commanUitlity)
        {
            // Stays false unless the procedure reports 1, so any failure reads as "no reference
            // found".
            bool returnValue = false;
            try
            {
                // Sends an empty field name and a 0 screen-name flag, and expects at least two
                // result tables: a Result flag first, then a ScreenTitle row.
                using (DataSet dataset = await clOnnObj.getDataSetAsync(storedProcedureName, CommandType.StoredProcedure,
                        clOnnObj.GetSqlParam("@rTableId", SqlDbType.Int, ((int)commanUitlity.TableEnumValue).ToString()),
                        clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, commanUitlity.TableRowId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, commanUitlity.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, string.Empty),
                        clOnnObj.GetSqlParam("@rIsReturnScreenName", SqlDbType.Bit, "0")
                    ))
                {
                    // Only a Result value of exactly 1 sets true; a missing table or row throws an
                    // exception here, which is caught and logged, and false is returned.
                    if (Convert.ToInt32(dataset.Tables[0].Rows[0]["Result"].ToString()) == 1)
                    {
                        returnValue = true;
                    }
                    // Writes the screen title back onto the caller's object as a side effect.
                    // Because this runs after returnValue is set, a missing second table still
                    // returns true, with SourceCodeName left unchanged.
                    commanUitlity.SourceCodeName = dataset.Tables[1].Rows[0]["ScreenTitle"].ToString();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return returnValue;
        }
        /// <summary>
        /// Get Referral Screen
        /// </summary>
        /// <param name="commanUtility"></param>
        /// <returns>returns Value List</returns>
        public async Task<List<CommonUtility>> GetReferralScreen(CommonUtility commanUtility)
        {
            List<CommonUtility> commonUtilitiesDataList = new List<CommonUtility>();
            // Turns the boolean into "1" or "0" for the Bit parameter below.
            byte isReturnScreenName = 0;
            if (commanUtility.IsScreenNameReturn)
            {
                isReturnScreenName = 1;
            }
            try
            {
                var data = new Dictionary<string, string>
                        {
                            { "ScreenName", "ScreeName" },
                        };

                // Registers the ScreenName/ScreeName name pair for CommonUtility with clConn
                // before the query is run.
                clOnnObj.customMapper<CommonUtility>(data);
                // Unlike CheckForReferalIntigrity, this passes the caller's FieldName and
                // screen-name flag, and maps result rows to CommonUtility objects.
                IEnumerable<CommonUtility> response = await clOnnObj.ExecuteSQLAsync<CommonUtility>(storedProcedureName, CommandType.StoredProcedure,
                        clOnnObj.GetSqlParam("@rTableId", SqlDbType.Int, ((int)commanUtility.TableEnumValue).ToString()),
                        clOnnObj.GetSqlParam("@rId", SqlDbType.Int, commanUtility.TableRowId.ToString()),
                        clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, commanUtility.OrgId.ToString()),
                        clOnnObj.GetSqlParam("@rFieldName", SqlDbType.NVarChar, commanUtility.FieldName),
                        clOnnObj.GetSqlParam("@rIsReturnScreenName", SqlDbType.Bit, isReturnScreenName.ToString())
                    );
                // Materializes the rows; if the query fails, the empty list created above is
                // returned instead.
                commonUtilitiesDataList = response.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonUtilitiesDataList;
        }
        /// <summary>
        /// Delete Record
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="id"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        public async Task<int> DeleteRecord(int orgId, long id, string TableName)
        {
            // Stays 0 when the procedure call throws, so callers cannot tell a failure from a
            // procedure that returned 0.
            int ReturnCode = 0;

            try
            {
                // The table is named by the TableName string and the row by id and orgId. A null
                // scalar becomes 0 through Convert.ToInt32, while a DBNull value throws, is caught
                // and also yields 0.
                ReturnCode = Convert.ToInt32(
                    await clOnnObj.ExecuteSQLScalarAsync(_RecordRemove,
                        CommandType.StoredProcedure,
                            clOnnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, TableName),
                            clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                           clOnnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                    )
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
            /// Change Provider Appointment Status.
        /// </summary>
        /// <param name="providerAppointmentAddIn"></param>
        /// <returns></returns>
        public async Task<long> ChangeProviderAppointmentStatus(ProviderAppointment providerAppointmentAddIn)
        {
            // Holds the scalar returned by the procedure, 0 if it returns null.
            long providerAppointmentId = 0;
            string appointmentCreate = "[sSupport].[pChangeProviderAppointmentStatus]";
            try
            {
                // When AppointmentDate's string form equals "1900-01-01", the date parameter gets
                // an empty string; otherwise the value is converted to a DateTime and formatted as
                // yyyy-MM-dd. A null PreferredTime or Remark is sent as an empty string.
                providerAppointmentId = Convert.ToInt64(await clOnnObj.ExecuteSQLScalarAsync(appointmentCreate
                                                              , CommandType.StoredProcedure
                                                              , clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, providerAppointmentAddIn.Id.ToString())
                                                              , clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, providerAppointmentAddIn.StatusId.ToString())
                                                              , clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, providerAppointmentAddIn.CreatedUserId.ToString())
                                                              , clOnnObj.GetSqlParam("@rAppointmentDate", SqlDbType.Date, providerAppointmentAddIn.AppointmentDate.ToString() != "1900-01-01" ? Convert.ToDateTime(providerAppointmentAddIn.AppointmentDate).ToString("yyyy-MM-dd") : "")
                                                              , clOnnObj.GetSqlParam("@rPreferredTime", SqlDbType.NVarChar, providerAppointmentAddIn.PreferredTime ?? "")
                                                              , clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, providerAppointmentAddIn.Remark ?? "")
                                                              ));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Rethrows with the original stack trace, so unlike most methods here the caller
                // sees the failure after it has been logged.
                throw;
            }
            return providerAppointmentId;
        }
        /// <summary>
        /// ProviderAppointmentLog
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="StatusId"></param>
        /// <param name="CreatedUserId"></param>
        /// <param name="Remark"></param>
        /// <returns></returns>
        public async Task ProviderAppointmentLog(long Id, int StatusId, long CreatedUserId, string Remark)
        {
            try
            {
                // Runs the insert without reading any result; a null Remark is sent as an empty
                // string.
                await clOnnObj.ExecuteDMLSQLAsync("[sSupport].[pProviderAppointmentLogAdd]"
                                                               , CommandType.StoredProcedure
                                                               , clOnnObj.GetSqlParam("@rId", SqlDbType.BigInt, Id.ToString())
                                                               , clOnnObj.GetSqlParam("@rStatusId", SqlDbType.Int, StatusId.ToString())
                                                               , clOnnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CreatedUserId.ToString())
                                                               , clOnnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Remark ?? "")
                                                               );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The caller receives only this generic message with no inner exception, so the
                // real cause appears only in the log.
                throw new Exception("Error Creating Provider Appointment Log");
            }
        }
        /// <summary>
            /// Get Provider Appointment Log
        /// </summary>
        /// <param name="medicalTeamAddIn"></param>
        /// <returns></returns>
        public async Task<DataSet> ProviderAppointmentLogGet(MedicalTeamReview medicalTeamAddIn)

        {
            // Returned as an empty DataSet with no tables when the query fails, so callers must
            // check Tables.Count rather than test for null.
            DataSet result = new DataSet();

            string ProviderAppointmentLogGet = "[sSupport].[pProviderAppointmentLogGet]";

            try
            {
                // ProviderAppointmentId is sent as an Int parameter, and the whole result set is
                // returned without interpretation.
                result = await clOnnObj.getDataSetAsync(ProviderAppointmentLogGet
                                                         , CommandType.StoredProcedure
                                                         , clOnnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.Int, medicalTeamAddIn.ProviderAppointmentId.ToString())
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
            /// Get Provider Appointment Health Indicator Log
        /// </summary>
        /// <param name="medicalTeamAddIn"></param>
        /// <returns></returns>
        public async Task<DataSet> ProviderAppointmentHealthIndicatorLogGet(MedicalTeamReview medicalTeamAddIn)

        {
            // Empty DataSet on failure, the same as ProviderAppointmentLogGet.
            DataSet result = new DataSet();

            string ProviderAppointmentHealthIndicatorLogGet = "[sSupport].[pProviderAppointmentHealthIndicatorLogGet]";

            try
            {
                // Same single-parameter pattern as the appointment log query, pointed at the
                // health-indicator log procedure.
                result = await clOnnObj.getDataSetAsync(ProviderAppointmentHealthIndicatorLogGet
                                                         , CommandType.StoredProcedure
                                                         , clOnnObj.GetSqlParam("@rProviderAppointmentId", SqlDbType.Int, medicalTeamAddIn.ProviderAppointmentId.ToString())
                );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Clear ALL Cache
        /// </summary>
        public void ClearAllCache()
        {
            // Works only through reflection on non-public members of LazyCache's
            // MemoryCacheProvider and of MemoryCache. If either member is not found, the
            // null-conditional chain ends with nothing removed and no error logged.
            try
            {
                // Create an instance of the caching service (or fetch it from DI)
                IAppCache cacheService = new CachingService();

                // Check if the underlying provider is MemoryCacheProvider
                if (cacheService.CacheProvider is LazyCache.Providers.MemoryCacheProvider memoryCacheProvider)
                {
                    // Use reflection to get the internal MemoryCache instance
                    var memoryCacheField = typeof(LazyCache.Providers.MemoryCacheProvider)
                        .GetField("cache", BindingFlags.NonPublic | BindingFlags.Instance);

                    // The as cast gives null if the field holds something other than a
                    // MemoryCache; reading EntriesCollection from null then throws, and the catch
                    // below logs that exception.
                    var memoryCache = memoryCacheField?.GetValue(memoryCacheProvider) as MemoryCache;

                    // Get the EntriesCollection property to iterate over cache keys
                    var entriesCollectionProperty = typeof(MemoryCache)
                        .GetProperty("EntriesCollection", BindingFlags.NonPublic | BindingFlags.Instance);

                    // Clears only the entries held by the provider of the CachingService created
                    // above.
                    if (entriesCollectionProperty?.GetValue(memoryCache) is ICollection entriesCollection)
                    {
                        foreach (var entry in entriesCollection)
                        {
                            // Reflect to get the Key from each cache entry
                            var keyProperty = entry?.GetType().GetProperty("Key");
                            // Each entry's Key is read by reflection and passed to Remove as a
                            // string, so keys whose ToString differs from the stored key are not
                            // matched.
                            if (keyProperty?.GetValue(entry) is object cacheKey)
                            {
                                // Remove the cache item using LazyCache's service
                                cacheService.Remove(cacheKey.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        ///To Get Medical Review Log
        /// </summary>
        /// <param name="hospitalizationReviewAddIn"></param>
        /// <returns>Dataset</returns>
        public async Task<DataSet> hospitalizationReviewLogGet(HospitalizationReview hospitalizationReviewAddIn)

        {
            // Empty DataSet on failure, the same as the other log getters.
            DataSet result = new DataSet();

            string medicalReviewLogGet = "[sHospitalization].[pMedicalReviewLogGet]";

            try
            {
                // Looks up by ticket number; a null TicketNumber throws on ToString, which is
                // caught and yields the empty DataSet.
                result = await clOnnObj.getDataSetAsync(medicalReviewLogGet
                                                         , CommandType.StoredProcedure
                                                         , clOnnObj.GetSqlParam("@rTicketNumber", SqlDbType.NVarChar, hospitalizationReviewAddIn.TicketNumber.ToString())

                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
        ///To Get Dashlet Setting
        ///</summary>
        /// <param name="manageDashlet"></param>
        /// <returns>Dataset</returns>
        public async Task<DataSet> GetDashletSetting(ManageDashletSettings manageDashlet)
        {
            // Empty DataSet when the query throws.
            DataSet result = new DataSet();

            string getDashletSetting = "[sCommon].[pManageDashletSettingGet]";

            try
            {
                // Settings are keyed by organisation, screen and user; OrgId is sent as SmallInt,
                // so values beyond its range fail at the database and yield the empty DataSet.
                result = await clOnnObj.getDataSetAsync(getDashletSetting
                                                         , CommandType.StoredProcedure
                                                         , clOnnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, manageDashlet.OrgId.ToString())
                                                         , clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, manageDashlet.screenId.ToString())
                                                         , clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, manageDashlet.UserId.ToString())

                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Adds or updates the dashboard JSON for the same organisation/screen/user key that
        /// GetDashletSetting reads, and returns whatever tables the procedure produces.
        /// </summary>
        public async Task<DataSet> SaveManageDashletSetting(ManageDashletSettings manageDashlet)
        {
            DataSet result = new DataSet();

            string saveManageDashletSetting = "[sCommon].[pManageDashletSettingAddUpdate]";

            try
            {
                // A null dashboardJson throws on ToString before the call; the exception is caught
                // and an empty DataSet is returned.
                result = await clOnnObj.getDataSetAsync(saveManageDashletSetting
                                                         , CommandType.StoredProcedure
                                                         , clOnnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, manageDashlet.OrgId.ToString())
                                                         , clOnnObj.GetSqlParam("@rScreenId", SqlDbType.Int, manageDashlet.screenId.ToString())
                                                         , clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, manageDashlet.UserId.ToString())
                                                         , clOnnObj.GetSqlParam("@rDashboardJson", SqlDbType.NVarChar, manageDashlet.dashboardJson.ToString())

                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Get Dashlet Definitions by user ID and type
        /// </summary>
        public async Task<List<GetDashletList>> GetUserDashlets(long userId, int dashletTypeMasterId)
        {
            // This local constant hides the class-level storedProcedureName for the rest of the
            // method.
            const string storedProcedureName = "[sSecurity].[pUserDashletGet]";
            List<GetDashletList> list = new List<GetDashletList>();

            try
            {
                DataSet dataset = await clOnnObj.getDataSetAsync(storedProcedureName, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                    clOnnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, dashletTypeMasterId.ToString())
                );

                // Only the first table is used. It is turned into a JSON array of row objects and
                // back into GetDashletList items, so column names must match property names. An
                // empty table gives "[]" and so an empty list.
                if (dataset != null && dataset.Tables.Count > 0)
                {
                    var json = JsonConvert.SerializeObject(dataset.Tables[0]);
                    // Falls back to an empty list if deserialization returns null.
                    list = JsonConvert.DeserializeObject<List<GetDashletList>>(json) ?? new List<GetDashletList>();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return list;
        }

        /// <summary>
        /// Save User Dashlets (XML bulk insert/update)
        /// </summary>
        public async Task<bool> SaveUserDashlets(long userId, int dashletTypeMasterId, List<DashletSaveItem> items)
        {
            // This local constant hides the class-level storedProcedureName, the same as in
            // GetUserDashlets.
            const string storedProcedureName = "[sSecurity].[pUserDashletUpdate]";

            try
            {
                // Builds one RoleDashlet element per item, each carrying the same UserId. For
                // example, two items produce a Table element holding two RoleDashlet children with
                // their DashletId and OrderIndex attributes. An empty list gives an empty Table
                // element, and a null list throws, which is caught and yields false.
                var root = new XElement("Table",
                    items.Select(i => new XElement("RoleDashlet",
                        new XAttribute("UserId", userId),
                        new XAttribute("DashletId", i.DashletId),
                        new XAttribute("OrderIndex", i.OrderIndex)
                    ))
                );

                // The XML is sent as a single unformatted string in an NVarChar parameter,
                // together with the user and dashlet type.
                var dataset = await clOnnObj.getDataSetAsync(storedProcedureName, CommandType.StoredProcedure,
                    clOnnObj.GetSqlParam("@rRoleDashletImpXml", SqlDbType.NVarChar, root.ToString(SaveOptions.DisableFormatting)),
                    clOnnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                    clOnnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, dashletTypeMasterId.ToString())
                );

                // Success means the first cell of the first row of the first table converts to 1;
                // a missing table or row, or any other value, means false.
                return dataset != null && dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0 &&
                       Convert.ToInt32(dataset.Tables[0].Rows[0][0]) == 1;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any exception, including one from building the XML, is reported as false after
                // logging.
                return false;
            }
        }
        #endregion
    }
}
