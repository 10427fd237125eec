/*
 * Lists vehicle records for the session user's organisation and store location, optionally
 * filtered by name and registration number. The constructor resolves the connection string,
 * navigation id, screen title and create permission. OnGet and OnPost both run the same query
 * through GetAvailableVehicleMasterData into VehicleMasterList. Any failure is logged and shown
 * through TempData instead of being thrown.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaster
{
    using VehicleMaster = LordeFen.Core.Business.Support.OtherBE.VehicleMaster;
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from configuration in the constructor; _VehicleMasterDB builds a new VehicleMasterDB
        /// from it on each access.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        #region "Screen Variable Declaration"
        [BindProperty]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string Name { get; set; }
        #endregion
        [BindProperty]
        public IEnumerable<VehicleMaster> VehicleMasterList { get; set; }
        [BindProperty]
        public VehicleMaster VehicleMaster { get; set; }      
        #region "Constructor"
        /// <summary>
        /// Failures are only logged, so later steps are skipped; an early failure leaves ScreenName
        /// null and AllowCreate false.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(SupportScreenId.Other.VehicleMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        #endregion
        private VehicleMasterDB _VehicleMasterDB => new VehicleMasterDB(strConnectionString);

        private void GetPermission()
        {
            // Only AllowCreate is set; AllowEdit and AllowDelete keep their default false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaster, PermissionType.Create);
        }
        /// <summary>
        /// Name and RegistrationNumber are bound only on POST, because [BindProperty] without
        /// SupportsGet skips GET requests, so a GET always queries with both filters null.
        /// </summary>
        public async System.Threading.Tasks.Task OnGet()
        {
            try
            {
                await GetAvailableVehicleMasterData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // On failure VehicleMasterList stays unset and the page renders with only the
                // error message.
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        public async System.Threading.Tasks.Task OnPost()
        {
            try
            {
                // A POST carries the bound search fields, so this reruns the same query with
                // whatever filters the form submitted.
                await GetAvailableVehicleMasterData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        private async System.Threading.Tasks.Task GetAvailableVehicleMasterData()
        {
            // Name fills Title, so the name box filters on the vehicle title. OrgId is narrowed to
            // short with a cast, and the store location comes straight from the session profile.
            VehicleMasterList = await _VehicleMasterDB.GetVehicleMasterList(new VehicleMaster
            {
                Title = Name,
                RegistrationNumber = RegistrationNumber,
                OrgId = (short)SessionHelper.SecuritySession.UserProfile.OrgId,
                StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId
            },true);
        }
    }
}
