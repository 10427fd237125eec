/*
 * Serves the page for raising a support ticket. A GET fills the module, organisation and
 * ticket-type lists and shows any one-shot message left in TempData. A POST checks the create
 * permission and the model state, validates an optional image attachment, copies the bound fields
 * into a CRMWebAPIModel and sends it through CRMWebAPIController. It takes an update path for a
 * nonzero Id and a create path otherwise, logs an activity entry on success and resets the form
 * through ClearUI. Every exit from the POST rebuilds the dropdown lists before returning the page,
 * because those list properties are not posted back.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using CommonFunction = LordeFen.Web.Pages.Pages.Common.CommonFunction;
using LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster;

namespace LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster
{
    using Common = LordeFen.Core.Common.Common;

    /// <summary>
    /// Page model for the ticket creation form. Permission, screen title, user name and licence
    /// number are all set in the constructor, so they are in place before any handler runs.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Each access builds a new TicketMaster, so no state is kept between calls.
        /// </summary>
        private TicketMaster TicketMasterObj { get { return new TicketMaster(strConnectionString); } }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public int Id { get; set; }

        public int hdnNavId { get; set; }

        [Required]
        [BindProperty]
        public int ddlProductId { get; set; }
        public List<SelectListItem> ddlProductName { get; set; }

        [Required]
        [BindProperty]
        public int ddlOrganisationId { get; set; }
        public List<SelectListItem> ddlOrganisationName { get; set; }

        [Required]
        [BindProperty]
        public int ddlModuleId { get; set; }
        public List<SelectListItem> ddlModuleName { get; set; }

        [Required]
        [BindProperty]
        public int ddlSupportCategoryId { get; set; }
        public List<SelectListItem> ddlSupportCategory { get; set; }

        [Required]
        [BindProperty]
        public short ddlSupportTicketStatusId { get; set; }
        public List<SelectListItem> ddlSupportTicketStatus { get; set; }

        [BindProperty]
        public int TicketTypeId { get; set; }
        public List<SelectListItem> ddlTicketType { get; set; }

        [Required]
        [BindProperty]
        public int ddlSupportPriorityId { get; set; }
        public List<SelectListItem> ddlSupportPriority { get; set; }

        [BindProperty]
        public string LicenseNumber { get; set; }

        [BindProperty]
        public string ContactName { get; set; }

        [BindProperty]
        public string ContactNumber { get; set; }

        [BindProperty]
        public string AlternateContactNumber { get; set; }

        [BindProperty]
        public string FromConvenientSupportTime { get; set; }

        [BindProperty]
        public string ToConvenientSupportTime { get; set; }

        [BindProperty]
        public string UserName { get; set; }

        [BindProperty]
        public string TicketDescription { get; set; }

        [BindProperty]
        public string IssueSteps { get; set; }

        public string Message { get; private set; } = "";
        public string ErrorMessage { get; private set; } = "";

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor
           ,IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected connection options go only to the base class. This model's own calls
            // use the value read from configuration here.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommunicationScreenId.Communication.TicketMaster, strConnectionString);
            // Only AllowCreate is computed. OnPost checks it before doing any work.
            GetPermission();
            // These defaults come from the session profile and the session key "LicenceNo". If the
            // form posts values for these bound fields, model binding replaces them.
            UserName = SecuritySession.UserProfile.LoginTitle;
            LicenseNumber = httpContextAccessor.HttpContext.Session.GetString("LicenceNo");
            _configuration = configuration;
        }

        /// <summary>
        /// Like TicketMasterObj, this property and the next one build a fresh instance on every
        /// access.
        /// </summary>
        private CRMWebAPIController objCRMSyncWebService { get { return new CRMWebAPIController(_configuration, strConnectionString); } }

        private CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, _configuration); } }
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Communication.TicketMaster, PermissionType.Create);
        }
        /// <summary>
        /// Reloads the module and organisation lists and resets the selected organisation to the
        /// user's session LocationId. Any posted or cleared organisation choice is overwritten each
        /// time this runs.
        /// </summary>
        private async Task BindDropdownList()
        {
            ddlModuleName = await TicketMasterObj.GetModuleMasterList();
            ddlOrganisationName = await commonFunction.GetUserLocation();
            ddlOrganisationId = SecuritySession.UserProfile.LocationId;
        }

        public async Task OnGet()
        {
            // Moves each TempData message into a page property and then nulls the key, so a
            // message is shown once.
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }
            await BindDropdownList();
            // Ticket types come from the first table of the returned DataSet, using its
            // TicketTypeId and TicketTypeName columns. A DataSet with no tables would throw here.
            DataSet ds = await objCRMSyncWebService.GetTicketTypeAsync();
            ddlTicketType = LordeFen.Core.Common.Common.DatasetTolist(ds.Tables[0], "TicketTypeId", "TicketTypeName");
        }



        public async Task<IActionResult> OnPost()
        {
            // Without create permission, only the error message is set, and control falls through
            // to the list rebuild at the end.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission denied";
            }
            else if (ModelState.IsValid)
            {
                try
                {
                    // The module list is reloaded here because list properties are empty on a
                    // POST, and the module title is looked up from it.
                    ddlModuleName = await TicketMasterObj.GetModuleMasterList();
                    var result = new CommonDataOutV1();
                    // These fixed strings become the ticket's StartTime and EndTime.
                    string starttime = "09:30";
                    string endtime = "07:00";
                    // The title of the module whose Value matches the posted id is prefixed to the
                    // description. For example, module "Billing" and description "Cannot print"
                    // give "Billing-Cannot print". If no module matches, the title is null and the
                    // result is "-Cannot print".
                    string moduleTitle = ddlModuleName.Where(m => m.Value == ddlModuleId.ToString()).Select(n => n.Text).FirstOrDefault();
                    string TicketDesc = moduleTitle + "-" + TicketDescription;
                    CRMWebAPIModel model = new CRMWebAPIModel();
                    IFormFile file = null;
                    if (Request.Form != null)
                    {
                        // Only the first uploaded file is checked and sent. If there is no file,
                        // file stays null and IsAttachment keeps its default.
                        if (Request.Form.Files.Count > 0)
                        {
                            file = Request.Form.Files[0];
                            model.IsAttachment = true;
                            var AllowedExtensions = new List<string> { "jpeg", "jpg", "png" };
                            // The extension is the text after the last dot, in lower case.
                            // "scan.PNG" gives "png" and is accepted, while "report.pdf" gives
                            // "pdf" and is rejected. A name with no dot is checked as a whole.
                            var check = file.FileName.Split('.').Last().ToLower();
                            if (!AllowedExtensions.Contains(check))
                            {
                                TempData["ErrorMessage"] = "Invalid attachment !";
                                await BindDropdownList();
                                DataSet ds = await objCRMSyncWebService.GetTicketTypeAsync();
                                ddlTicketType = LordeFen.Core.Common.Common.DatasetTolist(ds.Tables[0], "TicketTypeId", "TicketTypeName");
                                // This early return skips the final rebuild, so the lists are
                                // rebuilt just above it.
                                return Page();
                            }
                        }
                    }

                    model.Id = Id;
                    model.ddlProductId = ddlProductId;
                    model.ddlModuleId = ddlModuleId;
                    // LicenseNumber is the only field that is also trimmed after the null check.
                    model.LicenseNumber = LordeFen.Core.Common.Common.CheckNullString(LicenseNumber).Trim();
                    model.ContactNumber = LordeFen.Core.Common.Common.CheckNullString(ContactNumber);
                    model.ContactName = LordeFen.Core.Common.Common.CheckNullString(ContactName);
                    model.ddlSupportCategoryId = ddlSupportCategoryId;
                    model.ddlSupportPriorityId = ddlSupportPriorityId;
                    model.IssueDescription = LordeFen.Core.Common.Common.CheckNullString(TicketDesc);
                    model.IssueSteps = LordeFen.Core.Common.Common.CheckNullString(IssueSteps);
                    model.AlternateContactNumber = LordeFen.Core.Common.Common.CheckNullString(AlternateContactNumber);
                    // The fixed times go through the same null check as the user fields.
                    model.StartTime = LordeFen.Core.Common.Common.CheckNullString(starttime);
                    model.EndTime = LordeFen.Core.Common.Common.CheckNullString(endtime);
                    model.ddlSupportTicketStatusId = ddlSupportTicketStatusId;
                    model.UserName = UserName;
                    model.UserId = SecuritySession.UserProfile.UserId;
                    model.TicketStatusIds = "";
                    model.OrgId = ddlOrganisationId;
                    model.OrgGroupId = SecuritySession.UserProfile.OrgId;
                    model.TicketTypeId = TicketTypeId;


                    // A nonzero Id sends an update and a zero Id sends a create, both through the
                    // same service call.
                    if (Id != 0)
                    {
                        result = await objCRMSyncWebService.CreateOrUpdateSupportTicketWithAttachmentAsync(model, file); 
                        // The update counts as successful only when StatusCode is exactly -11. Any
                        // other code shows the service's message.
                        if (result.StatusCode == -11)
                        {
                            TempData["Message"] = "Updated Successfully";
                            // The activity log call runs after the success message is set, so it
                            // does not change that message.
                            await objCRMSyncWebService.CreateTicketActivityLogAsync(SecuritySession.UserProfile.UserId, "Edit", Convert.ToInt32(Id), ""); 
                            await ClearUI();
                        }
                        else
                        {
                            TempData["ErrorMessage"] = result.Message;
                        }
                    }
                    else
                    {
                        result = await objCRMSyncWebService.CreateOrUpdateSupportTicketWithAttachmentAsync(model, file);
                        // A create succeeds when StatusCode is 1 or more.
                        if (result.StatusCode >= 1)
                        {
                            TempData["Message"] = "Saved Successfully";
                            // result.Result is passed where the edit branch passes Id.
                            await objCRMSyncWebService.CreateTicketActivityLogAsync(SecuritySession.UserProfile.UserId, "Add", result.Result, ""); 
                            await ClearUI();
                            // Clearing ModelState makes the form render the values ClearUI just
                            // reset instead of the posted ones. The update branch keeps
                            // ModelState.
                            ModelState.Clear();
                        }
                        else
                        {
                            TempData["ErrorMessage"] = result.Message;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception is logged in full, and the user sees only a generic save
                    // error.
                    Log.Error(ex.ToString());
                    TempData["ErrorMessage"] = "Error in Saving";
                }
            }

            // This runs for denied, invalid, failed and successful posts alike, so the page always
            // has its lists.
            await BindDropdownList();
            DataSet ds1 = await objCRMSyncWebService.GetTicketTypeAsync();
            ddlTicketType = LordeFen.Core.Common.Common.DatasetTolist(ds1.Tables[0], "TicketTypeId", "TicketTypeName");
            return Page();
        }

        /// <summary>
        /// Resets the form fields after a successful save. The rebind at the end puts the
        /// organisation back to the session LocationId, which undoes the zero set below.
        /// </summary>
        private async Task ClearUI()
        {
            ddlOrganisationId = 0;
            ddlModuleId = 0;
            ContactName = "";
            ContactNumber = "";
            AlternateContactNumber = "";
            ddlSupportTicketStatusId = 0;
            TicketDescription = "";
            IssueSteps = "";
            await BindDropdownList();
        }
    }
}
