/*
 * Reads and writes test master records and their detail rows by calling stored procedures in the
 * sOrderEntry schema. Every public method follows the same path: it builds a SqlParameter array
 * through clConnObj.GetSqlParam, passes it to ExecuteSQLScalar, ExecuteSQL<T> or getDataSet, and
 * returns the converted result. Any exception is logged through Serilog and rethrown, so callers
 * see the original failure. Apart from the connection options there is no shared state, and each
 * method stands alone. The one link between calls is that CreateTestDetails takes the parent test
 * id as a separate argument and stamps it onto every detail row it inserts.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    #region GENERATED CODE: DATA ACCESS CLASS :: TestMasterDB
    /// <summary>
    /// Holds nothing but the injected connection options, so one instance can serve any number of
    /// calls without carrying data between them.
    /// </summary>
    public class TestMasterDB
    {

        /// <summary>
        /// Handed unchanged to every clConn built by clConnObj.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private const string _CreateTestMaster = "sOrderEntry.pTestMasterAdd";
        private const string _CreateTestDetails = "sOrderEntry.pTestDetailAdd";
        private const string _GetTestMaster = "sOrderEntry.pTestMasterGet";
        /// <summary>
        /// Names the same procedure as _GetTestMaster, so the parameterless and parameterised
        /// lookups differ only in the arguments they send.
        /// </summary>
        private const string _GetByNameTestMaster = "sOrderEntry.pTestMasterGet";
        private const string _ModifyTestMaster = "sOrderEntry.pTestMasterModify";
        private const string _ModifyTestDetail = "sOrderEntry.pTestDetailModify";
        #region Constructor
        public TestMasterDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property constructs a fresh clConn. CreateTestMaster, for example,
        /// reads it ten times: nine times to build parameters and once to execute.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion

        #region GENERATED CODE: TestMaster METHOD :: CreateTestMaster
        /// <summary>
        /// This function is used to create new TestMaster Entity
        /// </summary>
        /// <param name="TestMasterData">Entity Object having value to be inserted in TestMaster table</param>
        /// <returns>Identity Value</returns>
        public int CreateTestMaster(TestMaster TestMasterData)
        {
            // Returned as 0 only when the scalar converts to 0. Convert.ToInt32 turns a null
            // object into 0, while any exception is rethrown rather than returned.
            int Flag = 0;

            try
            {

                // Values are passed as text and converted to the stated SqlDbType by GetSqlParam.
                // Booleans become "True" or "False" through ToString, and Id is sent even on
                // create.
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,TestMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,TestMasterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,TestMasterData.Code),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,TestMasterData.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,TestMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.Int,TestMasterData.ServiceSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt,TestMasterData.CreatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrderIndex", SqlDbType.SmallInt,TestMasterData.OrderIndex),
                    clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit,TestMasterData.IsForOPD.ToString())};


                // The procedure's scalar result is treated as the identity of the new row.
                Flag = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateTestMaster, param));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
            return Flag;
        }
        #endregion

        /// <summary>
        /// Sends one insert call per detail row, in list order, all tied to the given TestMasterId.
        /// An empty list makes no calls and returns true. The loop stops at the first call that
        /// returns -1, and rows already inserted are not undone here. With three details where the
        /// second returns -1, the first stays inserted, the third is never sent, and the method
        /// returns false.
        /// </summary>
        public bool CreateTestDetails(int TestMasterId, List<TestMasterDetails> TestDetailDataList)
        {
            bool _flag = true;
            try
            {
                foreach (TestMasterDetails Details in TestDetailDataList)
                {
                    SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rTestMasterId", SqlDbType.Int,TestMasterId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,Details.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,Details.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@TestParameterId", SqlDbType.Int,Details.TestParameterId.ToString()),
                      };

                    // Only -1 counts as failure; any other result, including 0, lets the loop
                    // continue.
                    if (Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateTestDetails, param)) == -1)
                    {
                        _flag = false;
                        break;
                    }

                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _flag;
        }

        #region GENERATED CODE: TestMaster METHOD :: GetTestMaster
        /// <summary>
        /// This function is used to fetch  TestMaster Entity
        /// </summary>
        /// <returns>List of TestMaster Entity Object</returns>
        public List<TestMaster> GetTestMaster()
        {
            // This empty list is replaced by the query result whenever the call succeeds.
            List<TestMaster> listTestMaster = new List<TestMaster>();
            try
            {
                listTestMaster = clConnObj.ExecuteSQL<TestMaster>(_GetTestMaster);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        public List<TestMaster> GetTestMaster(string TestMasterCode, string prescriptionName)
        {
            List<TestMaster> listTestMaster = new List<TestMaster>();
            try
            {
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,"0"),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,TestMasterCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, prescriptionName)
                       };
                listTestMaster = clConnObj.ExecuteSQL<TestMaster>(_GetByNameTestMaster, param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        #endregion

        #region GENERATED CODE: TestMaster METHOD :: GetByNameTestMaster
        /// <summary>
        /// This function is used to fetch  TestMaster Entity
        /// </summary>
        /// <returns>First matching TestMaster Entity Object</returns>
        public TestMaster GetByNameTestMaster(string TestMasterCode, int OrgId)
        {
            // FirstOrDefault yields null when no row matches, so this placeholder object is
            // discarded and callers must handle a null result. When several rows match, only the
            // first is kept.
            var listTestMaster = new TestMaster();
            try
            {
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,"0"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,TestMasterCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "")
                       };
                listTestMaster = clConnObj.ExecuteSQL<TestMaster>(_GetByNameTestMaster, param).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        #endregion

        /// <summary>
        /// Calls pTestParameterMasterGetById with the parameter id, organisation and flag forwarded
        /// unchanged, plus a fixed id of "0" and an empty title.
        /// </summary>
        public List<TestMaster> GetTestParameterMasterByName(int ParameterId, int OrgId,int flag)
        {
            List<TestMaster> listTestMaster = new List<TestMaster>();
            try
            {
                SqlParameter[] param = {
                   clConnObj.GetSqlParam("@rId", SqlDbType.Int,"0"),
                    clConnObj.GetSqlParam("@rParameterId", SqlDbType.Int,ParameterId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFlag", SqlDbType.Int,flag.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "")
                       };
                listTestMaster = clConnObj.ExecuteSQL<TestMaster>("[sOrderEntry].[pTestParameterMasterGetById]", param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        #region GENERATED CODE: TestMaster METHOD :: GetByNameTestMasterDS
        /// <summary>
        /// This function is used to fetch  TestMaster Entity
        /// </summary>
        /// <returns>DataSet of TestMaster rows</returns>
        public DataSet GetByNameTestMasterDS(string TestMasterCode, int OrgId)
        {
            // Sends the same parameters as GetByNameTestMaster but returns the raw DataSet with
            // all result tables instead of mapped entities.
            DataSet listTestMaster = new DataSet();
            try
            {
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,"0"),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,TestMasterCode),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "")
                       };
                listTestMaster = clConnObj.getDataSet(_GetByNameTestMaster, param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        #endregion

        public List<TestMaster> GetTestMasterList(TestMaster TestMasterData)
        {
            List<TestMaster> listTestMaster = new List<TestMaster>();
            try
            {
                // Maps result column names to TestMaster property names, so the TestId, TestCode
                // and TestName columns fill Id, Code and Title. The map is handed to clConnObj
                // before the query runs.
                var customMap = new Dictionary<string, string>
                {
                    { "TestId", "Id" },
                    { "TestCode", "Code" },
                    { "TestName", "Title" }
                };
                clConnObj.customMapper<TestMaster>(customMap);
                // Id, MainGroupId and ServiceSubGroupId are sent as VarChar text of their numbers,
                // so an Id of 12 travels as "12". IsForOPD is the only bit parameter here.
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.VarChar,TestMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,TestMasterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rServiceMainGroupId", SqlDbType.VarChar,TestMasterData.MainGroupId.ToString()),
                    clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.VarChar,TestMasterData.ServiceSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,TestMasterData.Code),
                    clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit,TestMasterData.IsForOPD.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,TestMasterData.Title),
                       };
                listTestMaster = clConnObj.ExecuteSQL<TestMaster>("[sOrderEntry].[pTestMasterListGet]", param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        
        /// <summary>
        /// Asks pCheckEditTestMaster whether the test with this id may be edited. Convert.ToBoolean
        /// reads a nonzero number as true and zero or null as false.
        /// </summary>
        public bool CheckEditTestMaster(int Id)
        {
            bool _flag = false;
            var listTestMaster = new List<TestMaster>();
            try
            {

                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,Id.ToString()),
                       };
                _flag = Convert.ToBoolean(clConnObj.ExecuteSQLScalar("[sOrderEntry].[pCheckEditTestMaster]", param));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return _flag;
        }

        #region GENERATED CODE: TestDetail METHOD :: GetTestDetail
        /// <summary>
        /// This function is used to fetch  TestDetail Entity
        /// </summary>
        /// <returns>List of TestMasterDetails Entity Object</returns>
        public List<TestMasterDetails> GetTestDetail(int TestMasterId)
        {
            // Returns every detail row that pTestDetailGet yields for the given parent test id; an
            // empty list means no rows.
            List<TestMasterDetails> listTestMaster = new List<TestMasterDetails>();
            try
            {

                SqlParameter[] param = {
                    clConnObj.GetSqlParam("@rTestMasterId", SqlDbType.Int,TestMasterId.ToString())
                       };
                listTestMaster = clConnObj.ExecuteSQL<TestMasterDetails>("[sOrderEntry].[pTestDetailGet]", param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return listTestMaster;
        }
        #endregion

        #region GENERATED CODE: TestMaster METHOD :: ModifyTestMaster
        /// <summary>
        /// This function is used to update TestMaster Entity
        /// </summary>
        /// <param name="TestMasterData">Entity Object having value to be updated in TestMaster table</param>
        /// <returns>Result of the update</returns>
        public bool ModifyTestMaster(TestMaster TestMasterData)
        {
            // The updating user's id is read from CreatedUserId and sent as @rUpdatedUserID, so
            // callers must set that property to the user making the change. Code and OrderIndex
            // are not sent on update.
            bool Flag = false;
            try
            {

                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,TestMasterData.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,TestMasterData.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar,TestMasterData.Title),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,TestMasterData.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit,TestMasterData.IsForOPD.ToString()),
                    clConnObj.GetSqlParam("@rServiceSubGroupId", SqlDbType.Int,TestMasterData.ServiceSubGroupId.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt,TestMasterData.CreatedUserId.ToString()),
                        };


                // The scalar is converted with Convert.ToBoolean, so a nonzero number or the
                // string "True" gives true.
                Flag = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_ModifyTestMaster, param));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Flag;
        }
        #endregion

        #region GENERATED CODE: TestMaster METHOD :: ModifyTestDetail
        /// <summary>
        /// This function is used to Update TestDetail Entities
        /// </summary>
        /// <param name="TestDetailDataList">Entity Objects having values to be updated in TestDetail table</param>
        /// <returns>Result of the last update</returns>
        public bool ModifyTestDetail(List<TestMasterDetails> TestDetailDataList)
        {
            // Only rows whose TestDetailStatus is Modify or Delete reach the database; all other
            // rows are skipped. Flag is overwritten by each call, so the return value reflects
            // only the last row sent, and it stays false if no row qualifies. For rows [Modify
            // returning 1, Add, Delete returning 0], the Add row is skipped and the method returns
            // false.
            bool Flag = false;
            try
            {
                foreach (TestMasterDetails Details in TestDetailDataList)
                {
                    if (Details.TestDetailStatus == Core.Business.RevenueCycleManagementBE.TestDetailStatus.Modify
                        || Details.TestDetailStatus == Core.Business.RevenueCycleManagementBE.TestDetailStatus.Delete)
                    {
                        // The parent id goes in as @rTestId, and both deletions and modifications
                        // use the same parameter set, carrying IsObsolete as it stands on the row.
                        SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,Details.TestDetailId.ToString()),
                        clConnObj.GetSqlParam("@rTestId", SqlDbType.Int,Details.TestMasterId.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,Details.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rIsForOPD", SqlDbType.Bit,Details.IsForOPD.ToString()),
                    clConnObj.GetSqlParam("@rTestParameterId", SqlDbType.Int,Details.TestParameterId.ToString()),
                        };
                        Flag = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_ModifyTestDetail, param));
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return Flag;
        }
        #endregion
        public DataSet GetByNameTestMasterDB(string tests, int OrgId)
        {
            TestMaster listTestMaster = new TestMaster();
            DataSet ds = new DataSet();
            string SP_Name = "sOrderEntry.pTestMasterGetNEW";
            try
            {
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,"0"),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar,tests),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "")
                       };
                ds = clConnObj.getDataSet(SP_Name, param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }

        /// <summary>
        /// Runs pSaveTestMasterData once per entry with its id, code and title, and discards
        /// whatever rows each call returns. An empty list makes no calls. If one call throws,
        /// entries saved before it remain saved, and later ones are not attempted.
        /// </summary>
        public void SaveTestMasterDatas(List<TestMaster> TestMasterList)
        {
            string SP_Name = "sOrderEntry.pSaveTestMasterData";
            try
            {
                foreach (TestMaster lst in TestMasterList)
                {
                    SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int,lst.Id.ToString()),
                        clConnObj.GetSqlParam("@rTestCode", SqlDbType.VarChar,lst.Code),
                        clConnObj.GetSqlParam("@rTestName", SqlDbType.VarChar,lst.Title)
                    };
                    clConnObj.ExecuteSQL<TestMaster>(SP_Name, param);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the DataSet from pBindStaticTestForImport for one organisation, passing the
        /// organisation id as its only parameter.
        /// </summary>
        public DataSet BindTestGrid(int OrgId)
        {
            DataSet ds = new DataSet();
            string SP_Name = "[sOrderEntry].[pBindStaticTestForImport]";
            try
            {
                SqlParameter[] param = {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString())
                       };
                ds = clConnObj.getDataSet(SP_Name, param);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
          /// <summary>
          /// Uses the getDataSet overload without parameters, so the procedure runs with no
          /// organisation filter passed from here.
          /// </summary>
          public DataSet BindStaticTestGrid()
        {
            DataSet ds = new DataSet();
            string SP_Name = "[sOrderEntry].[pBindStaticTestAssigned]";
            try
            {
              
                ds = clConnObj.getDataSet(SP_Name);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                throw;
            }
            return ds;
        }
       
    }
    #endregion
}
