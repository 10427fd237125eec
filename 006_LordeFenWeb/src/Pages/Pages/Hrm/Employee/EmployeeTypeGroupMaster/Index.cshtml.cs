/*
 * Lists employee type groups for the search screen. GET and POST both run the read procedure with
 * id 0, the session's organization and the bound Code and Title filters, treating null as empty.
 * The rows go into employeeTypegroupMasterEntities for the view. If the call fails, the error is
 * logged and the list stays empty.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Data;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        #region
        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Title { get; set; }
        #endregion
        public List<EmployeeTypeGroupMasterEntities> employeeTypegroupMasterEntities = new List<EmployeeTypeGroupMasterEntities>();

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeGroupMaster, strConnectionString);
            // A missing hdnNavId gives 0; a non-numeric one throws FormatException while the page
            // model is being built.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private clConn clConnObj => new clConn(strConnectionString);
        /// <summary>
        /// Only AllowCreate is assigned here; AllowEdit and AllowDelete keep their default of
        /// false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.EmployeeTypeGroupMaster, PermissionType.Create);
        }
        public async Task OnGet()
        {
            await GetAvailableEmployeeDetails();
        }
        /// <summary>
        /// The search form posts Code and Title, and the same query runs with those filters.
        /// </summary>
        public async Task OnPost()
        {
            await GetAvailableEmployeeDetails();
        }
        public async Task GetAvailableEmployeeDetails()
        {
            try
            {
                // Id 0 is passed here, with Code and Title as the only narrowing filters besides
                // the organization.
                var records = await clConnObj.ExecuteSQLAsync<EmployeeTypeGroupMasterEntities>("sHrm.pEmployeeTypeGroupMasterGet", CommandType.StoredProcedure,
                   new Microsoft.Data.SqlClient.SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,0),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId),
                        clConnObj.GetSqlParam("@rCode",SqlDbType.Int,Code??""),
                        clConnObj.GetSqlParam("@rTitle",SqlDbType.Int,Title??""),

                   });
                // The explicit cast succeeds only if the call returns a List. Any other sequence
                // type throws InvalidCastException, which the catch logs, leaving the list empty.
                employeeTypegroupMasterEntities = (List<EmployeeTypeGroupMasterEntities>)records;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }

}
