/*
 * Lists the states of the current user's organisation, filtered by name and country. OnGet loads
 * the country dropdown and runs the search with no filter values. OnPost runs the search again
 * with the bound StateName and CountryId and reloads the countries. OnSearchClick calls
 * StateMasterDB.GetStates and projects each returned row into a GetSelectList for the view.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.StateMaster
{
    public class IndexModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }

        [BindProperty]
        public string StateName { get; set; }

        [BindProperty]
        public int CountryId { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }

        [BindProperty]
        public List<GetSelectList> StateList { get; set; }
        /// <summary>
        /// Both helpers are rebuilt on every access from strConnectionString, which the constructor
        /// sets.
        /// </summary>
        public StateMasterDB StateDBObject => new StateMasterDB(strConnectionString);
        public StateMasterCommon _StateMasterCommon => new StateMasterCommon(strConnectionString);
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Unlike Create and Update, this constructor reads hdnNavId before GetPermission, so a
            // failure while reading it leaves all three permission flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.StateMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.StateMaster, PermissionType.Delete);
        }
        /// <summary>
        /// This handler is not wrapped in try, so an exception from loading countries or from
        /// searching propagates out of it.
        /// </summary>
        public async Task OnGet()
        {
            CountryList = await _StateMasterCommon.LoadCountry(0);
            await OnSearchClick();
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // The search runs first. If it throws, the country list is not reloaded and keeps
                // whatever model binding produced.
                await OnSearchClick();
                CountryList = await _StateMasterCommon.LoadCountry(0);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }

        private async Task OnSearchClick()
        {
            // A blank search box may bind as null. Setting it to an empty string means GetStates
            // always receives a string name filter.
            if (this.StateName == null)
            {
                this.StateName = "";
            }
            // CountryId is 0 on the first GET, since nothing has been bound yet.
            var result = await StateDBObject.GetStates(SecuritySession.UserProfile.OrgId, StateName,CountryId, true);
            StateList = result.Select(m => new GetSelectList()
            {
                StateName = m.Title,
                CountryName = m.CountryTitle,
                CountryId= m.CountryId,
                StateId = m.Id,
                IsObsolete = m.IsObsolete
            }).ToList();
        }

        /// <summary>
        /// A flat row shape for the grid, copied from the GetStates results: Title becomes
        /// StateName, CountryTitle becomes CountryName and Id becomes StateId.
        /// </summary>
        public class GetSelectList
        {
            public string CountryName { get; set; }
            public string StateName { get; set; }
            public int CountryId { get; set; }
            public int StateId { get; set; }
            public bool IsObsolete { get; set; }
        }
    }
}
