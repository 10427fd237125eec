/*
 * Page model that lists checking parameter items with optional filters. Both OnGet and OnPost run
 * CommonSearch. CommonSearch reloads the checking parameter dropdown, rejects a reversed date
 * range, replaces missing dates with a wide default window, and fetches the matching rows into
 * CheckingParameterItemMasterList. On GET the BindProperty values are not bound, so the first load
 * searches with every filter at its default.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster.CommonCheckingParameterItemMaster;

namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterItemMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public int CheckingParameterId { get; set; }
        [BindProperty]
        public List<SelectListItem> CheckingParameterList { get; set; }
        [BindProperty]
        public string Name { get; set; }
        /// <summary>
        /// Shown as day/month/year in edit fields. It stays null when the user gives no date.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Stays null when the date check in CommonSearch fails, because CommonSearch returns
        /// before assigning it.
        /// </summary>
        public List<CommonCheckingParameterItemMaster.CheckingParameterItemMaster> CheckingParameterItemMasterList { get; set; }
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
                 Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CanteenScreenId.Master.CheckingParameterItemMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }

        public CommonCheckingParameterItemMaster _Common
        {
            get
            {
                return new CommonCheckingParameterItemMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterItemMaster, PermissionType.Create);
        }
        /// <summary>
        /// OnGet and OnPost differ only in binding: the POST carries the filter form values, while
        /// the GET uses defaults.
        /// </summary>
        public async Task<IActionResult> OnGet()
        {
            try
            {
                await CommonSearch();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await CommonSearch();
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Shared search step. The dropdown is loaded first so it is filled even when the date
        /// check stops the search.
        /// </summary>
        public async Task CommonSearch()
        {
            try
            {
                CheckingParameterList = await _Common.LoadCheckingParameterDropdown(false, Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId));
                // A comparison of nullable dates is false when either side is null, so this only
                // fires when both dates are given. A From later than the To sets the error and
                // skips the search.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "From Date should be smaller than To Date";
                    return;
                }
                // IsObsolete is left false here, so the search always sends false for it.
                CommonCheckingParameterItemMaster.CheckingParameterItemMaster helper = new CommonCheckingParameterItemMaster.CheckingParameterItemMaster
                {
                    FromDate = (FromDate == DateTime.MinValue || FromDate == null) ? Convert.ToDateTime("1900-01-01") : (DateTime)FromDate,
                    ToDate = (ToDate == DateTime.MinValue || ToDate == null) ? Convert.ToDateTime("2050-01-01") : (DateTime)ToDate,
                    CheckingParameterId = CheckingParameterId,
                    Title = Name ?? "",
                };
                CheckingParameterItemMasterList = await _Common.OnPostCheckingParameterItemMasterGet(helper);
            }
            catch (Exception ex)
            {
                // The two shared methods catch their own errors, so this mainly guards the session
                // lookups and conversions above.
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
        }

    }
}
