/*
 * Lists the expense sub-groups of the user's organisation, passing the bound code, name and
 * expense group values to the database search as criteria. On construction IndexModel reads the
 * navigation id from the query string and the create, update and delete permissions. GET and POST
 * then run the same two steps: the search through ExpenseSubGroupMasterDB, then the loading of the
 * expense group dropdown. POST differs only in carrying the filter values the user submitted, and
 * it re-renders the page instead of redirecting. An exception in either step is logged and turned
 * into a TempData message, and lists filled before the failure are kept.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.ExpenseSubGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]

        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public List<SelectListItem> _ExpenseGroupList { get; set; }
        [BindProperty]
        public int ExpenseGroupId { get; set; }
        [BindProperty]
        public string ExpenseGroup { get; set; }

        [BindProperty]
        public List<Core.Application.MasterBE.ExpenseSubGroupMaster> _ExpenseSubGroupList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options used by this page come from configuration through the base
            // class helper. The injected options go only to the base constructor.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            this.configuration = configuration;

            GetPermission();
        }

        private CommonExpenseSubGroupMaster CommonObj
        {
            get
            {
                return new CommonExpenseSubGroupMaster(strConnectionString, configuration);
            }
        }

        public ExpenseSubGroupMasterDB ExpenseSubGroupDBObject
        {
            get
            {
                return new ExpenseSubGroupMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// The three flags let the view decide which create, edit and delete actions to offer for
        /// the current user.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Delete);
        }

        /// <summary>
        /// BindProperty binds only on non-GET requests by default. On GET, Code and Name are
        /// therefore null and ExpenseGroupId is 0 when the search runs.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                // The search runs before the dropdown load, so a failing search skips the dropdown
                // load as well, since both share one try block.
                await SearchGridViewDataBind();
                await LoadExpenseGroup();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["Message"] = "Error on loading data";
            }
        }
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadExpenseGroup();

            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["Message"] = "Error on loading data";
            }

            return Page();

        }
        

        private async Task LoadExpenseGroup()
        {
            _ExpenseGroupList = await CommonObj.LoadExpenseGroup();
        }

        /// <summary>
        /// Builds a search entity from the bound filter fields and the session's organisation, then
        /// stores the rows the database returns.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            Core.Application.MasterBE.ExpenseSubGroupMaster ExpenseSubGroupMasterData =
                   new Core.Application.MasterBE.ExpenseSubGroupMaster();

            // Null inputs are turned into empty strings so the search entity never carries null
            // for Code or Title. An empty text box posts as null, and so does the initial GET.
            if (Code == null) { Code = ""; }
            if (Name == null) { Name = ""; }

            ExpenseSubGroupMasterData.Code = Code;
            ExpenseSubGroupMasterData.Title = Name;
            // short.Parse throws for an organisation id outside the short range. The exception
            // propagates to the calling handler's catch.
            ExpenseSubGroupMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            
            // Non-positive group ids are sent as 0. For example, an unbound 0 stays 0 and a posted
            // -5 becomes 0.
            if (ExpenseGroupId > 0)
            {
                ExpenseSubGroupMasterData.ExpenseGroupId = ExpenseGroupId;
            }
            else
            {
                ExpenseSubGroupMasterData.ExpenseGroupId = Convert.ToInt64(0);
            }
           

            var result = await ExpenseSubGroupDBObject.GetExpenseSubGroupInfo(ExpenseSubGroupMasterData);
            // When the search returns null, the previous list is kept. On a fresh request that
            // means _ExpenseSubGroupList stays null.
            if (result != null)
            {
                _ExpenseSubGroupList = result;
            }
        }
    }
}
