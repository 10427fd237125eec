/*
 * Answers task permission checks from a permission list kept in SecuritySession.
 * SetTaskPermissionSession fills SecuritySession.TaskPermissionsByUserId. For user ids above 2 it
 * loads the list through SecurityCommonFunctionsDB; for lower ids it builds a single full-rights
 * entry. IsTaskPermissionAllowed reads that list, so the list has to be set before any user above
 * id 2 is checked, or the check throws. CheckTaskAndHippaCompliancePermission checks a HIPPA
 * configuration flag first. When the flag is on, it decides by the physician's screen PHI access
 * level or by the Execute permission on one fixed task. The static _context stored by the
 * constructor is what the database class receives when permissions are loaded.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;

/// <summary>
///     This class is used to find the permission been assigned to the user as per the task and create/read/update/delete/print.
/// </summary>
namespace LordeFen.Infrastructure.Helper;

public class SecurityHelper
{
    /// <summary>
    ///     Constructor Permission
    /// </summary>
    public SecurityHelper(IHttpContextAccessor Context)
    {
        // _context is static, so every static method here uses the accessor from the most recent
        // construction, whichever instance made it.
        _context = Context;
    }

    /// <summary>
    ///     To find the Permission of the user
    /// </summary>
    public static IHttpContextAccessor _context { get; set; }

    public static bool IsTaskPermissionAllowed(object taskId, PermissionType permissionEnum)
    {
        if (SecuritySession.UserProfile != null)
        {
            // User ids of 2 or below never reach the list and are allowed every permission type,
            // even if the list is null.
            if (SecuritySession.UserProfile.UserId <= 2)
            {
                return true;
            }

            if (SecuritySession.TaskPermissionsByUserId != null)
            {
                // Convert.ToInt32 lets taskId be a boxed int or a numeric string. If the list has
                // duplicate entries for a task, Find returns the first one.
                var getPermission =
                    SecuritySession.TaskPermissionsByUserId.Find(permission =>
                        permission.TaskID == Convert.ToInt32(taskId));

                // A task with no entry for this user is a plain denial, not an exception.
                if (getPermission == null) return false;

                switch (permissionEnum)
                {
                    case PermissionType.Add:
                        return getPermission.Create;

                    case PermissionType.Delete:
                        return getPermission.Delete;

                    case PermissionType.Execute:
                        return getPermission.Execute;

                    case PermissionType.Print:
                        return getPermission.Print;

                    case PermissionType.Read:
                        return getPermission.Read;

                    case PermissionType.Update:
                        return getPermission.Update;

                    // Any permission type without a case above throws, even when the task entry
                    // was found.
                    default:
                        throw new KeyNotFoundException("Task is not assigned for the user");
                }
            }

            // A null permission list throws here instead of returning false. That happens before
            // SetTaskPermissionSession has run, or after it failed partway.
            throw new KeyNotFoundException("Session has been expired for TaskPermissions");
        }

        // With no user profile in the session, every check is denied.
        return false;
    }

    public static void SetTaskPermissionSession(int orgId, long userId, IOptions<ConnectionStrings> _strConnectionString)
    {
        // The list is cleared before loading. If GetTaskPermissions throws, the session keeps null
        // rather than the previous permissions, and later checks throw as above.
        SecuritySession.TaskPermissionsByUserId = null;
        var lTaskpermission = new List<Permissions>();

        // This threshold matches the id 2 bypass in IsTaskPermissionAllowed.
        if (userId > 2)
        {
            var objSecurityCommonFunctions = new SecurityCommonFunctionsDB(_strConnectionString, _context);
            lTaskpermission = objSecurityCommonFunctions.GetTaskPermissions(orgId, userId);
        }
        else
        {
            //TaskId 16 for SecurityScreenPart for admin
            var SecurityScreenPart = new Permissions();
            // IsTaskPermissionAllowed returns true for these low user ids before it reads the
            // list, so this entry only matters to code that reads TaskPermissionsByUserId
            // directly.
            SecurityScreenPart.TaskID = 16;
            SecurityScreenPart.Create = true;
            SecurityScreenPart.Delete = true;
            SecurityScreenPart.Read = true;
            SecurityScreenPart.Update = true;
            SecurityScreenPart.Print = true;
            SecurityScreenPart.Search = true;
            SecurityScreenPart.Execute = true;
            lTaskpermission.Add(SecurityScreenPart);
        }

        SecuritySession.TaskPermissionsByUserId = lTaskpermission;
    }

    /// <summary>
    ///     To check the task and hippa permission and return the True or False.
    /// </summary>
    /// <param name="taskId"></param>
    /// <returns></returns>
    public static bool CheckTaskAndHippaCompliancePermission(int taskId)
    {
        var isActiveHIPPACompliance = false;
        // If the value is missing or does not parse as a bool, TryParse leaves false, so the
        // method returns true.
        bool.TryParse(ConfigurationHelper.GetUserConfigurationValue("Common.IsActiveHIPPACompliance"), out isActiveHIPPACompliance);
        if (isActiveHIPPACompliance)
        {
            // The physician role id differs per organisation, so it is resolved through IdHelper
            // using the user's OrgId.
            if (SecuritySession.UserProfile.RoleId ==
                IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)RoleEnum.Physician))
            {
                // Physicians are decided only by the screen's PHI level and never by task
                // permissions. No screen for the task, or any other level, means denial.
                var screen = SecuritySession.ScreenListData.Find(screen => screen.TaskId == Convert.ToInt32(taskId));
                if (screen != null)
                    if (screen.PHIAccessLevel == (int)PHIAccessLevelEnum.TreatingPhysician)
                        return true;

                return false;
            }

            // Users in other roles need Execute on the PatientDataOfMy task, whatever taskId was
            // passed in.
            return IsTaskPermissionAllowed((int)TaskId.PatientDataOfMy, PermissionType.Execute);
        }

        return true;
    }
}
