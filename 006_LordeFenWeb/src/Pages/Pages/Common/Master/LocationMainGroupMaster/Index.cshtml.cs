/*
 * Lists location main group records for the user's organisation, filtered by the search code and
 * description fields. The constructor resolves the connection settings, screen title, hdnNavId and
 * create permission. Both OnGet and OnPost call GetLocationMainGroupMaster. That method builds a
 * filter entity from the bound search fields and stores the returned list for the page to render.
 * Load failures are logged and reported through TempData instead of propagating.
 */
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationMainGroupMaster
{
    using LocationMainGroupMaster = global::LordeFen.Core.Application.MasterBE.LocationMainGroupMaster;

    public class IndexModel : MasterPageModel
    {


        /// <summary>
        /// Set in the constructor and used to build the data access object for each load.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString; //MultiDB
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the Create permission, and false if the constructor or the
        /// lookup throws.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// These search inputs bind only on POST, so on a GET the filter entity carries null Code
        /// and Title.
        /// </summary>
        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Filled by GetLocationMainGroupMaster, and left null on this request if that load throws
        /// before assignment.
        /// </summary>
        [BindProperty]
        public List<LocationMainGroupMaster> _LocationMainGroupDataList { get; set; }


        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration); //MultiDB

                ScreenName = SetScreenTitle((int)CommonScreenId.Master.LocationMainGroupMaster, strConnectionString);
                // A missing parameter gives 0. A non-numeric one throws before GetPermission runs,
                // which leaves AllowCreate false.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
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
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationMainGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task OnGet()
        {
            try
            {
                await GetLocationMainGroupMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Re-runs the load with the posted search fields and re-renders rather than redirecting,
        /// so the search text stays in the form.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetLocationMainGroupMaster();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";

            }
            return Page();
        }

        /// <summary>
        /// Exceptions here are caught and logged inside this method, which sets its own TempData
        /// message text.
        /// </summary>
        private async Task GetLocationMainGroupMaster()
        {
            try
            {
                var utilityDB = new LocationMainGroupMasterDB(strConnectionString);
                LocationMainGroupMaster bc = new LocationMainGroupMaster();
                bc.Code = SearchCodeDescription;
                bc.Title = SearchDescriptionValue;
                // OrgId limits the query to the signed-in user's organisation. It must fit a
                // short, or short.Parse throws into the catch below.
                bc.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
                _LocationMainGroupDataList = await utilityDB.GetLocationMainGroupMasterDetail(bc);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";

            }
        }
    }
}
