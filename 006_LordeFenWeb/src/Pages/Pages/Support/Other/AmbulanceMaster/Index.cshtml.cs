/*
 * Lists ambulance records filtered by code and vehicle. OnGet and OnPost both load the vehicle
 * drop-down and run GetAvailableAmbulance. That method builds a filter object from the bound
 * search fields and the session's store location, then stores the database's matches in
 * AmbulanceMaster_List. The constructor also sets the screen title and the create, edit and delete
 * flags on each request.
 */
#region NameSpaces
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog;
using Serilog;
using System.ComponentModel.DataAnnotations;
#endregion
namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceMaster
{
    public class IndexModel : MasterPageModel
    {
        #region properties
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        private readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion

        #region HtmlElementDeclaration
        [BindProperty]
        [Required]
        public string SearchAmbulanceCode { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        [Required]
        public string searchVehicleDropDownList { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlVehicle { get; set; }
        [BindProperty]
        public List<Core.Business.Support.OtherBE.AmbulanceMaster> AmbulanceMaster_List { get; set; }
        #endregion
        #region DataAccessDeclaration
        /// <summary>
        /// A new AmbulanceLogCommon is built on every access from the current connection options
        /// and configuration.
        /// </summary>
        public AmbulanceLogCommon ambulanceLogCommon { get { return new AmbulanceLogCommon(strConnectionString, Configuration); } }
        AmbulanceDB ambulanceMasterDB { get { return new AmbulanceDB(strConnectionString); } }

        #endregion
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The configured connection options replace the injected ones before the title lookup
            // and before ambulanceLogCommon is first used.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceMaster, strConnectionString);
            Configuration = configuration;
            // The permission tuple is read in the order create, edit, delete.
            var GetPermission = ambulanceLogCommon.GetPermission((int)TaskId.Support.AmbulanceMaster);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            //Permissions
            AllowCreate = GetPermission.Item1;
            AllowEdit = GetPermission.Item2;
            AllowDelete = GetPermission.Item3;
        }
        public async Task OnGet()
        {
            // On a first visit the search fields are unbound, so the list is fetched with a null
            // code and VehicleId 0.
            ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
            await GetAvailableAmbulance();
        }
        /// <summary>
        /// Re-runs the same search with the posted values and returns nothing, so the page renders
        /// with the new list.
        /// </summary>
        public async Task OnPost()
        {
            await GetAvailableAmbulance();
            ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
        }
        private async Task GetAvailableAmbulance()
        {
            var ambulanceMaster = new Core.Business.Support.OtherBE.AmbulanceMaster()
            {
                AmbulanceCode = SearchAmbulanceCode,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId
            };
            // Convert.ToInt64 turns a null selection into 0. For example, no vehicle chosen gives
            // VehicleId 0, and "12" gives VehicleId 12.
            if (Convert.ToInt64(searchVehicleDropDownList) > 0)
            {
                ambulanceMaster.VehicleId = int.Parse(searchVehicleDropDownList);
            }
            else
            {
                ambulanceMaster.VehicleId = 0;
            }
            // The query result replaces the bound list that the page shows.
            AmbulanceMaster_List = await ambulanceMasterDB.GetAmbulanceList(ambulanceMaster);
        }
    }
}
