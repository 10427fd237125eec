/*
 * Data access for the examination area through the shared connection helper clConnObj. Each method
 * calls one stored procedure, builds typed SQL parameters from the string form of its values, and
 * returns a scalar, a mapped list or a raw DataSet. Disease prescriptions and disease tests are
 * saved as headers followed by detail rows: the id returned by a header insert feeds the detail
 * inserts, and -1 reports overall failure. Read methods register a name map with customMapper
 * before they query, then turn the rows into Prescription, TestRequest, PopupAlert or FullView
 * objects. Every method catches and logs exceptions with Serilog instead of throwing, and returns
 * 0, -1, null, an empty list or an empty DataSet.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class ExaminationDB
    {
        /// <summary>
        /// Inserts one prescription header per item. After each header with a positive id, it
        /// inserts the whole DiseasePrescriptionDetailList under that id, so with two headers the
        /// same details are written twice. IsSelectable is shared by all headers. It returns the id
        /// from the last header insert, or -1 when that id is not positive or the last detail step
        /// reported 0.
        /// </summary>
        public async Task<long> CreateDiseasePrescriptionData(List<DiseasePrescription> DiseasePrescription,List< DiseasePrescription> DiseasePrescriptionDetailList,int IsSelectable)
        {
            // Result holds the latest header id, and StatusHistoryDetail the status of the latest
            // detail step; each loop pass overwrites both.
            long Result = 0;
            long StatusHistoryDetail = 0;
            string _DiseasePrescriptionAdd = "sExamination.pDiseasePrescriptionAdd";
            try
            {
                foreach (var item in DiseasePrescription)
                {
                    string hasResult = await (clConnObj.ExecuteSQLScalarAsync(_DiseasePrescriptionAdd, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, item.DisaeseId.ToString())
                        , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, item.LocationId.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, item.EmployeeId.ToString())
                       , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, item.CreatedUserId.ToString())
                       , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString())
                       , clConnObj.GetSqlParam("@rIsSelectable", SqlDbType.Int, IsSelectable.ToString())
                       ));
                    // Convert.ToInt64 gives 0 for a null string and throws FormatException for
                    // non-numeric text, which lands in the catch below.
                    Result = Convert.ToInt64(hasResult);
                    // Details are written only under a positive header id. For example, header id
                    // 12 with three details calls CreatePrescriptionDetaile(list, 12), and that
                    // call's last scalar becomes the status.
                    if (Result > 0 && DiseasePrescriptionDetailList != null && DiseasePrescriptionDetailList.Count > 0)
                    {
                        StatusHistoryDetail = await CreatePrescriptionDetaile(DiseasePrescriptionDetailList, Result);
                    }
                    else
                    {
                        // With no details, a header-only save still counts as success. When the id
                        // is not positive, the final check still fails if this was the last
                        // header, because Result is not positive.
                        StatusHistoryDetail = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown. StatusHistoryDetail is cleared so the
                // check below reports failure, although some headers may already be written.
                Serilog.Log.Error(ex, ex.Message);
                StatusHistoryDetail = 0;
            }
            // Only values from the last loop pass are checked. Headers A and B returning 12 and
            // 13, with B's details returning 0, give -1 even though A and its details were stored.
            // An empty header list leaves Result at 0 and also gives -1.
            if (Result > 0 && StatusHistoryDetail >0)
                return Result;
            return -1;

        }

        /// <summary>
        /// Inserts each row in DiseasePrescriptionList under the given prescription header and
        /// returns the scalar from the last insert. It returns 0 for an empty list, or when any
        /// insert throws.
        /// </summary>
        public async Task<long> CreatePrescriptionDetaile(List<DiseasePrescription> DiseasePrescriptionList, long DiseasePrescriptionId)
        {
            long Result = 0;
            string _PrescriptionDetailAdd = "sExamination.pDiseasePrescriptionDetailAdd";
            try
            {
                foreach (var item in DiseasePrescriptionList)
                {
                    // All nine values are passed as strings. Dosage is formatted by ToString()
                    // under the current culture while its parameter type is Decimal. Remark,
                    // Instruction and Unit are handed to GetSqlParam without conversion.
                    string hasResult = await (clConnObj.ExecuteSQLScalarAsync(_PrescriptionDetailAdd, System.Data.CommandType.StoredProcedure
                        ,clConnObj.GetSqlParam("@rDiseasePrescriptionId", SqlDbType.Int, DiseasePrescriptionId.ToString())
                        , clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, item.StockItemId.ToString())
                        , clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, item.Dosage.ToString())
                        , clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, item.Duration.ToString())
                        , clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, item.Remark)
                        , clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, item.Instruction)
                        , clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int, item.DrugFreqId.ToString())
                        , clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int, item.DrugScheduleId.ToString())
                        , clConnObj.GetSqlParam("@rUnit", SqlDbType.NVarChar, item.Unit)
                        ));
                    // Each insert overwrites Result, so the caller sees only the last row's
                    // scalar. A 0 from the last row makes the header step in
                    // CreateDiseasePrescriptionData return -1 when that header was the last one.
                    Result = Convert.ToInt64(hasResult);

                }
            }
            catch (Exception ex)
            {
                // Rows inserted before a failure stay in place; the caller sees 0.
                Serilog.Log.Error(ex, ex.Message);
                Result = 0;
            }

            return Result;
        }
        /// <summary>
        /// Follows the same header-then-detail flow as CreateDiseasePrescriptionData. Headers are
        /// read from DiseasePrescription items and details from DiseaseTest items, and every header
        /// with a positive id gets the full DiseaseTestDetailList. There is no IsSelectable value,
        /// and the return rules are the same: the last header id, or -1.
        /// </summary>
        public async Task<long> CreateDiseaseTestData(List<DiseasePrescription> DiseaseTestList, List<DiseaseTest> DiseaseTestDetailList)
        {
            long Result = 0;
            long StatusHistoryDetail = 0;
            string _DiseaseTestAdd = "sExamination.pDiseaseTestAdd";
            try
            {
                foreach (var item in DiseaseTestList)
                {
                    string hasResult = await (clConnObj.ExecuteSQLScalarAsync(_DiseaseTestAdd, System.Data.CommandType.StoredProcedure, clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, item.DisaeseId.ToString())
                        , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, item.LocationId.ToString())
                        , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, item.CreatedUserId.ToString())
                       , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, item.EmployeeId.ToString())
                       , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString())

                       ));
                    // Convert.ToInt64 turns a null scalar into 0, which skips the detail inserts
                    // for this header.
                    Result = Convert.ToInt64(hasResult);
                    if (Result > 0 && DiseaseTestDetailList != null && DiseaseTestDetailList.Count > 0)
                    {
                        StatusHistoryDetail = await CreateDiseaseTestDetaile(DiseaseTestDetailList, Result);
                    }
                    else
                    {
                        // A header-only save counts as success in the same way as in the
                        // prescription path.
                        StatusHistoryDetail = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed. The detail status is cleared so the decision below reports
                // failure.
                Serilog.Log.Error(ex, ex.Message);
                StatusHistoryDetail = 0;
            }
            // Only the last header id and its detail status are judged here, as in the
            // prescription path.
            if (Result > 0 && StatusHistoryDetail > 0)
                return Result;
            return -1;

        }
        /// <summary>
        /// Inserts each test under the given header and returns the last scalar, or 0 for an empty
        /// list or any failure. The header id is sent as BigInt.
        /// </summary>
        public async Task<long> CreateDiseaseTestDetaile(List<DiseaseTest> DiseaseTestList, long DiseaseTestId)
        {
            long Result = 0;
            string _DiseaseTestDetailAdd = "sExamination.pDiseaseTestDetailAdd";
            try
            {
                foreach (var item in DiseaseTestList)
                {
                    string hasResult = await (clConnObj.ExecuteSQLScalarAsync(_DiseaseTestDetailAdd, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rDiseaseTestId", SqlDbType.BigInt, DiseaseTestId.ToString())
                        , clConnObj.GetSqlParam("@rTestId", SqlDbType.BigInt, item.TestId.ToString())
                        , clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, item.Remark)
                        ));
                    // This value is overwritten on each test, so only the last insert's scalar
                    // reaches CreateDiseaseTestData.
                    Result = Convert.ToInt64(hasResult);

                }
            }
            catch (Exception ex)
            {
                // Rows inserted before the failure stay in place. The 0 makes
                // CreateDiseaseTestData return -1 when this call belongs to its last header.
                Serilog.Log.Error(ex, ex.Message);
                Result = 0;
            }

            return Result;
        }

        /// <summary>
        /// Reads the stored prescription details for a disease, location and employee, with
        /// DiseaseId sent as BigInt here. On an error the list stays empty, so callers get an empty
        /// list rather than null despite the nullable return type.
        /// </summary>
        public async Task<List<Prescription>?> GetDiseasePrescriptionList(int DiseaseId,int LocationId, long EmployeeId)
        {
            string _PrescriptionDetailGet = "sExamination.pDiseasePrescriptionDetailGet";
            List<Prescription> PrescriptionList = new List<Prescription>();
            try
            {
                // Each pair links a Prescription name with another name for customMapper. This map
                // has no StockItemId pair and pairs FTitle with DrugFrequencyText, unlike the
                // employee query below.
                var customMap = new Dictionary<string, string>
                {
                    {"StockItem","StockitemName" },
                    {"InstructionName","DrugInstruction" },
                    {"Remark","StockItemremark" },
                    {"IsDirectIssue","IsAllowDirectIssue" },
                    {"Reminder","DrugReminder" },
                    {"DurgDosageQty","DrugQty" },
                    {"DrugDosageScheduleId","DrugScheduleId" },
                    {"DrugDosageFrequencyId","DrugFreqId" },
                    {"DurgQuantity","DrugFreqQty" },
                    {"Title","DrugQtyText" },
                    {"FTitle","DrugFrequencyText" },
                    {"SchedText","DrugScheduleText" },
                };
                // Called before the query, so the map is already registered when that query runs.
                clConnObj.customMapper<Prescription>(customMap);
                // ToList runs inside the try, so errors raised while the rows are read are caught
                // as well.
                PrescriptionList = (await clConnObj.ExecuteSQLAsync<Prescription>(_PrescriptionDetailGet, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.BigInt, DiseaseId.ToString())
                        , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString())
                        , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }

        /// <summary>
        /// Lists prescriptions for one patient, identified by PatientId and its source type. The
        /// source type is sent as SmallInt, matching the short parameter. An empty list comes back
        /// on any error.
        /// </summary>
        public async Task<List<Prescription>?> GetEmployeePrescriptionList(short PatientSourceTypeId,long PatientId)
        {
            string _PrescriptionDetailGet = "sExamination.pEmployeePrescriptionDetailGet";
            List<Prescription> PrescriptionList = new List<Prescription>();
            try
            {
                // Uses the same pairs as GetDiseasePrescriptionList, plus a StockItemId pair, with
                // FreqText instead of FTitle paired with DrugFrequencyText.
                var customMap = new Dictionary<string, string>
                {
                    {"StockItemId","StockitemId" },
                    {"StockItem","StockitemName" },
                    {"InstructionName","DrugInstruction" },
                    {"Remark","StockItemremark" },
                    {"IsDirectIssue","IsAllowDirectIssue" },
                    {"Reminder","DrugReminder" },
                    {"DurgDosageQty","DrugQty" },
                    {"DrugDosageScheduleId","DrugScheduleId" },
                    {"DrugDosageFrequencyId","DrugFreqId" },
                    {"DurgQuantity","DrugFreqQty" },
                    {"Title","DrugQtyText" },
                    {"FreqText","DrugFrequencyText" },
                    {"SchedText","DrugScheduleText" },
                };
                clConnObj.customMapper<Prescription>(customMap);
                PrescriptionList = (await clConnObj.ExecuteSQLAsync<Prescription>(_PrescriptionDetailGet, System.Data.CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@rPatientId", SqlDbType.BigInt, PatientId.ToString())
                        , clConnObj.GetSqlParam("@rPatientSourceTypeId", SqlDbType.SmallInt, PatientSourceTypeId.ToString())
                        )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }
       /// <summary>
       /// Loads the tests stored for a disease, location and employee into TestRequest objects.
       /// DiseaseId goes as Int here, unlike in the prescription read. An empty list comes back on
       /// error.
       /// </summary>
       public async Task<List<TestRequest>?> GetDiseaseTestList(int DiseaseId, int LocationId, long EmployeeId)
        {  
            List<TestRequest> TestRequestList = new List<TestRequest>();
            string _TestDetailGet = "[sExamination].[pDiseaseTestDetailGet]";
            try
            {
                // Six name pairs for TestRequest, including the lowercase status key as written,
                // registered before the query as in the prescription reads.
                var customMap = new Dictionary<string, string>
                {

                    {"TestId","TestAreaId" },
                    {"TestMaster","TestName" },
                    {"ServiceMainGroupId","MainGroupId" },
                    {"SubGroup","SubType" },
                    {"MainGroup","MainType" },
                    {"status","StatusName" }
                };
                clConnObj.customMapper<TestRequest>(customMap);
                TestRequestList = (await clConnObj.ExecuteSQLAsync<TestRequest>(_TestDetailGet, System.Data.CommandType.StoredProcedure
                       , clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, DiseaseId.ToString())
                       , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString())
                       , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())
                       )).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return TestRequestList;
        }

        /// <summary>
        /// Runs the removal procedure for one SourceId and returns its scalar as a number. A null
        /// scalar gives 0, and so does any exception, so 0 alone does not tell a failure from a
        /// zero result.
        /// </summary>
        public async Task<long> RemoveOpdQuick(long SourceId)
        {
            long Result = 0;
            string _OpdQuickRemove = "[sExamination].[pOpdQuickRemove]";
            try
            {
                Result = Convert.ToInt64( await clConnObj.ExecuteSQLScalarAsync(_OpdQuickRemove, System.Data.CommandType.StoredProcedure
                       , clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, SourceId.ToString())
                       ));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Saves a remark and a drug-allergy remark for one participant source and type. Returns
        /// the procedure's scalar, or 0 when the call throws; a null scalar also converts to 0.
        /// </summary>
        public async Task<long> CreatePrompt(PopupAlert PopupAlertData)
        {
            long StatusCode = 0;
            string _PromptAdd = "[sExamination].[pPromptAdd]";
            try
            {
                string resultObject;
                resultObject = await clConnObj.ExecuteSQLScalarAsync(_PromptAdd, System.Data.CommandType.StoredProcedure
                          , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PopupAlertData.ParticipantSourceId.ToString())
                          , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, PopupAlertData.ParticipantSourceTypeId.ToString())
                          , clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, PopupAlertData.Remark)
                          , clConnObj.GetSqlParam("@rDrugAllergy", SqlDbType.NVarChar, PopupAlertData.DrugAllergyRemark)
                          );
                StatusCode = Convert.ToInt64((resultObject));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Only ParticipantSourceId and ParticipantSourceTypeId are read from the argument object.
        /// </summary>
        public async Task<PopupAlert?> GetPromptAlert(PopupAlert PopupAlertDataObject)
        {
            PopupAlert PopupAlertData = null;
            string _PromptAlertGet = "[sExamination].[pPromptGet]";
            try
            {
                var promptData = await clConnObj.ExecuteSQLAsync<PopupAlert>(_PromptAlertGet, System.Data.CommandType.StoredProcedure
                         , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PopupAlertDataObject.ParticipantSourceId.ToString())
                         , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, PopupAlertDataObject.ParticipantSourceTypeId.ToString())
                         );
                // FirstOrDefault gives the first row, or null when none came back; null is also
                // returned after an error.
                PopupAlertData = promptData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return PopupAlertData;
        }

        /// <summary>
        /// Sends the eight view filters from ViewData and maps the rows to FullView, with no
        /// customMapper call before it. An error leaves the list empty.
        /// </summary>
        public async Task<List<FullView>?> GetFullViewDetails(FullView ViewData)
        {
            string _ViewGets = "sExamination.pFullViewGet";
            List<FullView> ViewList = new List<FullView>();
            try
            {
                var viewdata =  await clConnObj.ExecuteSQLAsync<FullView>(_ViewGets, System.Data.CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ViewData.SourceId.ToString())
                            , clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ViewData.SourceTypeId.ToString())
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ViewData.OrgId.ToString())
                            , clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, ViewData.AreaId.ToString())
                             , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ViewData.ParticipantSourceId.ToString())
                             , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ViewData.ParticipantSourceTypeId.ToString())
                             , clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ViewData.GenderId.ToString())
                             , clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt, ViewData.Age.ToString())

                            );
                ViewList = viewdata.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ViewList;
        }

        /// <summary>
        /// Takes the same eight parameters as GetFullViewDetails but calls a different procedure.
        /// The raw DataSet is returned, so every result set it produces is kept; an empty DataSet
        /// comes back on error.
        /// </summary>
        public async Task<DataSet> BindViewDetils(FullView ViewData)
        {
            string _manageNotes = "sExamination.pExaminationFullViewGet_NEW";
            DataSet ViewList = new DataSet();
            try
            {
                ViewList = await clConnObj.getDataSetAsync(_manageNotes, System.Data.CommandType.StoredProcedure
                            , clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, ViewData.SourceId.ToString())
                            , clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, ViewData.SourceTypeId.ToString())
                            , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ViewData.OrgId.ToString())
                            , clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, ViewData.AreaId.ToString())
                             , clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, ViewData.ParticipantSourceId.ToString())
                             , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, ViewData.ParticipantSourceTypeId.ToString())
                             , clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, ViewData.GenderId.ToString())
                             , clConnObj.GetSqlParam("@rAge", SqlDbType.BigInt, ViewData.Age.ToString())

                            );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ViewList;
        }


        /// <summary>
        /// Adds one employee to a setup's periodic freeze with a target group and planned
        /// examination date. Returns the scalar, or 0 after an error.
        /// </summary>
        public async Task<long> CreatePeriodicFreezeEmployeeAdd(Setup SetupData)
        {
            long Result = 0;
            string _PeriodicFreezeEmployeeAdd = "sExamination.pPeriodicFreezeEmployeeAdd";
            try
            {               
                    // PlannedExaminationDate is passed as the text from ToString(), which follows
                    // the current culture, under a DateTime parameter type.
                    string hasResult = await (clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeAdd, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupData.SetupId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, SetupData.EmployeeId.ToString())
                    , clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, SetupData.Id.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SetupData.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, SetupData.TargetGroupId.ToString())
                    , clConnObj.GetSqlParam("@rPlannedExaminationDate", SqlDbType.DateTime, SetupData.PlannedExaminationDate.ToString())
                    ));
                    Result = Convert.ToInt64(hasResult);
                
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
          
            return Result;
        }

        /// <summary>
        /// Runs the hazard freeze procedure for a setup, organisation and location in one call,
        /// with no employee list. Returns the scalar, or 0 on error.
        /// </summary>
        public async Task<long> CreatePeriodicFreezeHazardEmployeeAdd(int SetupId, int OrgId, int LocationId)
        {
            long Result = 0;
            string _PeriodicFreezeEmployeeAdd = "sExamination.pPeriodicFreezeHazardEmployeeAdd";
            try
            {
                Result = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeAdd, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, SetupId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString())
                    ));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Removes one employee from a setup; SetupId is an int here but is sent as BigInt.
        /// Convert.ToInt32 throws OverflowException for a scalar outside int range, and the catch
        /// turns that, like any other failure, into 0.
        /// </summary>
        public async Task<int> PeriodicFreezeEmployeeRemove(int SetupId,long EmployeeId)
        {
            int ReturnCode = 0;
            string _PeriodicFreezeEmployeeRemove= "sExamination.pPeriodicFreezeEmployeeRemove";
            try
            {
                ReturnCode = Convert.ToInt32( await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeRemove, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, SetupId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, EmployeeId.ToString())                   
                    ));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Handles several employees in one call. EmployeeIds is passed as a single NVarChar value
        /// whose format is read only by the procedure, and it goes to GetSqlParam unchanged.
        /// </summary>
        public async Task<int> PeriodicFreezeEmployeeRemoveAll(int SetupId, string EmployeeIds)
        {
            int ReturnCode = 0;
            string _PeriodicFreezeEmployeeRemoveAll = "sExamination.pPeriodicFreezeEmployeeRemoveAll";
            try
            {
                ReturnCode = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_PeriodicFreezeEmployeeRemoveAll, System.Data.CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.BigInt, SetupId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, EmployeeIds)
                    ));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }
        /// <summary>
        /// Fetches e-mail data for the same kind of employee id text. Returns the procedure's
        /// result sets unchanged, or an empty DataSet after an error.
        /// </summary>
        public async Task<DataSet?> PeriodicFreezeEmployeeListForEmail(string EmployeeIds)
        {
            DataSet ds = new DataSet();
            string _PeriodicFreezeEmployeeListForEmailGet = "sExamination.PeriodicFreezeEmployeeListForEmailGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(_PeriodicFreezeEmployeeListForEmailGet, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, EmployeeIds)

                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }           
            return ds;
        }

        /// <summary>
        /// Passes the employee id text, FromSetupId, and the SetupId, OrgId and StoreLocationId
        /// from ExaminationSearchObject to the transfer procedure. Returns its result sets, or an
        /// empty DataSet on error.
        /// </summary>
        public async Task<DataSet?> TransferEmployeeRound(Examination ExaminationSearchObject, string EmployeeIds, int FromSetupId)
        {
            DataSet ds = new DataSet();
            string _TransferEmployeeRound = "[sExamination].[pTransferEmployeeRound]";
            try
            {
                // Every numeric value in this call is sent as NVarChar text of its number,
                // including both setup ids.
                ds = await clConnObj.getDataSetAsync(_TransferEmployeeRound, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, EmployeeIds)
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, ExaminationSearchObject.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, ExaminationSearchObject.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rSetupId", SqlDbType.NVarChar, ExaminationSearchObject.SetupId.ToString())
                     , clConnObj.GetSqlParam("@rFromSetupId", SqlDbType.NVarChar, FromSetupId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs the update procedure for the organisation, store location and setup in
        /// ExaminationSearchObject, with Flag as the only Int parameter. The ids go as NVarChar
        /// text, and an empty DataSet comes back on error.
        /// </summary>
        public async Task<DataSet?> UpdateEmployeeToExamination(Examination ExaminationSearchObject)
        {
            DataSet ds = new DataSet();

            string _UpdateEmployeeToExamination = "[sExamination].[pUpdateEmployeeToExamination]";

            try
            {
                ds = await clConnObj.getDataSetAsync(_UpdateEmployeeToExamination, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, ExaminationSearchObject.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, ExaminationSearchObject.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rSetupId", SqlDbType.NVarChar, ExaminationSearchObject.SetupId.ToString())
                     , clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, ExaminationSearchObject.Flag.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Fetches department-head data for the employee id text, the setup and a message.
        /// EmployeeIds.ToString() and Message.ToString() throw NullReferenceException on null; that
        /// exception is caught and logged, and the empty DataSet is returned.
        /// </summary>
        public async Task<DataSet?> PeriodicFreezeEmployeeDepartmentHeadList( string EmployeeIds,int setupid,string Message )
        {
            DataSet ds = new DataSet();
            string _PeriodicFreezeEmployeeDepartmentHeadListGet = "sExamination.PeriodicFreezeEmployeeDepartmentHeadListGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(_PeriodicFreezeEmployeeDepartmentHeadListGet, System.Data.CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, EmployeeIds.ToString())
                    ,clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupid.ToString())
                    , clConnObj.GetSqlParam("@rMessage", SqlDbType.NVarChar, Message.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

    }
}
