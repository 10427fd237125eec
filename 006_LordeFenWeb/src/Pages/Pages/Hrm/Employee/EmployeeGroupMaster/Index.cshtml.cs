/*
 * Backs the employee group list page. GET and POST both run the same search, which asks
 * CommonEmployeeGroup for rows of the signed-in user's organisation filtered by the bound Code and
 * Title, and stores them in EmployeeDetailslist for the view. The constructor resolves the
 * connection settings, the screen title, the navigation id and whether the user may create groups.
 */
using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        public List<EmployeeDetails> EmployeeDetailslist;
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public int GradeIndex { get; set; }

        /// <summary>
        /// Has no BindProperty, so it stays 0 on every request and is always sent as the id filter.
        /// </summary>
        public int Id { get; set; }

        public CommonEmployeeGroup _Common => new CommonEmployeeGroup(strConnectionString);
        public IndexModel(Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeGroupMaster, strConnectionString);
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
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeGroupMaster, PermissionType.Create);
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
                await SearchClick();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// A posted form binds Code and Title before this runs, which is how the filters take
        /// effect; a plain GET leaves them null.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await SearchClick();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        public async Task SearchClick()
        {
            try
            {
                // Null filters become empty strings before they reach the procedure. If
                // SecuritySession or the helper throws here, the error is logged and
                // EmployeeDetailslist keeps its previous value, which is null on a fresh request.
                // A failed query inside the helper instead gives an empty list.
                List<EmployeeDetails> employeeDetailslist1 = await _Common.GetEmployeeGroupMastersDetails(Id, SecuritySession.UserProfile.OrgId, Code ?? "", Title??"");
                EmployeeDetailslist = employeeDetailslist1;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
    }
}
