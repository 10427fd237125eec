/*
 * Razor page model for the city list: it loads the organisation's states for a filter dropdown and
 * searches cities by name and state. GET runs the search with the default empty name and state id
 * 0, and POST runs it with the posted values. Both handlers reload the state list because it is
 * not carried back in the form. Failures in either handler are logged and reported under TempData
 * key Message.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Serilog;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using LordeFen.Web.Pages.Pages.Common.Master.CityMaster;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using System.Data;
using LordeFen.Infrastructure.Helper;

namespace LordeFen.Web.Pages.Pages.Common.Master.CityMaster
{
    [ResponseCache(CacheProfileName = "NoCache")]
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string? ScreenName { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? CityName { get; set; }

        [BindProperty]
        public List<SelectListItem>? _StateList { get; set; }

        [BindProperty]
        public int StateId { get; set; }

        [BindProperty]
        public string? State { get; set; }

        [BindProperty]
        public List<GetSelectList>? CityList { get; set; }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);
                // Here hdnNavId is parsed before the title and permissions, so a non-numeric value
                // jumps to the catch and leaves ScreenName null and all three Allow flags false.
                hdnNavId = Convert.ToInt32((string?)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = this.SetScreenTitle(CommonScreenId.Master.CityMaster, strConnectionString);
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public CityMasterCommon _CityMasterCommon
        {
            get { return new CityMasterCommon(strConnectionString); }
        }

        public CityMasterDB CityDBObject
        {
            get { return new CityMasterDB(strConnectionString); }
        }

        public async Task OnGet()
        {
            try
            {
                // Bound properties are not filled on GET, so the search below sees CityName null
                // and StateId 0.
                _StateList = await _CityMasterCommon.LoadStates(0);
                await SearchClick();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }

        private void GetPermission()
        {
            AllowCreate = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Create));
            AllowEdit = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Update));
            AllowDelete = (SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CityMaster, PermissionType.Delete));
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The posted CityName and StateId are bound before this handler runs, so the
                // search uses the user's filter.
                await SearchClick();
                _StateList = await _CityMasterCommon.LoadStates(0);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        public async Task SearchClick()
        {
            // A null name is replaced with an empty string before it is passed to GetCities.
            if (CityName == null)
            {
                CityName = "";
            }
            // The organisation comes from the session, and the name and state filters come from
            // the bound properties.
            List<LordeFen.Core.Application.MasterBE.CityMaster>? value = await CityDBObject.GetCities(SessionHelper.SecuritySession.UserProfile.OrgId, CityName, StateId, true);

            // Each returned city is flattened into a GetSelectList row carrying the state and city
            // ids, their names and the obsolete flag.
            CityList = value.Select(m => new GetSelectList
            {
                StateName = m.StateTitle,
                StateId = m.StateId,
                CityName = m.Title,
                CityId = m.Id,
                IsObsolete = m.IsObsolete

            }).ToList();
        }

        /// <summary>
        /// Row shape for the city list; unlike the Create page's class of the same name, the ids
        /// here are integers.
        /// </summary>
        public class GetSelectList
        {
            public string? StateName { get; set; }
            public int StateId { get; set; }
            public string? CityName { get; set; }
            public int CityId { get; set; }

            public bool IsObsolete { get; set; }
        }
        public class StateList
        {
            public string? StateName { get; set; }
            public string? StateId { get; set; }
        }

    }

}
