/*
 * Loads one test master for editing and saves the changes back. The id arrives encoded in the
 * query string; OnGet decodes it, fetches the record and its detail rows, and fills the two
 * drop-downs. OnPost checks edit permission and model state, and refuses to mark a record obsolete
 * while other data still refers to it. It then saves through the same database call the create
 * page uses, with the record id set. Every outcome of the post is a redirect, to the index on
 * success and back to this page otherwise, so the form is always reloaded from the database.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in the constructor from the update permission. OnPost refuses to save when it is
        /// false.
        /// </summary>
        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region Properties


        [BindProperty]
        public long StaticTestId { get; set; }
        [BindProperty, Required]
        public int TestMasterId { get; set; }
        [BindProperty]
        public string StaticTestName { get; set; }
        [BindProperty, Required]
        public string CodeUpdate { get; set; }
        [BindProperty, Required]
        public string Title { get; set; }
        [BindProperty]
        public int MainGroupId { get; set; }
        [BindProperty, Required]
        public int ServiceSubGroupId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int OrderIndex { get; set; }

        [BindProperty]
        public bool IsForOPD { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }
        public List<SelectListItem> ddlSubGroup { get; set; }
        public List<SelectListItem> _SubMainGroup { get; set; }
        [BindProperty]
        public List<TestMasterDetails> TestMasterDataList { get; set; }
        /// <summary>
        /// The session organisation, captured when the model is constructed.
        /// </summary>
        public int OrgId = SecuritySession.UserProfile.OrgId;

        #endregion
        /// <summary>
        /// Permission is resolved here, so AllowEdit is known before any handler runs. A failure in
        /// this block is logged and leaves AllowEdit false, which makes every post be refused.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public CommonTestMaster _Common
        {
            get
            {
                return new CommonTestMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.OrderEntry.TestMaster, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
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
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The incoming value is encoded. If the decoded text is not a number,
                // Convert.ToInt32 throws and the catch redirects to the index with "Record Not
                // Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                // For an id of 0 or below no record is fetched, and the page renders with empty
                // fields.
                if (Convert.ToInt32(Id) > 0)
                {
                    // A null from GetByNameTestMaster makes the next line throw, which also ends
                    // in the Record Not Found redirect.
                    Core.Business.RevenueCycleManagementBE.TestMaster TestObj = _Common.GetByNameTestMaster(Id, SecuritySession.UserProfile.OrgId);
                    CodeUpdate = TestObj.Code;
                    Title = TestObj.Title;
                    IsObsolete = TestObj.IsObsolete;
                    TestMasterId = TestObj.Id;
                    // The record's StaticTestCode is only displayed; OnPost does not send it back.
                    StaticTestName = TestObj.StaticTestCode;
                    ServiceSubGroupId = TestObj.ServiceSubGroupId;
                    MainGroupId = TestObj.MainGroupId;
                    OrderIndex = TestObj.OrderIndex;
                    IsForOPD = TestObj.IsForOPD;
                    // The detail rows for this test are loaded by its id for display.
                    TestMasterDataList = testMasterDB.GetTestDetail(TestMasterId);
                    ddlMainGroup = await _Common.FillEmployeeSubTyprGroupMaster();
                    // Sub groups are loaded for the record's main group, so the saved sub group
                    // can show as selected.
                    ddlSubGroup = await _Common.LoadEmployeeSubgroupId(MainGroupId);
                }
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {


                // Non-numeric input leaves _SubMainGroup null, and the JSON body is then null.
                _SubMainGroup = await _Common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(_SubMainGroup);
        }
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Permission is checked before validation, so a user without edit rights never reaches
            // the save.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                // Invalid input redirects back to this page with the id re-encoded. OnGet then
                // reloads the stored values, so the user's unsaved edits are not kept.
                return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(TestMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {

                if (ModelState.IsValid)
                {
                    bool IsMovePatient = false;
                    #region check IsObsolete sholud not associated with patients
                    // The reference check runs only when the record is being set obsolete. Keeping
                    // the record active, or making it active again, skips the check.
                    if (IsObsolete)
                    {
                        IsMovePatient = await IsReferedInTransaction(Convert.ToInt32(TestMasterId));
                        if (IsMovePatient)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(TestMasterId.ToString()), hdnNavId = hdnNavId });
                        }
                    }
                    #endregion
                    Core.Business.RevenueCycleManagementBE.TestMaster obj = new Core.Business.RevenueCycleManagementBE.TestMaster();
                    obj.Id = TestMasterId;
                    obj.OrgId = SecuritySession.UserProfile.OrgId;
                    obj.Code = CodeUpdate;
                    obj.Title = Title;
                    obj.IsObsolete = IsObsolete;
                    obj.ServiceSubGroupId = ServiceSubGroupId;
                    obj.CreatedUserId = SecuritySession.UserProfile.UserId;
                    obj.OrderIndex = Convert.ToInt16(OrderIndex);
                    obj.IsForOPD = IsForOPD;
                    // The same call the create page uses, but obj.Id now carries TestMasterId. A
                    // positive result is treated as saved.
                    int Result = testMasterDB.CreateTestMaster(obj);
                    string Audit = string.Empty;
                    if (Result > 0)
                    {
                        // Same per-organisation keys as on the create page, so the cached test
                        // lists reflect the edit.
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_LoadTestDropDownListsNg");
                        cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_TestDrpDownListsNg");
                        TempData["Message"] = "Saved Successfully";

                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                            SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestMaster, "Save", 0, "Saved",
                            3, 2023,
                            false, false);

                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Saving Data";
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlMainGroup = await _Common.FillEmployeeSubTyprGroupMaster();
            ddlSubGroup = await _Common.LoadEmployeeSubgroupId(MainGroupId);
            // The failed-save and exception paths both end here. The exception path sets no
            // message of its own, and the page reloads the stored record.
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(TestMasterId.ToString()), hdnNavId = hdnNavId });
        }
        /// <summary>
        /// Asks the shared utility layer whether any other row refers to this test master row,
        /// identified by table enum and row id. Errors are logged and reported as false, so the
        /// caller then treats the record as unreferenced.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {
                CommonUtility obj = new CommonUtility();
                obj.TableEnumValue = TableEnum.sOrderEntry_tTestMaster;
                obj.IsScreenNameReturn = false;
                obj.TableRowId = Convert.ToInt32(tableRowId);
                isRefferred = await _CommonDB.CheckForReferalIntigrity(obj);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return isRefferred;
        }
    }
}
