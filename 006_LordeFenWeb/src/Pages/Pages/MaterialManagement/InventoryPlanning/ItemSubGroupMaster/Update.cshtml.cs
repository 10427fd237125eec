/*
 * Edits or deletes one item sub group. OnGet decodes the Id from the query, loads the record
 * through ItemSubGroupMasterCommon.GetItemSubGroup into the bound fields and fills the main group
 * dropdown; ItemSubGropuId then travels with the form. OnPost validates the input, refuses to make
 * a referenced record obsolete after a check through CommonUtilityDB, and otherwise saves through
 * CreateOrUpdateItemSubGroupMaster with the existing Id, so the helper takes its update branch.
 * OnPostDelete checks delete permission, deletes through CommonUtilityDB and writes an audit entry
 * on success. Successful saves and deletes redirect to the Create page, while the referenced check
 * and failed deletions redirect back here with the Id encoded again.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Framework.DatabaseBE;
using Serilog;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Core.Common.Common;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace LordeFen.Web.Pages.Pages.MaterialManagement.InventoryPlanning.ItemSubGroupMaster
{
    public class UpdateModel : MasterPageModel
    {
        // Properties for screen name, allow add, and navigation ID
        public string ScreenName { get; set; }
        /// <summary>
        /// AllowEdit and AllowDelete are filled by GetPermission when the page model is
        /// constructed.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        // Injected dependencies
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        // Bind properties to added fields
        [BindProperty]
        public int ItemSubGropuId { get; set; }
        [BindProperty]
        [Required]
        public string Code { get; set; }
        [BindProperty]
        [Required]
        public string Title { get; set; }
        [BindProperty]
        [Required]
        public int ItemMainGroupId { get; set; }
        [BindProperty]
        public string OrderIndex { get; set; }
        /// <summary>
        /// A posted true asks to make the record obsolete, which the referential check in OnPost
        /// refuses for a referenced record.
        /// </summary>
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlItemMainGroup { get; set; }

        public ItemSubGroupMasterCommon _Common
        {
            get { return new ItemSubGroupMasterCommon(strConnectionString); }
        }

        // CommonUtilityDB provides referential integrity checks and deletion
        public CommonUtilityDB commonUtilityDB
        {
            // Each access builds a new CommonUtilityDB from the configured connection options.
            get { return new CommonUtilityDB(strConnectionString); }
        }

        Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public UpdateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The helpers on this page use the options read from configuration, not the
                // injected ones handed to the base constructor.
                this.strConnectionString = getconnectionstring(configuration);

                ScreenName = SetScreenTitle((Int32)BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, strConnectionString);
                // A missing hdnNavId converts to 0; a non-numeric value throws and skips
                // GetPermission below.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Private property for clConn object
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        // Private method to get permission for the user
        private void GetPermission()
        {
            try
            {
                // Update and delete permissions are looked up separately for the same task id.
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed((Int32)BaseFrameworkBE.TaskId.InventoryManagement.ItemSubGroupMaster, BaseFrameworkBE.PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed((Int32)BaseFrameworkBE.TaskId.InventoryManagement.ItemSubGroupMaster, BaseFrameworkBE.PermissionType.Delete);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        // Method to handle GET request
        public async Task<IActionResult> OnGet(string Id)
        {
            try
            {
                // The Id arrives encoded in the query. If the decoded text is not a number,
                // Convert.ToInt32 throws, and the catch redirects to Index with "No Record Found".
                Id = LordeFen.Core.Common.Common.Decode(Id);
                await AssignValueToControls(Convert.ToInt32(Id));
                this.ItemSubGropuId = Convert.ToInt32(Id);
                this.ddlItemMainGroup = await _Common.LoadGenderDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "No Record Found";
                return RedirectToPage("./Index", new { hdnNavId = this.hdnNavId });
            }
            return Page();
        }

        // Method to assign values to controls based on the provided Id
        public async Task AssignValueToControls(int Id)
        {
            ItemSubGroup sItemSubGroup = new ItemSubGroup();
            sItemSubGroup.Id = Id;
            // A real Id with empty code, title and main group asks the helper for that single
            // record.
            List<ItemSubGroup> itemSubGroupsLists = await _Common.GetItemSubGroup(sItemSubGroup);
            this.ItemSubGropuId = Id;

            // When no row comes back, the fields keep their defaults and the form shows empty
            // values without an error; when several rows come back, the last one wins.
            foreach (var item in itemSubGroupsLists)
            {
                this.Code = item.Code;
                this.Title = item.Name;
                this.ItemMainGroupId = item.ItemMainGroupId;
                // OrderIndex is held as text for the form field, and OnPost converts it back with
                // Convert.ToInt32.
                this.OrderIndex = item.OrderIndex.ToString();
                this.IsObsolete = item.IsObsolete;
            }
        }

        // Method to handle POST request to the page
        public async Task<IActionResult> OnPost()
        {
            bool res = false;

            // Model validation
            if (!ModelState.IsValid)
            {
                // The dropdown is reloaded, because Page() renders the form again with the posted
                // values.
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                return Page();
            }

            // Referral integrity checks
            CommonUtility commonUtility = new CommonUtility();
            commonUtility.TableEnumValue = TableEnum.Ip_ItemubGroupMaster;
            commonUtility.IsScreenNameReturn = false;
            commonUtility.TableRowId = ItemSubGropuId;
            // res is true when the check reports that other data refers to this row.
            res = await commonUtilityDB.CheckForReferalIntigrity(commonUtility);
            
            // A referenced record can still be edited while it stays active; only making it
            // obsolete is refused.
            if (res == true && this.IsObsolete == true)
            {
                TempData["ErrorMessage"] = "Reffered Record Cannont Be InActive";
                // The redirect re-encodes the id so that OnGet reloads the stored values, which
                // discards the user's unsaved changes.
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ItemSubGropuId.ToString()), hdnNavId = this.hdnNavId });
            }
            try
            {
                if (ModelState.IsValid)
                {
                    ItemSubGroup itemSubGroups = new ItemSubGroup();
                    // The existing id sends the helper down its update branch, which returns
                    // "Updated Successfully" and writes an "Update" audit entry.
                    itemSubGroups.Id = ItemSubGropuId;
                    itemSubGroups.Code = Code;
                    itemSubGroups.Name = Title;
                    itemSubGroups.ItemMainGroupId = ItemMainGroupId;
                    itemSubGroups.OrderIndex =Convert.ToInt32(OrderIndex); 
                    itemSubGroups.IsObsolete = IsObsolete;
                    // CreatedBy is also sent as the current user, because the save procedure takes
                    // both user ids.
                    itemSubGroups.CreatedBy = SecuritySession.UserProfile.UserId;
                    itemSubGroups.UpdatedBy = SecuritySession.UserProfile.UserId;
                    keyValuePairs = await _Common.CreateOrUpdateItemSubGroupMaster(itemSubGroups);

                    if (keyValuePairs != null)
                    {
                        if (keyValuePairs["Id"].ToString() == "1")
                        {
                            TempData["Message"] = keyValuePairs["TempData"].ToString();
                            // A successful update leaves this page and opens the Create page,
                            // keeping the navigation id.
                            return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });
                        }
                        else if (keyValuePairs["Id"].ToString() == "2")
                        {
                            // Duplicate code, duplicate name or a failed update leave the form
                            // shown with the entered values and the message.
                            TempData["ErrorMessage"] = keyValuePairs["TempData"].ToString();
                        }
                    }
                    ddlItemMainGroup = await _Common.LoadGenderDropDownList();
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // An exception while building or saving the record shows a generic message and
                // renders the page as posted.
                TempData["ErrorMessage"] = "Error on loading page";
                Log.Error(ex, ex.Message);
            }

            return Page();
        }

        // Delete The Selected ItemSubGroup
        public async Task<IActionResult> OnPostDelete()
        {
            Int32 Result = 0;
            // The permission comes from the constructor, so an unauthorised delete is bounced back
            // to this page with a message.
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "You do not have permission to delete";
                return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ItemSubGropuId.ToString()), hdnNavId = this.hdnNavId });
            }
            try
            {
                // The delete runs through the shared utility, given the organisation, the row id
                // and the table name.
                var DeleteResult = await commonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, ItemSubGropuId, "sIp.tItemSubGroupMaster");
                Result = DeleteResult;
                // 1 means the row was deleted, 0 means the delete failed, and -101 means the row
                // is referenced. Any other value sets no message.
                if (Result == 1)
                {
                    TempData["Message"] = "Deleted Successsfully";
                    // With the second test, the audit entry is written whenever SessionId is not
                    // null, even when it is empty.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                    {
                        // For Audit Log Identification
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                        (int)BaseFrameworkBE.MaterialManagementScreenId.InventoryPlanning.ItemSubGroupMaster, "Delete", Convert.ToInt32(ItemSubGropuId),
                                                        "ItemSubGroupMasterId-" + ItemSubGropuId.ToString(), 3, 2023);
                    }

                    // After a delete there is no record left to edit, so the handler moves to the
                    // Create page.
                    return RedirectToPage("./Create", new { hdnNavId = this.hdnNavId });

                }
                else if (Result == 0)
                {
                    TempData["ErrorMessage"] = "Error on Deletion";
                }
                else if (Result == -101)
                {
                    TempData["ErrorMessage"] = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Every outcome other than a successful delete ends here. An exception sets no
            // message, and the record is reopened through its encoded id.
            return RedirectToPage("./Update", new { Id = LordeFen.Core.Common.Common.Encode(ItemSubGropuId.ToString()), hdnNavId = this.hdnNavId });

        }
    }
}
