/*
 * Lists the organisation's employee type records, with an optional search. OnGet and OnPost both
 * call GetAvailableEmployeeDetails. That method sends the bound search fields to the get
 * procedure, stores the rows in employeeTypeMasterEntities for the view and refills the group
 * drop-down through the shared EmployeeTypeMasterCommon helper. The constructor resolves the
 * connection string, title, navigation id and create permission, as the Create page does.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using System.Data;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string SearchCode { get; set; }
        [BindProperty] public string SearchLocationTitle { get; set; }
        [BindProperty] public int SearchEmployeeTypeId { get; set; }
        [BindProperty] public List<SelectListItem> ddlSearchEmployeeType { get; set; }
        [BindProperty] public string IsObsolete { get; set; }
        [BindProperty] public EmployeeTypeMasterEntity employeeTypeMasterEntity { get; set; }
        [BindProperty] public DataSet EmployeeTypeMasterDS { get; set; }

        private clConn clConnObj => new(strConnectionString);
        public EmployeeTypeMasterCommon _Common => new(strConnectionString);
        /// <summary>
        /// Rows shown by the view; set on every call to GetAvailableEmployeeDetails, and an empty
        /// list when the query fails.
        /// </summary>
        public List<EmployeeTypeMasterEntity> employeeTypeMasterEntities;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.EmployeeTypeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Only AllowCreate is looked up here; AllowEdit and AllowDelete stay false on this page.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.EmployeeTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        #region Page Load
        public async Task OnGet()
        {
            try
            {
                ddlSearchEmployeeType = await _Common.LoadGenderDropDownList();
                await GetAvailableEmployeeDetails();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region POST
        /// <summary>
        /// Search post: the bound SearchCode, SearchLocationTitle and SearchEmployeeTypeId filter
        /// the same query used on load, and the page renders within this request, without a
        /// redirect.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetAvailableEmployeeDetails();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private async Task<IActionResult> GetAvailableEmployeeDetails()
        {
            var searchdetailsEL = new List<EmployeeTypeMasterEntity>();
            try
            {
                IEnumerable<EmployeeTypeMasterEntity> itemsservice = await clConnObj.ExecuteSQLAsync<EmployeeTypeMasterEntity>(@"sHrm.pEmployeeTypeMasterGet", CommandType.StoredProcedure,
                                      clConnObj.GetSqlParam("@rId", SqlDbType.Int, 0),
                                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                                     , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, SearchCode ?? "")
                                     , clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, SearchLocationTitle ?? "")
                                      , (Convert.ToInt32(SearchEmployeeTypeId) > 0) ? clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.NVarChar, SearchEmployeeTypeId) : clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.NVarChar, "")
                                     );
                // The cast needs the returned sequence to be a List; if it is not, or the query
                // throws, the error is logged and the empty list created above is kept.
                searchdetailsEL = (List<EmployeeTypeMasterEntity>)itemsservice;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            this.employeeTypeMasterEntities = searchdetailsEL;
            // The drop-down is loaded here as well, so a search post shows its options again.
            ddlSearchEmployeeType = await _Common.LoadGenderDropDownList();
            return Page();
        }
        #endregion
    }

}
