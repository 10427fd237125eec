/*
 * Handles the location list page. GET loads the list with no Code or Name filter, and POST runs
 * the same load with the bound Code and Name as filters, then redisplays. Both handlers first
 * require a non-empty organization id and session DisplayTitle. GetLocationMaster stores the
 * fetched list in CommonSession and copies it to the page property the view renders. The
 * constructor sets create, edit and delete flags for the view, which only the super-admin account
 * can receive.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CreateLocationMaster
{
    using Common = LordeFen.Core.Common.Common;

    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = "Create Location Master";
                // Permissions are set before any handler runs; GetPermission catches its own
                // errors, leaving all three flags false.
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
                // Only user id 1 with display title SysSuperAdmin gets the three flags from
                // SecurityHelper; everyone else keeps create, edit and delete false.
                if (SecuritySession.UserProfile.UserId == 1 && SecuritySession.UserProfile.DisplayTitle == "SysSuperAdmin")
                {
                    AllowCreate = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Create);
                    AllowEdit = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Update);
                    AllowDelete = SecurityHelper.IsTaskPermissionAllowed(true, PermissionType.Delete);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public string DisplayTitle { get; set; }
        /// <summary>
        /// Code and Name are bound only on POST, where they act as search filters; on GET both are
        /// null when the list is fetched.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string Name { get; set; }


        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.LocationMaster> _LocationMasterDataList { get; set; }


        /// <summary>
        /// This is the initial display. When the organization and session title are present, it
        /// loads the list; otherwise it sets only an error message, and the page renders without a
        /// list.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle").ToString());
                    await GetLocationMaster();

                }

                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }

        }
        /// <summary>
        /// Search submit: it makes the same checks as OnGet, but now the bound Code and Name reach
        /// GetLocationMaster as filters. It always returns the page and never redirects.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile.OrgId) != "" && LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle")) != "")
                {
                    DisplayTitle = LordeFen.Core.Common.Common.CheckNullString(_httpContextAccessor.HttpContext.Session.GetString("DisplayTitle").ToString());
                    await GetLocationMaster();
                }
                else
                {
                    TempData["ErrorMessage"] = "Please configure organization";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        private async Task GetLocationMaster()
        {
            try
            {
                LocationMasterDB LocationMasterServiceClient = new LocationMasterDB(strConnectionString);
                LordeFen.Core.Application.MasterBE.LocationMaster LocationMasterObj = new LordeFen.Core.Application.MasterBE.LocationMaster();
                LocationMasterObj.Code = Code;
                LocationMasterObj.Title = Name;
                LocationMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                // The list is kept in CommonSession as well as on the page. The page property
                // reads back the session value just written, so both hold the same list.
                CommonSession.LocationMaster_LocationMasterDataList = await LocationMasterServiceClient.GetLocationMasterList(LocationMasterObj, true);
                _LocationMasterDataList = CommonSession.LocationMaster_LocationMasterDataList;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // After a load failure _LocationMasterDataList stays unset and the error is
                // reported, while the calling handler still renders the page.
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
