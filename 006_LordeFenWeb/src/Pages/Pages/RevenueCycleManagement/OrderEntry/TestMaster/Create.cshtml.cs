/*
 * Backs the page that adds a test master record, and supplies the lookup queries that the other
 * test master pages reuse. CommonTestMaster runs the main-group and sub-group drop-down queries
 * and the single-record fetch against the connection options it is given; CreateModel builds a new
 * one on each property access. On GET the page loads the main groups, and the browser then calls
 * the EmployeeSubGroup handler with a chosen main group to get its sub groups as JSON. On POST the
 * bound fields become a TestMaster object that is saved. After a successful save, two
 * per-organisation cache entries are dropped, an audit entry is written and the user is redirected
 * to the index.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;


namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestMaster
{
    /// <summary>
    /// Query helper that holds the connection options and a Result list. The two drop-down methods
    /// overwrite that list on success and return it unchanged on failure.
    /// </summary>
    public class CommonTestMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// A new connection helper is built on every read, so each query gets its own object made
        /// from the stored options.
        /// </summary>
        private Core.Common.clConn clConnObj
        { get { return new Core.Common.clConn(strConnectionString); } }

        /// <summary>
        /// Starts empty, so when a drop-down query throws on a fresh instance the caller gets an
        /// empty list rather than null.
        /// </summary>
        List<SelectListItem> Result = new List<SelectListItem>();
        public CommonTestMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns the service main groups for the logged-in user's organisation as Value/Text
        /// pairs ordered by OrderIndex. Errors are logged and swallowed, never thrown to the
        /// caller.
        /// </summary>
        public async Task<List<SelectListItem>> FillEmployeeSubTyprGroupMaster()
        {
            try
            {
                string sqlCommandText = "select Id as Value,Title as [Text] from [HMM].[uDropDown](NULL,'ServiceMainGroup',DEFAULT,@rOrgId) order by OrderIndex";
                bool rValue = false;
                // The organisation id is read from the session profile, so this can only run for a
                // logged-in user.
                var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCommandText, CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rValue.ToString()),
                clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
            });
                Result = resultData.ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<List<SelectListItem>> LoadEmployeeSubgroupId(int Id)
        {
            try
            {
                bool rValue = false;
                string sqlCommandText = "select Id as Value,Title as [Text] from [HMM].[uServiceSubGroup] (NULL,@rIsObsolete,@rOrgId,@rServiceMainGroupId,NULL) order by OrderIndex";
                var resultData = await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlCommandText, CommandType.Text, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rValue.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rServiceMainGroupId",SqlDbType.Int,Id),
                });
                Result = resultData.ToList();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Fetches one test master through the sOrderEntry.pTestMasterGet procedure by id and
        /// organisation, with empty code and title filters. It returns the first row, or null when
        /// no row comes back. Unlike the drop-down methods it logs and rethrows, so callers must
        /// handle failures themselves.
        /// </summary>
        public Core.Business.RevenueCycleManagementBE.TestMaster GetByNameTestMaster(string Id, int OrgId)
        {
            Core.Business.RevenueCycleManagementBE.TestMaster TestMasterObj = new();

            try
            {
                TestMasterObj = clConnObj.ExecuteSQL<Core.Business.RevenueCycleManagementBE.TestMaster>("sOrderEntry.pTestMasterGet",
                           new SqlParameter[]
                           {
                        clConnObj.GetSqlParam("@rId", SqlDbType.Int , Id.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,OrgId.ToString()),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, string.Empty),
                        clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, string.Empty)
                           }).FirstOrDefault();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            if (TestMasterObj != null)
            {
                return TestMasterObj;
            }

            return null;
        }
    }

    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string StaticTestName { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }
        [BindProperty]
        public int TestMainGroupId { get; set; }
        [BindProperty]
        public int TestSubGroupId { get; set; }
        [BindProperty]
        public bool IsForOPD { get; set; }

        public List<SelectListItem> ddlTestMainGroup { get; set; }
        public List<SelectListItem> ddlTestSubGroup { get; set; }
        public List<SelectListItem> _SubMainGroup { get; set; }
        /// <summary>
        /// Read from the session once, when the model is constructed, and used as the owning
        /// organisation of the new record.
        /// </summary>
        public int OrgId = SecuritySession.UserProfile.OrgId;
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection options are rebuilt from configuration here and used by every
                // helper property below. A failure anywhere in this block is only logged and the
                // page is still constructed.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestMaster, strConnectionString);
                // The navigation id comes from the query string and is carried through the
                // redirect back to the index.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each read creates a new helper, so no query results are shared between calls.
        /// </summary>
        public CommonTestMaster _Common
        {
            get
            {
                return new CommonTestMaster(strConnectionString);
            }
        }

        public TestMasterDB testMasterDB
        {
            get
            {
                return new TestMasterDB(strConnectionString);
            }
        }
        public CommonUtilityDB _CommonDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }
        public async Task<IActionResult> OnGet()
        {
            try
            {
                // A failed load leaves the drop-down unset and shows an error message on the
                // rendered page.
                ddlTestMainGroup = await _Common.FillEmployeeSubTyprGroupMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading Data";
            }
            return Page();
        }
        /// <summary>
        /// AJAX handler that converts MainGroupId to int and returns that group's sub groups as
        /// JSON. If the conversion throws, ddlTestSubGroup stays unset and the JSON body is null.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {
                ddlTestSubGroup = await _Common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlTestSubGroup);
        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Invalid input only sets the message here. The code then falls through to refill the
            // drop-downs and redisplay the form with the posted values.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
            }
            try
            {
                if (ModelState.IsValid)
                {
                    Core.Business.RevenueCycleManagementBE.TestMaster obj = new Core.Business.RevenueCycleManagementBE.TestMaster();
                    obj.OrgId = OrgId;
                    obj.Code = Code;
                    obj.Title = Title;
                    obj.ServiceSubGroupId = TestSubGroupId;
                    obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767;
                    // the catch then shows the create error.
                    obj.OrderIndex = Convert.ToInt16(OrderIndex);
                    obj.IsForOPD = IsForOPD;
                    int Result = testMasterDB.CreateTestMaster(obj);

                    string Audit = string.Empty;

                    // A positive return from CreateTestMaster counts as success; zero or a
                    // negative value shows the error message.
                    if (Result > 0)
                    {
                        // Each key is the organisation id plus a suffix. For example, org 5
                        // removes "5_LoadTestDropDownListsNg", so the cached test lists for that
                        // organisation are rebuilt and include the new record.
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadTestDropDownListsNg");
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_TestDrpDownListsNg");
                        TempData["Message"] = "Created Successfully";

                        // The audit entry is written only after a successful save, and before the
                        // redirect.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestMaster, "Save", 0, "Saved",
                            3, 2023,
                            false, false);

                        // Redirecting after the save keeps hdnNavId, so the index opens under the
                        // same navigation.
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Creating Data";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Creating Data";
            }
            // Reached on invalid input, a failed save or an exception. Both lists are reloaded,
            // with sub groups for the posted TestMainGroupId, so the redisplayed form keeps the
            // user's selections.
            ddlTestMainGroup = await _Common.FillEmployeeSubTyprGroupMaster();
            ddlTestSubGroup = await _Common.LoadEmployeeSubgroupId(TestMainGroupId);
            return Page();
        }
    }
}
