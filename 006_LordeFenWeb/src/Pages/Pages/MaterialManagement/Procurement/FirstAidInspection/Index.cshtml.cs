/*
 * Razor page model that lists first-aid inspection records, filtered by employee code, inspection
 * number and an inspection date range, for the signed-in user's organisation and store location.
 * The constructor resolves the connection string, the screen title and the create/print
 * permissions. OnGet fills the range with today's date and loads the list. OnPost checks the
 * posted dates and reloads. Both load through GetAvailableFirstAidMaster, which copies the bound
 * filter values and session profile values into one FirstAidMaster and passes it to
 * FirstAidInspectionDB.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;
using System.ComponentModel.DataAnnotations;
namespace LordeFen.Web.Pages.Pages.MaterialManagement.Procurement.FirstAidInspection
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor, not from the injected options passed to the
        /// base class; every database helper below reads it.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowPrint { get; set; }

        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public string InspectionNo { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        [BindProperty]
        public List<Core.Application.MasterBE.FirstAidMaster> FirstAidMasterList { get; set; }

        private readonly IWebHostEnvironment environment;
        private readonly Microsoft.Extensions.Configuration.IConfiguration configuration;
        #region Constructor

        public IndexModel(IWebHostEnvironment _environment, Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Must run before SetScreenTitle, because that call reads this field.
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle((int)BaseFrameworkBE.MaterialManagementScreenId.Procurement.FirstAidInspection, strConnectionString);
            // Only AllowCreate and AllowPrint are set here; the other Allow flags keep their
            // default of false.
            GetPermission();
            environment = _environment;
            this.configuration = configuration;
        }

        #endregion

        #region PrivateProperty

        /// <summary>
        /// Each of these properties returns a new instance on every read, so no state is kept
        /// between calls.
        /// </summary>
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public FirstAidInspectionCommon _FirstAidInspectionCommon { get { return new FirstAidInspectionCommon(strConnectionString, environment, configuration); } }

        private FirstAidInspectionDB _firstAidInspectionDB { get { return new FirstAidInspectionDB(strConnectionString); } }

        #endregion

        #region PrivateMethod
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Procurement.FirstAidInspection, BaseFrameworkBE.PermissionType.AddNewData);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Procurement.FirstAidInspection, BaseFrameworkBE.PermissionType.PrintData);
        }

        /// <summary>
        /// The first load shows only today's inspections, because both ends of the range are today.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                FromDate = DateTime.Today;
                ToDate = DateTime.Today;
                FirstAidMasterList = await GetAvailableFirstAidMaster();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); TempData["ErrorMessage"] = "Error on loading data"; }
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // On DateTime? values this comparison is false when either date is null, so a
                // missing date moves on to the next check. Example: From 05/03 and To 01/03 gives
                // true and the page returns with the error.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "From Date Should Be Smaller Than To Date";
                    return Page();
                }
                // A null DateTime? turns into an empty string when converted, so this test catches
                // a missing From or To date.
                if (string.IsNullOrEmpty(FromDate.ToString())
                    || string.IsNullOrEmpty(ToDate.ToString()))
                {
                    TempData["ErrorMessage"] = "Please Enter Inspection From Date or To Date";
                    // Returning here skips the reload, so the list is not fetched again for this
                    // response.
                    return Page();
                }
                FirstAidMasterList = await GetAvailableFirstAidMaster();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); TempData["ErrorMessage"] = "Error on loading data"; }
            return Page();
        }

        /// <summary>
        /// Errors are logged and an empty list is returned, so callers see no exception and no
        /// error message when the fetch fails.
        /// </summary>
        public async Task<List<Core.Application.MasterBE.FirstAidMaster>> GetAvailableFirstAidMaster()
            {
            List<Core.Application.MasterBE.FirstAidMaster> firstAidMasters = new List<Core.Application.MasterBE.FirstAidMaster>();
            Core.Application.MasterBE.FirstAidMaster firstAidMaster = new Core.Application.MasterBE.FirstAidMaster();
            try
            {
                firstAidMaster.OrgId = SecuritySession.UserProfile.OrgId;                
                // Only an exact empty string is skipped; a null code is copied unchanged.
                if (this.EmployeeCode != "")
                {
                    firstAidMaster.EmployeeCode = this.EmployeeCode;
                }
                if (this.InspectionNo != "")
                {
                    firstAidMaster.InspectionNo = this.InspectionNo;
                }
                // A null date becomes 1900-01-01 before it reaches the query. OnPost rejects
                // missing dates before calling this, so that fallback only matters for other
                // callers.
                firstAidMaster.InspectionFromDate = (this.FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(this.FromDate));
                firstAidMaster.InspectionToDate = (this.ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(this.ToDate));                
                // The store location and organisation always come from the session profile, never
                // from posted data.
                firstAidMaster.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                firstAidMaster.OrgId = SecuritySession.UserProfile.OrgId;
                firstAidMasters = await _firstAidInspectionDB.FirstAidInspectionGetDetail(firstAidMaster);

            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
            return firstAidMasters;
            }

        #endregion
    }
}
