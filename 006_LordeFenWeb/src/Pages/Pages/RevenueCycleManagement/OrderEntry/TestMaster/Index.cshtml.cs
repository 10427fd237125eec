/*
 * Lists test master records for the current organisation, with optional filters on code, title,
 * main group, sub group and the OPD flag. GET and POST both run the same search, so the first
 * visit shows the list without filters and a posted filter form narrows it. The constructor also
 * decides whether the create action is offered to the current user. An extra GET handler returns
 * sub groups as JSON when the user picks a main group.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.RevenueCycleManagement.OrderEntry.TestMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Code { get; set; }
        public int Id { get; set; }
        [BindProperty]
        public int ServiceSubGroupId { get; set; }
        [BindProperty]
        public int MainGroupId { get; set; }
        public List<SelectListItem> ddlSubGroup { get; set; }
        public List<SelectListItem> ddlMainGroup { get; set; }
        public List<Core.Business.RevenueCycleManagementBE.TestMaster> TestMasterList { get; set; }

        [BindProperty]
        public bool IsForOPD { get; set; }
        /// <summary>
        /// Errors while reading the screen title, the navigation id or the permission are logged.
        /// In that case AllowCreate stays false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.Diagnostic.TestMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public TestMasterDB testMasterDB
        {
            get
            {
                return new TestMasterDB(strConnectionString);
            }
        }

        public CommonTestMaster _common
        {
            get
            {
                return new CommonTestMaster(strConnectionString);
            }
        }
        [BindProperty]
        public List<SelectListItem> _SubMainGroup { get; set; }
        /// <summary>
        /// AllowCreate is true only when the user holds create permission on the test master task.
        /// </summary>
        public void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.OrderEntry.TestMaster, PermissionType.Create);
        }
        /// <summary>
        /// Bound properties are not filled on GET because [BindProperty] lacks SupportsGet, so this
        /// search runs with empty text and zero ids.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchClick();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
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
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds the filter object, fetches the list and then loads both drop-downs. A failure
        /// part-way is logged, and the lists not yet loaded stay unset for the page to render.
        /// </summary>
        public async Task SearchClick()
        {
            try
            {
                Core.Business.RevenueCycleManagementBE.TestMaster obj = new Core.Business.RevenueCycleManagementBE.TestMaster();
                obj.Id = 0;
                obj.OrgId = SecuritySession.UserProfile.OrgId;
                // Null text becomes an empty string and non-positive ids become 0; for example, a
                // ServiceSubGroupId of -3 is sent as 0. The value 0 is also what is sent when no
                // group is chosen.
                obj.Code = (Code != null) ? Code : "";
                obj.Title = (Title != null) ? Title : "";
                obj.ServiceSubGroupId = (ServiceSubGroupId > 0) ? ServiceSubGroupId : 0;
                obj.MainGroupId = (MainGroupId > 0) ? MainGroupId : 0;
                obj.IsForOPD = IsForOPD;

                TestMasterList = testMasterDB.GetTestMasterList(obj);
                ddlMainGroup = await _common.FillEmployeeSubTyprGroupMaster();
                // Sub groups follow the selected main group so the filter keeps its choice. With
                // MainGroupId 0 the query still runs, for group 0.
                ddlSubGroup = await _common.LoadEmployeeSubgroupId(MainGroupId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The same JSON lookup as on the create page. Non-numeric input leaves _SubMainGroup null,
        /// and null is what gets returned.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeSubGroup(string MainGroupId)
        {
            try
            {


                _SubMainGroup = await _common.LoadEmployeeSubgroupId(Convert.ToInt32(MainGroupId));

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(_SubMainGroup);
        }
    }
}
