/*
 * A Razor page for recording a new expense. On GET it sets the date to today and fills the group
 * and sub-group dropdowns. On POST it reloads those lists, rejects dates after today, and builds
 * an Expense record from the bound fields plus the session user's organisation and store location,
 * then saves it through ExpenseDB. A non-negative save result writes an audit entry and redirects
 * back to a fresh form with a success message; -102 and other results re-show the form with a
 * warning or error in TempData. A separate handler returns the sub-groups of one group as JSON.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using System.Threading.Tasks;
using LordeFen.Core.Framework;
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE; 
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Http;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.Expense
{
    public class CreateModel : MasterPageModel
    {
        #region "Constructor"
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public CreateModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration
        ) : base(httpContextAccessor, _strConnectionString)
        {
            // The injected options go to the base class, but this field is replaced by the value
            // getconnectionstring derives from configuration, and both data-access properties read
            // this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.FinancialManagementScreenId.Accounting.Expense, strConnectionString);
            this.configuration = configuration;
            // Runs in the constructor, so the permission flags are set before any handler
            // executes.
            GetPermission();
        }
        #endregion

        #region "DBObject"
        /// <summary>
        /// Each read builds a new CommonAccountingExpense, so calls share no instance between them.
        /// </summary>
        private CommonAccountingExpense CommonObj
        {
            get { return new CommonAccountingExpense(strConnectionString, configuration); }
        }
        #endregion

        #region "public Header Section"
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region Dropdown list 

        /// <summary>
        /// Although bound, both lists are refilled from the database by LoadExpenseGroup before any
        /// page render.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ExpenseGroupList { get; set; }

        [BindProperty]
        public List<SelectListItem> ExpenseSubGroupList { get; set; }
        #endregion

        #region "Bind Property"
        [BindProperty]
        public int ExpenseGroupId { get; set; }

        [BindProperty]
        public int ExpenseSubGroupId { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        [RegularExpression(@"^[0-9]+(\.[0-9])$", ErrorMessage = "Valid Decimal number")]
        public decimal Amount { get; set; }

        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? ExpenseDate { get; set; }

        [BindProperty]
        public string Message { get; set; }

        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public bool IsObsolete { get; set; }
        #endregion

        #region "DBObject"
        public ExpenseDB ExpenseDBObject
        {
            get { return new ExpenseDB(strConnectionString); }
        }
        #endregion

        #region "Permission"
        /// <summary>
        /// Only AllowCreate is set, from the Read permission on the expense task; AllowEdit and
        /// AllowDelete keep their default false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.Expense, PermissionType.Read);
        }
        #endregion

        #region
        public async Task OnGet()
        {
            // Time is stripped so the POST check against DateTime.Now.Date compares whole days.
            ExpenseDate = DateTime.Now.Date;
            await LoadExpenseGroup();
        }

        #endregion

        #region "OnPost"
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Loaded first so every path that returns Page() still has filled dropdowns.
                await LoadExpenseGroup();
                // Tomorrow's date fails and today's passes; a null ExpenseDate compares as false,
                // so a missing date is not rejected here.
                if (ExpenseDate > DateTime.Now.Date)
                {
                    TempData["WarningMessage"] = "Expense Date should not be greater than today's date.";
                    return Page();
                }

                Core.Business.FinancialManagementBE.Expense _objExpense = new Core.Business.FinancialManagementBE.Expense();
                // The selected sub-group id, not ExpenseGroupId, is what gets stored in the
                // record's ExpenseGroupId.
                _objExpense.ExpenseGroupId = ExpenseSubGroupId;
                // Null or whitespace-only remarks become an empty string; anything else is
                // trimmed.
                _objExpense.Remark = string.IsNullOrWhiteSpace(Remark) ? string.Empty : Remark.Trim();
                _objExpense.Amount = Amount;
                _objExpense.ExpenseDate = ExpenseDate;
                // OrgId is turned into text and parsed as short; a value outside the short range
                // throws and ends in the catch below.
                _objExpense.OrgId = short.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
                _objExpense.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                var result = await ExpenseDBObject.CreateExpense(_objExpense);
                // Save result codes: zero or more is success, -102 a duplicate name, any other
                // value a failure.
                if (result >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId
                  , LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, 72, "Create", 0, "",
                  3, 2023, false, false, null);
                    TempData["Message"] = "Created Successfully ";
                    // Redirecting sends the browser to a fresh GET, which clears the form;
                    // TempData carries the message across the redirect.
                    return RedirectToPage("./Create");
                }
                else if (result == -102)
                {
                    TempData["WarningMessage"] = "Name Already Exists";
                }
                else
                {
                    TempData["ErrorMessage"] = "Error in Creation";
                }
                if (result >= 0)
                {
                    await ClearUI();
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, saving or auditing is logged and the form is shown
                // again with a generic error.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        /// <summary>
        /// Razor Pages maps this to a GET with handler=ExpenseSubGroup; it returns only the
        /// sub-groups of the given group id as JSON.
        /// </summary>
        public async Task<JsonResult> OnGetExpenseSubGroup(int ExpenseGroupId)
        {
            ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroupById(ExpenseGroupId);
            return new JsonResult(ExpenseSubGroupList);
        }

        /// <summary>
        /// Loads all groups and the unfiltered sub-group list.
        /// </summary>
        private async Task LoadExpenseGroup()
        {
            ExpenseGroupList = await CommonObj.LoadExpenseGroup();
            ExpenseSubGroupList = await CommonObj.LoadExpenseSubGroup();
        }

        private async Task ClearUI()
        {
            Remark = "";
            await LoadExpenseGroup();
        }
        #endregion
    }
}
