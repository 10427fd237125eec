/*
 * Backs the page that adds a new country. The constructor resolves the connection options, the
 * screen title, the three permission flags and the hdnNavId query value each time the page model
 * is built. OnPost refuses the save without create permission; otherwise CreateCountry fills an
 * entity from the bound fields and hands it to CommonCountryMaster. The returned "Id" decides
 * whether the text goes to TempData "Message", with the inputs cleared, or to "ErrorMessage".
 * Every path re-renders this page rather than redirecting.
 */
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.AspNetCore.Http;
using System.Net.Http.Headers;
using Microsoft.AspNetCore.Http.Features;
using System.Net.Http;
using Serilog;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.SessionHelper;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Core.Application.MasterBE;

namespace LordeFen.Web.Pages.Pages.Common.Master.CountryMaster
{
    using CountryMaster = LordeFen.Core.Application.MasterBE.CountryMaster;

    /// <summary>
    /// Create Country
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring. The injected
        /// options are only passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public String CountryName { get; set; } = null!;
        [BindProperty]
        public string Nationality { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        private CountryMasterDB CountryDBObject
        {
            get
            {
                return new CountryMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each read builds a new CommonCountryMaster over the same connection options.
        /// </summary>
        public CommonCountryMaster _CommonCountryMaster
        {
            get
            {
                return new CommonCountryMaster(strConnectionString);
            }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            // If any step throws, the error is logged and the remaining steps are skipped. For
            // example, a failure in SetScreenTitle leaves AllowCreate false, so every post is then
            // refused.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.CountryMaster, strConnectionString);
                GetPermission();
                // Convert.ToInt32 on a missing query value (a null string) gives 0. A non-numeric
                // value throws and is caught below.
                hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }


        private void GetPermission()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Create);

            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Update);

            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.CountryMaster, PermissionType.Delete);
        }
        public void OnGet()
        {
        }
        /// <summary>
        /// Onpost
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                // Permission is checked before any data call. The refusal is shown on the same
                // page instead of redirecting.
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create";
                    return Page();
                }
                await CreateCountry();

            }
            catch (Exception emp)
            {
                // Any exception from the save, including one from the data layer, is logged and
                // reported with a generic message.
                Log.Error(emp, emp.Message);

                TempData["ErrorMessage"] = "Error on loading data";

            }

            return Page();
        }
        /// <summary>
        /// CreateCountry
        /// </summary>
        /// <returns></returns>
        public async Task CreateCountry()
        {
            // Id is never assigned and IsObsolete is forced to false. The bound IsObsolete field
            // therefore has no effect, and CommonCountryMaster's Id test sees the entity's default
            // value.
            CountryMaster CountryMasterData = new CountryMaster();
            CountryMasterData.Title = CountryName;
            CountryMasterData.Nationality = Nationality;
            CountryMasterData.CreatedBy = SecuritySession.UserProfile.UserId;
            CountryMasterData.IsObsolete = false;
            CountryMasterData.OrgId = SecuritySession.UserProfile.OrgId;
            IDictionary<string, string> DataResult = null;
            DataResult = await _CommonCountryMaster.CreateOrUpdateCountry(CountryMasterData);
            if (DataResult != null)
            {
                // Id "1" marks success: the message goes to TempData and SetClear empties the
                // inputs for the next entry. Id "2" keeps the typed values so the user can correct
                // them.
                if (DataResult["Id"].ToString() == "1")
                {
                    TempData["Message"] = DataResult["Tempvalue"].ToString();
                    SetClear();
                }
                if (DataResult["Id"].ToString() == "2")
                {
                    TempData["ErrorMessage"] = DataResult["Tempvalue"].ToString();
                }
            }
        }
        /// <summary>
        /// SetClear
        /// </summary>
        private void SetClear()
        {
            CountryName = "";
            Nationality = "";
        }
    }
}
