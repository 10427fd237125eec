/*
 * Decides whether the signed-in user may perform an action on a task, using permission rows held
 * in SecuritySession. SetTaskPermissionSession fills those rows: it loads them from the database
 * for user ids above 2, and seeds one fixed full-access row otherwise. IsTaskPermissionAllowed
 * then reads them, and it throws if a profile above id 2 has no rows set.
 * CheckTaskAndHippaCompliancePermission adds a check driven by a configuration flag on top. The
 * static context accessor is shared by every caller.
 */
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;

namespace LordeFen.Infrastructure.Helper
{
    public class SecurityHelper
    {
        /// <summary>
        /// Static, so each construction replaces it for all callers; SetTaskPermissionSession
        /// passes it to the database helper, and it is null until some instance has been created.
        /// </summary>
        public static IHttpContextAccessor? _context { get; set; }

        public SecurityHelper(IHttpContextAccessor Context)
        {
            _context = Context;
        }
        /// <summary>
        /// With no profile the result is false, and with a profile UserId of 2 or less it is true
        /// for every task and action. Otherwise the first row whose TaskID equals taskId as an int
        /// decides, and no row gives false; a row with Execute true and Print false answers Execute
        /// true and Print false. Any PermissionType with no case below throws.
        /// </summary>
        public static bool IsTaskPermissionAllowed(object taskId, PermissionType permissionEnum)
        {
            if (SecuritySession.UserProfile != null)
            {
                if (SecuritySession.UserProfile.UserId <= 2)
                {
                    return true;
                }
                else if (SecuritySession.TaskPermissionsByUserId != null)
                {
                    // taskId is converted again for each row compared, so a value that
                    // Convert.ToInt32 cannot handle throws here.
                    var rowData = SecuritySession.TaskPermissionsByUserId.Find(permission =>
                        permission.TaskID == Convert.ToInt32(taskId));

                    if (rowData == null)
                    {
                        return false;
                    }

                    switch (permissionEnum)
                    {
                        case PermissionType.Create:
                            return rowData.Create;

                        case PermissionType.Delete:
                            return rowData.Delete;

                        case PermissionType.Execute:
                            return rowData.Execute;

                        case PermissionType.Print:
                            return rowData.Print;

                        case PermissionType.Read:
                            return rowData.Read;

                        case PermissionType.Update:
                            return rowData.Update;

                        default:
                            throw new KeyNotFoundException("Task is not assigned for the user");

                    }
                }
                else
                {
                    throw new KeyNotFoundException("Session has been expired for TaskPermissions");
                }

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to set TaskPermissionSession
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="userId"></param>
        /// <param name="_strConnectionString"></param>
        public static void SetTaskPermissionSession(int orgId, long userId,
            IOptions<ConnectionStrings> _strConnectionString)
        {
            // Cleared before loading so that if the database call throws, the session holds null
            // rather than the previous rows, and later checks throw instead of answering from
            // stale data.
            SecuritySession.TaskPermissionsByUserId = null;

            List<Permissions> taskPermissButtons = new List<Permissions>();

            if (userId > 2)
            {
                SecurityCommonFunctionsDB securityCommonFunctionsDB = new SecurityCommonFunctionsDB(_strConnectionString, _context);
                taskPermissButtons = securityCommonFunctionsDB.GetTaskPermissions(orgId, userId);
            }
            else
            {
                // The seeded row covers only task 16, with every flag true.
                Permissions permission = new Permissions();
                permission.TaskID = 16;
                permission.Create = true;
                permission.Delete = true;
                permission.Read = true;
                permission.Update = true;
                permission.Print = true;
                permission.Search = true;
                permission.Execute = true;
                taskPermissButtons.Add(permission);
            }

            SecuritySession.TaskPermissionsByUserId = taskPermissButtons;
        }

        /// <summary>
        /// When the compliance flag is off, missing or unparsable, access is allowed. When it is
        /// on, a user whose RoleId matches the org-specific id from IdHelper passes only if the
        /// task's screen entry has PHIAccessLevel 3. Every other user needs Execute on task 20594.
        /// </summary>
        public static bool CheckTaskAndHippaCompliancePermission(int taskId)
        {
            bool isAccessAllowed = false;

            bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Common.IsActiveHIPPACompliance"), out isAccessAllowed);

            if (isAccessAllowed)
            {
                if (SecuritySession.UserProfile.RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2))
                {
                    Screen screen = SecuritySession.ScreenListData.Find(screen =>
                                               screen.TaskId == Convert.ToInt32(taskId));

                    if (screen != null && screen.PHIAccessLevel == 3)
                    {
                        return true;

                    }
                    return false;
                }
                return IsTaskPermissionAllowed(20594, PermissionType.Execute);
            }
            return true;
        }
    }

}
