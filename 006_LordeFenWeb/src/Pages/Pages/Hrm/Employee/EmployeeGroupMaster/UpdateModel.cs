/*
 * Backs the page that edits or deletes one employee group. OnGet decodes the id from the query,
 * loads that row through CommonEmployeeGroup and copies its fields into the bound properties; the
 * form posts them back with the row id in EmployeeGroupDetailsMasterId. OnPost checks validation
 * and edit rights and refuses to mark a row obsolete while other records refer to it. It then
 * saves through the same helper as the create page. OnPostDelete checks delete rights, removes the
 * row through CommonUtilityDB and audits the deletion. Most outcomes redirect with a TempData
 * message, either back here with the encoded id or, on success, to the create page.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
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
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }

        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public long EmployeeGroupDetailsMasterId { get; set; }

        public CommonEmployeeGroup _Common => new(strConnectionString);
        /// <summary>
        /// Each access builds a new CommonUtilityDB from the connection options; it serves the
        /// referral check and the delete.
        /// </summary>
        public CommonUtilityDB _CommonDB => new CommonUtilityDB(strConnectionString);

        private Dictionary<string, string> keyValuePairs = [];
        public UpdateModel(Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // If an earlier step throws, GetPermission is skipped; AllowEdit and AllowDelete then
            // stay false and every post is refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeGroupMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeGroupMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeGroupMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The id arrives encoded and is decoded before parsing. A non-numeric result makes
                // Int32.Parse throw, which is logged and sends the user back to the list. Ids of 0
                // or below render an empty form.
                Id = Decode(Id);
                if (Int32.Parse(Id) > 0)
                {
                    List<EmployeeDetails> employeeDetailslist = await _Common.GetEmployeeGroupMastersDetails(Convert.ToInt32(Id), SecuritySession.UserProfile.OrgId, "", "");
                    employeeDetailslist = employeeDetailslist.ToList();
                    // Every returned row overwrites the bound fields, so with several rows the
                    // last one wins and with none the form stays empty.
                    foreach (EmployeeDetails employeeDetails in employeeDetailslist)
                    {
                        Code = employeeDetails.Code;
                        Title = employeeDetails.Title;
                        IsObsolete = employeeDetails.IsObsolete;
                        EmployeeGroupDetailsMasterId = employeeDetails.Id;
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Error Message"] = "Record Not Found";
                return RedirectToPage("./Index", new { hdnNavId = hdnNavId });
            }
            return Page();
        }

        public async Task<IActionResult> OnPost()
        {
            // Validation runs before the permission check here. Each refusal redirects to this
            // page with the encoded id so that the message survives in TempData.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });
            }
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });
            }
            if (ModelState.IsValid)
                try
                {
                    bool isRefer = false;

                    // The referral check runs only when the row is being marked obsolete; clearing
                    // the flag is never blocked. If the check throws, it reports false and the
                    // save goes ahead.
                    if (IsObsolete)
                    {
                        isRefer = await IsReferedInTransaction(Convert.ToInt32(EmployeeGroupDetailsMasterId));
                        if (isRefer)
                        {
                            TempData["ErrorMessage"] = "Referred record cannot be InActive";
                            return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });
                        }
                    }
                    EmployeeDetails employeeDetails = new EmployeeDetails();
                    employeeDetails.Id = EmployeeGroupDetailsMasterId;
                    employeeDetails.OrgId = SecuritySession.UserProfile.OrgId;
                    employeeDetails.Code = Code;
                    employeeDetails.Title = Title;
                    employeeDetails.IsObsolete = IsObsolete;
                    // EmployeeGroupDetailsMasterId comes from the posted form, and the helper's
                    // status decides between the update and create messages.
                    keyValuePairs = await _Common.CreateOrUpdatePrintTemplate(employeeDetails);

                    if (keyValuePairs != null)
                    {

                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["Tempvalue"].ToString();
                            // Success goes to the create page, not back to this record.
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = keyValuePairs["Tempvalue"].ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            // Reached after a "2" status or a logged exception; any error text shows on the
            // reloaded edit page.
            return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });

        }
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                // With no id posted, nothing is deleted and the user returns to this page without
                // a message.
                if (EmployeeGroupDetailsMasterId > 0)
                {
                    int result = await _CommonDB.DeleteRecord(SecuritySession.UserProfile.OrgId, EmployeeGroupDetailsMasterId, "sHrm.tEmployeeGroupMaster");
                    // Any result of 0 or more counts as deleted and is audited with the row id; a
                    // negative result is reported as a referenced row.
                    if (result >= 0)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeGroupMaster, AuditModeConstants.Delete, EmployeeGroupDetailsMasterId,
                        "Id- " + EmployeeGroupDetailsMasterId.ToString(), (int)HrModuleId.HumanResourceManagement, (int)GeneralMasters.EmployeeGroupMasterCategory);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    TempData["ErrorMessage"] = "Referred record cannot be Deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = Encode(EmployeeGroupDetailsMasterId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Asks CommonUtilityDB whether records elsewhere refer to this row of the employee group
        /// table, without asking for screen names. Any exception is logged and reported as not
        /// referred.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            bool isRefferred = false;
            try
            {
                CommonUtility commonUtility = new CommonUtility();
                commonUtility.TableEnumValue = TableEnum.sHrm_tEmployeeGroupMaster;
                commonUtility.IsScreenNameReturn = false;
                commonUtility.TableRowId = Convert.ToInt32(tableRowId);
                isRefferred = await _CommonDB.CheckForReferalIntigrity(commonUtility);
                return isRefferred;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message); return isRefferred;

            }
        }
    }
}
