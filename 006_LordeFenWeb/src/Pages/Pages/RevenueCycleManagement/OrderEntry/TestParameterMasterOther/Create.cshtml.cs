/*
 * Razor page model for creating a test parameter record. GET fills the dropdowns, a separate
 * handler returns sub-group options as JSON, and POST builds a TestParameter from the bound fields
 * and saves it through CommonTestParameterMasterOther. When TypeId is 1 the form also carries a
 * list of gender, age and minimum/maximum range rows. The AddEmptyRange and DeleteRange handlers
 * grow and shrink that list, and it must pass required-field and overlap checks before anything is
 * saved. Handlers that redisplay the page rebuild dropdowns and row numbering, and validation or
 * save failures surface through TempData["ErrorMessage"].
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestParameterMasterOther
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Taken from the session when the page model is constructed.
        /// </summary>
        public int OrgId = SecuritySession.UserProfile.OrgId;
        /// <summary>
        /// Used by every _Common call. The constructor fills it from configuration, while the
        /// injected options only go to the base class.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Read from the query string in the constructor and passed back on each redirect to Index,
        /// so the caller's navigation context is kept.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }
        /// <summary>
        /// The steps run in order inside one try block, so a failure while setting the title also
        /// leaves hdnNavId unset. A missing query value casts to a null string, which
        /// Convert.ToInt32 turns into 0. A non-numeric value throws, is logged, and leaves hdnNavId
        /// null.
        /// </summary>
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, strConnectionString);
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access builds a new CommonTestParameterMasterOther from the current connection
        /// string, so no state is shared between calls.
        /// </summary>
        public CommonTestParameterMasterOther _Common
        {
            get
            {
                return new CommonTestParameterMasterOther(strConnectionString);
            }
        }

        [BindProperty] public string HiddenId { get; set; }
        [BindProperty] public string Id { get; set; }

        [BindProperty] public string TestName { get; set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public string Remark { get; set; }
        [BindProperty] public string NormalRange { get; set; }        
        [BindProperty] public int TestMainGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTestMainGroup { get; set; }
        [BindProperty] public int TestSubGroupId { get; set; }
        [BindProperty] public List<SelectListItem> ddlTestSubGroup { get; set; }
        [BindProperty] public string DefaultValue { get; set; }
        [BindProperty] public int SampleId { get; set; }
        [BindProperty] public List<SelectListItem> ddlSample { get; set; }
        [BindProperty] public string UOM { get; set; }
        [BindProperty] public int TypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlType { get; set; }
        [BindProperty] public int ListId { get; set; }
        [BindProperty] public List<SelectListItem> ddlList { get; set; }
        [BindProperty] public string NumberFormat { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }

        /// <summary>
        /// Range rows posted back from the form and acted on only when TypeId is 1. Their Id values
        /// are 1-based row positions assigned by UpdateParameterRangeList, not stored keys.
        /// </summary>
        [BindProperty] public List<TestParameterDetail> TestParameterMasterOtherList { get; set; }
        [BindProperty] public bool IsShowList { get; set; }
        [BindProperty] public bool IsShowGrid { get; set; }
        [BindProperty] public bool IsNumberEnable { get; set; }
        [BindProperty] public int TestMasterId { get; set; }
        public List<SelectListItem> ddlTestMasterList { get; set; }
        [BindProperty] public int OrderIndex { get; set; }
        [BindProperty] public string LowerLimitText { get; set; }
        [BindProperty] public string UpperLimitText { get; set; }

        public async Task<IActionResult> OnGet()
        {
            try
            {
                await LoadAllDropDown();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in loading data";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        private async Task LoadAllDropDown()
        {
            ddlTestMasterList = await _Common.FillTestMasterDropDown();
            ddlTestMainGroup = await _Common.FillServiceMainGroupDropdown();
            // On GET, TestMainGroupId is still its default 0. After a failed post the bound main
            // group is used, so the sub-group list matches the user's selection when the page is
            // redisplayed.
            ddlTestSubGroup = await _Common.LoadSubgroupDropDown(LordeFen.Core.Common.Common.CheckNullInt(TestMainGroupId));
            ddlType = await _Common.FillListTypeDropdown();
            ddlList = await _Common.FillListValueTypeDropDown();
            ddlSample = await _Common.FillSampleDropdown();
        }
        /// <summary>
        /// Called with the selected main group and returns its sub-groups as JSON. On an exception
        /// the error is logged and the response still serialises whatever ddlTestSubGroup holds.
        /// </summary>
        public async Task<IActionResult> OnGetSubGroup(int mainGroupId)
        {
            try
            {
                ddlTestSubGroup = await _Common.LoadSubgroupDropDown(LordeFen.Core.Common.Common.CheckNullInt(mainGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(ddlTestSubGroup);
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                TestParameter testParameterData = GetTestParameterData();
                long testParameterId = 0;
                // For TypeId 1 the range rows are validated first and saved together with the
                // parameter.
                if (TypeId == 1)
                {
                    testParameterId = await CreateTestParameterWithRangeList(testParameterData, testParameterId);
                }
                else
                {
                    // For other types the parameter is saved directly and, if a positive id comes
                    // back, linked to TestMasterId.
                    testParameterId = await _Common.CreateOrUpdateTestParameter(testParameterData);
                    if (testParameterId > 0)
                    {
                        bool responseTestDetails = _Common.CreateTestDetails(TestMasterId, testParameterId);
                    }
                }

                // A positive id means success. The save can also return -102, -103 or -104, which
                // map to the duplicate messages below. A 0 from the range path means validation
                // failed and its validator has already set the message, so it just falls through
                // to redisplay.
                if (testParameterId > 0)
                {
                    TempData["Message"] = "Created Successfully";
                    // The audit entry is written only on success, before the redirect.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                           (int)ClinicalInformationScreenId.Diagnostic.TestParameterMaster, "Save", 0, "Saved", 3, 2023);
                    return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
                }
                else if (testParameterId == -102)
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
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Creation";
            }
            // Redisplay path: dropdowns and row numbering with gender lists are rebuilt so the
            // form re-renders with the user's entries.
            await LoadAllDropDown();
            await UpdateParameterRangeList();
            return Page();
        }

        /// <summary>
        /// The order is required fields, then normalisation, then overlap check, then save.
        /// testParameterId arrives as 0 and comes back unchanged when a check fails, which OnPost
        /// treats as a validation failure.
        /// </summary>
        private async Task<long> CreateTestParameterWithRangeList(TestParameter testParameterData, long testParameterId)
        {
            try
            {
                if (ValidAddRange())
                {
                    // GetRangeList sets every row's IsObsolete to false before ValidateRangeValue
                    // runs, so all posted rows take part in the overlap check.
                    GetRangeList();
                    if (ValidateRangeValue())
                    {
                        testParameterId = await _Common.CreateOrUpdateTestParameter(testParameterData);
                        if (testParameterId > 0)
                        {
                            bool responseTestDetails = _Common.CreateTestDetails(TestMasterId, testParameterId);
                            // Range rows are stored against the new parameter id after the test
                            // link is created.
                            bool responsestestParameterDetails = await _Common.CreateTestParameterDetails(testParameterId, TestParameterMasterOtherList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the id reached so far is returned to OnPost.
                Log.Error(ex, ex.Message);
            }
            return testParameterId;
        }
        /// <summary>
        /// Maps the bound form fields onto a TestParameter. User id and organisation come from the
        /// session rather than the form.
        /// </summary>
        private TestParameter GetTestParameterData()
        {
            int listValueTypeId = 0;
            // ListValueTypeId depends on SampleId and ListId. For example, SampleId 2 with ListId
            // 5 gives 0, SampleId 1 with ListId 5 gives 5, and ListId 0 gives 0.
            if (LordeFen.Core.Common.Common.CheckNullInt(SampleId) == 2)
            {
                listValueTypeId = 0;
            }
            else if (LordeFen.Core.Common.Common.CheckNullInt(ListId) > 0)
            {
                listValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(ListId);
            }
            TestParameter testParameterData = new TestParameter();
            // HiddenId supplies the record id passed to CreateOrUpdateTestParameter.
            testParameterData.Id = LordeFen.Core.Common.Common.CheckNullInt(HiddenId);
            testParameterData.Code = Code;
            testParameterData.Title = Name;
            testParameterData.Remark = Remark;
            testParameterData.SampleId = LordeFen.Core.Common.Common.CheckNullInt(SampleId) > 0 ? LordeFen.Core.Common.Common.CheckNullInt(SampleId) : 0;
            testParameterData.ClinicalUOM = UOM;
            testParameterData.ParameterValueTypeId = LordeFen.Core.Common.Common.CheckNullInt(TypeId) > 0 ? LordeFen.Core.Common.Common.CheckNullInt(TypeId) : 0;
            testParameterData.ListValueTypeId = listValueTypeId;
            testParameterData.NumericFormat = NumberFormat;
            testParameterData.ServiceSubGroupId = LordeFen.Core.Common.Common.CheckNullInt(TestSubGroupId);
            testParameterData.CreatedUserId = SecuritySession.UserProfile.UserId;
            testParameterData.UpdatedUserId = SecuritySession.UserProfile.UserId;
            testParameterData.OrgId= SecuritySession.UserProfile.OrgId;
            // Forced to false whatever the bound IsObsolete holds.
            testParameterData.IsObsolete = false;
            // Trimmed only when non-empty. Otherwise NormalRange keeps the TestParameter default.
            if (!string.IsNullOrEmpty(NormalRange))
            {
                testParameterData.NormalRange = NormalRange.Trim();
            }
            testParameterData.DefaultValue = DefaultValue;
            testParameterData.OrderIndex = OrderIndex;
            testParameterData.LowerLimitText = LowerLimitText;
            testParameterData.UpperLimitText = UpperLimitText;
            return testParameterData;
        }
        /// <summary>
        /// Adds a blank row only when TypeId is 1 and the existing rows are complete and free of
        /// overlaps. Otherwise the validator's message stays in TempData. The page is then redrawn,
        /// and the renumbering gives the new row the next id.
        /// </summary>
        public async Task<IActionResult> OnPostAddEmptyRange()
        {
            try
            {
                if (ValidAddRange() && ValidateRangeValue() && TypeId == 1)
                {
                    TestParameterMasterOtherList.Add(new TestParameterDetail());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            await LoadAllDropDown();
            await UpdateParameterRangeList();
            return Page();
        }

        /// <summary>
        /// Rows are checked in list order, and the first empty field is reported by its label
        /// alone. Non-1 types and a null or empty list pass, and an exception counts as invalid.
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
                            if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].AgeFrom) == "")
                            {
                                TempData["ErrorMessage"] = "Age From";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].AgeTo) == "")
                            {
                                TempData["ErrorMessage"] = "Age To";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Minimum) == "")
                            {
                                TempData["ErrorMessage"] = "Minimum";
                                return false;
                            }
                            if (LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Maximum) == "")
                            {
                                TempData["ErrorMessage"] = "Maximum";
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return false;
        }
        /// <summary>
        /// For TypeId 1, two rows with the same gender whose age ranges overlap must also have
        /// non-overlapping minimum/maximum ranges, and at most one of them may be flagged normal.
        /// The first conflict sets the message and returns false.
        /// </summary>
        public bool ValidateRangeValue()
        {
            if (TypeId == 1)
            {
                List<TestParameterDetail> testParameterMasterLists = new List<TestParameterDetail>();
                if (TestParameterMasterOtherList != null)
                {
                    // Obsolete rows are left out. With fewer than two remaining rows there is
                    // nothing to compare.
                    testParameterMasterLists = TestParameterMasterOtherList.FindAll(item => !item.IsObsolete);
                }
                if (testParameterMasterLists != null && testParameterMasterLists.Count > 1)
                {
                    for (int i = 0; i < testParameterMasterLists.Count; i++)
                    {
                        for (int j = 0; j < testParameterMasterLists.Count; j++)
                        {
                            // Every ordered pair is visited in both directions. The age test
                            // catches j lying inside i, or i's start falling inside j, so a
                            // partial overlap is found from one direction or the other. Ends are
                            // inclusive: Male 0–10 and Male 10–20 count as overlapping because 10
                            // lies inside 0–10.
                            if (j != i)
                            {
                                if (testParameterMasterLists[j].GenderId == testParameterMasterLists[i].GenderId)
                                {
                                    if (((testParameterMasterLists[j].AgeFrom >= testParameterMasterLists[i].AgeFrom && testParameterMasterLists[i].AgeTo >= testParameterMasterLists[j].AgeTo) ||
                                        (testParameterMasterLists[j].AgeFrom <= testParameterMasterLists[i].AgeFrom && testParameterMasterLists[i].AgeFrom <= testParameterMasterLists[j].AgeTo) ||
                                        (testParameterMasterLists[j].AgeFrom <= testParameterMasterLists[i].AgeTo && testParameterMasterLists[i].AgeTo <= testParameterMasterLists[j].AgeFrom)))
                                    {
                                        // Value ranges get the same kind of test. Example: Male
                                        // 0–10 with 1–5 and Male 5–20 with 3–8 overlap in age, and
                                        // 3 lies inside 1–5, so this fails. With 6–8 instead, the
                                        // values are disjoint and the pair passes unless both rows
                                        // are normal.
                                        if ((testParameterMasterLists[j].Minimum >= testParameterMasterLists[i].Minimum && testParameterMasterLists[i].Maximum >= testParameterMasterLists[j].Maximum) ||
                                        (testParameterMasterLists[j].Minimum <= testParameterMasterLists[i].Minimum && testParameterMasterLists[i].Minimum <= testParameterMasterLists[j].Maximum) ||
                                        (testParameterMasterLists[j].Minimum <= testParameterMasterLists[i].Maximum && testParameterMasterLists[i].Maximum <= testParameterMasterLists[j].Maximum))
                                        {
                                            TempData["ErrorMessage"] = "Please Enter The Valid Value";
                                            return false;
                                        }
                                        else if (testParameterMasterLists[j].IsNormal == true && testParameterMasterLists[i].IsNormal == true)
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
        /// Normalises posted rows before validation and save. Id is reset to 0 so each row is
        /// stored as new, null strings are replaced, IsObsolete is cleared and OrgId comes from the
        /// session.
        /// </summary>
        private void GetRangeList()
        {
            if (TestParameterMasterOtherList != null && TestParameterMasterOtherList.Count > 0)
            {
                for (int i = 0; i < TestParameterMasterOtherList.Count; i++)
                {
                    TestParameterMasterOtherList[i].Id = LordeFen.Core.Common.Common.CheckNullInt(0);
                    TestParameterMasterOtherList[i].GenderId = LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].GenderId);
                    TestParameterMasterOtherList[i].AgeFrom = LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].AgeFrom);
                    TestParameterMasterOtherList[i].AgeTo = LordeFen.Core.Common.Common.CheckNullInt(TestParameterMasterOtherList[i].AgeTo);
                    TestParameterMasterOtherList[i].DiagnosisRemark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].DiagnosisRemark);
                    TestParameterMasterOtherList[i].RecommendationRemark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].RecommendationRemark);
                    TestParameterMasterOtherList[i].Remark = LordeFen.Core.Common.Common.CheckNullString(TestParameterMasterOtherList[i].Remark);
                    TestParameterMasterOtherList[i].IsObsolete = false;
                    TestParameterMasterOtherList[i].OrgId= SecuritySession.UserProfile.OrgId;
                }
            }
        }
        /// <summary>
        /// rangeId is matched against the 1-based row ids given on the last render, and the
        /// remaining rows are renumbered. Any error is logged and the page is shown with a message.
        /// </summary>
        public async Task<IActionResult> OnPostDeleteRange(string rangeId)
        {
            try
            {
                TestParameterMasterOtherList.RemoveAll(w => w.Id == LordeFen.Core.Common.Common.CheckNullInt(rangeId));
                await UpdateParameterRangeList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Rows are numbered 1..n in list order, which is what DeleteRange matches on. The gender
        /// list is fetched once per row, so each row makes its own call.
        /// </summary>
        private async Task UpdateParameterRangeList()
        {
            if (TestParameterMasterOtherList != null && TestParameterMasterOtherList.Count > 0)
            {
                for (int i = 0; i < TestParameterMasterOtherList.Count; i++)
                {
                    TestParameterMasterOtherList[i].Id = i + 1;
                    TestParameterMasterOtherList[i].ddlGender = await _Common.FillGenderDropdown();
                }
            }
        }
    }
}
