/*
 * Runs the Razor page that saves a policy master record. On each request the constructor reads
 * hdnNavId from the query, sets the screen title and checks the Create permission. OnGet fills the
 * policy-type dropdown through PolicyMasterCommon. OnPost checks the permission and the model
 * state, then copies the bound strings into a PolicyMaster entity. It passes that entity to
 * PolicyMasterCommon.CreateOrUpdatePolicyMaster and turns the returned Id/Tempvalue dictionary
 * into TempData messages before redirecting back to this page.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Support.Claim.PolicyMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowUpdate { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Read from the query string in the constructor and passed on in every redirect, so the
        /// caller's navigation context is kept across post-redirect-get.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }

        [BindProperty]
        public string PolicyNumber { get; set; }

        [BindProperty]
        public string CompanyName { get; set; }

        [BindProperty]
        public string InsuranceCompanyName { get; set; }

        [BindProperty]
        public string PolicyType { get; set; }

        /// <summary>
        /// Every path that returns Page() rebuilds this list first, because the view needs the
        /// items to render the dropdown.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlPolicyType { get; set; }

        /// <summary>
        /// The numeric inputs are held as strings and parsed in OnPost, so a non-numeric value
        /// throws there and is reported by the catch block rather than by model validation.
        /// </summary>
        [BindProperty]
        public string NoOfLifeCovered { get; set; }

        [BindProperty]
        public string OriginalPremium { get; set; }

        [BindProperty]
        public string AdditionPremium { get; set; }

        [BindProperty]
        public string DeletionPremium { get; set; }

        [BindProperty]
        public bool InActive { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public string Id { get; set; }

        /// <summary>
        /// Required makes a missing date fail ModelState, which is why OnPost can later call .Value
        /// on it without a null check.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [Required]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// Each access creates a new PolicyMasterCommon over the same connection options, so no
        /// state carries over between calls.
        /// </summary>
        public PolicyMasterCommon _Common => new PolicyMasterCommon(strConnectionString);

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed. If it happens before GetPermission runs,
            // AllowCreate stays false and OnPost refuses the save.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.PolicyMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                // If loading fails, ddlPolicyType stays null and the page still renders.
                ddlPolicyType = await _Common.BindPolicyTypeMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnPost()
        {
            // The permission is checked before validation, so a user without Create rights is
            // redirected with a message even when the form is invalid.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to perform this action";
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlPolicyType = await _Common.BindPolicyTypeMaster();
                return Page();
            }
            try
            {
                LordeFen.Core.Business.Support.ClaimBE.PolicyMaster Policydata = new LordeFen.Core.Business.Support.ClaimBE.PolicyMaster();
                Policydata.PolicyNumber = PolicyNumber;
                Policydata.OrgId = SecuritySession.UserProfile.OrgId;
                // A lifted nullable comparison; both values are non-null once validation has
                // passed. Equal dates are accepted. For example, From on day 10 and To on day 9
                // gives false, so the page is shown again with an error.
                if (ToDate >= FromDate)
                {
                    Policydata.FromDate = FromDate.Value;
                    Policydata.ToDate = ToDate.Value;
                }
                else
                {
                    TempData["ErrorMessage"] = "From Date should be small than To Date";
                    ddlPolicyType = await _Common.BindPolicyTypeMaster();
                    return Page();
                }
                Policydata.CompanyName = CompanyName.ToString();
                Policydata.InsuranceCompanyName = InsuranceCompanyName.ToString();
                // int.Parse throws FormatException on "" or text such as "abc", and a null string
                // fails on .ToString(); either way control jumps to the catch block.
                Policydata.PolicyTypeId = int.Parse(PolicyType);
                Policydata.NoOfLifeCovered = int.Parse(NoOfLifeCovered.ToString());
                Policydata.OriginalPremium = int.Parse(OriginalPremium.ToString());
                // A blank optional premium leaves the entity's default value rather than failing
                // the parse.
                if (!string.IsNullOrEmpty(AdditionPremium))
                {
                    Policydata.AdditionPremium = int.Parse(AdditionPremium.ToString());
                }
                if (!string.IsNullOrEmpty(DeletionPremium))
                {
                    Policydata.DeletionPremium = int.Parse(DeletionPremium.ToString());
                }
                if (!string.IsNullOrEmpty(Remark))
                {
                    Policydata.Remark = Remark.ToString();
                }
                // Only a true value is copied, so an unchecked box leaves the entity's own
                // default.
                if(InActive==true)
                {
                    Policydata.InActive = InActive;
                }                             
                Policydata.CreatedUserId = SecuritySession.UserProfile.UserId;
                Policydata.UpdatedUserId = SecuritySession.UserProfile.UserId;
                // The audit entry is written before the save is attempted and does not depend on
                // its result.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, "Create", 0, "", 3, 2023);

                // A non-empty Id makes PolicyMasterCommon take its Id > 0 branch. A value that
                // cannot be converted throws into the catch block.
                if (!string.IsNullOrEmpty(Id))
                {
                    Policydata.Id = Convert.ToInt32(Id);
                }              

                IDictionary<string, string> strResult = null;
                strResult = await _Common.CreateOrUpdatePolicyMaster(Policydata);
                if (strResult != null)
                {
                    // "1" marks success and goes to Message; "2" marks failure and goes to
                    // ErrorMessage. Both keys are always present in the dictionaries that
                    // PolicyMasterCommon returns.
                    if (strResult["Id"].ToString() == "1")
                    {
                        TempData["Message"] = strResult["Tempvalue"].ToString();
                    }
                    if (strResult["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = strResult["Tempvalue"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // One generic message covers every parse, null or database failure; the details go
                // only to the log.
                TempData["ErrorMessage"] = "Please enter valid values";
            }
            // Success and handled failures both end in a redirect, so refreshing the browser does
            // not post the form again.
            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
        }
    }
}
