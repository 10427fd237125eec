/*
 * Page model that lists employee reimbursements for the user's store location. A GET runs the
 * query without an employee filter, and a POST runs the same query with the posted employee code
 * and date range. Both build a Reimbursement object as the filter and send missing dates as 1
 * January 1900. On an exception both log it, set an error message in TempData and leave
 * ReimbursementList unchanged.
 */
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using static LordeFen.SessionHelper.SecuritySession;
using LordeFen.Core;
using LordeFen.Core.Business.FinancialManagementBE;
using System.ComponentModel.DataAnnotations;
using LordeFen.Infrastructure.Business.FinancialManagement.AccountingDA;
using LordeFen.Infrastructure.Helper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.FinancialManagement.Accounting.EmployeeReimbursement
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Connection options read from configuration in the constructor and used for every
        /// ReimbursementDB created by this page.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties

        private ReimbursementDB _ReimbursementDBObj
        {
            get
            {
                return new(strConnectionString);
            }
        }

        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<Reimbursement> ReimbursementList { get; set; }

        [BindProperty]
        public Reimbursement Reimbursement { get; set; }

        [BindProperty]
        public List<ReimbursementTypeMaster> reimbursementTypeMastersList { get; set; }

        #endregion

        /// <summary>
        /// Reads hdnNavId from the query string, sets the screen title and computes AllowCreate
        /// while the model is being built, before either handler runs.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.FinancialManagementScreenId.Accounting.EmployeeReimbursement, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Accounting.EmployeeReimbursement, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }
        /// <summary>
        /// No EmployeeCode is set on this query. On a plain GET the bound properties are not
        /// filled, so FromDate and ToDate are null and both are sent as 1900-01-01.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                Reimbursement reimbursement = new Reimbursement();
                reimbursement.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                reimbursement.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                reimbursement.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ReimbursementList = await _ReimbursementDBObj.GetReimbursement(SecuritySession.UserProfile.StoreLocationId, reimbursement);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Runs the same query as OnGet with the posted Code added to the filter. The handler
        /// returns no redirect, so the page is rendered again with the filtered list.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                Reimbursement reimbursement = new Reimbursement();
                reimbursement.EmployeeCode = Code;
                reimbursement.FromDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
                reimbursement.ToDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);
                reimbursement.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                ReimbursementList = await _ReimbursementDBObj.GetReimbursement(SecuritySession.UserProfile.StoreLocationId, reimbursement);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
