/*
 * Stores, updates and reads examination diagnosis data by running one stored procedure per call,
 * or one per list item. Each method turns its arguments into SqlParameter values, mostly as
 * strings, and runs them through a clConn helper built from the injected connection options.
 * Writes use ExecuteSQLScalarAsync and turn the returned scalar into an id or status code. Reads
 * map rows to ExaminationDiagnosis lists, a single entity or a DataSet. Every method catches
 * exceptions, logs them with Serilog and returns a fallback value (0, -1, an empty list, null or
 * an empty DataSet) instead of throwing, so callers must check what comes back. Most methods take
 * organisation and user ids from the entity they are given, but the tracker and health-index
 * updates read them from SecuritySession.UserProfile.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.SessionHelper;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Keeps no state besides the injected connection options, so one instance can serve calls one
    /// after another. No method in the class opens or keeps a connection itself; that is left to
    /// clConn.
    /// </summary>
    public class DiagnosisDB
    {
        /// <summary>
        /// Kept only so it can be handed to each new clConn; nothing else reads it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public DiagnosisDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Every read of this property builds a new clConn. Each GetSqlParam call and each Execute
        /// call below therefore works on its own instance, and the connection options are the only
        /// thing they share.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public async Task<string> DiagnosisQueryRun(string Query)
        {
            // Starts as string.Empty, so a failed call returns the same empty string a caller
            // would see if nothing came back.
            string Result = string.Empty;
            try
            {
                string strSPName = "sExamination.pDiagnosisQueryRun";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rQuery", SqlDbType.NVarChar, Query),

                };

                Result = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, arrPm));
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, and the caller receives only the initial
                // Result value.
                Log.Error(e, e.Message);
            }
            return Result;
        }
        /// <summary>
        /// Inserts a diagnosis setup row from the entity's fields and returns the procedure's
        /// scalar as an int. Numeric ids are sent through ToString() because GetSqlParam is given
        /// string values here. The method returns 0 when the call or the conversion fails.
        /// </summary>
        public async Task<int> DiagnosisSetupAdd(ExaminationDiagnosis DiagnosisSetupData)
        {
            int Result = 0;
            try
            {
                string strSPName = "sExamination.pDiagnosisSetupAdd";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, DiagnosisSetupData.Id.ToString()),
                    clConnObj.GetSqlParam("@rServiceAreaId", SqlDbType.Int, DiagnosisSetupData.ServiceAreaId.ToString()),
                    clConnObj.GetSqlParam("@rQueryText", SqlDbType.NVarChar, DiagnosisSetupData.QueryText),
                    clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, DiagnosisSetupData.DiagnosisRemark),
                    clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, DiagnosisSetupData.RecommendationEnglish),
                    clConnObj.GetSqlParam("@rRecommendationLocal", SqlDbType.NVarChar, DiagnosisSetupData.RecommendationLocal),
                    clConnObj.GetSqlParam("@rRecommendationNational", SqlDbType.NVarChar, DiagnosisSetupData.RecommendationNational),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisSetupData.OrgId.ToString()),



                };

                string insertIds = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, arrPm);

                // If the scalar text is not numeric, Convert.ToInt32 throws a FormatException,
                // which the catch below logs, leaving Result at 0. A null string converts to 0
                // without throwing, so a caller gets 0 in both cases.
                Result = Convert.ToInt32(insertIds);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Removes a record through the shared sCommon.pRecordRemove procedure. The table name is
        /// fixed to sExamination.tDiagnosisSetup, so this method can only target diagnosis setup
        /// rows, and each request is scoped by orgId and id. It returns the procedure's scalar as
        /// an int, or 0 on failure.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, int id)
        {
            int ReturnCode = 0;
            try
            {
                // The parameters are passed one by one rather than as a prebuilt array. They end
                // up in the same three named arguments the procedure expects.
                string removeResult = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, "sExamination.tDiagnosisSetup"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));
                ReturnCode = Convert.ToInt32(removeResult);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Inserts one diagnosis result and returns its new id. For example, a scalar of "57" gives
        /// 57, while a scalar of "0", a non-numeric value or an exception all give -1. The same
        /// entity fields are used by CreateDiagnosisData, which loops over a list instead.
        /// </summary>
        public async Task<long> CreateDiagnosisResult(ExaminationDiagnosis DiagnosisDetailsData)
        {
            long Result = 0;
            try
            {
                string strSPName = "sExamination.pDiagnosisResultAdd";
                // Optional fields (UnfitActionId, ActionDate, ParentExaminationId,
                // TempWithdrawDuration, FitnessDate, ScopeId) are sent as the string form of
                // DBNull.Value when null. ActionDate and FitnessDate are otherwise formatted as
                // yyyy/MM/dd, so any time of day is dropped before sending. Reason and ScopeRemark
                // are passed as they are, null included.
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisDetailsData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, DiagnosisDetailsData.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, DiagnosisDetailsData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, DiagnosisDetailsData.DiagnosisRemark),
                    clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, DiagnosisDetailsData.RecommendationEnglish),
                    clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, DiagnosisDetailsData.FitUnfitId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, DiagnosisDetailsData.ExaminationStatusId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, DiagnosisDetailsData.UserId.ToString()),
                    clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, DiagnosisDetailsData.IsUnderObservation.ToString()),
                    clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Int, DiagnosisDetailsData.IsPublish.ToString()),
                    DiagnosisDetailsData.UnfitActionId != null ? clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DiagnosisDetailsData.UnfitActionId.ToString()) : clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DBNull.Value.ToString()),
                    DiagnosisDetailsData.ActionDate != null ? clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, Convert.ToDateTime(DiagnosisDetailsData.ActionDate).ToString("yyyy/MM/dd")) : clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                    clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, DiagnosisDetailsData.Reason),
                    DiagnosisDetailsData.ParentExaminationId != null ? clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DiagnosisDetailsData.ParentExaminationId.ToString()) : clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DBNull.Value.ToString()),
                    DiagnosisDetailsData.TempWithdrawDuration != null ? clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, DiagnosisDetailsData.TempWithdrawDuration.ToString()) : clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, DBNull.Value.ToString()),
                    DiagnosisDetailsData.FitnessDate != null ? clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, Convert.ToDateTime(DiagnosisDetailsData.FitnessDate).ToString("yyyy/MM/dd")) : clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                    DiagnosisDetailsData.ScopeId != null ? clConnObj.GetSqlParam("@rScopeId", SqlDbType.Int, DiagnosisDetailsData.ScopeId.ToString()) : clConnObj.GetSqlParam("@rScopeId", SqlDbType.Int, DBNull.Value.ToString()),
                    clConnObj.GetSqlParam("@rScopeRemark", SqlDbType.NVarChar, DiagnosisDetailsData.ScopeRemark)


                };

                string Id = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, arrPm);

                // Convert.ToInt64 of non-numeric text throws and is caught below. Result then
                // stays 0 and becomes -1 at the end.
                Result = Convert.ToInt64(Id);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Zero, negative and failed results all collapse to -1. A caller therefore cannot tell
            // a procedure that returned 0 apart from an exception.
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }


            /// <summary>
            /// Writes a fitness log entry for the given FitnessId, taking the examination id from
            /// the entity's SourceId. It returns a bare Task, so the caller gets no id and no
            /// status; a failure shows up only in the Serilog output.
            /// </summary>
            public async Task CreateFitnessLog(ExaminationDiagnosis DiagnosisDetailsData, long FitnessId)
            {
                try
                {
                    string strSPName = "sExamination.pFitnessLogAdd";
                    // An ActionDate that formats as 0001/01/01 (the default DateTime value) is
                    // sent as DBNull like a missing one, so an unset date is not stored as a real
                    // date. Reason is trimmed, and a null Reason becomes an empty string.
                    // @rCreatedDateTime is today's local date, with the time of day dropped by the
                    // yyyy/MM/dd format.
                    SqlParameter[] arrPm = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiagnosisDetailsData.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rFitnessId", SqlDbType.BigInt, FitnessId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, DiagnosisDetailsData.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, DiagnosisDetailsData.IsUnderObservation.ToString()),
                        clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, DiagnosisDetailsData.FitUnfitId.ToString()),
                        DiagnosisDetailsData.UnfitActionId != null ? clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DiagnosisDetailsData.UnfitActionId.ToString()) : clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DBNull.Value.ToString()),
                        DiagnosisDetailsData.ActionDate != null && Convert.ToDateTime(DiagnosisDetailsData.ActionDate.Value).ToString("yyyy/MM/dd") != "0001/01/01" ? clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, Convert.ToDateTime(DiagnosisDetailsData.ActionDate).ToString("yyyy/MM/dd")) : clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, DiagnosisDetailsData.Reason != null ? DiagnosisDetailsData.Reason.Trim() : ""),
                        clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DiagnosisDetailsData.UserId.ToString()),
                        clConnObj.GetSqlParam("@rCreatedDateTime", SqlDbType.DateTime, DateTime.Now.ToString("yyyy/MM/dd")),
                        

                    };

                // The scalar is read and converted. A non-numeric return raises a FormatException,
                // which the catch below logs.
                string Id = await clConnObj.ExecuteSQLScalarAsync(strSPName, CommandType.StoredProcedure, arrPm);
                Convert.ToInt64(Id);
            }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }

            /// <summary>
            /// Runs sExamination.pDiagnosisResultAdd once per list item, in order, with no
            /// transaction in this code. Result is overwritten on each pass, so only the last id is
            /// returned: items returning 10, 11 and 12 give 12. If the second call throws, the loop
            /// stops and 10 is returned, the third item is never sent, and the first stays as the
            /// procedure left it. An empty list leaves Result at 0 and returns -1. A null list
            /// throws in foreach, which is caught and also gives -1.
            /// </summary>
            public async Task<long> CreateDiagnosisData(List<ExaminationDiagnosis> examinationDiagnoses)
        {
            long Result = 0;
            try
            {
                foreach (var d in examinationDiagnoses)
                {
                    string _DiagnosisDetailsAdd = "sExamination.pDiagnosisResultAdd";
                    // Unlike CreateDiagnosisResult, ActionDate and FitnessDate are sent with their
                    // default ToString() text rather than as yyyy/MM/dd. Their form therefore
                    // follows that default format.
                    SqlParameter[] arrPm = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, d.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, d.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, d.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, d.DiagnosisRemark),
                        clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, d.RecommendationEnglish),
                        clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, d.FitUnfitId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, d.ExaminationStatusId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, d.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, d.IsUnderObservation.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Int, d.IsPublish.ToString()),
                        d.UnfitActionId != null ? clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, d.UnfitActionId.ToString()) : clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DBNull.Value.ToString()),
                        d.ActionDate != null ? clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, d.ActionDate.ToString()) : clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, d.Reason),
                        d.ParentExaminationId != null ? clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, d.ParentExaminationId.ToString()) : clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DBNull.Value.ToString()),
                        d.TempWithdrawDuration != null ? clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, d.TempWithdrawDuration.ToString()) : clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, DBNull.Value.ToString()),
                        d.FitnessDate != null ? clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, d.FitnessDate.ToString()) : clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                   d.ScopeId != null ? clConnObj.GetSqlParam("@rScopeId", SqlDbType.Int, d.ScopeId.ToString()) : clConnObj.GetSqlParam("@rScopeId", SqlDbType.Int, DBNull.Value.ToString()),
                    clConnObj.GetSqlParam("@rScopeRemark", SqlDbType.NVarChar, d.ScopeRemark),


                    };

                    string Id = await clConnObj.ExecuteSQLScalarAsync(_DiagnosisDetailsAdd, CommandType.StoredProcedure, arrPm);

                    // Each pass replaces the previous id, so the earlier ids are not kept
                    // anywhere.
                    Result = Convert.ToInt64(Id);

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Updates each item through sExamination.pDiagnosisUpdateResultALL, one call per item. The
        /// parameters are the same as in CreateDiagnosisData, plus the NewDiabetic and
        /// NewHyperTension flags, and without the scope fields. Organisation and user come from
        /// each item. The return value follows the same rule: the last item's id, or -1 when it is
        /// non-positive, the list is empty, or any call throws and stops the loop.
        /// </summary>
        public async Task<long> UpdateALLResult(List<ExaminationDiagnosis> DiagnosisDetailsData)
        {
            long Result = 0;
            try
            {
                foreach (var d in DiagnosisDetailsData)
                {
                    string _DiagnosisDetailsAdd = "sExamination.pDiagnosisUpdateResultALL";
                    SqlParameter[] arrPm = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, d.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, d.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, d.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, d.DiagnosisRemark),
                        clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, d.RecommendationEnglish),
                        clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, d.FitUnfitId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, d.ExaminationStatusId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, d.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, d.IsUnderObservation.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Int, d.IsPublish.ToString()),
                        clConnObj.GetSqlParam("@rIsNewDiabetic", SqlDbType.Bit, d.NewDiabetic.ToString()),
                        clConnObj.GetSqlParam("@rIsNewHyperTension", SqlDbType.Bit, d.NewHyperTension.ToString()),
                        d.UnfitActionId != null ? clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, d.UnfitActionId.ToString()) : clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DBNull.Value.ToString()),
                        d.ActionDate != null ? clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, d.ActionDate.ToString()) : clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, d.Reason),
                        d.ParentExaminationId != null ? clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, d.ParentExaminationId.ToString()) : clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DBNull.Value.ToString()),
                        d.TempWithdrawDuration != null ? clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, d.TempWithdrawDuration.ToString()) : clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, DBNull.Value.ToString()),
                        d.FitnessDate != null ? clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, d.FitnessDate.ToString()) : clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, DBNull.Value.ToString()),

                    };

                    string Id = await clConnObj.ExecuteSQLScalarAsync(_DiagnosisDetailsAdd, CommandType.StoredProcedure, arrPm);

                    // Only the last successful item decides the return value; earlier results are
                    // discarded.
                    Result = Convert.ToInt64(Id);

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Makes a single procedure call for many examinations, passing SourceIds as one NVarChar
        /// value. How that string is split is decided by the procedure. Organisation and user are
        /// read from SecuritySession.UserProfile, so the entity's own OrgId and UserId are ignored.
        /// A missing session profile throws inside the try and turns into -1.
        /// </summary>
        public async Task<long> UpdateALLResultTracker(ExaminationDiagnosis DiagnosisDetailsData)
        {
            long Result = 0;
            try
            {
                string _DiagnosisDetailsAdd = "[sExamination].[pDiagnosisUpdateResultALLTrackerBySourceIds]";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, DiagnosisDetailsData.MainTypeId),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, DiagnosisDetailsData.SetupGroupId),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, DiagnosisDetailsData.SetupId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, DiagnosisDetailsData.StoreLocationId),
                    clConnObj.GetSqlParam("@rSourceIds", SqlDbType.NVarChar, DiagnosisDetailsData.SourceIds)

                };

                string Id = await clConnObj.ExecuteSQLScalarAsync(_DiagnosisDetailsAdd, CommandType.StoredProcedure, arrPm);

                // One call yields one scalar, which is the only value checked against zero below.
                Result = Convert.ToInt64(Id);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Works like UpdateALLResult but calls the HealthIndex procedure. It takes OrgId and
        /// UserId from SecuritySession.UserProfile on every pass instead of from each item, so all
        /// rows in one call are written under the current session's organisation and user. The last
        /// item's id is returned, and -1 covers an empty list, a non-positive id or an exception
        /// that stops the loop.
        /// </summary>
        public async Task<long> UpdateALLResultHealthIndex(List<ExaminationDiagnosis> DiagnosisDetailsData)
        {
            long Result = 0;
            try
            {
                foreach (var d in DiagnosisDetailsData)
                {
                    string _DiagnosisDetailsAdd = "sExamination.pDiagnosisUpdateResultALLHealthIndex";
                    SqlParameter[] arrPm = new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, d.Id.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, d.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, d.DiagnosisRemark),
                        clConnObj.GetSqlParam("@rRecommendationEnglish", SqlDbType.NVarChar, d.RecommendationEnglish),
                        clConnObj.GetSqlParam("@rFitUnfitId", SqlDbType.Int, d.FitUnfitId.ToString()),
                        clConnObj.GetSqlParam("@rExaminationStatusId", SqlDbType.Int, d.ExaminationStatusId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rIsUnderObservation", SqlDbType.Bit, d.IsUnderObservation.ToString()),
                        clConnObj.GetSqlParam("@rIsPublish", SqlDbType.Int, d.IsPublish.ToString()),
                        clConnObj.GetSqlParam("@rIsNewDiabetic", SqlDbType.Bit, d.NewDiabetic.ToString()),
                        clConnObj.GetSqlParam("@rIsNewHyperTension", SqlDbType.Bit, d.NewHyperTension.ToString()),
                        d.UnfitActionId != null ? clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, d.UnfitActionId.ToString()) : clConnObj.GetSqlParam("@rUnfitActionId", SqlDbType.Int, DBNull.Value.ToString()),
                        d.ActionDate != null ? clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, d.ActionDate.ToString()) : clConnObj.GetSqlParam("@rActionDate", SqlDbType.DateTime, DBNull.Value.ToString()),
                        clConnObj.GetSqlParam("@rReason", SqlDbType.NVarChar, d.Reason),
                        d.ParentExaminationId != null ? clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, d.ParentExaminationId.ToString()) : clConnObj.GetSqlParam("@rParentExaminationId", SqlDbType.BigInt, DBNull.Value.ToString()),
                        d.TempWithdrawDuration != null ? clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, d.TempWithdrawDuration.ToString()) : clConnObj.GetSqlParam("@rTempWithdrawDuration", SqlDbType.Int, DBNull.Value.ToString()),
                        d.FitnessDate != null ? clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, d.FitnessDate.ToString()) : clConnObj.GetSqlParam("@rFitnessDate", SqlDbType.DateTime, DBNull.Value.ToString()),

                    };

                    string Id = await clConnObj.ExecuteSQLScalarAsync(_DiagnosisDetailsAdd, CommandType.StoredProcedure, arrPm);

                    Result = Convert.ToInt64(Id);

                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            if (Result > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// Returns the setup rows for one service area. An empty list comes back both when no rows
        /// match and when the call fails, so only the log can tell the two apart.
        /// </summary>
        public async Task<List<ExaminationDiagnosis>> DiagnosisSetupGet(int ServiceAreaId)
        {
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisSetupGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rServiceAreaId", SqlDbType.Int, ServiceAreaId.ToString()),

                };

                ExaminationDiagnosisList = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisList;
        }
        public async Task<List<ExaminationDiagnosis>> DiagnosisAllResultGet(ExaminationDiagnosis DiagnosisDetailsData)
        {
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisAllResultGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, DiagnosisDetailsData.ExaminationIds.ToString()),

                };

                var DataList= await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm);
                ExaminationDiagnosisList = DataList.ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            // This is the empty list created at the start whenever the call or the mapping throws.
            return ExaminationDiagnosisList;
        }
        /// <summary>
        /// Returns only the first row mapped from sExamination.pDiagnosisGet for the given source
        /// id, and any further rows are dropped. It returns null when no row comes back or the call
        /// fails, so callers must check for null before reading fields.
        /// </summary>
        public async Task<ExaminationDiagnosis> DiagnosidGet(long ExaminationId)
        {
            ExaminationDiagnosis ExaminationDiagnosisData = null;
            try
            {
                string strSPName = "[sExamination].[pDiagnosisGet]";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExaminationId.ToString()),

                };
 
                ExaminationDiagnosisData = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).FirstOrDefault();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisData;
        }

            /// <summary>
            /// Runs the same procedure and parameter as DiagnosidGet but keeps the whole DataSet
            /// from getDataSetAsync instead of mapping the first row. If the call throws, the empty
            /// DataSet created at the start is returned, not null.
            /// </summary>
            public async Task<DataSet> DiagnosidGetN(long ExaminationId)
            {
                DataSet ds = new DataSet();
                try
                {
                    string strSPName = "[sExamination].[pDiagnosisGet]";
                    SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExaminationId.ToString()),

                };

                    ds = await clConnObj.getDataSetAsync(strSPName, CommandType.StoredProcedure, arrPm);
            }
                catch (Exception e)
                {
                    Log.Error(e, e.Message);
                }
                return ds;
            }
            /// <summary>
            /// Get List of Diagnosis Remark
            /// </summary>
            /// <param name="SetupId"></param>
            /// <param name="LocationId"></param>
            /// <returns>List</returns>
            public async Task<List<ExaminationDiagnosis>> DiagnosisRemarkGet(int SetupId,int LocationId)
        {
            // Both ids are sent as Int. The empty list is returned unchanged when nothing matches
            // or the call fails.
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisRemarkGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),

                };

                ExaminationDiagnosisList = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisList;
        }

        /// <summary>
        /// The remark text is the only filter and is sent unchanged, null included. An empty list
        /// means either no match or a logged failure.
        /// </summary>
        public async Task<List<ExaminationDiagnosis>> DiagnosisRemarkNumericGet(string DiagnosisRemark)
        {
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisRemarkNumericDataGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, DiagnosisRemark)
                };
                ExaminationDiagnosisList = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisList;
        }
        /// <summary>
        /// Get List of DiagnosisRemarkList based on the Diagnosis Remark
        /// </summary>
        /// <param name="DiagnosisRemark"></param>
        /// <returns>List</returns>
        public async Task<List<ExaminationDiagnosis>> DiagnosisRemarkListGet(string DiagnosisRemark)
        {
            // Uses the same single-remark parameter as DiagnosisRemarkNumericGet but a different
            // procedure. Only the procedure name tells the two lookups apart.
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisRemarkListDataGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.NVarChar, DiagnosisRemark)
                };

                ExaminationDiagnosisList = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).ToList();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisList;
        }

        /// <summary>
        /// Get List of Diagnosis Remark for the sepcific id and orgdeptt
        /// </summary>
        /// <param name="SetupId"></param>
        /// <param name="OrganizationDepartmentId"></param>
        /// <returns>List</returns>
        public async Task<List<ExaminationDiagnosis>> DiagnosisRemarkSetupwiseGet(int SetupId, int OrganizationDepartmentId)
        {
            // Has the same shape as DiagnosisRemarkGet, but the second filter is an organisation
            // department id instead of a location id. It falls back to an empty list on any
            // failure.
            List<ExaminationDiagnosis> ExaminationDiagnosisList = new List<ExaminationDiagnosis>();
            try
            {
                string strSPName = "sExamination.pDiagnosisRemarkSetupwiseGet";
                SqlParameter[] arrPm = new SqlParameter[] {
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString()),
                    clConnObj.GetSqlParam("@rOrganizationDepartmentId", SqlDbType.Int, OrganizationDepartmentId.ToString()),
                };

                ExaminationDiagnosisList = (await clConnObj.ExecuteSQLAsync<ExaminationDiagnosis>(strSPName, CommandType.StoredProcedure, arrPm)).ToList();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return ExaminationDiagnosisList;
        }
    }
}
