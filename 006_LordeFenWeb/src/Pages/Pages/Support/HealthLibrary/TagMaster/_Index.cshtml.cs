/*
 * Lists the health library tags of the signed-in user's organization, optionally filtered by a
 * code and a title search. The constructor resolves the connection string, the screen title, a
 * navigation id from the query string and the create permission. GET and POST both run
 * GetTypeMaster. It passes the search fields and the session organization to
 * HealthLibraryDB.GetTagMasterList and stores the rows in _HealthLibraryMaster for the page to
 * render.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Web;
using LordeFen.Core.Framework;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.TagMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster> _HealthLibraryMaster { get; set; }
        public LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.HealthLibrary.TagMaster, strConnectionString);
                // This runs before GetPermission, so if the conversion throws, the exception is
                // only logged and AllowCreate stays false for the request.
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
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.HealthLibrary.TagMaster, BaseFrameworkBE.PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// On a GET the search properties are not bound, because BindProperty binds only on POST
        /// unless SupportsGet is set. The list is therefore requested with null Code and Title.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetTypeMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Posting the search form binds both search fields and reloads the list with them. It
        /// re-renders instead of redirecting, so the entered search terms stay in their boxes.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetTypeMaster();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Errors are caught here with their own message, so the calling handlers carry on
        /// normally. On failure _HealthLibraryMaster keeps its earlier value, which on a GET is
        /// null.
        /// </summary>
        private async Task GetTypeMaster()
        {
            try
            {
                LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB HealthLibraryMasterDB = new LordeFen.Infrastructure.Business.Support.OtherDA.HealthLibraryDB(strConnectionString);
                LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster HealthLibraryMaster = new LordeFen.Core.Business.Support.OtherBE.HealthLibraryMaster();

                HealthLibraryMaster.Code = SearchCodeDescription;
                HealthLibraryMaster.Title = SearchDescriptionValue;
                // The organization is taken from the session, not the form. An OrgId above 32767
                // makes Convert.ToInt16 throw into the catch below.
                HealthLibraryMaster.OrgId = Convert.ToInt16(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString());

                _HealthLibraryMaster = await HealthLibraryMasterDB.GetTagMasterList(HealthLibraryMaster);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Loading Data";
            }
        }
    }
}
