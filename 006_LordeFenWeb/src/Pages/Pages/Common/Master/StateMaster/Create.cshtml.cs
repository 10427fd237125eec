/*
 * Creates a new state under a selected country for the signed-in user's organisation. The
 * constructor resolves the connection options, the screen title, the three permission flags and
 * the hdnNavId query value. OnGet fills the country dropdown. OnPost copies the bound fields into
 * a StateMaster, passes it to StateMasterCommon.CreateOrUpdateState and turns the returned
 * dictionary into TempData messages. Whether creation succeeds, fails or throws, the same page is
 * rendered again with a filled country list.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.StateMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options, and every StateMasterCommon made by _StateMasterCommon is built from it.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public string StateName { get; set; }

        [BindProperty]
        public int StateId { get; set; }

        [BindProperty]
        public int CountryId { get; set; }

        [BindProperty]
        public string Country { get; set; }

        [BindProperty]
        public List<SelectListItem> CountryList { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Each access builds a new StateMasterCommon, so no state carries over between calls.
        /// </summary>
        public StateMasterCommon _StateMasterCommon => new StateMasterCommon(strConnectionString);
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Any failure is logged and swallowed so the page still constructs. Steps after the
            // failing one are skipped, which leaves the permission flags false and hdnNavId null.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.StateMaster, strConnectionString);
                GetPermission();
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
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

        public async Task OnGet()
        {
            CountryList = await _StateMasterCommon.LoadCountry(0);
        }

        public async Task<ActionResult> OnPost()
        {
            try
            {
                await CreateStateMaster();
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // If model binding left the list null or empty, it is reloaded so the dropdown
            // renders. After a successful create, ClearUI has already reloaded it and this step is
            // skipped.
            if (CountryList == null || CountryList.Count == 0)
            {
                CountryList = await _StateMasterCommon.LoadCountry(0);
            }
            return Page();
        }

        private async Task CreateStateMaster()
        {
            // Id is left at its default, so CreateOrUpdateState takes its create branch, because
            // it only updates when Id is positive. New states always start as not obsolete,
            // whatever IsObsolete was bound to.
            LordeFen.Core.Application.MasterBE.StateMaster stateMaster = new LordeFen.Core.Application.MasterBE.StateMaster();
            stateMaster.Title = StateName;
            stateMaster.CountryId = CountryId;
            stateMaster.IsObsolete = false;
            var result = await _StateMasterCommon.CreateOrUpdateState(stateMaster);
            if (result != null)
            {
                // An Id of "1" means success, so the message is shown and the form is reset. An Id
                // of "2" carries an error text, and any other value leaves no message.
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
        /// Only StateName is blanked. CountryId keeps its bound value, so the last chosen country
        /// stays selected for the next entry.
        /// </summary>
        private async Task ClearUI()
        {
            StateName = "";
            CountryList = await _StateMasterCommon.LoadCountry(0);
        }
    }
}
