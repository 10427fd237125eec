/*
 * Lists legal entity master records for the session user's organisation. The constructor sets the
 * screen title, the create permission and the navigation id, and it logs any failure instead of
 * throwing. Both GET and POST run the same search, filtering by the bound Code and Title. The
 * results are placed in the list that the page renders.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using SessionSecurity = LordeFen.SessionHelper.SecuritySession;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.LegalEntityMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }

    
        [BindProperty]
        public string Title { get; set; }

        [BindProperty]
        public int LegalEntityMasterId { get; set; }

        /// <summary>
        /// Starts as an empty list, so the page can still enumerate it when the search throws or
        /// never runs.
        /// </summary>
        public List<LegalEntitymasterBE> CommonLegelEntityPublicList = new List<LegalEntitymasterBE>();


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // A failure here is logged and swallowed, so the page still renders with whichever
            // values were set before the exception.
            try
            {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)HRScreenId.EmployeeManagement.LegalEntityMaster, strConnectionString);
            GetPermission();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration=configuration;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds a new data-access object on each access, using the connection strings resolved in
        /// the constructor.
        /// </summary>
        private LegalEntityMasterDB LegalEntityMaster => new LegalEntityMasterDB(strConnectionString);
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LegalEntityMaster,PermissionType.Create);
        }

        public async Task OnGet()
        {
            // A plain GET has no bound filter values, so Code and Title are null here and the
            // search returns the unfiltered list.
            await OnSearchClick();
        }

        public async Task Onpost()
        {

            // The POST runs the same search with the filter values posted from the form.
            await OnSearchClick();
        }

        private async Task OnSearchClick()
        {
            try
            {
                // An id of 0 asks for all records rather than a single one; null filters become
                // empty strings before they are passed to the query.
                var AddList = await LegalEntityMaster.GetCompanyMasterMasterDetails(SessionSecurity.UserProfile.OrgId, 0, Code ?? "", Title ?? "");
                CommonLegelEntityPublicList = AddList;

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }
    }
}
