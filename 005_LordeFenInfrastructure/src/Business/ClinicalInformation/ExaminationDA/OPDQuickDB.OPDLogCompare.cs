/*
 * Builds a list of differences between two OPD log snapshots, section by section, and tags each
 * difference with the later snapshot's index. ApplyOpdLogMeta is meant to run on that list
 * afterwards: it joins each difference's Index to an OPDLog RowIndex to fill in who changed it and
 * when. Separately, the partial class loads an employee's status through a stored procedure and
 * offers a check for whether a string looks like a JSON object or array.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net.Http;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Newtonsoft.Json;
using RestSharp;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using System.Text.Json;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        public List<OPDDiffrence> CompareOPDLogDifference(RootOPDLog currentItem, RootOPDLog nextItem, int currentIndex, int nextIndex)
        {
            var opdDiffrence = new List<OPDDiffrence>();
            try
            {

                // Compare nested logs
                var currentOpdExamination = currentItem?.examinationopdlog?.FirstOrDefault();
                // Only the first entry of each single-record log list is compared. A null snapshot
                // or list yields null here, which is passed on unchanged.
                var nextOpdExamination = nextItem?.examinationopdlog?.FirstOrDefault();
                // Every diff is tagged with nextIndex, so ApplyOpdLogMeta later attributes it to
                // the log row that produced the newer state.
                AddObjectDiffs(opdDiffrence, "OPD", nextIndex, currentOpdExamination, nextOpdExamination);

                var currentVitalOpd = currentItem?.vitalopdlog?.FirstOrDefault();
                var nextVitalOpd = nextItem?.vitalopdlog?.FirstOrDefault();
                AddObjectDiffs(opdDiffrence, "OPD-Vital", nextIndex, currentVitalOpd, nextVitalOpd);

                var currentReferOpd = currentItem?.referopdlog?.FirstOrDefault();
                var nextReferOpd = nextItem?.referopdlog?.FirstOrDefault();
                AddObjectDiffs(opdDiffrence, "OPD-Refer", nextIndex, currentReferOpd, nextReferOpd);

                var currentOpdOtherDetail = currentItem?.opdotherdetaillog?.FirstOrDefault();
                var nextOpdOtherDetail = nextItem?.opdotherdetaillog?.FirstOrDefault();
                AddObjectDiffs(opdDiffrence, "OPD Other Detail", nextIndex, currentOpdOtherDetail, nextOpdOtherDetail);

                // Compare lists of detail items
                AddListDiffs(opdDiffrence, "Disease", nextIndex, currentItem?.diseaseopdlog, nextItem?.diseaseopdlog, x => x.DetailId);
                // Detail rows are matched by DetailId rather than by position, so reordered lists
                // compare by identity.
                AddListDiffs(opdDiffrence, "Prescription", nextIndex, currentItem?.prescriptionopdlog, nextItem?.prescriptionopdlog, x => x.DetailId);
                AddListDiffs(opdDiffrence, "TestDetail", nextIndex, currentItem?.testdetailopdlog, nextItem?.testdetailopdlog, x => x.DetailId);
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so callers get whatever diffs were gathered
                // before the failure, possibly an empty list.
                Serilog.Log.Error(e, e.Message);
            }
            return opdDiffrence;
        }

        public async Task<DataSet> GetEmployeeStatusAsync(OPDQuick oPDQuick)
        {
            DataSet dsResult = new DataSet();
            try
            {
                // Unlike the comparer, failures here are logged and then rethrown. A null
                // ParticipantSourceId is sent as an empty string, and the store location comes
                // from the current session's user profile.
                dsResult = await clConnObj.getDataSetAsync("[sHrm].[pGetStatusOfEmployee]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, 300, oPDQuick.EmployeeCode),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.Char, oPDQuick.Examination?.ParticipantSourceId != null ? Convert.ToString(oPDQuick.Examination.ParticipantSourceId) : string.Empty),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SecuritySession.UserProfile.StoreLocationId.ToString())
                );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return dsResult;
        }
        private bool IsJson(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;
            // This shape check rejects bare scalars such as 42 or "x", which JsonDocument.Parse
            // would otherwise accept as valid JSON.
            input = input.Trim();

            // Check for JSON object or array
            if (!(input.StartsWith("{") && input.EndsWith("}")) &&
                !(input.StartsWith("[") && input.EndsWith("]")))
                return false;

            try
            {
                JsonDocument.Parse(input);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Enriches each OPDDiffrence with ModifiedBy and ModifiedOn from OPDLog.
        /// RowIndex is the link: opdDiffrence.Index == log.RowIndex.
        /// </summary>
        public static void ApplyOpdLogMeta(List<OPDDiffrence> opdDiffrence, List<OPDLog> OPDLogList)
        {
            // Returns silently when either list is null; an empty diff list simply does nothing.
            if (opdDiffrence == null || OPDLogList == null) return;

            // Build a lookup: RowIndex -> first OPDLog with that RowIndex
            var logLookup = OPDLogList
                .GroupBy(l => l.RowIndex)
                .ToDictionary(g => g.Key, g => g.First());

            foreach (var item in opdDiffrence)
            {
                if (logLookup.TryGetValue(item.Index, out var log))
                {
                    // For example, ModifiedBy "Admin" with EmployeeCode "E12" gives "Admin (E12)".
                    // A blank EmployeeCode gives just "Admin", and a blank ModifiedBy gives "-".
                    item.ModifiedBy = !string.IsNullOrWhiteSpace(log.ModifiedBy)
                    ? (string.IsNullOrWhiteSpace(log.EmployeeCode) ? log.ModifiedBy : log.ModifiedBy + " (" + log.EmployeeCode + ")")
                    : "-";
                    item.ModifiedOn = log.GeneratedOn ?? string.Empty;
                }
                else
                {
                    // Diffs with no matching log row get the same placeholders as a log with no
                    // modifier, so the fields are never left null.
                    item.ModifiedBy = "-";
                    item.ModifiedOn = string.Empty;
                }
            }
        }

        /// <summary>
        /// A static, thread-safe map from a type to its PropertyInfo array, shared by every
        /// instance of the class.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, System.Reflection.PropertyInfo[]> _propCache = new();

    }
}
