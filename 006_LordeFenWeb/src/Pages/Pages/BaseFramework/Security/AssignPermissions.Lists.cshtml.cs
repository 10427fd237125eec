/*
 * Part of the permission-assignment page model: row classes and loaders that read modules,
 * role-wise permissions and a user's display name from the database. Every query is scoped to the
 * organization id of the signed-in user, taken from SecuritySession. Results reach the page
 * through return values and by setting the ModuleAll and Title properties, which GetAllModules and
 * GetUsername assign as side effects.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{


    public partial class AssignPermissionsModel : MasterPageModel
    {


        /// <summary>
        /// Module row whose IsChecked flag records whether the module is selected.
        /// </summary>
        public class GetModulePermissionList
        {
            public int ModuleId { get; set; }
            public string ModuleName { get; set; }
            public bool IsChecked { get; set; }
        }
        public class GetDashletPermissionList
        {
            public int DashletId { get; set; }
            public string DashletName { get; set; }
            public bool IsCheck { get; set; }
        }

        /// <summary>
        /// Row returned by sSecurity.pRolewisePermissionGet, where each action appears as a pair of
        /// flags, for example Create with CPermission and Read with RPermission.
        /// </summary>
        public class GetAssignPermissionList
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public string ModuleName { get; set; }
            public string ResourceTypeName { get; set; }
            public bool Create { get; set; }
            public bool CPermission { get; set; }
            public bool Read { get; set; }
            public bool RPermission { get; set; }
            public bool Update { get; set; }
            public bool UPermission { get; set; }
            public bool Delete { get; set; }
            public bool DPermission { get; set; }
            public bool Search { get; set; }
            public bool SPermission { get; set; }
            public bool Print { get; set; }
            public bool PPermission { get; set; }
            public bool Execute { get; set; }
            public bool XPermission { get; set; }

            public bool IsDefault { get; set; }

        }
        /// <summary>
        /// Passes module, resource type and task ids plus the session's org id to the procedure and
        /// returns the rows as a list; the task id is sent as a BigInt parameter although the
        /// method takes an int.
        /// </summary>
        public async Task<List<GetAssignPermissionList>> GetAssignTaskWiseList(int _moduleId, int _ResourceTypeId, int _taskid)
        {
            List<GetAssignPermissionList> taskwise = new List<GetAssignPermissionList>();
            IEnumerable<GetAssignPermissionList> all = await clConnObj.ExecuteSQLAsync<GetAssignPermissionList>("sSecurity.pRolewisePermissionGet",
                 CommandType.StoredProcedure,
                 new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rModuleId", SqlDbType.Int, _moduleId.ToString()),
                     clConnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, _ResourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rTaskId",SqlDbType.BigInt,_taskid.ToString())
                 });
            // Replaces the empty list created above with the query results.
            taskwise = all.ToList();
            return taskwise;
        }

        public async Task<List<SelectListItem>> GetAllModules()
        {
            IEnumerable<dynamic> rows = await clConnObj.ExecuteSQLAsync<dynamic>("sCommon.pModuleMasterGet",
                  CommandType.StoredProcedure,
                  new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                  clConnObj.GetSqlParam("@rId",SqlDbType.Int,"0"),
                   clConnObj.GetSqlParam("@rTypeId",SqlDbType.Int,"0")
                  });
            List<dynamic> all = rows.ToList();
            // The list is stored in ModuleAll as well as returned, so the page property reflects
            // the latest call.
            ModuleAll = all.Select(m => new SelectListItem() { Text = m.Title, Value = m.Id.ToString() }).ToList();
            return ModuleAll;
        }

        //region this is use to get UserName on the basis of userId
        public async Task GetUsername(long _userid)
        {

            // A user id of 0 skips the lookup and leaves Title unchanged.
            if (_userid != 0)
            {
                // Joins the first name, two spaces and the last name, with a NULL last name read
                // as empty, so "Ann" with no last name gives "Ann  ". The org filter stops lookups
                // of users outside the session's organization.
                string query = @"select sp.First_Name + '  ' + ISNULL(sp.Last_Name,'') as UserName from sSecurity.UserProfile sup 
                                        join sCommon.PersonMaster sp on sup.PId=sp.Id where sup.Id=@rId and sup.OrgId=@rOrgId";
                string _UserName = await this.clConnObj.ExecuteSQLScalarAsync(query,
                       CommandType.Text,
                     new SqlParameter[] {
                         clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,_userid.ToString()),
                         clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString())
                     });
                // The name is written to Title rather than returned.
                Title = _UserName;
            }

        }



        /// <summary>
        /// Carries only a module id.
        /// </summary>
        public class GeneralList
        {
            public int ModuleId { get; set; }
        }
    }

}
