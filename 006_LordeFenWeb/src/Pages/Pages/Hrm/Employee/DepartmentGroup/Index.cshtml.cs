/*
 * Lists department groups for the session organisation, with optional filters on code, title and
 * function. GET and POST do the same work: GetAvailableReason queries the records using whatever
 * filter values were bound, and then the function drop-down is loaded. Errors are logged and the
 * page still renders.
 */
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DepartmentGroup
{
    public class IndexModel : MasterPageModel
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string Message { get; private set; }


        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        /// <summary>
        /// Function filter from the search form. A value of zero or less is sent to the query as 0.
        /// </summary>
        [BindProperty]
        public int FunctionId1 { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartmentGroup { get; set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup> _DepartmentGroupList { get; set; }



        public CommonDepartmentGroup CommonDepartmentGroupObj
        {
            get
            {
                return new CommonDepartmentGroup(strConnectionString);
            }
        }
        /// <summary>
        /// Permission and navigation id are decided once per request; only AllowCreate is computed
        /// on this page.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.DepartmentGroupMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        /// <summary>
        /// On a GET the [BindProperty] filters are not bound, so the first load queries with a null
        /// code and title and with function 0.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            try
            {
                // If the record query throws, the drop-down line is skipped as well, and the list
                // and the drop-down may both be null when the page renders.
                await GetAvailableReason();
                ddlDepartmentGroup = await CommonDepartmentGroupObj.BindDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// A posted search form fills the bound filters before this handler runs, so the same query
        /// now uses the values the user entered.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableReason();
                ddlDepartmentGroup = await CommonDepartmentGroupObj.BindDropDownList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        public void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.DepartmentGroupMaster, PermissionType.Create);
        }

        /// <summary>
        /// Fills a DepartmentGroup only to carry the filter values. GetDepartmentGroupRecords runs
        /// with them and the session org id, and its result replaces _DepartmentGroupList.
        /// </summary>
        private async Task GetAvailableReason()
        {
            LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup departmentGroup = new LordeFen.Core.Business.Hrm.EmployeeBE.DepartmentGroup();
            DepartmentGroupDB departmentGroupDB = new DepartmentGroupDB(strConnectionString);
            departmentGroup.Code = SearchCodeDescription;
            departmentGroup.Title = SearchDescriptionValue;
            departmentGroup.OrgId = SecuritySession.UserProfile.OrgId;
            if (FunctionId1 > 0)
            {
                departmentGroup.FunctionId = FunctionId1;
            }
            else
            {
                departmentGroup.FunctionId = 0;
            }
            _DepartmentGroupList = (await departmentGroupDB.GetDepartmentGroupRecords(departmentGroup.Code, departmentGroup.Title, departmentGroup.FunctionId, SecuritySession.UserProfile.OrgId)).ToList();

        }
    }
}
