/*
 * Backs the sector master list page: both GET and POST run the same search, so the first visit and
 * each filter submission fill sectorMasters the same way. The search uses the session's OrgId with
 * the bound Code and Title as filters, and the constructor sets the screen title, navigation id
 * and create permission for the view.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.SectorMaster
{
    #region Index
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Computed from the create permission only; this page reads no update or delete rights.
        /// </summary>
        public bool AllowCreate { get; set; }

        #region Sector Master Details
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster> sectorMasters { get; set; }
        #endregion
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public IndexModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(HRScreenId.EmployeeManagement.SectorMaster, strConnectionString);
                GetPermission();

            }
            catch
            {
                throw;
            }
        }
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.EmployeeManagement.SectorMaster, PermissionType.Create);
            }
            catch
            {
                throw;
            }
        }
        public SectorMasterDB sectorMaster
        {
            // A new SectorMasterDB is built on each access of this property.
            get { return new SectorMasterDB(strConnectionString); }
        }

        public async Task OnGet()
        {
            try
            {
                await OnSearchClick();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A posted filter form re-runs the search with the bound Code and Title.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await OnSearchClick();
            }
            catch
            {
                throw;
            }
        }
        private async Task OnSearchClick()
        {
            try
            {
                // Id 0 is passed with the filters, and a null Code or Title becomes an empty
                // string, so an empty form sends "" for both.
                List<LordeFen.Core.Business.Hrm.EmployeeBE.SectorMaster> searchResult = await sectorMaster.GetSectorMasterMasterDetails(SecuritySession.UserProfile.OrgId, 0, Code == null ? "" : Code, Title == null ? "" : Title);
                sectorMasters = searchResult;
            }
            catch (Exception ex)
            {
                // When the search throws, sectorMasters keeps its earlier value, which is null on
                // a fresh request, and the error is only logged.
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
    }
}
