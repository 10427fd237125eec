/*
 * Loads dropdown lists (modules, resource types, tasks) and permission rows from SQL Server
 * through clConn, and saves or deletes user permissions. Most calls pass the signed-in user's
 * organisation id, read from SecuritySession.UserProfile. Lookup methods turn rows into
 * SelectListItem lists for the page. The read methods catch errors, log them with Serilog and
 * return null, while the write methods return false or 0. The two task-permission readers let
 * exceptions reach the caller instead.
 */
using System.Data;
using LordeFen.Core.Common;
using static LordeFen.Web.Pages.Pages.BaseFramework.Security.PHIAssignPermission.IndexModel;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.SessionHelper;
using LordeFen.Core;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.PHIAssignPermission
{
    public class CommonPHIAssignPermission
    {
        /// <summary>
        /// Options kept from construction; each clConn built by this class reads its connection
        /// settings from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public CommonPHIAssignPermission(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read of this property builds a new clConn from the stored options. A single method
        /// that reads it several times therefore works with separate instances.
        /// </summary>
        public clConn clConn
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Calls the module master procedure with id and type both set to 0 and maps each dynamic
        /// row's Title and Id into a SelectListItem. Returns null after logging if the query or the
        /// mapping throws.
        /// </summary>
        public async Task<List<SelectListItem>> GetModuleList()
        {
            try
            {
                IEnumerable<dynamic> dynamics = await clConn.ExecuteSQLAsync<dynamic>("sCommon.pModuleMasterGet", CommandType.StoredProcedure, new[]
                {
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rId", SqlDbType.Int, "0"),
                    clConn.GetSqlParam("@rTypeId", SqlDbType.Int, "0")
                });
                var moduleMaster = dynamics.ToList();
                // The rows are dynamic, so a row that has no Title or Id column fails only at
                // runtime. That failure is caught below.
                var moduleMasterList = moduleMaster.Select(m => new SelectListItem
                {
                    Text = m.Title,
                    Value = m.Id.ToString()
                }).ToList();


                return moduleMasterList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Lists non-obsolete resource types. The SQL aliases the columns to Id and Title so the
        /// rows can be read directly as SelectListItem.
        /// </summary>
        public async Task<List<SelectListItem>> GetResourceTypeList()
        {
            try
            {
                bool rIsObsolete = false;
                string strSql = @"SELECT ResourceTypeId Id, ResourceType Title from sCommon.vResourceType WITH (NOLOCK) where IsObsolete = @rIsObsolete";

                IEnumerable<SelectListItem> ResourceType = await clConn.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                    clConn.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()));

                return ResourceType.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the tasks for one module and resource type, sorted by title. The query aliases
        /// nothing, so the view's Id and Title columns map onto SelectListItem directly.
        /// </summary>
        public async Task<List<SelectListItem>> GetTaskList(int moduleId, int resourceTypeId)
        {
            try
            {
                string strSql = @"SELECT Id, Title FROM sAdmin.vTask WITH (NOLOCK)
				                    WHERE ResourceTypeId  = @rResid AND ModuleId = @rModuleId  ORDER BY Title ASC";
                IEnumerable<SelectListItem> strId = await clConn.ExecuteSQLAsync<SelectListItem>(strSql, CommandType.Text,
                    clConn.GetSqlParam("@rResid", SqlDbType.Int, resourceTypeId.ToString()),
                    clConn.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()));

                return strId.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Has no try/catch, so any database error reaches the caller instead of producing null.
        /// The task id is sent as BigInt, although the method takes an int.
        /// </summary>
        public async Task<List<AssignPermission>> GetAssignTaskWiseList(int moduleId, int resourceTypeId, int taskId)
        {

            IEnumerable<AssignPermission> result = await clConn.ExecuteSQLAsync<AssignPermission>("sSecurity.pRolewisePermissionGet", CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rModuleId", SqlDbType.Int, moduleId.ToString()),
                        clConn.GetSqlParam("@rResourceTypeId", SqlDbType.Int, resourceTypeId.ToString()),
                        clConn.GetSqlParam("@rTaskId", SqlDbType.BigInt, taskId.ToString()));



            return result.ToList();
        }

        /// <summary>
        /// Sends the permission set as an XML string to the modify procedure. The caller's UserId
        /// and the signed-in user, as updater, are passed separately. Returns true only if the call
        /// does not throw.
        /// </summary>
        public bool ModifyPermissions(long roleID, string strXML, long UserId)
        {
            try
            {
                clConn.ExecuteNonQuerySQL("sSecurity.pPermissionModify",
                    clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rUserId", SqlDbType.BigInt, UserId.ToString()),
                    clConn.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConn.GetSqlParam("@rXML", SqlDbType.NVarChar, strXML),
                    clConn.GetSqlParam("@rRoleId", SqlDbType.Int, roleID.ToString()));

                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return false;

        }


        /// <summary>
        /// Like the method above, this lets database errors propagate to the caller.
        /// </summary>
        public async Task<List<AssignPermission>> GetUserTaskList(int roleId, int moduleId, int resourceTypeId, long userId, bool isView)
        {


            // Outside view mode, module 0 is sent as -1. For example, moduleId 0 with isView false
            // queries with -1, and the view filter below is skipped.
            if (moduleId == 0 && !isView)
            {
                moduleId = -1;
            }
            IEnumerable<AssignPermission> result = await clConn.ExecuteSQLAsync<AssignPermission>("sSecurity.pTaskGet", CommandType.StoredProcedure,
                        clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConn.GetSqlParam("@rModuleID", SqlDbType.Int, moduleId.ToString()),
                        clConn.GetSqlParam("@rResourceTypeId", SqlDbType.Int, resourceTypeId.ToString()),
                        clConn.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()),
                        clConn.GetSqlParam("@rRoleId", SqlDbType.Int, roleId.ToString()));


            var taskList = result.ToList();

            // Only rows whose Id equals this fixed value are kept; all other tasks returned by the
            // procedure are dropped.
            taskList = taskList.Where(x => x.Id == 20594)
                .ToList();
            if (taskList.Count != 0)
            {
                // This branch is reached only when module 0 was left unchanged, that is in view
                // mode. There only rows with at least one granted right are kept.
                if (isView && moduleId == 0)
                {
                    taskList = taskList.Where(X => X.Read || X.Create || X.Update || X.Delete || X.Print || X.Execute)
                        .ToList();
                }
            }

            return taskList;
        }

        /// <summary>
        /// Removes every permission row for the user in the current organisation. Returns 1 when
        /// the statement runs without throwing, whatever the number of rows deleted, and 0 after
        /// logging a failure.
        /// </summary>
        public int DeleteUserPermissions(long userId)
        {
            try
            {
                string strSql = @"DELETE FROM sSecurity.tPermissionUser WHERE UserId = @rUserId AND OrgId= @rOrgId";
                clConn.ExecuteQuerySQL(strSql, clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConn.GetSqlParam("@rUserId", SqlDbType.BigInt, userId.ToString()));

                return 1;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return 0;
        }



        /// <summary>
        /// Returns the organisation-wide list of user PHI permissions from the stored procedure, or
        /// null after logging an error.
        /// </summary>
        public async Task<List<UserPHIPermission>> GetUserPHIPermissionList()
        {
            try
            {



                IEnumerable<UserPHIPermission> result = await clConn.ExecuteSQLAsync<UserPHIPermission>("sSecurity.pUserPHIPermissionGet", CommandType.StoredProcedure,
                            clConn.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));


                var taskList = result.ToList();
                return taskList;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return null;
        }


        /// <summary>
        /// The organisation id comes from the caller here, not from the session.
        /// </summary>
        public bool CheckIfUserwiseAnyPermissionExists(long userId, int orgId)
        {
            try
            {
                // ISNULL turns the no-row case into 0, so the scalar is "1" when any permission
                // row exists and "0" otherwise.
                string strSql = "SELECT ISNULL((SELECT top 1 1 FROM sSecurity.tPermissionUser WITH (NOLOCK) WHERE UserId=" + userId.ToString() + " AND OrgId=" + orgId.ToString() + " ), 0)";
                string result = this.clConn.ExecuteSQLScalarQuery(strSql);

                bool retValue = false;
                // Only the exact text "1" counts as true. Any other result, including null, yields
                // false.
                if (result == "1")
                {
                    retValue = true;
                }
                return retValue;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex.Message.ToString());
            }

            return false;
        }



    }
}
