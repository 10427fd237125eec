/*
 * Page model for entering a new reason. The constructor sets up each request: connection options,
 * screen title, create permission, the cached category list and the navigation id from the query
 * string. OnPost checks permission and validation, builds a Reason from the bound fields and the
 * session profile, refuses to mark a referenced reason obsolete, and saves through
 * CommonReasonMaster.CreateUpdate. On success it writes an audit entry and redirects back here
 * with a TempData message, which OnGet moves into Message or ErrorMessage.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using Log = Serilog.Log;

namespace LordeFen.Web.Pages.Pages.Common.Master.ReasonMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each access creates a fresh helper from strConnectionString, so the helper is only
        /// usable after the constructor has set that field.
        /// </summary>
        CommonReasonMaster CommonReasonMasterObj => new CommonReasonMaster(strConnectionString);
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [Required]
        [BindProperty]
        public int ddlCategoryId { get; set; }

        [BindProperty]
        public int ReasonId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public List<SelectListItem> ddlCategoryName { get; set; }

        /// <summary>
        /// Navigation id read from the query string in the constructor and passed back on every
        /// redirect.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public string Message { get; private set; } = "";

        public string ErrorMessage { get; private set; } = "";

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
       : base(httpContextAccessor, _strConnectionString)
        {
            IAppCache cache = new CachingService();
            // This must run before the drop-down is filled below, because that factory builds
            // CommonReasonMaster from this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.CommonMaster.ReasonMaster, strConnectionString);
            GetPermission();
            // GetOrAdd runs the category query only when the FillCategoryDropDown entry is absent
            // from the cache.
            this.ddlCategoryName = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());

            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

        }

        /// <summary>
        /// Only the create permission is read here, so AllowEdit and AllowDelete keep their default
        /// false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ReasonMaster, PermissionType.NEW);
        }

        /// <summary>
        /// Shows a message left by the post-save redirect once, then clears its TempData entry.
        /// </summary>
        public void OnGet()
        {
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
        }

        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Permission is checked before validation, so a post without create permission never
            // reaches the database.
            if (!AllowCreate)
            {
                this.ErrorMessage = "You do not have permission to create";
                return Page();
            }
            if (ModelState.IsValid)
            {
                try
                {
                    Reason reason = new Reason();
                    ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
                    if (!string.IsNullOrEmpty(this.ReasonId.ToString()))
                    {
                        reason.Id = this.ReasonId;
                    }
                    else
                    {
                        reason.Id = 0;
                    }
                    reason.Name = Name;
                    reason.Remark = Remark;                 
                    reason.CategoryId = ddlCategoryId;                  
                    reason.IsObsolete = IsObsolete;
                    reason.OrgId = SecuritySession.UserProfile.OrgId;
                    reason.CreatedBy = SecuritySession.UserProfile.UserId;
                    reason.UpdatedBy = SecuritySession.UserProfile.UserId;

                    bool isreferred = false;
                    // Only an obsolete reason needs the referral check. A reason that is still
                    // referenced cannot be made inactive, and the form is shown again with that
                    // error.
                    if (IsObsolete)
                    {
                        isreferred = await CommonReasonMasterObj.IsReferedInTransaction(Convert.ToInt32(ReasonId));
                        if (isreferred)
                        {
                            this.ErrorMessage = "Referred record can not be InActive";
                            return Page();
                        }
                    }

                    int Result = await CommonReasonMasterObj.CreateUpdate(reason);//Create Reason
                    // Any positive result counts as success, and -100 means the name is already
                    // taken. Anything else, such as 0, is reported as an insert error.
                    if (Result > 0)
                    {
                        // This evicts LoadReasonDropdownLists, in addition to the key that
                        // CreateUpdate already clears.
                        cache.Remove("LoadReasonDropdownLists");
                        //Activity Log Start
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(CommonScreenId.CommonMaster.ReasonMaster), "Create", 0, "Reason Name-" + Name, (int)LogPage.MasterPages, Convert.ToInt32(LogModuleMaster.SystemAdmin),false,false,null);
                        //Activity Log End    
                        if (Result >= 1)
                        {
                            TempData["Message"] = "Created SuccessFully";
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                        }
                        // Redirecting after success keeps a browser refresh from posting again,
                        // and the message carries over through TempData.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (Result == -100)
                    {
                        this.ErrorMessage = "Name already exists with this Department Group...";
                    }
                    else
                    {
                        this.ErrorMessage = "Error in inserting data";
                    }
                }
                catch (Exception Ex)
                {
                    // A thrown error is only logged, and the form is shown again without an error
                    // message.
                    Log.Error(Ex, Ex.Message);//Handle if any error has created
                }
            }

            // This is reached on invalid input, on error results and after caught exceptions. The
            // category list is reloaded before the form is shown again.
            this.ddlCategoryName = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());
            return Page();
        }

      
    }
}
