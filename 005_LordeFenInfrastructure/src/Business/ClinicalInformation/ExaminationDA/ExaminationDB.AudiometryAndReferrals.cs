/*
 * Wraps one stored procedure per method for examination work: audiometry saves, test-result text,
 * next and previous lookups, patient, visit and health searches, removals, dependents, dropdowns,
 * referral, fitness and incident data, and diagnosis trackers. Each method keeps its procedure
 * name in a local string and builds every parameter through clConnObj.GetSqlParam with an explicit
 * SqlDbType and the value as text. It then awaits a single clConnObj call. Any exception is
 * caught, logged through Serilog's static Log and not rethrown, so a caller gets an empty DataSet,
 * a zero or a completed Task instead of an error. None of these methods calls another, and they
 * share only the clConnObj and appSetting members of the partial class.
 */
using System;
using System.Data;
using System.Threading.Tasks;

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;

using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;

using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {

        public async Task CreateTestResults(long ExaminationId,int SourceTypeId,int OrgId,string str)
        {
            string scount = "[sExamination].[pCreateTestResultsByIdN]";
            try
            {
                // This is the only method here that uses ExecuteNonQueryLongSQLAsync and passes
                // appSetting.Value.LongCommandTimeOut. The procedure name goes in without a
                // CommandType argument, unlike every other call in this file.
                await clConnObj.ExecuteNonQueryLongSQLAsync(scount, appSetting.Value.LongCommandTimeOut, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                    clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str), clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()));
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so the awaiting caller completes normally
                // whether or not the procedure ran.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Saves one audiometry record made of paired left and right fields and returns the scalar
        /// the procedure yields, converted to long. It returns 0 when the call or the conversion
        /// fails, so 0 is the only failure signal a caller sees.
        /// </summary>
        public async Task<long> SaveAudiometry(Auditory obj)
        {
            // This method has two locals whose names differ only by case: sCount holds the
            // procedure name and scount, declared inside the try, holds the scalar text.
            string sCount = "[sExamination].[pSaveAudiometryResultsExaminationEntrys]";
            // Starts at 0 and changes only after a successful conversion.
            long Id = 0;
            try
            {
                // obj.SourceId is sent as @rExaminationId, and every value goes through ToString.
                // The parameters come in a left group, then a right group (by examination, by
                // rule, done, remark, AC result, BC result). The two manual-done flags and the two
                // OSHA result strings follow.
                string scount = await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
               clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()), clConnObj.GetSqlParam("@rSideId", SqlDbType.Int, obj.SideId.ToString()), clConnObj.GetSqlParam("@rIsByExaminationLeft", SqlDbType.Bit, obj.IsByExaminationLeft.ToString()),
               clConnObj.GetSqlParam("@rIsByRuleLeft", SqlDbType.Bit, obj.IsByRuleLeft.ToString()), clConnObj.GetSqlParam("@rIsDoneLeft", SqlDbType.Bit, obj.IsDoneLeft.ToString()), clConnObj.GetSqlParam("@rAudiometryResultRemarkLeftId", SqlDbType.Int, obj.AudiometryResultRemarkLeftId.ToString()),
               clConnObj.GetSqlParam("@rAudiomentryAcResultLeftId", SqlDbType.Int, obj.AudiomentryAcResultLeftId.ToString()), clConnObj.GetSqlParam("@rAudiomentryBcResultLeftId", SqlDbType.Int, obj.AudiomentryBcResultLeftId.ToString()), clConnObj.GetSqlParam("@rIsByExaminationRight", SqlDbType.Bit, obj.IsByExaminationRight.ToString()),
               clConnObj.GetSqlParam("@rIsByRuleRight", SqlDbType.Bit, obj.IsByRuleRight.ToString()), clConnObj.GetSqlParam("@rIsDoneRight", SqlDbType.Bit, obj.IsDoneRight.ToString()), clConnObj.GetSqlParam("@rAudiometryResultRemarkRightId", SqlDbType.Int, obj.AudiometryResultRemarkRightId.ToString()),
               clConnObj.GetSqlParam("@rAudiomentryAcResultRightId", SqlDbType.Int, obj.AudiomentryAcResultRightId.ToString()), clConnObj.GetSqlParam("@rAudiomentryBcResultRightId", SqlDbType.Int, obj.AudiomentryBcResultRightId.ToString()), clConnObj.GetSqlParam("@rIsDoneManuallyLeft", SqlDbType.Bit, obj.IsDoneManuallyLeft.ToString()),
               clConnObj.GetSqlParam("@rIsDoneManuallyRight", SqlDbType.Bit, obj.IsDoneManuallyRight.ToString()), clConnObj.GetSqlParam("@rLeftAcOshaResult", SqlDbType.NVarChar, obj.LeftAcOshaResult.ToString()), clConnObj.GetSqlParam("@rRightAcOshaResult", SqlDbType.NVarChar, obj.RightAcOshaResult.ToString()));
                // Convert.ToInt64 turns a null string into 0 and throws FormatException on
                // non-numeric text. That exception is caught below and Id stays 0. For example, a
                // scalar of "125" yields 125.
                Id = Convert.ToInt64(scount);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Formatting Id and parsing it back gives the same long, so 125 comes back as 125.
            // This line cannot throw for any value Id can hold.
            return (long.Parse(Id.ToString()));
        }

        public async Task SaveAudiometryDetail(long ExaminationId,long AudioId, string str,int OrgId)
        {
            string sCount = "[sExamination].[pSaveSaveAudiometryDetailLN]";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str), clConnObj.GetSqlParam("@rAudioId", SqlDbType.BigInt, AudioId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same parameters, parameter order and error handling as SaveAudiometryDetail. The only
        /// difference is the procedure, whose name ends in RN instead of LN.
        /// </summary>
        public async Task SaveAudiometryDetailR(long ExaminationId, long AudioId, string str, int OrgId)
        {
            string sCount = "[sExamination].[pSaveSaveAudiometryDetailRN]";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str), clConnObj.GetSqlParam("@rAudioId", SqlDbType.BigInt, AudioId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<DataSet> GetNextPreviousExamination(long ExaminationId, long EmployeeId, string str,int OrgId, int ParticipantSourceTypeId)
        {
            string sCount = "[sExamination].[pNextPreviousGetN]";
            // The DataSet is created before the call, so a failure returns an empty, non-null
            // DataSet. Every DataSet-returning method below follows this pattern.
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ExaminationId.ToString()), clConnObj.GetSqlParam("@rType", SqlDbType.NVarChar, str), clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Only the examination id is passed here; no organisation id goes to this procedure.
        /// </summary>
        public async Task<DataSet> GetPulmonaryResults(long ExaminationId)
        {
            DataSet ds = new DataSet();
            string sCount = "sExamination.pPulmonaryGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// The doctor dropdown data is scoped by OrgId alone, and every table the procedure returns
        /// reaches the caller in one DataSet.
        /// </summary>
        public async Task<DataSet> BindDoctorDropdowns(int OrgId)
        {
            DataSet ds = new DataSet();
            string sCount = "sExamination.pDoctorDropdwnGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// pageindex picks the page and the filters come from the examination object. PatientCode
        /// and DoctorEmployeeId are typed BigInt, and fdate and tdate go as NVarChar text, so their
        /// format must be the one the procedure reads.
        /// </summary>
        public async Task<DataSet> SearchPatientList(int pageindex, Examination examination,string fdate, string tdate)
        {
            DataSet ds = new DataSet();
            string sCount = "sExamination.pPatientListGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examination.MainTypeId.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examination.OrgId.ToString()),clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageindex.ToString()),clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, examination.PatientCode.ToString()),clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examination.PatientName),
                    clConnObj.GetSqlParam("@rDoctor", SqlDbType.BigInt, examination.DoctorEmployeeId.ToString()),clConnObj.GetSqlParam("@rfdate", SqlDbType.NVarChar, fdate), clConnObj.GetSqlParam("@rtdate", SqlDbType.NVarChar, tdate),clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examination.StoreLocationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // On failure this is the empty DataSet created above, which callers cannot tell apart
            // from a search that found nothing.
            return ds;
        }

        /// <summary>
        /// Vital details are looked up by registration id within OrgId, not by examination id.
        /// </summary>
        public async Task<DataSet> GetPatientVitalDetails(long RegistrationId,int OrgId)
        {
            DataSet ds = new DataSet();
            string sCount = "sExamination.pPatientVitalDetailsGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.BigInt, RegistrationId.ToString()),clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task RemoveHabits(long HabitHygineDetailId)
        {
            string sCount = "sExamination.pRemoveHabits";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rHabitHygineDetailId", SqlDbType.BigInt, HabitHygineDetailId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Same shape as RemoveHabits, calling the pRemoveExisting procedure with the same detail
        /// id parameter.
        /// </summary>
        public async Task RemoveExisting(long HabitHygineDetailId)
        {
            string sCount = "sExamination.pRemoveExisting";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rHabitHygineDetailId", SqlDbType.BigInt, HabitHygineDetailId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Same shape as RemoveHabits, calling pRemoveHistory. As with the other two, failure
        /// leaves only a log entry.
        /// </summary>
        public async Task RemoveHistory(long HabitHygineDetailId)
        {
            string sCount = "sExamination.pRemoveHistory";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rHabitHygineDetailId", SqlDbType.BigInt, HabitHygineDetailId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Takes no arguments and calls a procedure in the sHrm schema rather than sExamination.
        /// Its result does not vary with organisation or examination.
        /// </summary>
        public async Task<DataSet> BindDropDownsDependent()
        {
            DataSet ds = new DataSet();
            string sCount = "sHrm.pGetDropdownsForDependent";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> AddNewDependent(Examination examination, int RelationId,string DateOfBirth,long CreatedUserId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sHrm].[pEmployeeFamilyDetailsAdd_NEW]";
            try
            {

                // DOB keeps DateTime.MinValue only when DateOfBirth is exactly empty. Whitespace
                // or null still goes to ParseExact.
                var DOB = DateTime.MinValue;
                // ParseExact needs two-digit day, two-digit month and four-digit year in that
                // order. Because the provider is null, the slash in the pattern means the current
                // culture's date separator. Null input throws ArgumentNullException, and text with
                // a month above 12 throws FormatException. Both are caught below, the procedure is
                // never called and an empty DataSet is returned.
                if (DateOfBirth != string.Empty)
                { DOB = DateTime.ParseExact(DateOfBirth, "dd/MM/yyyy", null); }
            
                // DOB is turned into text by Common.ConvertDateToString before it is sent typed
                // DateTime. The name comes from examination.ParticipantName and the creator from
                // CreatedUserId.
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 0.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, examination.OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, examination.EmployeeId.ToString()),
                clConnObj.GetSqlParam("@rRelationshipId", SqlDbType.SmallInt, RelationId.ToString()), clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examination.ParticipantName),
                clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.DateTime, Common.ConvertDateToString(DOB)), clConnObj.GetSqlParam("@rBloodGroupId", SqlDbType.SmallInt, examination.BloodGroup.ToString()),
                clConnObj.GetSqlParam("@rIsActive", SqlDbType.Bit, 1.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, CreatedUserId.ToString()),
                 clConnObj.GetSqlParam("@rGenderId", SqlDbType.SmallInt, examination.GenderId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs the load-setting procedure for one examination within OrgId and discards its scalar
        /// result, so a caller learns nothing about the outcome.
        /// </summary>
        public async Task LoadSetting(long ExaminationId,int OrgId)
        {
            string sCount = "[sExamination].[pExaminationLoadSetting]";
            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()),clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }          
        }

        public async Task<DataSet> GetVisistsAll(int OrgId, long ExaminationId, long ParticipantSourceId, int ParticipantSourceTypeId,int PageIndex,int flg)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pVisitListGetExaminationEntrys]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()), clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()), clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ParticipantSourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, PageIndex.ToString()),clConnObj.GetSqlParam("@rflag", SqlDbType.BigInt, flg.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// LocationId is a long but goes typed Int, so its value has to fit in 32 bits for the
        /// parameter.
        /// </summary>
        public async Task<DataSet> BindReferralDropDowns(int OrgId,long LocationId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pGetReferralDropDownsNg_new]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> BindIncidentDropDowns(int OrgId, int CauseId = 0, bool IsCustomLog = false)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pGetIncidentDropDownsNg_new]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, CauseId.ToString()),
                    clConnObj.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, IsCustomLog.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// The defaults send source type 1, examination type 1 and source id 0, so a call with no
        /// arguments still sends all three parameters.
        /// </summary>
        public async Task<DataSet> GetAdditionalFieldExaminationOPD(int SourceTypeId = 1, int ExaminationTypeId = 1,long SourceId = 0)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pGetAdditionalFieldExaminationOPD]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, SourceTypeId.ToString()), clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, ExaminationTypeId.ToString()), clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Only ExaminationId is passed to the referral certificate procedure; OrgId is not sent.
        /// </summary>
        public async Task<DataSet> BindReferralDatas(long ExaminationId,int OrgId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pRptReferralCertificate]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the fitness certificate tables for one examination, keyed by its id alone.
        /// </summary>
        public async Task<DataSet> BindFitnessDatas(long ExaminationId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pRptFitnessCerti_New]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> BindIncidentDatas(long ExaminationId,int OrgId, bool IsCustomLog = false)
        {
            DataSet ds = new DataSet();
            string sCount = "sExamination.pGetIncidentDatasNg";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ExaminationId.ToString()),
                     clConnObj.GetSqlParam("@rIsCustomLog", SqlDbType.Bit, IsCustomLog.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Returns the procedure's scalar as an int. A text result of "1" yields 1 and a null
        /// scalar yields 0. Non-numeric text throws FormatException, which is logged and leaves flg
        /// at 0, so 0 means either a zero result or a failure.
        /// </summary>
        public async Task<int> UpdateByRound(int maintype,int subtype,int orgid)
        {
            int flg = 0;
            string sCount = "[sExamination].[pUpdateHealthParametersByRound]";
            try
            {
                 flg =Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rmaintype", SqlDbType.Int, maintype.ToString()), clConnObj.GetSqlParam("@rsubtype", SqlDbType.Int, subtype.ToString()),clConnObj.GetSqlParam("@rorgid", SqlDbType.Int, orgid.ToString())));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return flg;
        }

        public async Task<DataSet> SearchAllHealthDatas(Examination examination, int locg,string fdate, string tdate)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pBindHealthDatas]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainType", SqlDbType.Int, examination.MainTypeId.ToString()), clConnObj.GetSqlParam("@rSetup", SqlDbType.Int, examination.SetupId.ToString()),clConnObj.GetSqlParam("@rLocationGroup", SqlDbType.Int, locg.ToString()),clConnObj.GetSqlParam("@rLocation", SqlDbType.Int, examination.LocationId.ToString()),clConnObj.GetSqlParam("@rEmpType", SqlDbType.Int, examination.EmployeeTypeId.ToString()),clConnObj.GetSqlParam("@rDepartmet", SqlDbType.Int, examination.DepartmentId.ToString()),clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, fdate.ToString()), clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, tdate.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Takes a single location id and returns the sub-location tables the procedure yields for
        /// it.
        /// </summary>
        public async Task<DataSet> BindSubLocation(int LocationId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pBindSubLocationById]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// types, depts, locations and sublocations are each sent unchanged as one NVarChar string.
        /// examination.FromDate and ToDate go through ToString and are typed NVarChar, and mtype
        /// and compres come last.
        /// </summary>
        public async Task<DataSet> BindDiagnosisTracker(Examination examination,string types,string depts,string locations,string sublocations,int mtype,string compres)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pDiagnosisTrakersGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examination.Flag.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examination.OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, examination.CreatedUserId.ToString())
                   , clConnObj.GetSqlParam("@rMainType", SqlDbType.Int, examination.MainTypeId.ToString()), clConnObj.GetSqlParam("@rRoundGroup", SqlDbType.Int, examination.SetupGroupId.ToString()), clConnObj.GetSqlParam("@rRound", SqlDbType.Int, examination.SetupId.ToString()), clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, examination.FromDate.ToString()),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, examination.ToDate.ToString()), clConnObj.GetSqlParam("@rTypes", SqlDbType.NVarChar, types), clConnObj.GetSqlParam("@rDepts", SqlDbType.NVarChar, depts), clConnObj.GetSqlParam("@rLocations", SqlDbType.NVarChar, locations),
                   clConnObj.GetSqlParam("@rSubLocations", SqlDbType.NVarChar, sublocations), clConnObj.GetSqlParam("@rmtype", SqlDbType.Int, mtype.ToString()), clConnObj.GetSqlParam("@rcompres", SqlDbType.NVarChar, compres)
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> BindDiagnosisTrackerWithDetails(Examination examination, string types, string depts, string locations, string sublocations, int typ,int roundid)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pDiagnosisTrakersDetailsGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, examination.Flag.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examination.OrgId.ToString()), clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, examination.CreatedUserId.ToString())
                   , clConnObj.GetSqlParam("@rMainType", SqlDbType.Int, examination.MainTypeId.ToString()), clConnObj.GetSqlParam("@rRoundGroup", SqlDbType.Int, examination.SetupGroupId.ToString()), clConnObj.GetSqlParam("@rRound", SqlDbType.Int, examination.SetupId.ToString()), clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, examination.FromDate.ToString()),
                   clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, examination.ToDate.ToString()), clConnObj.GetSqlParam("@rTypes", SqlDbType.NVarChar, types), clConnObj.GetSqlParam("@rDepts", SqlDbType.NVarChar, depts), clConnObj.GetSqlParam("@rLocations", SqlDbType.NVarChar, locations),
                   clConnObj.GetSqlParam("@rSubLocations", SqlDbType.NVarChar, sublocations), clConnObj.GetSqlParam("@rtyp", SqlDbType.Int, typ.ToString()), clConnObj.GetSqlParam("@rroundid", SqlDbType.NVarChar, roundid.ToString())
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        public async Task<DataSet> GetDependent(int OrgId,short MainTypeId, long EmployeeId, string Code, int LocationId)
        {
            DataSet ds = new DataSet();
            string sCount = "[sExamination].[pDependentsGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(sCount, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, OrgId.ToString()),clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.SmallInt, MainTypeId.ToString()),clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString()), 
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, Code), clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }


    }
}
