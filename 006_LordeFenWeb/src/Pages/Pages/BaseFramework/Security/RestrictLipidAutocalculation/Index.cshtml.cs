/*
 * Runs a page where a user filters employees by examination type, store location and round, pages
 * through the matches, and sends the checked employees to a stored procedure. OnGet fills the
 * dropdowns and defaults the store location from the user's session. The round list is loaded by
 * LoadRound, either on a post or as JSON for the browser. Searching, saving and the "load more"
 * handler all copy their filters into the bound properties before calling GetEmployeeList, which
 * reads those properties and fills _list and EmployeeList. Each post handler rebuilds the
 * dropdowns first so the returned page can render them.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.RestrictLipidAutocalculation
{
    public class IndexModel : MasterPageModel
    {
        public bool AllowEdit = false;
        /// <summary>
        /// Set once per request by GetPermission in the constructor; OnPostSave refuses to write
        /// when it is false.
        /// </summary>
        public bool AllowCreate = false;

        /// <summary>
        /// Holds the value built by getconnectionstring from configuration, not the injected
        /// options; clConnObj and _commonController both read it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public string ScreenName { get; set; }

        [BindProperty]
        public List<SelectListItem>? ExaminationTypeList { get; set; }
        [BindProperty]
        public List<SelectListItem>? StoreLocationList { get; set; }
        [BindProperty]
        public List<SelectListItem>? RoundList { get; set; }
        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }

        [BindProperty]
        public int StoreLocationId { get; set; }

        [BindProperty]
        public int RoundId { get; set; }

        /// <summary>
        /// Paging and range values are kept as strings so GetEmployeeList can skip any that are
        /// null or empty instead of sending them to the procedure.
        /// </summary>
        [BindProperty]
        public string PageNumber { get; set; }

        [BindProperty]
        public string FromValue { get; set; }


        [BindProperty]
        public string ToValue { get; set; }

        [BindProperty]
        public string DisplayRecord { get; set; }

        /// <summary>
        /// Rows from the last employee query. The constructor and a successful save set it to null,
        /// so nothing reads it until GetEmployeeList has run again.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> _list { get; set; }

        [BindProperty]
        public int DisplayTotalCount { get; set; }

        [BindProperty]
        public EmployeeListViewModel? EmployeeList { get; set; }
        /// <summary>
        /// Passed unchanged as one nvarchar to the save procedure; the string's layout is whatever
        /// the page's client side posts.
        /// </summary>
        [BindProperty]
        public string? SelectedEmployeeIds { get; set; }


        /// <summary>
        /// Screen title and permission are resolved here, so each new page model reads them again
        /// from the session and database.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appset, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {



            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Security.RestrictLipidAutocalculation, _strConnectionString);
            GetPermission();
            _configuration = configuration;
            env = _env;
            _list = null;

        }

        /// <summary>
        /// Each access builds a new clConn from the stored connection strings, so callers share no
        /// connection state.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }

        }
        /// <summary>
        /// Built on each access with the same connection strings, context accessor, configuration
        /// and environment as this page.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Security.RestrictLipidAutocalculation, PermissionType.Allow);
        }


        public async Task OnGet()
        {
            await LoadDropDown();
            // Runs after the dropdowns load, so the store-location list is already filled when its
            // default value is taken from the user profile.
            StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
        }
        /// <summary>
        /// Examination types are limited to main type ids "0,8" and non-obsolete entries. Store
        /// locations are filtered by the signed-in user's organisation and user id.
        /// </summary>
        public async Task LoadDropDown()
        {
            Boolean IsObsolete = false;
            string MainTypeIds = "0,8";
            ExaminationTypeList = await _commonController.ExaminationMainTypeMasterGet(IsObsolete, MainTypeIds);
            string _doubleRestrict = mr.avac.s;
            // All parameter values are passed as strings with an explicit SqlDbType, so the
            // booleans go in as "False".
            var storelocationdata = await clConnObj.ExecuteSQLAsync<SelectListItem>(_doubleRestrict, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

            StoreLocationList = storelocationdata.ToList();

        }
        public async Task<ActionResult> OnPostSearch()
        {
            try
            {

                await LoadDropDown();
                // Passing false picks the same query that OnGetRound uses, so the round dropdown
                // after a post matches the one the browser loaded.
                await LoadRound(ExaminationTypeId, StoreLocationId, false);
                await GetEmployeeList();

                // This is the number of rows on the current page, not the TotalCount column
                // carried on each row.
                DisplayTotalCount = EmployeeList.DisplayTotalCount;
                if (EmployeeList.Data.Count == 0)
                {
                    TempData["ErrorMessage"] = "No Record Found";

                }
                // EmployeeList.Data and _list are the same list, so this repeats the check above
                // and writes the same message.
                if (_list.Count == 0)
                {
                    TempData["ErrorMessage"] = "No Record Found";
                }

            }
            catch (Exception ex)
            {
                // The page is still returned, showing whichever dropdowns had loaded before the
                // failure.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }

        public async Task GetEmployeeList()
        {

            long DispRecord = Convert.ToInt64(DisplayRecord);
            // RoundId is sent as the setup id. A null EmployeeCode becomes an empty string, and
            // any apostrophe is doubled, so "O'Neil" is sent as "O''Neil".
            List<SqlParameter> lstparam = new List<SqlParameter>
                {
                               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                  clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, RoundId.ToString()),
                                             clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()),
                                                      clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, EmployeeCode != null ? EmployeeCode.Replace("'", "''").ToString() : ""),
                                                          clConnObj.GetSqlParam("@PageSize", SqlDbType.BigInt, DisplayRecord.ToString())
                 };
            // Each optional parameter is added only when its string is non-empty, so the procedure
            // receives just the ones supplied.
            if (!string.IsNullOrEmpty(PageNumber))
            {
                lstparam.Add(clConnObj.GetSqlParam("@PageNumber", SqlDbType.BigInt, PageNumber.ToString()));
            }
            if (!string.IsNullOrEmpty(FromValue))
            {
                lstparam.Add(clConnObj.GetSqlParam("@FromValue", SqlDbType.BigInt, FromValue.ToString()));
            }
            if (!string.IsNullOrEmpty(ToValue))
            {
                lstparam.Add(clConnObj.GetSqlParam("@ToValue", SqlDbType.BigInt, ToValue.ToString()));
            }
            // The total count is the size of this result, so with a page size of 20 it is at most
            // 20 if the procedure honours @PageSize.
            _list = (await clConnObj.ExecuteSQLAsync<GetSelectList>("[sExamination].[pRestrictLipidAutocalculationByRoundGet]", CommandType.StoredProcedure, lstparam.ToArray())).ToList();
            EmployeeList = new EmployeeListViewModel
            {
                DisplayTotalCount = _list.Count,
                Data = _list
            };
         }
        public async Task<ActionResult> OnPostSave()
        {
            try
            {
                // Dropdowns and rounds are reloaded before the permission check so that a refused
                // save still renders a complete page.
                await LoadDropDown();
                await LoadRound(ExaminationTypeId, StoreLocationId, false);
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to save";
                    _list = null;
                    return Page();
                }
                string ParticipantsIds = SelectedEmployeeIds;
                if (!string.IsNullOrWhiteSpace(ParticipantsIds) )
                {

                    var sqlParameters = new[]
                            {
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar,ParticipantsIds),
                        };

                    string sResultOut = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pRestrictLipidAutocalculationByRound]", CommandType.StoredProcedure, sqlParameters);

                    // Any non-null scalar counts as success; its value is not inspected further.
                    if (sResultOut != null)
                    {

                        TempData["Message"] = "Employees Saved Successfully";

                        // The audit entry is written only when the session has an id, because that
                        // id is passed as a string.
                        if (SecuritySession.UserProfile.SessionId != null)
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId.ToString(), (int)BaseframeworkScreenId.Security.RestrictLipidAutocalculation, "Saved", 0, "", 3, (int)AuditPendingFrom.Lordefen);
                        }
                        
                        // After a successful save the grid is left empty rather than queried
                        // again.
                        _list = null;
                        return Page();

                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Select Employee Checkbox";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";

                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached on an empty selection, a null result or an exception, so the grid is rebuilt
            // with the current filters.
            await GetEmployeeList();
            return Page();
        }
        /// <summary>
        /// Loads non-obsolete, non-closed rounds for the organisation, store location and main
        /// type. It both sets RoundList for the page and returns the list for the JSON handlers.
        /// </summary>
        public async Task<List<SelectListItem>> LoadRound(int ExamTypeId, int SLId, bool IsSL)
        {
            bool IsObsolete = false;
            bool IsClosed = false;
            string sSQL = "";
            if (IsSL)
            {
                sSQL = mr.auwu.s;
            }
            else
            {
                sSQL = mr.auwz.s;
            }
            var round = await clConnObj.ExecuteSQLAsync<SelectListItem>(sSQL, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()), clConnObj.GetSqlParam("@rIsClosed", SqlDbType.Bit, IsClosed.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SLId.ToString()), clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.Int, ExamTypeId.ToString()));
            var RoundList1 = round.ToList();
            RoundList = RoundList1;
            return RoundList1;
        }

        public async Task<JsonResult> OnGetRound(int ExamTypeId, int SLId)
        {
            var oData = await LoadRound(ExamTypeId, SLId, false);
            return (new JsonResult(oData));
        }

        /// <summary>
        /// Same as OnGetRound, except that true picks the other query text.
        /// </summary>
        public async Task<JsonResult> OnGetRoundBySL(int ExamTypeId, int SLId)
        {
            var oData = await LoadRound(ExamTypeId, SLId, true);
            return (new JsonResult(oData));
        }
        public async Task<JsonResult> OnGetLoadMoreEmployeeAsync(long pageNumber, long displayRecord, string employeeCode, int roundId, int storeLocationId)
        {
            PageNumber = pageNumber.ToString();
            DisplayRecord = displayRecord.ToString();
            EmployeeCode = employeeCode;
            RoundId = roundId;
            StoreLocationId = storeLocationId;

            await GetEmployeeList();

            return new JsonResult(_list);
        }

        /// <summary>
        /// Wraps the result for the page and pairs the rows with the count shown.
        /// </summary>
        public class EmployeeListViewModel
        {
            public int DisplayTotalCount { get; set; }
            public List<GetSelectList> Data { get; set; }
        }
        /// <summary>
        /// One row of the employee query, returned as page data and as JSON by the "load more"
        /// handler.
        /// </summary>
        public class GetSelectList
        {
            public long Id { get; set; }
            public int srno { get; set; }
            public string ParticipantCode { get; set; }
            public string Department { get; set; }
            public string ParticipantName { get; set; }
            public bool chk { get; set; }
            public long TotalCount { get; set; }

        }
    }


}
