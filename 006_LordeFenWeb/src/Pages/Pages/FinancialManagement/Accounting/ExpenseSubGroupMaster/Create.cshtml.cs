/*
 * Serves the page that creates one expense sub-group. On construction CreateModel reads the
 * navigation id from the query string and the user's create permission. GET fills the expense
 * group dropdown through CommonExpenseSubGroupMaster. POST copies the bound Code, Name and
 * ExpenseGroupId into an ExpenseSubGroupMaster entity, stamps it with the session's organisation
 * and user, and inserts it through ExpenseSubGroupMasterDB. The insert's returned code decides the
 * outcome: a non-negative code writes an audit entry and redirects to a fresh Create page, while a
 * negative code re-renders the same page with a TempData message.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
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
    /// <summary>
    /// Small helper used by the Create, Index and Update models. It keeps the connection options
    /// and configuration needed to build a CommonFunction for loading expense groups.
    /// </summary>
    public class CommonExpenseSubGroupMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        public CommonExpenseSubGroupMaster(IOptions<ConnectionStrings> _strConnectionString,
            IConfiguration configuration)
        
        {
            strConnectionString = _strConnectionString;
            this.configuration = configuration;
        }

        /// <summary>
        /// Constructs a new CommonFunction on every get, so each LoadExpenseGroup call works with
        /// its own instance and no state is kept between calls.
        /// </summary>
        private Common.CommonFunction _common
        {
            get
            {
                return new Common.CommonFunction(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Passes on the list from CommonFunction.LoadExpenseGroup unchanged. The pages bind it to
        /// their expense group dropdown.
        /// </summary>
        public async Task<List<SelectListItem>> LoadExpenseGroup() 
        {
            List<SelectListItem> ExpenseGroupList = await _common.LoadExpenseGroup();

            return ExpenseGroupList;
        }
    }

    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IConfiguration configuration;
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }


        [BindProperty]
        public List<SelectListItem> ExpenseGroupList { get; set; }



        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public int ExpenseGroupId { get; set; }

        [BindProperty]
        public string ExpenseGroupName { get; set; }

        [BindProperty]
        public string Message { get; set; }



        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public bool IsObsolete { get; set; }


        public ExpenseSubGroupMasterDB ExpenseSubGroupDBObject
        {
            get
            {
                return new ExpenseSubGroupMasterDB(strConnectionString);
            }
        }

        public CreateModel(
            IOptions<ConnectionStrings> _strConnectionString
            , IHttpContextAccessor httpContextAccessor, IConfiguration configuration
            ) : base(httpContextAccessor, _strConnectionString)
        {
            // These connection options come from configuration through the base class helper. The
            // injected options are only handed to the base constructor.
            strConnectionString = getconnectionstring(configuration);
            this.configuration = configuration;

            ScreenName = SetScreenTitle(FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster, strConnectionString);

            // The navigation id is read from the query string at construction so it can be carried
            // on the redirect after a successful insert.
            hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            GetPermission();

        }

        private CommonExpenseSubGroupMaster CommonObj
        {
            get
            {
                return new CommonExpenseSubGroupMaster(strConnectionString, configuration);
            }
        }

        /// <summary>
        /// Only the create permission is looked up here, so AllowEdit and AllowDelete keep their
        /// default false on this page.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.ExpenseSubGroupMaster, PermissionType.Create);
        }
        public async Task OnGet()
        {
            await LoadExpenseGroup();
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                Core.Application.MasterBE.ExpenseSubGroupMaster ExpenseSubGroupMasterData =
                    new Core.Application.MasterBE.ExpenseSubGroupMaster();

                ExpenseSubGroupMasterData.Code = Code;
                ExpenseSubGroupMasterData.Title = Name;
                ExpenseSubGroupMasterData.ExpenseGroupId = ExpenseGroupId;
                ExpenseSubGroupMasterData.IsObsolete = false;
                // short.Parse throws when the organisation id is outside the short range, for
                // example 40000. That exception reaches the catch below like any other failure.
                ExpenseSubGroupMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                ExpenseSubGroupMasterData.CreatedUserId = SecuritySession.UserProfile.UserId;
                long errorCode;
                // The returned code is the only signal of the result. No exception is expected for
                // duplicates.
                errorCode = await ExpenseSubGroupDBObject.InsertExpenseSubGroupInfo(ExpenseSubGroupMasterData);

                // Any code of zero or more counts as success. -103 maps to a duplicate name, -102
                // to a duplicate code, and any other negative value to a general creation error.
                if (errorCode >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId
                        , SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                        , (int)FinancialManagementScreenId.Accounting.ExpenseSubGroupMaster
                        , "Create"
                        , 0, "", 3
                        , 2023, false, false, null);
                    TempData["Message"] = "Expense SubGroup Successfully Created";

                    // Redirecting after success means a browser refresh issues a GET instead of
                    // repeating the insert. The success message travels in TempData across the
                    // redirect.
                    return RedirectToPage("./Create", new { @hdnNavId = hdnNavId });
                }
                else if (errorCode == -103)
                {
                    TempData["ValidationMessage"] = "Name Already Exists";
                }
                else if (errorCode == -102)
                {
                    TempData["ValidationMessage"] = "Code Already Exists";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Creation";
                }
                if (errorCode >= 0)
                {
                    await ClearUI();
                }
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            // Every failure path falls through to here and re-renders the same page, so the typed
            // Code and Name stay in the form. The group list is reloaded so the dropdown has
            // options when the page renders again.
            await LoadExpenseGroup();
            return Page();

        }



        private async Task LoadExpenseGroup()
        {
            ExpenseGroupList = await CommonObj.LoadExpenseGroup();
        }
        /// <summary>
        /// Blanks the two text inputs and refills the dropdown. ExpenseGroupId is left as it was
        /// posted.
        /// </summary>
        private async Task ClearUI()
        {
            Name = "";
            Code = "";
            await LoadExpenseGroup();
        }
    }
}
