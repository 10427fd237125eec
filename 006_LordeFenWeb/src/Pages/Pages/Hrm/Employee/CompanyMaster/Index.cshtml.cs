/*
 * Backs the company master list page: GET and POST both run the same search, which queries company
 * records for the session org filtered by code, title and company group and then reloads the
 * company group dropdown. Filters are bound only on POST, so a GET searches with empty code and
 * title and group 0. The constructor sets up the connection options, screen title, navigation id
 * and create permission once per request.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.CompanyMaster
{
    using CompanyMaster = LordeFen.Core.Business.Hrm.EmployeeBE.CompanyMaster;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings>? strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Computed for the page to read; no handler in this model checks it.
        /// </summary>
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? Title { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int CompanyGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlCompanyGroup { get; set; }

        [BindProperty]
        public List<CompanyMaster>? CompanyMaster { get; set; }

        /// <summary>
        /// Errors here are logged and swallowed, leaving defaults such as a null connection option.
        /// </summary>
        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.CompanyMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            } }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.CompanyMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public CompanyMasterDB companyMaster
        {
            get
            {
                return new CompanyMasterDB(strConnectionString);
            }
        }
        public CommonCompanyMaster _Common
        {
            get
            {
                return new CommonCompanyMaster(strConnectionString);
            }
        }

        /// <summary>
        /// BindProperty values are not bound on GET by default, so this search runs with empty
        /// filters.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A POST carries the filter fields from the form into the same search.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await OnSearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private async Task OnSearchClick()
        {
            try
            {
                // Null filter strings become empty strings and the record Id argument is 0, so
                // only the filters drive the search. If the query throws, CompanyMaster and the
                // dropdown keep their previous values, which are null on a fresh request.
                var result = await companyMaster.GetCompanyMasterMasterDetails(SecuritySession.UserProfile.OrgId, 0, Code == null ? "" : Code, Title == null ? "" : Title, CompanyGroupId);
                CompanyMaster = result;
                ddlCompanyGroup = await _Common.DropDownComapnyGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
