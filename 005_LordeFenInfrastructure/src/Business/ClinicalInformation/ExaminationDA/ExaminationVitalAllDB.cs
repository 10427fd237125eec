/*
 * Serves the vital-all examination entry. Shared look-ups are forwarded to a fresh ExaminationDB.
 * The rest call stored procedures through three private helpers, DataSetOf, Scalar and Execute,
 * which log any exception and return an empty DataSet, null or 0 respectively. Scalar results
 * become ids through ToLong, so a failed or empty lookup reads as 0. Methods that bind @rOrgId or
 * a user id read them from SecuritySession.UserProfile at call time, so a signed-in session must
 * exist. Several calls, such as the age and birth-date reads, GetVitalId and
 * getConfigurationRanges, bind no organisation.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Data access of the vital-all examination entry and the patient registers. The look-ups that the
    /// examination entry shares with ExaminationDB hand on to it; the organisation, user and store
    /// location come from the session where the callers pass none.
    /// </summary>
    public class ExaminationVitalAllDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public ExaminationVitalAllDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// A new instance is built on each access, with null as the constructor's second argument;
        /// every forwarding method below runs on its own instance.
        /// </summary>
        private ExaminationDB examinationDB => new ExaminationDB(strConnectionString, null);

        /// <summary>
        /// Read from the session on every use, not captured once.
        /// </summary>
        private static int OrgId => SecuritySession.UserProfile.OrgId;

        public Task<DataSet> BindDropDownsExaminationN(int orgid, long UserId, int StoreLocationId) => examinationDB.BindDropDownsExaminationN(orgid, UserId, StoreLocationId);

        public Task<DataSet> BindRounds(int maintype, int orgid, int StoreLocationId, int rgroup) => examinationDB.BindRounds(maintype, orgid, StoreLocationId, rgroup);

        public Task<DataSet> BindHabits(HabitHygine obj, int flg, int round, int targetgroup) => examinationDB.BindHabits(obj, flg, round, targetgroup);

        public Task<DataSet> BindExistingDisease(HabitHygine obj, int flg, int round, int targetgroup) => examinationDB.BindExistingDisease(obj, flg, round, targetgroup);

        public Task<DataSet> BindPastHistory(Disease obj, int flg, int round, int targetgroup) => examinationDB.BindPastHistory(obj, flg, round, targetgroup);

        /// <summary>
        /// The appointment id goes first and the examination id second, the reverse of this
        /// method's own parameter order. Keep the two in step when changing either signature.
        /// </summary>
        public Task<int> UpdateAppointmentRegistration(long ExaminationId, long AppointmentId) => examinationDB.UpdateAppointmentRegistration(AppointmentId, ExaminationId);

        /// <summary>
        /// Paged search of the other (non-employee) participants by code and name.
        /// </summary>
        public Task<DataSet> BindOthers(int pageindex, string code, string name)
        {
            // The organisation comes from the session; code and name are sent as given, including
            // null.
            return DataSetOf("[sHrm].[pGetOtherEmployees]",
                P("@rOrgId", SqlDbType.Int, OrgId), P("@rPageindex", SqlDbType.Int, pageindex),
                P("@rCode", SqlDbType.NVarChar, code), P("@rName", SqlDbType.NVarChar, name));
        }

        public Task<DataSet> getEmployeeDependent(long ExaminationId)
        {
            return DataSetOf("[sExamination].[pExaminationEmployeeDependentGet]", P("@rExaminationId", SqlDbType.BigInt, ExaminationId), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        /// <summary>
        /// Links a test request to the examination made from it; answers what the procedure gives (above 0 when linked).
        /// </summary>
        public int UpdateExaminationRequestById(long ExaminationId, long RequestId)
        {
            // Runs synchronously through Execute, so a non-numeric scalar or an exception gives 0.
            return Execute("[sExamination].[pExaminationRequestUpdateById]",
                P("@rExaminationId", SqlDbType.BigInt, ExaminationId), P("@rRequestId", SqlDbType.BigInt, RequestId),
                P("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId));
        }

        /// <summary>
        /// The id of the vitals already saved for the examination (0 when none), so that saving again updates them.
        /// </summary>
        public async Task<long> GetVitalId(Vital vital)
        {
            // Only ExaminationId is read from the vital. A null scalar from a failed call becomes
            // 0, the same result as no saved vitals.
            return ToLong(await Scalar("[sExamination].[pExaminationVitalIdGet]", P("@rExaminationId", SqlDbType.BigInt, vital.ExaminationId)));
        }

        /// <summary>
        /// Deletes an examination document's row through the procedure of the upload configuration; answers the rows
        /// the procedure gives back for the removed document (above 0 when removed).
        /// </summary>
        public int deleteDocs(int id)
        {
            // The upload setting picks the procedure. "Local Drive" or an empty value uses
            // prc_deleteDocsById, "Different Drive" uses prc_deleteoutsideDocsById, and any other
            // value falls through to prc_deleteDocsAzureById.
            string upload = Convert.ToString(Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration"));
            string procedure = upload == "Local Drive" || string.IsNullOrEmpty(upload) ? "prc_deleteDocsById" : upload == "Different Drive" ? "prc_deleteoutsideDocsById" : "prc_deleteDocsAzureById";
            try
            {
                // The source type is sent as the text of the Examination enum's number. The result
                // is the row count of the first table returned, not a count of affected rows, and
                // 0 when no table comes back or the call throws.
                DataSet ds = clConnObj.getDataSet(procedure, P("@sourcetypeid", SqlDbType.VarChar, ((int)SourceType.Examination).ToString()), P("@id", SqlDbType.Int, id));
                return ds.Tables.Count > 0 ? ds.Tables[0].Rows.Count : 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return 0;
            }
        }

        public async Task<long> SaveDiagnosis(long ExamId, string DiagnosisRemark, string DiagnosisEng, int tStatus, int Status, int Restriction, int actRestriction, string ActualDate, string DiagnosisReason, string duration, string fitnessdate, string pendingReason, int scope, string scopeRemark)
        {
            // The dates and the duration are sent as text as given, not parsed here. The returned
            // scalar becomes a long, and 0 means the save failed or gave no id.
            return ToLong(await Scalar("[sExamination].[pExaminationDiagnosisSave]",
                P("@rExaminationId", SqlDbType.BigInt, ExamId), P("@rDiagnosisRemark", SqlDbType.NVarChar, DiagnosisRemark),
                P("@rDiagnosisEng", SqlDbType.NVarChar, DiagnosisEng), P("@rIsStatus", SqlDbType.Int, tStatus),
                P("@rStatus", SqlDbType.Int, Status), P("@rRestriction", SqlDbType.Int, Restriction),
                P("@rActualRestriction", SqlDbType.Int, actRestriction), P("@rActualDate", SqlDbType.NVarChar, ActualDate),
                P("@rDiagnosisReason", SqlDbType.NVarChar, DiagnosisReason), P("@rDuration", SqlDbType.NVarChar, duration),
                P("@rFitnessDate", SqlDbType.NVarChar, fitnessdate), P("@rPendingReason", SqlDbType.NVarChar, pendingReason),
                P("@rScope", SqlDbType.Int, scope), P("@rScopeRemark", SqlDbType.NVarChar, scopeRemark),
                P("@rOrgId", SqlDbType.Int, OrgId), P("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId)));
        }

        /// <summary>
        /// Creates the examination's test result rows of its setup and target group before the results are entered; answers what the procedure gives (above 0 when made).
        /// </summary>
        public int SaveTestResultsFirst(long examid, int MainType, int setup, int processid, int targetgroupid)
        {
            // Runs synchronously with the organisation taken from the session. An exception or a
            // non-numeric scalar gives 0, so that case cannot be told apart from a procedure that
            // answered 0.
            return Execute("[sExamination].[pExaminationTestResultsFirstSave]",
                P("@rExaminationId", SqlDbType.BigInt, examid), P("@rMainTypeId", SqlDbType.Int, MainType),
                P("@rSetupId", SqlDbType.Int, setup), P("@rProcessId", SqlDbType.Int, processid),
                P("@rTargetGroupId", SqlDbType.Int, targetgroupid), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        public Task<DataSet> bindBodyPartDropdown(int bgid)
        {
            return DataSetOf("[sExamination].[pGetAllBodyPartsBybodygroupId]", P("@rGroupId", SqlDbType.Int, bgid), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        public Task<DataSet> getRoundSettings(int MainTypeId, int SetupId)
        {
            return DataSetOf("[sExamination].[pExaminationRoundSettingsGet]", P("@rMainTypeId", SqlDbType.Int, MainTypeId), P("@rSetupId", SqlDbType.Int, SetupId), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        public async Task<long> GetOtherEmployeeId(string empcode)
        {
            // Looks up the other-participant procedure, not the employee one. An unknown code and
            // a failed call both give 0.
            return ToLong(await Scalar("[sHrm].[pOtherEmployeeIdGetByCode]", P("@rCode", SqlDbType.NVarChar, empcode), P("@rOrgId", SqlDbType.Int, OrgId)));
        }

        /// <summary>
        /// The participant of an examination.
        /// </summary>
        public async Task<long> GetSourceIdAndDate(long examinationid)
        {
            // Only the scalar is returned, parsed to a long. No date comes back, and a missing or
            // unparsable value gives 0.
            return ToLong(await Scalar("[sExamination].[pExaminationSourceIdGet]", P("@rExaminationId", SqlDbType.BigInt, examinationid)));
        }

        /// <summary>
        /// The employee of a code in the organisation (0 when none).
        /// </summary>
        public async Task<long> GetSourceId(string empcode)
        {
            return ToLong(await Scalar("[sHrm].[pEmployeeIdGetByCode]", P("@rCode", SqlDbType.NVarChar, empcode), P("@rOrgId", SqlDbType.Int, OrgId)));
        }

        /// <summary>
        /// The other (non-employee) participant of a code in the organisation (0 when none).
        /// </summary>
        public Task<long> GetOtherSourceId(string empcode) => GetOtherEmployeeId(empcode);

        /// <summary>
        /// Marks a registration as examined by the examination.
        /// </summary>
        public int UpdateRegistration(long ExaminationId, long RegistrationId)
        {
            // Binds no organisation; only the updating user comes from the session. Runs
            // synchronously through Execute.
            return Execute("[sFrontOffice].[pPatientRegistrationExaminationUpdate]",
                P("@rExaminationId", SqlDbType.BigInt, ExaminationId), P("@rRegistrationId", SqlDbType.BigInt, RegistrationId),
                P("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId));
        }

        /// <summary>
        /// The participant's examinations of the round's setup group; null when there are none.
        /// </summary>
        public async Task<DataSet> CheckExaminationDoneBySetupGroup(long empid, int Round)
        {
            // The Round argument is bound as @rSetupId. When DataSetOf catches an error it returns
            // an empty DataSet, which then goes through the same Common.CheckDsIsNull test.
            DataSet ds = await DataSetOf("[sExamination].[pCheckExaminationDoneBySetupGroup]", P("@rEmpId", SqlDbType.BigInt, empid), P("@rSetupId", SqlDbType.Int, Round), P("@rOrgId", SqlDbType.Int, OrgId));
            return Common.CheckDsIsNull(ds) ? ds : null;
        }

        public Task<DataSet> GetAllEmployeeOtherDetailById(long empid)
        {
            return DataSetOf("[sHrm].[pGetOtherEmployeeAllDetailsById]", P("@rEmpId", SqlDbType.BigInt, empid), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        public Task<DataSet> getDependentAgeAndBirthDate(long PatientId)
        {
            // Bound only by the dependent id, with no organisation.
            return DataSetOf("[sHrm].[pDependentAgeAndBirthDateGet]", P("@rDependentId", SqlDbType.BigInt, PatientId));
        }

        public Task<DataSet> getEmpAgeAndBirthDate(long PatientId)
        {
            // Bound only by the employee id. PatientId must be an employee here, whereas
            // getDependentAgeAndBirthDate takes a dependent.
            return DataSetOf("[sHrm].[pEmployeeAgeAndBirthDateGet]", P("@rEmployeeId", SqlDbType.BigInt, PatientId));
        }

        /// <summary>
        /// The height last recorded in the participant's vitals ("" when none).
        /// </summary>
        public async Task<string> getLastSavedHeight(long EmployeeId)
        {
            // Convert.ToString of a string returns it unchanged, so a null scalar from a failed or
            // empty call stays null until the ?? turns it into "".
            return Convert.ToString(await Scalar("[sExamination].[pLastSavedHeightGet]", P("@rEmployeeId", SqlDbType.BigInt, EmployeeId), P("@rOrgId", SqlDbType.Int, OrgId))) ?? "";
        }

        public Task<DataSet> BindAudioPulmoPermission(int round, int targetgroup)
        {
            // The round argument is bound as @rSetupId, as in CheckExaminationDoneBySetupGroup.
            return DataSetOf("[sExamination].[pAudioPulmoPermissionGet]", P("@rSetupId", SqlDbType.Int, round), P("@rTargetGroupId", SqlDbType.Int, targetgroup), P("@rOrgId", SqlDbType.Int, OrgId));
        }

        public Task<DataSet> getConfigurationRanges()
        {
            // Takes no parameters, so the ranges are not limited to the organisation or the user.
            return DataSetOf("[sExamination].[pGetConfigurationRanges]");
        }

        /// <summary>
        /// Builds each parameter through a fresh clConn, since clConnObj creates one per access.
        /// </summary>
        private SqlParameter P(string name, SqlDbType type, object value) => clConnObj.GetSqlParam(name, type, value);

        /// <summary>
        /// Any exception is logged and turned into an empty DataSet. Callers therefore always get a
        /// DataSet and never see the error.
        /// </summary>
        private async Task<DataSet> DataSetOf(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                return await clConnObj.getDataSetAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new DataSet();
            }
        }

        /// <summary>
        /// Returns null on an exception. Callers pass the result to ToLong or Convert.ToString,
        /// which turn it into 0 or an empty string.
        /// </summary>
        private async Task<string> Scalar(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                return await clConnObj.ExecuteSQLScalarAsync(procedure, CommandType.StoredProcedure, parameters);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Unlike the other two helpers, this one is synchronous and calls the ExecuteSQLScalar
        /// overload without a CommandType. The scalar is parsed to int, so "5" gives 5, while null
        /// or "abc" gives 0.
        /// </summary>
        private int Execute(string procedure, params SqlParameter[] parameters)
        {
            try
            {
                return int.TryParse(clConnObj.ExecuteSQLScalar(procedure, parameters), out int result) ? result : 0;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// long.TryParse leaves 0 for null, empty or non-numeric text; for example "12" gives 12
        /// and "" gives 0.
        /// </summary>
        private static long ToLong(string value) => long.TryParse(value, out long result) ? result : 0;
    }
}
