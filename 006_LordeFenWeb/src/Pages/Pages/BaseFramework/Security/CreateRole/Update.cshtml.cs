/*
 * Edits or deletes one role chosen by an encoded id in the URL. OnGet decodes the id, loads all
 * roles of the user's organisation and copies the matching one into the bound fields. OnPost saves
 * changes through CreateRoleCommon, but first refuses to mark a role obsolete while other records
 * refer to it. OnPostDelete removes the row through CommonUtilityDB. Create, Update and Delete
 * permissions are read in the constructor; a denied, failed or blocked action redirects back here
 * with the id encoded again, and a successful save or delete returns to the Create page.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

using Role = LordeFen.Core.Framework.BaseFrameworkBE.Role;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateRole
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// With [Required], an empty title or remark makes ModelState invalid, but no handler in
        /// this page checks ModelState.
        /// </summary>
        [Required]
        [BindProperty]
        public string Role { get; set; }
        [Required]
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Framework.BaseFrameworkBE.Role> _Rolelist { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public bool IsSystem { get; set; }
        [BindProperty]
        public int AccessTypeID { get; set; }
        [BindProperty]
        public List<SelectListItem> AccessTypeList { get; set; }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        public CreateRoleCommon _Common
        {
            get { return new CreateRoleCommon(strConnectionString); }
        }

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
        : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateRole, strConnectionString);

            // Each permission stays false if the check throws.
            GetPermission();
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Role, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Role, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Role, PermissionType.Delete);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        public async Task OnGet(string id)
        {
            // The id arrives encoded. It is decoded and passed through CheckNullInt before use,
            // and nothing loads unless the result is positive.
            Id = LordeFen.Core.Common.Common.CheckNullInt(LordeFen.Core.Common.Common.Decode(id));
            try
            {
                AccessTypeList = _Common.GetAccessType();
                // On a GET, Role is not bound, so it is null and passes the non-empty check; in
                // practice only Id decides whether the role loads.
                if (Id > 0 && Role != string.Empty)
                {
                    Role _Role = new Role();
                    _Role.Title = "";
                    _Role.Remark = "";
                    _Role.OrgId = SecuritySession.UserProfile.OrgId;
                    // All roles of the organisation are fetched with empty filters, and the wanted
                    // one is picked in memory by Id; if none matches, the fields stay at their
                    // defaults.
                    _Rolelist = await SecurityServiceClient.RoleSearch(_Role);
                    _Role = _Rolelist.FirstOrDefault(e => e.Id == Id);
                    if (_Role != null)
                    {
                        Id = (int)_Role.Id;
                        Role = _Role.Title;
                        Remark = _Role.Remark;
                        IsObsolete = _Role.IsObsolete;
                        // IsSystem is shown as false whatever the stored role holds.
                        IsSystem = false;
                        AccessTypeID = _Role.AccessTypeId;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPostDelete(string id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.CheckNullInt(LordeFen.Core.Common.Common.Decode(id));
                AccessTypeList = _Common.GetAccessType();
                if (!AllowDelete)
                {
                    TempData["ErrorMessage"] = "Permission denied";
                    // The id is encoded again for the redirect so OnGet can decode it and reload
                    // the same role.
                    return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                CommonUtilityDB objCommonUtilityDB = new CommonUtilityDB(strConnectionString);
                int Status = 0;
                // The row is deleted by organisation and id in the named table, and the numeric
                // status picks the message below.
                Status = await objCommonUtilityDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Id, "sSecurity.tRole");

                switch (Status)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    // Only status 1 counts as deleted: it writes an audit entry, using the posted
                    // Role as the title, and leaves the page because the role no longer exists.
                    case 1:
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.CreateRole, "Delete", 0, "Title -" + Role, 3, 2023);
                        TempData["Message"] = "Record Deleted";
                        return RedirectToPage("./Create");
                    // Status -101 means other records still refer to the role; any status not
                    // listed leaves no message and falls through to the redirect back to this
                    // page.
                    case -101:
                        TempData["ErrorMessage"] = "Referred Record can not be Deleted";
                        break;
                    default:
                        break;
                };
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
            return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
        }

        public async Task<IActionResult> OnPost(string id)
        {
            try
            {
                Id = LordeFen.Core.Common.Common.CheckNullInt(LordeFen.Core.Common.Common.Decode(id));

                AccessTypeList = _Common.GetAccessType();
                // The edit permission is checked before anything is built, and a denied user is
                // sent back to the same role.
                if (!AllowEdit)
                {
                    TempData["ErrorMessage"] = "Permission denied";
                    return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                }
                Role RoleData = new Role();
                // Id comes from the decoded route value, so CreateOrUpdateRole takes the modify
                // path whenever it is positive.
                RoleData.Id = Id;
                RoleData.Title = Role;
                RoleData.Remark = Remark;
                RoleData.IsSystem = false;
                RoleData.IsObsolete = IsObsolete;
                RoleData.CreatedUserId = SecuritySession.UserProfile.UserId;
                RoleData.OrgId = SecuritySession.UserProfile.OrgId;
                RoleData.AccessTypeId = AccessTypeID;


                bool IsReferd = false;
                // The reference check runs only when the role is being marked obsolete; marking a
                // referenced role active again is not checked.
                if (IsObsolete.Equals(true))
                {
                    IsReferd = await IsReferedInTransaction(Convert.ToInt32(Id));
                    if (IsReferd)
                    {
                        TempData["ErrorMessage"] = "Referred record can not be InActive";
                        return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                    }
                }
                IDictionary<string, string> dictstring = null;
                dictstring = await _Common.CreateOrUpdateRole(RoleData);
                if (dictstring != null)
                {
                    if (dictstring["Id"].ToString() == "1")
                    {
                        TempData["Message"] = dictstring["Tempvalue"].ToString();
                    }
                    // An error status keeps the user on this role so they can correct it; success
                    // falls through to the Create page.
                    if (dictstring["Id"].ToString() == "2")
                    {
                        TempData["ErrorMessage"] = dictstring["Tempvalue"].ToString();
                        return RedirectToPage("./Update", "", new { id = LordeFen.Core.Common.Common.Encode(Id.ToString()) });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Exceptions are logged and also end on the Create page, with no message set.
            return RedirectToPage("./Create");
        }

        /// <summary>
        /// Asks CommonUtilityDB whether the role row identified by tableRowId is referenced from
        /// other tables, using the role table entry of TableEnum.
        /// </summary>
        public async Task<bool> IsReferedInTransaction(int tableRowId)
        {
            var objCommonUtilityDb = new CommonUtilityDB(strConnectionString);
            var commonUtilityBase = new CommonUtility();
            commonUtilityBase.TableEnumValue = TableEnum.RoleSchemaObject;
            // Only a yes or no answer is requested; the names of the screens that refer to the row
            // are not asked for.
            commonUtilityBase.IsScreenNameReturn = false;
            commonUtilityBase.TableRowId = Convert.ToInt32(tableRowId);
            var isReferred = await objCommonUtilityDb.CheckForReferalIntigrity(commonUtilityBase);
            return isReferred;
        }
    }
}
