/*
 * Razor page model that lists the vehicle maintenance records for the user's organisation and
 * store location, optionally narrowed by vehicle and date range. OnGet and OnPost do the same
 * work: they fill the vehicle drop-down and run GetAvailableVehicleMaintananceData. That method
 * turns the bound filter fields into a VehicleMaintenance query object for VehicleMaintenanceDB.
 * Errors in either handler are logged and reported through TempData, and the page still renders.
 */
using Joonasw.AspNetCore.SecurityHeaders;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.Other.VehicleMaintenance
{
    using LordeFen.Core.Business.Support.OtherBE;

    /// <summary>
    /// IgnoreAntiforgeryToken lets the filter POST through without an antiforgery token check.
    /// </summary>
    [SecurityHeaders(ContentSecurityPolicy = ContentSecurityPolicy.AspNetCoreDefault)]
    [IgnoreAntiforgeryToken(Order = 2001)]
    public class IndexModel : MasterPageModel
    {

        #region Declaration
        readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;

        #endregion

        #region Constructor
        /// <summary>
        /// Follows the same start-up sequence as the Create and Update pages. Only AllowCreate is
        /// computed, so AllowEdit and AllowDelete stay false here.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            this.configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)TaskId.Support.VehicleMaintenance, strConnectionString);
            GetPermission();
        }

        #endregion

        #region Properties

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        //----Date Control
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }

        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        //------ Tbl Vehicle Maintenance
        [BindProperty]
        public IEnumerable<VehicleMaintenance> VehicleMaintenanceList { get; set; }


        [BindProperty]
        public VehicleMaintenance VehicleMaintenance { get; set; }

        //---- DropDown

        /// <summary>
        ///  Selected Item 
        /// </summary>
        [BindProperty]
        public int ddlVehicleId { get; set; }

        [BindProperty]
        public IEnumerable<SelectListItem> ddlVehicleList { get; set; }

        #endregion

        #region Common Function

        /// <summary>
        /// Built anew on each access, like the CommonVehicleMaintenance property below it.
        /// </summary>
        VehicleMaintenanceDB _VehicleMasterDB => new(strConnectionString);

        public CommonVehicleMaintenance _CommonVehicleMaintenance => new(strConnectionString, this.configuration);

        #endregion
        #region Methods
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.VehicleMaintenance, PermissionType.Create);
        }

        /// <summary>
        /// On GET, BindProperty does not fill properties from the request. ddlVehicleId is
        /// therefore 0 and both dates are null, which produces the unfiltered query.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                ddlVehicleList = await _CommonVehicleMaintenance.LoadDropDownList();
                await GetAvailableVehicleMaintananceData();


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }


        }
        /// <summary>
        /// Identical to OnGet, except that BindProperty now fills ddlVehicleId, FromDate and ToDate
        /// from the posted form, so the same query runs with the user's filter.
        /// </summary>
        public async Task OnPost()
        {
            try
            {


                ddlVehicleList = await _CommonVehicleMaintenance.LoadDropDownList();

                await GetAvailableVehicleMaintananceData();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        #endregion
        #region Get Available Vehicle Maintenance Data
        private async Task GetAvailableVehicleMaintananceData()
        {
            VehicleMaintenance VehicleMaintenance = new VehicleMaintenance();

            // Zero stands for no vehicle chosen, so a negative value is also sent as 0.
            if (ddlVehicleId > 0)
            {
                VehicleMaintenance.VehicleId = ddlVehicleId;
            }

            else
            {
                VehicleMaintenance.VehicleId = 0;
            }
            VehicleMaintenance.VehicleMaintenanceId = 0;
            // Null From or To dates are sent as the same fixed early date literal rather than as
            // null. The query object therefore always holds two concrete dates.
            VehicleMaintenance.FromMaintenanceDate = FromDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(FromDate);
            VehicleMaintenance.ToMaintenanceDate = ToDate == null ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(ToDate);

            // OrgId is narrowed to short for the query object, while StoreLocationId is copied
            // unchanged.
            VehicleMaintenance.OrgId = (short)SecuritySession.UserProfile.OrgId;
            VehicleMaintenance.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;


            VehicleMaintenanceList = await _VehicleMasterDB.GetVehicleMaintenanceList(VehicleMaintenance);

        }
        #endregion
    }
}
