/*
 * Handles the POST actions of the permission-assignment page: granting whole modules to a role,
 * clearing delete rights, saving per-task permissions, deleting role or user permissions, copying
 * a role's permissions to another role or to a user, and three reset handlers that call
 * CreateOrUpdateConfiguration with a fixed label. Every OnPost handler first recomputes
 * IsFormDisabled from AllowEdit and the session's role, and bails out with an error redirect when
 * it is set. Database work goes through clConnObj, either as an XML string built from the posted
 * lists or as a parameterised SQL statement. Most handlers then write an audit entry and drop a
 * suggestion-list cache key. Results reach the user only through TempData, since every handler
 * ends by redirecting back to AssignPermissions with encoded ids.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration;

using PermissionEnum = LordeFen.Core.Framework.BaseFrameworkBE.PermissionType;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    public partial class AssignPermissionsModel : MasterPageModel
    {
        /// <summary>
        /// Sends one XML document listing every checked module in ModuleList, together with RoleId,
        /// the session OrgId and the session user, to sSecurity.pRolePermissionModify. It then
        /// records an audit entry and drops the role-wide suggestion cache, and redirects with
        /// rd=1.
        /// </summary>
        public async Task<ActionResult> OnPostAssignAllRights()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                // Because && binds tighter than ||, this reads as !AllowEdit || (LoginRole == org
                // id for 38 && RoleId == org id for 2). With AllowEdit true, the form is disabled
                // only when both id comparisons match; with AllowEdit false, it is always
                // disabled.
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    // The early return skips the database call, the audit entry and the cache
                    // removal. The redirect keeps the same route values as the normal exit.
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), rd = 1 });
                }
                string xmlstring = string.Empty;
                StringBuilder sb = new StringBuilder();
                sb.Append("<Tasks>");

                // Only checked modules are emitted. For example, with module ids 3 and 5 checked
                // and 7 unchecked, the result is
                // <Tasks><Task><ModuleId>3</ModuleId></Task><Task><ModuleId>5</ModuleId></Task></Tasks>.
                // If nothing is checked, the empty <Tasks></Tasks> is still sent.
                for (int i = 0; i < ModuleList.Count; i++)
                {
                    if (ModuleList[i].IsChecked == true)
                    {
                        sb.Append("<Task>");
                        sb.Append("<ModuleId>" + ModuleList[i].ModuleId.ToString() + "</ModuleId>");
                        sb.Append("</Task>");

                    }
                }

                sb.Append("</Tasks>");
                xmlstring = sb.ToString();
                // The scalar comes back as a string, and only the exact value "1" counts as
                // success below. Any other value, including an empty result, produces the error
                // message, but the audit and cache steps still run.
                string strResult = await clConnObj.ExecuteSQLScalarAsync("sSecurity.pRolePermissionModify", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.NVarChar, xmlstring),
                    clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                if (strResult == "1")
                {
                    TempData["Message"] = "Save Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Saving Data";
                }
                // GetRoleList refills RoleList so the role's display text can be looked up by
                // matching RoleId against the item values. If no item matches, FirstOrDefault
                // yields null and the audit entry gets a null description.
                await GetRoleList();
                string RoleText = RoleList.Where(m => (m.Value == RoleId.ToString())).Select(n => n.Text).FirstOrDefault();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "AssignAllRights", 0, RoleText, 3, 2023);

                // The key must match the one the page-suggestion lookup caches under for this
                // role, so later reads rebuild it from the new permissions. Since this runs last
                // in the try block, an exception in any earlier step leaves the old cache entry in
                // place.
                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{RoleId}");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Any exception, including one from the database call or the audit call, is logged
                // and turned into this generic message. Control then falls through to the same
                // redirect as a normal run.
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), rd = 1 });
        }
        /// <summary>
        /// Sets CanDelete to 0 on every sSecurity.tPermission row for RoleId within the session's
        /// org, leaving the other permission columns untouched. It then audits and drops the
        /// role-wide suggestion cache.
        /// </summary>
        public async Task<ActionResult> OnPostRevokeDeleteRights()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), rd = 1 });
                }
                // RoleId and OrgId are passed as typed SqlParameters, not concatenated, so the
                // statement text stays fixed.
                string query = "UPDATE sSecurity.tPermission SET [CanDelete]=0 WHERE RoleID=@rRoleId  AND OrgId=@rOrgId";
                clConnObj.ExecuteQuerySQL(query, clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString())
                    , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                // The success message is set whenever ExecuteQuerySQL returns without throwing.
                // The number of rows changed is not checked, so a role with no rows still reports
                // success.
                TempData["Message"] = "Save Successfully";
                await GetRoleList();
                string RoleText = RoleList.Where(m => (m.Value == RoleId.ToString())).Select(n => n.Text).FirstOrDefault();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "Revoke Delete Rights", 0, RoleText, 3, 2023);

                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{RoleId}");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), rd = 1 });
        }
        /// <summary>
        /// Saves the per-task permission grid for a role, or for a user when UserId is non-zero.
        /// Each AssignList row is turned into a &lt;Task&gt; with its TaskID and a summed
        /// permission value, and ModifyPermissions is called with the result. The redirect keeps
        /// rd=2 and the current ModuleId, ResourceTypeId, UserId, rdid and IsView, so the same grid
        /// reopens.
        /// </summary>
        public async Task<ActionResult> OnPostSaveAssgin()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
                }
                StringBuilder sb = new StringBuilder();
                int count = 0;
                // In view mode no XML is built, so xmlstring stays empty. ModifyPermissions is
                // still called with that empty string.
                if (!IsView)
                {
                    // lst holds the non-default rows that have at least one permission ticked. It
                    // only matters whether it is empty: it decides whether default rows must carry
                    // Read.
                    List<GetAssignPermissionList> lst = (from m in AssignList where m.IsDefault == false && (m.Read == true || m.Create == true || m.Update == true || m.Delete == true || m.Execute == true || m.Print == true) select m).ToList();
                    sb.Append("<Tasks>");

                    for (int i = 0; i < AssignList.Count; i++)
                    {
                        // When any non-default task has a permission, every default task must have
                        // Read. For example, if a non-default task has only Create ticked and
                        // default task 12 has Read unticked, the handler returns with "Task: 12"
                        // before anything is saved. If lst is empty, default rows are not checked
                        // at all.
                        if (lst.Count > 0)
                        {
                            if (AssignList[i].IsDefault == true)
                            {
                                if (AssignList[i].Read == false)
                                {
                                    TempData["ErrorMessage"] = "Please Assign atleast a Read Permission to Task: " + AssignList[i].Id.ToString() + "";
                                    // This choice of module id for the redirect mirrors the final
                                    // redirect. rdId 0 or 1 reopens with ModuleId, and any other
                                    // rdId uses _ModuleAssignId.
                                    if (rdId == 0 || rdId == 1)
                                    {
                                        return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
                                    }
                                    else
                                    {
                                        return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(_ModuleAssignId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
                                    }

                                }
                            }
                        }
                        sb.Append("<Task>");
                        sb.Append("<TaskID>" + AssignList[i].Id.ToString() + "</TaskID>");
                        // The sum is reset for each row so flags from one task never carry into
                        // the next. Every row is written, even one with no flags ticked, and such
                        // a row sends 0.
                        count = 0;
                        // Each ticked flag adds the integer value of its PermissionEnum member, so
                        // the <Permission> value is the sum of those values over Create, Read,
                        // Update, Delete, Print and Execute.
                        if (AssignList[i].Create)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Create);
                        }

                        if (AssignList[i].Read)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Read);
                        }

                        if (AssignList[i].Update)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Update);
                        }

                        if (AssignList[i].Delete)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Delete);
                        }

                        if (AssignList[i].Print)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Print);
                        }

                        if (AssignList[i].Execute)
                        {
                            count = count + Convert.ToInt32(PermissionEnum.Execute);
                        }

                        sb.Append("<Permission>" + count.ToString() + "</Permission>");
                        sb.Append("</Task>");
                    }
                    sb.Append("</Tasks>");
                }
                string xmlstring = sb.ToString();
                // ModifyPermissions returns false only when the database call throws. Here an
                // error raised inside it is logged and reported as "Error in Saving Data" instead
                // of reaching the catch below.
                bool result = ModifyPermissions(RoleId, xmlstring, UserId);
                // This is equivalent to result || IsView. View mode always reports success and
                // writes the audit entry, whatever ModifyPermissions returned.
                if ((result == true && !IsView) || IsView)
                {
                    TempData["Message"] = "Save Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "Save", 0, "", 3, 2023);
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Saving Data";
                }
                // UserId 0 means the grid was saved for the role, so the role-keyed cache entry is
                // dropped. Otherwise the per-user key is dropped. This runs even when saving
                // failed.
                if (UserId == 0)
                {
                    cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{RoleId}");

                }
                else
                {
                    cache.Remove($"GetPagelistForSuggestionNg_{UserId}");
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            // Both the success and the error path return here, so TempData set above is shown on
            // the reopened grid.
            if (rdId == 0 || rdId == 1)
            {
                return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
            }
            else
            {
                return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(_ModuleAssignId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });

            }
        }

        /// <summary>
        /// Removes all permission rows for the role (rdId 0 or 1) or for the user (rdId 2) within
        /// the session's org, and writes an audit entry naming the id. For any other rdId, no
        /// delete and no audit happen, but the success message is still set.
        /// </summary>
        public async Task<ActionResult> OnPostDeleteRolePermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
                }
                // The cache key is dropped before the DELETE, so it is gone even if the delete
                // then throws. The branches match the delete branches below.
                if (rdId == 0 || rdId == 1)
                {
                    cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{RoleId}");

                }
                else if (rdId == 2)
                {
                    cache.Remove($"GetPagelistForSuggestionNg_{UserId}");

                }
                if (rdId == 0 || rdId == 1)
                {
                    // The parameters are passed in a different order from the placeholders. That
                    // works because SqlParameters bind by name, not by position.
                    string query = "DELETE FROM sSecurity.tPermission WHERE RoleId = @rRoleId  AND OrgId=@rOrgId";
                    clConnObj.ExecuteQuerySQL(query, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                   , clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, RoleId.ToString()));

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "DeleteRolePermission", 0, "RoleId -" + RoleId.ToString(), 3, 2023);
                }

                else if (rdId == 2)
                {
                    // The user branch deletes from sSecurity.tPermissionUser, keyed by UserId as a
                    // BigInt, which is separate from the role table used above.
                    string query = "DELETE FROM sSecurity.tPermissionUser WHERE UserId = @rUserId AND OrgId= @rOrgId";
                    clConnObj.ExecuteQuerySQL(query, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        , clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId.ToString()));

                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), 124, "DeleteRolePermission", 0, "UserId -" + UserId.ToString(), 3, 2023);
                }
                // The message is set whenever no exception was thrown, whichever branch ran.
                TempData["Message"] = "Deleted Permission Successfully";

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }
            if (rdId == 0 || rdId == 1)
            {
                return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(ModuleId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });
            }
            else
            {
                return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(RoleId.ToString()), ModuleId = LordeFen.Core.Common.Common.Encode(_ModuleAssignId.ToString()), ResourceTypeId = LordeFen.Core.Common.Common.Encode(ResourceTypeId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 2, rdid = rdId, IsView = IsView });

            }
        }

        /// <summary>
        /// Passes the XML, the target role, the target UserId (0 for role-level saves, judging by
        /// how callers pick the cache key) and the session user as the updater to
        /// sSecurity.pPermissionModify. It returns true whenever ExecuteNonQuerySQL does not throw.
        /// Any exception is logged and becomes false, so callers never see it.
        /// </summary>
        public bool ModifyPermissions(long roleID, string strXML, long UserId)
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL("sSecurity.pPermissionModify",
                     clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", System.Data.SqlDbType.BigInt, UserId.ToString()),
                     clConnObj.GetSqlParam("@rUpdatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                     clConnObj.GetSqlParam("@rXML", System.Data.SqlDbType.NVarChar, strXML),
                     clConnObj.GetSqlParam("@rRoleId", System.Data.SqlDbType.Int, roleID.ToString())
                );
                // No row count or procedure result is read, so true only means that no exception
                // occurred.
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the permissions of ExistingRoleId onto NewRoleId through AssignPermissions,
        /// passing the session user as the creator. It then audits using NewRoleId's display text.
        /// </summary>
        public async Task<ActionResult> OnPostCopyPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    // In this redirect, the id value carries ExistingRoleId and the ExistingRoleId
                    // value carries NewRoleId, with rd=3. The final redirect uses the same
                    // mapping.
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });

                }
                // The destination role's cache is dropped before the copy, so it is cleared even
                // if the copy fails or throws.
                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{NewRoleId}");

                long updateUser = SecuritySession.UserProfile.UserId;
                // AssignPermissions turns any database exception into false. A failed copy shows
                // "Error in updation", yet the audit entry below is still written.
                bool result = AssignPermissions(ExistingRoleId, NewRoleId, updateUser);
                if (result == true)
                {
                    TempData["Message"] = "Updated Successfully";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in updation";
                }
                await GetRoleList();
                // The display text is looked up for the destination role. It is null if NewRoleId
                // is not in RoleList.
                string RoleText = RoleList.Where(m => (m.Value == NewRoleId.ToString())).Select(n => n.Text).FirstOrDefault();
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "CopyPermission", 0, RoleText, 3, 2023);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });
        }

        /// <summary>
        /// Sends the source role, the destination role and the creator id to
        /// sSecurity.pPermissionAdd. It returns true when no exception is thrown and false after
        /// logging one, so it reports success or failure without rethrowing.
        /// </summary>
        public bool AssignPermissions(int roleID, int NewRoleId, long UserId)
        {
            try
            {
                clConnObj.ExecuteNonQuerySQL("sSecurity.pPermissionAdd",
                    clConnObj.GetSqlParam("@rSourceRoleID", System.Data.SqlDbType.Int, roleID.ToString()),
                    clConnObj.GetSqlParam("@rDestinationRoleID", System.Data.SqlDbType.Int, NewRoleId.ToString()),
                     clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, UserId.ToString()));
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Copies the permissions of role ExistingRoleId into the per-user permissions of UserId
        /// through sSecurity.pCopyRoleToUserPermission, after dropping that user's suggestion
        /// cache.
        /// </summary>
        public async Task<ActionResult> OnPostCopyUserPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });

                }
                cache.Remove($"GetPagelistForSuggestionNg_{UserId}");
                // The call is not wrapped in a result check. Success is assumed when it returns,
                // and any exception goes to the catch below, which replaces the message with the
                // generic error.
                clConnObj.ExecuteNonQuerySQL("[sSecurity].[pCopyRoleToUserPermission]",
                        clConnObj.GetSqlParam("@rSourceRoleID", System.Data.SqlDbType.Int, ExistingRoleId.ToString()),
                        clConnObj.GetSqlParam("@rDestinationUserID", System.Data.SqlDbType.BigInt, UserId.ToString()),
                         clConnObj.GetSqlParam("@rCreatedUserId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                TempData["Message"] = "Updated Successfully";

                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 124, "Copy User Permission", 0, "UserId -" + UserId.ToString(), 3, 2023);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });
        }
        /// <summary>
        /// Drops the role-wide suggestion cache for the org-specific id built from 5, then calls
        /// CreateOrUpdateConfiguration with the session OrgId and "Nurse". No success message or
        /// audit entry is set here, so only the error path shows feedback.
        /// </summary>
        public async Task<ActionResult> OnPostResetNursePermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });

                }
                // The cache key uses the id from IdHelper, not RoleId from the form, so it targets
                // the same role id whichever role is open on the page.
                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 5)}");
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Nurse");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });
        }

        /// <summary>
        /// Follows the same steps as the Nurse reset, but clears the cache for the id built from 7
        /// and passes "LabTechnician".
        /// </summary>
        public async Task<ActionResult> OnPostResetLabPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });

                }
                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 7)}");
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "LabTechnician");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });
        }

        /// <summary>
        /// Follows the same steps as the Nurse reset, but clears the cache for the id built from 12
        /// and passes "Pharmacist".
        /// </summary>
        public async Task<ActionResult> OnPostResetPharmaPermission()
        {
            try
            {
                LoginRole = SecuritySession.UserProfile.RoleId;
                // Like the other handlers, this guard compares against ids built by IdHelper from
                // the session OrgId.
                IsFormDisabled = !AllowEdit || LoginRole == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 38) && (RoleId == IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 2));
                if (IsFormDisabled)
                {
                    TempData["ErrorMessage"] = "This Role Does not have the permission to perform this action.";
                    return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });

                }
                // The cache entry is removed before the configuration call, so it stays cleared
                // even if that call throws.
                cache.Remove($"GetPagelistForSuggestionRoleWiseNg_{IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 12)}");
                await CreateOrUpdateConfiguration(SecuritySession.UserProfile.OrgId.ToString(), "Pharmacist");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading data";
            }

            return RedirectToPage("./AssignPermissions", new { id = LordeFen.Core.Common.Common.Encode(ExistingRoleId.ToString()), ExistingRoleId = LordeFen.Core.Common.Common.Encode(NewRoleId.ToString()), UserId = LordeFen.Core.Common.Common.Encode(UserId.ToString()), rd = 3 });
        }
    }

}
