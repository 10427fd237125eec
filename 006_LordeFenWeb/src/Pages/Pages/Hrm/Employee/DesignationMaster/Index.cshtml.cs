/*
 * Lists the current organisation's designations, filtered by id, code, title and grade index. GET
 * and POST both run the same SearchClick query and store the rows in EmployeeDesignationList for
 * the page to render. The constructor first resolves the connection string, navigation id, screen
 * title and create right. Errors are logged rather than thrown, leaving the list null.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.DesignationMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Stays null when the search throws; an empty list means the query ran and matched
        /// nothing.
        /// </summary>
        public List<EmployeeDesignation> EmployeeDesignationList;

        public string ScreenName { get; set; }          // Screen Title

        private readonly IOptions<ConnectionStrings> strConnectionString;

        //------ Getting Roles/ Rights on the basis of the Task Given
        public bool AllowCreate { get; set; }

        //for navigation cotroll
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// These filters are bound only on POST, because BindProperty does not bind GET requests by
        /// default; on GET they stay null or zero.
        /// </summary>
        [BindProperty]
        public String Title { get; set; }

        [BindProperty]
        public String Code { get; set; }

        [BindProperty]
        public int GradeIndex { get; set; }

        [BindProperty]
        public int Id { get; set; }

        //OPTIONS
        public EmployeeDesignationDB employeeDesignationDB { get { return new EmployeeDesignationDB(strConnectionString); } }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);

                //-------- Retrieving Querystring vlaue present in Layout-page.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

                ScreenName = SetScreenTitle((int)LordeFen.Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.DesignationMaster, strConnectionString);

                // Runs last, so an exception in an earlier step skips it and AllowCreate stays
                // false.
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.EmployeeManagement.DesignationMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            try
            {
                // With unbound filters the first search passes id 0, empty code and title, and
                // grade index 0.
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            try
            {
                
                    // A post reruns the search with the submitted filters and redisplays the page,
                    // whatever the outcome.
                    await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
                
        }
        private async Task SearchClick()
        {
            try
            {

                // Null code or title is passed as an empty string, so an untouched box and a
                // cleared one query the same way.
                List<EmployeeDesignation> list = await employeeDesignationDB.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, Id, Code ?? "", Title ?? "", GradeIndex);
                EmployeeDesignationList = list;

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
    }
}
