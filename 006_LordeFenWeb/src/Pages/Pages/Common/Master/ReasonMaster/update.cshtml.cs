/*
 * Page model for editing or deleting one reason, addressed by an encoded id. OnGet decodes the id,
 * loads the organisation's matching reason and copies it into the bound fields, and a bad or
 * unknown id redirects to Index. OnPost rechecks edit permission and validation, blocks marking a
 * referenced reason obsolete, saves through CommonReasonMaster.CreateUpdate, writes an audit entry
 * and redirects to Create. OnPostDelete calls the delete procedure directly, maps its result codes
 * to messages and evicts both cached reason lists on success.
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
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        CommonReasonMaster CommonReasonMasterObj => new CommonReasonMaster(strConnectionString);
        
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        /// <summary>
        /// Because this is Required, a post with an empty name fails validation and gets the
        /// fill-all-fields message.
        /// </summary>
        [Required]
        [BindProperty]
        public string SearchName { get; set; }

        [BindProperty]
        public string SearchRemark { get; set; }

        [Required]
        [BindProperty]
        public int SearchCategoryId { get; set; }

        [BindProperty]
        public int ReasonId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }

        public List<SelectListItem> ddlCategory { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Message { get; private set; } = "";

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        public List<Reason> reasonList = new List<Reason>();

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration)
               : base(httpContextAccessor, _strConnectionString)
        {
            IAppCache cache = new CachingService();
            // This must be set before the cached drop-down is filled below, because that factory
            // builds CommonReasonMaster from this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.CommonMaster.ReasonMaster, strConnectionString);
            GetPermission();
            this.ddlCategory = cache.GetOrAdd("FillCategoryDropDown", () => CommonReasonMasterObj.FillCategoryDropDown());
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        /// <summary>
        /// Reads the edit and delete permissions, so AllowCreate stays false on this page.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ReasonMaster, PermissionType.EDIT);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.ReasonMaster, PermissionType.DELETE);
        }

        public async Task<IActionResult> OnGet(string reasonmasterid)
        {
            ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
            Reason reason = new Reason();
            List<Reason> Reasonlist = new List<Reason>();
            try
            {
                // Decode must yield a numeric string. Otherwise int.Parse throws, and the catch
                // turns that into a Record Not Found redirect.
                reasonmasterid = Decode(reasonmasterid);
                // An id of 0 or less skips the lookup and shows an empty form.
                if (int.Parse(reasonmasterid) > 0)
                {
                    this.ReasonId = Convert.ToInt32(reasonmasterid);
                    reason.Id = Convert.ToInt32(reasonmasterid);
                    reason.OrgId = SecuritySession.UserProfile.OrgId;

                    // SearchCategoryId is not bound on GET and is still 0 here, so the lookup runs
                    // with category 0.
                    if (SearchCategoryId > 0)
                    {
                        reason.CategoryId = SearchCategoryId;
                    }
                    else
                    {
                        reason.CategoryId = 0;
                    }

                    // The list is fetched for this id and organisation, then searched again for
                    // the exact id.
                    var list = await ReasonMasterDBObj.GetReasonList(reason, false);
                    Reasonlist = list;
                    // If no row matches, FirstOrDefault returns null and the next line throws,
                    // which the catch reports as Record Not Found.
                    reason = Reasonlist.FirstOrDefault(a => a.Id == Convert.ToInt32(reasonmasterid));
                    SearchName = reason.Name;
                    SearchRemark = reason.Remark;
                    SearchCategoryId = reason.CategoryId;
                    IsObsolete = reason.IsObsolete;
                    ReasonId = reason.Id;
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);//Handle if any error has created
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            // Only a non-zero ReasonId needs edit permission. Without it the user is sent to Index
            // with a Permission Denied message.
            if (this.ReasonId != 0 && !AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission Denied";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            if (ModelState.IsValid)
            {
                try
                {
                    Reason reason = new Reason();
                    if (!string.IsNullOrEmpty(this.ReasonId.ToString()))
                    {
                        reason.Id = this.ReasonId;
                    }
                    else
                    {
                        reason.Id = 0;
                    }
                    reason.Name = SearchName;
                    reason.Remark = SearchRemark;
                    reason.OrgId = SecuritySession.UserProfile.OrgId;
                    reason.IsObsolete = IsObsolete;
                    reason.CategoryId = SearchCategoryId;
                    bool isreferred = false;
                    // As on the Create page, a reason that is still referenced cannot be flagged
                    // obsolete.
                    if (IsObsolete)
                    {
                        isreferred = await CommonReasonMasterObj.IsReferedInTransaction(this.ReasonId);
                        if (isreferred)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return Page();
                        }
                    }

                    int Result = await CommonReasonMasterObj.CreateUpdate(reason);//Update Reason
                    // Positive results count as success and -100 is the duplicate-name code. Any
                    // other value gives a creation or update error, depending on the id.
                    if (Result > 0)
                    {
                        cache.Remove("LoadReasonDropdownLists");
                        //Activity Log Start
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(CommonScreenId.CommonMaster.ReasonMaster), "Update", 0, "Reason Name-" + SearchName, (int)LogPage.MasterPages, Convert.ToInt32(LogModuleMaster.SystemAdmin),false,false,null);
                        //Activity Log End 
                        if (reason.Id == 0)
                        {
                            TempData["Message"] = "Created SuccessFully";
                        }
                        else
                        {
                            TempData["Message"] = "Updated SuccessFully";
                        }

                        // Success redirects to the Create page, not back to this record.
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else if (Result == -100)
                    {
                        TempData["ErrorMessage"] = "Name already exists with this Department Group...";
                        return Page();
                    }
                    else
                    {
                        if (reason.Id == 0)
                        {
                            TempData["ErrorMessage"] = "Error On Creation";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error On Updation";
                        }
                    }
                }
                catch (Exception Ex)
                {
                    Log.Error(Ex, Ex.Message);//Handle if any error has created
                }
            }
            else
            {
                // Invalid input, such as a missing name, stays on the page with this message.
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            return Page();
        }

        /// <summary>
        /// Deletes through ReasonMasterDB.DeleteRecord directly rather than through the helper,
        /// scoped to the session organisation.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string reasonmasterid)
        {
            IAppCache cache = new CachingService();
            try
            {
                reasonmasterid = Decode(reasonmasterid);
                ReasonMasterDB ReasonMasterDBObj = new ReasonMasterDB(strConnectionString);
                int result = 0;
                result = await ReasonMasterDBObj.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(reasonmasterid));//Delete reason

                // -101 means the reason is referenced, 0 means a procedure error and 1 means
                // success. Any other value sets no message and falls through to the redirect back
                // to this page.
                switch (result)
                {
                    case -101: //referred in transactions
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                        break;
                    case 0: // if some error has coming from stored procedure
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1: 
                        // Both reason cache keys are evicted after a successful delete.
                        cache.Remove("LoadReasonDropdownLists");
                        cache.Remove("GetReasonDropDownList");
                   //Activity Log Start
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(CommonScreenId.CommonMaster.ReasonMaster), "Delete", 0, "Reason Name-" + SearchName, (int)LogPage.MasterPages, Convert.ToInt32(LogModuleMaster.SystemAdmin),false,false,null);
                   //Activity Log End     
                        //deleted successfully
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    default:
                        break;
                }              
               
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);//Handle if any error has created
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Failures and unknown codes return to this page with the id encoded again. If Decode
            // itself threw, the incoming value is the one that gets encoded.
            return RedirectToPage("./Update", new {reasonmasterid = Encode(reasonmasterid.ToString()),hdnNavId = hdnNavId });
        }
    }
}
