/*
 * Reads and writes test parameters, their age and gender range details, display settings and
 * health index settings by calling SQL Server stored procedures through clConn. Each database call
 * goes through the clConnObj property, which builds a new clConn from the injected connection
 * strings, and passes inputs as SqlParameter objects whose values are turned into strings first.
 * Query methods either map rows to TestParameter or TestParameterDetail lists, sometimes after
 * setting name pairs with customMapper, or return raw DataSets. Write methods call a procedure per
 * record or per request, and detail writes stop at the first row whose scalar is not "1". Every
 * database method logs a caught exception with Serilog and rethrows it unchanged.
 */
using Microsoft.Data.SqlClient;
using LazyCache;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.XPath;
using static System.Net.Mime.MediaTypeNames;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    /// <summary>
    /// Keeps no fields besides the injected options and the procedure names, so each call's working
    /// state lives in its locals and in the clConn objects it builds.
    /// </summary>
    public class TestParameterDB
    {
        /// <summary>
        /// Connection settings given at construction; the class never changes them and hands them
        /// to every clConn it builds.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Stores the options object as it is given; nothing is read from it until clConnObj is
        /// read.
        /// </summary>
        public TestParameterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Every read builds a new clConn from the stored options; methods read it once for each
        /// parameter and once for the call itself, and nothing in this class keeps the object.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }


        /// <summary>
        /// Procedure names used by the create, read and modify methods below; the detail-modify
        /// name serves both CreateTestParameterDetails, for rows that already have an Id, and
        /// ModifyTestParameterDetail.
        /// </summary>
        readonly string _CreateTestParameter = "sOrderEntry.pTestParameterAdd";
        readonly string _CreateTestParameterDetails = "sOrderEntry.pTestParameterDetailAdd";
        readonly string _GetTestParameter = "sOrderEntry.pTestParameterGet";
        readonly string _GetByNameTestParameter = "sOrderEntry.pTestParameterGet";
        readonly string _GetTestParameterDetail = "sOrderEntry.pTestParameterDetailGet";
        readonly string _ModifyTestParameter = "sOrderEntry.pTestParameterModify";
        readonly string _ModifyTestParameterDetail = "sOrderEntry.pTestParameterDetailModify";

        public async Task<int> CreateTestParameter(TestParameter TestParameterData)
        {
            int insrtdlnid = 0;
            try
            {

                // Numbers and flags are turned into text before GetSqlParam, so OrderIndex 3 is
                // sent as "3" and IsObsolete false as "False". Convert.ToInt32 maps a null scalar
                // to 0 and throws FormatException on non-numeric text, which the catch logs and
                // rethrows.
                insrtdlnid = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_CreateTestParameter, CommandType.StoredProcedure, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.Int, TestParameterData.Id.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestParameterData.OrgId.ToString()),
                clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TestParameterData.Code),
                clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, TestParameterData.Title),
                clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, TestParameterData.Remark),
                clConnObj.GetSqlParam("@rSampleId", SqlDbType.Int, TestParameterData.SampleId.ToString()),
                clConnObj.GetSqlParam("@rClinicalUOM", SqlDbType.VarChar, TestParameterData.ClinicalUOM),
                clConnObj.GetSqlParam("@rNumericFormat", SqlDbType.VarChar, TestParameterData.NumericFormat),
                clConnObj.GetSqlParam("@rNormalRange", SqlDbType.VarChar, TestParameterData.NormalRange),
                clConnObj.GetSqlParam("@rDefaultValue", SqlDbType.VarChar, TestParameterData.DefaultValue),
                clConnObj.GetSqlParam("@rParameterValueTypeId", SqlDbType.Int, TestParameterData.ParameterValueTypeId.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TestParameterData.IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, TestParameterData.ListValueTypeId.ToString()),
                clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.Int, TestParameterData.ServiceSubGroupId.ToString()),
                clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.SmallInt, TestParameterData.OrderIndex.ToString()),
                 clConnObj.GetSqlParam("@rLowerLimitText", SqlDbType.NVarChar, TestParameterData.LowerLimitText),
                 clConnObj.GetSqlParam("@rUpperLimitText", SqlDbType.NVarChar, TestParameterData.UpperLimitText),
                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, TestParameterData.CreatedUserId.ToString())
            }));
            }
            catch (Exception exc)
            {
                // A bare throw, as opposed to throw exc, keeps the original stack trace for the
                // caller after Serilog records the error; every method below follows the same
                // pattern.
                Log.Error(exc, exc.Message);
                throw;
            }
            // Reached only after the call succeeded, so the initial 0 is never returned for a
            // failure; a failure always rethrows instead.
            return insrtdlnid;
        }

        /// <summary>
        /// Writes each detail row for the given parameter id, choosing insert or update per row by
        /// its Id. Rows are sent one after another in list order, and the first row whose scalar is
        /// not "1" ends the loop with false; rows written before it are not undone by this method.
        /// An empty list returns false, because ReturnCode is set only inside the loop.
        /// </summary>
        public async Task<bool> CreateTestParameterDetails(long TestParameterId, List<TestParameterDetail> TestParameterDetailDataList)
        {
            bool ReturnCode = false;
            try
            {
                foreach (TestParameterDetail item in TestParameterDetailDataList)
                {


                    #region Parameters               

                    // A new list for each row, because the update branch appends two more
                    // parameters that the insert call must not receive.
                    List<SqlParameter> sqlParameters = new List<SqlParameter>();

                    // The method argument is used for every row, so each item's own
                    // TestParameterId is not read on this path.
                    sqlParameters.Add(clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, TestParameterId.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, item.GenderId.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, item.AgeFrom.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, item.AgeTo.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rMinimum", SqlDbType.Decimal, item.Minimum.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rMaximum", SqlDbType.Decimal, item.Maximum.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, item.Remark));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.VarChar, item.DiagnosisRemark));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rRecommendationRemark", SqlDbType.VarChar, item.RecommendationRemark));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rIsNormal", SqlDbType.Bit, item.IsNormal.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rIsBorderLine", SqlDbType.Bit, item.IsBorderLine.ToString()));
                    // Built with current-culture decimal formatting, so Minimum 3.5 and Maximum
                    // 7.25 give "3.5-7.25" under a culture that uses a dot, or "3,5-7,25" under
                    // one that uses a comma.
                    string DiplayRange = item.Minimum.ToString() + "-" + item.Maximum.ToString();
                    sqlParameters.Add(clConnObj.GetSqlParam("@rDisplayRange", SqlDbType.NVarChar, DiplayRange.ToString()));
                    sqlParameters.Add(clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.Int, item.OrderIndex.ToString()));

                    #endregion

                    string result;
                    // Id 0 marks a row not yet stored and goes to the add procedure; any other Id
                    // goes to the modify procedure, with @rIsObsolete and @rId appended after the
                    // shared parameters.
                    if (item.Id == 0)
                    {
                        result = await clConnObj.ExecuteSQLScalarAsync(_CreateTestParameterDetails, CommandType.StoredProcedure, sqlParameters.ToArray());
                    }
                    else
                    {
                        sqlParameters.Add(clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()));
                        sqlParameters.Add(clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, item.Id.ToString()));
                        result = await clConnObj.ExecuteSQLScalarAsync(_ModifyTestParameterDetail, CommandType.StoredProcedure, sqlParameters.ToArray());
                    }

                    // Only the exact text "1" counts as success; "0", "2" or " 1" each make the
                    // method return false at once, and the rows after it are never sent.
                    if (result.ToString() != "1")
                    {
                        return false;
                    }
                    // Set after each successful row, so a final true means every row of a
                    // non-empty list returned "1".
                    ReturnCode = true;
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                throw;
            }
            return ReturnCode;
        }

        /// <summary>
        /// Fetches every row the read procedure returns when it is called with no parameters,
        /// mapped to TestParameter.
        /// </summary>
        public async Task<List<TestParameter>> GetTestParameter()
        {
            List<TestParameter> TestParameterDataList;
            try
            {
                TestParameterDataList = (await clConnObj.ExecuteSQLAsync<TestParameter>(_GetTestParameter, CommandType.StoredProcedure)).ToList();
                if (TestParameterDataList != null)
                {
                    return TestParameterDataList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        public async Task<List<TestParameter>> GetTestParameter(string TestParameterCode, string prescriptionName)
        {
            List<TestParameter> TestParameterDataList;
            try
            {
                TestParameterDataList = (await clConnObj.ExecuteSQLAsync<TestParameter>(_GetTestParameter, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TestParameterCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, prescriptionName)
                    )).ToList();
                if (TestParameterDataList != null)
                {
                    return TestParameterDataList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        public async Task<TestParameter> GetByNameTestParameter(string TestParameterCode, int OrgId)
        {
            TestParameter TestParameterData;
            try
            {
                TestParameterData = (await clConnObj.ExecuteSQLAsync<TestParameter>(_GetByNameTestParameter, CommandType.StoredProcedure,
                     clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TestParameterCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, ""),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                    )).FirstOrDefault();
                if (TestParameterData != null)
                {
                    return TestParameterData;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Runs the list procedure with filters taken from the given object and returns its rows.
        /// The empty list created first is only a starting value; any error rethrows, so that list
        /// is never handed back after a failure.
        /// </summary>
        public async Task<List<TestParameter>> GetTestParameterList(TestParameter TestParameterData)
        {
            List<TestParameter> TestParameterDataList = new List<TestParameter>();
            try
            {
                // Name pairs for TestParameter are set before the query, each pairing a left name
                // such as TestParameterId with the property on the right such as Id. This set
                // differs from the one in GetTestParameterListN, which adds the static pairs and
                // omits List.
                clConnObj.customMapper<TestParameter>(new Dictionary<string, string>
                        {
                            {"TestParameterId", "Id" },
                            {"TestParameterCode", "Code" },
                            {"ServiceName", "Title" },
                            {"SampleName", "Sample" },
                            {"TypeName", "ParameterValueType" },
                            {"MainGroup", "ServiceMainGroup" },
                            {"SubGroup", "ServiceSubGroup" },
                            {"List", "ListValue" }
                        });

                // Id, SampleId and both group ids are sent as VarChar text, while OrgId and the
                // two type ids go as Int, and ParameterValueTypeId supplies @rTypeId. Code, Title
                // and NormalRange are passed as the object holds them.
                TestParameterDataList = (await clConnObj.ExecuteSQLAsync<TestParameter>("[sOrderEntry].[pTestParameterListGet]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.VarChar, TestParameterData.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestParameterData.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, TestParameterData.ListValueTypeId.ToString()),
                         clConnObj.GetSqlParam("@rTypeId", SqlDbType.Int, TestParameterData.ParameterValueTypeId.ToString()),
                         clConnObj.GetSqlParam("@rSampleId", SqlDbType.VarChar, TestParameterData.SampleId.ToString()),
                         clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.VarChar, TestParameterData.ServiceMainGroupId.ToString()),
                         clConnObj.GetSqlParam("@rNormalRange", SqlDbType.VarChar, TestParameterData.NormalRange),
                         clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.VarChar, TestParameterData.ServiceSubGroupId.ToString()),
                         clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TestParameterData.Code)
                         ,
                         clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, TestParameterData.Title)
                         )).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return TestParameterDataList;
        }
        public async Task<List<TestParameter>> GetTestParameterListN(TestParameter TestParameterData)
        {
            List<TestParameter> TestParameterDataList = new List<TestParameter>();
            try
            {
                // Adds the static id and static code pairs to the shared ones and drops the List
                // pair, so the pairs here name StaticParameterId and StaticCode but not ListValue.
                clConnObj.customMapper<TestParameter>(new Dictionary<string, string>
                        {
                            {"StaticTestParameterId", "StaticParameterId" },
                            {"TestParameterId", "Id" },
                            {"TestParameterCode", "Code" },
                            {"ServiceName", "Title" },
                            {"SampleName", "Sample" },
                            {"TypeName", "ParameterValueType" },
                            {"MainGroup", "ServiceMainGroup" },
                            {"SubGroup", "ServiceSubGroup" },
                            {"StaticTestCode", "StaticCode" },
                        });

                TestParameterDataList = (await clConnObj.ExecuteSQLAsync<TestParameter>("[sOrderEntry].[pTestParameterListGet]", CommandType.StoredProcedure,
                         clConnObj.GetSqlParam("@rId", SqlDbType.VarChar, TestParameterData.Id.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestParameterData.OrgId.ToString()),
                         clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, "-1"),
                         clConnObj.GetSqlParam("@rSampleId", SqlDbType.VarChar, TestParameterData.SampleId.ToString()),
                         clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.VarChar, TestParameterData.ServiceMainGroupId.ToString()),
                         clConnObj.GetSqlParam("@rNormalRange", SqlDbType.VarChar, ""),
                         clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.VarChar, TestParameterData.ServiceSubGroupId.ToString()),
                         clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, TestParameterData.Code)
                         ,
                         clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, TestParameterData.Title)
                         )).ToList();
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return TestParameterDataList;
        }

        /// <summary>
        /// Returns the detail rows stored for one test parameter id, mapped to TestParameterDetail
        /// with no custom name pairs.
        /// </summary>
        public async Task<List<TestParameterDetail>> GetTestParameterDetail(int TestParameterId)
        {
            List<TestParameterDetail> TestParameterDetailDataList;
            try
            {
                TestParameterDetailDataList = (await clConnObj.ExecuteSQLAsync<TestParameterDetail>(_GetTestParameterDetail, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, TestParameterId.ToString())
                    )).ToList();

                if (TestParameterDetailDataList != null)
                {
                    return TestParameterDetailDataList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Updates one test parameter and returns the procedure's scalar as an int, with a null
        /// scalar becoming 0. Code, NormalRange and OrderIndex are not sent by this call, and the
        /// updating user id is read from CreatedUserId, so callers must put the acting user there.
        /// </summary>
        public async Task<int> ModifyTestParameter(TestParameter TestParameterData)
        {
            try
            {
                return Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_ModifyTestParameter, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, TestParameterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, TestParameterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, TestParameterData.Title),
                    clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, TestParameterData.Remark),
                    clConnObj.GetSqlParam("@rSampleId", SqlDbType.Int, TestParameterData.SampleId.ToString()),
                    clConnObj.GetSqlParam("@rClinicalUOM", SqlDbType.VarChar, TestParameterData.ClinicalUOM),
                    clConnObj.GetSqlParam("@rNumericFormat", SqlDbType.VarChar, TestParameterData.NumericFormat),
                    clConnObj.GetSqlParam("@rDefaultValue", SqlDbType.VarChar, TestParameterData.DefaultValue),
                    clConnObj.GetSqlParam("@rParameterValueTypeId", SqlDbType.Int, TestParameterData.ParameterValueTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, TestParameterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rListValueTypeId", SqlDbType.Int, TestParameterData.ListValueTypeId.ToString()),
                    clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.Int, TestParameterData.ServiceSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rLowerLimitText", SqlDbType.NVarChar, TestParameterData.LowerLimitText),
                clConnObj.GetSqlParam("@rUpperLimitText", SqlDbType.NVarChar, TestParameterData.UpperLimitText),
                    clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, TestParameterData.CreatedUserId.ToString())
                       ));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends each detail row marked Modified or Added to the modify procedure, using the row's
        /// own Id and TestParameterId; rows with any other status are skipped. Unlike
        /// CreateTestParameterDetails, it sends no display range, order index or obsolete flag. A
        /// list with no Modified or Added rows, including an empty list, returns false.
        /// </summary>
        public async Task<bool> ModifyTestParameterDetail(List<TestParameterDetail> TestParameterDetailDataList)
        {
            bool ReturnCode = false;
            try
            {
                foreach (TestParameterDetail item in TestParameterDetailDataList)
                {
                    // Added rows go through the same modify procedure as Modified ones, carrying
                    // whatever Id they hold.
                    if (item.TestParameterStatus == TestParameterStatus.Modified || item.TestParameterStatus == TestParameterStatus.Added)
                    {
                        // The procedure's scalar must be the text "1" for the row to count as
                        // written. Any other scalar text, or a null scalar, counts as false.
                        ReturnCode = Convert.ToString(await clConnObj.ExecuteSQLScalarAsync(_ModifyTestParameterDetail, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int, item.Id.ToString()),
                        clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int, item.TestParameterId.ToString()),
                        clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int, item.GenderId.ToString()),
                        clConnObj.GetSqlParam("@rAgeFrom", SqlDbType.Int, item.AgeFrom.ToString()),
                        clConnObj.GetSqlParam("@rAgeTo", SqlDbType.Int, item.AgeTo.ToString()),
                         clConnObj.GetSqlParam("@rMinimum", SqlDbType.Decimal, item.Minimum.ToString()),
                        clConnObj.GetSqlParam("@rMaximum", SqlDbType.Decimal, item.Maximum.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, item.Remark),
                        clConnObj.GetSqlParam("@rDiagnosisRemark", SqlDbType.VarChar, item.DiagnosisRemark),
                        clConnObj.GetSqlParam("@rRecommendationRemark", SqlDbType.VarChar, item.RecommendationRemark),
                         clConnObj.GetSqlParam("@rIsNormal", SqlDbType.Bit, item.IsNormal.ToString())
                    )) == "1";
                        // Stops at the first failing row; rows sent before it stay written as far
                        // as this method is concerned.
                        if (!ReturnCode)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            // True only when at least one row was sent and every row that was sent returned "1".
            return ReturnCode;
        }
        public void SaveTestParameterDatas(List<TestParameter> TestParameterList)
        {

            string sql = "[sOrderEntry].[pUpdateTestParameterById]";

            try
            {


                foreach (TestParameter data in TestParameterList)
                {
                    // The call is waited on, so its exceptions reach this catch block and the
                    // method returns only after the updates finish.
                    clConnObj.ExecuteSQLScalarAsyncWithOutputParameter(sql, CommandType.StoredProcedure, "", clConnObj.GetSqlParam("@rId", SqlDbType.Int, data.Id.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, data.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, data.Title),
                     clConnObj.GetSqlParam("@rRange", SqlDbType.VarChar, data.NormalRange),
                      clConnObj.GetSqlParam("@rUOM", SqlDbType.VarChar, data.ClinicalUOM)).GetAwaiter().GetResult();


                }
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }

        }
        /// <summary>
        /// Returns the DataSet the grid procedure gives for a test id and organisation through the
        /// synchronous getDataSet; the empty DataSet made first is replaced on success and is never
        /// returned on failure.
        /// </summary>
        public DataSet BindParameterGrid(int tid, int OrgId)
        {
            string sql = "[sOrderEntry].[pBindTestParameterGridImport]";
            DataSet ds = new DataSet();
            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rtid", SqlDbType.Int, tid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }

        /// <summary>
        /// Runs the save procedure for one test id, a text pid and an organisation through
        /// getDataSet and keeps no result; unlike SaveTestParametersN it runs synchronously.
        /// </summary>
        public void SaveTestParameters(int tid, string pid, int orgid)
        {
            // The bare block that follows only scopes the assignment and the try; it has no effect
            // at run time.
            string sql = "";
            {
                sql = "[sOrderEntry].[pSaveTestParametersByTestId]";

                try
                {

                    clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rtid", SqlDbType.Int, tid.ToString()), clConnObj.GetSqlParam("@rpid", SqlDbType.VarChar, pid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));

                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Asynchronous counterpart that sends the same three inputs to the New procedure through
        /// ExecuteDMLSQLAsync; failures surface when the returned Task is awaited.
        /// </summary>
        public async Task SaveTestParametersN(int tid, string pid, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pSaveTestParametersByTestIdNew]";

                try
                {

                    await clConnObj.ExecuteDMLSQLAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.Int, tid.ToString()), clConnObj.GetSqlParam("@rpid", SqlDbType.VarChar, pid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));

                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Sends the test id text and the organisation to the save procedure; the returned scalar
        /// is awaited and dropped, so callers learn only of success or an exception.
        /// </summary>
        public async Task SaveTests(string tid, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pSaveTestsAccordingStaticTest]";


                try
                {
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, tid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Same inputs and handling as SaveTests, aimed at the New procedure.
        /// </summary>
        public async Task SaveTestsN(string tid, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pSaveTestsAccordingStaticTestNew]";


                try
                {
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, tid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Passes testids through unchanged as VarChar; this class neither checks nor splits it.
        /// </summary>
        public async Task DeleteTests(string testids, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pDeleteTestsAccordingStaticTest]";


                try
                {
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, testids.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Mirrors DeleteTests with the parameter-deleting procedure, and the scalar result is
        /// dropped in the same way.
        /// </summary>
        public async Task DeleteParameters(string testids, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pDeleteParamtersAccordingStaticTest]";


                try
                {
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, testids.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        public async Task DeleteTestById(int tid, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pDeleteTestsById]";


                try
                {
                    await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, tid.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString()));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
            }
        }
        /// <summary>
        /// Returns the check procedure's scalar as an int for one test id within an organisation; a
        /// null scalar gives 0, and non-numeric text throws, which is logged and rethrown.
        /// </summary>
        public async Task<int> CheckAboutTests(int id, int orgid)
        {
            string sql = "";
            {
                sql = "[sOrderEntry].[pCheckAboutTestsById]";
                int result = 0;

                try
                {
                    result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rtid", SqlDbType.VarChar, id.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgid.ToString())));



                }
                catch (Exception exc)
                {
                    Log.Error(exc, exc.Message);
                    throw;
                }
                return result;
            }
        }
        #region TestParameter Excel
        /// <summary>
        /// Reads every row of the static parameter procedure for export, with no inputs, after
        /// setting three name pairs; ValueType is paired with ParameterValueType here but with
        /// ListValue in the two range exports below.
        /// </summary>
        public async Task<List<TestParameter>> ExportToExcelTestParameter()
        {
            TestParameter TestParameter = new TestParameter();
            List<TestParameter> TestParameterlist = new List<TestParameter>();
            string sql = "[sOrderEntry].[pStaticTestParameterGet]";
            try
            {
                clConnObj.customMapper<TestParameter>(new Dictionary<string, string>
                      {
                          { "SampleName", "Sample" },
                          { "ValueType", "ParameterValueType" },
                          { "ListValues", "ListValue" }
                      });

                TestParameterlist = (await clConnObj.ExecuteSQLAsync<TestParameter>(sql, CommandType.StoredProcedure)).ToList();

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return TestParameterlist;

        }
        #endregion
        #region from/to display parameters

        /// <summary>
        /// Returns the display-setting DataSet for one organisation from a synchronous call.
        /// </summary>
        public DataSet BindParametersToDisplay(int OrgId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sOrderEntry].[pBindTestParametersToDisplay]";


            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }
        /// <summary>
        /// Same pattern as BindParametersToDisplay, but it reads from a procedure in the
        /// sExamination schema.
        /// </summary>
        public DataSet BindDiagnosisParametersToDisplay(int OrgId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sExamination].[pDiagnosisParameterGet]";


            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }
        /// <summary>
        /// Runs the update procedure for one organisation and drops its scalar; nothing is returned
        /// to the caller.
        /// </summary>
        public async Task UpdateParametersToDisplay(int OrgId)
        {
            string sql = "";
            sql = "[sOrderEntry].[pUpdateTestParametersToDisplay]";


            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


        }
        /// <summary>
        /// Uses ExecuteNonQuerySQLAsync, which receives no CommandType here, whereas the scalar
        /// calls around it pass CommandType.StoredProcedure.
        /// </summary>
        public async Task UpdateDiagnosisParametersToDisplay(int OrgId)
        {
            string sql = "";
            sql = "[sOrderEntry].[pUpdateDiagnosisParametersToDisplay]";

            try
            {
                await clConnObj.ExecuteNonQuerySQLAsync(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


        }
        public async Task SaveParametersToDisplay(int OrgId, string str)
        {
            string sql = "";
            sql = "[sOrderEntry].[pSaveTestParametersToDisplay]";


            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rXML", SqlDbType.VarChar, str));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


        }
        public void SaveDiagnosisParametersToDisplay(int OrgId, string str)
        {
            string sql = "";
            sql = "[sOrderEntry].[pSaveDiagnosisParametersToDisplay]";


            try
            {
                clConnObj.ExecuteNonQuerySQL(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rXML", SqlDbType.VarChar, str));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }


        }
        public DataSet BindDiagnosisParametersToDisplayUser(long OrgId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sExamination].[pDiagnosisParameterUserGet]";


            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }
        /// <summary>
        /// Returns the drop-down DataSet for one organisation from a synchronous call.
        /// </summary>
        public DataSet BindDropDowns(int OrgId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sExamination].[pBindDropDowns]";


            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }
        public async Task SaveDiagnosisParametersToDisplayUser(int OrgId, string str, long userid)
        {
            string sql = "";
            sql = "[sOrderEntry].[pSaveDiagnosisParametersToDisplayUser]";


            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userid.ToString()), clConnObj.GetSqlParam("@rXML", SqlDbType.VarChar, str));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }
        /// <summary>
        /// Runs the per-user update for one organisation and user id and drops the scalar.
        /// </summary>
        public async Task UpdateDiagnosisParametersToDisplayUser(int OrgId, long userid)
        {
            string sql = "";
            sql = "[sOrderEntry].[pUpdateDiagnosisParametersToDisplayUser]";

            try
            {
                await clConnObj.ExecuteSQLScalarAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userid.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }
        /// <summary>
        /// Passes flag and id through as Int parameters without checking them; how they affect the
        /// result is decided by the procedure.
        /// </summary>
        public DataSet BindDropDownsUser(int flag, int id, int OrgId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sExamination].[pBindDropDownsUser]";

            try
            {
                ds = clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, flag.ToString()), clConnObj.GetSqlParam("@rId", SqlDbType.Int, id.ToString()));

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;

        }
        #endregion
        #region Parameter Details
        /// <summary>
        /// Returns the DataSet for a parameter id and flag straight from getDataSet; on failure the
        /// exception is logged and rethrown instead.
        /// </summary>
        public DataSet BindParameterDetails(int Flag, int ParameterId)
        {
            DataSet ds = new DataSet();
            string sql = "";
            sql = "[sExamination].[pBindParameterDetails]";


            try
            {
                return clConnObj.getDataSet(sql, clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, ParameterId.ToString()), clConnObj.GetSqlParam("@rFlag", SqlDbType.Int, Flag.ToString()));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }
        #endregion
        #region ExportToExcel
        /// <summary>
        /// Reads every static parameter with its ranges, with no inputs, after setting five name
        /// pairs, for example UCode to StaticCode and Diagnosis to DiagnosisRemark.
        /// </summary>
        public async Task<List<TestParameter>> ExportStaticParameterWithRange()
        {
            TestParameter TestParameter = new TestParameter();
            List<TestParameter> TestParameterlist = new List<TestParameter>();
            string sql = "[sOrderEntry].[pStaticTestParameterDetailGet]";
            try
            {
                clConnObj.customMapper<TestParameter>(new Dictionary<string, string>
                      {
                          { "UCode", "StaticCode" },
                          { "SampleName", "Sample" },
                            { "ValueType", "ListValue" },
                            {"Diagnosis","DiagnosisRemark" },
                            {"Recommendation","RecommendationRemark" },
                      });

                TestParameterlist = (await clConnObj.ExecuteSQLAsync<TestParameter>(sql, CommandType.StoredProcedure)).ToList();

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return TestParameterlist;
        }
        public async Task<List<TestParameter>> TestParameterDetailGetByOrgId(int OrgID)
        {
            TestParameter TestParameter = new TestParameter();
            List<TestParameter> TestParameterlist = new List<TestParameter>();
            string sql = "[sOrderEntry].[pTestParameterDetailGetByOrgId]";
            try
            {
                clConnObj.customMapper<TestParameter>(new Dictionary<string, string>
                      {
                          { "UCode", "StaticCode" },
                          { "SampleName", "Sample" },
                            { "ValueType", "ListValue" },
                            {"Diagnosis","DiagnosisRemark" },
                            {"Recommendation","RecommendationRemark" },
                      });

                TestParameterlist = (await clConnObj.ExecuteSQLAsync<TestParameter>(sql, CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rOrgID", SqlDbType.Int, OrgID.ToString()))).ToList();

            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return TestParameterlist;
        }
        #endregion
        #region Health Index

        /// <summary>
        /// Loads the health index DataSet for an organisation and user through getDataSetAsync,
        /// which, unlike getDataSet elsewhere in this class, is given CommandType.StoredProcedure
        /// explicitly.
        /// </summary>
        public async Task<DataSet> BindHealthIndexParameters(int OrgId, long UserId)
        {
            DataSet ds = new DataSet();
            string sql = "[sExamination].[pBindHealthIndexParameters]";

            try
            {
                ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;
        }
        /// <summary>
        /// Loads the health index details for one parameter id within an organisation, again
        /// through getDataSetAsync.
        /// </summary>
        public async Task<DataSet> GetParameterDetails(int OrgId, int ParameterId)
        {
            DataSet ds = new DataSet();
            string sql = "[sExamination].[pBindHealthIndexParameterDetailsById]";

            try
            {
                ds = await clConnObj.getDataSetAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int, ParameterId.ToString()));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
            return ds;
        }
        public async Task SaveHealthIndexParametersN(int OrgId, long UserId, string IndexParaemters)
        {
            string sql = "";
            sql = "[sExamination].[pSaveHealthIndexParametersN]";
            try
            {
                await clConnObj.ExecuteDMLSQLAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIndexParaemters", SqlDbType.VarChar, IndexParaemters));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }
        public async Task SaveParameterDetailN(int OrgId, long UserId, int IndexParameterId, string IndexParaemters)
        {
            string sql = "";
            sql = "[sExamination].[pSaveHealthIndexParametersDetailN]";
            try
            {
                await clConnObj.ExecuteDMLSQLAsync(sql, CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()), clConnObj.GetSqlParam("@rIndexParameterId", SqlDbType.Int, IndexParameterId.ToString()), clConnObj.GetSqlParam("@rIndexParaemters", SqlDbType.VarChar, IndexParaemters));
            }
            catch (Exception exc)
            {
                Log.Error(exc, exc.Message);
                throw;
            }
        }
        #endregion
    }
}
