/*
 * Lists policy master records for the signed-in user's organisation. The constructor reads
 * hdnNavId, the screen title and the Create permission. OnGet and OnPost both call
 * GetAvailablePolicy, which builds a PolicyMaster filter from the bound PolicyNumber and the
 * session OrgId. That filter goes through LoadData to PolicyMasterDB.GetPolicyList, and the
 * resulting list is stored in _policyMasters for the view.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LazyCache;
namespace LordeFen.Web.Pages.Pages.Support.Claim.PolicyMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Computed once per request by GetPermission; only the Create permission is looked up on
        /// this page.
        /// </summary>
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string PolicyNumber { get; set; }

        [BindProperty]
        public List<Core.Business.Support.ClaimBE.PolicyMaster> _policyMasters { get; set; }

        /// <summary>
        /// Filled from the query string in the constructor rather than by model binding.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Each access creates a new PolicyMasterDB over the connection options set up in the
        /// constructor.
        /// </summary>
        public PolicyMasterDB _PolicyMasterDB => new PolicyMasterDB(strConnectionString);

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Errors are logged and swallowed, so the page still builds with whatever values were
            // set before the failure.
            try
            {
                strConnectionString = getconnectionstring(configuration);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.PolicyMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.PolicyMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// PolicyNumber is a [BindProperty] without SupportsGet, so on GET it is not bound and the
        /// filter is built with a null policy number.
        /// </summary>
        public async Task OnGet()
        {
            try
            {         
                await GetAvailablePolicy();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// On POST the bound PolicyNumber acts as the search term, and the same page renders again
        /// with the filtered list.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailablePolicy();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// A thin wrapper that returns the database list unchanged.
        /// </summary>
        private async Task<List<Core.Business.Support.ClaimBE.PolicyMaster>> LoadData(LordeFen.Core.Business.Support.ClaimBE.PolicyMaster PolicyObject)
        {
            var PolicyEntity = await _PolicyMasterDB.GetPolicyList(PolicyObject);
            return PolicyEntity;
        }
        /// <summary>
        /// The OrgId from the session scopes the query to the user's organisation. If anything
        /// throws, the error is logged and _policyMasters keeps its earlier value, which is null on
        /// a new request.
        /// </summary>
        public async Task GetAvailablePolicy()
        {
            try
            {               
                var createScreen = new LordeFen.Core.Business.Support.ClaimBE.PolicyMaster();
                createScreen.PolicyNumber = PolicyNumber;
                createScreen.OrgId = SecuritySession.UserProfile.OrgId;
                _policyMasters = await LoadData(createScreen);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
    }
}
