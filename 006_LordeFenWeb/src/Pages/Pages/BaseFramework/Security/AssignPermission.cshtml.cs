/*
 * Loads role, module, dashlet and task permission data for the permission-assignment page through
 * stored procedures on the shared clConnObj connection, scoped to the signed-in user's OrgId from
 * SecuritySession. GetRoleList fills three role dropdown lists as page state, while the other
 * methods return lists to their callers. GetTaskList also reads the DataSet from GetDefaultTask so
 * it can flag a module's default task in the list it returns.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;

using Microsoft.AspNetCore.Authorization;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    
    public partial class AssignPermissionsModel : MasterPageModel
    {
        public async Task GetRoleList()
        {
            // Each returned row is read dynamically, so Title, Id and PermissionPresent must be
            // columns of the procedure's result.
            var t = await clConnObj.ExecuteSQLAsync<dynamic>("sSecurity.pRoleGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            var li = t.ToList();
            RoleList = li.Select(m => new SelectListItem() { Text = m.Title, Value = m.Id.ToString() }).ToList();
            // Rows are split on PermissionPresent, and a row where that value is null lands in
            // neither ExistingRoleList nor NewRoleList.
            ExistingRoleList = li.Where(m => m.PermissionPresent == true).Select(m => new SelectListItem() { Text = m.Title, Value = m.Id.ToString() }).ToList();
            NewRoleList = li.Where(m => m.PermissionPresent == false).Select(m => new SelectListItem() { Text = m.Title, Value = m.Id.ToString() }).ToList();
        }
        public async Task<List<GetModulePermissionList>> GetRoleModule(int _RoleId)
        {
            // A role Id of 0 skips the database call and returns null rather than an empty list,
            // so callers must check for null.
            if (_RoleId != 0)
            {
                
                var t = await clConnObj.ExecuteSQLAsync<GetModulePermissionList>("sSecurity.pRoleModulePermissionGet", CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, _RoleId.ToString())
                                             );
                return t.ToList();
            }
            return null;
        }

        public async Task<List<GetDashletPermissionList>> GetDashletList(int _RoleId,int _DashletTypeId)
        {
            
            var t = await clConnObj.ExecuteSQLAsync<GetDashletPermissionList>("sSecurity.pRoleDashletGet", CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, _RoleId.ToString()),
                                            clConnObj.GetSqlParam("@rDashletTypeMasterId", SqlDbType.Int, _DashletTypeId.ToString())
                                         );
            return t.ToList();
        }
        
        public async Task<List<GetAssignPermissionList>> GetTaskList(int _RoleId, int _moduleId, int _ResourceTypeId, long userid, bool View)
        {

            // Outside view mode, a module Id of 0 is sent to the procedure as -1.
            if (_moduleId == 0 && View == false)
            {
                _moduleId = -1;
            }

            var t = await clConnObj.ExecuteSQLAsync<GetAssignPermissionList>("sSecurity.pTaskGet", CommandType.StoredProcedure,
                                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                            clConnObj.GetSqlParam("@rModuleID", SqlDbType.Int, _moduleId.ToString()),
                                            clConnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, _ResourceTypeId.ToString()),
                                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, userid.ToString()),
                                            clConnObj.GetSqlParam("@rRoleId", SqlDbType.Int, _RoleId.ToString())
                                         );
            var result = t.ToList();

            // Removes the task with Id 20594 from every result, whatever the role or module.
            result = result.Where(x => x.Id != 20594).ToList();


            if (result.Count != 0)
            {

                // This can only hold in view mode, because the edit-mode case of 0 was already
                // turned into -1.
                if (View == true && _moduleId == 0)
                {
                    // In view mode with no module, only tasks with at least one granted permission
                    // flag are kept.
                    result = result.Where(X => X.Read == true || X.Create == true || X.Update == true || X.Delete == true || X.Print == true || X.Execute == true).ToList();
                }
            }
            //---------------Default Task code start
            var dc = await GetDefaultTask();
            DataSet ds = dc;
            // The default-task lookup is skipped for module Ids of 0 and -1.
            if(_moduleId > 0){
                // Runs a DataTable filter expression on the first table, for example "ModuleId
                // =12" for module 12, and takes the first matching row's TaskId.
                DataRow[] dr = ds.Tables[0].Select("ModuleId =" + _moduleId.ToString());
                if (dr.Count() > 0 && result.Count > 0)
                {
                    // The predicate assigns IsDefault before returning true, so the first result
                    // task whose Id equals that TaskId is flagged as default.
                    var test = result.Where(m=>m.Id == Convert.ToInt32(dr[0]["TaskId"].ToString())).FirstOrDefault(m=>m.IsDefault = true);
                }
            }
            //---------------Default Task code end
            return  result;
        }

        public async Task<DataSet> GetDefaultTask()
        {
            // The SQL comes from the shared CommonQueries definitions, and GetTaskList reads only
            // the first table of the DataSet it returns.
            string query = CommonQueries.DefaultTask.s;
            var ds = await clConnObj.getDataSetAsync(query);
            return ds;
        }

    }
}
