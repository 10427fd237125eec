/*
 * Holds the save and dropdown logic shared by the Create and Update role pages. CreateOrUpdateRole
 * sends a role to SecurityDB, creating it or modifying it depending on its Id, and turns the
 * numeric status into a small dictionary that the pages show as a message. A successful save also
 * writes an audit entry using the current session's organisation, user and session ids.
 * GetAccessType turns the AccessType enum into dropdown items.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.CreateRole
{
    public class CreateRoleCommon
    {
        /// <summary>
        /// Used to build a new SecurityDB on each call, so this class holds no database state of
        /// its own.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CreateRoleCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        public SecurityDB SecurityServiceClient
        {
            get { return new SecurityDB(strConnectionString); }
        }

        [BindProperty]
        public string Role { get; set; }

        /// <summary>
        /// Every branch returns a new dictionary with the keys "Id" and "Tempvalue": "1" with a
        /// success text, or "2" with an error text. Callers read both keys directly.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateRole(LordeFen.Core.Framework.BaseFrameworkBE.Role CreateRoleObj)
        {
            SecurityDB objSecurity = new SecurityDB(strConnectionString);
            // A positive Id means an existing role, so it is modified; otherwise a new role is
            // created.
            if (CreateRoleObj.Id > 0)
            {
                var Status = await SecurityServiceClient.RoleModify(CreateRoleObj);
                // Any non-negative status counts as success, and only then is the audit entry
                // written, with "Update" as the action and the title in the detail text.
                if (Status >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.CreateRole, "Update", 0, "Title - " + CreateRoleObj.Title, 3, 2023);
                    return new Dictionary<string, string>
                    {
                        { "Id", "1" },
                        { "Tempvalue", " Successfully Updated " }
                    };
                }
                else if (Status == -102)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Role Name Already Exists " }
                    };
                }
                else
                {
                    // Any other negative status on modify is reported as the role being referenced
                    // elsewhere.
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "This Item cannot be InActivated as it is being referred in other Places" }
                    };
                }
            }
            else
            {
                var Status = await SecurityServiceClient.RoleCreate(CreateRoleObj);
                if (Status >= 0)
                {
                    // Create success is audited the same way as an update, with "Create" as the
                    // action.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Security.CreateRole, "Create", 0, "Title -" + CreateRoleObj.Title, 3, 2023);
                    return new Dictionary<string, string>
                    {
                        { "Id", "1" },
                        { "Tempvalue", "Successfully Created " }
                    };
                }
                else if (Status == -102)
                {
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        { "Tempvalue", "Role Name Already Exists " }
                    };
                }
                else
                {
                    // Any other negative status on create gets a generic creation error.
                    return new Dictionary<string, string>
                    {
                        { "Id", "2" },
                        {"Tempvalue","Error in Creation"}
                    };
                }
            }
        }

        /// <summary>
        /// If building the list throws, the error is logged and an empty list is returned, so the
        /// dropdown renders with no options.
        /// </summary>
        public List<SelectListItem> GetAccessType()
        {
            List<SelectListItem> objSelectListItem = new List<SelectListItem>();
            try
            {
                // Each enum member becomes its integer value and its name with underscores turned
                // into spaces, so a member named X_Y is shown as "X Y" with its number as the
                // option value.
                var values = from AccessType r in Enum.GetValues(typeof(AccessType)) select new { ID = (int)r, Name = r.ToString().Replace("_", " ") };
                objSelectListItem = values.Select(m => new SelectListItem() { Value = m.ID.ToString(), Text = m.Name }).ToList();

            }
            catch (Exception x)
            {
                Log.Error(x, x.Message);
            }
            return objSelectListItem;
        }
    }
}
