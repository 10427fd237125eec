/*
 * Backs a page that lists test master records filtered by code, title, main group and sub group,
 * saves edits to that list, and exports it as a spreadsheet file. The constructor reads hdnNavId
 * from the query string, resolves the connection strings, sets the screen title and sets the edit
 * permission. OnGet, OnPost and the export handler all call SearchClick, which rebuilds the list
 * and both dropdowns from the bound filter fields and writes an audit entry. The two dropdown
 * loaders share the Result field. Exceptions are logged through Serilog and not rethrown, so a
 * failing step leaves properties at whatever they held.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using System.Data;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestMasterUpdate
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        /// <summary>
        /// Replaced in the constructor by the result of getconnectionstring. Every data access
        /// object built below uses this value.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;

        [BindProperty]
        public string? Title { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? Code { get; set; }

        public int Id { get; set; }

        [BindProperty]
        public int ServiceSubGroupId { get; set; }
        [BindProperty]
        public int MainGroupId { get; set; }
        /// <summary>
        /// Filled only by OnGetEmployeeSubGroup. It is returned as JSON, including when that
        /// handler fails.
        /// </summary>
        [BindProperty]
        public List<SelectListItem>? _SubMainGroup { get; set; }

        public List<SelectListItem> ddlSubGroup { get; set; }
        public List<SelectListItem> ddlMainGroup { get; set; }
        /// <summary>
        /// Both dropdown loaders overwrite this on success. When a query throws, the loader returns
        /// whatever an earlier call left here, which starts as an empty list.
        /// </summary>
        private List<SelectListItem> Result = new List<SelectListItem>();
        [BindProperty]
        public List<LordeFen.Core.Business.RevenueCycleManagementBE.TestMaster> TestMasterList { get; set; }
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // Must run before SetScreenTitle, which reads strConnectionString.
                strConnectionString =getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestMasterUpdate, strConnectionString);
                // If this throws, the exception is logged and AllowEdit stays false, so saving is
                // refused.
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {

            try
            {
                // Saving is gated on the OrderEntry task's Update permission, not on a permission
                // tied to this screen.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.OrderEntry, PermissionType.Update);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access builds a new instance; nothing is cached between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestMasterDB testMasterDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA.TestMasterDB(strConnectionString);
            }
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task OnGet()
        {
            try
            {
                await SearchClick();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        public async Task OnPost()
        {
            try
            {
                // A Save field in the form marks a save. Any other post is treated as a filter
                // search.
                if (Request.Form["Save"].Count > 0)
                {
                    // Without permission, or with an empty or missing posted list, nothing is
                    // saved and SearchClick is not run, so the dropdowns stay unset for that
                    // response.
                    if (AllowEdit && TestMasterList != null && TestMasterList.Count > 0)
                    {


                        // Runs before the audit entry and the message. If it throws, the catch
                        // logs the error and no success message is set.
                        testMasterDB.SaveTestMasterDatas(TestMasterList);
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20258, "Save", 0, "Saved"
                            , 3
                            , 2023
                            , false
                            , false
                            , null);
                        TempData["Message"] = "Saved Successfully";
                        // Reloads from storage so the page shows the saved values with the current
                        // filters.
                        await SearchClick();

                    }
                }
                else
                {
                    await SearchClick();
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task SearchClick()
        {
            try
            {
                // Builds the filter object. Null text becomes an empty string and group ids of
                // zero or less become 0; for example, a MainGroupId of -3 is sent as 0.
                LordeFen.Core.Business.RevenueCycleManagementBE.TestMaster calcEntrySub = new LordeFen.Core.Business.RevenueCycleManagementBE.TestMaster();
                calcEntrySub.Id = 0;
                calcEntrySub.OrgId = SecuritySession.UserProfile.OrgId;
                calcEntrySub.Code = Code != null ? Code : "";
                calcEntrySub.Title = Title != null ? Title : "";
                calcEntrySub.ServiceSubGroupId = ServiceSubGroupId > 0 ? ServiceSubGroupId : 0;
                calcEntrySub.MainGroupId = MainGroupId > 0 ? MainGroupId : 0;
                TestMasterList = testMasterDB.GetTestMasterList(calcEntrySub);
                ddlMainGroup = await FillEmployeeSubTyprGroupMaster();
                // Sub groups are loaded for the selected main group, so the second dropdown
                // matches the first after a post.
                ddlSubGroup = await LoadEmployeeSubgroupId(MainGroupId);
                // The detail text joins the raw filters. For example, Code "AB" with a null Title
                // gives "Code-AB Title-".
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20258, "Search", 0, "Code-" + Code + " Title-" + Title
                           , 3
                           , 2023
                           , false
                           , false
                           , null);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Called from the page when the main group changes. A null id converts to 0. Non-numeric
        /// text throws, and the handler then returns the previous _SubMainGroup value.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {
               _SubMainGroup = await LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));
                return new JsonResult(_SubMainGroup);

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(_SubMainGroup);
        }
        public async Task<List<SelectListItem>> FillEmployeeSubTyprGroupMaster()
        {
            try
            {
                // The query text comes from mr.avak.s and runs as a Text command. The IsObsolete
                // flag is passed as the string "False".
                string strSQL = mr.avak.s;
                bool IsInActiv = false;
                IEnumerable<SelectListItem> lstListSOurce = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {

               clConnObj.GetSqlParam( "@rIsObsolete", System.Data.SqlDbType.Bit, IsInActiv.ToString() ),
                clConnObj.GetSqlParam( "@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())



                    });
                Result = lstListSOurce.ToList<SelectListItem>();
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
                bool IsInActiv = false;
                string strSQL = mr.avam.s;
                // Uses the same call shape as the main group query, plus the main group id as a
                // third parameter.
                IEnumerable<SelectListItem> lstListSOurce = await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, CommandType.Text, new[] {

               clConnObj.GetSqlParam( "@rIsObsolete", System.Data.SqlDbType.Bit, IsInActiv.ToString() ),
                clConnObj.GetSqlParam( "@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam( "@rServiceMainGroupId", System.Data.SqlDbType.Int, Id)



                    });
                Result = lstListSOurce.ToList<SelectListItem>();
                return Result;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Result;
        }

        public async Task<IActionResult> OnPostExportEvent()
        {
            try
            {
                // Reruns the search with the posted filters, so the export matches the filtered
                // list.
                await SearchClick();
                DataTable dt = new DataTable();
                dt.Columns.Add("SrNo", typeof(string));
                dt.Columns.Add("StaticCode", typeof(string));
                dt.Columns.Add("Code", typeof(string));
                dt.Columns.Add("Title", typeof(string));
                // Adds one row per record. SrNo is the zero-based index, so the first record gets
                // "0". A null StaticTestCode, Code or Title throws here, and the outer catch then
                // leads to the redirect.
                for (int i = 0; i < TestMasterList.Count; i++)
                {
                    string SrNo = (i).ToString();
                    string StaticCode = TestMasterList[i].StaticTestCode.ToString();
                    string Code = TestMasterList[i].Code.ToString();
                    string Title = TestMasterList[i].Title.ToString();                                        
                    dt.Rows.Add(SrNo, StaticCode, Code, Title);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);

                // An empty list produces no file and falls through to the redirect.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    try
                    {
                        Byte[] data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                        // Audited only after the bytes are built. If building fails, no export
                        // entry is written.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20258, "Export", 0, ""
                            , 3
                            , 2023
                            , false
                            , false
                            , null);

                        if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                        {
                            return File(data, "application/text", "TestMasterUpdateList.xls");
                        }
                        else
                            return File(data, "application/text", "TestMasterUpdateList.xls");
                                                
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


            // Reached when there is nothing to export or the export failed. It reloads the page
            // with the same hdnNavId.
            return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
        }
    }


}
