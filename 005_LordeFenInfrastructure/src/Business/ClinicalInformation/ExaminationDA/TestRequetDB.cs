/*
 * Wraps examination and test-request stored procedures, plus a few inline queries, behind async
 * methods. They turn TestRequest fields into SQL parameters and turn the results back into
 * TestRequest lists, single rows, scalars or raw DataSets. Every call goes through clConnObj,
 * which builds a fresh clConn from the injected connection-string options on each access, so the
 * class keeps no connection or mapper state between calls. Each method catches any exception, logs
 * it with Serilog and falls back to an empty list, empty DataSet, 0, false, empty string or null,
 * so callers never see the error itself. Methods chain only in GetTestResultAllParameterList,
 * which calls DefaulTestListValueExaminationGet for some rows before returning them.
 */
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.ClinicalInformationBE;
using System.Data;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    /// <summary>
    /// Its only state is the read-only options field set by the constructor.
    /// </summary>
    public class TestRequetDB
    {
        #region "Private declaration"
        /// <summary>
        /// Read-only after construction; each clConnObj access passes it to a new clConn.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        #endregion

        #region "Contructors"
        /// <summary>
        /// Stores the options exactly as given, without checking them.
        /// </summary>
        public TestRequetDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every read, so each clConnObj expression in a method, including
        /// every GetSqlParam call, gets its own instance, and nothing created here is kept on the
        /// class.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion // Contructors

        #region "Test Master"

        public async Task<List<TestRequest>> GetTestRequestMasterList(TestRequest TestRequestObject, string CurrentAlphabet)
        {

            List<TestRequest> TestRequestList = new List<TestRequest>();
            var Query = "[sOrderEntry].[pTestMasterForRequestGet]";
            try
            {
                IEnumerable<TestRequest> result = await clConnObj.ExecuteSQLAsync<TestRequest>(Query, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TestRequestObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestRequestObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, CurrentAlphabet),
                    clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.Int, TestRequestObject.MainType.ToString()),
                    clConnObj.GetSqlParam("@rSubgroupId", SqlDbType.Int, TestRequestObject.SubgroupId.ToString()));

                // Materialises the rows. If anything above throws, the list stays the empty one
                // created at the start, so an empty result can mean either no rows or a logged
                // failure.
                TestRequestList = result.ToList();

            }
            catch (Exception ex)
            {
                // Logs with the exception's own message as the template, then falls through to
                // return whatever the list holds.
                Log.Error(ex, ex.Message);

            }
            return TestRequestList;
        }
        /// <summary>
        /// Same procedure and same five parameters as GetTestRequestMasterList. It returns the
        /// untyped DataSet instead, so callers can read every column the procedure returns, not
        /// just those TestRequest maps.
        /// </summary>
        public async Task<DataSet> GetTestRequestMasterListDS(TestRequest TestRequestObject, string CurrentAlphabet)
        {
            DataSet ds = new DataSet();
            var Query = "[sOrderEntry].[pTestMasterForRequestGet]";
            try
            {
                ds = await clConnObj.getDataSetAsync(Query, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TestRequestObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestRequestObject.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCurrentAlphabet", SqlDbType.NVarChar, CurrentAlphabet),
                    clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.Int, TestRequestObject.MainType.ToString()),
                    clConnObj.GetSqlParam("@rSubgroupId", SqlDbType.Int, TestRequestObject.SubgroupId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            // After a failure this is the DataSet built at the start, which has no tables, so
            // callers indexing Tables[0] must check the count first.
            return ds;
        }

        /// <summary>
        /// Filters pTestRequestGet by SourceId, OrgId and SourceTypeId taken from
        /// TestRequestDetailsData; the argument's other fields are not sent.
        /// </summary>
        public async Task<List<TestRequest>> GetTestRequestDetail(TestRequest TestRequestDetailsData)
        {
            var Query = "[sExamination].[pTestRequestGet]";
            List<TestRequest> TestRequestDetailsList = new List<TestRequest>();
            try
            {
                IEnumerable<TestRequest> result = await clConnObj.ExecuteSQLAsync<TestRequest>(
                    Query,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, TestRequestDetailsData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, TestRequestDetailsData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, TestRequestDetailsData.SourceTypeId.ToString()));
                TestRequestDetailsList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return TestRequestDetailsList;
        }


        public async Task<long> CreateTest(List<TestRequest> TestDetailList, TestRequest TestDetailDataObj)
        {

            long Result = 0;
            var _TestDetailsDetailAdd = "[sExamination].[pTestRequestAdd]";
            try
            {
                // The calls run one after another with no transaction here. If the third of five
                // items throws, the first two have already been sent and the loop stops.
                foreach (var Test in TestDetailList)
                {
                    var ServiceTestID = await clConnObj.ExecuteSQLScalarAsync(
                    _TestDetailsDetailAdd,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestDetailDataObj.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, Test.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, TestDetailDataObj.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, TestDetailDataObj.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, Test.TestAreaId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, Test.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, Test.Remark)
                    );
                    // Overwritten on each pass, so only the last item's scalar is returned: for
                    // items returning 11, 12 and 13 the result is 13. An empty list returns 0.
                    Result = Convert.ToInt64(ServiceTestID);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }

        public async Task<long> CreateTestRequest(TestRequest RequestData)
        {
            long StatusCode = 0;

            try
            {
                var ServiceRequestId = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pTestRequestAdd]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RequestData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, RequestData.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, RequestData.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, RequestData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, RequestData.TestAreaId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, RequestData.Remark),
                    clConnObj.GetSqlParam("@rIsReferred", SqlDbType.NVarChar, RequestData.IsReferred.ToString()),
                    clConnObj.GetSqlParam("@rClinicalId", SqlDbType.Int, RequestData.ClinicalId.ToString()),
                    clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, RequestData.TestParameterId.ToString()));
                // A null scalar converts to 0, the same value returned after a logged failure, so
                // 0 alone does not tell the two apart.
                StatusCode = Convert.ToInt64(ServiceRequestId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return StatusCode;
        }
        /// <summary>
        /// Sends exactly the same nine parameters as CreateTestRequest; only the procedure,
        /// pTestRequestCriteriaGroupAdd, differs.
        /// </summary>
        public async Task<long> CreateTestRequestCriteriaGroup(TestRequest RequestData)
        {
            long StatusCode = 0;

            try
            {
                var ServiceRequestId = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pTestRequestCriteriaGroupAdd]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, RequestData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, RequestData.Id.ToString()),
                    clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, RequestData.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, RequestData.SourceId.ToString()),
                    clConnObj.GetSqlParam("@rAreaId", SqlDbType.Int, RequestData.TestAreaId.ToString()),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, RequestData.Remark),
                    clConnObj.GetSqlParam("@rIsReferred", SqlDbType.NVarChar, RequestData.IsReferred.ToString()),
                    clConnObj.GetSqlParam("@rClinicalId", SqlDbType.Int, RequestData.ClinicalId.ToString()),
                    clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, RequestData.TestParameterId.ToString()));
                StatusCode = Convert.ToInt64(ServiceRequestId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return StatusCode;
        }

        public async Task<TestRequest> GetTestRequestForResult(int orgId, int sourceTypeId, long sourceId, int TestAreaId)
        {
            TestRequest TestData = null;
            try
            {
                // FirstOrDefault yields null when no row comes back, and TestData also stays null
                // after a logged failure, so callers must null-check.
                TestData = (await clConnObj.ExecuteSQLAsync<TestRequest>
                    ("[sExamination].[pTestRequestForResultGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, sourceId.ToString()),
                        clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestAreaId.ToString()))
                    ).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return TestData;
        }

        public async Task<DataSet> GetTestRequestForResultDB(int orgId, int sourceTypeId, long sourceId, int TestAreaId, int age, int gender)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync
                    ("[sExamination].[pTestRequestForResultGetNEW]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                         clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, sourceId.ToString()),
                        clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestAreaId.ToString()),
                        clConnObj.GetSqlParam("@rage", SqlDbType.Int, age.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, gender.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;
        }
        /// <summary>
        /// Identical parameters to GetTestRequestForResultDB; only the procedure,
        /// pTestRequestForResultGetWID, differs.
        /// </summary>
        public async Task<DataSet> GetTestRequestForResultDBWID(int orgId, int sourceTypeId, long sourceId, int TestAreaId, int age, int gender)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync
                    ("[sExamination].[pTestRequestForResultGetWID]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                         clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, sourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, sourceId.ToString()),
                        clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestAreaId.ToString()),
                        clConnObj.GetSqlParam("@rage", SqlDbType.Int, age.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, gender.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ds;
        }
        public async Task<bool> GetNormalAbnormalForTestList(int ListValueTypeId, int TestParameterId, int ListavalueId)
        {
            bool IsNormal = false;
            try
            {
                // Convert.ToBoolean turns a null scalar into false, and a logged failure also
                // leaves false, so a false result does not by itself show which case occurred.
                IsNormal = Convert.ToBoolean(
                    await clConnObj.ExecuteSQLScalarAsync
                    ("[sExamination].[pTestSetupNormalAbnormalListGet]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, ListValueTypeId.ToString()),
                        clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, TestParameterId.ToString()),
                        clConnObj.GetSqlParam("@rListValueId", SqlDbType.Int, ListavalueId.ToString()))
                    );
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return IsNormal;
        }

        /// <summary>
        /// Loads parameter rows for one test of one source through ExecuteLongSQLAsync, passing
        /// CommandTimeOut through unchanged. It then fills TestResult for some rows from a default
        /// list value before returning them.
        /// </summary>
        public async Task<List<TestRequest>> GetTestResultAllParameterList(TestRequest TestRequestData, int CommandTimeOut)
        {

            List<TestRequest> RequestDetailList = new List<TestRequest>();

            try
            {
                // Pairs ServiceValue, ServiceResult, ClinicalUOM and ParmeterName with TestValue,
                // TestResult, ClinicalUMO and ParameterName. The dictionary is handed to
                // customMapper for TestRequest before the query runs.
                var maps = new Dictionary<string, string>
                {
                { "ServiceValue", "TestValue" },
                { "ServiceResult","TestResult" },
                { "ClinicalUOM","ClinicalUMO" },
                { "ParmeterName","ParameterName" },
                };
                clConnObj.customMapper<TestRequest>(maps);

                // Sends OrgId, SourceTypeId, SourceId, TestAreaId (as @rTestId), GenderId, Age and
                // TestParameterId (as @rParameterId) from TestRequestData.
                IEnumerable<TestRequest> Result = await clConnObj.ExecuteLongSQLAsync<TestRequest>("[sExamination].[pServiceListingResultAllGet]", CommandType.StoredProcedure, CommandTimeOut,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.NVarChar, TestRequestData.OrgId.ToString()),
               clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.BigInt, TestRequestData.SourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, TestRequestData.SourceId.ToString()),
                   clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestRequestData.TestAreaId.ToString()),
             clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, TestRequestData.GenderId.ToString()),
             clConnObj.GetSqlParam("@rage", SqlDbType.Int, TestRequestData.Age.ToString()),
                clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, TestRequestData.TestParameterId.ToString()));

                foreach (var tList in Result)
                {
                    // The && binds inside the brackets. A row with TestId 1014 qualifies only when
                    // ParameterValueTypeId is 2, while a row with TestId 1015 qualifies whatever
                    // its value type; TestId 1014 with type 3 is left alone.
                    if ((tList.ParameterValueTypeId == 2 && tList.TestId == 1014 ) || tList.TestId == 1015 )
                    {
                        // A fresh TestRequest carries just the two fields
                        // DefaulTestListValueExaminationGet reads, so nothing else from the row
                        // reaches that procedure.
                        TestRequest rs = new TestRequest();
                        rs.TestParameterId = tList.TestParameterId;
                        rs.ListValueTypeId = tList.ListValueTypeId;
                        // Adds one database round-trip per qualifying row, awaited in sequence. A
                        // lookup that fails inside that method returns 0 rather than throwing
                        // here.
                        int result = await DefaulTestListValueExaminationGet(rs);

                        // Overwrites any TestResult the row already had with the number as text,
                        // so 42 becomes "42" and a failed lookup writes "0".
                        tList.TestResult = result.ToString();
                    }
    
                }

                // Built only after the loop, so a failure in the query or anywhere in the loop
                // skips this line and returns the empty list.
                RequestDetailList = Result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return RequestDetailList;
        }

        /// <summary>
        /// Writes the sample-collection, result-entry and validation flags of the request
        /// identified by Id, with each step's user and time, plus the remark and IsDone flag.
        /// </summary>
        public async Task<long> TestRequestUpdate(TestRequest TestRequestData)
        {
            long Result = 0;
            try
            {
                // Each date goes through Common.ConvertDateToString before being sent as DateTime.
                // The returned scalar is stored in a variable named SourceTypeId but is simply the
                // procedure's value.
                var SourceTypeId = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pTestRequestUpdate]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, TestRequestData.Id.ToString()),
                    clConnObj.GetSqlParam("@rIsSampleCollected", SqlDbType.Bit, TestRequestData.IsSampleCollected.ToString()),
                    clConnObj.GetSqlParam("@rIsResultDone", SqlDbType.Bit, TestRequestData.IsResultDone.ToString()),
                    clConnObj.GetSqlParam("@rIsValidated", SqlDbType.Bit, TestRequestData.IsValidated.ToString()),
                    clConnObj.GetSqlParam("@rSampleCollectedUserId", SqlDbType.Int, TestRequestData.SampleCollectedUserId.ToString()),
                    clConnObj.GetSqlParam("@rResultEntryUserId", SqlDbType.Int, TestRequestData.ResultEntryUserId.ToString()),
                    clConnObj.GetSqlParam("@rValidatedUserId", SqlDbType.Int, TestRequestData.ValidatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rSampleCollectedDateTime", SqlDbType.DateTime, Common.ConvertDateToString(TestRequestData.SampleCollectedDateTime)),
                    clConnObj.GetSqlParam("@rResultEntryDateTime", SqlDbType.DateTime, Common.ConvertDateToString(TestRequestData.ResultEntryDateTime)),
                    clConnObj.GetSqlParam("@rValidatedDateTime", SqlDbType.DateTime, Common.ConvertDateToString(TestRequestData.ValidatedDateTime)),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, TestRequestData.Remark),
                    clConnObj.GetSqlParam("@rIsDone", SqlDbType.Bit, TestRequestData.IsDone.ToString()));
                // Null becomes 0, the same value returned after a logged failure.
                Result = Convert.ToInt64(SourceTypeId);

            }

            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }
        public async Task<long> UpdateTestRequestDetail(List<TestRequest> TestRequestDataList)
        {
            long ReturnCode = 0;
            try
            {
                // No transaction here: a failure partway leaves the earlier rows updated and stops
                // the loop.
                foreach (var TestRequestData in TestRequestDataList)
                {
                    var RetCode = await clConnObj.ExecuteSQLScalarAsync(
                         "[sExamination].[pTestRequestDetailUpdate]",
                         CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rTestRequestDetailId", SqlDbType.BigInt, TestRequestData.TestRequestDetailId.ToString()),
                         clConnObj.GetSqlParam("@rServiceValue", SqlDbType.NVarChar, TestRequestData.TestValue),
                         clConnObj.GetSqlParam("@rServiceResult", SqlDbType.NVarChar, TestRequestData.TestResult),
                         clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, TestRequestData.Remark));
                    // Only the last row's return code survives, and an empty list returns 0.
                    ReturnCode = Convert.ToInt64(RetCode);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ReturnCode;
        }

        /// <summary>
        /// Hands the whole batch to pTestRequestDetailModify as one NVarChar XML parameter, a
        /// single round-trip where UpdateTestRequestDetail makes one per row. The XML is passed
        /// unchanged.
        /// </summary>
        public async Task<int> BulkUpdateTestRequestDetail(string Xml)
        {
            int ReturnCode = 0;
            try
            {
                // Convert.ToInt32 turns a null scalar into 0. A value outside the Int32 range
                // throws OverflowException, which the catch logs before 0 is returned.
                ReturnCode = Convert.ToInt32(
                     await clConnObj.ExecuteSQLScalarAsync(
                         "[sExamination].[pTestRequestDetailModify]",
                         CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, Xml)));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ReturnCode;
        }
        public async Task<List<TestRequest>> GetTestUpdateDetail(TestRequest TestRequestDetailsData, string str)
        {
            var Query = "[sExamination].[pTestUpdateGet]";
            List<TestRequest> TestRequestDetailsList = new List<TestRequest>();
            try
            {
                // Pairs Result, ExaminationId, ParmeterName and ParameterId with TestValue,
                // SourceId, ParameterName and TestParameterId, and hands the pairs to customMapper
                // for TestRequest.
                var maps = new Dictionary<string, string>
                {
                { "Result", "TestValue" },
                { "ExaminationId", "SourceId" },
                { "ParmeterName", "ParameterName" },
                { "ParameterId", "TestParameterId" },
                };
                clConnObj.customMapper<TestRequest>(maps);

                IEnumerable<TestRequest> result = await clConnObj.ExecuteSQLAsync<TestRequest>(
                    Query,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestRequestDetailsData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, TestRequestDetailsData.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, TestRequestDetailsData.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, TestRequestDetailsData.SetupId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, TestRequestDetailsData.DepartmentId.ToString()),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, TestRequestDetailsData.TestId.ToString()),
                    clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, TestRequestDetailsData.TestParameterId.ToString()),
                    clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, TestRequestDetailsData.TestValue),
                    clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int, TestRequestDetailsData.EmployeeStoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rIsAbnormal", SqlDbType.Int, TestRequestDetailsData.IsAbnormal.ToString()),
                    clConnObj.GetSqlParam("@rStr", SqlDbType.NVarChar, str));
                TestRequestDetailsList = result.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return TestRequestDetailsList;
        }

        public async Task<string> TestRequestDetailUpdateImport(string Xml, TestRequest TestRequestData)
        {
            string Result = string.Empty;
            var Store = "sExamination.pTestRequestDetailUpdateImport";
            try
            {
                var resultId = await clConnObj.ExecuteSQLScalarAsync(Store, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rXml", SqlDbType.NVarChar, Xml),
                    clConnObj.GetSqlParam("@rTestParameterCode", SqlDbType.NVarChar, TestRequestData.HeaderName),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, TestRequestData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, TestRequestData.ServiceType.ToString()));
                // Convert.ToString gives an empty string for a null scalar, which matches the
                // value returned after a logged failure.
                Result = Convert.ToString(resultId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return Result;
        }

        /// <summary>
        /// Reads one int from pDefaulTestListValueExaminationGet for a parameter and list value
        /// type. GetTestResultAllParameterList calls it with a TestRequest holding only those two
        /// fields.
        /// </summary>
        public async Task<int> DefaulTestListValueExaminationGet(TestRequest testRequestParams)
        {
            int ListvalueId = 0;
            try
            {
                var ListvalueIdVal = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pDefaulTestListValueExaminationGet]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, testRequestParams.TestParameterId.ToString()),
                    clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, testRequestParams.ListValueTypeId.ToString()));
                // Null becomes 0, and 0 is also returned on failure, so
                // GetTestResultAllParameterList writes "0" into TestResult in both cases.
                ListvalueId = Convert.ToInt32(ListvalueIdVal);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

            }
            return ListvalueId;
        }
        /// <summary>
        /// Synchronous, unlike the rest of the class, and returns nothing, so a caller cannot tell
        /// a logged failure from success.
        /// </summary>
        public void SaveTestRemarks(string remarks, long ExaminationId)
        {
            try
            {
                // Sends the remark text and ExaminationId; this call passes no CommandType
                // argument, unlike the others in the class.
                clConnObj.ExecuteNonQuerySQL(
                    "[sExamination].[pSaveTestRemarks]",
                    clConnObj.GetSqlParam("@rRemarks", SqlDbType.NVarChar, remarks),
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<DataSet> BindTestDatasByExaminationId(TestRequest objTest)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync
                    ("[sExamination].[pGetTestRequestDatasById]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, objTest.SourceId.ToString()),
                         clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, objTest.TestAreaId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, objTest.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.Int, objTest.Age.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, objTest.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, objTest.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Returns the scalar from pGetTestCount for one examination as int; a null scalar and a
        /// logged failure both give 0.
        /// </summary>
        public async Task<int> GetTestCount(long ExaminationId)
        {
            int count = 0;
            try
            {
                var recordCount = await clConnObj.ExecuteSQLScalarAsync(
                    "[sExamination].[pGetTestCount]",
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, ExaminationId.ToString()));
                count = Convert.ToInt32(recordCount);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return count;
        }
        public async Task<DataSet> BindTestResults(TestRequest obj, int processid, int flg, int flgdefault, int TargetGroupId)
        {
            DataSet ds = new DataSet();
            try
            {
                ds = await clConnObj.getDataSetAsync
                    ("[sExamination].[pGetTestResultsExaminationAllNg]", CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt, obj.SourceId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, obj.SetupId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, obj.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rProcessId", SqlDbType.Int, processid.ToString()),
                        clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flg.ToString()),
                        clConnObj.GetSqlParam("@rFlagDefault", SqlDbType.Int, flgdefault.ToString()),
                        clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, TargetGroupId.ToString()),
                        clConnObj.GetSqlParam("@rAge", SqlDbType.Int, obj.Age.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, obj.GenderId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }
        /// <summary>
        /// Runs inline SQL text with values bound as parameters. It reads Id and Title from
        /// vExtTestParameterMaster for one TestId, where IsObsolete matches the bound false value.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> LoadParameterDropDOwnList(TestRequest testRequest)
        {
            try
            {

                var Query = "select Id ,Title from [sOrderEntry].[vExtTestParameterMaster] where IsObsolete = @rObsoleteDept and TestId = @rTestId";
                IEnumerable<DDlRoundDropDownList> result = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rObsoleteDept", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, testRequest.TestId.ToString()));
                return result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike most methods here, failure returns null rather than an empty list, so
                // callers must check for null.
                return null;
            }

        }

        public async Task<List<DDlRoundDropDownList>> LoadRangeDropDOwnList(TestRequest testRequest)
        {
            try
            {

                var Query = "select Id ,Title from [sOrderEntry].[vExtListValueMaster] where ParameterId = @rTestId";
                IEnumerable<DDlRoundDropDownList> result = await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rObsoleteDept", SqlDbType.Bit, 1, false.ToString()),
                    clConnObj.GetSqlParam("@rTestId", SqlDbType.Int, testRequest.TextParameterId.ToString()));
                return result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Returns null on failure, as LoadParameterDropDOwnList does.
                return null;
            }
        }
        /// <summary>
        /// Selects only the ExaminationDate column for the given Id and returns the rows as a list
        /// of Examination.
        /// </summary>
        public async Task<List<Examination>> GetExaminationDetails(long examinationId)
        {
            List<Examination> examinationList = new List<Examination>();
            try
            {

                var Query = "select ExaminationDate from sExamination.tExamination where Id=@rSourceId";
                IEnumerable<Examination> result = await clConnObj.ExecuteSQLAsync<Examination>(Query, CommandType.Text,
                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, 1, examinationId.ToString()));
                examinationList = result.ToList();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Empty when no row matches or when the query fails and is logged.
            return examinationList;
        }

        #endregion
    }
}
