/*
 * Saves examination remarks, loads lookup, profile, employee-list and stock-issue data through
 * stored procedures and inline SQL, and keeps a change history for an examination.
 * CreateOPDLogForTracking reads every result set for an examination and builds one JSON snapshot
 * keyed by each set's DataOf value. AddOPDLog stores that snapshot and then calls ListOPDLog.
 * ListOPDLog reads the stored snapshots back, compares each one with the next through
 * GenerateOPDLogDifference, and filters the resulting field changes. The methods share clConnObj,
 * the org and user ids from SecuritySession.UserProfile, and the static reflection cache used by
 * GetProps. Most methods log exceptions and return an empty or default value instead of throwing.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Business.ClinicalInformationBE;
using static LordeFen.Core.Business.ClinicalInformationBE.OPD;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.MaterialManagementBE;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        /// <summary>
        /// The session user is sent as the creator, and every value is passed to GetSqlParam as a
        /// string. There is no catch here, so database errors reach the caller.
        /// </summary>
        public async Task<DataSet> SaveRemark(long Id, string Remark, short TypeId)
        {
            return await clConnObj.getDataSetAsync("[sExamination].[pSaveRemarkExamination]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, Id.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rTypeId", System.Data.SqlDbType.SmallInt, TypeId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.VarChar, 500, Remark)
                );
        }
        /// <summary>
        /// Returns an empty DataSet with no tables if the query fails, so callers should check
        /// Tables.Count before reading rows.
        /// </summary>
        public async Task<DataSet> doctorNameDropDownONtap(int HospitalId)
        {
            DataSet ds = new();
            try
            {
                // The result has one DoctorName row per clinic detail, formatted as
                // "name-specialization". If either column is NULL, the concatenation normally
                // yields NULL and ISNULL turns that row into an empty string.
                string sqlQuery = @"
            SELECT ISNULL(cmm.doctorname + '-' + cmm.specialization, '') AS DoctorName 
            FROM sCommon.tClinicMaster AS cm 
            INNER JOIN sCommon.tClinicDetails AS cmm 
                ON cm.id = cmm.clinicMasterID  
            WHERE cm.Id = @rId";

                ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, HospitalId)
                );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Takes no parameters and has no catch, so failures reach the caller.
        /// </summary>
        public async Task<DataSet> pGetSpo2AndPulseRangeMaster()
        {
            return await clConnObj.getDataSetAsync("sExamination.pGetSpo2RangeMaster", CommandType.StoredProcedure);
        }

        /// <summary>
        /// The org comes from the session, not from EmployeeSearchData. On failure the list stays
        /// empty rather than null.
        /// </summary>
        public async Task<List<FitUnFitAlert>> GetFitUnFitAlert(EmployeeSearch EmployeeSearchData)
        {
            List<FitUnFitAlert> FitUnFitAlert = new();
            string sqlQuery = "[sExamination].[pFitUnFitAlertGet]";
            try
            {
                var dt = await clConnObj.ExecuteSQLAsync<FitUnFitAlert>(sqlQuery,
                CommandType.StoredProcedure, clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, EmployeeSearchData.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipanSourcetId", SqlDbType.BigInt, EmployeeSearchData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                );
                FitUnFitAlert = dt.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return FitUnFitAlert;
        }
        /// <summary>
        /// Unlike GetFitUnFitAlert, the OrgId here is taken from the search object rather than from
        /// the session.
        /// </summary>
        public async Task<DataSet> GetEmployeeProfileDetailsById(EmployeeSearch EmployeeSearchData)
        {
            DataSet ds = new();
            string sqlQuery = "[sExamination].[pGetEmployeeProfileDetailsById]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sqlQuery,
                CommandType.StoredProcedure, clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeSearchData.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, EmployeeSearchData.OrgId.ToString())
            );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// On failure this returns null, not an empty page, so callers must check for null. Bit
        /// flags are sent as "True" or "False" strings, and a null SearchText is passed through as
        /// null.
        /// </summary>
        public async Task<PaginationResult<OPDEmployeeSearchDetail>> BindOPDEmployeeListSidebar(OPDEmployeeSearchDetail searchDetail)
        {
            try
            {
                return await clConnObj.ExecuteSQLPageAsync<OPDEmployeeSearchDetail>("sExamination.pGetCompanyEmployeeList",
                          clConnObj.GetSqlParam("@rPostingAt", System.Data.SqlDbType.Int, searchDetail.PostingAt.ToString()),
                          clConnObj.GetSqlParam("@rIsOutSourceAppointment", System.Data.SqlDbType.Bit, searchDetail.IsOutSourceAppointment.ToString()),
                          clConnObj.GetSqlParam("@rIsEmployeeVisited", System.Data.SqlDbType.Bit, searchDetail.IsEmployeeVisited.ToString()),
                          clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                          clConnObj.GetSqlParam("@rUnitId", System.Data.SqlDbType.Int, searchDetail.UnitId.ToString()),
                          clConnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, searchDetail.LocationId.ToString()),
                          clConnObj.GetSqlParam("@rSearchText", System.Data.SqlDbType.VarChar, 50, searchDetail.SearchText?.ToString())
                         ); ;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// All three filter values, including OrgId, come from groupItemData. Failures give an
        /// empty DataSet.
        /// </summary>
        public async Task<DataSet> OPDGroupItemIssueDetailsGet(GroupItemIssue groupItemData)
        {
            DataSet ds = new();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sProcurement].[pOPDGroupItemIssueDetailsGet]", System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rGroupItemId", System.Data.SqlDbType.Int, groupItemData.GroupItemId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int, groupItemData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, groupItemData.OrgId.ToString())
                 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns 0 when the procedure yields no tables or when an exception occurs. Otherwise it
        /// returns AddOPDLog's result, which is -101 if that insert fails.
        /// </summary>
        public async Task<int> CreateOPDLogForTracking(long examinationId)
        {
            var result = 0;

            try
            {
                var ds = await clConnObj.getDataSetAsync(_GetAllDetailsForOPDLog, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examinationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                );
                if (ds is null || ds.Tables.Count == 0)
                {
                    return result;
                }
                var rootObj = new Dictionary<string, object>();

                foreach (DataTable dt in ds.Tables)
                {
                    // Only the first row's DataOf value names the section, so every row of a table
                    // is filed under that one section. Tables with no rows, or without a DataOf
                    // column, are left out of the snapshot.
                    if (dt is null || dt.Rows.Count == 0 || !dt.Columns.Contains("DataOf")) continue;

                    // The key is trimmed and lowercased, for example " Vitals " becomes "vitals".
                    // Two tables whose DataOf values differ only in case or spacing therefore
                    // share one key.
                    var dataOf = dt.Rows[0]["DataOf"]?.ToString()?.Trim()?.ToLower();
                    if (string.IsNullOrWhiteSpace(dataOf)) continue;

                    // The JSON round trip turns DataTable rows into plain column-to-value
                    // dictionaries that serialize cleanly. If PrepareJsonForOPDLog fails and
                    // returns an empty string, the parsed list is null and the table is skipped.
                    var json = PrepareJsonForOPDLog(dt);
                    var parsedList = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(json);

                    if (parsedList is not null)
                    {
                        // A later table with the same key replaces the earlier one.
                        rootObj[dataOf] = parsedList; // 👈 dynamic key
                    }
                }
                // An empty rootObj still serializes to "{}". That text passes the whitespace check
                // below, so a snapshot is stored even when no section had data.
                var finalJson = JsonConvert.SerializeObject(
                    rootObj,
                    Formatting.Indented
                );

                if (!string.IsNullOrWhiteSpace(finalJson))
                {
                    result = await AddOPDLog(examinationId, finalJson);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return result;
        }
        /// <summary>
        /// Every column is copied, including DataOf itself, which is why ListOPDLog later drops
        /// "dataof" fields. Any failure, such as a null table, is logged and returns an empty
        /// string.
        /// </summary>
        public static string PrepareJsonForOPDLog(DataTable dataTable)
        {
            var rows = new List<Dictionary<string, object>>();
            var json = string.Empty;

            try
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    var dictRow = new Dictionary<string, object>();

                    foreach (DataColumn col in dataTable.Columns)
                    {
                        dictRow[col.ColumnName] = row[col];
                    }
                    rows.Add(dictRow);
                }

                json = JsonConvert.SerializeObject(rows, Formatting.Indented);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return json;
        }
        /// <summary>
        /// Convert.ToInt32 turns a null scalar into 0. A DBNull scalar, or any database error,
        /// throws and is reported as -101.
        /// </summary>
        public async Task<int> AddOPDLog(long examinationId, string opdLogJson)
        {
            var result = 0;

            try
            {
                var obj = await clConnObj.ExecuteSQLScalarAsync(_AddOPDLog, CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, examinationId.ToString()),
                                  clConnObj.GetSqlParam("@rOPDLogJson", System.Data.SqlDbType.NVarChar, opdLogJson),
                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                          );
                result = Convert.ToInt32(obj);

                var searchListOPDLog = new SearchListOPDLog();
                searchListOPDLog.ExaminationId = examinationId;
                // The session OrgId is cast to short to match the SmallInt parameter.
                searchListOPDLog.OrgId = (short)SecuritySession.UserProfile.OrgId;

                await ListOPDLog(searchListOPDLog);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                result = -101;
            }

            return result;
        }
        /// <summary>
        /// Snapshots are compared in the order the procedure returns them. Rows with blank JSON or
        /// JSON that cannot be parsed are dropped, so the snapshots on either side of a bad one get
        /// compared directly.
        /// </summary>
        public async Task<List<OPDDiffrence>> ListOPDLog(SearchListOPDLog searchListOPDLog)
        {
            List<OPDLog> opdLogs = new List<OPDLog>();
            List<OPDDiffrence> opdDiffrence = new List<OPDDiffrence>();
            try
            {
                opdLogs = (await clConnObj.ExecuteSQLAsync<OPDLog>(_ListOPDLog, CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, searchListOPDLog.ExaminationId.ToString()),
                                  clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.SmallInt, searchListOPDLog.OrgId.ToString())
                )).ToList();

                if (opdLogs.Count > 0)
                {
                    var rootList = opdLogs
                                .Where(x => !string.IsNullOrWhiteSpace(x.OPDLogJson))
                                .Select(x =>
                                {
                                    try
                                    {
                                        return JsonConvert.DeserializeObject<RootOPDLog>(x.OPDLogJson);
                                    }
                                    catch (Exception ex)
                                    {
                                        Serilog.Log.Error(ex, ex.Message);
                                        return null;
                                    }
                                })
                                .Where(x => x is not null)
                                .ToList();

                    // At least two parsed snapshots are needed for a comparison. With zero or one,
                    // the method returns an empty list and ApplyOpdLogMeta is not called.
                    if (rootList !.Count > 1)
                    {
                        opdDiffrence = GenerateOPDLogDifference(rootList);
                        
                        if (opdDiffrence.Count > 0)
                        {
                            var jsonOnlyModules = new List<string>
                            {
                                "disease",
                                "prescription",
                                "testdetail"
                            };

                            // For these three modules, only entries whose old or new value is
                            // accepted by IsJson are kept; other modules pass unchanged.
                            // x.Module.ToLower throws on a null Module, and the catch then returns
                            // the unfiltered list without ApplyOpdLogMeta.
                            opdDiffrence = opdDiffrence
                                .Where(x =>
                                    !jsonOnlyModules.Contains(x.Module.ToLower())
                                    || IsJson(x.OldValue)
                                    || IsJson(x.NewValue)
                                )
                                .ToList();

                            // Drops entries where a field went from blank to a bare "-". Such a
                            // change only reflects how empty values are displayed.
                            opdDiffrence = opdDiffrence
                                .Where(x => !(x.NewValue?.Trim() == "-" && string.IsNullOrWhiteSpace(x.OldValue)))
                                .ToList();
                            // Removes the DataOf marker column, which PrepareJsonForOPDLog copies
                            // into every row, along with entries that have no field name.
                            opdDiffrence = opdDiffrence
                                            .Where(x => x is not null &&
                                                        !string.IsNullOrWhiteSpace(x.FieldName) &&
                                                         !x.FieldName.Equals("dataof", StringComparison.OrdinalIgnoreCase))
                                            .ToList();
                        }

                        // Receives every fetched log row, including the ones whose JSON was
                        // skipped above, and runs even when no differences remain.
                        ApplyOpdLogMeta(opdDiffrence, opdLogs);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return opdDiffrence;
        }
        /// <summary>
        /// Compares neighbouring snapshots as the pairs (0,1), (1,2) and so on. For example, four
        /// snapshots give three comparisons, with nextIndex values 1, 2 and 3 recorded on the
        /// entries.
        /// </summary>
        public List<OPDDiffrence> GenerateOPDLogDifference(List<RootOPDLog> rootOPDLogs)
        {
            var opdDifferences = new List<OPDDiffrence>();
            if (rootOPDLogs is null || rootOPDLogs.Count < 2)
                return opdDifferences;

            try
            {
                for (int index = 0; index < rootOPDLogs.Count - 1; index++)
                {
                    int nextIndex = index + 1;
                    Log.Error("Index = {Index}, TotalCount = {TotalCount}", index, rootOPDLogs.Count);
                    var olderLog = rootOPDLogs[index];
                    var newerLog = rootOPDLogs[nextIndex];

                    var diffs = CompareOPDLogDifference(olderLog, newerLog, index, nextIndex);

                    // This is the same module filter ListOPDLog applies later, but here it ignores
                    // case and treats a null Module as empty, so entries with a null Module are
                    // kept.
                    var skipJsonList = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                    {
                        "Disease",
                        "Prescription",
                        "TestDetail"
                    };

                    var filteredDiffs = new List<OPDDiffrence>();

                    foreach (var diff in diffs)
                    {
                        if (!skipJsonList.Contains(diff.Module ?? string.Empty) ||
                            IsJson(diff.OldValue) ||
                            IsJson(diff.NewValue))
                        {
                            filteredDiffs.Add(diff);
                        }
                    }

                    opdDifferences.AddRange(filteredDiffs);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop, but the differences already collected from earlier
                // pairs are still returned.
                Log.Error(ex, ex.Message);
            }

            return opdDifferences;
        }
        /// <summary>
        /// Reflects each type's public, readable, non-indexer instance properties once and reuses
        /// the cached array for later comparisons.
        /// </summary>
        private static System.Reflection.PropertyInfo[] GetProps(Type t) =>
                _propCache.GetOrAdd(t, _ => t.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                            .Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray());
        /// <summary>
        /// A null value becomes an empty string, so null and "" compare equal. Dates use the
        /// round-trip "o" format so they compare exactly, while other values use ToString.
        /// </summary>
        private static string? AsString(object? value)
        {
            if (value is null) return string.Empty;

            if (value is DateTime dt) return dt.ToString("o");
            if (value is DateTimeOffset dto) return dto.ToString("o");

            return value.ToString() ?? string.Empty;
        }
        /// <summary>
        /// Produces compact JSON and omits null properties, so a row whose property is null matches
        /// one where that property is absent. A new options object is built on each call.
        /// </summary>
        private static string AsJson<T>(T obj) => System.Text.Json.JsonSerializer.Serialize(obj, new JsonSerializerOptions
        {
            WriteIndented = false,
            DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull
        });
        /// <summary>
        /// If both objects are null, nothing is added. If only one is null, every property of the
        /// other that is non-blank is reported as "Modified" against an empty value.
        /// </summary>
        private void AddObjectDiffs<T>(List<OPDDiffrence> diffs, string module, int nextIndex, T? oldObj, T? newObj, string? fieldPrefix = null)
        {
            if (oldObj is null && newObj is null) return;

            // For the "OPD - Refer" module, blank values on both sides are shown as "-" before
            // comparing. An empty-to-"X" change is then reported as "-" to "X".
            var isReferModule = string.Equals(module, "OPD - Refer", StringComparison.OrdinalIgnoreCase);

            foreach (var p in GetProps(typeof(T)))
            {
                var oldVal = oldObj is null ? null : p.GetValue(oldObj);
                var newVal = newObj is null ? null : p.GetValue(newObj);

                var o = AsString(oldVal)?.Trim();
                var n = AsString(newVal)?.Trim();

                // 🔥 null/empty -> "-"
                if (isReferModule)
                {
                    o = string.IsNullOrWhiteSpace(o) ? "-" : o;
                    n = string.IsNullOrWhiteSpace(n) ? "-" : n;
                }

                // The comparison is trimmed and case-insensitive, so " abc" and "ABC" count as
                // equal and produce no entry.
                if (!string.Equals(o, n, StringComparison.OrdinalIgnoreCase))
                {
                    diffs.Add(new OPDDiffrence
                    {
                        Module = module,
                        Index = nextIndex,
                        FieldName = string.IsNullOrEmpty(fieldPrefix) ? p.Name : $"{fieldPrefix}.{p.Name}",
                        Action = "Modified",
                        OldValue = o,
                        NewValue = n
                    });
                }
            }
        }
        /// <summary>
        /// Rows with a key are matched by that key; rows whose key is null are matched by position.
        /// If a list contains the same key twice, ToDictionary throws an ArgumentException, which
        /// propagates to the caller.
        /// </summary>
        private void AddListDiffs<T>(List<OPDDiffrence> diffs, string module, int nextIndex, IEnumerable<T>? oldList, IEnumerable<T>? newList, Func<T, long?> keySelector)
        {
            // Normalize
            var oldL = (oldList ?? Enumerable.Empty<T>()).ToList();
            var newL = (newList ?? Enumerable.Empty<T>()).ToList();

            // Build dictionaries for properly-keyed rows
            var oldDict = oldL.Where(x => keySelector(x) is not null).ToDictionary(x => keySelector(x)!.Value, x => x);
            var newDict = newL.Where(x => keySelector(x) is not null).ToDictionary(x => keySelector(x)!.Value, x => x);

            // Added (by Id only)
            foreach (var id in newDict.Keys.Except(oldDict.Keys))
            {
                var newItem = newDict[id];
                diffs.Add(new OPDDiffrence
                {
                    Module = module,
                    Index = nextIndex,
                    FieldName = $"{module}[DetailId:{id}]",
                    Action = "Added",
                    OldValue = string.Empty,
                    NewValue = AsJson(newItem)
                });
            }

            // Removed (by Id only)
            foreach (var id in oldDict.Keys.Except(newDict.Keys))
            {
                var oldItem = oldDict[id];
                diffs.Add(new OPDDiffrence
                {
                    Module = module,
                    Index = nextIndex,
                    FieldName = $"{module}[DetailId:{id}]",
                    Action = "Removed",
                    OldValue = AsJson(oldItem),
                    NewValue = string.Empty
                });
            }

            // Modified by Id (then field-level)
            foreach (var id in oldDict.Keys.Intersect(newDict.Keys))
            {
                var o = oldDict[id];
                var n = newDict[id];

                var oJson = AsJson(o);
                var nJson = AsJson(n);

                // A changed row is reported once as a whole-row JSON "Modified" entry, then again
                // per field by AddObjectDiffs. The per-field entries carry plain values, which
                // ListOPDLog removes for the disease, prescription and test detail modules.
                if (!string.Equals(oJson, nJson, StringComparison.Ordinal))
                {
                    diffs.Add(new OPDDiffrence
                    {
                        Module = module,
                        Index = nextIndex,
                        FieldName = $"{module}[DetailId:{id}]",
                        Action = "Modified",
                        OldValue = oJson,
                        NewValue = nJson
                    });
                }

                // Also add field level compare for this matched id
                AddObjectDiffs(diffs, module, nextIndex, o, n, $"{module}[DetailId:{id}]");
            }

            // Unkeyed rows are compared by index.
            var oldUnkeyed = oldL.Where(x => keySelector(x) is null).ToList();
            var newUnkeyed = newL.Where(x => keySelector(x) is null).ToList();

            // Only the shorter length is compared field by field. For example, with 3 old and 5
            // new unkeyed rows, positions 0 to 2 are compared and positions 3 and 4 become
            // "Added".
            var maxLen = Math.Min(oldUnkeyed.Count, newUnkeyed.Count);

            for (int i = 0; i < maxLen; i++)
            {
                // Positional pairs get field-level entries only, with no whole-row JSON entry.
                AddObjectDiffs(diffs, module, nextIndex, oldUnkeyed[i], newUnkeyed[i], $"{module}[idx:{i}]");
            }

            // Extra new unkeyed rows -> Added
            for (int i = maxLen; i < newUnkeyed.Count; i++)
            {
                diffs.Add(new OPDDiffrence
                {
                    Module = module,
                    Index = nextIndex,
                    FieldName = $"{module}[idx:{i}]",
                    Action = "Added",
                    OldValue = string.Empty,
                    NewValue = AsJson(newUnkeyed[i])
                });
            }

            // Extra old unkeyed rows -> Removed
            for (int i = maxLen; i < oldUnkeyed.Count; i++)
            {
                // Old rows beyond the new list's length are reported as "Removed", with the whole
                // row as JSON in OldValue.
                diffs.Add(new OPDDiffrence
                {
                    Module = module,
                    Index = nextIndex,
                    FieldName = $"{module}[idx:{i}]",
                    Action = "Removed",
                    OldValue = AsJson(oldUnkeyed[i]),
                    NewValue = string.Empty
                });
            }
        }
    }
}
