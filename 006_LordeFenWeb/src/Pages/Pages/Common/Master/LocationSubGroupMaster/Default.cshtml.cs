/*
 * Razor page model that searches and lists location sub groups by code, name and main group. The
 * constructor gets the connection options, the screen title and the hdnNavId query value, then
 * reads the Create, Update and Delete permissions. GET and POST run the same two steps in order:
 * the grid search, then loading the main group dropdown. On POST the filter fields come from the
 * bound form. On GET they are unbound, so the search runs with an empty code, an empty name and
 * main group 0. Any exception is logged, and a generic text is put in TempData["Message"].
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using LordeFen.Infrastructure.Helper;
using System.Collections.Generic;
using LordeFen.Infrastructure.Application.MasterBL;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Common.Master.LocationSubGroupMaster
{
    public class IndexModel : MasterPageModel
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        #region Variable Sections
        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }
        public String ScreenName { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string LocationSubGroupName { get; set; }
        [BindProperty]
        public List<SelectListItem> _LocationMainGroupList { get; set; }
        [BindProperty]
        public int LocationMainGroupId { get; set; }
        [BindProperty]
        public string LocationMainGroup { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.LocationSubGroupMaster> _LocationSubGroupList { get; set; }
        #endregion

        #region Class Section
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)CommonScreenId.Master.LocationSubGroupMaster, strConnectionString);
            // A missing hdnNavId converts to 0; non-numeric text throws inside the constructor.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        private CommonLocationSubGroupMaster CommonObj { get { return new CommonLocationSubGroupMaster(strConnectionString); } }
        /// <summary>
        /// Each read creates a new DB object from the current options.
        /// </summary>
        public LocationMainGroupMasterDB LocationSubGroupDBObject
        {
            get { return new LocationMainGroupMasterDB(strConnectionString); }
        }
        #endregion

        #region Method Section
        private void GetPermission()
        {


            // Each flag is checked against the same task id with a different permission type.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationSubGroupMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationSubGroupMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Common.LocationSubGroupMaster, PermissionType.Delete);
        }
        #endregion
        #region Page Execution Section
        public async Task OnGet()
        {
            try
            {
                // On GET, bound properties are not filled from the request, so the search sees
                // null filters, which SearchGridViewDataBind turns into empty values.
                await SearchGridViewDataBind();
                // If the search throws, this line is skipped and the dropdown list stays unset.
                await LoadLocationMainGroup();
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                TempData["Message"] = "Error on loading data";

            }
        }
        #endregion
        #region Button Click Event Section

        public async Task<ActionResult> OnPost()
        {
            try
            {
                // On POST the filter values typed into the form are bound before the search runs.
                await SearchGridViewDataBind();
                await LoadLocationMainGroup();
            }
            catch (Exception exception)
            {
                Serilog.Log.Error(exception, exception.Message);
                TempData["Message"] = "Error on loading data";

            }
            return Page();
        }
        #endregion
        private async Task LoadLocationMainGroup()
        {    
            _LocationMainGroupList = await CommonObj.LoadLocationMainGroup();
        }
        private async Task SearchGridViewDataBind()
        {
            // This method builds its own DB object instead of using the LocationSubGroupDBObject
            // property.
            LocationMainGroupMasterDB oLocationSubGroupDB = new LocationMainGroupMasterDB(strConnectionString);
            LordeFen.Core.Application.MasterBE.LocationSubGroupMaster oLocationSubGroupBE = new LordeFen.Core.Application.MasterBE.LocationSubGroupMaster();
            // Null filters become empty strings, so the entity never carries null text. The bound
            // properties are also overwritten, so the redisplayed form shows empty boxes.
            if (Code == null)
            {
                Code = "";
            }
            if (LocationSubGroupName == null)
            {
                LocationSubGroupName = "";
            }
            oLocationSubGroupBE.Code = Code;
            oLocationSubGroupBE.Title = LocationSubGroupName;
            // OrgId goes through its string form into Int16; values outside the Int16 range throw.
            oLocationSubGroupBE.OrgId = Int16.Parse(SecuritySession.UserProfile.OrgId.ToString());
            // Any non-positive id, such as -1, is sent as 0.
            if (LocationMainGroupId > 0)
            {
                oLocationSubGroupBE.LocationMainGroupId = LocationMainGroupId;
            }
            else
            {
                oLocationSubGroupBE.LocationMainGroupId = 0;
            }
            var _LocationSubGroup = await oLocationSubGroupDB.GetLocationSubGroupMasterDetail(oLocationSubGroupBE);
            // When the call returns null, _LocationSubGroupList keeps its current value, which is
            // null on a new request.
            if (_LocationSubGroup != null)
            {
                _LocationSubGroupList = _LocationSubGroup;
            }
        }
    
    }
}
