/*
 * Backs the page that edits or deletes one prefix record, identified by an encoded prefixmasterid
 * value. OnGet decodes the id, loads the record into the bound fields and stores the name in
 * TempData for the delete audit. OnPost rebuilds a PrefixMaster from the form and updates it; if
 * the bound Id is 0, it checks the date and creates a record instead. OnPostDelete removes the
 * record. Both post handlers always end in a redirect, so their messages travel through TempData
 * and the form is reloaded from the database.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.PrefixMaster
{
    using Common = LordeFen.Core.Common;
    using PrefixMaster = LordeFen.Core.Application.MasterBE.PrefixMaster;

    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        /// <summary>
        /// Set from the update and delete permissions in GetPermission; both stay false if the
        /// lookup throws.
        /// </summary>
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string PrefixName { get; set; }

        /// <summary>
        /// Holds the functionality loaded in OnGet; OnPost saves this value, not
        /// PrefixFunctionalityId.
        /// </summary>
        [Required]
        [BindProperty]
        public int hiddenPrefixFunctionalityId { get; set; }

        [BindProperty]
        public int PrefixFunctionalityId { get; set; }

        [Required]
        [BindProperty]
        public List<SelectListItem> ddlPrefixFunctionality { get; set; }

        /// <summary>
        /// Filled from the record's CurrentPrefix in OnGet for display; OnPost does not save it.
        /// </summary>
        [Required]
        [BindProperty]
        public string CurrentPrefixLength { get; set; }

        [Required]
        [BindProperty]
        public string PrefixSepcifiedLength { get; set; }

        /// <summary>
        /// Unlike the create page this is required and parsed with int.Parse in OnPost; non-numeric
        /// text throws and is reported as an update error.
        /// </summary>
        [Required]
        [BindProperty]
        public string MaxPrefixLength { get; set; }

        /// <summary>
        /// Non-nullable here because OnGet always fills it from the stored record.
        /// </summary>
        [Required]
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime PrefixEffectiveDate { get; set; }

        /// <summary>
        /// Record id posted back by the form; 0 sends OnPost down the create path, and any other
        /// value updates that record.
        /// </summary>
        [Required]
        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public PrefixMasterCommon _Common
        {
            get
            {
                return new PrefixMasterCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Connection settings are assigned first because every later step uses them; an exception
        /// is logged and skips the remaining steps.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(CommonScreenId.Master.PrefixMaster, strConnectionString);
                GetPermission();
                this.ddlPrefixFunctionality = _Common.BindDropDownList();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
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
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.PrefixMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.PrefixMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The id arrives encoded and is decoded first. A non-numeric result throws and redirects
        /// to the list with "Record Not Found"; 0 or less shows the page with empty fields.
        /// </summary>
        public async Task<IActionResult> OnGet(string prefixmasterid)
        {
            try
            {
                prefixmasterid = LordeFen.Core.Common.Common.Decode(prefixmasterid);
                if (int.Parse(prefixmasterid) > 0)
                {
                    PrefixMasterDB PrefixServiceClient = new PrefixMasterDB(strConnectionString);
                    PrefixMaster _PrefixMaster = new PrefixMaster();
                    _PrefixMaster.Id = Convert.ToInt32(prefixmasterid);
                    _PrefixMaster.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));
                    if (_PrefixMaster.Prefix == null)
                    {
                        _PrefixMaster.Prefix = "";
                    }
                    // Queries by the decoded id with an empty prefix and functionality 0; only the
                    // first row is used.
                    var qList = await PrefixServiceClient.GetAvailablePrefix(_PrefixMaster.Id, _PrefixMaster.Prefix, _PrefixMaster.PrefixFunctionalityId, true, _PrefixMaster.OrgId, SecuritySession.UserProfile.StoreLocationId);
                    // If no row comes back, the next line throws and the catch redirects to the
                    // list with "Record Not Found".
                    _PrefixMaster = qList.FirstOrDefault();
                    PrefixName = _PrefixMaster.Prefix;
                    PrefixFunctionalityId = _PrefixMaster.PrefixFunctionalityId;
                    hiddenPrefixFunctionalityId = _PrefixMaster.PrefixFunctionalityId;
                    CurrentPrefixLength = _PrefixMaster.CurrentPrefix;
                    PrefixSepcifiedLength = _PrefixMaster.SpecifiedPrefixLength.ToString();
                    MaxPrefixLength = _PrefixMaster.MaxPrefixLength.ToString();
                    PrefixEffectiveDate = _PrefixMaster.EffectiveDate;
                    Id = _PrefixMaster.Id;
                    // TempData keeps the name for the next request so OnPostDelete can put it in
                    // the audit entry.
                    TempData["PrefixName"] = PrefixName;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                this.ddlPrefixFunctionality = _Common.BindDropDownList();
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }

            return Page();
        }

        /// <summary>
        /// The value returned by DeleteRecord chooses the outcome: 1 writes an audit entry and
        /// redirects to Create, 0 and -101 set their own error messages, and any other value sets
        /// none. Every outcome other than 1 redirects back to this page for the same record, using
        /// the decoded id encoded again.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string prefixmasterid)
        {
            try
            {
                prefixmasterid = LordeFen.Core.Common.Common.Decode(prefixmasterid);

                CommonUtilityDB UtilityClient = new CommonUtilityDB(strConnectionString);
                int delResult = 0;
                PrefixMasterDB PrefixServiceClient = new PrefixMasterDB(strConnectionString);
                delResult = await PrefixServiceClient.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(prefixmasterid));
                switch (delResult)
                {
                    case 0:

                        TempData["ErrorMessage"] = "Error on Deletion";
                        break;
                    case 1:
                        // Reads the name that OnGet stored; TempData carries it from the GET to
                        // this POST.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.PrefixMaster, "Delete", 0, "Id-" + prefixmasterid + ",PrefixName-" + TempData["PrefixName"]);

                        TempData["Message"] = "Deleted Successfully";
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });

                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

            this.ddlPrefixFunctionality = _Common.BindDropDownList();
            return RedirectToPage("./Update", "", new { prefixmasterid = LordeFen.Core.Common.Common.Encode(prefixmasterid.ToString()), hdnNavId = this.hdnNavId });
        }

        public async Task<IActionResult> OnPost()
        {
            // Unlike Create, a validation failure redirects back to the record, so the entered
            // values are dropped and the stored record is shown with the message.
            if (!ModelState.IsValid)

            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";

                this.ddlPrefixFunctionality = _Common.BindDropDownList();
                return RedirectToPage("./Update", "", new { prefixmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = this.hdnNavId });
            }
            try
            {
                int IsUpdate = 0;
                PrefixMaster PrefixMasterInfo = new PrefixMaster();
                if (ModelState.IsValid)
                {
                    if (!string.IsNullOrEmpty(Id.ToString()))
                    {
                        PrefixMasterInfo.Id = Convert.ToInt32(Id);
                    }
                    else
                    {
                        PrefixMasterInfo.Id = 0;
                    }
                    // OrgId goes through short.Parse, so an org id outside the 16-bit range throws
                    // into the catch.
                    PrefixMasterInfo.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));

                    PrefixMasterInfo.Prefix = PrefixName;
                    PrefixMasterInfo.PrefixFunctionalityId = hiddenPrefixFunctionalityId;
                    PrefixMasterInfo.SpecifiedPrefixLength = int.Parse(PrefixSepcifiedLength);
                    PrefixMasterInfo.MaxPrefixLength = int.Parse(MaxPrefixLength);
                    PrefixMasterInfo.EffectiveDate = Convert.ToDateTime(PrefixEffectiveDate);
                    PrefixMasterInfo.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    PrefixMasterInfo.CreatedBy = (SecuritySession.UserProfile.UserId);
                    PrefixMasterInfo.UpdatedBy = (SecuritySession.UserProfile.UserId);
                    // Saving through this page always clears the obsolete flag.
                    PrefixMasterInfo.IsObsolete = false;
                    // Example: maximum 6 with a specified length of 8 is rejected with a message
                    // naming 6, then the record is reloaded; equal values pass.
                    if (PrefixMasterInfo.MaxPrefixLength < PrefixMasterInfo.SpecifiedPrefixLength)
                    {
                        TempData["ErrorMessage"] = "Prefix Max Length Should be Less then or Equal to " + PrefixMasterInfo.MaxPrefixLength;

                        this.ddlPrefixFunctionality = _Common.BindDropDownList();
                        return RedirectToPage("./Update", "", new { prefixmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = this.hdnNavId });
                    }
                    bool bIsSuccess = false;
                    PrefixMasterDB MasterServiceClient = new PrefixMasterDB(strConnectionString);
                    // Only a posted Id of 0 takes the create path: date check, then CreatePrefix.
                    // Any other Id goes to UpdatePrefix with no date check, and IsUpdate marks it
                    // for the messages.
                    if (PrefixMasterInfo.Id == 0)
                    {
                        bool IsSuccess = false;

                        IsSuccess = await _Common.ISvalidPrefixDate(PrefixMasterInfo);

                        if (IsSuccess == false)
                        {
                            TempData["ErrorMessage"] = "Prefix for the selected Effective Date Already Exists";

                            this.ddlPrefixFunctionality = _Common.BindDropDownList();
                            return RedirectToPage("./Update", "", new { prefixmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = this.hdnNavId });
                        }
                        bIsSuccess = await MasterServiceClient.CreatePrefix(PrefixMasterInfo);
                    }
                    else
                    {
                        PrefixMasterInfo.Id = Convert.ToInt32(Id);
                        bIsSuccess = await MasterServiceClient.UpdatePrefix(PrefixMasterInfo);
                        IsUpdate = 1;
                    }
                    if (bIsSuccess)
                    {
                        // The audit action is "Update" whichever path saved the record.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)CommonScreenId.Master.PrefixMaster, "Update", 0, "Prefix-" + PrefixName);

                        if (IsUpdate == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                            // Success on either path goes to the Create page, not back to this
                            // record.
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                    }
                    else
                    {
                        if (IsUpdate == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed int.Parse, is logged and reported as an update
                // error.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Updation";
            }

            // Failure paths end here, reloading this record by its encoded Id so the TempData
            // message shows beside the stored values.
            return RedirectToPage("./Update", "", new { prefixmasterid = LordeFen.Core.Common.Common.Encode(Id.ToString()), hdnNavId = this.hdnNavId });
        }
    }
}
