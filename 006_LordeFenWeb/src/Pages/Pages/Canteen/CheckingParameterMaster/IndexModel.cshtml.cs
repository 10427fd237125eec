/*
 * Razor page model for the checking-parameter master list and its search filters. GET and POST
 * both run CommonSearch, which checks the date range, fills defaults for empty filters and loads
 * CheckingParameterMasterList through CommonCheckingParameterMaster. The constructor resolves the
 * screen title, the navigation id and the create permission, which the page can use to offer a
 * create link.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Canteen.CheckingParameterMaster
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }
        /// <summary>
        /// Nullable so an empty date box binds as null, which CommonSearch replaces with a wide
        /// default bound.
        /// </summary>
        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        /// <summary>
        /// Stays null when the date check stops the search or the search throws, so the page must
        /// handle a null list.
        /// </summary>
        public List<CommonCheckingParameterMaster.CheckingParameterMaster> CheckingParameterMasterList { get; set; }


        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// The connection options for data calls come from configuration; the injected options are
        /// passed only to the base class.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            // Get Screen Name
            ScreenName = SetScreenTitle((int)Core.Framework.BaseFrameworkBE.CanteenScreenId.Master.CheckingParameterMaster, strConnectionString);
            // Read on every request from the query string.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        public CommonCheckingParameterMaster _Common
        {
            get
            {
                return new CommonCheckingParameterMaster(strConnectionString);
            }
        }
        private void GetPermission()
        {
            // To get the permission values
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)Core.Framework.BaseFrameworkBE.TaskId.Master.CheckingParameterMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);
        }

        /// <summary>
        /// The first load runs the same search with all filters empty, so it lists every row inside
        /// the default date bounds.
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
        /// <summary>
        /// Posting the filter form re-renders the same page with new results instead of
        /// redirecting.
        /// </summary>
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
        /// Errors are caught here as well, so the try blocks in OnGet and OnPost only see failures
        /// outside this method.
        /// </summary>
        public async Task CommonSearch()
        {
            try
            {
                // Only checked when both dates are given; for example, a From date later than the
                // To date stops here, and no list is loaded.
                if ((FromDate != null && ToDate != null)
                 && FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "From Date should be smaller than To Date";
                    return;
                }
                CommonCheckingParameterMaster.CheckingParameterMaster SearchData = new CommonCheckingParameterMaster.CheckingParameterMaster();
                // A missing From date becomes 1900-01-01 so the procedure always gets a lower
                // bound.
                SearchData.FromDate = (FromDate == null || FromDate == DateTime.MinValue) ? Convert.ToDateTime("1900-01-01") : FromDate.Value;
                // A missing To date becomes 2050-01-01; rows dated after that would fall outside
                // an unfiltered search.
                SearchData.ToDate = (ToDate == null || ToDate == DateTime.MinValue) ? Convert.ToDateTime("2050-01-01") : ToDate.Value;
                // Empty strings replace null so the text parameters are always set.
                SearchData.Code = Code ?? "";
                SearchData.Title = Name ?? "";
                // The search helper swallows its own exceptions and returns an empty list, so a
                // database failure shows as no rows here.
                CheckingParameterMasterList = await _Common.OnPostCheckingParameterMasterGet(SearchData);

            }
            catch (Exception ex)
            {
                // Sets the general Message key, not ErrorMessage.
                Log.Error(ex.Message, ex);
                TempData["Message"] = "Error on loading data";
            }
        }
    }
}
