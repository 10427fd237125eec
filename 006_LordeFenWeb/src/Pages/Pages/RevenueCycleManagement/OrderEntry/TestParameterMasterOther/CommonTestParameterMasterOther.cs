/*
 * Supplies dropdown items and save operations for a test parameter master screen, using the
 * connection strings injected at construction. Each fill method runs one query filtered by
 * IsObsolete = false, and most also filter by the current session's organisation id. Rows are
 * mapped to SelectListItem, so each query must return Value and Text columns. All fill methods
 * write into one shared Result field, so calls on the same instance affect each other's fallback
 * values. Save methods hand work to TestParameterDB or TestMasterDB. Every method logs exceptions
 * through Serilog and returns a fallback value instead of throwing.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.SessionHelper;
using System.Data;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    public class CommonTestParameterMasterOther
    {
        #region C'Tor
        /// <summary>
        /// Kept only so each data-access property below can build a new helper on demand.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Shared by every fill method. If a query throws, the caller gets whatever list the last
        /// successful fill on this instance left here, or an empty list if there was none.
        /// </summary>
        List<SelectListItem> Result = new List<SelectListItem>();

        public CommonTestParameterMasterOther(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        #endregion

        #region Private Variables

        /// <summary>
        /// Builds a new TestParameterDB on each access, so no connection or state carries over
        /// between save calls.
        /// </summary>
        public TestParameterDB DBObjTestParameterMaster
        {
            get
            {
                return new TestParameterDB(this.strConnectionString);
            }
        }


        /// <summary>
        /// Also returns a new instance on every access, so each GetSqlParam call and
        /// ExecuteSQLAsync call in one statement may use a different clConn object.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }

        /// <summary>
        /// Like the properties above, this builds a fresh data-access object on each read.
        /// </summary>
        TestMasterDB TestMasterDB
        {
            get
            {
                return new TestMasterDB(this.strConnectionString);
            }
        }
        #endregion

        #region Fill Dropdown
        public async Task<List<SelectListItem>> FillParameterValueTypeDropdown()
        {
            try
            {
                var query = SqlHelper.TestParameterMasterOther_FillParameterValueTypeDropdown;
                // Passed as the string "False" for a Bit parameter, so only rows that are not
                // marked obsolete are listed. The other fill methods use the same filter.
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillListValueTypeDropDown()
        {
            try
            {
                var query = SqlHelper.TestParameterMasterOther_FillListValueTypeDropDown;
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillSampleDropdown()
        {
            try
            {
                // Inline parameterised SQL. The aliases Value and Text match the SelectListItem
                // properties that ExecuteSQLAsync maps the rows onto.
                var query = "select Id as Value,Title as Text from sExamination.tSampleMaster where IsObsolete = @rIsObsolete";
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillGenderDropdown()
        {
            try
            {
                var query = "select Id as Value,Title as Text from sCommon.tGenderMaster where IsObsolete = @rIsObsolete";
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;


        }

        public async Task<List<SelectListItem>> FillServiceMainGroupDropdown()
        {
            try
            {
                var query = SqlHelper.TestParameterMasterOther_FillServiceMainGroupDropdown;
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                      clConnObj.GetSqlParam("@rOrgId1", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillServiceMainGroupDropdownTest()
        {
            try
            {
                var query = SqlHelper.FillServiceMainGroupDropdownTest;
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillListTypeDropdown()
        {
            try
            {
                // Uses the same query and the same single parameter as
                // FillParameterValueTypeDropdown, so both methods return the same items.
                var query = SqlHelper.TestParameterMasterOther_FillParameterValueTypeDropdown;
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillNoramalRangeDropdown()
        {
            try
            {
                var query = SqlHelper.TestParameterMasterOther_FillNoramalRangeDropdown;
                bool isObsolete = false;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        /// <summary>
        /// Id selects the service main group whose subgroups are listed. It is usually the value
        /// picked in FillServiceMainGroupDropdown.
        /// </summary>
        public async Task<List<SelectListItem>> LoadSubgroupDropDown(int Id)
        {
            try
            {
                bool isObsolete = false;
                var query = SqlHelper.OrderEntry_FillSubGroupMasterDropdown;

                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                        System.Data.CommandType.Text,
                        clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rServiceMainGroupId", System.Data.SqlDbType.Int, Id))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<List<SelectListItem>> FillTestMasterDropDown()
        {
            try
            {
                var query = SqlHelper.TestMasterOther_FillTestMasterDropDown;
                bool isObsolete = false;


                Result = (await clConnObj.ExecuteSQLAsync<SelectListItem>(query,
                      System.Data.CommandType.Text,
                      clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isObsolete.ToString()),
                      clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()))).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            return Result;
        }
        #endregion

        #region Add/Edit Test Parameter 
        /// <summary>
        /// Returns the data layer's success flag. It returns false if that call throws, so the
        /// caller cannot tell a reported failure from an exception.
        /// </summary>
        public async Task<bool> CreateTestParameterDetails(long testParameterId, List<TestParameterDetail> testParameterMasterOtherList)
        {
            bool result = false;
            try
            {
                result = await DBObjTestParameterMaster.CreateTestParameterDetails(testParameterId, testParameterMasterOtherList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return result;

        }

        /// <summary>
        /// Returns the int from CreateTestParameter widened to long; for example, a returned 42
        /// becomes 42L. It returns 0 when an exception is caught.
        /// </summary>
        public async Task<long> CreateOrUpdateTestParameter(TestParameter testParameterData)
        {
            long Result = 0;

            try
            {
                // Calls only CreateTestParameter, whatever the method name suggests, so any update
                // behaviour depends on that data-layer method.
                int value = await DBObjTestParameterMaster.CreateTestParameter(testParameterData);
                Result = value;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return Result;
        }

        public async Task<int> ModifyTestParameter(TestParameter testParameterData)
        {
            try
            {
                int result;
                var value = await DBObjTestParameterMaster.ModifyTestParameter(testParameterData);
                result = value;
                // result is already an int, so this conversion does not change the value.
                return Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // -1 tells the caller that an exception was caught, as distinct from any count the
                // data layer returns.
                return -1;
            }
        }

        /// <summary>
        /// Links one test parameter to one test master. It runs synchronously, unlike the other
        /// methods here.
        /// </summary>
        public bool CreateTestDetails(int testMasterId, long testParameterId)
        {

            bool Result = false;

            try
            {
                List<TestMasterDetails> listItem = new List<TestMasterDetails>();

                listItem.Add(new TestMasterDetails()
                {
                    TestMasterId = testMasterId,
                    TestParameterId = Convert.ToInt32(testParameterId),
                    IsObsolete = false,
                    OrgId = SecuritySession.UserProfile.OrgId,
                });

                // Sends a one-item list, so each call writes a single detail row for testMasterId.
                Result = TestMasterDB.CreateTestDetails(testMasterId, listItem);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            return Result;
        }
        #endregion
    }
}
