/*
 * Data-access methods for an outpatient examination screen. They cover dependent lookup, clinic
 * doctor lookup, prescription quantity and stock checks, specification and search lists, today's
 * unregistered appointments, and the disease master. Most methods send a stored procedure or a
 * text query through the shared clConnObj. They scope it with org, location or store location
 * values taken from SecuritySession.UserProfile. Each call returns a DataSet, a scalar converted
 * to int or long, or a typed list. The methods share no state besides clConnObj,
 * _employeeDetailsDB and the session profile, so they can be called in any order. Most log
 * failures and return a default value, but GetDependent and DeleteRecord log and rethrow.
 */
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Serilog;
using Microsoft.AspNetCore.Http;


namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public partial class OPDQuickDB
    {
        #region  Load Dependent Dropdown for POPUP
        /// <summary>
        /// Builds the dependent dropdown for the employee code in oPDQuick. It asks
        /// _employeeDetailsDB for the family list and keeps only the entries that pass the
        /// visibility test below. Each kept entry becomes an Id/Title pair taken from the family
        /// row's Id and Name.
        /// </summary>
        public async Task<List<CommonIDTitle<long, string>>> GetDependent(OPDQuick oPDQuick)
        {
            List<CommonIDTitle<long, string>> lst = new List<CommonIDTitle<long, string>>();
            try
            {
                // EmployeeCode is trimmed below before the lookup. A null code throws inside the
                // try, so it reaches the catch and is rethrown to the caller.
                string EmpCode = oPDQuick.EmployeeCode;
                List<EmployeeFamilyDetails> lstFamilyDetails = await _employeeDetailsDB.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, 8, 0, EmpCode.Trim(), SecuritySession.UserProfile.LocationId);
                CommonIDTitle<long, string> objCommonIDTitle = null;
                foreach (var item in lstFamilyDetails)
                {
                    objCommonIDTitle = new CommonIDTitle<long, string>();
                    // The test reduces to: EmployeeId > 0, or the sHrm.IsShowDependent setting is
                    // true, or an Examination with Id > 0 is present. The third clause only adds
                    // the examination case, because its setting check repeats the second clause
                    // negated. Example: setting false, no examination, a row with EmployeeId 0 is
                    // skipped, while the same row is kept once Examination.Id is 12. The setting
                    // is read up to twice per row.
                    if (item.EmployeeId > 0 || Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")) || (oPDQuick.Examination is not null && oPDQuick.Examination.Id > 0 && !Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent"))))
                    {
                        objCommonIDTitle.Title = item.Name;
                        objCommonIDTitle.Id = item.Id;

                        lst.Add(objCommonIDTitle);
                    }

                }

            }
            catch (Exception ex)
            {
                // Unlike most methods here, the exception is rethrown after logging, so callers
                // see the failure rather than an empty list.
                Log.Error(ex,ex.Message);
                throw;
            }
            return lst;
        }

        #endregion End Of Dependent Dropdown

        #region chnaged function // Hospital dropdown changed

        /// <summary>
        /// Looks up the doctor name stored on one clinic master row. It returns an empty string
        /// when no row comes back or when the query fails.
        /// </summary>
        public async Task<string> HospitalDropDownChanged(int HospitalId)
        {
            string DoctorName = string.Empty;
            try
            {
                // ISNULL turns a null DoctorName into an empty string, so ToString below never
                // sees DBNull.
                string sql = @"Select isnull(DoctorName,'') as DoctorName from sCommon.tClinicMaster where Id = @rId";
                DataSet ds = await clConnObj.getDataSetAsync(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, HospitalId));
                // The first row of the first table is read only when Common.CheckDsIsNull reports
                // true for the DataSet.
                if (Common.CheckDsIsNull(ds))
                {
                    DoctorName = ds.Tables[0].Rows[0]["DoctorName"].ToString();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return DoctorName;
        }

        #endregion end of Hospital dropdown changed Function with chnages

        #region chnaged function Prescription Data

        /// <summary>
        /// Returns the quantity the frequency procedure gives for a frequency id. A result of 0
        /// comes both from a null scalar and from any failure, so callers cannot tell these apart.
        /// </summary>
        public async Task<int> GetFrequencyQty(int drpFrequency)
        {
            int Result = 0;
            try
            {
                object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFrequencyQty]", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rFreqId", SqlDbType.Int, drpFrequency.ToString()));
                // Convert.ToInt32 turns a null scalar into 0. A DBNull scalar throws
                // InvalidCastException, which the catch turns into the default 0.
                Result = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Asks the procedure for a whole-number quantity from a stock item, the session location
        /// and a float total. It returns 0 when the scalar is null or the call fails.
        /// </summary>
        public async Task<int> GetFrequencyQtyTot(int StockItemId, float Total)
        {
            int Tot = 0;
            try
            {
                // This procedure receives the session's LocationId, while CheckBothQty and the
                // flag lookups send StoreLocationId. Keep the two sources distinct when changing
                // either call.
                object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFrequencyQtyTot]",
                    CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                    clConnObj.GetSqlParam("@rTotal", SqlDbType.Float, Total.ToString()));
                Tot = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Tot;
        }

        /// <summary>
        /// Returns the integer flag the procedure reports for one stock item, or 0 on a null scalar
        /// or failure.
        /// </summary>
        public async Task<int> GetFlagForStockItem(int StockItemId)
        {
            int result = 0;
            try
            {
                object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItem]",
                   CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, StockItemId.ToString()));
                result = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Same as the single-item flag, but keyed by stock sub-group and scoped by the session
        /// store location.
        /// </summary>
        public async Task<int> GetFlagForStockItemSubGroup(int SubGroupId)
        {

            int result = 0;
            try
            {
                object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItemSubGroup]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, SubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                result = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;

        }

        /// <summary>
        /// Runs the single-item flag procedure once per id and pairs each id with its flag in a
        /// two-key dictionary ("stockitemId", "flag"). An empty input list makes no database calls
        /// and returns an empty list. Duplicate ids give duplicate entries, in input order.
        /// </summary>
        public async Task<List<Dictionary<string, int>>> GetFlagForStockItemList(List<int> lstStockItemId)
        {


            List<Dictionary<string, int>> _list = new List<Dictionary<string, int>>();
            try
            {

                // Calls are awaited one after another, so the number of database round-trips
                // equals the number of ids in the list.
                foreach (var item in lstStockItemId)
                {
                    int result = 0;

                    Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                    object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItem]",
                       CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, item.ToString()));
                    result = Convert.ToInt32(ob);
                    keyValuePairs.Add("stockitemId", item);
                    keyValuePairs.Add("flag", result);
                    _list.Add(keyValuePairs);
                }
            }
            catch (Exception ex)
            {
                // A failure mid-loop is logged and the entries built before it are returned. For
                // example, a failure on the third of five ids yields a two-entry list.
                Log.Error(ex, ex.Message);
            }
            return _list;
        }

        /// <summary>
        /// The sub-group version of the list lookup: one procedure call per sub-group id, each
        /// scoped by the session store location. It has the same empty, duplicate and
        /// partial-result behaviour as the stock item list.
        /// </summary>
        public async Task<List<Dictionary<string, int>>> GetFlagForStockItemSubGroupList(List<int> lstSubGroupId)
        {

            List<Dictionary<string, int>> _list = new List<Dictionary<string, int>>();
            try
            {
                foreach (var item in lstSubGroupId)
                {
                    int result = 0;
                    Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
                    object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pGetFlagForStockItemSubGroup]",
                    CommandType.StoredProcedure, clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, item),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                    result = Convert.ToInt32(ob);
                    // The sub-group id is stored under the "stockitemId" key, so callers read both
                    // list methods through the same key names.
                    keyValuePairs.Add("stockitemId", item);
                    keyValuePairs.Add("flag", result);
                    _list.Add(keyValuePairs);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return _list;

        }

        /// <summary>
        /// Sends a stock item, a float quantity and the session store location to the quantity
        /// check procedure. It returns the procedure's integer result, or 0 on a null scalar or
        /// failure.
        /// </summary>
        public async Task<int> CheckBothQty(int StockItemId, float Total)
        {
            int result = 0;
            try
            {
                // The @rLocationId parameter here carries StoreLocationId, not LocationId.
                object ob = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pCheckBothQty]",
                   CommandType.StoredProcedure, clConnObj.GetSqlParam("@rStockItemId", SqlDbType.Int, 4, StockItemId.ToString()),
                    clConnObj.GetSqlParam("@rQty", SqlDbType.Float, Total.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                result = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }
        #endregion chnaged function Prescription Data

        #region  BindSpecification list in popup
        /// <summary>
        /// Loads the specification DataSet for a test id and a source id. On failure the freshly
        /// created, empty DataSet is returned, because the assignment never happens.
        /// </summary>
        public async Task<DataSet> BindSpecificationLists(int testid, long Id)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sOrderEntry].[pBindSpecificationByTestIdNg_new]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, 4, testid.ToString()), clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, Id.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion end of bind specification

        #region Search Batch Data Using DropDowns
        /// <summary>
        /// Loads the doctor dropdown, passing the session StoreLocationId as the procedure's
        /// sub-location filter. It returns an empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> BindDoctorDropdownPatient()
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pDoctorDropdwnGetNg]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rSubLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Runs the paged patient search. The page index, search text, doctor and date strings all
        /// go to the procedure unchanged, so date format and paging size are decided there.
        /// </summary>
        public async Task<DataSet> SearchPatientList(int pageindex, string code, string name, long doctor, string fdate, string tdate, int orgId, int mtyp, int storeLocationId)
        {

            DataSet ds = new DataSet();

            string proc_name = "sExamination.pPatientListGetNg";
            try
            {
                // code.ToString() needs a non-null code; a null code throws here and the method
                // returns the empty DataSet. The code travels as BigInt, so it must also hold a
                // number the procedure can convert.
                ds = await clConnObj.getDataSetAsync(proc_name, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, mtyp.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
               clConnObj.GetSqlParam("@rPageindex", SqlDbType.Int, pageindex.ToString()),
               clConnObj.GetSqlParam("@rCode", SqlDbType.BigInt, code.ToString()),
               clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, name),
               clConnObj.GetSqlParam("@rDoctor", SqlDbType.BigInt, doctor.ToString()),
               clConnObj.GetSqlParam("@rfdate", SqlDbType.NVarChar, fdate),
               clConnObj.GetSqlParam("@rtdate", SqlDbType.NVarChar, tdate),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, storeLocationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        #endregion END OF Search Batch Data Using DropDowns

        #region Add New Appointment


        #region OPD Search Dropdown Values

        /// <summary>
        /// Loads the OPD search dropdown tables for one org. The caller supplies orgid rather than
        /// taking it from the session. It returns an empty DataSet on failure.
        /// </summary>
        public async Task<DataSet> BindOPDSearchDropDowns(int orgid)
        {
            DataSet ds = new DataSet();
            string ProcedureName = string.Empty;
            ProcedureName = "[sCommon].[pLoadDropDownListForOPDNg_new]";
            try
            {
                ds = await clConnObj.getDataSetAsync(ProcedureName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion OPD Search Dropdown Values

        #region OPD Search History Values

        /// <summary>
        /// Runs the OPD history search with filters, date range, page index (pi), user id and
        /// examination number all taken from examdata. Scoping therefore depends on how the caller
        /// fills the object, not on the session.
        /// </summary>
        public async Task<DataSet> GetOPDSearchHistoryList(Examination examdata)
        {
            DataSet ds = new DataSet();
            string ProcedureName = string.Empty;
            ProcedureName = "[sExamination].[pOPDHistoryListSearchGetNg_new]";
            try
            {
                // From and to dates are sent as NVarChar strings, so their format must match what
                // the procedure parses.
                ds = await clConnObj.getDataSetAsync(ProcedureName, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, examdata.OrgId.ToString()),
               clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, examdata.DepartmentId.ToString()),
               clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, examdata.MainTypeId.ToString()),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, examdata.SetupId.ToString()),
               clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, examdata.ParticipantCode),
               clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, examdata.ParticipantName),
               clConnObj.GetSqlParam("@rDesignationId", SqlDbType.BigInt, examdata.DesignationId.ToString()),
               clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, examdata.StatusId.ToString()),
               clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, examdata.ParticipantSourceTypeId.ToString()),
               clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, examdata.StoreLocationId.ToString()),
               clConnObj.GetSqlParam("@rFromdate", SqlDbType.NVarChar, examdata.fdate),
               clConnObj.GetSqlParam("@rTodate", SqlDbType.NVarChar, examdata.tdate),
               clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, examdata.EmployeeStoreLocationId.ToString()),
               clConnObj.GetSqlParam("@PageIndex", SqlDbType.Int, examdata.pi.ToString()),
               clConnObj.GetSqlParam("@UserId",SqlDbType.BigInt,examdata.UserId.ToString()),
               clConnObj.GetSqlParam("@OPDNo",SqlDbType.NVarChar,examdata.ExaminationNumber));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion OPD Search History Values


        #region OPD Bind Appointment and Health Details
        /// <summary>
        /// Loads every detail table for one examination id. The org and store location come from
        /// the session, not from examdata, so only ExaminationId is read from the argument.
        /// </summary>
        public async Task<DataSet> BindEmployeeDetails(Examination examdata)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync("[sExamination].[pGetAllExaminationDetails]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, examdata.ExaminationId.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion OPD Bind Appointment and Health Details


        /// <summary>
        /// Returns today's approved OPD appointments for one doctor at the session's store location
        /// that have not yet been registered for the session org. Email and mobile are resolved per
        /// patient source.
        /// </summary>
        public async Task<DataSet> AppointmentSearchValues(Examination ExaminationData)
        {
            DataSet ds = new DataSet();
            // Enum values are concatenated into the query text as integers, while every
            // caller-supplied value travels as a SQL parameter.
            try
            {
                // Every column passes through sCommon.fXMLTagsReplace except the computed ones.
                // PatientSourceTypeId 95 takes email and mobile from vEmployeeDetail, 1009 takes
                // them from tCsrBenefiterMaster, and any other source gets ''. RowNumber orders by
                // Id descending, and TotalRecords repeats the full match count on every row. A
                // null VisitTypeId becomes 1. Appointments whose Id already appears in
                // tRegistration for the org are excluded. Employee-source rows must also pass the
                // status and obsolete test on tEmployeeMaster at the end.
                string SqlCmd = @"SELECT  sCommon.fXMLTagsReplace([A].Id) AS Id, 
	sCommon.fXMLTagsReplace([A].[AppointmentNumber])   AS AppointmentNumber, 
	sCommon.fXMLTagsReplace([A].[PatientSourceTypeId])   AS PatientSourceTypeId,
	sCommon.fXMLTagsReplace([A].[PatientSourceId])   AS PatientSourceId, 
	sCommon.fXMLTagsReplace([A].[DependentId])   AS DependentId, 
	sCommon.fXMLTagsReplace([A].[PatientName]) AS PatientName, 
	sCommon.fXMLTagsReplace([A].[AppointmentDate])   AS AppointmentDate, 
	sCommon.fXMLTagsReplace([A].[FromTime])   AS FromTime, 
	sCommon.fXMLTagsReplace([A].[ToTime]) AS ToTime, 
	sCommon.fXMLTagsReplace([A].[DoctorEmployeeId])   AS DoctorEmployeeId, 
	sCommon.fXMLTagsReplace([A].[StoreLocationId])   AS StoreLocationId,
	sCommon.fXMLTagsReplace([A].[SetupId])   AS SetupId, 
	sCommon.fXMLTagsReplace([A].[EmployeeCode])   AS EmployeeCode, 
	sCommon.fXMLTagsReplace([A].[EmployeeId]) AS EmployeeId, 
	sCommon.fXMLTagsReplace([A].[Relation])   AS Relation, 
	sCommon.fXMLTagsReplace([A].[Gender])   AS Gender, 
	sCommon.fXMLTagsReplace([A].[LocationId]) AS LocationId, 
	sCommon.fXMLTagsReplace([A].[DoctorName])   AS DoctorName, 
	sCommon.fXMLTagsReplace([A].OrgId)   AS OrgId, 
	sCommon.fXMLTagsReplace([A].[IsRegister]) AS IsRegister, 
	sCommon.fXMLTagsReplace([A].IsObsolete)   AS IsObsolete, 
	sCommon.fXMLTagsReplace([A].[DepartmentName])   AS DepartmentName,
	sCommon.fXMLTagsReplace([A].[DepartmentId])   AS DepartmentId, 
	sCommon.fXMLTagsReplace([A].[StatusName])   AS StatusName,
	sCommon.fXMLTagsReplace([A].[StoreLocation])   AS StoreLocation, 
	sCommon.fXMLTagsReplace([A].[ExaminationTypeId])   AS ExaminationTypeId,
	sCommon.fXMLTagsReplace([A].[MainType])   AS MainType, 
	sCommon.fXMLTagsReplace([A].[Setup])   AS Setup, 
	sCommon.fXMLTagsReplace([A].[ReferSourceId]) AS ReferSourceId, 
	sCommon.fXMLTagsReplace([A].[EmployeeStoreLocationId])   AS EmployeeStoreLocationId, 
	sCommon.fXMLTagsReplace([A].[CauseId]) AS CauseId, 
	sCommon.fXMLTagsReplace([A].[OtherName])  AS OtherName, 
	sCommon.fXMLTagsReplace([A].[FollowupRemark])   AS FollowupRemark,
	sCommon.fXMLTagsReplace([A].[CompliantRemark])   AS CompliantRemark,
	sCommon.fXMLTagsReplace([A].[Age])   AS Age, 
	sCommon.fXMLTagsReplace([A].[Months])   AS Months, 
	sCommon.fXMLTagsReplace([A].[GenderId]) AS GenderId, 
	sCommon.fXMLTagsReplace([A].[ExaminationId]) AS ExaminationId, 
	sCommon.fXMLTagsReplace([A].[TimeSlot]) AS TimeSlot, 
	CASE 
		WHEN A.PatientSourceTypeId=95 THEN ISNULL(ED.CompanyEmail,'') 
			WHEN A.PatientSourceTypeId=1009 THEN ISNULL(CBM.EmailId,'') 
			ELSE '' END AS EmailId, 
	CASE 
		WHEN A.PatientSourceTypeId=95 THEN ISNULL(ED.MobileNumber,'') 
			WHEN A.PatientSourceTypeId=1009 THEN ISNULL(CBM.MobileNo,'') 
			ELSE '' END AS MobileNumber,Row_Number() OVER(ORDER BY  A.Id desc) AS RowNumber, 
			COUNT(1) over() AS TotalRecords,sCommon.fXMLTagsReplace([A].[AppointmentType]) as AppointmentType,
	IsNull(A.VisitTypeId,1) as VisitTypeId 
			
From sAppointment.vExtPatientAppointmentDetail A LEFT JOIN sHrm.tEmployeeMaster EM ON EM.Id = A.EmployeeId AND A.PatientSourceTypeId=95 LEFT JOIN sHrm.vEmployeeDetail ED ON ED.Id = A.EmployeeId AND A.PatientSourceTypeId=95 
LEFT JOIN sHrm.tCsrBenefiterMaster CBM ON CBM.Id = A.EmployeeId AND A.PatientSourceTypeId=1009 WHERE ((ISNULL(PatientName, '''')  Like @rCode + '%') OR(@rCode = '''')) 
AND ((ISNULL(Relation, '''')  Like @rDescription + '%') OR(@rDescription = ''''))  AND StoreLocationId = @rStoreLocationId 
AND AppointmentDate = @rAppointmentDate AND ExaminationTypeId = @rExaminationTypeId  AND DoctorEmployeeId = @rDoctorEmployeeId AND ExaminationId = @rExaminationId AND A.IsObsolete = @rIsObsolete AND PatientSourceTypeId NOT IN(0) AND ApprovalStatusId="+(int)ApprovalStatusEnum.Approved+" AND A.Id NOT IN (SELECT IsNull(AppointmentId,0) FROM sExamination.tRegistration WHERE OrgId =@rOrgId) AND (A.PatientSourceTypeId <> "+ (int)MainSource.Employee +@" 
      OR  (A.PatientSourceTypeId = "+ (int)MainSource.Employee + @" AND (((EM.StatusId = " + (int)PersonnelStatusEnum.Exit +@" OR EM.IsObsolete = 1) AND A.ExaminationId > 0) 
OR (EM.StatusId <> " + (int)PersonnelStatusEnum.Exit + @" AND EM.IsObsolete <> 1)))) ";
                // EmployeeCode is used as a prefix on PatientName and Relation as a prefix on
                // Relation. A null becomes '', giving the pattern '%' that matches any name. The
                // date is today's local date as yyyy/MM/dd, and ExaminationId and IsObsolete are
                // fixed at 0.
                ds = await clConnObj.getDataSetAsync(SqlCmd, CommandType.Text, clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, ExaminationData.EmployeeCode == null ? "" : ExaminationData.EmployeeCode),
                clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, ExaminationData.Relation == null ? "" : ExaminationData.Relation),
                clConnObj.GetSqlParam("@rAppointmentDate", SqlDbType.NVarChar, Convert.ToDateTime(System.DateTime.Now).ToString("yyyy/MM/dd")),
                clConnObj.GetSqlParam("@rExaminationTypeId", SqlDbType.Int, (int)ExaminationType.OPD),
                clConnObj.GetSqlParam("@rDoctorEmployeeId",SqlDbType.BigInt,ExaminationData.DoctorEmployeeId.ToString()),
                clConnObj.GetSqlParam("@rExaminationId",SqlDbType.BigInt,0),
                clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,0),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.NVarChar,SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.NVarChar,SecuritySession.UserProfile.StoreLocationId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        #endregion Add New Appointment

        #region Disease Master

        /// <summary>
        /// Returns the Id/Title list of non-obsolete disease systems for the session org. Unlike
        /// the other methods, it returns null on failure, so callers must check for null before
        /// use.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DiseaseSystemDropdown()
        {

            try
            {
                string sql = @" Select  Id,Title from sExamination.tDiseaseSystemMaster 
 where IsObsolete = @rIsObsolete  AND OrgId=@rOrgId";
                // The query is awaited first and its result materialised with ToList, so the full
                // set is read before the method returns.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Inserts a disease master row and returns the procedure's scalar as a long, or 0 when the
        /// call fails. Null Code, Title and Remark are sent as empty strings.
        /// </summary>
        public async Task<long> CreateDisease(DiseaseMaster DiseaseData)
        {
            long StatusCode = 0;
            string proc_name = "sExamination.pDiseaseMasterAdd";
            try
            {
                // Create sends CreatedUserId but not IsCarryForward, while UpdateDisease sends
                // IsCarryForward and no user id. Keep the two parameter sets in step with their
                // procedures.
                object ob = await clConnObj.ExecuteSQLScalarAsync(proc_name, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiseaseData.OrgId.ToString()), clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DiseaseData.Code == null ? "" : DiseaseData.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DiseaseData.Title == null ? "" : DiseaseData.Title),
                clConnObj.GetSqlParam("@rIsGenetic", SqlDbType.Bit, DiseaseData.IsGenetic.ToString()),
                clConnObj.GetSqlParam("@rIsCommonForExamination", SqlDbType.Bit, DiseaseData.IsCommonForExamination.ToString()),
                clConnObj.GetSqlParam("@rIsCommon", SqlDbType.Bit, DiseaseData.IsCommon.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DiseaseData.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit, DiseaseData.IsForOPD.ToString()),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, DiseaseData.CreatedUserId.ToString()),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, DiseaseData.Remark == null ? "" : DiseaseData.Remark),
                clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.Int, DiseaseData.DiseaseSystemId.ToString()));
                // Convert.ToInt64 maps a null scalar to 0, the same value returned after a logged
                // failure.
                StatusCode = Convert.ToInt64(ob);


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;

        }
        /// <summary>
        /// Modifies a disease master row by Id and org and returns the procedure's scalar as an
        /// int, or 0 on failure. Null text fields are sent as empty strings, as on create.
        /// </summary>
        public async Task<int> UpdateDisease(DiseaseMaster DiseaseObject)
        {
            int Result = 0;
            string proc_name = "sExamination.pDiseaseMasterModify";
            try
            {
                object ob = await clConnObj.ExecuteSQLScalarAsync(proc_name,
               CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", SqlDbType.Int, DiseaseObject.Id.ToString()),
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiseaseObject.OrgId.ToString()),
               clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, DiseaseObject.Code == null ? "" : DiseaseObject.Code),
               clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, DiseaseObject.Title == null ? "" : DiseaseObject.Title),
               clConnObj.GetSqlParam("@rIsGenetic", SqlDbType.Bit, DiseaseObject.IsGenetic.ToString()),
               clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit, DiseaseObject.IsForOPD.ToString()),
               clConnObj.GetSqlParam("@rIsCarryForward", SqlDbType.Bit, DiseaseObject.IsCarryForward.ToString()),
               clConnObj.GetSqlParam("@rIsCommonForExamination", SqlDbType.Bit, DiseaseObject.IsCommonForExamination.ToString()),
               clConnObj.GetSqlParam("@rIsCommon", SqlDbType.Bit, DiseaseObject.IsCommon.ToString()),
               clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, DiseaseObject.IsObsolete.ToString()),
               clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, DiseaseObject.Remark == null ? "" : DiseaseObject.Remark),
               clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.Int, DiseaseObject.DiseaseSystemId.ToString()));
                Result = Convert.ToInt32(ob);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }
        /// <summary>
        /// Removes a disease row through the shared record-remove procedure, naming
        /// sExamination.tDiseaseMaster as the target table. The call is scoped by the row's Id and
        /// OrgId.
        /// </summary>
        public async Task<int> DeleteRecord(DiseaseMaster DiseaseObject)
        {
            int Result = 0;

            try
            {

                // The scalar is parsed as an int. A result that does not parse throws, and so does
                // any database error.
                Result = int.Parse((await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, DiseaseObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, DiseaseObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTableName", SqlDbType.VarChar, "sExamination.tDiseaseMaster"))));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Failures are rethrown after logging, so a caller sees a failed delete instead of
                // a 0 result.
                throw;
            }
            return Result;
        }
        /// <summary>
        /// Loads the static disease list for export with no parameters, so no org or location
        /// filter is applied here. It returns an empty list on failure.
        /// </summary>
        public async Task<List<DiseaseMaster>> ExportToExcelStaticDisease()
        {
            List<DiseaseMaster> objList = new List<DiseaseMaster>();
            string proc_name = "[sExamination].[pStaticDiseaseMasterGet]";
            try
            {
                // The procedure result is mapped onto DiseaseMaster and copied into a list.
                // Columns the procedure does not return keep their default values.
                objList = (await clConnObj.ExecuteSQLAsync<DiseaseMaster>(proc_name, CommandType.StoredProcedure)).ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return objList;
        }



        #endregion Disease Master
    }
}
