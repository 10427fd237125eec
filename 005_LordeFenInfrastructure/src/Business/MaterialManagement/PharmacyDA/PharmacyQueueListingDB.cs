/*
 * Serves the pharmacy dispensing screens. It loads item main groups for a dropdown, fetches
 * pending, direct, dashboard and history queue listings, and reads report, examination, employee
 * and stock data for dispensing. It also computes totals, validates a dispense string, and saves a
 * direct prescription. Many calls take the org, store location, location and user ids from
 * SecuritySession.UserProfile instead of parameters, so they depend on the current session. Saving
 * a direct prescription may first create an examination through ExaminationDB and then hands the
 * header and line list to PrescriptionExaminationDB. Every method catches and logs exceptions and
 * returns an empty DataSet, an empty list or 0.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
namespace LordeFen.Infrastructure.Business.MaterialManagement.PharmacyDA
{
    public class PharmacyQueueListingDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// App settings passed on to the ExaminationDB and PrescriptionExaminationDB instances
        /// created while saving.
        /// </summary>
        private readonly IOptions<AppSettings> option;
        /// <summary>
        /// Every read constructs a new clConn from the stored connection options.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public PharmacyQueueListingDB(IOptions<ConnectionStrings> strConnectionString, IHttpContextAccessor context, IOptions<AppSettings> _option)
        {
            this.strConnectionString = strConnectionString;
            option = _option;
        }

        /// <summary>
        /// Returns id/title pairs of the session org's non-obsolete main groups, ordered by Title.
        /// The bit parameter receives the text of false.
        /// </summary>
        public async Task<List<CommonIDTitle<int, string>>> LoadMainGroupDropDownList()
        {
            List<CommonIDTitle<int, string>> ListObject = new List<CommonIDTitle<int, string>>();
            try
            {
                string sqlCommand = @"select Id,Title from sIp.tItemMainGroupMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId  order by Title";
                var resultObject = await clConnObj.ExecuteSQLAsync<CommonIDTitle<int, string>>(sqlCommand, CommandType.Text,
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                ListObject = resultObject.ToList();

            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ListObject;
        }

        /// <summary>
        /// QueueType picks the procedure: 1 is the regular queue and 2 is the direct queue. Any
        /// other value leaves the name empty, and that empty name is still passed to
        /// getDataSetAsync.
        /// </summary>
        public async Task<DataSet> GetPharmacyQueueListing(int orgId, int storeLocationId, PharmacyQueueListingSearchCriteria searchCriteriaObject)
        {
            DataSet Data = new DataSet();
            try
            {
                string SpName = string.Empty;
                if (searchCriteriaObject.QueueType == 1)
                {
                    SpName = "sPharmacy.pPharmacyQueueListingGet";
                }
                else if (searchCriteriaObject.QueueType == 2)
                {
                    SpName = "sPharmacy.pPharmacyQueueListingDirectGet";
                }
                Data = await clConnObj.getDataSetAsync(SpName, CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                  clConnObj.GetSqlParam("@rPrescriptionDate", SqlDbType.DateTime, searchCriteriaObject.PrescribedDateTime.ToString("yyyy/MM/dd")),
                                  clConnObj.GetSqlParam("@rDoctorID", SqlDbType.BigInt, searchCriteriaObject.DoctorEmplyeeId.ToString()),
                                  clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, searchCriteriaObject.EmployeeCode ?? ""),
                                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, storeLocationId.ToString()),
                                  clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, searchCriteriaObject.PatientName ?? ""),
                                  clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, searchCriteriaObject.ToDate.ToString("yyyy/MM/dd")));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return Data;
        }

        /// <summary>
        /// Dashboard rows for one org and store location, mapped straight onto
        /// PharmacyQueueListingData.
        /// </summary>
        public async Task<List<PharmacyQueueListingData>> GetPharmacyQueueListingDashboard(int orgId, int storeLocationId)
        {
            List<PharmacyQueueListingData> PharmacyQueueListings = new List<PharmacyQueueListingData>();
            try
            {
                var resultObject = await clConnObj.ExecuteSQLAsync<PharmacyQueueListingData>("[sPharmacy].[pPharmacyQueueListingGetDashboard]", CommandType.StoredProcedure,
                                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                  clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, storeLocationId.ToString()));
                PharmacyQueueListings = resultObject.ToList();
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return PharmacyQueueListings;
        }

        /// <summary>
        /// Looks up the report format group of one fixed report id. A null group becomes 0 through
        /// ISNULL in the query.
        /// </summary>
        public async Task<short> GetReportDetailPres()
        {
            DataSet ds = new DataSet();
            try
            {
                int ReportId = 10126;
                string ReportSql = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rID";
                // If no row comes back, or the value does not fit a short, Rows[0] or short.Parse
                // throws. The catch then returns 0.
                ds = await clConnObj.getDataSetAsync(ReportSql, CommandType.Text, clConnObj.GetSqlParam("@rID", SqlDbType.Int, 4, ReportId.ToString()));
                short RGroupId = short.Parse(ds.Tables[0].Rows[0]["ReportFormatGroupId"].ToString());
                return RGroupId;
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
                short RGroupId = 0;
                return RGroupId;
            }
        }
        /// <summary>
        /// Loads participant details for one examination: code, date, cause, gender, department and
        /// designation. Null cause and designation read as 0.
        /// </summary>
        public async Task<DataSet> GetReportDatas(long ExaminationID)
        {
            DataSet ds = new DataSet();
            try
            {
                // ParticipantSourceTypeId selects the source. Type 95 uses the examination's own
                // Code and the employee personal detail gender. Type 1001 takes the code of the
                // employee owning the family detail row and the family member's gender. Any other
                // type reads both from sHrm.tCsrBenefiterMaster by ParticipantSourceId.
                string Sql = @"select ParticipantSourceTypeId,Code = case when E.ParticipantSourceTypeId = 95 then Code when E.ParticipantSourceTypeId = 1001 then (select Code from sHrm.tEmployeeMaster where Id in (select EmployeeId from sHrm.tEmployeeFamilyDetails where Id = E.ParticipantSourceId)) else (select Code from sHrm.tCsrBenefiterMaster where Id = E.ParticipantSourceId) end,ExaminationDate,isnull(CauseId,0) as CauseId,case when E.ParticipantSourceTypeId = 95 then PD.GenderId when E.ParticipantSourceTypeId = 1001 then EM1.GenderId else (select GenderId from sHrm.tCsrBenefiterMaster where Id = E.ParticipantSourceId) end as GenderId,OrganizationDepartmentId,isnull(EmployeeDesignationId,0) as EmployeeDesignationId from sExamination.tExamination E left join sHrm.tEmployeeMaster EM on E.ParticipantSourceId = EM.Id and E.ParticipantSourceTypeId = 95 left join sHrm.tEmployeeFamilyDetails EM1 on E.ParticipantSourceId = EM1.Id and E.ParticipantSourceTypeId = 1001 left join sHrm.tEmployeePersonalDetail PD on EM.Id = PD.EmployeeId where E.Id = @rID";
                ds = await clConnObj.getDataSetAsync(Sql, CommandType.Text, clConnObj.GetSqlParam("@rID", SqlDbType.Int, 4, ExaminationID.ToString()));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Asks pCheckQuantityAvailable about a stock item at the session's store location.
        /// </summary>
        public async Task<int> CheckQty(int stockItemId)
        {
            int Id = 0;
            try
            {
                var Code = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckQuantityAvailable]", System.Data.CommandType.StoredProcedure,
                                                                             clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockItemId.ToString()),
                                                                             clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()));
                // Convert.ToInt32 turns a null scalar into 0, while a DBNull throws and is caught.
                // Either way the caller sees 0.
                Id = Convert.ToInt32(Code);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Id;
        }

        /// <summary>
        /// Returns the employee details DataSet for a prescription, or an empty DataSet on error.
        /// </summary>
        public async Task<DataSet> GetEmployee(long prescriptionId)
        {
            DataSet Data = new DataSet();
            try
            {
                Data = await clConnObj.getDataSetAsync("[sExamination].[pGetEmployeeDetails]", CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, prescriptionId.ToString()));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Data;
        }
        /// <summary>
        /// The inoutdispense flag picks the procedure: 1 is the regular dispense detail, 2 is the
        /// direct one, and any other value falls back to the history detail. The session store
        /// location is always added.
        /// </summary>
        public async Task<DataSet> BindDrugDispenseGrid(long prescriptionId, int inoutdispense)
        {
            DataSet Data = new DataSet();
            try
            {
                string SpName = "";
                if (inoutdispense == 1)
                {
                    SpName = "sPharmacy.pDrugDispenseDetailGetNEW_New";
                }
                else if (inoutdispense == 2)
                {
                    SpName = "sPharmacy.pDrugDispenseDetailDirectGetNEW_New";
                }
                else
                {
                    SpName = "sPharmacy.pDrugDispenseDetailHistoryGetNEW_New";
                }
                Data = await clConnObj.getDataSetAsync(SpName, CommandType.StoredProcedure,
                                     clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, prescriptionId.ToString()),
                                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Data;
        }

        /// <summary>
        /// Rebuilds dispense grid options for one row. Quantities and the selected value go as
        /// varchar text; indexes, counts and queue type are sent as integer text. The store
        /// location comes from the session.
        /// </summary>
        public async Task<DataSet> GetDrugDispenseGridOption(long pid, string pqty, string qty, int stockid, int drpindex, int drpcnt, int rowcnt, string selectedval, int QueType)
        {
            DataSet Data = new DataSet();
            try
            {
                Data = await clConnObj.getDataSetAsync("sPharmacy.pGetDrugDispenseDetailGridOption_New", CommandType.StoredProcedure,
                                    clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, pid.ToString()),
                                    clConnObj.GetSqlParam("@rpQty", SqlDbType.VarChar, pqty),
                                    clConnObj.GetSqlParam("@rqty", SqlDbType.VarChar, qty),
                                    clConnObj.GetSqlParam("@rstockid", SqlDbType.Int, stockid.ToString()),
                                    clConnObj.GetSqlParam("@rdrpindex", SqlDbType.Int, drpindex.ToString()),
                                    clConnObj.GetSqlParam("@rdrpcnt", SqlDbType.Int, drpcnt.ToString()),
                                    clConnObj.GetSqlParam("@rstorelocation", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                                    clConnObj.GetSqlParam("@rrowcnt", SqlDbType.Int, rowcnt.ToString()),
                                    clConnObj.GetSqlParam("@rselectval", SqlDbType.VarChar, selectedval),
                                    clConnObj.GetSqlParam("@rqueid", SqlDbType.Int, QueType.ToString()));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Data;
        }

        /// <summary>
        /// Computes a total quantity from quantity, frequency, schedule, dose and stock ids. It
        /// uses the session LocationId, not the store location, and returns 0 if the scalar cannot
        /// be converted.
        /// </summary>
        public async Task<int> BindTotalQty(int qtyid, int freqid, int schid, int dose, int sid)
        {
            int Result = 0;
            try
            {
                var Code = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFrequencyQtyTotP]", System.Data.CommandType.StoredProcedure,
                                   clConnObj.GetSqlParam("@rsid", SqlDbType.Int, 4, sid.ToString()),
                                   clConnObj.GetSqlParam("@rloc", SqlDbType.Int, 4, SecuritySession.UserProfile.LocationId.ToString()),
                                   clConnObj.GetSqlParam("@rqtyid", SqlDbType.Int, 4, qtyid.ToString()),
                                   clConnObj.GetSqlParam("@rfreqid", SqlDbType.Int, 4, freqid.ToString()),
                                   clConnObj.GetSqlParam("@rschid", SqlDbType.Int, 4, schid.ToString()),
                                   clConnObj.GetSqlParam("@rdose", SqlDbType.Int, dose.ToString()));
                Result = Convert.ToInt32(Code);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<DataSet> ValidatePrescription(string str, long prescriptionId, bool IsDispenseMoreThenPrescribedStatic, int QueType)
        {
            DataSet Data = new DataSet();
            try
            {

                Data = await clConnObj.getDataSetAsync("[sPharmacy].[pValidatePrescription]", System.Data.CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@rStr", SqlDbType.VarChar, -1, str),
                      clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, 8, prescriptionId.ToString()),
                      clConnObj.GetSqlParam("@rIsDispenseMoreThenPrescribedStatic", SqlDbType.Bit, 1, IsDispenseMoreThenPrescribedStatic.ToString()),
                      clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, 4, SecuritySession.UserProfile.StoreLocationId.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()),
                      clConnObj.GetSqlParam("@rQueueTypeId", SqlDbType.Int, 4, QueType.ToString()),
                      clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, 8, SecuritySession.UserProfile.UserId.ToString()),
                      clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, 8, SecuritySession.UserProfile.LocationId.ToString()));
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Data;
        }




        /// <summary>
        /// Saves a direct prescription. Without an existing examination, one is created first, and
        /// its returned id becomes SourceId. If that creation fails it returns 0, so SourceId is 0
        /// and the prescription is still sent.
        /// </summary>
        public async Task<long> SavePrescriptionStatic(long examinationid, long prescid, Examination Examination, DrugDispense DrugDispenseData)
        {

            long HistoryStatuscode = 0;
            try
            {

                long ExaminationIdStatic = examinationid;
                // When examinationid is positive, ExaminationIdStatic keeps it, so SourceId is set
                // to the passed id.
                if (examinationid <= 0)
                {
                    ExaminationIdStatic = await SaveExaminationDetailstatic(Examination);
                }
                List<Prescription> Prescriptions = null;
                Prescription Prescription = new Prescription();
                Prescription.PrescriptionID = prescid;
                Prescription.SourceId = ExaminationIdStatic;
                Prescription.OrgId = SecuritySession.UserProfile.OrgId;
                Prescription.DoctorId = DrugDispenseData.DoctorEmployeeId;
                Prescription.SourcetypeId = (int)DrugDispenseData.SourceTypeId;
                Prescription.Remark = DrugDispenseData.Remark;
                // IsDirect marks the header as a direct prescription; the creator is the session
                // user.
                Prescription.IsDirect = true;
                Prescription.CreatedUserId = SecuritySession.UserProfile.UserId;
                // Passing a DrugDispense selects the synchronous list-building overload, not the
                // async one that takes an Examination.
                Prescriptions = SaveExaminationDetailstatic(DrugDispenseData);
                PrescriptionExaminationDB oNurseRequestDA = new PrescriptionExaminationDB(strConnectionString, option);
                // The result of CreatePrescriptionData is returned unchanged as the history
                // status, or 0 after a logged exception.
                HistoryStatuscode = await oNurseRequestDA.CreatePrescriptionData(Prescription, Prescriptions);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return HistoryStatuscode;
        }

        /// <summary>
        /// Builds a one-line prescription list from the dispensed drug. PrescriptionQuantity
        /// becomes Total, and the same Remark is reused as the line's stock item remark.
        /// </summary>
        private List<Prescription> SaveExaminationDetailstatic(DrugDispense DrugDispenseData)
        {
            List<Prescription> ObjList = new List<Prescription>();
            try
            {

                Prescription Prescription = new Prescription();
                Prescription.StockitemId = DrugDispenseData.DrugStockItemId;
                Prescription.DrugInstruction = DrugDispenseData.DrugInstruction;
                Prescription.Dosage = DrugDispenseData.Dosage;
                Prescription.Duration = DrugDispenseData.Duration;
                Prescription.StockItemremark = DrugDispenseData.Remark;
                Prescription.Total = DrugDispenseData.PrescriptionQuantity;
                Prescription.IsAllowDirectIssue = DrugDispenseData.IsAllowDirectIssue;
                Prescription.IsNotInStore = DrugDispenseData.IsNotInStore;
                Prescription.IsObsolete = false;
                Prescription.OrgId = SecuritySession.UserProfile.OrgId;
                ObjList.Add(Prescription);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ObjList;
        }

        /// <summary>
        /// Creates the examination through ExaminationDB and returns CreateExamination's result,
        /// which the caller uses as the SourceId. It yields 0 on failure.
        /// </summary>
        private async Task<long> SaveExaminationDetailstatic(Examination Examination)
        {
            long SatusCode = 0;
            try
            {

                ExaminationDB oNurseRequestDA = new ExaminationDB(strConnectionString, option);
                SatusCode = await oNurseRequestDA.CreateExamination(Examination);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return SatusCode;
        }

        /// <summary>
        /// History listing for the given org and location, with date, doctor, employee, patient,
        /// setup and dispenser filters.
        /// </summary>
        public async Task<List<PharmacyQueueListing>> GetPharmacyQueueHistoryListing(int orgId, int LocationId, PharmacyQueueListingSearchCriteria searchCriteria)
        {
            List<PharmacyQueueListing> ListObject = new List<PharmacyQueueListing>();
            try
            {
                // Registers the column/property pairings Code/EmployeeCode,
                // EmployeeId/ParticipantSourceId and ID/PrescriptionId for PharmacyQueueListing.
                Dictionary<string, string> myDict = new Dictionary<string, string>() {
                                   { "Code", "EmployeeCode" },
                                   { "EmployeeId", "ParticipantSourceId" },
                                    { "ID", "PrescriptionId" }
                               };
                clConnObj.customMapper<PharmacyQueueListing>(myDict);
                var resultObject = await clConnObj.ExecuteSQLAsync<PharmacyQueueListing>("[sPharmacy].[pPharmacyQueueListingHistoryGet]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, searchCriteria.FromDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, searchCriteria.ToDate.ToString("yyyy/MM/dd")),
                    clConnObj.GetSqlParam("@rDoctorID", SqlDbType.BigInt, searchCriteria.DoctorEmplyeeId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.NVarChar, searchCriteria.EmployeeCode),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LocationId.ToString()),
                    clConnObj.GetSqlParam("@rPatientName", SqlDbType.NVarChar, searchCriteria.PatientName),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, searchCriteria.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDispenseDate", SqlDbType.DateTime, searchCriteria.DispenseDate.HasValue ? Convert.ToDateTime(searchCriteria.DispenseDate.Value).ToString("yyyy/MM/dd") : null),
                    clConnObj.GetSqlParam("@rDispenceBy", SqlDbType.VarChar, searchCriteria.DispenseBy),
                    clConnObj.GetSqlParam("@rIsIncompleteStatus", SqlDbType.Bit, searchCriteria.IsShowVoid.ToString()));
                ListObject = resultObject.ToList();

            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ListObject;
        }

    }
}
