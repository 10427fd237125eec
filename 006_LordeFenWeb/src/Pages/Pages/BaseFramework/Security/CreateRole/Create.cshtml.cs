/*
 * Serves the role-creation screen: it builds the access-type dropdown, saves a new or edited role
 * from the posted form, and answers an AJAX lookup of a role by title. The constructor resolves
 * the connection settings and the screen title, then works out the Create permission before any
 * handler runs, so OnPost can check it. Saving goes through CreateRoleCommon, whose status
 * dictionary is turned into a TempData message before redirecting back to this page. The title
 * lookup searches the user's organisation through SecurityDB and returns either "0" or an encoded
 * role id.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Role = LordeFen.Core.Framework.BaseFrameworkBE.Role;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateRole
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, so every data class
        /// this page builds uses the configured settings rather than the injected options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string Role { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Framework.BaseFrameworkBE.Role> _Rolelist { get; set; }
        [BindProperty]
        public int ID { get; set; }
        [BindProperty]
        public int AccessTypeID { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public List<SelectListItem> AccessTypeList { get; set; }

        /// <summary>
        /// Each read of these properties builds a new helper instance, so nothing is shared between
        /// calls.
        /// </summary>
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

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.CreateRole, strConnectionString);
            // Runs inside the constructor, so AllowCreate is settled before OnGet or OnPost runs;
            // if the check throws, AllowCreate stays false.
            GetPermission();
        }

        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.Role, PermissionType.Create);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        public void OnGet()
        {
            AccessTypeList = _Common.GetAccessType();
        }

        public async Task<IActionResult> OnPost()
        {
            // The dropdown items are rebuilt on every post so the redisplayed page has them when
            // Page() is returned.
            AccessTypeList = _Common.GetAccessType();
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return Page();
            }
            // The permission check comes first, so a user without Create rights sees "Permission
            // denied" even when the form is also incomplete.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                if (ModelState.IsValid)
                {
                    Role CreateRoleObj = new Role();
                    // A positive ID makes CreateOrUpdateRole modify the existing role; zero or
                    // less creates a new one.
                    CreateRoleObj.Id = ID;
                    CreateRoleObj.Title = Role;
                    CreateRoleObj.Remark = Remark;
                    CreateRoleObj.IsSystem = false;
                    CreateRoleObj.IsObsolete = IsObsolete;
                    CreateRoleObj.CreatedUserId = SecuritySession.UserProfile.UserId;
                    CreateRoleObj.OrgId = SecuritySession.UserProfile.OrgId;
                    CreateRoleObj.AccessTypeId = AccessTypeID;
                    IDictionary<string, string> dictstring = null;
                    dictstring = await _Common.CreateOrUpdateRole(CreateRoleObj);
                    // An Id of "1" becomes a success message and "2" an error message; TempData
                    // keeps it across the redirect below.
                    if (dictstring != null)
                    {
                        if (dictstring["Id"].ToString() == "1")
                        {
                            TempData["Message"] = dictstring["Tempvalue"].ToString();
                        }
                        if (dictstring["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = dictstring["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception e)
            {

                Log.Error(e, e.Message);
            }
            // The page redirects here both after a save and after a logged exception, so a failed
            // save that throws shows no message.
            return RedirectToPage("./Create");
        }

        /// <summary>
        /// Reached as the CreateRole GET handler; the browser uses it to test whether a title is
        /// already taken in the current organisation.
        /// </summary>
        public async Task<IActionResult> OnGetCreateRole(string role)
        {

            try
            {
                SecurityDB objSecurity = new SecurityDB(strConnectionString);
                Role RoleObj = new Role();
                RoleObj.Title = role;
                RoleObj.Remark = "";
                // OrgId is read through its text as a 16-bit number; a value above 32767 throws,
                // and the catch then answers "0".
                RoleObj.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _Rolelist = await objSecurity.RoleSearch(RoleObj);

                // The comparison ignores case and trims only the typed name, so " admin " matches
                // a stored "Admin", but a stored title with spaces around it does not match.
                var FilteredCode = _Rolelist.FirstOrDefault(e => e.Title.ToUpper() == role.Trim().ToUpper());
                if (FilteredCode == null)
                {
                    // "0" means no role with that title was found.
                    return new JsonResult("0");
                }
                else
                {
                    // The matching role's id is sent back encoded, not as a plain number.
                    var Encode = LordeFen.Core.Common.Common.Encode(FilteredCode.Id.ToString());
                    return new JsonResult(Encode);
                }

            }
            catch (Exception)
            {

                // Any failure is reported the same way as "not found".
                return new JsonResult("0");
            }
        }

    }
}
