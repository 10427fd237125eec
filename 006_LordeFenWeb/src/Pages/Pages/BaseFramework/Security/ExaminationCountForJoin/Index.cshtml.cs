/*
 * A Razor page model for comparing examination join counts. The user picks a round group, and
 * optionally a sub-location and a round, and the page then loads two stored-procedure result sets.
 * OnGet fills the round group and sub-location dropdowns. OnGetBindRound returns the rounds for a
 * chosen sub-location as JSON. OnPost checks that a round group was chosen, runs
 * GetSubLocationAsync and then GetEmployeeAsync, and rebuilds the dropdowns before re-rendering.
 * Both loaders write the shared DetailDiv flag, so the later call decides its final value.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.ExaminationCountForJoin
{
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options. Every database helper built by clConnObj and commonFunction uses it.
        /// </summary>
        readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly Microsoft.Extensions.Configuration.IConfiguration Configuration;
        public bool AllowCreate { get; set; }
        
        [BindProperty]
        public int RoundGroupId { get; set; } = 0;
        
        [BindProperty]
        public List<SelectListItem> ddlRoundGroup { get; set; } = new List<SelectListItem>();

        [BindProperty]
        public int SublocationId { get; set; } = 0;
        [BindProperty]
        public List<SelectListItem> ddlSublocation { get; set; } = new List<SelectListItem>();

        /// <summary>
        /// A value of 0 means no round was chosen; GetEmployeeAsync then sends 0 to the stored
        /// procedure.
        /// </summary>
        [BindProperty,Required]        
        public int RoundId { get; set; } = 0;

        [BindProperty,Required]
        public List<SelectListItem> ddlRound { get; set; } = new List<SelectListItem>();

        /// <summary>
        /// Holds the join-count comparison from pCompareExaminationJoinCount.
        /// </summary>
        [BindProperty]
        public DataSet dtDataList1 { get; set; } = new DataSet();

        /// <summary>
        /// Holds the groupwise setup list from pGetSetupListGroupwise.
        /// </summary>
        [BindProperty]
        public DataSet dtDataList2 { get; set; } = new DataSet();

        /// <summary>
        /// Set to true when either loader gets rows, and to false when a loader gets a null
        /// DataSet.
        /// </summary>
        [BindProperty]
        public bool DetailDiv { get; set; } = false;

        /// <summary>
        /// Any exception here is logged and swallowed, so the page can still be built with
        /// ScreenName or the connection string left unset.
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> _appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.ExaminationCountForJoin, strConnectionString).ToString();
                Configuration = configuration;
                GetPermission();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each read creates a new clConn, so no connection object is shared between queries.
        /// </summary>
        public clConn clConnObj
        {
            get
            {

                return new clConn(strConnectionString);
            }
        }

        public CommonFunction commonFunction
        {
            get
            {

                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public void GetPermission()
        {
            // Sets AllowCreate from the Create permission on this screen's task.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.ExaminationCountForJoin, PermissionType.Create); //Allow for Create Menu Button
        }

        #region "On Page Load"

        public async Task OnGet()
        {
            try
            {
                ddlRoundGroup = await BindDropDownRoundGroupList();

                int ParentId = 2; // SubLocationHaving OneLevelParentID =2 of Exam
                ddlSublocation = await commonFunction.GetLocationDropDownList(ParentId);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            int ParentIdt = 2; //SubLocationHaving OneLevelParentID =2 of Exam
            // This lookup runs outside the try block, so an exception here is not caught by this
            // handler.
            List<SelectListItem> Result = await commonFunction.GetLocationDropDownList(ParentIdt);

            try
            {
                // The round group is the only required input. Without it, the dropdowns are
                // refilled and the page returns before any query runs.
                if (RoundGroupId <= 0)
                {
                    TempData["ErrorMessage"] = "Select Round Group";
                    ddlRoundGroup = await BindDropDownRoundGroupList();
                    ddlSublocation = Result;
                    // Rounds depend on the sub-location, so that list is only rebuilt once a
                    // sub-location is set.
                    if (SublocationId > 0)
                    {
                        ddlRound = await BindDropDownRoundList(SublocationId);
                    }
                    return Page();
                }
                
                // Each loader catches its own errors, so a failure in the first still lets the
                // second run. If the second gets a non-null but empty DataSet, DetailDiv keeps the
                // value the first one set. If the second gets null, DetailDiv becomes false even
                // when the first found rows.
                await GetSubLocationAsync();
                await GetEmployeeAsync();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
            // Reached after a successful load and after a caught error, so the page always comes
            // back with its dropdowns filled.
            ddlRoundGroup = await BindDropDownRoundGroupList();
            ddlSublocation = Result;
            if (SublocationId > 0)
            {
                ddlRound = await BindDropDownRoundList(SublocationId);
            }
            return Page();
        }
        #endregion

        private async Task GetSubLocationAsync()
        {

            try
            {
                DataSet Result = await clConnObj.getDataSetAsync("sExamination.pGetSetupListGroupwise", CommandType.StoredProcedure
                    , new[] { clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(RoundGroupId)) }
                    );
                // A non-null DataSet with no tables or no rows leaves dtDataList2 and DetailDiv as
                // they were; on a new request that is the empty default DataSet and false.
                if (Result != null)
                {
                    if (Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                    {
                        dtDataList2 = Result;
                        DetailDiv = true;
                    }
                }
                else
                {
                    dtDataList2 = null;
                    DetailDiv = false;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }
        private async Task GetEmployeeAsync()
        {

            try
            {
                // Any RoundId that is not positive is sent as 0. For example, RoundId -3 leaves
                // tempRoundId at 0.
                int tempRoundId = 0;
                if (LordeFen.Core.Common.Common.CheckNullInt(RoundId) > 0)
                {
                    tempRoundId = LordeFen.Core.Common.Common.CheckNullInt(RoundId);
                }

                // The round is passed as a string of tempRoundId, while the round group goes
                // through CheckNullInt.
                DataSet Result = await clConnObj.getDataSetAsync("sExamination.pCompareExaminationJoinCount", CommandType.StoredProcedure
                    , new[] { clConnObj.GetSqlParam("@rRoundId", SqlDbType.Int, tempRoundId.ToString()), clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, LordeFen.Core.Common.Common.CheckNullInt(RoundGroupId)) }
                    );
                if (Result != null)
                {
                    if (Result.Tables.Count > 0 && Result.Tables[0].Rows.Count > 0)
                    {
                        dtDataList1 = Result;
                        DetailDiv = true;
                    }
                }
                else
                {
                    dtDataList1 = null;
                    DetailDiv = false;
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Loading";
            }
        }

        public async Task<List<SelectListItem>> BindDropDownRoundGroupList()
        {
            try
            {
                // The query is limited to round groups that are not obsolete and belong to the
                // signed-in user's organisation.
                bool rIsObsolete = false;

                StringBuilder StrSql = new(Queries.uDropDownRoundGroup);

                IEnumerable<SelectListItem> ddlItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSql.ToString(), CommandType.Text, new[] {
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()) }
                        );

                return ddlItems.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Callers assign this null straight to the dropdown property.
                return null;
            }
        }

        /// <summary>
        /// A GET handler for the round dropdown. For a sub-location id of 0 or less it returns
        /// ddlRound unchanged, which is its initial empty list unless something else filled it. On
        /// an error it returns null instead of JSON.
        /// </summary>
        public async Task<JsonResult> OnGetBindRound(int SubLocationIdTemp)
        {

            try
            {
                if (SubLocationIdTemp > 0)
                {
                    ddlRound = new List<SelectListItem>();
                    ddlRound = await BindDropDownRoundList(SubLocationIdTemp);
                }
                return new JsonResult(ddlRound);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Shared by OnPost and OnGetBindRound. It returns null on any error, which callers then
        /// hold as their dropdown list.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownRoundList(int SubLocationIdNew)
        {
            try
            {
                bool rIsObsolete = false;

                StringBuilder StrSql = new(Queries.uDropDownRound);

                IEnumerable<SelectListItem> ddlItems = await clConnObj.ExecuteSQLAsync<SelectListItem>(StrSql.ToString(), CommandType.Text, new[] {
                        
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.BigInt,CheckNullInt(SubLocationIdNew))
                    }
                        );

                return ddlItems.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
    }
}
