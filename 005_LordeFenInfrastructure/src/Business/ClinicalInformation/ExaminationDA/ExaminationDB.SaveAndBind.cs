/*
 * Reads and writes examination data through stored procedures. Each public method packs its
 * arguments, or fields of a business object, into SQL parameters, runs one named procedure through
 * the shared clConnObj, and catches and logs any exception with Serilog. Write methods return
 * nothing, so to a caller success and failure look the same. Read methods start from an empty
 * DataSet, and GetFlag from 0, and return that value when the call throws. None of these methods
 * calls another, so pairings such as deleting rows before saving new ones are left to the caller.
 */
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using System;
using Serilog;
using System.Data;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Collections.Generic;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Deletes existing-disease rows for one examination and worker. Any exception is logged
        /// and swallowed, so the caller cannot tell a failed delete from a successful one.
        /// </summary>
        public async Task DeleteExistingDisease(long ExaminationId, long EmpId, int OrgId,string rem)
        {
            // The procedure name is fixed here, and only the parameter values change from call to
            // call. The four @r names below have to match the parameters that this procedure
            // declares.
            string _DeleteDieseaseDetailByExaminationId = "sExamination.pDeleteExistingDiseaseDetailsN";
            try
            {
                // Each id is turned into text with ToString and paired with an explicit SqlDbType.
                // For example, ExaminationId 1042 goes in as "1042", typed BigInt. rem is passed
                // exactly as given, with no trimming or null check.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,EmpId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                       clConnObj.GetSqlParam("@rrem",SqlDbType.NVarChar,rem),
                };
                // The scalar result is discarded. The call is awaited only so the delete finishes
                // before the task completes.
                await clConnObj.ExecuteSQLScalarAsync(_DeleteDieseaseDetailByExaminationId, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                // Every method in this class follows this pattern: log and continue, never
                // rethrow. Callers that must know about failure cannot rely on these methods to
                // report it.
                Log.Error(ex, ex.Message);
            }
        }
        public async Task SaveExistingDisease(long ExaminationId, long EmpId, String str, int OrgId, int SourceTypeId, string rem)
        {
            string _SaveDisease = "sExamination.pSaveExistingDiseaseDetailsN";
            try
            {
                // The scalar ids fix the examination, participant, organisation and source type.
                // str carries the rows themselves. An empty or null str is passed through
                // unchanged, and what it does is decided only by the procedure.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,EmpId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,SourceTypeId.ToString()),
                       clConnObj.GetSqlParam("@rrem",SqlDbType.NVarChar,rem),
                       clConnObj.GetSqlParam("@rXml",SqlDbType.NVarChar,str),
                    };
                // Runs as a single statement, so the whole set is written by one procedure call
                // rather than row by row.
                await clConnObj.ExecuteNonQuerySQLAsync(_SaveDisease, _oParams);
            }
            catch (Exception ex)
            {
                // This method opens no transaction of its own. If a caller ran
                // DeleteExistingDisease first and this call then fails, the earlier delete is not
                // undone here, and the failure shows up only in the log.
                Log.Error(ex, ex.Message);
            }
        }

      
        /// <summary>
        /// Unlike DeleteExistingDisease, this passes no organisation or remark. Only the
        /// examination and participant identify the rows.
        /// </summary>
        public async Task DeletePastHistoryDetails(long ExaminationId, long EmpId)
        {
            // Only two ids are sent. The procedure has no organisation, source type or remark to
            // filter on from this call.
            string _DeleteDieseaseDetailByExaminationId = "sExamination.pDeletePastHistoryDetailsN";
            try
            {
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,EmpId.ToString()),
                };
                // The call is awaited, so the delete finishes before the returned task does. A
                // caller that awaits this method and then saves gets the rows deleted before the
                // save.
                await clConnObj.ExecuteSQLScalarAsync(_DeleteDieseaseDetailByExaminationId, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                // As elsewhere, the task still completes normally after a failure. An awaiting
                // caller goes on to its next step as if the delete had worked.
                Log.Error(ex, ex.Message);
            }
        }

      
        /// <summary>
        /// Writes past-history rows one procedure call per list item, in list order. An empty list
        /// makes no calls. A null list throws, and the exception is caught below and logged.
        /// </summary>
        public async Task SavePastHistoryDatas(List<Disease> DiseaseList)
        {
            // This procedure takes one row per call. SaveHistory uses a differently named
            // procedure that takes all the rows as one string.
            string _SaveHabit = "sExamination.pSavePastHistoryDetails";
            try
            {
                // The try encloses the whole loop. If one item fails, the loop stops there: items
                // already written stay saved, and the remaining items are skipped.
                foreach (var _Disease in DiseaseList)
                {
                    
                    // The examination id comes from the item's SourceId, not a method argument.
                    // Each Disease therefore carries its own examination, organisation and source
                    // type.
                    SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,_Disease.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,_Disease.SourceId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,_Disease.SourceTypeId.ToString()),

                       clConnObj.GetSqlParam("@rHistoryId",SqlDbType.BigInt,_Disease.Id.ToString()),
                       clConnObj.GetSqlParam("@rDiseaseId",SqlDbType.Int,_Disease.DiseaseId.ToString()),
                       clConnObj.GetSqlParam("@rHistoryDetailId",SqlDbType.BigInt,_Disease.DetailId.ToString()),
                       clConnObj.GetSqlParam("@rDuration",SqlDbType.Int,_Disease.Duration.ToString()),
                       clConnObj.GetSqlParam("@rDurationId",SqlDbType.Int,_Disease.DurationId.ToString()),
                       clConnObj.GetSqlParam("@rRelations",SqlDbType.NVarChar,_Disease.RelationalName),
                       clConnObj.GetSqlParam("@rHabitRemark",SqlDbType.NVarChar,_Disease.DieseaseRemark)
                    };
                    // Items are awaited one at a time, so calls never overlap on the shared
                    // connection object.
                    await clConnObj.ExecuteSQLScalarAsync(_SaveHabit, CommandType.StoredProcedure, _oParams);
                }
            }
            catch (Exception ex)
            {
                // The log entry carries only the exception and its message, not which Disease item
                // failed. To find where the loop stopped, you have to compare the list with the
                // stored rows.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Synchronous counterpart of the XML save. It blocks the calling thread until the
        /// procedure returns. str carries the history rows; surgery and the three remarks travel as
        /// separate scalar parameters.
        /// </summary>
        public void SaveHistory(Examination examdata, string str, int surgery, string hrem, string srem,string threm)
        {
            // The identity values come from examdata, and the content comes from the other
            // arguments. If examdata is null, reading OrgId throws before the procedure runs, and
            // the catch logs it.
            string _SaveExaminationHistory = "sExamination.pSavePastHistoryDetailsN";
            try
            {
                // surgery is an int sent as text typed Int, so 1 becomes "1". hrem, srem and threm
                // are passed as given, without trimming or null checks.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examdata.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,examdata.ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,examdata.EmployeeId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,examdata.ParticipantSourceTypeId.ToString()),
                       clConnObj.GetSqlParam("@rXml",SqlDbType.NVarChar,str),
                       clConnObj.GetSqlParam("@rsurgery",SqlDbType.Int,surgery.ToString()),
                       clConnObj.GetSqlParam("@rhrem",SqlDbType.NVarChar,hrem),
                       clConnObj.GetSqlParam("@rsrem",SqlDbType.NVarChar,srem),
                       clConnObj.GetSqlParam("@rthrem",SqlDbType.NVarChar,threm)
                    };
                // Uses the blocking ExecuteNonQuerySQL rather than an async call, so a slow
                // database stalls the caller.
                clConnObj.ExecuteNonQuerySQL(_SaveExaminationHistory, _oParams);
            }
            catch (Exception ex)
            {
                // The exception is logged and the method returns normally, so a synchronous caller
                // carries on as if the history had been saved.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same parameters as SaveHistory, plus the self, mother and father history fields from
        /// examdata.
        /// </summary>
        public void SaveDiagnosisUpdatePastHistory(Examination examdata, string str, int surgery, string hrem, string srem, string threm)
        {
            // This is a different procedure from SaveHistory, but the first nine parameters are
            // the same. A change to one parameter list should be checked against the other.
            string _SaveExaminationHistory = "sExamination.pSaveDiagnosisUpdatePastHistory";
            try
            {
                // The three history fields are turned into text with ToString. If one of them
                // holds null, ToString throws while the array is being built, so the procedure is
                // never called and only the log records it.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,examdata.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,examdata.ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rParticipantSourceId",SqlDbType.BigInt,examdata.EmployeeId.ToString()),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,examdata.ParticipantSourceTypeId.ToString()),
                       clConnObj.GetSqlParam("@rXml",SqlDbType.NVarChar,str),
                       clConnObj.GetSqlParam("@rsurgery",SqlDbType.Int,surgery.ToString()),
                       clConnObj.GetSqlParam("@rhrem",SqlDbType.NVarChar,hrem),
                       clConnObj.GetSqlParam("@rsrem",SqlDbType.NVarChar,srem),
                       clConnObj.GetSqlParam("@rthrem",SqlDbType.NVarChar,threm),
                       clConnObj.GetSqlParam("@rPastHistorySelf",SqlDbType.NVarChar,examdata.PastHistorySelf.ToString()),
                       clConnObj.GetSqlParam("@rHistoryMother",SqlDbType.NVarChar,examdata.HistoryMother.ToString()),
                       clConnObj.GetSqlParam("@rHistoryFather",SqlDbType.NVarChar,examdata.HistoryFather.ToString())
                    };
                // Like SaveHistory, this blocks the calling thread. The three history fields reach
                // the procedure in the same call as str, not through a separate update.
                clConnObj.ExecuteNonQuerySQL(_SaveExaminationHistory, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Saves outpatient-visit details for one examination.
        /// </summary>
        public async Task SaveOPDDetails(Examination objExam)
        {
            // Every field read below comes from objExam. If objExam is null, the first property
            // read throws inside the try and the save is skipped.
            string _SaveOPDDetails = "sExamination.pSaveOPDDetails";
            try
            {
                // If IsWaive is a bool, it is sent as the text of its ToString ("True" or
                // "False"), typed Bit. Age is sent as text typed NVarChar, so 42 arrives as "42",
                // in whatever form Age.ToString gives.
                SqlParameter[] _oParams = {
                   clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,objExam.ExaminationId.ToString()),
                   clConnObj.GetSqlParam("@rReferenceEmployeeId",SqlDbType.BigInt,objExam.ReferenceEmployeeId.ToString()),
                   clConnObj.GetSqlParam("@rIsWaive",SqlDbType.Bit,objExam.IsWaive.ToString()),
                   clConnObj.GetSqlParam("@rOutSideMedicine",SqlDbType.NVarChar,objExam.OutSideMedicine),
                   clConnObj.GetSqlParam("@rOutSideTest",SqlDbType.NVarChar,objExam.OutSideTest),
                   clConnObj.GetSqlParam("@rAge",SqlDbType.NVarChar,objExam.Age.ToString())
                };
                // The scalar result is discarded, so the caller gets back no id, count or status
                // from this save.
                await clConnObj.ExecuteSQLScalarAsync(_SaveOPDDetails, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Only the nursing remark is written. The examination id selects the row.
        /// </summary>
        public async Task SaveNursing(Examination objExam)
        {
            // Every Examination field other than ExaminationId and NursingRemark is ignored here.
            string _sUpdateNursingRemark = "sExamination.pSaveNursingRemark";

            try
            {
                SqlParameter[] _oParams = {

                    clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,objExam.ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rNursingRemark",SqlDbType.NVarChar,objExam.NursingRemark)
                };
                // A null or empty NursingRemark is passed through as it is. Whether that clears
                // the stored remark is decided by the procedure.
                await clConnObj.ExecuteSQLScalarAsync(_sUpdateNursingRemark, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        
        /// <summary>
        /// Returns an empty DataSet with no tables when the call fails. Callers reading Tables[0]
        /// must check the table count first.
        /// </summary>
        public async Task<DataSet> GetOPDDetails(long ExaminationId)
        {
            // The DataSet is created before the try, so the failure path has a non-null DataSet to
            // return.
            DataSet _oDataDS = new DataSet();
            string _sResults = "sExamination.pGetOPDDetails";

            try
            {
                // On success, the helper's DataSet replaces the empty one. If the call throws, the
                // assignment never happens and the empty DataSet created above is returned.
                _oDataDS =await clConnObj.getDataSetAsync(_sResults, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _oDataDS;
        }

      
        /// <summary>
        /// Returns 0 whenever the lookup or the conversion fails, because Result keeps its initial
        /// value.
        /// </summary>
        public async Task<int> GetFlag(int id)
        {
            // Starting at 0 makes 0 the failure value. A stored flag that is itself 0 cannot be
            // told apart from a failed lookup.
            int Result = 0;
            string _pGetFlag = "sExamination.pGetFlag";
            try
            {
                var _flag = await clConnObj.getDataSetAsync(_pGetFlag, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()));
                // Reads the first cell of the first row of the first table. A first cell of 3, or
                // the string "3", gives 3. No table, or a table with no rows, throws
                // IndexOutOfRangeException. A DBNull cell makes Convert.ToInt32 throw
                // InvalidCastException. Each of these ends with Result still 0.
                Result = Convert.ToInt32(_flag.Tables[0].Rows[0][0]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Sends the new ordering of general-template items as one string for the organisation. How
        /// str is laid out is decided by the procedure.
        /// </summary>
        public async Task UpdateOrderIndex(string str,int orgid)
        {
            // The whole new ordering arrives in the single string str, so one call reorders all
            // affected items for the organisation.
            string _UpdateOrderIndex = "sExamination.pUpdateOrderIndexGeneralTemplate";
            try
            {
                // Nothing here checks str. An empty or null string reaches the procedure
                // unchanged.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rStr",SqlDbType.NVarChar,str),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,orgid.ToString())
                       
                       };
                // This is the only method here that uses ExecuteDMLSQLAsync, and its return value,
                // if any, is not read.
                await clConnObj.ExecuteDMLSQLAsync(_UpdateOrderIndex, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Body-part list for one organisation. On failure, returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> LoadBodyPartDropDown(int OrgId)
        {
            // dsCountry holds the body-part result. It starts empty, so a failure returns a
            // DataSet with no tables.
            DataSet dsCountry = new DataSet();
            var _sppLoadBodyPart = "sExamination.pLoadBodyPartDropDown";

            try
            {
                // The organisation is the only filter sent, so every organisation gets its own
                // list.
                dsCountry = await clConnObj.getDataSetAsync(_sppLoadBodyPart, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return dsCountry;
        }

        
        /// <summary>
        /// Examination main types for the organisation, without user or store-location filtering.
        /// </summary>
        public async Task<DataSet> BindDropDowns(int orgid)
        {
            // It starts empty, so a failed call gives the caller a DataSet with no tables.
            DataSet ds=new DataSet();
            string _sProcActivityGet = "sExamination.pExaminationMainTypeGet";

            try
            {
                // Only @rOrgId is sent. Compare BindDropDownsExaminationN, whose procedure name
                // ends in N and which takes two extra filters.
                ds = await clConnObj.getDataSetAsync(_sProcActivityGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Variant of BindDropDowns that also passes the user and store location, so the procedure
        /// can narrow the types returned.
        /// </summary>
        public async Task<DataSet> BindDropDownsExaminationN(int orgid,long UserId, int StoreLocationId)
        {
            // As in the other read methods, this empty DataSet is what comes back if the call
            // throws.
            DataSet ds = new DataSet();
            string _sProcActivityGet = "sExamination.pExaminationMainTypeGetN";

            try
            {
                // A failed call returns a DataSet with no tables. A filter that matches nothing
                // may still return tables with no rows. Only the log tells the caller which case
                // happened.
                ds = await clConnObj.getDataSetAsync(_sProcActivityGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt,UserId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,StoreLocationId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

      
        /// <summary>
        /// Rounds for a main type. UserId defaults to 0 when the caller omits it.
        /// </summary>
        public async Task<DataSet> BindRounds(int maintype, int orgid,int StoreLocationId,int rgroup,long UserId = 0)
        {
            // Five filters go to one procedure: organisation, main type, store location, rgroup
            // and user.
            DataSet ds = new DataSet();
            string _sProcRoundsGet = "sExamination.pExaminationRoundsGetById";
            
            try
            {
                // With the default UserId of 0, the procedure still receives @rUserId, as "0",
                // rather than the parameter being left out. rgroup is sent under the name
                // @rrgroup.
                ds =await clConnObj.getDataSetAsync(_sProcRoundsGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, maintype.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rrgroup", SqlDbType.Int, rgroup.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, UserId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

      
        public async Task<DataSet> BindHabits(HabitHygine obj, int flg,int round,int targetgroup)
        {
            DataSet ds = new DataSet();
            string _oProcBindHabits = "[sExamination].[pHabitHygineGetExaminationAll]";
           
            try
            {
                // IsLastHabitDetailAuto is sent as the text of its ToString, typed Bit. A null obj
                // throws on the first property read, and the method returns the empty DataSet.
                ds = await clConnObj.getDataSetAsync(_oProcBindHabits, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, obj.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, obj.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, obj.IsLastHabitDetailAuto.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, round.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetgroup.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

       
        /// <summary>
        /// Same filter set as BindHabits, read from the same HabitHygine object, but it returns
        /// existing-disease rows.
        /// </summary>
        public async Task<DataSet> BindExistingDisease(HabitHygine obj,int flg,int round, int targetgroup)
        {
            // The empty DataSet returned on failure looks the same as a lookup that found no
            // tables.
            DataSet ds = new DataSet();
            string _procDisease = "[sExamination].[pExistingDiseaseGetExaminationAll]";
          
            try
            {
                // These are the same nine parameter names as in BindHabits, in a different order.
                // Each name is still paired with the same field of obj or argument.
                ds =await clConnObj.getDataSetAsync(_procDisease, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, obj.IsLastHabitDetailAuto.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, obj.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, obj.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, round.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetgroup.ToString())
 );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Past-history lookup. It also sends IsRelationDisplay, which the habit and disease
        /// lookups do not.
        /// </summary>
        public async Task<DataSet> BindPastHistory(Disease obj, int flg, int round, int targetgroup)
        {
            // obj is a Disease here rather than a HabitHygine, so callers fill the same
            // participant, examination and flag fields on that type.
            String _procHabitHygieneGet = "[sExamination].[pPastHistoryGetExaminationAll]";
            DataSet ds = new DataSet();
            
            try
            {
               // flg, round and targetgroup go to @rFlag, @rSetupId and @rTargetGroupId, exactly
               // as in the habit and existing-disease lookups.
               ds =await clConnObj.getDataSetAsync(_procHabitHygieneGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, obj.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, obj.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", SqlDbType.Bit, obj.IsLastHabitDetailAuto.ToString()),
                    clConnObj.GetSqlParam("@rIsRelationDisplay", SqlDbType.Bit, obj.IsRelationDisplay.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, round.ToString()),
                    clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetgroup.ToString())
     );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Paged employee search by code or name within a location. The page index is passed
        /// straight through, and paging is done by the procedure.
        /// </summary>
        public async Task<DataSet> BindEmployees(int OrgId, int pageindex, string code, string name,int LocationId)
        {
            // The variable name matches the one in the habit lookup, but it holds the employee
            // procedure in the sHrm schema.
            string _procHabitHygieneGet = "[sHrm].[pGetEmployees]";
            DataSet ds = new DataSet();

            try
            {
               // pageindex is sent unchanged, and the procedure decides whether it counts from 0
               // or 1. code and name go as NVarChar and may be empty, and how blanks filter is
               // left to the procedure.
               ds=await clConnObj.getDataSetAsync(_procHabitHygieneGet, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, OrgId.ToString()),
                   clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageindex.ToString()),
                   clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                   clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, name),
                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, LocationId.ToString())
                   );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Paged doctor search. Same paging and filter shape as BindEmployees, but without a
        /// location.
        /// </summary>
        public async Task<DataSet> BindDoctors(int pageindex, string code, string name, int OrgId)
        {
            // This procedure is in the sCwb schema, unlike the employee search in sHrm.
            string _procHabitHygieneGet = "[sCwb].[pGetDoctors]";
            DataSet ds = new DataSet();
 
            try
            {
                // The same four filters as BindEmployees, in the same order, minus @rLocationId.
                // The same pageindex and blank-filter behaviour applies.
                ds = await clConnObj.getDataSetAsync(_procHabitHygieneGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageindex.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, code),
                    clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, name)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        public async Task<DataSet> CheckExaminationDone(long empid, int roundid, int mid, int ParticipantType)
        {
            string _procHabitHygieneGet = "[sExamination].[pCheckExaminationDoneByempid]";
            DataSet ds = new DataSet();

            try
            {
                // roundid is sent as @rsetupid, the same pairing of round and setup used by the
                // habit and history lookups.
                ds =await clConnObj.getDataSetAsync(_procHabitHygieneGet, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rempid", SqlDbType.BigInt, empid.ToString()),
                    clConnObj.GetSqlParam("@rsetupid", SqlDbType.Int, roundid.ToString()),
                    clConnObj.GetSqlParam("@rmid", SqlDbType.Int, mid.ToString()),
                    clConnObj.GetSqlParam("@rparticipanttype", SqlDbType.Int, ParticipantType.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Vitals for a single examination. On failure, returns an empty DataSet.
        /// </summary>
        public async Task<DataSet> GetVitals(long examinationid)
        {
            // Only the examination id selects the vitals. No organisation or participant is sent.
            string _sppGetVitals = "[sExamination].[pGetExaminationVitals]";
            DataSet ds = new DataSet();

            try
            {
               // The parameter name is lower-case here (@rexaminationid), unlike the
               // @rExaminationId used by most other calls.
               ds=await clConnObj.getDataSetAsync(_sppGetVitals, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rexaminationid", SqlDbType.BigInt, examinationid.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Resolves an employee code to details within an organisation and location.
        /// </summary>
        public async Task<DataSet> GetEmployeeId(string empcode, int orgid, int locationId)
        {
            // Looks up by code text, not by numeric id. An unknown code and a failed call may both
            // leave the caller with no rows to read.
            string _sppGetEmployeeId = "[sHrm].[pGetEmployeeDetailsByCode]";
            DataSet ds = new DataSet();

            try
            {
                ds =await clConnObj.getDataSetAsync(_sppGetEmployeeId, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmpCode", SqlDbType.NVarChar, empcode),
                    clConnObj.GetSqlParam("@rlocationId", SqlDbType.NVarChar, locationId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Full employee details by id, scoped to the organisation.
        /// </summary>
        public async Task<DataSet> GetAllEmployeeDetailById(long empid, int orgid)
        {
            // empid is the numeric id, unlike the code used by GetEmployeeId, and the organisation
            // scopes the lookup.
            string _sppGetAllEmployeeDetailsById = "[sHrm].[pGetEmployeeAllDetailsById]";
            DataSet ds= new DataSet();

            try
            {
                ds = await clConnObj.getDataSetAsync(_sppGetAllEmployeeDetailsById, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmpId", SqlDbType.BigInt, empid.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        /// <summary>
        /// Header and detail data for one examination.
        /// </summary>
        public async Task<DataSet> GetExaminationDetails(long ExaminationId)
        {
            // Only the examination id is sent. How many tables come back, and in what order, is
            // fixed by the procedure.
            string _sppGetEmployeeId = "[sExamination].[pGetExaminationDetailsByExaminationId]";
            DataSet ds=new DataSet();
            try
            {
               ds=await clConnObj.getDataSetAsync(_sppGetEmployeeId, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        
        public async Task<DataSet> BindAudiometryDatas(long ExaminationId, int OrgId, int flg)
        {
            string _sppGetAudiometryResults = "[sExamination].[pAudiometryResults]";
            DataSet ds = new DataSet();
            try
            {
                ds=await clConnObj.getDataSetAsync(_sppGetAudiometryResults, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        

        
        /// <summary>
        /// Creates the general-template entries for an examination from str in one synchronous
        /// call. It blocks the calling thread.
        /// </summary>
        public void CreateGeneralTemplateExamination(long ExaminationId,int SourceTypeId,int OrgId, string str)
        {
            // Creates all the entries for the examination from str in one procedure call, rather
            // than one call per entry.
            string _procCreateGeneralTemplateExamination = "[sExamination].[pCreateGeneralTemplateExaminationN]";
            try
            {
                // str is sent under the name @rXML, spelled in capitals here, while the history
                // and disease saves use @rXml.
                SqlParameter[] _oParams = {
                       clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,ExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,OrgId.ToString()),
                       clConnObj.GetSqlParam("@rXML",SqlDbType.NVarChar,str),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,SourceTypeId.ToString())
                     };
                // This blocks the calling thread. When it is called from async code, that thread
                // is tied up until the procedure returns.
                clConnObj.ExecuteNonQuerySQL(_procCreateGeneralTemplateExamination, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Updates one template parameter value and its remark. The examination,
        /// template-examination and detail ids together select the row.
        /// </summary>
        public async Task UpdateGeneralTemplate(GeneralTemplateExamination obj)
        {
            // obj is read field by field. A null obj throws on the first read, and the update is
            // skipped with only a log entry.
            string _procUpdateGeneralTemplate = "[sExamination].[pUpdateGeneralTemplateExamination]";
            try
            {
                // The examination id comes from obj.SourceId. ParameterValue goes as
                // @rServiceResult, the same parameter name that UpdateTestResults uses for
                // TestResult.
                SqlParameter[] _oParams = {
                         clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,obj.SourceId.ToString()),
                       clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,obj.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rGeneralTemplateId",SqlDbType.Int,obj.GeneralTemplateId.ToString()),
                       clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,obj.GeneralTemplateParameterId.ToString()),
                       clConnObj.GetSqlParam("@rServiceResult",SqlDbType.NVarChar,obj.ParameterValue),
                       clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,obj.Remark),
                       clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,obj.SourceTypeId.ToString()),
                       clConnObj.GetSqlParam("@rGeneralTemplateExaminationId",SqlDbType.Int,obj.GeneralTemplateExaminationId.ToString()),
                       clConnObj.GetSqlParam("@rGeneralTemplateExaminationDetailId",SqlDbType.Int,obj.GeneralTemplateExaminationDetailId.ToString())
                       };
                // The scalar result is ignored, so the caller gets no count of updated rows.
                await clConnObj.ExecuteSQLScalarAsync(_procUpdateGeneralTemplate, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Updates one test-parameter result. The request and detail ids select the row, and
        /// SourceId is the examination id.
        /// </summary>
        public async Task UpdateTestResults(TestRequest obj)
        {
            // Mirrors UpdateGeneralTemplate: the same examination, organisation, parameter,
            // result, remark and source type parameters, with the test and test-request ids in
            // place of the template ids.
            string _procUpdateTestResults = "[sExamination].[pUpdateTestResultsById]";
            try
            {
                // TestRequestId and TestRequestDetailId are typed BigInt, while TestId and
                // TestParameterId are typed Int. Each is converted to text with ToString before it
                // is bound.
                SqlParameter[] _oParams = {
                    clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,obj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,obj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTestId",SqlDbType.Int,obj.TestId.ToString()),
                    clConnObj.GetSqlParam("@rParameterId",SqlDbType.Int,obj.TestParameterId.ToString()),
                    clConnObj.GetSqlParam("@rServiceResult",SqlDbType.NVarChar,obj.TestResult),
                    clConnObj.GetSqlParam("@rRemark",SqlDbType.NVarChar,obj.Remark),
                    clConnObj.GetSqlParam("@rSourceTypeId",SqlDbType.Int,obj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rTestRequestId",SqlDbType.BigInt,obj.TestRequestId.ToString()),
                    clConnObj.GetSqlParam("@rTestRequestDetailId",SqlDbType.BigInt,obj.TestRequestDetailId.ToString())
                 };
                // A failure is only logged, so the caller cannot tell whether the result was
                // stored.
                await clConnObj.ExecuteSQLScalarAsync(_procUpdateTestResults, CommandType.StoredProcedure, _oParams);
            }
            catch (Exception ex)
            {
                // The task completes normally after a failure, so code that awaits several of
                // these updates in turn keeps going past a failed one.
                Log.Error(ex, ex.Message);
            }
        }
    }
}
