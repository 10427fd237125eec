/*
 * Backs the prefix list page. The constructor loads the screen title, the create permission, the
 * navigation id and the functionality dropdown. OnGet and OnPost both fill _PrefixDataList through
 * GetAvailablePrefixes. A plain GET has no search values bound, so it lists with an empty name and
 * functionality 0. A POST uses the submitted search text and functionality id before rendering the
 * page again.
 */
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.PrefixMaster
{
    using PrefixMaster = LordeFen.Core.Application.MasterBE.PrefixMaster;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        /// <summary>
        /// Only AllowCreate is assigned in this model, in GetPermission; the edit and delete flags
        /// keep their default false.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        /// <summary>
        /// Search text from the form; null is turned into an empty string before the query.
        /// </summary>
        [BindProperty]
        public string SearchPrefixDescription { get; set; }

        /// <summary>
        /// Functionality filter passed as is to GetAvailablePrefix; 0 when nothing was posted.
        /// </summary>
        [BindProperty]
        public int SearchPrefixId { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlPrefixFunctionality { get; set; }

        [BindProperty]
        public List<PrefixMaster> _PrefixDataList { get; set; }

        public PrefixMasterCommon _Common
        {
            get
            {
                return new PrefixMasterCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Connection settings are assigned first because every later step uses them; an exception
        /// is logged and skips the remaining steps.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(CommonScreenId.Master.PrefixMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.ddlPrefixFunctionality = _Common.BindDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.PrefixMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// GetAvailablePrefixes catches its own errors and sets the same message, so the list may
        /// simply stay empty.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAvailablePrefixes();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Search post: the bound search fields feed the query, and the dropdown is rebuilt
        /// afterwards so the select keeps its options.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAvailablePrefixes();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            this.ddlPrefixFunctionality = _Common.BindDropDownList();
            return Page();
        }

        /// <summary>
        /// Builds the filters from the search fields and replaces _PrefixDataList with the result;
        /// on failure the list keeps its previous value (null on first load) and an error message
        /// is set.
        /// </summary>
        private async Task GetAvailablePrefixes()
        {
            try
            {
                PrefixMasterDB PrefixServiceClient = new PrefixMasterDB(strConnectionString);
                PrefixMaster _PrefixMaster = new PrefixMaster();
                if (SearchPrefixDescription == null)
                {
                    _PrefixMaster.Prefix = "";
                }
                else
                {
                    _PrefixMaster.Prefix = SearchPrefixDescription;
                }
                _PrefixMaster.PrefixFunctionalityId = SearchPrefixId;
                // OrgId goes through short.Parse, so an org id outside the 16-bit range throws
                // into the catch.
                _PrefixMaster.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));
                _PrefixDataList = await PrefixServiceClient.GetAvailablePrefix(0, _PrefixMaster.Prefix, _PrefixMaster.PrefixFunctionalityId, true, _PrefixMaster.OrgId, SecuritySession.UserProfile.StoreLocationId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
    }
}
