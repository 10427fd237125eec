/*
 * Serves the list-and-search page for employee sub type records. GET and POST both run
 * SearchClick, which takes the bound Code, Title and two type filters, fetches matching rows for
 * the signed-in user's organization, and loads two dropdown lists, the second filtered by the
 * first. OnGetEmployeeSubGroup returns that second list as JSON when the first selection changes.
 * The constructor sets the screen title, navigation id and create permission before any handler
 * runs.
 */
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.EmployeeSubTypeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public string? Title { get; set; }
        [BindProperty]
        public string? Code { get; set; }
        public int Id { get; set; }


        [BindProperty]
        public int EmployeeSubTypeId { get; set; }

        [BindProperty]
        public int EmployeeTypeId { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<SelectListItem> _EmployeeSubGroup { get; set; }
        public List<SelectListItem> ddlEmployeeTypeGroup { get; set; }
        public List<SelectListItem> ddlEmployeeType { get; set; }

        public List<EmployeeDetails> EmployeeSubTypeMaster { get; set; }
        /// <summary>
        /// All steps share one try. If resolving the connection string, the title or the nav id
        /// throws, the error is only logged. GetPermission then never runs, so AllowCreate stays
        /// false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = base.SetScreenTitle(HRScreenId.EmployeeManagement.EmployeeSubTypeMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds a new CommonEmployeeSubTypeMaster on every access, so each call in SearchClick
        /// uses its own instance.
        /// </summary>
        public CommonEmployeeSubTypeMaster _Common
        {
            get
            {
                CommonEmployeeSubTypeMaster objCommon = new CommonEmployeeSubTypeMaster(strConnectionString);
                return objCommon;
            }
        }
        void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.EmployeeSubTypeMaster, PermissionType.Create);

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
        public async Task OnPost()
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
        /// Failures are logged and swallowed, so the page still renders with whatever was assigned
        /// before the error. For example, if the dropdown fetch fails, the grid rows stay set but
        /// both dropdowns stay null.
        /// </summary>
        public async Task SearchClick()
        {
            try
            {

                // Non-positive ids are sent as 0 and null text filters as empty strings. For
                // example, an EmployeeSubTypeId of -1 goes out as 0 and a null Title as "".
                var AvailableEmployeeSubTyperesult = await _Common.GetAvailableEmployeeDetail(Id > 0 ? Id : 0, SecuritySession.UserProfile.OrgId, Code ?? "", Title ?? "", EmployeeSubTypeId > 0 ? EmployeeSubTypeId : 0, EmployeeTypeId > 0 ? EmployeeTypeId : 0);
                EmployeeSubTypeMaster = AvailableEmployeeSubTyperesult;

                ddlEmployeeTypeGroup = await _Common.FillEmployeeSubTyprGroupMaster();
               
                // Uses the currently bound group id, so after a post the second dropdown matches
                // the group the user picked.
                ddlEmployeeType = await _Common.LoadEmployeeSubgroupId(EmployeeSubTypeId); 

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// AJAX handler for the dependent dropdown. A null MainGroupId converts to 0, while a
        /// non-numeric value throws, is logged, and the handler returns JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {
                _EmployeeSubGroup = await _Common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(_EmployeeSubGroup);
        }
    }
}
