/*
 * Lists the organisation's countries, filtered by the country name entered on the page. The
 * constructor sets the connection options, screen title, hdnNavId and permission flags. Both OnGet
 * and OnPost run OnSearchClick, which queries CountryMasterDB and projects each CountryMaster into
 * a GetSelectList row bound to the page. OnPost logs any failure, puts a message in TempData
 * "Message" and re-renders the page.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using System.Data;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Features;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CountryMaster
{
    using CountryMaster = LordeFen.Core.Application.MasterBE.CountryMaster;

    /// <summary>
    /// Index Country
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration. The injected options only go to the base
        /// class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;


        /// <summary>
        /// Security properties
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }
        [BindProperty]
        public string? CountryName { get; set; }
        [BindProperty]
        public int CountryId { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string? Nationality { get; set; }
        [BindProperty]
        public List<GetSelectList>? CountryList { get; set; }


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // Errors are logged and swallowed. GetPermission runs last, so an earlier failure
            // leaves all three permission flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.CountryMaster, strConnectionString);
                // A missing hdnNavId query value converts to 0. A non-numeric value throws and is
                // caught below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns a new CountryMasterDB built from the current connection options on every access.
        /// </summary>
        public CountryMasterDB CityDBObject
        {
            get
            {
                return new CountryMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// Onget Method
        /// </summary>
        /// <returns></returns>
        public async Task OnGet()
        {
            // The first load has no CountryName from a form, so the search runs with an empty
            // filter.
            await OnSearchClick();
        }
        /// <summary>
        /// Setting permission.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Create);

            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Update);

            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Delete);
        }
        /// <summary>
        /// onpost of country
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // A post reruns the same search using the CountryName bound from the submitted
                // form.
                await OnSearchClick();

            }
            catch (Exception emp)
            {
                Serilog.Log.Error(emp, emp.Message);

                TempData["Message"] = "Error on loading data";

            }
            return Page();
        }
        /// <summary>
        /// Finding available countries by name.
        /// </summary>
        /// <returns></returns>
        public async Task OnSearchClick()
        {
            // A null filter is replaced with an empty string before the query, so the data call
            // never receives null for the name.
            if (CountryName == null) { CountryName = ""; }
            // The organisation comes from the session profile, and the name filter is passed
            // straight through to the data call.
            List<CountryMaster> CityData = await CityDBObject.GetAvailableCountries(SecuritySession.UserProfile.OrgId, 0, CountryName);
            List<CountryMaster> Terms = CityData;
            // Each CountryMaster becomes one row: Title maps to CountryName and Id to CountryId,
            // and Nationality and IsObsolete are copied. An empty result gives an empty list.
            CountryList = Terms.Select(m => new GetSelectList()
            {
                CountryName = m.Title,
                Nationality = m.Nationality,
                CountryId = m.Id,
                IsObsolete = m.IsObsolete
            }).ToList();
        }

        /// <summary>
        /// Row of the country list
        /// </summary>
        public class GetSelectList
        {
            public string CountryName { get; set; }
            public int CountryId { get; set; }
            public string Nationality { get; set; }
            public bool IsObsolete { get; set; }
        }
    }
}
