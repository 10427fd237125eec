/*
 * Data access for pandemic case registration on SQL Server: it loads lookup lists (doctors,
 * pandemics, tests and result fields), saves a case in steps (patient, detail, quarantine,
 * contacts), then submits, reads back, searches and deletes it. Every call builds a fresh
 * connection helper from the injected connection strings, so instances hold no state between
 * calls. Each save step sends the case id, organisation id and case number with a MoveNext flag
 * and returns the long that the procedure yields. Employee and dependent lookups read the
 * organisation and location from the signed-in user's session.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Business.Support.PandemicManagement;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.PandemicManagementDA
{
    /// <summary>
    /// Each write or single-record read catches its own exceptions, logs them, and returns 0 or
    /// null. The list lookups and the employee/dependent helpers log and then rethrow. Callers must
    /// handle both styles.
    /// </summary>
    public class RegisterPandemicCaseDA
    {
        #region Variables

        /// <summary>
        /// Injected options passed unchanged to every helper built below; this is the only instance
        /// state.
        /// </summary>
        private IOptions<ConnectionStrings> _strConnectionString;
        /// <summary>
        /// Stored procedure names for the save, submit, read and delete calls. Bracketed and
        /// unbracketed forms resolve to the same SQL Server objects.
        /// </summary>
        private const string _pSavePandemicCasePatient = "[sPandemic].[pSavePandemicCasePatient]";
        private const string _pSavePandemicCaseDetail = "[sPandemic].[pSavePandemicCaseDetail]";
        private const string _pSavePandemicCaseQuarantine = "[sPandemic].[pSavePandemicCaseQuarantine]";
        private const string _pSavePandemicCaseContact = "[sPandemic].[pSavePandemicCaseContact]";
        private const string _pSubmitPandemicCase = "[sPandemic].[pSubmitPandemicCase]";
        private const string _pGetPandemicCasePatientByCaseId = "sPandemic.pGetPandemicCasePatientByCaseId";
        private readonly string _pGetPandemicCaseDetailByCaseId = "sPandemic.pGetPandemicCaseDetailByCaseId";
        private readonly string _pGetPandemicCaseQuarantineByCaseId = "sPandemic.pGetPandemicCaseQuarantineByCaseId";
        private readonly string _pGetPandemicCaseContactByCaseId = "sPandemic.pGetPandemicCaseContactByCaseId";
        private readonly string _pGetPandemicCasePagination = "sPandemic.pGetPandemicCasePagination";
        private readonly string _pGetAllPandemicCaseDetailsByCaseId = "[sPandemic].[pGetAllPandemicCaseDetailsByCaseId]";
        private readonly string _pDeletePandemicCase = "[sPandemic].[pDeletePandemicCase]";

        #endregion

        public RegisterPandemicCaseDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }

        #region Methods

        /// <summary>
        /// A new clConn is built on every access, so each GetSqlParam call and each execute call in
        /// a method uses a separate instance.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }

        /// <summary>
        /// Built fresh on each access in the same way as clConnObj.
        /// </summary>
        private Core.Helper helperObj
        {
            get
            {
                return new Core.Helper(_strConnectionString);
            }
        }
        /// <summary>
        /// Public and rebuilt per access; GetDependent uses it to read an employee's family
        /// members.
        /// </summary>
        public EmployeeDetailsDB _employeeDetailsDB
        {
            get
            {
                return new EmployeeDetailsDB(_strConnectionString);
            }
        }

        /// <summary>
        /// Public and rebuilt per access; EmployeeCodeChanged uses it to look up employees for the
        /// pandemic screen.
        /// </summary>
        public EmployeeSearchDB _EmployeeSearchDB
        {
            get
            {
                return new EmployeeSearchDB(_strConnectionString);
            }
        }
        /// <summary>
        /// Returns doctors linked to the request's store sub-location as a DataSet of EmployeeId
        /// and Name rows; failures are logged and rethrown.
        /// </summary>
        public async Task<DataSet> GetDoctorlist(RegisterPandemicCaseParam request)
        {
            var _dsDataSet = new DataSet();
            try
            {
                // Name is "Prefix First Last" when a prefix is present and "First Last" when it is
                // null or blank. For example, a prefix of Dr with A and B gives "Dr A B", and no
                // prefix gives "A B". If the concatenation yields NULL, ISNULL turns it into ''.
                // Doctors flagged as wellness or obsolete are excluded, along with employees whose
                // StatusId is not the fixed value 7.
                const string _pGetBPharmacy = "select d.EmployeeId,  ISNULL(CASE " +
                                        " WHEN e.EmployeePrefix IS NULL OR e.EmployeePrefix = '' " +
                                        " THEN e.FirstName + ' ' + e.LastName ELSE e.EmployeePrefix + ' ' + e.FirstName + ' ' + e.LastName END,  " +
                                        " '') AS Name from sCwb.tDoctorMaster d inner join sHrm.tEmployeeMaster e on d.EmployeeId = e.Id " +
                                        " inner join sCwb.tDoctorStoreLocation S on d.EmployeeId = S.EmployeeId where S.SubLocationId = @rStoreLocationId " +
                                        " and ISNULL(d.IsWellness, 0) = 0 and e.StatusId = 7 and ISNULL(d.IsObsolete, 0) = 0";

                // The query text is run as CommandType.Text with its values passed as SQL
                // parameters rather than concatenated into the statement.
                _dsDataSet = await clConnObj.getDataSetAsync(_pGetBPharmacy, CommandType.Text, new[] { clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, request.StoreLocationId.ToString()),
                                                                                                      clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, request.IsObsolate.ToString()),
                                                                                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString())});

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _dsDataSet;

        }
        /// <summary>
        /// Returns the pandemic list for an organisation as a raw DataSet; errors are logged and
        /// rethrown.
        /// </summary>
        public async Task<DataSet> GetPandemicList(short orgId)
        {
            var dsDataSet = new DataSet();
            try
            {
                dsDataSet = await clConnObj.getDataSetAsync("[sPandemic].[pGetPandemicList]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, orgId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dsDataSet;
        }

        /// <summary>
        /// Returns the tests for one pandemic within an organisation as a raw DataSet; errors are
        /// logged and rethrown.
        /// </summary>
        public async Task<DataSet> GetPandemicTestListByPandemicId(short orgId, int pandemicId)
        {
            var dsDataSet = new DataSet();
            try
            {
                dsDataSet = await clConnObj.getDataSetAsync("[sPandemic].[pGetPandemicTestListByPandemicId]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@PandemicId", SqlDbType.Int, pandemicId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, orgId.ToString()),
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dsDataSet;
        }

        /// <summary>
        /// Returns the result field definition for a test, or null when the procedure returns no
        /// rows or the call fails. Exceptions are logged and not rethrown.
        /// </summary>
        public async Task<PandemicTestResultField> GetTestResultFieldByTestId(CommonDropdownParam request)
        {
            PandemicTestResultField result = null;
            try
            {
                var dsDataSet = await clConnObj.ExecuteSQLAsync<PandemicTestResultField>("[sPandemic].[pGetTestResultFieldByTestId]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@TestId", SqlDbType.Int, request.TestId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.SmallInt, request.OrgId.ToString()),
                });
                // Only the first mapped row is kept; any further rows are ignored.
                result = dsDataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// First save step: writes patient and reporter data and returns the procedure's scalar as
        /// a long. A result of 0 means the scalar was null or the call threw; the exception is
        /// logged, not rethrown.
        /// </summary>
        public async Task<long> SavePandemicCasePatient(PandemicCasePatientModel model)
        {
            long result = 0;
            try
            {
                var returnCode = await clConnObj.ExecuteSQLScalarAsync(_pSavePandemicCasePatient, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@CaseId", SqlDbType.BigInt, model.CaseId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, model.OrgId.ToString()),
                    clConnObj.GetSqlParam("@CaseNumber", SqlDbType.VarChar, model.CaseNumber),

                    clConnObj.GetSqlParam("@ParticipantSourceTypeId", SqlDbType.Int, model.ParticipantSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@ParticipantSourceId", SqlDbType.BigInt, model.ParticipantSourceId.ToString()),
                    clConnObj.GetSqlParam("@ReportingDate", SqlDbType.DateTime, model.ReportingDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@ReportedById", SqlDbType.BigInt, model.ReportedById.ToString()),
                    clConnObj.GetSqlParam("@ReportingManagerId", SqlDbType.BigInt, model.ReportingManagerId.ToString()),
                    clConnObj.GetSqlParam("@EmailAddress", SqlDbType.NVarChar, model.EmailAddress),
                    clConnObj.GetSqlParam("@MobileNumber", SqlDbType.NVarChar, model.MobileNumber),
                    clConnObj.GetSqlParam("@MoveNext", SqlDbType.Bit, model.MoveNext.ToString()),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, model.UserId.ToString()),
                });
                // Convert.ToInt64 turns a null scalar into 0. A non-numeric value throws
                // FormatException, which the catch below turns into a return of 0.
                result = Convert.ToInt64(returnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Second save step: writes disease, test, severity and doctor data for the case and
        /// returns the scalar as a long, or 0 on failure.
        /// </summary>
        public async Task<long> SavePandemicCaseDetail(PandemicCaseDetailModel model)
        {
            long result = 0;
            try
            {
                var returnCode = await clConnObj.ExecuteSQLScalarAsync(_pSavePandemicCaseDetail, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@CaseId", SqlDbType.BigInt, model.CaseId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, model.OrgId.ToString()),
                    clConnObj.GetSqlParam("@CaseNumber", SqlDbType.VarChar, model.CaseNumber),

                    clConnObj.GetSqlParam("@DiseaseTypeId", SqlDbType.Int, model.DiseaseTypeId.ToString()),
                    clConnObj.GetSqlParam("@SymptomStartDate", SqlDbType.DateTime, model.SymptomStartDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@DiagnosisDate", SqlDbType.Date, model.DiagnosisDate?.ToString("yyyy-MM-dd")),
                    clConnObj.GetSqlParam("@TestResult", SqlDbType.NVarChar, model.TestResult?.ToString()),
                    clConnObj.GetSqlParam("@TestTypeId", SqlDbType.Int, model.TestTypeId.ToString()),
                    clConnObj.GetSqlParam("@ReportDate", SqlDbType.DateTime, model.ReportDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@SeverityId", SqlDbType.Int, model.SeverityId.ToString()),
                    clConnObj.GetSqlParam("@IsHospitalized", SqlDbType.Bit, model.IsHospitalized?.ToString()),
                    clConnObj.GetSqlParam("@DoctorId", SqlDbType.BigInt, model.DoctorId?.ToString()),
                    clConnObj.GetSqlParam("@MedicalRemark", SqlDbType.VarChar, model.MedicalRemark),
                    clConnObj.GetSqlParam("@MoveNext", SqlDbType.Bit, model.MoveNext.ToString()),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, model.UserId.ToString()),
                });
                result = Convert.ToInt64(returnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Third save step: writes quarantine data for the case and returns the scalar as a long,
        /// or 0 on failure. Nullable fields are sent as null strings when unset.
        /// </summary>
        public async Task<long> SavePandemicCaseQuarantine(PandemicCaseQuarantineModel model)
        {
            long result = 0;
            try
            {
                var returnCode = await clConnObj.ExecuteSQLScalarAsync(_pSavePandemicCaseQuarantine, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@CaseId", SqlDbType.BigInt, model.CaseId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, model.OrgId.ToString()),
                    clConnObj.GetSqlParam("@CaseNumber", SqlDbType.VarChar, model.CaseNumber),

                    clConnObj.GetSqlParam("@IsQuarantineRequired", SqlDbType.Bit, model.IsQuarantineRequired?.ToString()),
                    clConnObj.GetSqlParam("@QuarantineTypeId", SqlDbType.Int, model.QuarantineTypeId.ToString()),
                    clConnObj.GetSqlParam("@StartDate", SqlDbType.DateTime, model.StartDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@EndDate", SqlDbType.DateTime, model.EndDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@ExpectedReleaseDate", SqlDbType.DateTime, model.ExpectedReleaseDate?.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@MonitoringOfficerId", SqlDbType.BigInt, model.MonitoringOfficerId?.ToString()),
                    clConnObj.GetSqlParam("@QuarantineLocation", SqlDbType.VarChar, model.QuarantineLocation),
                    clConnObj.GetSqlParam("@MoveNext", SqlDbType.Bit, model.MoveNext.ToString()),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, model.UserId.ToString())
                });
                result = Convert.ToInt64(returnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Fourth save step: sends all contacts in one call as a table-valued parameter. The result
        /// comes back through an output parameter instead of a scalar.
        /// </summary>
        public async Task<long> SavePandemicCaseContact(PandemicCaseContactSaveModel model)
        {
            long result = 0;
            try
            {
                List<SqlParameter> parameters = new List<SqlParameter>();

                // Output parameter the procedure fills; it is read back by name once execution
                // finishes.
                parameters.Add(new SqlParameter
                {
                    ParameterName = "@Result",
                    SqlDbType = SqlDbType.BigInt,
                    Direction = ParameterDirection.Output
                });

                // Column order and types must match the table type named below, because rows are
                // added positionally. ContactTypeId must therefore fit in a byte.
                var dt = new DataTable();
                dt.Columns.Add("ContactTypeId", typeof(byte));
                dt.Columns.Add("ContactName", typeof(string));
                dt.Columns.Add("ContactNo", typeof(string));
                // A null or empty contact list still sends an empty table, so the procedure always
                // receives @ContactList.
                if (model.ContactList != null && model.ContactList.Count > 0)
                {
                    foreach (var contact in model.ContactList)
                    {
                        dt.Rows.Add(contact.ContactTypeId, contact.ContactName, contact.ContactNo);

                    }
                }

                parameters.Add(new SqlParameter("@CaseId", SqlDbType.BigInt)
                {
                    Value = model.CaseId
                });
                parameters.Add(new SqlParameter("@OrgId", SqlDbType.Int)
                {
                    Value = model.OrgId
                });
                // A null case number is sent as an empty string, unlike the other save steps,
                // which pass CaseNumber unchanged.
                parameters.Add(new SqlParameter("@CaseNumber", SqlDbType.VarChar)
                {
                    Value = model.CaseNumber ?? ""
                });
                parameters.Add(new SqlParameter("@MoveNext", SqlDbType.Bit)
                {
                    Value = model.MoveNext
                });
                parameters.Add(new SqlParameter("@UserId", SqlDbType.BigInt)
                {
                    Value = model.UserId
                });
                parameters.Add(new SqlParameter("@ContactList", SqlDbType.Structured)
                {
                    // Set TypeName to the name of the table type (including schema if necessary)
                    TypeName = "sPandemic.tPandemicContactTabletype",
                    Value = dt
                }
                );

                // The output parameter's Value is set only after this call completes, so the read
                // below has to follow it.
                await clConnObj.ExecuteNonQueryStoredProcedureAsync(_pSavePandemicCaseContact, parameters);

                // If the procedure leaves @Result unset, Value is DBNull and Convert.ToInt64
                // throws. The catch then returns 0, the same result as a failed call.
                result = Convert.ToInt64(parameters.First(p => p.ParameterName == "@Result").Value);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Final step: submits the case identified by CaseId for the user and returns the scalar as
        /// a long, or 0 on failure.
        /// </summary>
        public async Task<long> SubmitPandemicCase(PandemicCaseBaseModel model)
        {
            long result = 0;
            try
            {
                var returnCode = await clConnObj.ExecuteSQLScalarAsync(_pSubmitPandemicCase, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@CaseId", SqlDbType.BigInt, model.CaseId.ToString()),
                    clConnObj.GetSqlParam("@OrgId", SqlDbType.Int, model.OrgId.ToString()),
                    clConnObj.GetSqlParam("@UserId", SqlDbType.BigInt, model.UserId.ToString())
                });
                result = Convert.ToInt64(returnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns cases filtered by employee code, name and a date range. Null means the call
        /// failed; an empty list means no matches.
        /// </summary>
        public async Task<List<PandemicCasePaginationModel>> GetPandemicCasePagination(PandemicCasePaginationSearch search)
        {
            List<PandemicCasePaginationModel> pandemicCaseList = null;
            try
            {
                var pCasePaginationData = await clConnObj.ExecuteSQLAsync<PandemicCasePaginationModel>(_pGetPandemicCasePagination, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, search.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, search.EmployeeCode),
                    clConnObj.GetSqlParam("@rEmployeeName", SqlDbType.VarChar, search.EmployeeName),
                    clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, search.FromDate.ToString("yyyy-MM-dd HH:mm:ss")),
                    clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, search.ToDate.ToString("yyyy-MM-dd HH:mm:ss")),
                });
                pandemicCaseList = pCasePaginationData.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return pandemicCaseList;
        }
        /// <summary>
        /// Returns the patient section of a case, or null when there is no row or the call fails.
        /// </summary>
        public async Task<PandemicCasePatientViewModel> GetPandemicCasePatientByCaseId(int orgId, long caseId)
        {
            PandemicCasePatientViewModel pandemicCasePatient = null;
            try
            {
                var returnData = await clConnObj.ExecuteSQLAsync<PandemicCasePatientViewModel>(_pGetPandemicCasePatientByCaseId, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, caseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
                });
                pandemicCasePatient = returnData.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return pandemicCasePatient;
        }


        /// <summary>
        /// Returns the detail section of a case, or null when there is no row or the call fails.
        /// </summary>
        public async Task<PandemicCaseDetailViewModel> GetPandemicCaseDetailByCaseId(PandemicCaseSearchCommon request)
        {
            PandemicCaseDetailViewModel result = null;
            try
            {
                var dsDataSet = await clConnObj.ExecuteSQLAsync<PandemicCaseDetailViewModel>(_pGetPandemicCaseDetailByCaseId, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, request.CaseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()),
                });
                result = dsDataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the quarantine section of a case, or null when there is no row or the call
        /// fails.
        /// </summary>
        public async Task<PandemicCaseQuarantineViewModel> GetPandemicCaseQuarantineByCaseId(PandemicCaseSearchCommon request)
        {
            PandemicCaseQuarantineViewModel result = null;
            try
            {
                var dsDataSet = await clConnObj.ExecuteSQLAsync<PandemicCaseQuarantineViewModel>(_pGetPandemicCaseQuarantineByCaseId, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, request.CaseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()),
                });
                result = dsDataSet.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns every contact row for the case; null signals a failed call, and an empty list
        /// signals no contacts.
        /// </summary>
        public async Task<List<PandemicCaseContactViewModel>> GetPandemicCaseContactByCaseId(PandemicCaseSearchCommon request)
        {
            List<PandemicCaseContactViewModel> result = null;
            try
            {
                var dsDataSet = await clConnObj.ExecuteSQLAsync<PandemicCaseContactViewModel>(_pGetPandemicCaseContactByCaseId, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, request.CaseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()),
                });
                result = dsDataSet.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Loads all sections of a case in one call and maps result sets 0 to 3 to patient, detail,
        /// quarantine and contact info. There is no try/catch here, so exceptions reach the caller.
        /// </summary>
        public async Task<PandemicCaseFullViewData> GetAllPandemicCaseDetailsByCaseId(PandemicCaseSearchCommon request)
        {
            var dsData = await clConnObj.getDataSetAsync(_pGetAllPandemicCaseDetailsByCaseId, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, request.CaseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, request.OrgId.ToString()),
                });
            // Null is returned when the procedure yields no result sets, which callers must
            // distinguish from a case with empty sections.
            if (dsData == null || dsData.Tables.Count == 0)
            {
                return null;
            }
            PandemicCaseFullViewData dsResult = new PandemicCaseFullViewData();

            if (dsData.Tables[0] != null)
            {
                // Each section keeps only the first row of its table; a table with no rows leaves
                // that section null.
                dsResult.PatientInfo = MapDataTableToObject<PandemicPatientInfo>(dsData.Tables[0]).FirstOrDefault();

            }
            if (dsData.Tables[1] != null)
            {
                dsResult.CaseDetailInfo = MapDataTableToObject<PandemicCaseDetailInfo>(dsData.Tables[1]).FirstOrDefault();

            }
            if (dsData.Tables[2] != null)
            {
                dsResult.QuarantineInfo = MapDataTableToObject<PandemicQuarantineInfo>(dsData.Tables[2]).FirstOrDefault();

            }
            if (dsData.Tables[3] != null)
            {
                dsResult.ContactInfo = MapDataTableToObject<PandemicContactInfo>(dsData.Tables[3]).FirstOrDefault();

            }

            return dsResult;
        }

        /// <summary>
        /// Deletes a case by id and organisation and returns the scalar as a long; 0 means a null
        /// scalar or a failed call.
        /// </summary>
        public async Task<long> DeletePandemicCase(PandemicCaseSearchCommon pandemicCaseSearch)
        {
            long returnCode = 0;
            try
            {
                var returnValue = await clConnObj.ExecuteSQLScalarAsync(_pDeletePandemicCase, CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rCaseId", SqlDbType.BigInt, pandemicCaseSearch.CaseId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, pandemicCaseSearch.OrgId.ToString()),
                });
                returnCode = Convert.ToInt64(returnValue);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return returnCode;
        }

        /// <summary>
        /// Returns tagged results for the screen: "GetDependent" with the dependent list always
        /// comes first, and "EmployeedataList" is added only when the employee search finds
        /// matches. Errors are logged and rethrown.
        /// </summary>
        public async Task<List<Tuple<string,object>>> EmployeeCodeChanged(EmployeeDetailsData request)
        {
            List<Tuple<string, object>> DataList = new List<Tuple<string, object>>();
            try
            {
                // Dependents are fetched before the code is checked, so an empty code still yields
                // a "GetDependent" entry.
                var DependentData = await GetDependent(request);
                DataList.Add(new Tuple<string, object>("GetDependent", DependentData));

                var empcode = request.EmployeeCode.Trim();

                // A code that is empty after trimming skips the employee search and returns only
                // the dependent entry.
                if (!string.IsNullOrEmpty(empcode))
                {
                    EmployeeSearch employeeSearch = new EmployeeSearch()
                    {
                        EmployeeCode = empcode
                    };

                    // When the participant-type option is set, the search uses participant source
                    // type 1009 and the user's location.
                    if (request.isParticipantTypeChecked)
                    {
                        employeeSearch.ParticipantSourceTypeId = 1009;
                        employeeSearch.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                        
                    }
                    // The location filter is also applied whenever deputation is unchecked. The
                    // search runs without a location only when deputation is checked and the
                    // participant-type option is not.
                    if (!request.isDeputationChecked)
                    {
                        employeeSearch.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                    }
                     employeeSearch.OrgId = SecuritySession.UserProfile.OrgId;
                     var empdata = await _EmployeeSearchDB.GetEmployeeDetailsPandemic(employeeSearch);


                    // Both branches return the same list; the only difference is whether the
                    // employee data entry was added.
                    if (empdata != null && empdata.Count > 0)
                    {

                        DataList.Add(new Tuple<string, object>("EmployeedataList", empdata));
                        return DataList;
                    }
                    else
                    {
                        return DataList;
                    }

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return DataList;
        }

        /// <summary>
        /// Builds id/title pairs from the employee's family members for the user's organisation and
        /// location; failures are logged and rethrown.
        /// </summary>
        public async Task<List<Core.Business.FrontOfficeBE.CommonIDTitle<long, string>>> GetDependent(EmployeeDetailsData request)
        {
            var dependentNameList = new List<Core.Business.FrontOfficeBE.CommonIDTitle<long, string>>();
            try
            {
                var employeeCode = request.EmployeeCode;
                // The code is trimmed before the lookup, and the literal 8 and 0 are passed
                // through to GetEmployeeFamilyNameRelation unchanged.
                List<EmployeeFamilyDetails> familySupportDetails = await _employeeDetailsDB.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, 8, 0, employeeCode.Trim(), SecuritySession.UserProfile.LocationId);
                var commonIdTitle = new Core.Business.FrontOfficeBE.CommonIDTitle<long, string>();
                foreach (var items in familySupportDetails)
                {
                    // A new object is created for each family member, so every list entry is a
                    // separate instance.
                    commonIdTitle = new Core.Business.FrontOfficeBE.CommonIDTitle<long, string>();
                    commonIdTitle.Title = items.Name;
                    commonIdTitle.Id = items.Id;
                    dependentNameList.Add(commonIdTitle);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return dependentNameList;
        }

        /// <summary>
        /// Returns "Age" and "Gender" entries for the selected person, each added only when its
        /// lookup returns a non-empty string.
        /// </summary>
        public async Task<List<Tuple<string, object>>> btnDependentClicked(EmployeeDetailsData request)
        {
            List<Tuple<string, object>> DataList = new List<Tuple<string, object>>();
            try
            {
                var ParticipantSourceTypeId = 0;
                // The text before the first '-' decides the type. For example, "SELF - A" becomes
                // "SELF" after trimming and maps to 95, while any other prefix maps to 1001. Text
                // with no '-' is compared whole.
                if (request.DependentDropDownTextSelected.Split('-')[0].Trim() == "SELF")
                {
                    ParticipantSourceTypeId = 95;
                }
                else
                {
                    ParticipantSourceTypeId = 1001;
                }

                // Age and gender are looked up separately with the same id and type, in two
                // database calls.
                var age = await GetAge(request.DependentDropDownIdSelected, ParticipantSourceTypeId);

                if (!string.IsNullOrEmpty(age))
                {
                    DataList.Add(new Tuple<string, object>("Age", age));

                }
                var gender = await GetGender(request.DependentDropDownIdSelected, ParticipantSourceTypeId);

                if (!string.IsNullOrEmpty(gender))
                {
                    DataList.Add(new Tuple<string, object>("Gender", gender));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return DataList;
        }
        /// <summary>
        /// Returns the age text for an id of the given type, or "" when the scalar is null or
        /// empty; failures are logged and rethrown.
        /// </summary>
        public async Task<string?> GetAge(long EmpId, int Type)
        {
            string? returnString = null;

            try
            {
                returnString = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetAgeByTypeAndId]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString()),
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return string.IsNullOrEmpty(returnString) ? "" : returnString.ToString();
        }

        /// <summary>
        /// Returns the gender name for an id of the given type, or "" when the scalar is null or
        /// empty; failures are logged and rethrown.
        /// </summary>
        public async Task<string> GetGender(long EmpId, int Type)
        {
            string? returnString = null;

            try
            {
                returnString = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pGetGenderNameByTypeAndId]", CommandType.StoredProcedure, new[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, EmpId.ToString()),
                    clConnObj.GetSqlParam("@rType", SqlDbType.BigInt, Type.ToString()),
                });

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return string.IsNullOrEmpty(returnString) ? "" : returnString.ToString();
        }

        /// <summary>
        /// Maps each row to a new T by copying columns into public instance properties that share
        /// the column's name. Unmatched properties and DBNull values keep their default.
        /// </summary>
        private List<T> MapDataTableToObject<T>(DataTable table) where T : new()
        {
            var list = new List<T>();
            var properties = typeof(T).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);

            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (var prop in properties)
                {
                    // The Contains and row-indexer lookups ignore case, so column "caseid" fills
                    // property CaseId.
                    if (table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        // SetValue assigns the raw column value without parsing. The value must
                        // already fit the property type, or an ArgumentException is thrown.
                        prop.SetValue(item, row[prop.Name]);
                    }
                }
                list.Add(item);
            }
            return list;
        }
        #endregion
    }
}
