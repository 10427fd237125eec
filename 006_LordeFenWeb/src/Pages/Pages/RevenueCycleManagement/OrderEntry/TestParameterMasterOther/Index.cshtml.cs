/*
 * Serves a Razor page that lists test parameters for the signed-in user's organisation and offers
 * four file exports of test parameter data. The list is filtered by the posted code, title,
 * sample, main group, sub group, list type and normal range. A GET or plain POST first fills all
 * five dropdowns through the common helper and then runs the search, so the normal range dropdown
 * exists before its selected text is read. A separate JSON handler returns the sub groups of one
 * main group. Each export handler reads rows from the data access object, copies them into one
 * DataTable, strips leading formula characters, writes an audit entry and returns the bytes as a
 * file; on empty results or a caught error it redirects back to this page with a TempData message.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Data;
using System.Dynamic;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Page model for the test parameter search page, built on the base page model that receives
    /// the HTTP context accessor and connection options. Most bound properties carry the filter
    /// values through a POST, so the page is redisplayed with the same selections.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// This property is used to fetch the connection details from the configuration 
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// This property is used to get the screen name for the view 
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the create permission of the test parameter master screen. It
        /// stays false if that check throws or an earlier constructor step fails.
        /// </summary>
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Filled in the constructor from the hdnNavId query string value, so it reflects the URL
        /// of the current request rather than posted form data.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Not read or written by any handler in this class.
        /// </summary>
        public int Id { get; set; }
        [BindProperty]
        public int SampleId { get; set; }
        /// <summary>
        /// This property is used to bind the dropdrown for Sample 
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlSample { get; set; }
        /// <summary>
        /// Selected main group. On POST it also decides which sub groups LoadAllDropDown loads. On
        /// a plain GET it is normally 0, because Razor Pages does not bind properties on GET unless
        /// SupportsGet is set.
        /// </summary>
        [BindProperty]
        public int MainGroupId { get; set; }
        /// <summary>
        /// This property is used to bind the dropdrown for Main Group on Service
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlMainGroup { get; set; }
        /// <summary>
        /// Selected sub group. A value of 0 or less is sent to the search and the filtered export
        /// as 0.
        /// </summary>
        [BindProperty]
        public int SubGroupId { get; set; }
        /// <summary>
        /// Sub groups of the current MainGroupId, rebuilt on every GET and POST by LoadAllDropDown.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlSubGroup { get; set; }

        /// <summary>
        /// Selected list value type. It is passed to the on-screen search only; none of the export
        /// handlers set it on their filter object.
        /// </summary>
        [BindProperty]
        public int ListTypeId { get; set; }
        /// <summary>
        /// This property is used to bind the dropdrown for List Type
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlListType { get; set; }
        /// <summary>
        /// Selected normal range entry. The search sends that entry's display text, looked up in
        /// ddlNormalRange, not this numeric id.
        /// </summary>
        [BindProperty]
        public int NormalRangeId { get; set; }
        /// <summary>
        /// This property is used to bind the dropdrown for Normal Range.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlNormalRange { get; set; }
        /// <summary>
        /// This property is used to bind the dropdown for the sub group of the selected main group
        /// </summary>
        [BindProperty]
        public List<SelectListItem> _SubMainGroupddl { get; set; }
        /// <summary>
        /// This property is used to bind the data list for TestParameterMasterOther 
        /// </summary>
        public List<TestParameter>? TestParameterMasterOtherList { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// This is a constructor that handle the HttpContext and IConfiguration instance and gets the connection string for the database
        /// This also sets the screen name and performs permissions granted for the particular user.
        /// </summary>
        /// <param name="_strConnectionString"></param>
        /// <param name="httpContextAccessor"></param>
        /// <param name="configuration"></param>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Each step here is logged and swallowed on failure, so the page model is still
            // constructed. Every step after the failing one is skipped, which can leave ScreenName
            // null, hdnNavId unset or AllowCreate false.
            try
            {
                // Must run first: SetScreenTitle and both database object properties below read
                // this field. If this line throws, the field stays null for the rest of the
                // request.
                strConnectionString = getconnectionstring(configuration);
                // Convert.ToInt32 turns the raw query value into the nullable int held by
                // hdnNavId.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // The same screen id is passed to the permission check and to every audit entry
                // written by the export handlers.
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestParameterMaster, strConnectionString);
                // Runs after the screen title so a permission failure does not prevent the title
                // from being set.
                GetPermission();
            }
            catch (Exception ex)
            {
                // Only logs; no message reaches the user from a constructor failure.
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region DataBase Objects
        /// <summary>
        /// Builds a new TestParameterDB on every read. Each handler call therefore works with its
        /// own instance bound to the connection string resolved in the constructor.
        /// </summary>
        public TestParameterDB DBObjTestParameterMaster
        {
            get
            {
                return new TestParameterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Same pattern for the dropdown helper: a fresh instance on each access, so one
        /// LoadAllDropDown call creates five of them.
        /// </summary>
        public CommonTestParameterMasterOther _Common
        {
            get
            {
                return new CommonTestParameterMasterOther(strConnectionString);
            }
        }
        #endregion
        /// <summary>
        /// Asks the security helper whether the current user may create entries on this screen. An
        /// error is logged and leaves AllowCreate at false, so the create option stays denied.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                // The enum is cast to int because the helper takes a numeric screen id;
                // PermissionType.Create limits the check to the create right.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Fills the five dropdowns one awaited call after another. Callers must run it before
        /// GetParameterRangeList, because the search reads the selected normal range text from
        /// ddlNormalRange. An exception here is not caught locally, so it propagates to the calling
        /// handler.
        /// </summary>
        private async Task LoadAllDropDown()
        {
            ddlSample = await _Common.FillSampleDropdown();
            ddlMainGroup = await _Common.FillServiceMainGroupDropdown();
            // Sub groups depend on the currently bound MainGroupId. After a POST the list matches
            // the posted main group; on a GET it is loaded for 0.
            ddlSubGroup = await _Common.LoadSubgroupDropDown(LordeFen.Core.Common.Common.CheckNullInt(MainGroupId));
            ddlListType = await _Common.FillListTypeDropdown();
            ddlNormalRange = await _Common.FillNoramalRangeDropdown();

        }
        /// <summary>
        /// This method is used to Load the Desired Page / view , and gets the dropdown
        /// </summary>
        /// <returns>This method returns the Page / view</returns>
        public async Task OnGet()
        {
            try
            {
                // Dropdowns first, then the list. An exception in either is logged and the page
                // still renders with whatever was already filled; a failure in the dropdowns skips
                // the search entirely.
                await LoadAllDropDown();
                await GetParameterRangeList();
            }
            catch (Exception ex)
            {
                // No TempData message is set here. The search sets its own message when it fails
                // inside GetParameterRangeList.
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// This method is used to reload the dropdowns and search the test parameter list with the posted filters
        /// </summary>
        /// <returns>This method returns the Page / view</returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Same sequence as OnGet, but the posted filter values are now bound, so both the
                // sub group list and the search reflect the submitted form.
                await LoadAllDropDown();
                await GetParameterRangeList();
            }
            catch (Exception ex)
            {
                // Errors only reach the log here; a search failure has already put its own message
                // in TempData.
                Serilog.Log.Error(ex, ex.Message);
            }
            // Always returns the page, even after a caught error, so the form is redisplayed with
            // its posted values instead of redirecting.
            return Page();
        }
        /// <summary>
        /// This Method gets the test parameter list.
        /// </summary>
        /// <returns> Returns the test parameter list. </returns>
        public async Task GetParameterRangeList()
        {
            try
            {
                // Main and sub group ids of 0 or less collapse to 0 before the search; for
                // example, a posted SubGroupId of -1 is sent as 0. paramValueTypeId has no page
                // input and is always sent as 0.
                int mainGroupId = 0;
                int paramValueTypeId = 0;
                int subGroupId = 0;
                if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) > 0)
                {
                    mainGroupId = LordeFen.Core.Common.Common.CheckNullInt(MainGroupId);
                }
                if (LordeFen.Core.Common.Common.CheckNullInt(SubGroupId) > 0)
                {
                    subGroupId = LordeFen.Core.Common.Common.CheckNullInt(SubGroupId);
                }
                TestParameter objTestParameter = new TestParameter();
                // Results are scoped to the organisation of the signed-in user, read from the
                // session profile and never from posted data. OrgId is assigned again further down
                // with the same value.
                objTestParameter.OrgId = SecuritySession.UserProfile.OrgId;
                // CheckNullString is applied to the bound text fields before they go into the
                // filter object, and the result is stored in place of the raw value.
                objTestParameter.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
                objTestParameter.Title = LordeFen.Core.Common.Common.CheckNullString(Title);
                // Sample follows the same rule as the groups: 0 or less becomes 0, and any
                // positive id is passed through unchanged.
                if (LordeFen.Core.Common.Common.CheckNullInt(SampleId) <= 0)
                {
                    objTestParameter.SampleId = 0;
                }
                else
                {
                    objTestParameter.SampleId = LordeFen.Core.Common.Common.CheckNullInt(SampleId);
                }
                objTestParameter.OrgId = SecuritySession.UserProfile.OrgId;
                objTestParameter.ServiceMainGroupId = mainGroupId;
                objTestParameter.ParameterValueTypeId = paramValueTypeId;
                objTestParameter.ServiceSubGroupId = subGroupId;
                // Unlike the group and sample ids, the list type is not compared with zero here
                // and goes through CheckNullInt only.
                objTestParameter.ListValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(ListTypeId);

                // A NormalRangeId of 0 or less sends an empty string. Otherwise the Text of the
                // matching dropdown item is sent; for example, id 3 picks the item whose Value is
                // "3". If no item matches, FirstOrDefault yields null.
                objTestParameter.NormalRange = LordeFen.Core.Common.Common.CheckNullInt(NormalRangeId) <= 0 ? "" : ddlNormalRange.Where(m => m.Value == NormalRangeId.ToString()).Select(m => m.Text).FirstOrDefault();
                // A new data access object is created for this call. Its result replaces
                // TestParameterMasterOtherList, which the page renders.
                var TestParameterResult = await DBObjTestParameterMaster.GetTestParameterList(objTestParameter);
                TestParameterMasterOtherList = TestParameterResult;
            }
            catch (Exception ex)
            {
                // On any failure the list keeps the value it had before the call, and the message
                // is stored in TempData for the page to show.
                TempData["ErrorMessage"] = "Error on Loding Data";
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// This Method loads the sub main group
        /// </summary>
        /// <param name="MainGroupId"></param>
        /// <returns>Returns the sub main group</returns>
        public async Task<JsonResult> OnGetSubGroup(string MainGroupId)
        {
            try
            {
                // Runs as the SubGroup GET handler with the main group id as a string;
                // CheckNullInt converts it to the int the helper expects. The parameter hides the
                // bound MainGroupId property, so only the request value decides the result.
                _SubMainGroupddl = await _Common.LoadSubgroupDropDown(LordeFen.Core.Common.Common.CheckNullInt(MainGroupId));
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // On failure _SubMainGroupddl keeps its earlier value. On a fresh page model that is
            // null, so the response body is JSON null rather than an empty list.
            return new JsonResult(_SubMainGroupddl);
        }
        /// <summary>
        /// This Method is used to export the data.
        /// </summary>
        /// <returns>This method handles the export file</returns>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                // Builds the same filter as GetParameterRangeList for groups, sample, code and
                // title. ListValueTypeId and NormalRange are left at the TestParameter defaults.
                int mainGroupId = 0;
                int paramValueTypeId = 0;
                int subGroupId = 0;
                if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) > 0)
                {
                    mainGroupId = LordeFen.Core.Common.Common.CheckNullInt(MainGroupId);
                }
                if (LordeFen.Core.Common.Common.CheckNullInt(SubGroupId) > 0)
                {
                    subGroupId = LordeFen.Core.Common.Common.CheckNullInt(SubGroupId);
                }
                TestParameter objTestParameter = new TestParameter();
                objTestParameter.OrgId = SecuritySession.UserProfile.OrgId;
                objTestParameter.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
                objTestParameter.Title = LordeFen.Core.Common.Common.CheckNullString(Title);
                if (LordeFen.Core.Common.Common.CheckNullInt(SampleId) <= 0)
                {
                    objTestParameter.SampleId = 0;
                }
                else
                {
                    objTestParameter.SampleId = LordeFen.Core.Common.Common.CheckNullInt(SampleId);
                }
                objTestParameter.OrgId = SecuritySession.UserProfile.OrgId;
                objTestParameter.ServiceMainGroupId = mainGroupId;
                objTestParameter.ParameterValueTypeId = paramValueTypeId;
                objTestParameter.ServiceSubGroupId = subGroupId;
                var TestParameterResult = await DBObjTestParameterMaster.GetTestParameterList(objTestParameter);
                // A null or empty result produces no file and falls through to the final redirect
                // with "There is no record".
                if (TestParameterResult != null)
                {
                    if (TestParameterResult.Count > 0)
                    {
                        try
                        {
                            // The six columns below and the six values in each Rows.Add call are
                            // matched by position. Adding or reordering a column means changing
                            // both lists in the same order.
                            List<TestParameter> lstTestParameter = TestParameterResult.ToList();
                            DataTable dtExel = new DataTable();
                            dtExel.Columns.Add("Code", typeof(string));
                            dtExel.Columns.Add("Title", typeof(string));
                            dtExel.Columns.Add("Sub Group", typeof(string));
                            dtExel.Columns.Add("Main Group", typeof(string));
                            dtExel.Columns.Add("Sample", typeof(string));
                            dtExel.Columns.Add("Parameter Value Type", typeof(string));
                            {
                                // Each TestParameter becomes one row holding names rather than ids
                                // for sub group, main group, sample and value type.
                                foreach (TestParameter TestParameter in lstTestParameter)
                                {
                                    string strCode = TestParameter.Code;
                                    string strTitle = TestParameter.Title;
                                    string strSubGroup = TestParameter.ServiceSubGroup;
                                    string strMainGroup = TestParameter.ServiceMainGroup;
                                    string strsample = TestParameter.Sample;
                                    string strParameterValueType = TestParameter.ParameterValueType;


                                    dtExel.Rows.Add(strCode, strTitle, strSubGroup, strMainGroup, strsample, strParameterValueType);
                                }
                            }

                            // The column collection is captured once; cells are then read and
                            // written by column name, row by row.
                            DataColumnCollection columns = dtExel.Columns;
                            // Any cell whose first character is one of these has every leading
                            // character from the list removed before the file is written, so a
                            // spreadsheet opening the export does not read the value as a formula:
                            // "=SUM(A1)" becomes "SUM(A1)", and "==1" becomes "1".
                            // The same list and loop are repeated in all four export handlers, so
                            // a change here has to be made in each of them.
                            string[] sTestStr = { "=", "+", "-", "@", "%", "|" };
                            for (int i = 0; i < dtExel.Rows.Count; i++)
                            {
                                for (int j = 0; j < columns.Count; j++)
                                {
                                    string sColumnName = columns[j].ColumnName;
                                    string sValue = dtExel.Rows[i][sColumnName].ToString();

                                    // Values that parse as a number under the current culture are
                                    // skipped, so "-12.5" keeps its minus sign while "-abc"
                                    // becomes "abc". Empty cells are skipped before Substring, so
                                    // it never sees a zero-length string.
                                    if (!string.IsNullOrEmpty(sValue) && !double.TryParse(sValue, out _))
                                    {
                                        string sFirstLetter = sValue.Substring(0, 1);
                                        for (int k = 0; k < sTestStr.Length; k++)
                                        {
                                            if (sFirstLetter == sTestStr[k])
                                            {
                                                string sTest = sValue;
                                                // A value made up only of list characters, such as
                                                // "--", is written back as an empty string. Only one
                                                // list entry can equal the first character, so each
                                                // cell is rewritten at most once.
                                                sTest = sTest.TrimStart(string.Concat(sTestStr).ToCharArray());
                                                dtExel.Rows[i][sColumnName] = sTest;
                                            }
                                        }
                                    }
                                }
                            }
                            // The DataSet holds exactly this one table. It is the form taken by
                            // both the CheckDsIsNull extension and the shared export routine.
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtExel);

                            // A file is produced only when CheckDsIsNull returns true; otherwise
                            // the user is sent back with "No Records Found".
                            if (ds.CheckDsIsNull())
                            {
                                try
                                {
                                    // The audit entry is written before the bytes are generated,
                                    // so a failure in the export routine still leaves an "Export"
                                    // activity record.
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "Export", 0, "", (int)OperationType.Export, (int)AuditChangeType.ActivityLog, false, false);
                                    var fileContent = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                    // Served as an .xls download with content type
                                    // application/text. The dd_MM_yyyy_hh_mm_ss timestamp uses a
                                    // 12-hour hour, so exports at the same clock time in the
                                    // morning and afternoon of one day get the same name.
                                    return File(fileContent, "application/text", "TestList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");

                                }
                                catch (Exception ex)
                                {
                                    // A failure while auditing or generating the file returns the
                                    // user to the page with a generic message, and no partial
                                    // download is sent.
                                    Serilog.Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");

                            }

                        }
                        catch (Exception ex)
                        {

                            // Catches failures while copying rows, cleaning cells or building the
                            // DataSet.
                            Serilog.Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                    }
                    else
                    {
                        // An empty list and a null result give the same message, so the user
                        // cannot tell them apart.
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                // Reached only from the null or empty branches; every other path has already
                // returned a file or a redirect.
                return RedirectToPage("./Index");

            }
            catch (Exception ex)
            {
                // Catches failures in building the filter or in the database call itself.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }
        /// <summary>
        /// Exports the static test parameter list as a nine-column file, using the same copy,
        /// clean, audit and download steps as OnPostExport.
        /// </summary>
        public async Task<IActionResult> OnPostExportStatic()
        {
            try
            {

                TestParameter objTestParameter = new TestParameter();

                // The data call takes no filter or organisation argument, so none of the posted
                // search fields affect this file.
                var TestParameterResult = await DBObjTestParameterMaster.ExportToExcelTestParameter();
                if (TestParameterResult != null)
                {
                    if (TestParameterResult.Count > 0)
                    {
                        try
                        {
                            List<TestParameter> lstTestParameter = TestParameterResult.ToList();
                            DataTable dtExel = new DataTable();
                            // Nine columns, filled by position from the nine values in each
                            // Rows.Add call below.
                            dtExel.Columns.Add("Code", typeof(string));
                            dtExel.Columns.Add("Title", typeof(string));
                            dtExel.Columns.Add("Remark", typeof(string));
                            dtExel.Columns.Add("Sample", typeof(string));
                            dtExel.Columns.Add("ClinicalUOM", typeof(string));
                            dtExel.Columns.Add("ParameterValueType", typeof(string));
                            dtExel.Columns.Add("NumericFormat", typeof(string));
                            dtExel.Columns.Add("List Value Type", typeof(string));
                            dtExel.Columns.Add("List Value", typeof(string));
                            {
                                foreach (TestParameter TestParameter in lstTestParameter)
                                {
                                    string strCode = TestParameter.Code;
                                    string strTitle = TestParameter.Title;
                                    string strRemark = TestParameter.Remark;
                                    string strsample = TestParameter.Sample;
                                    string strClinicalUOM = TestParameter.ClinicalUOM;
                                    string strParameterValueType = TestParameter.ParameterValueType;
                                    string strNumericFormat = TestParameter.NumericFormat;
                                    string strListValueType = TestParameter.ListValueType;
                                    string strListValue = TestParameter.ListValue;


                                    dtExel.Rows.Add(strCode, strTitle, strRemark, strsample, strClinicalUOM, strParameterValueType, strNumericFormat, strListValueType, strListValue);
                                }
                            }

                            DataColumnCollection columns = dtExel.Columns;
                            // Same leading-character cleanup as in OnPostExport, applied to all
                            // nine columns.
                            string[] sTestStr = { "=", "+", "-", "@", "%", "|" };
                            for (int i = 0; i < dtExel.Rows.Count; i++)
                            {
                                for (int j = 0; j < columns.Count; j++)
                                {
                                    string sColumnName = columns[j].ColumnName;
                                    string sValue = dtExel.Rows[i][sColumnName].ToString();

                                    if (!string.IsNullOrEmpty(sValue) && !double.TryParse(sValue, out _))
                                    {
                                        string sFirstLetter = sValue.Substring(0, 1);
                                        for (int k = 0; k < sTestStr.Length; k++)
                                        {
                                            if (sFirstLetter == sTestStr[k])
                                            {
                                                string sTest = sValue;
                                                sTest = sTest.TrimStart(string.Concat(sTestStr).ToCharArray());
                                                dtExel.Rows[i][sColumnName] = sTest;
                                            }
                                        }
                                    }
                                }
                            }
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtExel);

                            // Same gate as the other exports: a file is returned only when
                            // CheckDsIsNull is true.
                            if (ds.CheckDsIsNull())
                            {
                                try
                                {
                                    // The "ExportStatic" label tells this export apart from the
                                    // other three in the activity log.
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "ExportStatic", 0, "", (int)OperationType.Export, (int)AuditChangeType.ActivityLog, false, false);
                                    var fileContent = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                    // Both branches return the same bytes with a .csv name. When
                                    // the content check passes and the length is positive, the
                                    // name has spaces around the dash ("TestStaticList - ");
                                    // otherwise it is "TestStaticList-".
                                    if (LordeFen.Core.Common.Common.CheckNullString(fileContent) != "")
                                    {
                                        if (fileContent.Length > 0)
                                        {
                                            return File(fileContent, "application/text", "TestStaticList - " + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");
                                        }
                                    }
                                    return File(fileContent, "application/text", "TestStaticList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");

                                }
                                catch (Exception ex)
                                {
                                    // Any failure after the audit call lands here and redirects
                                    // with the generic message.
                                    Serilog.Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");

                            }

                        }
                        catch (Exception ex)
                        {

                            Serilog.Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                    }
                    else
                    {
                        // The same "There is no record" message is used as in the other exports
                        // when the query returns nothing.
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                return RedirectToPage("./Index");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }
        /// <summary>
        /// Exports the static parameters together with their range rows, one row per entry from the
        /// data call, in twenty columns.
        /// </summary>
        public async Task<IActionResult> OnPostExportStaticParaWithRange()
        {
            try
            {

                TestParameter objTestParameter = new TestParameter();

                // Rows come from the static parameter range query, again with no organisation or
                // filter argument.
                var TestParameterResult = await DBObjTestParameterMaster.ExportStaticParameterWithRange();
                if (TestParameterResult != null)
                {
                    if (TestParameterResult.Count > 0)
                    {
                        try
                        {
                            List<TestParameter> lstTestParameter = TestParameterResult.ToList();
                            DataTable dtExel = new DataTable();
                            // Twenty columns: identity and codes first, then the parameter fields,
                            // then the range fields from Gender to Recommendation. The Rows.Add
                            // call below must list its twenty values in this same order.
                            dtExel.Columns.Add("Id", typeof(string));
                            dtExel.Columns.Add("ImportCode", typeof(string));
                            dtExel.Columns.Add("UCode", typeof(string));


                            dtExel.Columns.Add("Code", typeof(string));
                            dtExel.Columns.Add("Title", typeof(string));
                            dtExel.Columns.Add("Remark", typeof(string));
                            dtExel.Columns.Add("SampleName", typeof(string));
                            dtExel.Columns.Add("ClinicalUOM", typeof(string));
                            dtExel.Columns.Add("ValueType", typeof(string));
                            dtExel.Columns.Add("NumericFormat", typeof(string));
                            dtExel.Columns.Add("List Value Type", typeof(string));
                            dtExel.Columns.Add("List Value", typeof(string));

                            dtExel.Columns.Add("Gender", typeof(string));
                            dtExel.Columns.Add("AgeFrom", typeof(string));
                            dtExel.Columns.Add("AgeTo", typeof(string));
                            dtExel.Columns.Add("Minimum", typeof(string));
                            dtExel.Columns.Add("Maximum", typeof(string));
                            dtExel.Columns.Add("IsNormal", typeof(string));
                            dtExel.Columns.Add("Diagnosis", typeof(string));
                            dtExel.Columns.Add("Recommendation", typeof(string));
                            {
                                foreach (TestParameter objParm in lstTestParameter)
                                {
                                    // Id and IsNormal are turned into strings so every column
                                    // stays string-typed. The UCode column is filled from
                                    // StaticCode and ImportCode from Importcode.
                                    string strID = objParm.Id.ToString();
                                    string impcode = objParm.Importcode;
                                    string strSubCode = objParm.StaticCode;

                                    string strCode = objParm.Code;
                                    string strTitle = objParm.Title;
                                    string strRemark = objParm.Remark;
                                    string strsample = objParm.Sample;
                                    string strClinicalUOM = objParm.ClinicalUOM;
                                    string strParameterValueType = objParm.ParameterValueType;
                                    string strNumericFormat = objParm.NumericFormat;
                                    string strListValueType = objParm.ListValueType;
                                    string strListValue = objParm.ListValue;

                                    string strGender = objParm.Gender;
                                    string strAgeFrom = objParm.AgeFrom;
                                    string strAgeTo = objParm.AgeTo;
                                    string strMinimum = objParm.Minimum;
                                    string strMaximum = objParm.Maximum;
                                    string strIsNormal = objParm.IsNormal.ToString();
                                    string strDiagnosisRemark = objParm.DiagnosisRemark;
                                    string strRecommendRemark = objParm.RecommendationRemark;

                                    // Argument order here is the only link between values and
                                    // column names, so a swapped pair would silently land in the
                                    // wrong columns.
                                    dtExel.Rows.Add(strID, impcode, strSubCode, strCode, strTitle, strRemark, strsample, strClinicalUOM, strParameterValueType, strNumericFormat, strListValueType, strListValue, strGender, strAgeFrom, strAgeTo, strMinimum, strMaximum, strIsNormal, strDiagnosisRemark, strRecommendRemark);
                                }
                            }

                            DataColumnCollection columns = dtExel.Columns;
                            // Same cleanup as in OnPostExport. Numeric cells such as Id, AgeFrom
                            // or Minimum pass through unchanged when they parse as numbers, so
                            // negative limits keep their sign.
                            string[] sTestStr = { "=", "+", "-", "@", "%", "|" };
                            for (int i = 0; i < dtExel.Rows.Count; i++)
                            {
                                for (int j = 0; j < columns.Count; j++)
                                {
                                    string sColumnName = columns[j].ColumnName;
                                    string sValue = dtExel.Rows[i][sColumnName].ToString();

                                    if (!string.IsNullOrEmpty(sValue) && !double.TryParse(sValue, out _))
                                    {
                                        string sFirstLetter = sValue.Substring(0, 1);
                                        for (int k = 0; k < sTestStr.Length; k++)
                                        {
                                            if (sFirstLetter == sTestStr[k])
                                            {
                                                string sTest = sValue;
                                                sTest = sTest.TrimStart(string.Concat(sTestStr).ToCharArray());
                                                dtExel.Rows[i][sColumnName] = sTest;
                                            }
                                        }
                                    }
                                }
                            }
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtExel);

                            if (ds.CheckDsIsNull())
                            {
                                try
                                {
                                    // The "ExportStaticParameterWithRange" label marks this export
                                    // in the activity log.
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "ExportStaticParameterWithRange", 0, "", (int)OperationType.Export, (int)AuditChangeType.ActivityLog, false, false);
                                    var fileContent = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                    // Returned as .csv with no content check before returning,
                                    // unlike ExportStatic.
                                    return File(fileContent, "application/text", "TestStaticParameterWithRangeList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");

                                }
                                catch (Exception ex)
                                {
                                    Serilog.Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");

                            }

                        }
                        catch (Exception ex)
                        {
                            // Failures while copying or cleaning the twenty columns end here.
                            Serilog.Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                return RedirectToPage("./Index");

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }
        /// <summary>
        /// Exports the organisation's own test parameters together with their ranges in nineteen
        /// columns.
        /// </summary>
        public async Task<IActionResult> OnPostExportParaWithRange()
        {
            try
            {

                TestParameter objTestParameter = new TestParameter();

                // Unlike the static range export, rows are read only for the signed-in user's
                // organisation.
                var TestParameterResult = await DBObjTestParameterMaster.TestParameterDetailGetByOrgId(SecuritySession.UserProfile.OrgId);
                if (TestParameterResult != null)
                {
                    if (TestParameterResult.Count > 0)
                    {
                        try
                        {
                            List<TestParameter> lstTestParameter = TestParameterResult.ToList();
                            DataTable dtExel = new DataTable();
                            // Nineteen columns, the same as the static range export but without
                            // ImportCode. Rows.Add below supplies nineteen values in this order.
                            dtExel.Columns.Add("Id", typeof(string));
                            dtExel.Columns.Add("UCode", typeof(string));

                            dtExel.Columns.Add("Code", typeof(string));
                            dtExel.Columns.Add("Title", typeof(string));
                            dtExel.Columns.Add("Remark", typeof(string));
                            dtExel.Columns.Add("SampleName", typeof(string));
                            dtExel.Columns.Add("ClinicalUOM", typeof(string));
                            dtExel.Columns.Add("ValueType", typeof(string));
                            dtExel.Columns.Add("NumericFormat", typeof(string));
                            dtExel.Columns.Add("List Value Type", typeof(string));
                            dtExel.Columns.Add("List Value", typeof(string));

                            dtExel.Columns.Add("Gender", typeof(string));
                            dtExel.Columns.Add("AgeFrom", typeof(string));
                            dtExel.Columns.Add("AgeTo", typeof(string));
                            dtExel.Columns.Add("Minimum", typeof(string));
                            dtExel.Columns.Add("Maximum", typeof(string));
                            dtExel.Columns.Add("IsNormal", typeof(string));
                            dtExel.Columns.Add("Diagnosis", typeof(string));
                            dtExel.Columns.Add("Recommendation", typeof(string));
                            {
                                foreach (TestParameter TestParameter in lstTestParameter)
                                {
                                    // Id and IsNormal are converted with ToString, and StaticCode
                                    // feeds the UCode column, as in the static range export.
                                    string strID = TestParameter.Id.ToString();
                                    string strSubCode = TestParameter.StaticCode;

                                    string strCode = TestParameter.Code;
                                    string strTitle = TestParameter.Title;
                                    string strRemark = TestParameter.Remark;
                                    string strsample = TestParameter.Sample;
                                    string strClinicalUOM = TestParameter.ClinicalUOM;
                                    string strParameterValueType = TestParameter.ParameterValueType;
                                    string strNumericFormat = TestParameter.NumericFormat;
                                    string strListValueType = TestParameter.ListValueType;
                                    string strListValue = TestParameter.ListValue;

                                    string strGender = TestParameter.Gender;
                                    string strAgeFrom = TestParameter.AgeFrom;
                                    string strAgeTo = TestParameter.AgeTo;
                                    string strMinimum = TestParameter.Minimum;
                                    string strMaximum = TestParameter.Maximum;
                                    string strIsNormal = TestParameter.IsNormal.ToString();
                                    string strDiagnosisRemark = TestParameter.DiagnosisRemark;
                                    string strRecommendRemark = TestParameter.RecommendationRemark;

                                    dtExel.Rows.Add(strID, strSubCode, strCode, strTitle, strRemark, strsample, strClinicalUOM, strParameterValueType, strNumericFormat, strListValueType, strListValue, strGender, strAgeFrom, strAgeTo, strMinimum, strMaximum, strIsNormal, strDiagnosisRemark, strRecommendRemark);
                                }
                            }

                            DataColumnCollection columns = dtExel.Columns;
                            // Same leading-character cleanup as in OnPostExport, over all nineteen
                            // columns.
                            string[] sTestStr = { "=", "+", "-", "@", "%", "|" };
                            for (int i = 0; i < dtExel.Rows.Count; i++)
                            {
                                for (int j = 0; j < columns.Count; j++)
                                {
                                    string sColumnName = columns[j].ColumnName;
                                    string sValue = dtExel.Rows[i][sColumnName].ToString();

                                    if (!string.IsNullOrEmpty(sValue) && !double.TryParse(sValue, out _))
                                    {
                                        string sFirstLetter = sValue.Substring(0, 1);
                                        for (int k = 0; k < sTestStr.Length; k++)
                                        {
                                            if (sFirstLetter == sTestStr[k])
                                            {
                                                string sTest = sValue;
                                                sTest = sTest.TrimStart(string.Concat(sTestStr).ToCharArray());
                                                dtExel.Rows[i][sColumnName] = sTest;
                                            }
                                        }
                                    }
                                }
                            }
                            DataSet ds = new DataSet();
                            ds.Tables.Add(dtExel);

                            if (ds.CheckDsIsNull())
                            {
                                try
                                {
                                    // The "ExportParameterWithRange" label marks this export in
                                    // the activity log.
                                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "ExportParameterWithRange", 0, "", (int)OperationType.Export, (int)AuditChangeType.ActivityLog, false, false);
                                    var fileContent = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                    // Whether or not the content check passes, the same file name
                                    // and bytes are returned.
                                    if (LordeFen.Core.Common.Common.CheckNullString(fileContent) != "")
                                    {
                                        if (fileContent.Length > 0)
                                        {
                                            return File(fileContent, "application/text", "TestParameterWithRangeList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");
                                        }
                                    }
                                    return File(fileContent, "application/text", "TestParameterWithRangeList-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".csv");

                                }
                                catch (Exception ex)
                                {
                                    Serilog.Log.Error(ex, ex.Message);
                                    TempData["ErrorMessage"] = "Error on loading data";
                                    return RedirectToPage("./Index");
                                }
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "No Records Found";
                                return RedirectToPage("./Index");

                            }

                        }
                        catch (Exception ex)
                        {
                            // Failures while copying rows or cleaning cells redirect with the
                            // generic message.
                            Serilog.Log.Error(ex, ex.Message);
                            TempData["ErrorMessage"] = "Error on loading data";
                            return RedirectToPage("./Index");
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "There is no record";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "There is no record";
                }

                // Reached only when the query returned null or no rows.
                return RedirectToPage("./Index");

            }
            catch (Exception ex)
            {
                // Catches failures before the table is built, such as in the organisation lookup
                // or the database call.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }
    }
}
