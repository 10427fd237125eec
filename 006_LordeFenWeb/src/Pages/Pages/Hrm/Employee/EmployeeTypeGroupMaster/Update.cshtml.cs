/*
 * Edits or deletes one employee type group. GET decodes the id, loads matching rows through the
 * shared helper and copies their fields into bound properties that the form posts back. Save
 * checks edit permission and validation. It blocks marking a record obsolete while it is still
 * referenced, then calls the shared save helper with the record id and treats Id "11" as success.
 * Delete checks delete permission and calls a generic delete utility keyed by table name. Success
 * in either handler redirects to Create; every other outcome redirects to Update with the id
 * re-encoded and any message in TempData.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region
        [BindProperty]
        [Required]
        public string Code { get; set; }

        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        public string SearchCodeDiscription { get; set; }

        [BindProperty]
        public string SearchDiscriptionValue { get; set; }
        #endregion

        /// <summary>
        /// Bound on post. Every redirect encodes it back into the Id query value so the GET handler
        /// can reload the record.
        /// </summary>
        [BindProperty]
        public int EmployeeTypeGroupMasterId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string id { get; set; }
        [BindProperty]
        public int IsReferedInTrans { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Expression-bodied like the two helper properties below, so each access builds a new
        /// instance from the current options.
        /// </summary>
        private CommonUtilityDB commonUtilitDa => new CommonUtilityDB(strConnectionString);
        private EmployeeTypeGroupMasterCommon _Common => new EmployeeTypeGroupMasterCommon(strConnectionString);

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster, strConnectionString);
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        /// <summary>
        /// Sets the update and delete rights; AllowCreate stays false on this page.
        /// </summary>
        public void GetPermission()
        {
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeGroupMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeGroupMaster, PermissionType.Delete);
        }
        public EmployeeTypeGroupMasterCommon employeeTypeGroupObj => new EmployeeTypeGroupMasterCommon(strConnectionString);
        /// <summary>
        /// An empty id skips loading and leaves the form blank. Code and Title are not bound on
        /// GET, so the lookup runs with empty filters and the decoded id. When several rows come
        /// back, the last one wins; when none come back, the fields stay unset.
        /// </summary>
        public async Task OnGet(string Id)
        {
            if (Id != "")
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);
                List<EmployeeTypeGroupMasterEntities> employeeTypeMasterEntities = await _Common.GetEmployeeTypeGroupMasterRecords(Code ?? "", Title ?? "", Convert.ToInt32(Id));
                foreach (EmployeeTypeGroupMasterEntities _Emplotypemaster in employeeTypeMasterEntities)
                {
                    id = _Emplotypemaster.Id.ToString();
                    Code = _Emplotypemaster.Code;
                    Title = _Emplotypemaster.Title;
                    EmployeeTypeGroupMasterId = Convert.ToInt32(_Emplotypemaster.Id);
                    // bool.Parse accepts only "True" or "False" (any case). Any other stored value
                    // throws out of this handler.
                    IsObsolete = bool.Parse(_Emplotypemaster.IsObsolete);
                }
            }
        }

        /// <summary>
        /// Runs for the "Delete" page handler.
        /// </summary>
        public async Task<IActionResult> OnPostDelete()
        {
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                // An id of 0 or less skips deletion and falls through to the final redirect with
                // no message.
                if (EmployeeTypeGroupMasterId > 0)
                {
                    int ReturnCode = 0;
                    ReturnCode = await commonUtilitDa.DeleteRecord(Convert.ToInt32(SecuritySession.UserProfile.OrgId), Convert.ToInt32(EmployeeTypeGroupMasterId), "sHrm.tEmployeeTypeGroupMaster");
                    // -101 means the record is referenced and 0 means the delete failed.
                    // CustomStaus.RecordExists counts as success, and any other code is reported
                    // as invalid.
                    if (ReturnCode == -101)
                    {
                        TempData["ErrorMessage"] = "Record referred can not be deleted";
                    }
                    else if (ReturnCode == 0)
                    {
                        TempData["ErrorMessage"] = "Error on Deletion";
                    }
                    else if (ReturnCode == (int)CustomStaus.RecordExists)
                    {
                        // The audit entry is written before the redirect, using the deleted id as
                        // both the row id and the "Id-" text.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster,
                  auditParams.Parameters.Delete.ToString(), Convert.ToInt64(EmployeeTypeGroupMasterId), "Id-" + EmployeeTypeGroupMasterId.ToString(), (int)TaskId.Hrm.EmployeeTypeGroupMaster, (int)ModuleId.Employee, false, false, null);

                        TempData["Message"] = "Record Deleted Successfully";
                        return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Invalid Code expression";
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
        }

        /// <summary>
        /// Asks the shared referral check whether this table's row (table enum, organization and
        /// row id) is still used elsewhere.
        /// </summary>
        private async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            CommonUtilityDB commonUtility = new CommonUtilityDB(strConnectionString);
            CommonUtility commonUtilityObj = new CommonUtility();
            commonUtilityObj.TableEnumValue = TableEnum.tEmployeeTypeGroupMaster;
            commonUtilityObj.IsScreenNameReturn = false;
            commonUtilityObj.OrgId = SecuritySession.UserProfile.OrgId;
            commonUtilityObj.TableRowId = Convert.ToInt32(tableRowId);
            return await commonUtility.CheckForReferalIntigrity(commonUtilityObj);
        }
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ErrorMessage"] = "You do not have permission to edit this record";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
            }
            // Code and Title are required, so a blank one returns here to a freshly loaded Update
            // page.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all required fields";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    EmployeeTypeGroupMasterEntities employeetypegroupmaster = new EmployeeTypeGroupMasterEntities();
                    // The helper sends this as @rId, so the save targets this record instead of
                    // sending 0 as the create page does.
                    employeetypegroupmaster.EmployeeTypeGroupMastId = Convert.ToInt32(EmployeeTypeGroupMasterId);
                    employeetypegroupmaster.Code = Code;
                    employeetypegroupmaster.Title = Title;
                    // Sent as "True" or "False" text.
                    employeetypegroupmaster.IsObsolete = IsObsolete.ToString();
                    employeetypegroupmaster.OrgId = SecuritySession.UserProfile.OrgId;


                    bool isReferedInTransaction = false;
                    // The reference check runs only when the record is being marked obsolete;
                    // un-marking it or editing other fields skips it.
                    if (IsObsolete)
                    {
                        isReferedInTransaction = await IsReferedInTransaction(Convert.ToInt32(EmployeeTypeGroupMasterId));
                        if (isReferedInTransaction)
                        {
                            TempData["ErrorMessage"] = "Referred record can not be InActive";
                            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
                        }
                    }
                    var result = await _Common.CreateOrUpdatePrintTemplate(employeetypegroupmaster);
                    IDictionary<string, string> resultdata = result;

                    if (resultdata != null)
                    {
                        // Only "11" counts as success here. A "2" result is shown as an error, and
                        // a "1" result gets no message; both fall through to the redirect back to
                        // Update.
                        if (resultdata["Id"].ToString() == "11")
                        {
                            TempData["Message"] = resultdata["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (resultdata["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = resultdata["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a logged exception, control also falls through to the redirect back to
                // Update.
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(EmployeeTypeGroupMasterId.ToString()), hdnNavId = hdnNavId });
        }
    }
}
