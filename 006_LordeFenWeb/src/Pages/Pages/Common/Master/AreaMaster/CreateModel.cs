/*
 * Backs the page that adds a new area. GET fills only the country dropdown, and the named handlers
 * OnGetState and OnGetCity return states and cities as JSON as a country and then a state are
 * chosen. POST checks the create permission computed in the constructor, builds an AreaMaster from
 * the bound Title and CityId, and saves it through AreaMasterCommon.CreateOrUpdateArea. The
 * outcome reaches the view through TempData. Every handler reaches the database through a new
 * AreaMasterCommon built from the connection options read in the constructor.
 */
#region Namespaces
#region General NameSpaces
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading.Tasks;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Application.MasterBE;
#endregion
#region Application Specific NameSpaces
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework.BaseFrameworkBE;
#endregion
#endregion
namespace LordeFen.Web.Pages.Pages.Common.Master.AreaMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration), not from the
        /// injected options given to the base class; if that call throws, the field stays null.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public AreaMasterCommon _AreaMasterCommon
        {
            get
            {
                // A fresh AreaMasterCommon is built on each read, so it carries no state between
                // handler calls.
                return new AreaMasterCommon(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public List<SelectListItem> StateList { get; set; }
        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }
        [BindProperty]
        public List<SelectListItem> CityList { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int StateId { get; set; }
        [BindProperty]
        public string State { get; set; }
        [BindProperty]
        public int CountryId { get; set; }
        [BindProperty]
        public int CityId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string Country { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Failures here are logged and swallowed so the page still constructs. Steps after the
            // failing one are skipped and their properties keep their defaults, which leaves
            // AllowCreate false if GetPermission did not run.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.AreaMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        #region Security and Audit related
        /// <summary>
        /// Reads the create, update and delete rights for the area master task on every
        /// construction; in this model only AllowCreate is tested, in CreateAreaMaster.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.AreaMaster,
                PermissionType.Delete);
        }
        #endregion
        public async Task OnGet()
        {
            CountryList = await _AreaMasterCommon.LoadCountry(0);
        }
        /// <summary>
        /// Save errors are logged and shown as a generic message. The country list is then reloaded
        /// only when it is null or empty, because after a successful save ClearUI has already
        /// filled it.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await CreateAreaMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            if (CountryList == null || CountryList.Count == 0)
            {
                CountryList = await _AreaMasterCommon.LoadCountry(0);
            }
            return Page();
        }
        /// <summary>
        /// Named handler returning the states of one country as JSON for the dependent dropdown;
        /// StateList is filled as a side effect.
        /// </summary>
        public async Task<JsonResult> OnGetState(int countryId)
        {
            StateList = await _AreaMasterCommon.LoadStatesByCountyId(countryId);
            return new JsonResult(StateList);
        }
        public async Task<JsonResult> OnGetCity(int stateId)
        {
            CityList = await _AreaMasterCommon.LoadCitiesByStateId(stateId);

            return new JsonResult(CityList);
        }
        /// <summary>
        /// Without create permission it stores an error message and returns before any database
        /// call. IsObsolete is forced to false, and no Id is assigned, because CreateOrUpdateArea
        /// chooses create whenever Id is not positive.
        /// </summary>
        private async Task CreateAreaMaster()
        {
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                return;
            }
            var AreaMasterData = new LordeFen.Core.Application.MasterBE.AreaMaster();
            AreaMasterData.Title = Title;
            AreaMasterData.CityId = CityId;
            AreaMasterData.IsObsolete = false;
            var result = await _AreaMasterCommon.CreateOrUpdateArea(AreaMasterData);

            if (result != null)
            {
                // The two status codes are tested separately: on "1" the success text is stored
                // and the form is reset, and on "2" the error text is stored.
                if (result["Id"].ToString() == "1")
                {
                    TempData["Message"] = result["Tempvalue"].ToString();
                    await ClearUI();
                }
                if (result["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = result["Tempvalue"].ToString();
                }
            }
        }
        /// <summary>
        /// Clears only the title and reloads countries; the bound country, state and city ids keep
        /// their posted values.
        /// </summary>
        private async Task ClearUI()
        {
            Title = "";
            CountryList = await _AreaMasterCommon.LoadCountry(0);
        }

    }
}
