/*
 * A Razor page that lists expenses and lets the user filter them. GET and POST both fill the group
 * dropdown and run the search. The search copies the id, date range, group, sub-group and remark
 * filters, plus the session user's organisation and store location, into an Expense object and
 * passes it to ExpenseDB.GetExpenseList. The rows land in _ExpenseList for the grid. Errors are
 * logged and reported through TempData["Message"], and the page still renders.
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
    public class IndexModel : MasterPageModel
    {
        #region "Constructor"
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public IndexModel(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IConfiguration configuration
        ) : base(httpContextAccessor, _strConnectionString)

        {
            // The injected options go to the base class; the data-access properties use this
            // value, which is derived from configuration.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseFrameworkBE.FinancialManagementScreenId.Accounting.Expense, strConnectionString);
            this.configuration = configuration;
            // Runs once per request, before any handler, so the view can read the flags.
            GetPermission();
        }
        #endregion

        #region "DBObject"
        /// <summary>
        /// A new instance is created on every access.
        /// </summary>
        private CommonAccountingExpense CommonObj
        {
            get { return new CommonAccountingExpense(strConnectionString, configuration); }
        }
        #endregion
        #region "public Header Section"
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        public string ScreenName { get; set; }
        #endregion

        #region "Bind Property"
        /// <summary>
        /// Bound search filter; it stays 0 when not posted.
        /// </summary>
        [BindProperty]
        public int Id { get; set; }

      

        /// <summary>
        /// DisplayFormat makes the view show these dates as day/month/year, edit fields included.
        /// </summary>
        [BindProperty]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        [DataType(DataType.DateTime)]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public int ExpenseGroupId { get; set; }

        [BindProperty]
        public int ExpenseSubGroupId { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public decimal Amount { get; set; }

        [BindProperty]
        public string ExpenseGroupName { get; set; }

        /// <summary>
        /// Refilled from the database on every request rather than trusted from the post.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> _ExpenseGroupList { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Holds the grid rows; each search replaces the list.
        /// </summary>
        [BindProperty]
        public List<Core.Business.FinancialManagementBE.Expense> _ExpenseList { get; set; }

        public class GetSelectList
        {
            public string ExpenceGroupId { get; set; }
            public string ExpenceGroupIName { get; set; }
        }
        #endregion
        #region "DBObject"
        public ExpenseDB ExpenseDBObject
        {
            get { return new ExpenseDB(strConnectionString); }
        }
        #endregion


        #region "Permission"
        private void GetPermission()
        {
            // Create is tied to Read permission, while Edit and Delete use the Update and Delete
            // permissions.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.Expense, PermissionType.Read);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.Expense, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Accounting.Expense, PermissionType.Delete);
        }

        #endregion

        #region "OnGet"
        public async Task OnGet()
        {
            // On first load the filters are unset: ids 0, dates null, remark null (turned into
            // empty by the search).
            try
            {
                await LoadExpenseGroup();
                await SearchGridViewDataBind();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Errors use the "Message" key here, not "ErrorMessage".
                TempData["Message"] = "Error on loading data";
            }
        }
        #endregion

        #region "OnPost"
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // On POST the bound filter fields act as the search criteria.
                await SearchGridViewDataBind();
                await LoadExpenseGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }

        private async Task LoadExpenseGroup()
        {
            _ExpenseGroupList = await CommonObj.LoadExpenseGroup();
        }

        private async Task SearchGridViewDataBind()
        {
            Core.Business.FinancialManagementBE.Expense _objExpense = new Core.Business.FinancialManagementBE.Expense();
            // Null becomes empty on the page property too, so the view shows a blank remark box
            // and the search receives "" rather than null.
            if (Remark == null)
            {
                Remark = "";
            }
            // Only a positive group id is copied; otherwise this branch sets the sub-group id to 0
            // and leaves the group id at the object's default.
            if (ExpenseGroupId > 0)
            {
                _objExpense.ExpenseGroupId = ExpenseGroupId;
            }
            else
            {
                _objExpense.ExpenseSubGroupId = 0;
            }
            // A positive sub-group id is used as a filter; zero or negative sends 0.
            if (ExpenseSubGroupId > 0)
            {
                _objExpense.ExpenseSubGroupId = ExpenseSubGroupId;
            }
            else
            {
                _objExpense.ExpenseSubGroupId = 0;
            }
            _objExpense.Id = Id;
            // Dates pass through unchanged and are null when not entered.
            _objExpense.FromDate = FromDate;
            _objExpense.ToDate = ToDate;
            _objExpense.Remark = Remark;
            // OrgId is converted to text and parsed as short; a value outside that range throws to
            // the caller's catch.
            _objExpense.OrgId = short.Parse(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());
            _objExpense.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            List<Core.Business.FinancialManagementBE.Expense> lstExpenses = await ExpenseDBObject.GetExpenseList( _objExpense,true);
            _ExpenseList = lstExpenses;
            // Reloads the groups so the dropdown is filled after every search.
            await LoadExpenseGroup();
        }
        #endregion
    }
}
