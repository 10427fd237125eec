/*
 * Backs the edit page for one employee sub type record. OnGet decodes the encoded id, then loads
 * the record and both dropdowns. OnPost checks edit permission and validation, blocks marking a
 * referenced record obsolete, then saves. OnPostDelete checks delete permission, deletes the row,
 * clears the organization's cached dropdown entry and writes an audit entry. Permissions are set
 * only in the constructor, so both post handlers rely on it having completed; they report outcomes
 * through TempData and a redirect that carries hdnNavId.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSubTypeMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public long EmployeeSubTypeMasterId { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int EmployeeSubTypeId { get; set; }

        [BindProperty]
        [Required]
        public int EmployeeTypeId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// Receives the save result; OnPost reads its Id and Tempvalue keys.
        /// </summary>
        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
        public List<SelectListItem> ddlEmployeeSubTypeGroup { get; set; }
        
        public List<SelectListItem> ddlEmployeeType { get; set; }
        public List<SelectListItem> _EmployeeSubGroup { get; set; }
        /// <summary>
        /// Same setup as the list page, but loads edit and delete rights. If anything before
        /// GetPermission throws, both rights stay false and both post handlers refuse.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeSubTypeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public CommonEmployeeSubTypeMaster _Common
        {
            get
            {
                CommonEmployeeSubTypeMaster objCommon = new CommonEmployeeSubTypeMaster(strConnectionString);
                return objCommon;
            }
        }
        void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSubTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSubTypeMaster, PermissionType.Delete);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Creates a new CommonUtilityDB on each access; it is used for deletion and for the
        /// reference check.
        /// </summary>
        public CommonUtilityDB _CommonDB
        {
            get
            {
                CommonUtilityDB _CommonDB = new CommonUtilityDB(strConnectionString);
                return _CommonDB;
            }
        }

        /// <summary>
        /// The Id arrives encoded and is decoded before parsing. A value that fails to parse throws
        /// and sends the user back to Index with "Record Not Found". An id of 0 or less renders the
        /// page with empty fields and no dropdowns.
        /// </summary>
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                Id = Core.Common.Common.Decode(Id);
                if (int.Parse(Id) > 0)
                {
                    // EmployeeSubTypeId and EmployeeTypeId are not bound on GET, because
                    // BindProperty without SupportsGet binds only non-GET requests. Both filters
                    // are therefore 0 here.
                    var getResult = await _Common.GetAvailableEmployeeDetail(Convert.ToInt32(Id), SecuritySession.UserProfile.OrgId, "", "", EmployeeSubTypeId, EmployeeTypeId);

                    var result = getResult.ToList();
                    // If several rows come back, the last one's values win; if none come back, the
                    // fields keep their defaults.
                    foreach (var item in result)
                    {
                        this.Code = item.Code;
                        this.Title = item.Title;
                        this.IsObsolete = item.IsObsolete;
                        this.EmployeeSubTypeMasterId = item.Id;
                        // The first dropdown's value comes from the row's EmployeeTypeGroupId.
                        this.EmployeeSubTypeId = item.EmployeeTypeGroupId;
                        this.EmployeeTypeId = item.EmployeeTypeId;

                    }
                    this.ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
                    // Runs after the loop so the dependent list is filtered by the group id just
                    // loaded.
                    this.ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId); 
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            return Page();
        }
        /// <summary>
        /// Permission is checked before validation, so a user without edit rights never reaches the
        /// save. Invalid input redirects back here, and the id is encoded again to rebuild the
        /// Update link.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(this.EmployeeSubTypeMasterId.ToString()), hdnNavId = this.hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    var ReferedExists = false;
                    // Only marking a record obsolete triggers the reference check; saving an
                    // active record skips it.
                    if (IsObsolete)
                    {
                        Task<bool> Refercheck = IsReferedInTransaction(Convert.ToInt32(EmployeeSubTypeMasterId));
                        ReferedExists = await Refercheck;
                        if (ReferedExists)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(this.EmployeeSubTypeMasterId.ToString()), hdnNavId = this.hdnNavId });
                        }
                    }
                    var updateResult = new EmployeeDetails()
                    {
                        Id = EmployeeSubTypeMasterId,
                        OrgId = SecuritySession.UserProfile.OrgId,
                        Code = Code,
                        Title = Title,
                        IsObsolete = IsObsolete,
                        EmployeeSubTypeId = EmployeeSubTypeId,
                        EmployeeTypeId=EmployeeTypeId
                    };

                    // An Id of "1" in the result means success and sends the user to Create with
                    // the returned message. An Id of "2" stores the error and falls through to the
                    // redirect below. A missing key throws and is only logged.
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(updateResult);

                    if (keyValuePairs != null)
                    {
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            this.ddlEmployeeSubTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
            this.ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId); 
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(this.EmployeeSubTypeMasterId.ToString()), hdnNavId = this.hdnNavId });
        }
        /// <summary>
        /// Delete rights are checked first. An id of 0 or less skips the delete and just returns to
        /// Update.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            IAppCache cache = new CachingService();
            try
            {
                if (EmployeeSubTypeMasterId > 0)
                {
                    var checkSuccess = await _CommonDB.DeleteRecord(SecuritySession.UserProfile.OrgId, EmployeeSubTypeMasterId, "sHrm.tEmployeeSubTypeMaster");
                    // A result of 0 or more counts as deleted; a negative result is reported as a
                    // referenced record.
                    if (checkSuccess >= 0)
                    {
                        // The cache key is prefixed with the organization id, so only that
                        // organization's cached dropdown entry is removed. For example, org 12
                        // clears "12_LoadDropDownsEmployeeSubTypeMaster".
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_LoadDropDownsEmployeeSubTypeMaster");
                        // The audit entry is written only after a successful delete, under the
                        // same task id used by the permission checks.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)TaskId.EmployeeManagement.EmployeeSubTypeMaster, "Delete", EmployeeSubTypeMasterId, "Id" + EmployeeSubTypeMasterId.ToString(), (int)PermissionType.Update, 2023);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                    }
                    else
                        TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = Core.Common.Common.Encode(this.EmployeeSubTypeMasterId.ToString()), hdnNavId = this.hdnNavId });

        }
        /// <summary>
        /// Same dependent dropdown handler as the list page. A null id converts to 0; a non-numeric
        /// id is logged and yields JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {
                _EmployeeSubGroup = await _Common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(_EmployeeSubGroup);
        }
        /// <summary>
        /// Builds a CommonUtility naming this table and row, then asks the database whether other
        /// records refer to it. Any exception is logged and false is returned, so OnPost then lets
        /// the record be marked obsolete.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {
                CommonUtility utility = new CommonUtility();
                utility.TableEnumValue = TableEnum.tEmployeeSubTypeMaster;
                utility.IsScreenNameReturn = false;
                utility.TableRowId = Convert.ToInt32(tableRowId);
                isRefferred = await _CommonDB.CheckForReferalIntigrity(utility);
                return isRefferred;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return isRefferred;
        }
    }

}
