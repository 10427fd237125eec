/*
 * Lists claims for the signed-in user's organisation, filtered by claim number, employee code and
 * policy. The constructor resolves the connection string, screen title, navigation id and create
 * permission. GET and POST both run GetAvailableClaim, which builds a filter Claim from the bound
 * search fields and the session profile and passes it to LoadData for the ClaimDB query. Each
 * stage logs and swallows its own exceptions, so the page still renders with whatever state was
 * set before a failure.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using Serilog;
using System;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Infrastructure.Business.Support.ClaimDA;

namespace LordeFen.Web.Pages.Pages.Support.Claim.Claim
{
    public class IndexModel : MasterPageModel
    {
        #region "Global Variable"

        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration) rather than from the
        /// injected options, and every ClaimDB is built from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;     // Store Connection String

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        #region [Properties]
        /// <summary>
        /// Set only in the constructor from the hdnNavId query-string value; the private setter
        /// keeps other classes from assigning it.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public string ClaimNumber { get; set; }
        [BindProperty]
        public string PolicyNumber { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string PolicyText { get; set; }
        /// <summary>
        /// Holds the result of the latest search and stays null if GetAvailableClaim throws before
        /// the query returns.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Support.ClaimBE.Claim> _Claimlist { get; set; }

        #endregion

        #region "Data Members"
        /// <summary>
        /// Each access creates a new ClaimDB from the current connection string, so no instance is
        /// shared between calls.
        /// </summary>
        public ClaimDB _claimDB => new ClaimDB(strConnectionString);
        #endregion

        #endregion

        #region "Constructor"
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // The connection string must be resolved first because SetScreenTitle on the next
                // line uses it.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)SupportScreenId.Other.Claim, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// Only the Create permission is checked here. If the check throws, AllowCreate stays
        /// false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.Claim, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet()
        {
            try
            {
                await GetAvailableClaim();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// POST reruns the same search with the posted filter values and redisplays the page
        /// instead of redirecting, so the results match the submitted fields.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailableClaim();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion
        #region "Data Loaders"

        private async Task<List<LordeFen.Core.Business.Support.ClaimBE.Claim>> LoadData(LordeFen.Core.Business.Support.ClaimBE.Claim ClaimObject)
        {
            List<LordeFen.Core.Business.Support.ClaimBE.Claim> list = await _claimDB.GetClaimList(ClaimObject);
            return list;
        }

        #endregion

        #region Helpers
        public async Task GetAvailableClaim()
        {
            try
            {
                LordeFen.Core.Business.Support.ClaimBE.Claim Claimdata = new LordeFen.Core.Business.Support.ClaimBE.Claim();
                Claimdata.OrgId = SecuritySession.UserProfile.OrgId;
                // Null filters are sent as "*". A search with only EmployeeCode "E01" sends
                // ClaimNumber "*", EmployeeCode "E01" and PolicyNumber "*".
                Claimdata.ClaimNumber = ClaimNumber ?? "*";
                Claimdata.EmployeeCode = EmployeeCode ?? "*";
                Claimdata.PolicyNumber = PolicyNumber ?? "*";
                // A non-empty PolicyText replaces PolicyNumber. PolicyNumber "12" with PolicyText
                // "ABC" sends "ABC", while an empty PolicyText leaves "12".
                if (!string.IsNullOrEmpty(PolicyText))
                {
                    Claimdata.PolicyNumber = PolicyText;
                }
                Claimdata.OrgId = SecuritySession.UserProfile.OrgId;
                // When this user configuration value is true, the query is also limited to the
                // user's store location; otherwise EmployeeStoreLocationId keeps its default.
                if (Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    Claimdata.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                _Claimlist = await this.LoadData(Claimdata);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        #endregion
    }
}
