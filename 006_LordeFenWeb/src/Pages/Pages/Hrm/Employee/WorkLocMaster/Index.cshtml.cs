/*
 * Lists work locations for the signed-in user's organisation, filtered by code and title. The
 * first GET and every form POST both run SearchData, so a search is simply a post of the bound
 * filter fields. The constructor prepares the connection settings, the navigation id, the screen
 * title and the create permission, and it logs any failure instead of throwing.
 */
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Common;
using Serilog;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.WorkLocMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        #region Properties
        public string ScreenName { get; set; }

        public bool AllowCreate { get; set; }
        #endregion

        #region Control Properties
        [BindProperty]
        public string? SearchLocationCode { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? SearchLocationTitle { get; set; }

        [BindProperty]
        public string? IsObsolete { get; set; }

        public List<Core.Business.Hrm.EmployeeBE.WorkLocation> workLocations { get; set; }
        #endregion

        #region Reference Methods
        public WorkLocationDB _Common
        {
             get { return new WorkLocationDB(strConnectionString); }
        }
        
        #endregion

        #region Constructors

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {

            // All setup steps share one try block, so an exception in an early step skips the
            // later ones. For example, a non-numeric hdnNavId leaves ScreenName unset and
            // AllowCreate false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.WorkLocMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                // If the lookup throws, AllowCreate keeps its default of false.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.WorkLocMaster, PermissionType.Create);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Methods
        public async Task OnGet()
        {
            await SearchData();
        }

        public async Task OnPost()
        {
            await SearchData();
        }


        public async Task SearchData()
        {
            // Passes id 0, and null filters become "" so the data layer always gets strings. On
            // the first GET nothing is bound, so both filters are empty.
            var result = await _Common.GetWorkLocationMasterDetails(SecuritySession.UserProfile.OrgId,0, (SearchLocationCode??""), (SearchLocationTitle??""));

            // workLocations stays null until this assignment runs.
            workLocations = result;
        }
        #endregion
    }
}
