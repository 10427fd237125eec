/*
 * Loads one company into the edit form and saves or deletes it. OnGet decodes the incoming Id,
 * reads the matching company and fills the form fields, taking both HiddenId and OrgId from the
 * record's Id. OnPost checks the edit permission set in the constructor and full model validation.
 * CreateOrUpdateServiceItem then applies the same field rules and the same two ordered writes as
 * the create page. OnPostDelete checks the delete permission, decodes the posted Id, passes it to
 * DeleteHelper and reports through TempData.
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
using System.Collections.Generic;
using Serilog;
using LordeFen.Core;


using CompanyMasterDB = LordeFen.Infrastructure.Application.MasterBL.CompanyMasterDB;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateCompanyMaster
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Resolved from IConfiguration in the constructor; the client property and DeleteHelper
        /// are both built from it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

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

        private CompanyMasterDB CompanyMasterServiceClient
        {
            // Returns a new CompanyMasterDB on each read, so OnGet and each write use their own
            // instance.
            get { return new CompanyMasterDB(this.strConnectionString); }
        }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = this.getconnectionstring(configuration);
            this.ScreenName = "Create Comapany Master";
            // AllowEdit and AllowDelete are computed once here; OnPost and OnPostDelete only read
            // them.
            GetPermission();
        }

        void GetPermission()
        {
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(true, CoreFramework.PermissionType.Delete);

        }

        public async Task OnGet(string Id)
        {
            // The Id is passed through Common.Decode before parsing; a decoded value that is not
            // an integer makes int.Parse throw, and OnGet has no catch of its own.
            Id = LordeFen.Core.Common.Common.Decode(Id);
            // Ids of zero or below leave the form empty.
            if (int.Parse(Id) > 0)
            {
                CompanyInfoDetail CompanyInfoDetailData = new CompanyInfoDetail();

                CompanyInfoDetailData.Id = int.Parse(Id);
                List<CompanyInfoDetail> _Configuration;

                _Configuration = await CompanyMasterServiceClient.GetCompanyInfo(CompanyInfoDetailData, true);
                // With no match, every bound field stays empty.
                if (_Configuration.Count >= 1)
                {
                    // Both take the record Id, so loading record 1001 gives HiddenId "1001" and
                    // OrgId "1001"; if the user changes OrgId to "1002", the save sends Id 1002
                    // with HiddenFieldId 1001.
                    HiddenId = _Configuration[0].Id.ToString();
                    OrgId = _Configuration[0].Id.ToString();
                    Code = _Configuration[0].Code;
                    Name = _Configuration[0].Name;
                }
            }
        }

        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            // HiddenId is not exempted here as it is on the create page, so a post without it
            // fails this check.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                await this.CreateOrUpdateServiceItem();
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();

        }
        private async Task CreateOrUpdateServiceItem()
        {
            // Same rules as creation: Code and Name must be non-empty, and OrgId must be exactly
            // four characters.
            if (String.IsNullOrEmpty(Code))
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0041") + " " + GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0034");

                return;
            }
            if (String.IsNullOrEmpty(Name))
            {
                TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0041") + " " + GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "ORE_0034");

                return;
            }
            if (!string.IsNullOrEmpty(OrgId))
            {
                if (OrgId.Length != 4)
                {
                    TempData["ErrorMessage"] = "Please Enter Org Id at least 4 character";

                    return;
                }
            }
            else if (string.IsNullOrEmpty(OrgId))
            {
                TempData["ErrorMessage"] = "Please Enter Org Id.";

                return;
            }

            CompanyInfoDetail CompanyInfoDetailData = new CompanyInfoDetail();
            // The Id sent for the save is the parsed OrgId, so a value such as "12AB" throws here
            // and OnPost logs it.
            CompanyInfoDetailData.Id = int.Parse(OrgId);
            CompanyInfoDetailData.Code = Code;
            CompanyInfoDetailData.Name = Name;
            if (!String.IsNullOrEmpty(HiddenId))
            {
                CompanyInfoDetailData.HiddenFieldId = System.Convert.ToInt32(HiddenId);
            }

            int CompanyInfoResult = 0;
            int CompanyInfoDetailResult = 0;
            // Both writes get the same data and always run in this order, whatever the first
            // returns.
            CompanyInfoResult = await this.CompanyMasterServiceClient.InsertUpdateCompanyInfo(CompanyInfoDetailData);
            CompanyInfoDetailResult = await this.CompanyMasterServiceClient.InsertUpdateCompanyInfoDetail(CompanyInfoDetailData);
            // Success needs both results to be at least 1; the bound fields keep their values so
            // the form still shows what was saved.
            if (CompanyInfoResult >= 1 && CompanyInfoDetailResult >= 1)
            {
                TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101");
                LordeFen.SessionHelper.CommonSession.CompanyMaster_DataList = null;


            }
            else if (CompanyInfoResult == -100 && CompanyInfoDetailResult == -100)
            {
                // -100 from both is reported as a duplicate; any other pair of results leaves no
                // message from this method.
                TempData["ErrorMessage"] = "Already Exist";
            }
        }

        #region ------ Delete Page
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            // Checked before decoding, so a denied user never reaches DeleteHelper.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            try
            {
                // Decoded as in OnGet, but a parse failure here is caught below and logged.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                DA.Utilities.DeleteHelper objDelete = new DA.Utilities.DeleteHelper(this.strConnectionString);
                // Ids of zero or below skip the delete and re-render the page.
                if (int.Parse(Id) > 0)
                {
                    int ReturnCode = 0;
                    // The decoded id fills both of the first two arguments, followed by two fixed
                    // name strings.
                    DeleteInfo deleteMsg = await objDelete.DeleteRecord(int.Parse(Id), int.Parse(Id), "sCommon.tCompanyInformation", "sCommon.pCompanySetupRemove");
                    switch (ReturnCode)
                    {
                        case -101:
                            TempData["ErrorMessage"] = deleteMsg.StatusText;
                            break;
                        case 0:
                            TempData["ErrorMessage"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0108");
                            break;

                        case 1:
                            TempData["Message"] = GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0103");
                            return RedirectToPage("./Create");
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            // Every case except a redirect ends here and re-renders the page with any TempData
            // message.
            return Page();
        }
        #endregion
    }
}
