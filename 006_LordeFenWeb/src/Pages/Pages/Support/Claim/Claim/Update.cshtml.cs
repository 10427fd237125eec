/*
 * Shows one claim for editing, and saves or deletes it. The constructor resolves the connection
 * string, navigation id, screen title and the Create, Update and Delete permissions. OnGet decodes
 * the route id, loads the claim through ClaimDB, copies its fields into bound properties and fills
 * the dropdowns from ClaimCommon. OnPost checks permission, model state, date order and two amount
 * limits before it sends a Claim to CreateOrUpdateClaim. OnPostDelete calls the shared delete
 * routine on sSupport.tClaim. Each validation failure reloads the seven master dropdowns before it
 * redisplays the page, but it does not reload the dependent list.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Serilog;
using System;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Application.SearchBE;

namespace LordeFen.Web.Pages.Pages.Support.Claim.Claim
{
    public class UpdateModel : MasterPageModel
    {
        #region "Global Variable"

        #region "Constructor"
        /// <summary>
        /// Assigned in the constructor from configuration. ClaimDB, ClaimCommon, CommonUtilityDB
        /// and EmployeeDetailsDB are all built from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;     // Store Connection String

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Copied from the loaded claim in OnGet. On save it is passed on only when true.
        /// </summary>
        public bool IsObsolete { get; set; }
        #endregion
        #region [Properties]
        /// <summary>
        /// Set from the query string in the constructor. Because it is bound with a public setter,
        /// a posted value replaces it when POST binding runs after construction.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public string ClaimNumber { get; set; }
        [BindProperty]
        public string PolicyNumber { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string DependentName { get; set; }
        /// <summary>
        /// Display text of the chosen dependent. OnPost treats text that starts with "SELF", in any
        /// letter case, as the employee's own claim.
        /// </summary>
        [BindProperty]
        public string hdnDependentNameText { get; set; }
        [BindProperty]
        public string ClaimType { get; set; }
        [BindProperty]
        public string ClaimStatus { get; set; }
        [BindProperty]
        public string TreatmentType { get; set; }
        [BindProperty]
        public string Hospital { get; set; }

        /// <summary>
        /// A required DateTime. The dd/MM/yyyy format applies when the value is rendered in edit
        /// mode.
        /// </summary>
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime FromDate { get; set; }
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// The amounts are bound as strings and parsed with decimal.Parse in OnPost. A non-numeric
        /// value throws there and ends in the "Error on saving data" path.
        /// </summary>
        [BindProperty]
        public string ApprovedAmount { get; set; }
        [BindProperty]
        public string PaidAmount { get; set; }
        [BindProperty]
        public string CareType { get; set; }
        [BindProperty]
        public string Ailment { get; set; }
        [BindProperty]
        public string ClaimAmount { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// Id of the loaded claim. OnPost copies it into the saved Claim, and OnPostDelete deletes
        /// by it rather than by the handler's Id argument.
        /// </summary>
        [BindProperty]
        public int ClaimId { get; set; }
        [BindProperty]
        public int hdnDepartment { get; set; }
        [BindProperty]
        public int hdnParticipantSourceTypeId { get; set; }
        /// <summary>
        /// Participant source id of the loaded claim as text. OnPost uses it as the participant id
        /// when the dependent text starts with SELF.
        /// </summary>
        [BindProperty]
        public string hdnReferenceEmployeeId { get; set; }
        [BindProperty]
        public int EmployeeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlPolicyNumber { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlClaimType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlClaimStatus { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlTreatmentType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlHospital { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlCareType { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlAilment { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Support.ClaimBE.Claim> _Claimlist { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDependentName { get; set; }
        #endregion
        #region "Data Members"
        /// <summary>
        /// Each access creates a new ClaimDB from the current connection string.
        /// </summary>
        public ClaimDB _claimDB => new ClaimDB(strConnectionString);
        /// <summary>
        /// Each access creates a new ClaimCommon, so every dropdown bind and save call gets its own
        /// instance.
        /// </summary>
        public ClaimCommon _Common => new ClaimCommon(strConnectionString);
        #endregion

        #endregion

        #region "Constructor"
        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection string is resolved before SetScreenTitle, which depends on it.
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.Claim, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// The three checks run in order. If one throws, the permissions after it are not evaluated
        /// and stay false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.Claim, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.Claim, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.Claim, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Returns the employee lookup for a code as JSON, with a null code sent as an empty
        /// string. OnPost also awaits it on its redisplay paths and discards the result.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            EmployeeSearch employeeSearchResult;
            var result = await _Common.GetEmployeeDetail(EmployeeCode ?? string.Empty);
            employeeSearchResult = result;
            return new JsonResult(employeeSearchResult);
        }

        #region "Data Loaders"
        private async Task<List<LordeFen.Core.Business.Support.ClaimBE.Claim>> LoadData(LordeFen.Core.Business.Support.ClaimBE.Claim ClaimObject)
        {
            List<LordeFen.Core.Business.Support.ClaimBE.Claim> list = await _claimDB.GetClaimList(ClaimObject);
            return list;
        }
        /// <summary>
        /// Loads the claim named by the encoded route id and fills the form and the dropdowns.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // Only a non-empty Id is decoded. An empty or non-integer Id makes Convert.ToInt32
                // throw, which leads to the Index redirect with "No Record Found".
                if (Id != "")
                {
                    Id = LordeFen.Core.Common.Common.Decode(Id);
                }
                var Claimdata = new LordeFen.Core.Business.Support.ClaimBE.Claim();
                Claimdata.Id = Convert.ToInt32(Id);
                Claimdata.OrgId = SecuritySession.UserProfile.OrgId;
                List<LordeFen.Core.Business.Support.ClaimBE.Claim> ClaimDataList = await LoadData(Claimdata);
                // Only the first matching row is used. With no match, the page renders with
                // default property values and unfilled dropdowns.
                if (ClaimDataList.Count >= 1)
                {
                    ClaimId = Convert.ToInt32(ClaimDataList[0].Id);
                    ClaimNumber = ClaimDataList[0].ClaimNumber;
                    // PolicyNumber holds the policy id as text, and OnPost parses it back with
                    // int.Parse into PolicyId.
                    PolicyNumber = ClaimDataList[0].PolicyId.ToString();
                    EmployeeCode = ClaimDataList[0].EmployeeCode;

                    hdnReferenceEmployeeId = ClaimDataList[0].ParticipantSourceId.ToString();
                    hdnParticipantSourceTypeId = ClaimDataList[0].ParticipantSourceTypeId;
                    // GetDependent reads EmployeeCode, so the code must be assigned before this
                    // call.
                    await GetDependent();
                    // For an employee's own claim the dependent selection is "0"; otherwise it is
                    // the dependent's participant id as text.
                    if (ClaimDataList[0].ParticipantSourceTypeId == (int)LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee)
                    {
                        DependentName = "0";
                    }
                    else
                    {
                        DependentName = ClaimDataList[0].ParticipantSourceId.ToString();
                    }
                    ClaimType = ClaimDataList[0].ClaimTypeId.ToString();
                    ClaimStatus = ClaimDataList[0].ClaimStatusId.ToString();
                    CareType = ClaimDataList[0].CareTypeId.ToString();
                    TreatmentType = ClaimDataList[0].TreatmentTypeId.ToString();
                    Hospital = ClaimDataList[0].HospitalId.ToString();
                    Ailment = ClaimDataList[0].AilmentId.ToString();
                    FromDate = ClaimDataList[0].FromDate;
                    ToDate = ClaimDataList[0].ToDate;
                    ClaimAmount = ClaimDataList[0].ClaimAmount.ToString();
                    ApprovedAmount = ClaimDataList[0].ApprovedAmount.ToString();
                    PaidAmount = ClaimDataList[0].PaidAmount.ToString();
                    Remark = ClaimDataList[0].Remark;
                    IsObsolete = ClaimDataList[0].IsObsolete;
                    ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                    ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                    ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                    ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                    ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                    ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                    ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                    if (EmployeeId > 0)
                    {
                        DependentName = _Common.LoadSettings(EmployeeId);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any exception while loading sends the user back to Index, keeping the navigation
                // id, with a TempData error.
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }
        #endregion
        #region EventHandler
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            try
            {
                // AllowDelete was set in the constructor, so a user without permission returns to
                // Update before any database call.
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "You do not have permission to delete this record";
                    return RedirectToPage("./Update", "", new { Id = Id, hdnNavId = hdnNavId });
                }
                var commondao = new CommonUtilityDB(strConnectionString);
                int lngReturnValue = 0;
                // The return code picks the outcome: 1 means deleted, -101 means the record is
                // referenced elsewhere, and 0 means failure.
                lngReturnValue = await commondao.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(ClaimId), "sSupport.tClaim");
                switch (lngReturnValue)
                {
                    case 1:
                        // Only a successful delete is written to the audit log, and the user then
                        // goes to Create instead of back to this record.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.Claim, "Delete", 0, "", 3, 2023, false, false);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        // Every code other than 1 falls through to the redirect back to Update,
                        // with only a TempData message set.
                        break;
                    case 0:
                        TempData["Message"] = "Error on loading data";
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
            ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
            ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
            ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
            ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
            ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
            ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
            return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = hdnNavId });
        }

        public async Task<IActionResult> OnPost()
        {
            // Edit permission is checked before validation. A refused user returns to Update with
            // the current ClaimId encoded in the route.
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", "", new { Id = LordeFen.Core.Common.Common.Encode(ClaimId.ToString()), hdnNavId = hdnNavId });
            }
            // When model state is invalid, for example a missing FromDate or ToDate, the page is
            // redisplayed with the dropdowns reloaded.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please fill all required field";
                ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                return Page();
            }
            else
            {
                try
                {
                    LordeFen.Core.Business.Support.ClaimBE.Claim Claimdata = new LordeFen.Core.Business.Support.ClaimBE.Claim();
                    Claimdata.PolicyId = int.Parse(PolicyNumber);
                    // The participant is the employee when hdnDependentNameText starts with SELF.
                    // Text "self" uses hdnReferenceEmployeeId with type Employee, while any other
                    // text parses DependentName as a long with type Dependent. A null text throws
                    // and reaches the catch.
                    Claimdata.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : DependentName);
                    Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                    Claimdata.ClaimTypeId = int.Parse(ClaimType);
                    Claimdata.ClaimStatusId = int.Parse(ClaimStatus);
                    Claimdata.CareTypeId = int.Parse(CareType);
                    Claimdata.TreatmentTypeId = int.Parse(TreatmentType);
                    Claimdata.HospitalId = int.Parse(Hospital);
                    Claimdata.AilmentId = int.Parse(Ailment);
                    // Equal dates are accepted. A ToDate earlier than FromDate redisplays the page
                    // with an error.
                    if (ToDate >= FromDate)
                    {
                        Claimdata.FromDate = FromDate;
                        Claimdata.ToDate = ToDate;
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "From Date should be small than To Date";
                        ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                        Claimdata.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : DependentName);
                        Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                        ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                        ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                        ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                        ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                        ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                        ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                        await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                        return Page();
                    }
                    // The approved amount may equal the claim amount. With a claim of 500, an
                    // approved amount of 500 passes and 600 is rejected.
                    if (decimal.Parse(ApprovedAmount) <= decimal.Parse(ClaimAmount))
                    {
                        Claimdata.ClaimAmount = decimal.Parse(ClaimAmount);
                        Claimdata.ApprovedAmount = decimal.Parse(ApprovedAmount);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Claim Amount should be greater than Approved Amount";
                        ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                        Claimdata.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : DependentName);
                        Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                        ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                        ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                        ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                        ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                        ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                        ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                        await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                        return Page();
                    }
                    // The paid amount must not exceed the approved amount. With 500 approved, a
                    // paid amount of 450 is stored and 520 redisplays the page with an error.
                    if (decimal.Parse(PaidAmount) <= decimal.Parse(ApprovedAmount))
                    {
                        Claimdata.PaidAmount = decimal.Parse(PaidAmount);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Approved Amount should be greater than paid Amount";
                        ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                        Claimdata.ParticipantSourceId = long.Parse(hdnDependentNameText.ToUpper().StartsWith("SELF") ? hdnReferenceEmployeeId.ToString() : DependentName);
                        Claimdata.ParticipantSourceTypeId = Convert.ToInt32(hdnDependentNameText.ToUpper().StartsWith("SELF") ? LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Employee : LordeFen.Core.Business.ClinicalInformationBE.ParticipantSourceTypeEnum.Dependent);
                        ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                        ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                        ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                        ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                        ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                        ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                        await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                        return Page();
                    }
                    // Store location, user ids and OrgId come from the session profile, not from
                    // posted fields.
                    Claimdata.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    if (!string.IsNullOrEmpty(Remark))
                    {
                        Claimdata.Remark = Remark;
                    }
                    Claimdata.CreatedUserId = SecuritySession.UserProfile.UserId;
                    Claimdata.UpdatedUserId = SecuritySession.UserProfile.UserId;
                    Claimdata.OrgId = SecuritySession.UserProfile.OrgId;
                    // Only a true IsObsolete is copied, so false leaves the Claim's default value.
                    if (IsObsolete)
                    {
                        Claimdata.IsObsolete = IsObsolete;
                    }
                    if (!string.IsNullOrEmpty(ClaimId.ToString()))
                    {
                        Claimdata.Id = Convert.ToInt32(ClaimId);
                        Claimdata.ClaimNumber = ClaimNumber;
                    }
                    // The result dictionary's "Id" selects the message: "1" puts Tempvalue in
                    // Message, "2" puts it in ErrorMessage, and any other value shows nothing. If
                    // the "Id" key is missing, the indexer throws into the catch.
                    IDictionary<string, string> ReturnMessage = null;
                    var result = await _Common.CreateOrUpdateClaim(Claimdata);
                    ReturnMessage = result;
                    if (ReturnMessage != null)
                    {
                        if (ReturnMessage["Id"].ToString() == "1")
                            TempData["Message"] = ReturnMessage["Tempvalue"].ToString();
                        if (ReturnMessage["Id"].ToString() == "2")
                            TempData["ErrorMessage"] = ReturnMessage["Tempvalue"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error on saving data";
                }
                // Whether the save succeeds or fails, the user is redirected to Create, and the
                // TempData messages carry the outcome across the redirect.
                ddlPolicyNumber = await _Common.BindDropDownListPolicyMaster();
                ddlClaimType = await _Common.BindDropDownListClaimTypeMaster();
                ddlClaimStatus = await _Common.BindDropDownListClaimStatusMaster();
                ddlTreatmentType = await _Common.BindDropDownListTreatmentTypeMaster();
                ddlHospital = await _Common.BindDropDownListClaimHospitalMaster();
                ddlCareType = await _Common.BindDropDownListClaimCareTypeMaster();
                ddlAilment = await _Common.BindDropDownListClaimAilmentMaster();
                await OnGetEmployeeDetails(LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }

        }
        #endregion

        #region Helpers


        /// <summary>
        /// Builds the dependent dropdown for EmployeeCode from the family relation query and tags
        /// the query with the claim dashboard target. With no code, the list is set to empty.
        /// </summary>
        public async Task GetDependent()
        {
            try
            {
                List<SelectListItem> List = new List<SelectListItem>();
                //Employee Dropdown
                if (!string.IsNullOrEmpty(EmployeeCode))
                {
                    var datadao = new EmployeeDetailsDB(strConnectionString);
                    List<EmployeeFamilyDetails> Dependent;
                    var result = await datadao.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, (int)DashboardTargetMasterEnums.DepedentDashBoard_Claim, 0, EmployeeCode.Trim(), SecuritySession.UserProfile.LocationId);
                    Dependent = result;
                    foreach (var item in Dependent)
                    {
                        SelectListItem selectListItem = new SelectListItem();
                        // An entry is skipped only when its EmployeeId is zero or less, the
                        // sHrm.IsShowDependent setting is false and ClaimId is zero or less. On an
                        // existing claim with ClaimId 7, every entry is kept.
                        if (item.EmployeeId <= 0 && !Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                        {
                            if (string.IsNullOrEmpty(ClaimId.ToString()))
                            {
                                continue;
                            }
                            else if (long.Parse(ClaimId.ToString()) <= 0 || Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                            {
                                continue;
                            }
                        }
                        selectListItem.Text = item.Name;
                        selectListItem.Value = item.Id.ToString();
                        List.Add(selectListItem);
                    }
                }
                // The list is assigned even when empty, so the view gets an empty list rather than
                // null unless the query throws first.
                ddlDependentName = List;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        #endregion
    }
}
