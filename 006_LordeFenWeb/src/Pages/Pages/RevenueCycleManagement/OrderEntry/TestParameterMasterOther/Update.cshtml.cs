/*
 * Backs the Razor page that edits, inactivates or deletes one test parameter. OnGet decodes the
 * code from the query, loads the record and fills the bound fields and dropdowns. For type 1
 * parameters it also loads the list of range rows and caches it in the order-entry session. The
 * range handlers (add, delete, save) keep the posted rows in step with that cached list: unsaved
 * rows get temporary negative ids while shown, and removed saved rows stay in the session marked
 * obsolete. On save, GetRangeList merges the two so inserts, updates and removals all reach the
 * store in one call.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Data;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// The base class gets the injected connection options, but the field used by every data
        /// helper below is rebuilt from configuration. Any error here is logged and not rethrown,
        /// so the page still builds with whatever values were set before the failure.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // The title, edit right and delete right are all tied to the same screen id, so
                // this page shares permissions with the main test parameter screen.
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, strConnectionString);
                // The navigation id is read from the query string and passed back on every
                // redirect, so the list page reopens in the same menu context.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
            }
        }
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Its setter is private, so a posted value cannot overwrite it and it keeps the
        /// query-string value read in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Holds the record id as a string. Save, inactivate and delete all read the target id from
        /// here rather than from Id.
        /// </summary>
        [BindProperty]
        public string HiddenId { get; set; }

        [BindProperty]
        public string Id { get; set; }

        [BindProperty]
        public string TestName { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public string NormalRange { get; set; }

        [BindProperty]
        public int TestMainGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTestMainGroup { get; set; }

        [BindProperty]
        public int TestSubGroupId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTestSubGroup { get; set; }

        [BindProperty]
        public string DefaultValue { get; set; }

        [BindProperty]
        public int SampleId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlSample { get; set; }

        [BindProperty]
        public string UOM { get; set; }

        [BindProperty]
        public int TypeId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlType { get; set; }

        [BindProperty]
        public int ListId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlList { get; set; }

        [BindProperty]
        public string NumberFormat { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Bound range rows shown in the grid; the session copy in
        /// OrderEntrySession.TestParameterDetailList also keeps rows the user removed.
        /// </summary>
        [BindProperty]
        public List<TestParameterDetail> TestParameterMasterOtherList { get; set; }

        [BindProperty]
        public bool IsShowList { get; set; }

        [BindProperty]
        public bool IsShowGrid { get; set; }

        [BindProperty]
        public bool IsNumberEnable { get; set; }

        [BindProperty]
        public int TestMasterId { get; set; }

        public List<SelectListItem> ddlTestMasterList { get; set; }

        [BindProperty]
        public int OrderIndex { get; set; }

        /// <summary>
        /// Filled only for string-type parameters, from the second column of the first row returned
        /// by BindParameterDetails.
        /// </summary>
        public string ParameterTypeListHeader { get; set; }

        public string ParameterTypeValueList { get; set; }

        [BindProperty]
        public string LowerLimitText { get; set; }

        [BindProperty]
        public string UpperLimitText { get; set; }

        /// <summary>
        /// Read from the session once, when the page instance is created, and not refreshed
        /// afterwards.
        /// </summary>
        public int OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;

        /// <summary>
        /// Each read builds a new data-access object over the current connection string;
        /// testMasterDB below does the same with the same type.
        /// </summary>
        public TestParameterDB DBObjTestParameterMaster
        {
            get
            {
                return new TestParameterDB(strConnectionString);
            }
        }

        public CommonTestParameterMasterOther _Common
        {
            get
            {
                return new CommonTestParameterMasterOther(strConnectionString);
            }
        }
        /// <summary>
        /// Both flags come from the current user's task rights on the screen. OnPost and
        /// OnPostDelete check them before touching data and send the user back to the list when
        /// they are false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, PermissionType.ModifyPermission);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, PermissionType.InactivePermission);
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
            }
        }

        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        public CommonUtilityDB _CommonDB
        {
            get
            {
                return new CommonUtilityDB(strConnectionString);
            }
        }

        public TestParameterDB testMasterDB
        {
            get
            {
                return new TestParameterDB(strConnectionString);
            }
        }


        /// <summary>
        /// Fills the form for the decoded code. If the code is empty after decoding, only the
        /// dropdowns are loaded. Any exception, including a missing detail row for a string type,
        /// is logged and the user is sent back to the list page with "Record Not Found".
        /// </summary>
        public async Task<IActionResult> OnGet(string strCode)
        {
            try
            {
                // Must run before the record is mapped, because IsNumberEnable and IsShowGrid look
                // up the type's text in ddlType.
                await LoadAllDropDown();

                strCode = LordeFen.Core.Common.Common.Decode(strCode);

                if (LordeFen.Core.Common.Common.CheckNullString(strCode) != "")
                {
                    TestParameter testParameterObject = new TestParameter();
                    List<TestParameter> TestParameterListObject = new List<TestParameter>();
                    testParameterObject.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    // The lookup is by code and organisation; a null result leads to the
                    // blank-form branch below.
                    testParameterObject = await DBObjTestParameterMaster.GetByNameTestParameter(strCode, SessionHelper.SecuritySession.UserProfile.OrgId);

                    if (testParameterObject != null)
                    {
                        TestParameterListObject.Add(testParameterObject);

                        HiddenId = testParameterObject.Id.ToString();
                        Id = testParameterObject.Id.ToString();
                        Name = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.Title);
                        Remark = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.Remark);
                        // The sample id is copied only when it is positive, so a missing sample
                        // leaves the default selection.
                        if (LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.SampleId) > 0)
                        {
                            SampleId = testParameterObject.SampleId;
                        }

                        UOM = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.ClinicalUOM);
                        TypeId = LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.ParameterValueTypeId);

                        if (testParameterObject.ParameterValueTypeId == 2)// for String
                        {
                            IsShowList = true;
                            // Throws when the first table has no rows. That exception reaches the
                            // outer catch and redirects to the list page.
                            DataSet ds = testMasterDB.BindParameterDetails(1, testParameterObject.Id);
                            ParameterTypeListHeader = ds.Tables[0].Rows[0].ItemArray[1].ToString();
                            ParameterTypeValueList = ds.Tables[0].Rows[0].ItemArray[0].ToString();
                        }
                        else
                        {
                            IsShowList = false;
                            ParameterTypeListHeader = string.Empty;
                            ParameterTypeValueList = string.Empty;
                        }

                        if (LordeFen.Core.Common.Common.CheckNullString(testParameterObject.ListValueTypeId) != "")
                        {
                            // A stored list type of 0 is shown as -1 in the dropdown selection.
                            // GetTestParameterData turns any non-positive selection back into 0 on
                            // save.
                            ListId = testParameterObject.ListValueTypeId == 0 ? -1 : testParameterObject.ListValueTypeId;
                        }

                        TestMainGroupId = LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.ServiceMainGroupId);
                        TestSubGroupId = LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.ServiceSubGroupId);

                        // True only when the dropdown text for the stored type is exactly
                        // "Numeric"; an id missing from the list gives null and so false.
                        IsNumberEnable = ddlType.Where(m => m.Value == TypeId.ToString()).Select(m => m.Text).FirstOrDefault() == "Numeric" ? true : false;

                        IsShowGrid = ddlType.Where(m => m.Value == TypeId.ToString()).Select(m => m.Text).FirstOrDefault() == "Numeric" ? true : false;

                        NumberFormat = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.NumericFormat);
                        Code = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.Code);
                        IsObsolete = testParameterObject.IsObsolete;
                        TestName = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.StaticCode);
                        NormalRange = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.NormalRange);
                        DefaultValue = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.DefaultValue);
                        TestMasterId = LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.TestMasterId);
                        OrderIndex = LordeFen.Core.Common.Common.CheckNullInt(testParameterObject.OrderIndex);
                        LowerLimitText = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.LowerLimitText);
                        UpperLimitText = LordeFen.Core.Common.Common.CheckNullString(testParameterObject.UpperLimitText);

                        // Only type 1 parameters load range rows. The loaded list is both bound to
                        // the grid and stored in the session, and later handlers compare against
                        // that session copy.
                        if (LordeFen.Core.Common.Common.CheckNullString(TypeId) == "1")
                        {
                            List<TestParameterDetail> _ObjGetTestParmaeterData = await DBObjTestParameterMaster.GetTestParameterDetail(testParameterObject.Id);
                            TestParameterMasterOtherList = _ObjGetTestParmaeterData;
                            SessionHelper.OrderEntrySession.TestParameterDetailList = TestParameterMasterOtherList;
                            if (TestParameterMasterOtherList.Count > 0)
                            {
                                // The gender options are fetched once and the same list is
                                // attached to every row.
                                List<SelectListItem> ddlGender = await _Common.FillGenderDropdown();
                                foreach (var item in TestParameterMasterOtherList)
                                {
                                    item.ddlGender = ddlGender;
                                }
                            }
                        }
                    }
                    else
                    {
                        Code = string.Empty;
                        Name = string.Empty;
                        Remark = string.Empty;
                        SampleId = -1;
                        UOM = string.Empty;
                        TypeId = -1;
                        ListId = -1;
                        NumberFormat = string.Empty;
                        if (TestParameterMasterOtherList!=null)
                        {
                            TestParameterMasterOtherList.Clear();
                            if (TestParameterMasterOtherList.Count>0)
                            {
                                List<SelectListItem> ddlGender = await _Common.FillGenderDropdown();
                                foreach (var item in TestParameterMasterOtherList)
                                {
                                    item.ddlGender = ddlGender;
                                }
                                IsShowGrid = true;
                            }
                        }
                       
                    }

                    // Loaded a second time so the sub-group list is built for the TestMainGroupId
                    // that was just read from the record; the first call ran with the default
                    // value 0.
                    await LoadAllDropDown();
                }
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        /// <summary>
        /// Refills every dropdown. Dropdown lists are not posted back, so each handler that returns
        /// Page() must call this first. The sub-group list depends on the current TestMainGroupId.
        /// </summary>
        private async Task LoadAllDropDown()
        {
            ddlSample = await _Common.FillSampleDropdown();
            ddlTestMainGroup = await _Common.FillServiceMainGroupDropdown();
            ddlTestSubGroup = await _Common.LoadSubgroupDropDown(LordeFen.Core.Common.Common.CheckNullInt(TestMainGroupId));
            ddlType = await _Common.FillListTypeDropdown();
            ddlList = await _Common.FillListValueTypeDropDown();
            ddlTestMasterList = await _Common.FillTestMasterDropDown();
        }

        /// <summary>
        /// Saves the posted form. When IsObsolete is ticked, it first checks whether the parameter
        /// may be inactivated and saves it with the obsolete flag. Otherwise a type 1 save goes
        /// through the range-validation path and any other type is saved directly. On success it
        /// redirects to the list; on failure the page is redisplayed with the error in TempData.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to modify this record";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                // Built before the branch so both the inactivate path and the normal save use the
                // same mapped values; IsObsolete is false in it until set below.
                TestParameter testParameterData = GetTestParameterData();

                if (IsObsolete)
                {
                    // The stored procedure returns a flag for the parameter id. A value of 1
                    // blocks inactivation, and the user is redirected back to this page with the
                    // code encoded again.
                    var chkParameterFlagData = await clConnObj.ExecuteSQLScalarAsync("[sOrderEntry].[pGetParameterFlag]",
                       CommandType.StoredProcedure, clConnObj.GetSqlParam("@rParameterId",
                       SqlDbType.Int, HiddenId));

                    string strParameterFlag = chkParameterFlagData;

                    if (LordeFen.Core.Common.Common.CheckNullInt(strParameterFlag) == 1)
                    {
                        TempData["ErrorMessage"] = "Can not inactive this parameter";
                        return RedirectToPage("./Update", new { strCode = LordeFen.Core.Common.Common.Encode(Code.ToString()), hdnNavId = hdnNavId });
                    }

                    testParameterData.IsObsolete = true;

                    // A positive result is success; -1 and -103 map to the messages below.
                    int lintResult = await _Common.ModifyTestParameter(testParameterData);
                    if (lintResult > 0)
                    {
                        TempData["Message"] = "Updated Successfully";
                        await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "Update", 0, "Updated", (int)AuditActivityType.Update, (int)ScreenMenuId.ClinicalInformationScreenMenu, false, false, null);
                        return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        if (lintResult == -1)
                        {
                            TempData["ErrorMessage"] = "Error on Updation";
                        }
                        else if (lintResult == -103)
                        {
                            TempData["ErrorMessage"] = "Name Already Exists";
                        }
                    }
                }

                // Stays 0 when range validation fails, which selects the error branch below and
                // keeps the validator's TempData message.
                long testParameterId = 0;

                if (TypeId == 1)
                {
                    testParameterId = await UpdateTestParameterWithRangeList(testParameterData, testParameterId);
                }
                else
                {
                    testParameterId = await _Common.CreateOrUpdateTestParameter(testParameterData);
                }

                // Negative results are status codes from the save: -102 is a duplicate code, -103
                // a duplicate name, -104 a name clash with the general template parameters.
                if (testParameterId > 0)
                {
                    TempData["Message"] = "Updated Successfully";
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "Save", 0, "Saved", (int)AuditActivityType.Update, (int)ScreenMenuId.ClinicalInformationScreenMenu, false, false, null);
                    return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                }
                else
                {
                    if (testParameterId == -102)
                    {
                        TempData["ErrorMessage"] = "Code Already Exists";
                    }
                    else if (testParameterId == -103)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists";
                    }
                    else if (testParameterId == -104)
                    {
                        TempData["ErrorMessage"] = "Name Already Exists In General Template Parameter";
                    }
                }
                
                
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
                TempData["ErrorMessage"] = "Error on Updation";
            }

            // Reached on every failure path. The dropdowns are refilled and unsaved rows get fresh
            // negative ids so the grid can be shown again.
            await LoadAllDropDown();
            await UpdateParameterRangeList();

            return Page();
        }

        /// <summary>
        /// Copies the bound fields into the entity that is saved. Non-positive sample, type and
        /// list selections become 0. The list type is forced to 0 when SampleId is 2. Both the
        /// created and updated user ids are set from the session user.
        /// </summary>
        private TestParameter GetTestParameterData()
        {
            int ListValueTypeId = 0;
            if (LordeFen.Core.Common.Common.CheckNullInt(SampleId) == 2)
            {
                ListValueTypeId = 0;
            }
            else
            {
                ListValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(ListId) <= 0 ? 0 : LordeFen.Core.Common.Common.CheckNullInt(ListId);
            }

            TestParameter _Objtest = new TestParameter();
            _Objtest.Id = LordeFen.Core.Common.Common.CheckNullInt(HiddenId);
            _Objtest.Code = LordeFen.Core.Common.Common.CheckNullString(Code);
            _Objtest.Title = LordeFen.Core.Common.Common.CheckNullString(Name);
            _Objtest.Remark = LordeFen.Core.Common.Common.CheckNullString(Remark);
            _Objtest.SampleId = LordeFen.Core.Common.Common.CheckNullInt(SampleId) <= 0 ? 0 : LordeFen.Core.Common.Common.CheckNullInt(SampleId);
            _Objtest.ClinicalUOM = LordeFen.Core.Common.Common.CheckNullString(UOM);
            _Objtest.ParameterValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(TypeId) <= 0 ? 0 : LordeFen.Core.Common.Common.CheckNullInt(TypeId);
            _Objtest.ListValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(ListValueTypeId);
            _Objtest.NumericFormat = LordeFen.Core.Common.Common.CheckNullString(NumberFormat);
            _Objtest.ServiceSubGroupId = LordeFen.Core.Common.Common.CheckNullInt(TestSubGroupId);
            _Objtest.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            _Objtest.UpdatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            _Objtest.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            _Objtest.IsObsolete = false;
            _Objtest.NormalRange = LordeFen.Core.Common.Common.CheckNullString(NormalRange);
            _Objtest.DefaultValue = LordeFen.Core.Common.Common.CheckNullString(DefaultValue);
            _Objtest.OrderIndex = LordeFen.Core.Common.Common.CheckNullInt(OrderIndex);
            _Objtest.LowerLimitText = LordeFen.Core.Common.Common.CheckNullString(LowerLimitText);
            _Objtest.UpperLimitText = LordeFen.Core.Common.Common.CheckNullString(UpperLimitText);

            return _Objtest;
        }

        /// <summary>
        /// Validates the range rows, merges them with the session copy, checks for clashes, then
        /// saves the header and the rows. It returns the id passed in, which is 0 from OnPost, when
        /// any check fails or an exception is logged. Otherwise it returns the save result.
        /// </summary>
        private async Task<long> UpdateTestParameterWithRangeList(TestParameter testParameterData, long testParameterId)
        {
            try
            {
                if (ValidAddRange())
                {
                    // Must run before ValidateRangeValue. It rewrites the row ids and puts the
                    // merged list into the session, and CreateTestParameterDetails reads the rows
                    // from there.
                    GetRangeList();

                    {
                        if (ValidateRangeValue())
                        {
                            testParameterId = await _Common.CreateOrUpdateTestParameter(testParameterData);

                            if (testParameterId > 0)
                            {
                                // Links the chosen test master to the parameter id that was just
                                // saved.
                                var testMasterResult = _Common.CreateTestDetails(TestMasterId, testParameterId);
                                var result = await _Common.CreateTestParameterDetails(testParameterId, SessionHelper.OrderEntrySession.TestParameterDetailList);
                            }
                        }
                    }

                }
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
            }
            return testParameterId;
        }

        /// <summary>
        /// Prepares the bound rows for saving. Session rows that are marked obsolete and already
        /// have a database id are appended, so their removal is sent too. Temporary negative ids
        /// are reset to 0 so those rows are treated as new. Null-safe conversions are applied and
        /// the organisation is stamped. Example: bound ids [12, -2] plus an obsolete session row 9
        /// become [12, 0, 9]. Nothing happens when the bound list is empty.
        /// </summary>
        private void GetRangeList()
        {
            if (TestParameterMasterOtherList != null && TestParameterMasterOtherList.Count > 0)
            {
                if (SessionHelper.OrderEntrySession.TestParameterDetailList != null && SessionHelper.OrderEntrySession.TestParameterDetailList.Count > 0)
                {
                    for (int i = 0; i < SessionHelper.OrderEntrySession.TestParameterDetailList.Count; i++)
                    {
                        if (SessionHelper.OrderEntrySession.TestParameterDetailList[i].IsObsolete)
                        {
                            if (SessionHelper.OrderEntrySession.TestParameterDetailList[i].Id > 0)
                            {
                                TestParameterMasterOtherList.Add(SessionHelper.OrderEntrySession.TestParameterDetailList[i]);
                            }
                        }
                    }
                }

                for (int i = 0; i < TestParameterMasterOtherList.Count; i++)
                {
                    if (TestParameterMasterOtherList[i].Id < 0)
                    {
                        TestParameterMasterOtherList[i].Id = 0;
                    }
                    else
                    {
                        TestParameterMasterOtherList[i].Id = LordeFen.Core.Common.Common.CheckNullInt64(TestParameterMasterOtherList[i].Id);
                    }

                    TestParameterMasterOtherList[i].GenderId = LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].GenderId);
                    TestParameterMasterOtherList[i].AgeFrom =LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].AgeFrom);
                    TestParameterMasterOtherList[i].AgeTo = LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].AgeTo);
                    TestParameterMasterOtherList[i].DiagnosisRemark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].DiagnosisRemark);
                    TestParameterMasterOtherList[i].RecommendationRemark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].RecommendationRemark);
                    TestParameterMasterOtherList[i].Remark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Remark);
                    TestParameterMasterOtherList[i].OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                }
                // The session now holds the full list to save, including the obsolete rows.
                SessionHelper.OrderEntrySession.TestParameterDetailList = TestParameterMasterOtherList;
            }
        }

        /// <summary>
        /// To Delete an existing Test Parameter record
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostDelete(string Code, string Title)
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            try
            {
                Title = LordeFen.Core.Common.Common.Decode(Title.ToString());
                // Only ids above 5000 can be deleted; any lower id gets the system-configured
                // message.
                if (LordeFen.Core.Common.Common.CheckNullInt(HiddenId) > 5000)
                {
                    var result = await _CommonDB.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.Core.Common.Common.CheckNullInt(HiddenId), "sOrderEntry.tTestParameterMaster");

                    // After a successful delete, custom columns in two other tables whose name
                    // equals the parameter title are marked obsolete. The match is on the decoded
                    // title, so a renamed column is not affected.
                    if (result == 1)
                    {
                        string chkSQL = "Update [sHrm].[tExaminationCustomColumns] set IsObsolete = 1 where ColumnName = @ColumnName and ColumnType = 4";
                        clConnObj.ExecuteQuerySQL(chkSQL, clConnObj.GetSqlParam("@ColumnName", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(Title)));

                        string chkSQL2 = "Update [sExamination].[tOPDCustomColumns] set IsObsolete = 1 where ColumnName = @ColumnName and ColumnType = 3";
                        clConnObj.ExecuteQuerySQL(chkSQL2, clConnObj.GetSqlParam("@ColumnName", SqlDbType.NVarChar, LordeFen.Core.Common.Common.CheckNullString(Title)));
                    }

                    // Results other than -101, 0 and 1 set no message and fall through to the
                    // redirect back to this page.
                    if (result == -101)
                    {
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        await LoadAllDropDown();
                        return RedirectToPage("./Update", new { strCode = LordeFen.Core.Common.Common.Encode(Code.ToString()), hdnNavId = hdnNavId });
                    }
                    else
                    {
                        switch (result)
                        {
                            case 0:
                                TempData["ErrorMessage"] = "Error on Deletion";
                                break;

                            case 1:
                                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "Delete", 0, "", (int)AuditActivityType.Update, (int)ScreenMenuId.ClinicalInformationScreenMenu, false, false, null);
                                TempData["Message"] = "Record Deleted";
                                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                        }
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "System Configured can not be Edited or Deleted";
                }
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // Reached on errors and on the system-configured refusal. The user returns to the same
            // record, with the handler's Code parameter encoded again.
            return RedirectToPage("./Update", new { strCode = LordeFen.Core.Common.Common.Encode(Code.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Appends a blank range row only when the existing rows pass both checks and the type is
        /// 1. UpdateParameterRangeList then gives the new row a negative id.
        /// </summary>
        public async Task<IActionResult> OnPostAddEmptyRange()
        {
            try
            {
                if (ValidAddRange())
                {
                    if (ValidateRangeValue())
                    {
                        if (TypeId == 1)
                        {
                            TestParameterMasterOtherList.Add(new TestParameterDetail());
                        }
                    }
                }
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
            }

            await LoadAllDropDown();
            await UpdateParameterRangeList();

            return Page();

        }

        /// <summary>
        /// Gives each row with id 0 a temporary key of -(position + 1), so unsaved rows can be told
        /// apart by OnPostDeleteRange. Example: ids [12, 0, 0] become [12, -2, -3]. Every row also
        /// gets the gender options again, since they are not posted back. The grid is shown even
        /// when the list is empty.
        /// </summary>
        private async Task UpdateParameterRangeList()
        {
            IsShowGrid = true;
            if (TestParameterMasterOtherList != null && TestParameterMasterOtherList.Count > 0)
            {
                for (int i = 0; i < TestParameterMasterOtherList.Count; i++)
                {
                    if (TestParameterMasterOtherList[i].Id == 0)
                    {
                        var key = i + 1;
                        TestParameterMasterOtherList[i].Id = -1 * key;
                    }
                    TestParameterMasterOtherList[i].ddlGender = await _Common.FillGenderDropdown();
                }
            }
        }

        /// <summary>
        /// Rows are checked in order, and for each row the fields are checked in the order gender,
        /// age from, age to, minimum, maximum. The first missing field stops the check, and its
        /// label is placed in TempData. Non-type-1 parameters and empty lists pass. An exception is
        /// logged and counts as failure.
        /// </summary>
        private bool ValidAddRange()
        {
            try
            {
                if (TypeId == 1)
                {
                    if (TestParameterMasterOtherList != null && TestParameterMasterOtherList.Count > 0)
                    {
                        for (int i = 0; i < TestParameterMasterOtherList.Count; i++)
                        {
                            if (LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].GenderId) == 0)
                            {
                                TempData["ErrorMessage"] = "Gender";
                                return false;
                            }
                            else if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].AgeFrom) == "")
                            {
                                TempData["ErrorMessage"] = "Age From";
                                return false;
                            }
                            else if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].AgeTo) == "")
                            {
                                TempData["ErrorMessage"] = "Age To";
                                return false;
                            }
                            else if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Minimum) == "")
                            {
                                TempData["ErrorMessage"] = "Minimum";
                                return false;
                            }
                            else if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Maximum) == "")
                            {
                                TempData["ErrorMessage"] = "Maximum";
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
            }

            return false;
        }

        /// <summary>
        /// Compares every pair of active rows, in both orders, that share a gender. When their age
        /// ranges meet under the tests below, overlapping minimum and maximum values fail. If the
        /// values do not overlap, two rows both flagged normal also fail. Example: A (age 0-10,
        /// 5-10) and B (age 5-20, 8-12). With i=B and j=A, B's age from 5 lies in A's 0-10, and B's
        /// minimum 8 lies in A's 5-10, so the check fails.
        /// </summary>
        public bool ValidateRangeValue()
        {
            if (TypeId == 1)
            {
                List<TestParameterDetail> List = new List<TestParameterDetail>();
                if (TestParameterMasterOtherList != null)
                {
                    // Rows already marked obsolete are left out, so a removed row cannot block a
                    // new one.
                    List = TestParameterMasterOtherList.FindAll(item => item.IsObsolete == false);
                }

                if (List != null && List.Count > 1)
                {
                    for (int i = 0; i < List.Count; i++)
                    {
                        for (int j = 0; j < List.Count; j++)
                        {
                            if (j != i)
                            {
                                if (List[j].GenderId == List[i].GenderId)
                                {

                                    if ((List[j].AgeFrom >= List[i].AgeFrom && List[i].AgeTo >= List[j].AgeTo) || (List[j].AgeFrom <= List[i].AgeFrom && List[i].AgeFrom <= List[j].AgeTo) || (List[j].AgeFrom <= List[i].AgeTo && List[i].AgeTo <= List[j].AgeFrom))
                                    {

                                        if ((List[j].Minimum >= List[i].Minimum && List[i].Maximum >= List[j].Maximum) || (List[j].Minimum <= List[i].Minimum && List[i].Minimum <= List[j].Maximum) || (List[j].Minimum <= List[i].Maximum && List[i].Maximum <= List[j].Maximum))
                                        {
                                            TempData["ErrorMessage"] = "Please Enter The Valid Value";
                                            return false;
                                        }
                                        else if (List[j].IsNormal && List[i].IsNormal)
                                        {
                                            TempData["ErrorMessage"] = "Normal Range already set for this Age group/Gender";
                                            return false;

                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            return true;
        }

        /// <summary>
        /// Marks the row with the given id obsolete in both the bound list and the session list,
        /// then drops it from the bound list. The session keeps it so a later save can remove it
        /// from the store; a negative temporary id matches no saved row. An empty id changes
        /// nothing, and the page is still redisplayed.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteRange(string rangeId)
        {
            try
            {
                if (!string.IsNullOrEmpty(rangeId))
                {
                    TestParameterMasterOtherList.Where(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt64(rangeId)).ToList().ForEach(i => i.IsObsolete = true);
                    List<TestParameterDetail> ToalList = SessionHelper.OrderEntrySession.TestParameterDetailList;
                    ToalList.Where(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt64(rangeId)).ToList().ForEach(i => i.IsObsolete = true);
                    SessionHelper.OrderEntrySession.TestParameterDetailList = ToalList;
                    TestParameterMasterOtherList = TestParameterMasterOtherList.Where(item => item.IsObsolete == false).ToList();
                    // Cleared so the form renders from the filtered list; otherwise posted values
                    // would be shown in the wrong grid rows.
                    ModelState.Clear();
                    await UpdateParameterRangeList();
                }
            }
            catch (Exception lobjErr)
            {
                Log.Error(lobjErr, lobjErr.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            await LoadAllDropDown();

            return Page();
        }
    }
}
