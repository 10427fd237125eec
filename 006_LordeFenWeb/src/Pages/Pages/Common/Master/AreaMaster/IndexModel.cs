/*
 * Backs the area list page. GET and POST both load the city filter dropdown and then run the same
 * search, so a POST only re-queries with the bound Title and CityId. The search asks AreaMasterDB
 * for the session organisation's areas and maps each row into the nested GetSelectList type for
 * the grid. Connection options and the create, edit and delete flags are set up in the constructor
 * for the view.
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
using System.Linq;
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
using LordeFen.Infrastructure.Application.MasterBL;
#endregion
#endregion
namespace LordeFen.Web.Pages.Pages.Common.Master.AreaMaster
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Read from configuration in the constructor; each read of AreaDBObject or
        /// _AreaMasterCommon builds a new object from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public AreaMasterDB AreaDBObject
        {
            get
            {
                return new AreaMasterDB(strConnectionString);
            }
        }
        public AreaMasterCommon _AreaMasterCommon
        {
            get
            {
                return new AreaMasterCommon(strConnectionString);
            }
        }
        public string ScreenName { get; set; }

        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public List<SelectListItem> CityList { get; set; }
        [BindProperty]
        public string Title { get; set; }
        [BindProperty]
        public int CityId { get; set; }
        [BindProperty]
        public List<GetSelectList> AreaList { get; set; }
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {

            // Any failure is logged and ignored so the list can still render. hdnNavId is parsed
            // before GetPermission, so a value that fails to convert skips the permission lookup
            // and leaves all three flags false.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(CommonScreenId.Master.AreaMaster, strConnectionString);
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #region Security and Audit related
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
        /// <summary>
        /// GET shows the full list on first load: Title is null and CityId is 0 at this point, so
        /// OnSearchClick queries with an empty title and no city.
        /// </summary>
        public async Task OnGet()
        {
            CityList = await _AreaMasterCommon.LoadCity(0);
            await OnSearchClick();
        }
        /// <summary>
        /// Errors are logged and stored under the TempData key "Message"; the page is rendered
        /// either way.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                CityList = await _AreaMasterCommon.LoadCity(0);
                await OnSearchClick();
            }
            catch(Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        private async Task OnSearchClick()
        { 
            // A null Title becomes an empty string, so an empty filter box is passed to GetAreas
            // as "" rather than null.
            if (Title == null) { Title =""; }
            // Results are scoped by the session organisation id; CityId comes from the bound form
            // value.
            var t = await AreaDBObject.GetAreas(SecuritySession.UserProfile.OrgId, Title, CityId, 1);
            // Projects each result into GetSelectList, mapping Title to AreaName and CityTitle to
            // CityName for the view.
            AreaList = t.Select(m => new GetSelectList
            {
                AreaName = m.Title,
                AreaId = m.Id,
                CityName = m.CityTitle,
                CityId = m.CityId,
                IsObsolete = m.IsObsolete,
            }).ToList();
        }
        /// <summary>
        /// Flat row shape for the area grid, one instance per returned area.
        /// </summary>
        public class GetSelectList
        {   
            public string AreaName { get; set; }
            public int AreaId { get; set; }
            public string CityName { get; set; }
            public int CityId { get; set; }
            public bool IsObsolete { get; set; }

        }

    }
}
