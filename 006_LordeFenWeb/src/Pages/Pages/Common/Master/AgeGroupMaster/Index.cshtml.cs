/*
 * Lists the organisation's age groups, optionally filtered by the bound search code and
 * description. Both OnGet and OnPost run the same two steps in the same order. GetAgeGroupData
 * first queries the database and writes the result into the shared
 * CommonSession.AgeGroupMasterDataCheckList. AvailableAgeGroupGridViewDataBind then copies that
 * session list into _AgeGroupDataList, which the page renders. Because the two steps communicate
 * only through the session list, the grid shows whatever that list holds when the second step
 * runs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.AgeGroupMaster;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.AgeGroupMaster
{
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string SearchCodeDescription { get; set; }
        [BindProperty]
        public string SearchDescriptionValue { get; set; }
        [BindProperty]
        public int SearchAgeGroupId { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.AgeGroupMaster>? _AgeGroupDataList { get; set; }

        /// <summary>
        /// Sets the connection string, title, hdnNavId and create permission for every request. A
        /// failure is logged only, and AllowCreate then stays false.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                ScreenName = this.SetScreenTitle(CommonScreenId.Master.AgeGroupMaster, this.strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this.GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        void GetPermission()
        {

            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Common.AgeGroupMaster, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// On a plain GET the search properties are unbound and null, so the query sends no code or
        /// name filter.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await GetAgeGroupData();
                await AvailableAgeGroupGridViewDataBind();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error On Loding";
                Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Posting the search form binds SearchCodeDescription and SearchDescriptionValue, then
        /// reruns the same load as OnGet and renders the page rather than redirecting.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                await GetAgeGroupData();
                await AvailableAgeGroupGridViewDataBind();
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error On Loding";
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        private async Task GetAgeGroupData()
        {
            try
            {
                AgeGroupMasterDB AgeGroupMasterDB = new AgeGroupMasterDB(strConnectionString);
                LordeFen.Core.Application.MasterBE.AgeGroupMaster ObjAgeGroupMaster = new LordeFen.Core.Application.MasterBE.AgeGroupMaster();
                // The code and name filters go out with IsWildCardSearch set. The organisation id
                // is parsed as Int16, so any id outside that range throws and lands in the catch
                // below.
                ObjAgeGroupMaster.Code = SearchCodeDescription;
                ObjAgeGroupMaster.Name = SearchDescriptionValue;
                ObjAgeGroupMaster.IsWildCardSearch = true;
                ObjAgeGroupMaster.OrgId = (int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());

                // This overwrites the same session list that the Create and Update pages use for
                // their overlap checks.
                LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList = await AgeGroupMasterDB.GetAgeGroupMaster(ObjAgeGroupMaster.OrgId, ObjAgeGroupMaster);

            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error On Loding";
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Fills the grid list. When the session list is already set, which it is after a
        /// successful GetAgeGroupData, the grid uses it directly. Otherwise it runs an unfiltered
        /// query for the organisation.
        /// </summary>
        public async Task AvailableAgeGroupGridViewDataBind()
        {
            try
            {
                AgeGroupMasterDB AgeGropuMasterDB = new AgeGroupMasterDB(this.strConnectionString);
                if (LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList == null)
                {

                    List<LordeFen.Core.Application.MasterBE.AgeGroupMaster>? _AgeGroupDataList = await AgeGropuMasterDB.GetAgeGroupMaster((int)Int16.Parse(SecuritySession.UserProfile.OrgId.ToString()), new LordeFen.Core.Application.MasterBE.AgeGroupMaster());
                    if (this._AgeGroupDataList != null)
                        this._AgeGroupDataList = _AgeGroupDataList;
                }
                else
                {
                    // This assigns the session list itself, so the grid and the session share one
                    // list instance.
                    this._AgeGroupDataList = LordeFen.SessionHelper.CommonSession.AgeGroupMasterDataCheckList;
                }



            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error On Loding";
                Log.Error(ex, ex.Message);
            }
        }

    }
}
