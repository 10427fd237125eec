/*
 * Page handlers for the role-permission screen that reset a user type's permissions, save a role's
 * dashlet selection and save task-level permissions per role. Each handler first recomputes
 * IsFormDisabled from AllowEdit, the session's login role and the target role id, and refuses the
 * change when it is set. Changes that pass go to stored procedures through clConnObj. Most
 * handlers also remove a "GetPagelistForSuggestionRoleWiseNg_" cache entry and write an audit
 * entry through AuditHelper. Outcomes reach the next request through TempData, and every handler
 * ends by redirecting to AssignPermissions with encoded ids as route values.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using Serilog;


using PermissionEnum = LordeFen.Core.Framework.BaseFrameworkBE.PermissionType;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class AssignPermissionsModel : MasterPageModel
    {
        /// <summary>
        /// Resets permissions for the "Doctor" user type of the signed-in user's organization, then
        /// redirects back with the existing, new and user ids encoded as a, b and c and with d = 3.
        /// </summary>
        public async Task<ActionResult> OnPostResetDocPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                // Because && binds tighter than ||, this reads as !AllowEdit || (LoginRole matches
                // the org id for 38 && RoleId matches the org id for 2). Either part alone
                // disables the form.
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    // Returning here skips both the cache removal and the reset. The redirect is
                    // the same one used on success.
                    return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });

                }
                // The cache entry is removed before the reset runs, so it is cleared even when the
                // stored procedure then reports failure or throws.
                cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)PrefixIdForEnum.Doctor));
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Doctor");
            }
            catch (Exception ex)
            {
                // Any exception from the reset or the audit call lands here. TempData["Message"]
                // may already say "Reset Successfully" if only the audit write failed, so both
                // messages can reach the page.
                TempData["ErrorMessage"] = "Error on Loading data";
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });
        }


        /// <summary>
        /// Same flow as OnPostResetDocPermission, but for the "Employee" user type. The cache key
        /// is built from the Client prefix id rather than from an employee-specific one.
        /// </summary>
        public async Task<ActionResult> OnPostResetEmpPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });

                }
                cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)PrefixIdForEnum.Client));
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Employee");


            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading data";
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });
        }
         /// <summary>
         /// Same flow as OnPostResetDocPermission for the "Operator" user type, clearing the cache
         /// entry keyed by the Operator prefix id.
         /// </summary>
         public async Task<ActionResult> OnPostResetOperPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });

                }
                cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, (int)PrefixIdForEnum.Operator));
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Operator");

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading data";
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });
        }
        /// <summary>
        /// Unlike the other reset handlers, no cache entry is removed. CreateOrUpdateConfiguration
        /// has no branch for "Admin", so a successful reset writes no audit entry and only the
        /// TempData message records it.
        /// </summary>
        public async Task<ActionResult> OnPostResetAdminPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });
                }
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Admin");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading data";
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), b = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), c = LordeFen.Core.Common.Common.Encode(UserId.ToString()), d = 3 });
        }
        /// <summary>
        /// Runs the reset procedure for one user type in the given organization and reports the
        /// outcome through TempData. On success it also writes an audit entry, but only when the
        /// type name matches one of its branches. Exceptions are not caught here and propagate to
        /// the calling handler.
        /// </summary>
        public async Task CreateOrUpdateConfiguration(string OrgId, string name)
        {
            // The scalar result is converted to a number. A null result converts to 0 and falls to
            // the error branch, while non-numeric text throws a FormatException.
            long i = Convert.ToInt64(await clConnObj.ExecuteSQLScalarAsync("[sSecurity].[pResetPortalUserPermission]", CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, OrgId), clConnObj.GetSqlParam("@rUserType", System.Data.SqlDbType.VarChar, name) }));
            // Only a scalar of exactly 1 counts as success; any other value, including 0, is
            // treated as a failure.
            if (i == 1)
            {
                TempData["Message"] = "Reset Successfully";
                // The name is compared case-sensitively against fixed strings. A name that matches
                // no branch sets the success message but writes no audit entry.
                if (name == "Nurse")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset Nurse Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false,null);

                }
                else if (name == "LabTechnician")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset LabTechnician Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false,null);

                }
                else if (name == "Pharmacist")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset Pharmacist Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false, null);

                }
                else if (name == "Doctor")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset Doctor Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false, null);

                }
                else if (name == "Employee")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset Employee Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false, null);

                }
                else if (name == "Operator")
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "Reset Operator Permission", 0, "", (int)PermissionEnum.Update, 2023, false, false, null);

                }

            }
            else
            {

                // The failure path writes no audit entry.
                TempData["ErrorMessage"] = "Error in reseting";

            }

        }
        /// <summary>
        /// Replaces the dashlet assignments of RoleId for DashletTypeId with the checked rows of
        /// DashletList, then redirects with only the encoded RoleId and d = 4.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDashlet()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    // This refusal redirects with the same route values as the normal exit at the
                    // end of the handler.
                    return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), d = 4 });
                }

                // At least one checked dashlet is required. With none checked, the procedure is
                // never called, so an existing selection cannot be cleared through this handler.
                int count = DashletList.Where(m => m.IsCheck == true).Count();

                if (count > 0)
                {
                    cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + RoleId.ToString());

                    string impXmlstring = string.Empty;
                    StringBuilder strings = new StringBuilder();
                    // Example: for RoleId 5 with dashlets 7 and 9 checked, the text becomes
                    // "<Table>\r\n<RoleDashlet RoleId = '5' DashletId = '7' />\r\n<RoleDashlet
                    // RoleId = '5' DashletId = '9' />\r\n</Table>". Each checked row becomes one
                    // self-closing element, and unchecked rows are skipped.
                    strings.Append("<Table>\r\n");

                    for (int i = 0; i < DashletList.Count; i++)
                    {
                        if (DashletList[i].IsCheck == true)
                        {
                            string tagName = "RoleDashlet";
                            strings.Append("<" + tagName + " ");
                            strings.Append("RoleId = '" + RoleId.ToString() + "' ");
                            strings.Append("DashletId = '" + DashletList[i].DashletId.ToString() + "' ");
                            strings.Append("/>\r\n");
                        }
                    }
                    strings.Append("</Table>");
                    impXmlstring = strings.ToString();


                    // The procedure gets the XML, the role and the dashlet type. Its scalar is
                    // compared as the string "1" below.
                    string result = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pRoleDashletUpdate", CommandType.StoredProcedure, new SqlParameter[] {

                        clConnObj.GetSqlParam("@rRoleDashletImpXml", System.Data.SqlDbType.NVarChar, impXmlstring),
                        clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString()),
                        clConnObj.GetSqlParam("@rDashletTypeMasterId", System.Data.SqlDbType.Int, DashletTypeId.ToString())
                    });

                    // Any other scalar, including null, is reported as a save error. Execution
                    // still continues to the audit write below.
                    if (result == "1")
                    {
                        TempData["Message"] = "Save Successfully";
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Error in Saving Data";
                    }


                    // RoleList is reloaded so that the role's display text can be found. If no
                    // item has a Value equal to RoleId, role is null and the audit entry carries
                    // null in that field.
                    await GetRoleList();
                    var role = RoleList.Where(m => m.Value == RoleId.ToString()).Select(n => n.Text).FirstOrDefault();
                    // The audit entry is written whether the save succeeded or failed.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "Save Dashlet", 0, role, (int)PermissionEnum.Update, 2023, false, false,null);


                }


                else
                {
                    // The cache entry is left in place on this path because nothing was saved.
                    TempData["ErrorMessage"] = "Check At Least One Value.";
                }

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading";
                Log.Error(ex, ex.Message);
            }

            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), d = 4 });
        }

        /// <summary>
        /// Applies one permission total for the page's Task_Id to every role row in AssignTaskList,
        /// with one ModifyPermissions call per row. Rows that fail the edit check are skipped while
        /// the loop continues with the rest.
        /// </summary>
        public async Task<ActionResult> OnPostSaveAssginTaskwise()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;

                for (int i = 0; i < AssignTaskList.Count; i++)
                {
                    // This local RoleId hides the page's RoleId property. The edit check,
                    // ModifyPermissions, the cache key and the audit text in this loop all use the
                    // row's Id.
                    var RoleId = AssignTaskList[i].Id;
                    IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2);
                    if (IsFormDisabled)
                    {
                        TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                        // With continue, later rows are still processed, and a later row's success
                        // message can sit alongside this error in TempData.
                        continue;
                    }
                    StringBuilder stringBuilder = new StringBuilder();
                    // The permission total starts at zero for each row, so one row's flags never
                    // carry into the next row.
                    int permission = 0;

                    stringBuilder.Append("<Tasks>");
                    stringBuilder.Append("<Task>");
                    // The task id comes from the page-level Task_Id, not from the row, so every
                    // row's XML names the same task.
                    stringBuilder.Append("<TaskID>" + Task_Id.ToString() + "</TaskID>");

                    if (AssignTaskList[i].Create == true)
                    {
                        // Each checked flag adds its PermissionType value once, so the total is
                        // the sum of the checked flags' values. A row with nothing checked sends
                        // 0.
                        permission = permission + Convert.ToInt32(PermissionEnum.Create);
                    }

                    if (AssignTaskList[i].Read == true)
                    {
                        permission = permission + Convert.ToInt32(PermissionEnum.Read);
                    }

                    if (AssignTaskList[i].Update == true)
                    {
                        permission = permission + Convert.ToInt32(PermissionEnum.Update);
                    }

                    if (AssignTaskList[i].Delete == true)
                    {
                        permission = permission + Convert.ToInt32(PermissionEnum.Delete);
                    }

                    if (AssignTaskList[i].Print == true)
                    {
                        permission = permission + Convert.ToInt32(PermissionEnum.Print);
                    }

                    if (AssignTaskList[i].Execute == true)
                    {
                        permission = permission + Convert.ToInt32(PermissionEnum.Execute);
                    }

                    // Example: for Task_Id 12 and a total of 3, the finished text is
                    // "<Tasks><Task><TaskID>12</TaskID><Permission>3</Permission></Task></Tasks>".
                    stringBuilder.Append("<Permission>" + permission.ToString() + "</Permission>");

                    stringBuilder.Append("</Task>");


                    stringBuilder.Append("</Tasks>");

                    string li = stringBuilder.ToString();

                    // ModifyPermissions is called synchronously with the row's role id, the XML
                    // and 0. Its bool result decides between success and error for this row only.
                    if (ModifyPermissions(RoleId, li, 0))
                    {
                        cache.Remove("GetPagelistForSuggestionRoleWiseNg_" + RoleId.ToString());
                        // TempData keys are overwritten on each row, so with several rows the last
                        // row to succeed or fail decides which text each key holds.
                        TempData["Message"] = "Updated Successfully";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "Save Assign Permission Taskwise", 0, "RoleId: " + RoleId.ToString(), (int)PermissionEnum.Update, 2023, false, false,null);


                    }

                    else
                    {
                        TempData["ErrorMessage"] = "Error in Updation";
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading data";
                Log.Error(ex, ex.Message);
            }

            // Every path, including an empty list or an exception, redirects with the module task,
            // resource type and task ids encoded as a, b and c and with d = 5.
            return RedirectToPage("./AssignPermissions", routeValues: new { a = LordeFen.Core.Common.Common.Encode(_ModuleTaskId.ToString()), b = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), c = LordeFen.Core.Common.Common.Encode(Task_Id.ToString()), d = 5 });
        }
    }
}
