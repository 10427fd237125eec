/*
 * Handles the company-creation form. OnPost first checks the create permission set in the
 * constructor. It then runs model validation with HiddenId exempted and hands off to
 * CreateOrUpdateServiceItem. That method checks Code, Name and a four-character OrgId, builds a
 * CompanyInfoDetail whose Id is the parsed OrgId, and writes it through two CompanyMasterDB calls
 * in order. Outcomes go back as TempData messages on the same page, and a successful write clears
 * the company list that the Index page stores in CommonSession.
 */
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using CoreFramework = LordeFen.Core.Framework.BaseFrameworkBE;
using DA = LordeFen.Infrastructure.Framework.BaseFrameworkDA;
using FileAccess = System.IO.FileAccess;
using BE = LordeFen.Core.Framework.BaseFrameworkBE;

using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Configuration;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;
using Serilog;
using LordeFen.Core;


using CompanyMasterDB = LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateCompanyMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from IConfiguration in the constructor rather than taken from the injected
        /// options; every CompanyMasterServiceClient read builds its client from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [Required]
        [BindProperty]
        public string OrgId { get; set; }
        [Required]
        [BindProperty]
        public string Code { get; set; }
        [Required]
        [BindProperty]
        public string Name { get; set; }
        [Required]
        [BindProperty]
        public string HiddenId { get; set; }

        /// <summary>
        /// Returns a new CompanyMasterDB on each read, so the two writes in
        /// CreateOrUpdateServiceItem run on separate instances.
        /// </summary>
        private CompanyMasterDB CompanyMasterServiceClient
        {
            get { return new CompanyMasterDB(this.strConnectionString); }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = this.getconnectionstring(configuration);
            this.ScreenName = "Create Comapany Master";
            // Permission is evaluated once here, so AllowCreate stays fixed for this page model
            // instance and OnPost only reads it.
            GetPermission();
        }

        void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Create);
            
        }

        public void OnGet()
        {

        }
        public async Task<IActionResult> OnPost()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            // HiddenId carries [Required] but is empty for a new company, so its entry is marked
            // valid; Code, Name and OrgId still have to pass the check below.
            ModelState["HiddenId"].ValidationState = Microsoft.AspNetCore.Mvc.ModelBinding.ModelValidationState.Valid;
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                // Field problems found inside return normally with a TempData message; only
                // exceptions reach the catch, for example int.Parse rejecting an OrgId such as
                // "12AB".
                await this.CreateOrUpdateServiceItem();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Every path re-renders the same page, so all feedback travels in TempData.
            return Page();

        }

        private async Task CreateOrUpdateServiceItem()
        {
            // An empty Code and an empty Name produce the same joined pair of resource strings.
            if (String.IsNullOrEmpty(Code))
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager,"ORE_0041") + " " + GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0034");
                
                return;
            }
            if (String.IsNullOrEmpty(Name))
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0041") + " " + GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0034");
               
                return;
            }
            if (!string.IsNullOrEmpty(OrgId))
            {
                // OrgId must be exactly four characters: "12" and "12345" are both rejected, while
                // "0042" passes and later parses to 42.
                if (OrgId.Length != 4)
                {
                    TempData["ErrorMessage"] = "Please Enter Org Id at least 4 character";
                    
                    return;
                }              
            }
            else if (string.IsNullOrEmpty(OrgId))
            {
                // Reached when OrgId is null or empty.
                TempData["ErrorMessage"] = "Please Enter Org Id.";
                
                return;
            }
            
            CompanyInfoDetail CompanyInfoDetailData = new CompanyInfoDetail();
            // The company Id comes from OrgId, not from HiddenId.
            CompanyInfoDetailData.Id = int.Parse(OrgId);
            CompanyInfoDetailData.Code = Code;
            CompanyInfoDetailData.Name = Name;

            // HiddenFieldId is only set when HiddenId was posted; on a fresh create it is left
            // unset.
            if (!String.IsNullOrEmpty(HiddenId))
            {
                CompanyInfoDetailData.HiddenFieldId = System.Convert.ToInt32(HiddenId);
            }

            int CompanyInfoResult = 0;
            int CompanyInfoDetailResult = 0;
            // Both writes receive the same data and always run in this order; the second runs
            // whatever the first returned, and the outcome is judged on the pair.
            CompanyInfoResult = await this.CompanyMasterServiceClient.InsertUpdateCompanyInfo(CompanyInfoDetailData);
            CompanyInfoDetailResult = await this.CompanyMasterServiceClient.InsertUpdateCompanyInfoDetail(CompanyInfoDetailData);
            // Success needs both results to be at least 1; -100 from both is reported as a
            // duplicate, and a mixed pair such as 1 and -100 falls to the generic error.
            if (CompanyInfoResult >= 1 && CompanyInfoDetailResult >= 1)
            {
                TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101");
                // Drops the list Index cached in the session and empties the bound fields for the
                // next entry.
                LordeFen.SessionHelper.CommonSession.CompanyMaster_DataList = null;
                this.Code = "";
                this.OrgId = "";
                this.Name = "";
            }
            else if (CompanyInfoResult == -100 && CompanyInfoDetailResult == -100)
            {
                TempData["ErrorMessage"] = "Already Exist";
            }
            else
            {
                TempData["ErrorMessage"] = "Some Error Occur,Please Try Again Later";
            }
        }

    }
}
