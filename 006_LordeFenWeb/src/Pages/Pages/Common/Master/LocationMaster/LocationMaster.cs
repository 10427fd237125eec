/*
 * Backs a Razor Pages screen that lists location master records with search filters and main/sub
 * group dropdowns. CommonLocationMaster runs SQL through clConn to build SelectListItem lists,
 * scoped to the signed-in user's organisation from SecuritySession. It also reads the
 * licensed-location flag from the system configuration. IndexModel sets its connection string,
 * screen title and permission flags in its constructor. Each GET or POST then runs
 * SearchGridViewDataBind, which queries LocationMasterDB with the bound filter values and refills
 * both dropdown lists. A separate GET handler returns sub groups for a chosen main group as JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Web.Pages;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.Common.Master.LocationMaster
{
    /// <summary>
    /// Lookup helper that keeps no data between calls apart from the connection string options it
    /// is built with.
    /// </summary>
    public class CommonLocationMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public CommonLocationMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each read builds a new clConn, so a single query method below creates one instance for
        /// the query and one for each parameter it adds.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public SecurityDB SecurityServiceClient
        {
            get
            {
                return new SecurityDB(strConnectionString);
            }
        }

        /// <summary>
        /// Runs the country query with IsObsolete fixed to false and the user's OrgId; includeId is
        /// not passed to the query.
        /// </summary>
        public async Task<List<SelectListItem>> LoadCountry(int includeId)
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadCountry;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }

        public async Task<List<SelectListItem>> LoadStates(int includeId)
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadStates;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }

        /// <summary>
        /// CountryId is an int, so appending it yields only digits. A value of 5 gives the stored
        /// query text followed by "5 order by Title".
        /// </summary>
        public async Task<List<SelectListItem>> LoadStatesByCountyId(int CountryId)
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadStates_ById + CountryId + " order by Title";
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }
        /// <summary>
        /// Unlike the sibling methods, the obsolete flag here is sent with SqlDbType.Int, and its
        /// value is still the text "False".
        /// </summary>
        public async Task<List<SelectListItem>> LoadLocationMainGroup()
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadLocationMainGroup;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }

        public async Task<List<SelectListItem>> LoadLocationSubGroup(int includeId)
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadLocationSubGroup;
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }
        /// <summary>
        /// Fills the sub group dropdown for one main group. The id is appended to the query text
        /// the same way as in LoadStatesByCountyId.
        /// </summary>
        public async Task<List<SelectListItem>> LoadLocationSubGroupById(int LocationMainGroupId)
        {
            bool isObsolete = false;
            string sqlstr = Queries.Common_LoadLocationSubGroup_ById + LocationMainGroupId + " order by Title";
            return (await clConnObj.ExecuteSQLAsync<SelectListItem>(sqlstr, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                )).ToList();
        }
        /// <summary>
        /// Returns true only when the configuration data set passes CheckDsIsNull and its first
        /// row's IsLicencedLocation text converts to true. Any exception, including a value
        /// Convert.ToBoolean cannot parse, is logged and yields false.
        /// </summary>
        public async Task<bool> GetLicensedLocation()
        {
            bool IsLicencedLocation = false;
            try
            {
                DataSet _ds = await SecurityServiceClient.GetSystemConfiguration(LordeFen.Core.Common.Common.CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(_ds))
                {
                    IsLicencedLocation = Convert.ToBoolean(_ds.Tables[0].Rows[0]["IsLicencedLocation"].ToString());
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return IsLicencedLocation;
        }
    }
    /// <summary>
    /// Page model for the location master list. The bound properties carry the search filters and
    /// the dropdown data between the form and the handlers.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string ScreenName { get; set; }
        /// <summary>
        /// The private setter keeps the value set from the query string in the constructor.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string LocationName { get; set; }

        [BindProperty]
        public string LocationMainGroupName { get; set; }

        [BindProperty]
        public string LocationSubGroupName { get; set; }

        [BindProperty]
        public List<SelectListItem> _LocationSubGroupList { get; set; }
        [BindProperty]
        public List<SelectListItem> _LocationMainGroupList { get; set; }

        [BindProperty]
        public int LocationId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public int LocationMainGroupId { get; set; }
        [BindProperty]
        public int LocationSubGroupId { get; set; }
        [BindProperty]
        public List<LordeFen.Core.Application.MasterBE.LocationMaster> _LocationMasterList { get; set; }
        /// <summary>
        /// strConnectionString must be set first, because SetScreenTitle and every later database
        /// helper use it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.LocationMaster, strConnectionString);
            // A missing hdnNavId casts to a null string, which Convert.ToInt32 turns into 0.
            // Non-numeric text throws during construction.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            GetPermission();
        }
        /// <summary>
        /// Builds a new CommonLocationMaster on every access, so no lookup state is carried between
        /// calls.
        /// </summary>
        private CommonLocationMaster CommonObj
        {
            get
            {
                return new CommonLocationMaster(strConnectionString);
            }
        }
        public LocationMainGroupMasterDB LocationSubGroupDBObject
        {
            get
            {
                return new LocationMainGroupMasterDB(strConnectionString);
            }
        }
        /// <summary>
        /// Each flag is checked separately against the LocationMaster task, so a user may, for
        /// example, be allowed to create but not delete.
        /// </summary>
        void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Save);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.LocationMaster, PermissionType.Delete);
        }
        /// <summary>
        /// On first load the filters are unbound, so the search runs with empty Code and
        /// LocationName, IsObsolete false and both group ids 0.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadLocationMainGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Posting the search form rebinds the filters and rebuilds the grid and dropdowns. Errors
        /// are logged and surfaced through TempData rather than failing the page.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            try
            {
                await SearchGridViewDataBind();
                await LoadLocationMainGroup();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["Message"] = "Error on loading data";
            }
            return Page();
        }
        private async Task LoadLocationMainGroup()
        {
            _LocationMainGroupList = await CommonObj.LoadLocationMainGroup();
        }
        /// <summary>
        /// Razor Pages routes a GET with handler=LocationGroupMaster here. It also fills
        /// _LocationSubGroupList so that the server-side search can reuse it.
        /// </summary>
        public async Task<JsonResult> OnGetLocationGroupMaster(int LocationMainGroupId)
        {
            _LocationSubGroupList = await CommonObj.LoadLocationSubGroupById(LocationMainGroupId);
            return new JsonResult(_LocationSubGroupList);

        }
        /// <summary>
        /// Builds the search criteria from the bound filters, loads the matching locations and
        /// refreshes the dropdowns so the form redisplays with its current choices.
        /// </summary>
        private async Task SearchGridViewDataBind()
        {
            LocationMasterDB locationMasterDB = new LocationMasterDB(strConnectionString);
            LordeFen.Core.Application.MasterBE.LocationMaster LocationMaster = new LordeFen.Core.Application.MasterBE.LocationMaster();
            // Null text filters become empty strings before they are copied into the criteria
            // object.
            if (Code == null)
            {
                Code = "";
            }
            if (LocationName == null)
            {
                LocationName = "";
            }
            LocationMaster.Code = Code;
            LocationMaster.Title = LocationName;
            LocationMaster.IsObsolete = IsObsolete;
            // OrgId goes through its string form into a short, so an OrgId outside the short range
            // throws. The handlers catch this and report "Error on loading data".
            LocationMaster.OrgId = short.Parse(SecuritySession.UserProfile.OrgId.ToString());
            // Zero or negative group ids are both sent as 0.
            if (LocationMainGroupId > 0)
            {
                LocationMaster.LocationMainGroupId = LocationMainGroupId;
            }
            else
            {
                LocationMaster.LocationMainGroupId = 0;
            }
            if (LocationSubGroupId > 0)
            {
                LocationMaster.LocationSubGroupId = LocationSubGroupId;
            }
            else
            {
                LocationMaster.LocationSubGroupId = 0;
            }
            // If the query returns null, _LocationMasterList keeps whatever value it already had.
            List<LordeFen.Core.Application.MasterBE.LocationMaster> _LocationMasterVar = await locationMasterDB.GetLocationMasterList(LocationMaster, true);
            if (_LocationMasterVar != null)
            {
                // Only rows whose IsObsolete matches the checkbox are kept. With the box unticked,
                // for example, obsolete rows are dropped even if the query returned them.
                _LocationMasterList = _LocationMasterVar.Where(x => x.IsObsolete == IsObsolete).ToList();
            }
            await LoadLocationMainGroup();
            // Reuses the JSON handler for its side effect of loading the sub groups for the
            // selected main group. The returned JsonResult is discarded.
            await OnGetLocationGroupMaster(LocationMainGroupId);
        }
        /// <summary>
        /// Holds main and sub group names and ids, with the ids kept as strings.
        /// </summary>
        public class GetSelectList
        {
            public string LocationMainGroupName { get; set; }
            public string LocationMainGroupId { get; set; }
            public string LocationSubGroupName { get; set; }
            public string LocationSubGroupId { get; set; }
        }
    }
}
