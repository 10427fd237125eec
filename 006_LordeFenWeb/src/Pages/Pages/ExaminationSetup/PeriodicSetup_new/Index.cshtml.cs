/*
 * Loads a filtered list of examination setup groups for the signed-in user's organisation and
 * keeps it both in the examination session and in a bound property for the page. GET and POST both
 * go through GetSetupList. GetSetupList builds stored-procedure parameters from the posted Setup
 * filter, the bound Code and ClosedId, and the session OrgId, then refills the drop-down lists.
 * The constructor resolves the connection string, sets the title and the create permission, and
 * fills the drop-downs before any handler runs. PeriodicSetup_newCommon supplies lookup queries
 * over non-obsolete rows for the drop-downs.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Configuration;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Web.Controllers;
using static LordeFen.Web.Pages.Pages.Common.CommonFunction;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Localization;
using LordeFen.Infrastructure.Framework;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.PeriodicSetup_new
{
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Overwritten in the constructor with the value from getconnectionstring(Configuration),
        /// so the helper properties below use that value rather than the injected options passed to
        /// the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string Code { get; set; }
        [BindProperty]
        public string RoundNumber { get; set; }
        [BindProperty]
        public int ClosedId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlClosed { get; set; }
        [BindProperty]
        public int SetupGroupId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSetupGroup { get; set; }
        [BindProperty]
        public int MainTypeGroupId { get; set; }
        [BindProperty]
        public int MainTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlMainTypeGroup { get; set; }
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlSubLocation { get; set; }

        [BindProperty]
        public List<Setup> _SetupDataList { get; set; }

        /// <summary>
        /// Set only in the constructor from the "hdnNavId" query-string value; the private setter
        /// keeps model binding and handlers from changing it.
        /// </summary>
        public int? hdnNavId { get; private set; }

        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public IConfiguration Configuration { get; }

        public Microsoft.Extensions.Localization.IStringLocalizer<SharedResources> _localizer { get; set; }

        /// <summary>
        /// Each read builds a new instance, so no state is carried between calls through this
        /// property or the three below.
        /// </summary>
        public CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, Configuration); }
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public PeriodicSetup_newCommon _common
        {
            get { return new PeriodicSetup_newCommon(strConnectionString); }
        }
        public CommonController _commonController
        {
            get { return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env); }
        }

        public IndexModel(Microsoft.Extensions.Localization.IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed. Because _localizer and env are assigned
            // last, a failure in an earlier step leaves them unset.
            try
            {
                Configuration = configuration;
                this.strConnectionString = getconnectionstring(Configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, strConnectionString);
                GetPermission();
                FillDropDown();
                ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                this._localizer = localizer;
                this.env = _env;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Only AllowCreate is assigned, so AllowEdit and AllowDelete keep their default of false.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.CanCreate);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task OnGet(Setup setupObject, int closed, string RoundNumber)
        {
            try
            {
                // Forces @rIsClosed to -1 on every GET, whatever the user chose before; on POST,
                // ClosedId comes from model binding instead.
                ClosedId = -1;
                // The session copy is replaced on each load, and the bound list points to that
                // same list.
                SessionHelper.ExaminationSession.SetupList = await GetSetupList(setupObject, RoundNumber);
                _SetupDataList = SessionHelper.ExaminationSession.SetupList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Returns Page() even when loading fails; the user then sees the TempData error with
        /// whatever lists were filled.
        /// </summary>
        public async Task<IActionResult> OnPost(Setup setupObject, int closed, string RoundNumber)
        {
            try
            {
                SessionHelper.ExaminationSession.SetupList = await GetSetupList(setupObject, RoundNumber);
                _SetupDataList = SessionHelper.ExaminationSession.SetupList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // GetSetupList has already called FillDropDown, so this is a second refill after
            // loading.
            await FillDropDown();
            return Page();
        }
        private async Task<List<Setup>> GetSetupList(Setup setupObject, string RoundNumber)
        {
            // Stays empty when the query or the parameter building throws, so callers get an empty
            // list rather than an exception.
            List<Setup> setupObjects = new List<Setup>();
            try
            {
                var _customMapping = new Dictionary<string, string>()
                {
                    {"SetupGroup","SetupGroupName"},
                    {"MainType", "MainTypeName" },
                    {"SetupGroupType", "SetupCode" },
                    {"LocationName", "DepartmentName" },
                    {"IsClosed", "Isclose" },
                    {"SetupName", "Remark"}
                };
                // Pairs names between the result set and Setup properties, for example SetupGroup
                // with SetupGroupName and IsClosed with Isclose.
                clConnObj.customMapper<Setup>(_customMapping);

                // Code feeds @rRoundNumber and RoundNumber feeds @rTitle. For example, Code "12"
                // sends 12, and an empty Code sends null. A non-numeric Code makes int.Parse
                // throw; the catch below handles it and the method returns an empty list. A null
                // RoundNumber is sent as an empty title.
                var setupobjs = await clConnObj.ExecuteSQLAsync<Setup>("[sExamination].[pSetupGroupMasterGetAll]",
                 CommandType.StoredProcedure,
                 new SqlParameter[] {
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, setupObject.Id.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),

                    string.IsNullOrEmpty(Code)  ? clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, (string)null) : clConnObj.GetSqlParam("@rRoundNumber", SqlDbType.Int, int.Parse(Code.ToString())),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,RoundNumber ?? ""),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, setupObject.MainTypeId),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, setupObject.SetupGroupId),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,setupObject.StoreLocationId),
                    clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Int,ClosedId),
                 });
                // Materialises the query result so the list can be stored in the session.
                setupObjects = setupobjs.ToList();
            }

            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The error is recorded here and not rethrown, so the catch blocks in OnGet and
                // OnPost only see failures outside this method.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Runs in both the success and the failure path, so the drop-downs are populated even
            // when the list is empty.
            await FillDropDown();
            return setupObjects;
        }
        /// <summary>
        /// Rebuilds all three bound lists from the database on each call.
        /// </summary>
        public async Task FillDropDown()
        {
            // Runs synchronously: the helper blocks on .Result inside its query.
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            var subLocation = 2;
            // The value 2 is passed unchanged to the shared location lookup.
            ddlSubLocation = await commonFunction.GetLocationDropDownList(subLocation);

            // Passes false and the literal "0,2" to the controller lookup.
            ddlMainTypeGroup = await _commonController.ExaminationMainTypeMasterGet(false, "0,2");
            // Resets MainTypeGroupId to 1 on every fill, overriding any posted value.
            MainTypeGroupId = 1;
        }
    }

    /// <summary>
    /// Lookup queries for the drop-downs. Each method opens its own clConn and returns Id/Title
    /// rows as SelectListItem objects.
    /// </summary>
    public class PeriodicSetup_newCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public PeriodicSetup_newCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on each access, as in IndexModel.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Blocks on .Result instead of awaiting, so the calling thread waits for the query.
        /// </summary>
        public List<SelectListItem> BindProcessTypeDropDownList()
        {
            bool IsObsolete = false;
            // IsObsolete is always false, sent as the string "False" for a bit parameter. The
            // query only returns active rows and is not limited by organisation.
            string strQry = @"select Id as [Id],title as [Title] from tMainType where IsObsolete=@rIsObsolete";
            var prolst = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry,
             CommandType.Text,
             new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString())
             }).Result;
            return prolst.ToList();
        }
        public List<SelectListItem> BindSetupGroupDropDownList()
        {
            bool IsObsolete = false;
            // MainTypeId is fixed to 1, and OrgId comes from the session profile, so each user
            // only sees their own organisation's groups.
            string strQry = @"select id as [Id],title as [Title] from tSetupGroup where IsObsolete=@rIsObsolete and MainTypeId=@rMainTypeId and orgid=@rOrgId";
            var list = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry,
             CommandType.Text,
             new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,1),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
             }).Result;
            return list.ToList();
        }
        /// <summary>
        /// Reads every non-obsolete setup group type, with no organisation or main-type filter.
        /// </summary>
        public List<SelectListItem> BindSetupGroupTypeDropDownList()
        {
            bool IsObsolete = false;
            string strQry = @"select id as [Id],title as [Title] from tSetupGroupType where IsObsolete=@rIsObsolete";
            var list = clConnObj.ExecuteSQLAsync<SelectListItem>(strQry,
             CommandType.Text,
             new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
             }).Result;
            return list.ToList();
        }
        /// <summary>
        /// Runs the same query as BindSetupGroupDropDownList but awaits it instead of blocking.
        /// </summary>
        public async Task<List<SelectListItem>> BindSetupGroupDropDownListforemployee()
        {
            bool IsObsolete = false;
            string strQry = @"select id as [Id],title as [Title] from tSetupGroup where IsObsolete=@rIsObsolete and MainTypeId=@rMainTypeId and orgid=@rOrgId";
            var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(strQry,
             CommandType.Text,
             new SqlParameter[] {
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int,1),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
             });
            return list.ToList();
        }
    }
}
