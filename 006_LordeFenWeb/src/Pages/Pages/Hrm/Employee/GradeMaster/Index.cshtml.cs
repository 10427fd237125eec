/*
 * Lists the grade masters of the user's organisation, filtered by code and title. Both OnGet and
 * OnPost run the same query, with the search fields bound from the form on a post. The results go
 * into gradeMasters for the view. The constructor sets the screen title, the navigation id and the
 * create permission. Exceptions during loading are rethrown to the framework instead of being
 * handled here.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.GradeMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        /// <summary>
        /// Taken from the query string in the constructor so links from this list can pass it on.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Used as the code filter; despite the name it filters grade masters.
        /// </summary>
        [BindProperty]
        public string? SearchLocationCode { get; set; }
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster>? gradeMasters { get; set; }
        [BindProperty]
        public string? SearchLocationTitle { get; set; }
        /// <summary>
        /// Each access creates a new data-layer object with the configured connection strings.
        /// </summary>
        private EmployeeDetailsDB GradeMasterServiceclient
        {
            get
            {
                return new EmployeeDetailsDB(strConnectionString);
            }
        }
        public HttpUtility httpUtility = new HttpUtility();
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString,IConfiguration configuration,IHttpContextAccessor httpContextAccessor):base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.GradeMaster, strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();

        }

        private void GetPermission()
        {
            // Only the create right is checked here; it drives AllowCreate for the view.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Hrm.GradeMaster, PermissionType.Create);
        }

        private async Task<List<LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster>> LoadData(LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster CsrBenifiterData)
        {

            List<LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster> retResult = await GradeMasterServiceclient.GetGradeMasterListDetaile(CsrBenifiterData);
            return retResult;

        }

        private async Task GetAvailableGradeMaster()
        {
            try
            {
                // Null filters become empty strings, and OrgId comes from the session, so results
                // are limited to the user's organisation.
                var GradeMasterDetails = new LordeFen.Core.Business.Hrm.EmployeeBE.GradeMaster()
                {
                    Title = SearchLocationTitle ?? "",
                    Code = SearchLocationCode ?? "",
                    OrgId = SecuritySession.UserProfile.OrgId,
                };
                {
                    gradeMasters = await LoadData(GradeMasterDetails);
                }
            }
            catch
            {
                // Rethrows unchanged, so errors reach the framework's error handling.
                throw;
            }
        }

        public async Task OnGet()
        {
            try
            {
                await GetAvailableGradeMaster();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// A post re-runs the search with whatever SearchLocationCode and SearchLocationTitle were
        /// submitted.
        /// </summary>
        public async Task OnPost()
        {
            try
            {
                await GetAvailableGradeMaster();
            }
            catch
            {
                throw;
            }
        }
    }
}
