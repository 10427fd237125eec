/*
 * Lists wellness beneficiary type records for the user's organisation, optionally filtered by code
 * and title. The GET and POST handlers both call the same loader. The loader fills the bound list
 * the page renders and copies that list into SupportSession. The constructor resolves the
 * connection string, the screen title, the navigation id and the create permission before either
 * handler runs.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using System;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using System.Collections.Generic;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using Microsoft.AspNetCore.Mvc;
using System.IO;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using System.Threading.Tasks;

using log = Serilog.Log;
using Microsoft.Extensions.Options;
using LordeFen.SessionHelper;
using SessionHelper = LordeFen.SessionHelper;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.Support.ClaimDA;
using LordeFen.Core.Business.Support.ClaimBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure;

namespace LordeFen.Web.Pages.Pages.Common.Master.WellnessBeneficiaryTypeMaster
{
    using WellnessBeneficiaryTypeMaster = LordeFen.Core.Business.Support.OtherBE.WellnessBeneficiaryTypeMaster;

    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// This is the value resolved from configuration in the constructor and used for every data
        /// call here.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
          public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string SearchCode { get; set; }

        [BindProperty]
        public string SearchTitle { get; set; }
        /// <summary>
        /// The private setter means only the constructor's query-string read sets it.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// This is replaced on every load; it is the list the page renders.
        /// </summary>
        [BindProperty]
        public List<WellnessBeneficiaryTypeMaster> _WellnessBeneficiaryTypeDataList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(SupportScreenId.Other.WellnessBeneficiaryTypeMaster, strConnectionString);
                // A missing hdnNavId becomes 0. A non-numeric one throws, which skips
                // GetPermission and leaves AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // Only the create flag is evaluated here.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.WellnessBeneficiaryTypeMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// GET loads the list with whatever SearchCode and SearchTitle hold at that point.
        /// </summary>
        public async Task OnGet()
        {
            try
            {

                await GetWellnessBeneficiaryTypeMaster();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";

            }

        }

        /// <summary>
        /// The search form posts here; the bound filter fields feed the same loader before the page
        /// is rendered.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {

                await GetWellnessBeneficiaryTypeMaster();
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
            return Page();

        }

        /// <summary>
        /// This loader catches and reports its own errors, so a failed load leaves the previous
        /// list value and sets the error message.
        /// </summary>
        private async Task GetWellnessBeneficiaryTypeMaster()
        {
            try
            {
                WellnessDB MasterServiceClient = new WellnessDB(strConnectionString);
                WellnessBeneficiaryTypeMaster WellnessBeneficiaryTypeMasterData = new WellnessBeneficiaryTypeMaster();
                // The code, title and organisation on this entity act as the search filter passed
                // to GetWellnessActivityMaster.
                WellnessBeneficiaryTypeMasterData.Code = SearchCode;
                WellnessBeneficiaryTypeMasterData.Title = SearchTitle;
                WellnessBeneficiaryTypeMasterData.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _WellnessBeneficiaryTypeDataList = await MasterServiceClient.GetWellnessActivityMaster(WellnessBeneficiaryTypeMasterData);
                    // Stores the list in the session, where other pages of this screen read it.
                    SupportSession.WellnessBeneficiaryTypeMasterList = _WellnessBeneficiaryTypeDataList;
                
            }
            catch (Exception ex)
            {
                log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loadind data";
            }
        }
    }
}
