/*
 * Saves and reads examination data for chief complaints, vitals and existing diseases by running
 * stored procedures in the sExamination schema through the shared clConnObj object. Chief
 * complaints and existing diseases are saved in two steps. A header procedure returns a header id
 * as a scalar, and that id is passed to a detail method that saves each list row under it. Read
 * methods register name maps with customMapper just before running their query. Exceptions are
 * logged through Serilog and turned into fallback values: -1 or 0 for saves, null for single reads
 * and an empty list for list reads.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using System.Data;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Saves a chief complaint header, then its detail rows under the id the header procedure
        /// returns. The header id is returned only when both steps report a positive code;
        /// otherwise the result is -1. Example: a header scalar of 42 with two rows, the last
        /// saving to 7, returns 42. If the detail save returns 0, the result is -1, and nothing
        /// here undoes header 42.
        /// </summary>
        public async Task<long> CreateChiefComplaits(ChiefComplaints ChiefComplaintData, List<ChiefComplaints> ChiefComplaintList)
        {
            string sqlSP = string.Empty;
            // Stays 0 when the header call or its conversion throws, which forces -1 at the end.
            long Result = 0;
            long ChiefComplaintDetailStatusCode = 0;
            sqlSP = "[sExamination].[pChiefComplaintsAdd]";
            try{
                var retVal = await clConnObj.ExecuteSQLScalarAsync(sqlSP, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ChiefComplaintData.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, ChiefComplaintData.ChiefComplaintsId.ToString()),
                  clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ChiefComplaintData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ChiefComplaintData.SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, ChiefComplaintData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, ChiefComplaintData.Remark)
                );

                // A null scalar converts to 0, which the checks below treat as a failed header
                // save.
                Result = Convert.ToInt64(retVal);
                // With an empty list or a non-positive header id, no detail save runs. The status
                // becomes 1, so an empty list alone does not fail the save, while a non-positive
                // Result still fails the final check.
                if (Result > 0 && ChiefComplaintList.Count> 0)
                {
                    ChiefComplaintDetailStatusCode = await CreateChiefComplaintDetail(ChiefComplaintList, Result);
                }
                else { 
                ChiefComplaintDetailStatusCode = 1;
                }
            } catch (Exception ex)
            {
                // Any exception after Result is set leaves the detail status at 0. For example, a
                // null list throws on Count, so a saved header can still be reported as -1.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Both the header id and the detail status must be positive. Callers therefore see
            // either the header id or -1, never 0.
            if (Result > 0 && ChiefComplaintDetailStatusCode > 0) { return Result; }
            return -1;
        }
        /// <summary>
        /// Saves each detail row in order under ChiefComplaintId. Only the last row's scalar is
        /// kept, so the result reflects the last save alone. An empty list returns 0. An exception
        /// stops the loop and returns 0, while rows saved before it stay saved.
        /// </summary>
        public async Task<long> CreateChiefComplaintDetail(List<ChiefComplaints> ChiefComplaintList, long ChiefComplaintId)
        {
            long Result = 0;
            string _ChiefComplaintDetailAdd = "[sExamination].[pChiefComplaintDetailAdd]";
            try {
                foreach (ChiefComplaints ChiefComplaintSave in ChiefComplaintList)
                {
                    // Every row is filed under the same ChiefComplaintId from the header. The row
                    // supplies only its detail id, duration, duration unit, remark, type, obsolete
                    // flag and creator. When Duration or DurationId has no value, the string form
                    // of DBNull.Value is sent in its place.
                    var retVal = await clConnObj.ExecuteSQLScalarAsync(_ChiefComplaintDetailAdd, CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ChiefComplaintSave.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rChiefComplaintId", SqlDbType.BigInt, ChiefComplaintId.ToString()),
                      clConnObj.GetSqlParam("@rChiefComplaintDetailId", SqlDbType.BigInt, ChiefComplaintSave.ChiefComplaintDetailId.ToString()),
                      ChiefComplaintSave.Duration.HasValue ?  clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, ChiefComplaintSave.Duration.ToString()) : clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, DBNull.Value.ToString()),
                     ChiefComplaintSave.DurationId.HasValue ? clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, ChiefComplaintSave.DurationId.ToString()) : clConnObj.GetSqlParam("@rDurationUnitId", SqlDbType.Int, DBNull.Value.ToString()),
                      clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, ChiefComplaintSave.ChiefCompaintDetailRemark),
                      clConnObj.GetSqlParam("@rChiefComplaintTypeId", SqlDbType.Int, ChiefComplaintSave.ChiefCompalaintMasterId.ToString()),
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ChiefComplaintSave.IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ChiefComplaintSave.CreatedUserId.ToString())
                    );

                    Result = Convert.ToInt64(retVal);
                }
            } catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                Result = 0;
            }
            return Result;
        }
        /// <summary>
        /// Looks up a chief complaint header by SourceId and OrgId and keeps only the first row.
        /// Returns null when no row comes back or the call throws.
        /// </summary>
        public async Task<ChiefComplaints> GetChiefComplaint(ChiefComplaints ChiefComplaintsDataObject){
            string sqlSP = "[sExamination].[pChiefComplaintGet]";
            ChiefComplaints ChiefComplaintData = null;
            try {
                var Retvalue = await clConnObj.ExecuteSQLAsync<ChiefComplaints>(sqlSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.Int, ChiefComplaintsDataObject.SourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ChiefComplaintsDataObject.OrgId.ToString())
                );

                // FirstOrDefault gives null on an empty result, so callers must check for null
                // before using the header.
                ChiefComplaintData = Retvalue.FirstOrDefault();
            } catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ChiefComplaintData;
        }
        /// <summary>
        /// Reads the detail rows for a source, organisation and source type. The returned list is
        /// empty, never null, when nothing matches or the call fails.
        /// </summary>
        public async Task<List<ChiefComplaints>> GetChiefComplaintsDetails(ChiefComplaints ChiefComplaintDataobject)
        {
            string sqlSP = null;
            List<ChiefComplaints> ChiefComplaintDataList = new List<ChiefComplaints>();
            sqlSP = "[sExamination].[pChiefComplaintDetailGet]";
            try {
                // Each key mirrors a procedure-side name and each value a ChiefComplaints
                // property, matching the save parameters. For example, ChiefCompalaintMasterId
                // goes out as @rChiefComplaintTypeId and DurationId as @rDurationUnitId, so rows
                // read back fill the same properties that were saved.
                Dictionary<string, string> maps = new Dictionary<string, string>()
                {
                    { "ChiefComplaintTypeId", "ChiefCompalaintMasterId" },
                    { "Number", "Duration" },
                    { "Unit", "DurationName" },
                    { "DurationUnitId", "DurationId" }
                };
                    // Registers the map before the query runs, so the renamed columns reach their
                    // properties when ExecuteSQLAsync builds the objects.
                    clConnObj.customMapper<ChiefComplaints>(maps);
                    var Retvalue = await clConnObj.ExecuteSQLAsync<ChiefComplaints>(sqlSP, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ChiefComplaintDataobject.SourceId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ChiefComplaintDataobject.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ChiefComplaintDataobject.SourceTypeId.ToString())
                     );
                ChiefComplaintDataList = Retvalue.ToList();
            } catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ChiefComplaintDataList;
        }
        /// <summary>
        /// Saves one vitals record in a single procedure call and returns the procedure's scalar as
        /// a long. It returns 0 when the scalar is null or the call throws, so callers treat any
        /// value of 0 or less as a failed save.
        /// </summary>
        public async Task<long> CreateVitals(Vital VitallObject)
        {
            long ReturnCode = 0;
            string sqlSP = "[sExamination].[pVitalAdd]";
            try
            {
                // Each decimal measurement is checked through its text form. When that text is
                // empty, null is passed instead of the text, while integer fields such as Pulse
                // and Height are always sent as their text. IdentificationMark is sent as an empty
                // string rather than null. The first-aid flag and date travel as NVarChar text,
                // with the date formatted in year/month/day order rather than sent as a date type.
                var retVal = await clConnObj.ExecuteSQLScalarAsync(sqlSP, CommandType.StoredProcedure,
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, VitallObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, VitallObject.VitalsId.ToString()),
                 clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, VitallObject.SourceId.ToString()),
                 clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, VitallObject.SourceTypeId.ToString()),
                 clConnObj.GetSqlParam("@rNatureOfWorkId", SqlDbType.Int, VitallObject.NaturOfWorkId.ToString()),
                 clConnObj.GetSqlParam("@rPulse", SqlDbType.Int, VitallObject.Pulse.ToString()),
                 clConnObj.GetSqlParam("@rTemperature", SqlDbType.Decimal, VitallObject.Temperature.ToString() == "" ? null : VitallObject.Temperature.ToString()),
                  clConnObj.GetSqlParam("@rBloodPressureSystolic", SqlDbType.Int, VitallObject.BloodPressureSystolic.ToString()),
                  clConnObj.GetSqlParam("@rBloodPressureDiastolic", SqlDbType.Int, VitallObject.BloodPressureDiastolic.ToString()),
                  clConnObj.GetSqlParam("@rAbdominalGirth", SqlDbType.Decimal, VitallObject.AbdominalGirth.ToString() == "" ? null : VitallObject.AbdominalGirth.ToString()),
                  clConnObj.GetSqlParam("@rElbowWidth", SqlDbType.Decimal, VitallObject.ElbowWidth.ToString() == "" ? null : VitallObject.ElbowWidth.ToString()),
                  clConnObj.GetSqlParam("@rWaist", SqlDbType.Decimal, VitallObject.Waist.ToString() == "" ? null : VitallObject.Waist.ToString()),
                   clConnObj.GetSqlParam("@rHip", SqlDbType.Decimal, VitallObject.Hip.ToString() == "" ? null : VitallObject.Hip.ToString()),
                  clConnObj.GetSqlParam("@rRespiration", SqlDbType.Int, VitallObject.Respiration.ToString()),
                  clConnObj.GetSqlParam("@rHeight", SqlDbType.Int, VitallObject.Height.ToString()),
                  clConnObj.GetSqlParam("@rBodyWeight", SqlDbType.Decimal, VitallObject.BodyWeight.ToString() == "" ? null : VitallObject.BodyWeight.ToString()),
                  clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, VitallObject.Remark),
                  clConnObj.GetSqlParam("@rIdentificationMark", SqlDbType.NVarChar, VitallObject.IdentificationMark==null?"": VitallObject.IdentificationMark),
                  clConnObj.GetSqlParam("@rIsFirstAidTraining", SqlDbType.NVarChar, VitallObject.IsFirstAidTrainingChecked.ToString()),
                  clConnObj.GetSqlParam("@rFirstaidTrainingDate", SqlDbType.NVarChar, VitallObject.FirstAidDate.ToString("yyyy/MM/dd")),
                  clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, VitallObject.EmployeeId.ToString()),
                  clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, VitallObject.CreatedUserId.ToString()),
                  clConnObj.GetSqlParam("@rBloodGroup", SqlDbType.NVarChar, VitallObject.BloodGroup),
                  clConnObj.GetSqlParam("@rChestExpansion", SqlDbType.Decimal, VitallObject.ChestExpansion.ToString() == "" ? null : VitallObject.ChestExpansion.ToString()),
                  clConnObj.GetSqlParam("@rChestInhalation", SqlDbType.Decimal, VitallObject.ChestInhalation.ToString() == "" ? null : VitallObject.ChestInhalation.ToString()),
                  clConnObj.GetSqlParam("@rChestExhalation", SqlDbType.Decimal, VitallObject.ChestExhalation.ToString() == "" ? null : VitallObject.ChestExhalation.ToString()),
                  clConnObj.GetSqlParam("@rGeneralDevelopmentId", SqlDbType.Int, VitallObject.GeneralDevelopmentId.ToString()));

                // A null scalar converts to 0 here, the same value an exception leaves behind.
                ReturnCode = Convert.ToInt64(retVal);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Reads vitals for a source and organisation through pVitalGet with MainTypeId fixed at 0.
        /// It keeps only the first row and returns null when there is none or the call throws.
        /// </summary>
        public async Task<Vital> GetVital(long SourceId,int OrgId)
        {
            Vital VitalData = null;
            string sqlSP = "sExamination.pVitalGet";
            try
            {
                var Retvalue = await clConnObj.ExecuteSQLAsync<Vital>(sqlSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, 0.ToString())
                );

                // Rows after the first are dropped. GetVitalHistory runs the same procedure and
                // keeps them all.
                VitalData = Retvalue.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return VitalData;
        }
        /// <summary>
        /// Runs the same pVitalGet procedure as GetVital, but passes the caller's MainTypeId and
        /// returns every row. The result is an empty list when the call fails.
        /// </summary>
        public async Task<List<Vital>> GetVitalHistory(long SourceId, int OrgId, int MainTypeId)
        {
            List<Vital> ListObject = new List<Vital>();
            string sqlSP = "sExamination.pVitalGet";
            try
            {
                ListObject = (await clConnObj.ExecuteSQLAsync<Vital>(sqlSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, MainTypeId.ToString())
                )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ListObject;
        }

        public async Task<List<Vital>> GetHistory( int OrgId, long ParticipantSourceTypeId, long ParticipantSourceId, int TypeId, int ParameterTypeId, int GenderId)
        {
            List<Vital> ListObject = new List<Vital>();
            string sqlSP = "[sExamination].[pHistoryGet]";
            try
            {
                Dictionary<string, string> maps = new Dictionary<string, string>()
                  {
                       { "Minimum", "Minvalue" },
                       { "Maximum", "Maxvalue" }

                  };
                  // Must precede the query so the renamed limit columns are filled on each Vital.
                  clConnObj.customMapper<Vital>(maps);
                  // ToList runs on the awaited sequence. On an exception, ListObject keeps its
                  // initial empty list, so callers never receive null.
                  ListObject = (await clConnObj.ExecuteSQLAsync<Vital>(sqlSP, CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt, ParticipantSourceTypeId.ToString()),
                  clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ParticipantSourceId.ToString()),
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                  clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TypeId.ToString()),
                  clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, ParameterTypeId.ToString()),
                  clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, GenderId.ToString())
                )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ListObject;
        }
        /// <summary>
        /// Lists test parameters for history, sending only OrgId to the procedure. The map renames
        /// TestName to Code and ParameterName to Title on TestParameter.
        /// </summary>
        public async Task<List<TestParameter>> GetTestParameterListForHistoryMultiple(int TypeId, int OrgId)
        {
            List<TestParameter> ListObject = new List<TestParameter>();
            string sqlSP = "[sExamination].[pTestParameterForHistoryMultipleGet]";
            try
            {
                Dictionary<string, string> maps = new Dictionary<string, string>()
                  {
                       { "TestName", "Code" },
                       { "ParameterName", "Title" }
                  };
                clConnObj.customMapper<TestParameter>(maps);
                ListObject = (await clConnObj.ExecuteSQLAsync<TestParameter>(sqlSP, CommandType.StoredProcedure,                 
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())                
                )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ListObject;
        }

        public async Task<long> CreateExistingDisease(Disease ExistingDiseaseData, List<Disease> ExistingDiseaseList)
        {
            long Result = 0;
            long StatusHistoryDetail = 0;
            string sqlSP = "sExamination.pExistingDiseaseAdd";

            try
            {
               // The header scalar becomes the ExistingDiseaseId that every detail row is saved
               // under.
               var retVal = await clConnObj.ExecuteSQLScalarAsync(sqlSP, System.Data.CommandType.StoredProcedure,
   clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExistingDiseaseData.OrgId.ToString()),
   clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, ExistingDiseaseData.Id.ToString()),
   clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, ExistingDiseaseData.SourceId.ToString()),
   clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, ExistingDiseaseData.SourceTypeId.ToString()),
   clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, ExistingDiseaseData.IsObsolete.ToString()),
   clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, ExistingDiseaseData.Remark)
);

                Result = Convert.ToInt64(retVal);
                // With an empty list or a non-positive header id, no detail save runs. The status
                // becomes 1, so an empty list alone does not fail the save, while a non-positive
                // Result still fails the final check.
                if (Result > 0 && ExistingDiseaseList.Count > 0)
                {
                    StatusHistoryDetail = await CreateExistingDiseaseDetaile(ExistingDiseaseList, Result);
                }
                else
                {
                    StatusHistoryDetail = 1;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Returns -1 unless the header id and the detail status are both positive. This
            // includes the case where the detail method throws from its delete step and this
            // method's catch leaves the status at 0.
            if (Result > 0 && StatusHistoryDetail > 0)
            { return Result; }
            return -1;
        }

        /// <summary>
        /// Replaces all detail rows of one existing disease. The first call deletes every detail
        /// under ExistingDiseaseId, then each list row is added back under that id. The list passed
        /// in must therefore be the full set to keep, not only the new rows.
        /// </summary>
        public async Task<long> CreateExistingDiseaseDetaile(List<Disease> ExistingDiseaseList, long ExistingDiseaseId)
        {
            long Result = 0;
            string _OldExistingDiseaseDeleteById = "sExamination.pExistingDiseaseDeleteById";
          // This delete sits outside the try, so a failure here propagates to the caller's catch
          // rather than being logged here. The scalar it returns is not checked.
          var deleteDiseaseDetailStatus=  await clConnObj.ExecuteSQLScalarAsync(_OldExistingDiseaseDeleteById, System.Data.CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rExistingDiseaseId", System.Data.SqlDbType.BigInt, ExistingDiseaseId.ToString())
                     );
            string _ExistingDiseaseDetailAdd = "sExamination.pExistingDiseaseDetailAdd";
            try
            {
                // Rows are saved in list order. Only the last row's scalar survives in Result, so
                // an empty list returns 0 after the delete has run.
                foreach (Disease ExistingDiseaseSave in ExistingDiseaseList)
                {
                    var retVal = await clConnObj.ExecuteSQLScalarAsync(_ExistingDiseaseDetailAdd, System.Data.CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExistingDiseaseSave.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rExistingDiseaseId", System.Data.SqlDbType.BigInt, ExistingDiseaseId.ToString()),
                      clConnObj.GetSqlParam("@rExistingDiseaseDetailId", System.Data.SqlDbType.BigInt, ExistingDiseaseSave.DetailId.ToString()),
                      ExistingDiseaseSave.Duration.HasValue ? clConnObj.GetSqlParam("@rDuration", System.Data.SqlDbType.Int, ExistingDiseaseSave.Duration.ToString()) : clConnObj.GetSqlParam("@rDuration", System.Data.SqlDbType.Int, DBNull.Value.ToString()),
                      ExistingDiseaseSave.DurationId.HasValue ? clConnObj.GetSqlParam("@rDurationUnitId", System.Data.SqlDbType.Int, ExistingDiseaseSave.DurationId.ToString()) : clConnObj.GetSqlParam("@rDurationUnitId", System.Data.SqlDbType.Int, DBNull.Value.ToString()),
                      clConnObj.GetSqlParam("@rRemark", System.Data.SqlDbType.NVarChar, ExistingDiseaseSave.DieseaseRemark),
                      clConnObj.GetSqlParam("@rDiseaseId", System.Data.SqlDbType.BigInt, ExistingDiseaseSave.DiseaseId.ToString()),
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, ExistingDiseaseSave.IsObsolete.ToString())
                    );
                    Result = Convert.ToInt64(retVal);
                }
            }
            catch (Exception ex)
            {
                // An exception mid-loop returns 0 after the delete has already run, so earlier
                // detail rows may be gone with only part of the list added back. Nothing in this
                // method restores them.
                Serilog.Log.Error(ex, ex.Message);
                Result = 0;
            }
            return Result;
        }
        /// <summary>
        /// Reads detail rows for one existing disease by its Id, SourceId and OrgId, along with the
        /// IsLastHabitDetailAuto flag. The result is an empty list when nothing matches or the call
        /// fails.
        /// </summary>
        public async Task<List<Disease>> GetExistingDiseaseDetails(Disease ExistingDiseaseData)
        {

            string sqlSP = "sExamination.pExistingDiseaseDetaileGet";
            List<Disease> ExistingDiseaseList = new List<Disease>();
            try
            {
                // Column names map onto Disease properties. For example, ExistingDiseaseId fills
                // Id and ExistingDiseaseDetailId fills DetailId, so rows read here carry the same
                // ids that CreateExistingDiseaseDetaile sends back on save.
                Dictionary<string, string> maps = new Dictionary<string, string>()
                  {
                       { "ExistingDiseaseId", "Id" },
                       { "ExistingDiseaseDetailId", "DetailId" },
                       {"DurationUnitId","DurationId"},
                       {"DurationUnit","Unit"},
                       {"Disease","DiseaseType"}
                  };
                // Registered before the query so the renamed columns are filled when the results
                // are built.
                clConnObj.customMapper<Disease>(maps);
                var Retvalue = await clConnObj.ExecuteSQLAsync<Disease>(sqlSP, System.Data.CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rExistingDiseaseId", System.Data.SqlDbType.Int, ExistingDiseaseData.Id.ToString()),
                clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.Int, ExistingDiseaseData.SourceId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExistingDiseaseData.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", System.Data.SqlDbType.Bit, ExistingDiseaseData.IsLastHabitDetailAuto.ToString())
                );
                ExistingDiseaseList = Retvalue.ToList();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return ExistingDiseaseList;
        }
        public async Task<List<Disease>> GetExistingDisease_ExamiantionAll(Disease ExistingDiseaseDataObject)
        {
            string sqlSP = "[sExamination].[pExistingDiseaseGet_NEW]";
            Disease DieseaseData = new Disease();
            List<Disease> ExistingDiseaseList = new List<Disease>();
            try
            {
                // This map differs from the one in GetExistingDiseaseDetails. Here Remark fills
                // DieseaseRemark, Title fills DiseaseType and DiseaseDetailId fills DetailId,
                // matching the column names this procedure returns.
                Dictionary<string, string> maps = new Dictionary<string, string>()
                  {
                       { "Remark", "DieseaseRemark" },
                       { "DiseaseDetailId", "DetailId" },
                       { "DurationUnitId", "DurationId" },
                       { "Title", "DiseaseType" },
                       { "ExistingDiseaseId", "Id" }
                  };
                clConnObj.customMapper<Disease>(maps);
                var Retvalue = await clConnObj.ExecuteSQLAsync<Disease>(sqlSP, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rParticipantSourceId", System.Data.SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceId.ToString()),
                clConnObj.GetSqlParam("@rParticipantSourceTypeId", System.Data.SqlDbType.BigInt, ExistingDiseaseDataObject.ParticipantSourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rExaminationId", System.Data.SqlDbType.BigInt, ExistingDiseaseDataObject.SourceId.ToString()),
                clConnObj.GetSqlParam("@rSourceTypeId", System.Data.SqlDbType.Int, ExistingDiseaseDataObject.SourceTypeId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, ExistingDiseaseDataObject.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rIsLastHabitDetailAuto", System.Data.SqlDbType.Bit, ExistingDiseaseDataObject.IsLastHabitDetailAuto.ToString())
                );
                // All rows are kept. On an exception, the list stays empty rather than null.
                ExistingDiseaseList = Retvalue.ToList();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }

            return ExistingDiseaseList;
        }

    }
}
