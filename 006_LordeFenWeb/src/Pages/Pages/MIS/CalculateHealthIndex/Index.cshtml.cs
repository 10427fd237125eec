/*
 * Backs the health-index calculation screen as a Razor Pages model. OnGet fills the sublocation
 * and process lists, preselects processes 1–4 and the user's own store location, and sets the
 * schedule date to tomorrow. AJAX handlers return JSON for examination types, rounds, round
 * groups, tips, the paged result grid, permissions and the organisation id. Two form posts, OnPost
 * and OnPostRemainingCalculate, run the same validation chain and then call
 * HealthParameterMasterDB, with different success rules and different ways of reporting failure.
 * Every data-access object is built fresh on each property access from strConnectionString, which
 * the constructor sets.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Wellness;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Hubs;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace LordeFen.Web.Pages.Pages.MIS.CalculateHealthIndex
{
    public partial class IndexModel : MasterPageModel
    {
        public readonly IOptions<AppSettings> AppSetting;
        /// <summary>
        /// Set in the constructor from getconnectionstring, not from the injected options argument.
        /// Every helper property below reads it, so it stays unset if the constructor fails before
        /// that assignment.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration configuration;
        private readonly IWebHostEnvironment env;
        private readonly Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> hubContext;

        private readonly IHttpContextAccessor Context;
        /// <summary>
        /// Filled in the constructor from SetScreenTitle using the HealthIndex MIS screen id.
        /// </summary>
        public string? ScreenName { get; set; }
        public bool AllowExecute { get; set; }
        public bool AutoScheduleTips { get; set; }
        [BindProperty]
        public int ExaminationType { get; set; }
        [BindProperty]
        public int SubLocation { get; set; }
        [BindProperty]
        public List<SelectListItem>? _SubLocation { get; set; }
        [BindProperty]
        public int hdnRound { get; set; }
        [BindProperty]
        public int Round { get; set; }
        [BindProperty]
        public int hdnRoundGroup { get; set; }
        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlRound { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlRoundGroup { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy/MM/dd}")]
        public DateTime? FromDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:yyyy/MM/dd}")]
        public DateTime? ToDate { get; set; }

        [BindProperty, DataType(DataType.DateTime), DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ScheduleDate { get; set; }


        [BindProperty]
        public List<SelectListItem>? ddlProcessSelect { get; set; }
        [BindProperty]
        public int[]? ProcessListIds { get; set; }
        [BindProperty]
        public int ScheduleId { get; set; }

        [BindProperty]
        public int ConditionId { get; set; }
        [BindProperty]
        public int ManualConditionId { get; set; }
        /// <summary>
        /// The whole body sits in a try block and errors are only logged, so a failure part-way
        /// leaves later fields such as configuration, env or hubContext unset while the page still
        /// runs. The connection string must be assigned before SetScreenTitle, because that call
        /// takes it as an argument. GetPermissions runs last.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration _configuration, Microsoft.Extensions.Options.IOptions<AppSettings> _appSetting,
            Microsoft.AspNetCore.SignalR.IHubContext<ChatHub> _hubContext, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(_configuration);
                configuration = _configuration;
                ScreenName = SetScreenTitle(MISScreenId.MIS.HealthIndex, strConnectionString);
                AppSetting = _appSetting;
                env = _env;
                Context = httpContextAccessor;
                hubContext = _hubContext;
                GetPermissions();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Each access creates a new clConn. A handler that uses clConnObj twice, such as
        /// OnPostLoadDropDownForTips, therefore works with two separate instances.
        /// </summary>
        clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// A new HealthParameterMasterDB is built on each access from the connection string and
        /// configuration. Each calculate post uses one instance for its single call.
        /// </summary>
        LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.HealthParameterMasterDB HealthIndexParameterServiceClient
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.HealthParameterMasterDB(strConnectionString, configuration);
            }
        }
        /// <summary>
        /// Returns a new ExaminationDB on every call, built with the connection string and the
        /// injected app settings.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB ExaminationService()
        {
            return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.ExaminationDB(strConnectionString, AppSetting);
        }
        /// <summary>
        /// Creates a CommonController directly rather than through dependency injection. It passes
        /// the base class's _httpContextAccessor, and every access makes a new controller.
        /// </summary>
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, configuration, env);
            }
        }
        /// <summary>
        /// Builds a ChatHub by hand from the stored hub context and accessor, with a new instance
        /// on every access.
        /// </summary>
        ChatHub _chatHub
        {
            get
            {
                return new ChatHub(strConnectionString, Context, configuration, hubContext);
            }
        }
        public ProgramMHIScoreDA _programMHIScoreDA
        {
            get
            {
                return new ProgramMHIScoreDA(strConnectionString);
            }
        }
        /// <summary>
        /// Errors are logged and the page still renders with whatever was filled before the
        /// failure. For example, if the process query fails, ProcessListIds and SubLocation stay at
        /// their defaults.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                _SubLocation = await BindDropDownListSubLocation();
                ddlProcessSelect = await BindProcessDropDown();
                ScheduleDate = DateTime.Now.AddDays(1);
                // Keeps only the process entries whose value is 1, 2, 3 or 4. For a process list
                // with ids 1 to 6 this gives [1,2,3,4]. A non-numeric value makes Convert.ToInt32
                // throw, which the catch logs.
                ProcessListIds = ddlProcessSelect.Where(x => new int[] { 1, 2, 3, 4 }.Contains(Convert.ToInt32(x.Value))).Select(x => Convert.ToInt32(x.Value)).ToArray();

                // Preselects the sublocation matching the user's store location. If none matches,
                // SubLocation stays 0. With duplicate values the last match wins, and a
                // non-numeric value makes int.Parse throw.
                foreach (var item in _SubLocation)
                {
                    if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                    {
                        SubLocation = int.Parse(item.Value);
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Has no try/catch, so a database error surfaces as a failed request instead of a JSON 0.
        /// </summary>
        public async Task<IActionResult> OnPostBindInProgressDropDownListSubLocation(int roundGroupId, bool inProgress)
        {
            List<SelectListItem> _SubLocation = await BindInProgressDropDownListSubLocation(roundGroupId, inProgress);
            return new JsonResult(_SubLocation);
        }
        public async Task<JsonResult> OnGetLoadDropDown()
        {
            try
            {
                // The same filter string "0,3,4,5,6,7,8,9" is passed everywhere the examination
                // types are loaded, so the list matches across handlers. On failure the client
                // receives the number 0 instead of an array.
                var _ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                ddlExaminationType = _ddlExaminationType;
                return new JsonResult(ddlExaminationType);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        public async Task<JsonResult> OnPostLoadDropDownForTips()
        {
            // Sends only the organisation id to the tips procedure and returns its first result
            // table as JSON. There is no try/catch, so an empty DataSet throws out of the handler.
            DataSet dtRow = await clConnObj.getDataSetAsync("[sExamination].[pLoadDropDownForTips]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            return new JsonResult(clConnObj.DataTableToJSON(dtRow.Tables[0]));
        }
        /// <summary>
        /// Checks in a fixed order: examination type, then round for the three round-based types,
        /// then dates for Partial, then date order. Each failure rebinds the sublocation list and
        /// returns Page(), so the bound form values are shown again with the TempData error.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                int round = 0;
                if (ExaminationType <= 0)
                {
                    TempData["ErrorMessage"] = "Select Examination Type";

                    _SubLocation = await BindDropDownListSubLocation();
                    foreach (var item in _SubLocation)
                    {
                        if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                        {
                            SubLocation = int.Parse(item.Value);
                        }
                    }
                    return Page();
                }
                // Round is mandatory only for MainExamination, Partial and Wellness_ElraDor. Any
                // other examination type passes Round as 0 to the calculation.
                if (Round <= 0)
                {
                    if (ExaminationType == (int)ExaminationTypeEnum.MainExamination || ExaminationType == (int)ExaminationTypeEnum.Partial || ExaminationType == (int)ExaminationTypeEnum.Wellness_ElraDor)
                    {
                        TempData["ErrorMessage"] = "Select Round";
                        _SubLocation = await BindDropDownListSubLocation();
                        foreach (var item in _SubLocation)
                        {
                            if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                            {
                                SubLocation = int.Parse(item.Value);
                            }
                        }
                        return Page();
                    }
                }
                if (ExaminationType == (int)ExaminationTypeEnum.Partial)
                {
                    // The ToString comparisons can only match a null value, which the null checks
                    // already catch. In effect, both dates must be present.
                    if (!(FromDate != null)||FromDate.ToString() == string.Empty || !(ToDate != null) || ToDate.ToString() == string.Empty)
                    {
                        TempData["ErrorMessage"] = "Select FromDate and ToDate";
                         _SubLocation = await BindDropDownListSubLocation();
                        foreach (var item in _SubLocation)
                        {
                            if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                            {
                                SubLocation = int.Parse(item.Value);
                            }
                        }
                        return Page();
                    }
                }
                round = Round;
                if (!FromDate.HasValue)
                {
                    FromDate = null;
                }
                if (!ToDate.HasValue)
                {
                    ToDate = null;
                }
                // A lifted comparison on DateTime? is false when either side is null, so this
                // rejects only two set dates in the wrong order. For example, FromDate one day
                // after ToDate is rejected.
                if (FromDate > ToDate)
                { 
                     _SubLocation = await BindDropDownListSubLocation();
                        foreach (var item in _SubLocation)
                        {
                            if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                            {
                                SubLocation = int.Parse(item.Value);
                            }
                        }
                        TempData["ErrorMessage"] = "From date cannot be greater than to date";
                    return Page();
                }

                // Only a return value of exactly 1 counts as success. Any other value redirects
                // back without a success message.
                long UserCredentialId = await HealthIndexParameterServiceClient.CreateHealthIndexAdd(round, FromDate, ToDate);
                if (UserCredentialId == 1)
                {
                    TempData["Message"] = "Saved SuccessFully";
                    // The audit entry is written only when the session id is non-empty.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId ))
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                        , (int)MISScreenId.MIS.HealthIndex, "Calculate", 0, "", (int)ActivityTask.Create, (int)ApplicationTask.MIS, false);


                    // Clears the stored examination back-navigation detail after a successful
                    // calculation.
                    ExaminationSession.ExaminationBackDetail = null;
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                   _SubLocation = await BindDropDownListSubLocation();
                    foreach (var item in _SubLocation)
                    {
                        if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                        {
                            SubLocation = int.Parse(item.Value);
                        }
                    }
                    // A redirect rather than Page(), so the success message travels in TempData
                    // and OnGet rebuilds the lists on the next request.
                    return  RedirectToPage("./Index");
                }
                return RedirectToPage("./Index"); 
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // Returns the page after logging. The lists are repopulated only if the failure
                // came after they were rebound.
                return Page();
            }
        }
        /// <summary>
        /// Reads the organisation's non-obsolete locations of type 2 with UIFrameworkId 27, ordered
        /// by DisplaySeqNo. The columns are aliased to Value and Text so they map onto
        /// SelectListItem. Parameter values are passed as strings, so the bit flag is sent as
        /// "False".
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListSubLocation()
        {
            bool isObsolete = false;
            string iSql = "SELECT [LocationId] AS [Value],[LocationName] AS [Text] FROM [sCommon].[Location] WHERE [OrganizationId]=@rOrgId AND LocationTypeId IN(2) AND [IsObsolete]=@rIsObsolete and UIFrameworkId=27 ORDER BY [DisplaySeqNo]";
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>(iSql, CommandType.Text,
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            return items.ToList();
        }
        /// <summary>
        /// Same shape as the sublocation list, but filtered through a stored procedure by round
        /// group and an in-progress flag. This handler serves
        /// OnPostBindInProgressDropDownListSubLocation.
        /// </summary>
        public async Task<List<SelectListItem>> BindInProgressDropDownListSubLocation(int roundGroupId, bool inProgress)
        {
            bool isObsolete = false;
            string iSql = "[sExamination].[pBindInProgressSublocationList]";
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>
                (iSql, CommandType.StoredProcedure,
                clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, roundGroupId.ToString()),
                clConnObj.GetSqlParam("@rInProgress", SqlDbType.Bit, inProgress.ToString()),
                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, isObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
            return items.ToList();
        }
        /// <summary>
        /// Returns every row of mis.Process. With no ORDER BY, the order depends on the database.
        /// </summary>
        public async Task<List<SelectListItem>> BindProcessDropDown()
        {
            string iSql = @"SELECT ProcessId AS [Value], ProcessName AS [Text] FROM mis.Process";
            IEnumerable<SelectListItem> items = await clConnObj.ExecuteSQLAsync<SelectListItem>
                (iSql, CommandType.Text);
            return items.ToList();
        }

        /// <summary>
        /// The antiforgery check is skipped so script can post a raw JSON body. The body is read
        /// dynamically, and any failure reading or converting RoundTypeId is logged and answered
        /// with 0.
        /// </summary>
        [IgnoreAntiforgeryToken]
        public async Task<JsonResult> OnPostRoundChange([FromBody] object Obj)
        {
            try
            {
                dynamic data = JsonConvert.DeserializeObject<dynamic>(Obj.ToString());
                int RoundTypeId = data.RoundTypeId;
                var _RoundGroupIdList = await _commonController.RoundGroupMasterPhaseWiseGet(RoundTypeId);
                return new JsonResult(_RoundGroupIdList);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }

        [IgnoreAntiforgeryToken]
        public async Task<JsonResult> OnPostListData([FromBody] object Obj)
        {
            try
            {
                int RoundId, RoundGroupId;
                DateTime? FromDate, ToDate;
                FromDate = ToDate = null;
                dynamic data = JsonConvert.DeserializeObject<dynamic>(Obj.ToString());
                // An empty date string becomes null. Any other value is assigned through the
                // dynamic object and must convert to DateTime?, or the catch returns 0.
                FromDate = Convert.ToString(data.FromDate) == "" ? null : data.FromDate;
                ToDate = Convert.ToString(data.ToDate) == "" ? null : data.ToDate;
                RoundId = data.RoundId;
                RoundGroupId = data.RoundGroupId;
                // Missing paging fields default to a page size of "10" and a skip of "0". Note
                // that skip is sent as @rPageIndex, so an empty body asks for index 0 with 10
                // rows.
                string pageSize = data.pageSize == null ? "10" : data.pageSize;
                string skip = data.skip == null ? "0" : data.skip;
                {
                     clConn clConnection = new clConn(strConnectionString);


                    DataSet dsScheduleList = await clConnection.getDataSetAsync("sExamination.pHealthParameterMasterDBGrig", CommandType.StoredProcedure,
                       clConnection.GetSqlParam("@rOrgId", SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                       clConnection.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                       clConnection.GetSqlParam("@rFromDate", SqlDbType.Date, FromDate?.ToString("yyyy/MM/dd")),
                       clConnection.GetSqlParam("@rToDate", SqlDbType.Date, ToDate?.ToString("yyyy/MM/dd")),
                       clConnection.GetSqlParam("@rRoundId", SqlDbType.Int, RoundId.ToString()),
                       clConnection.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()),
                       clConnection.GetSqlParam("@rPageIndex", SqlDbType.Int, skip),
                       clConnection.GetSqlParam("@rPageSize", SqlDbType.Int, pageSize));
                    DataTable dtScheduleList = dsScheduleList.Tables[0];
                   

                    // totalrows is read from the first row of the result. If the procedure returns
                    // no rows, Rows[0] throws and the handler answers with 0 instead of an empty
                    // grid.
                    return new JsonResult(new { items = clConnection.DataTableToJSON(dtScheduleList), totalrows = dtScheduleList.Rows[0]["totalrows"], pageSize = pageSize, skip = skip });
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Runs the same validation as OnPost, but each failure redirects to Index, so only the
        /// TempData message reaches the user and the form values are rebuilt by OnGet. Success
        /// calls CreateDiagnosisPartialAdd instead of CreateHealthIndexAdd.
        /// </summary>
        public async Task<IActionResult> OnPostRemainingCalculate()
        {
            try
            {
                int round = 0;
                if (ExaminationType <= 0)
                {
                    TempData["ErrorMessage"] = "Select Examination Type";
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                    // Needs at least one examination type entry. With an empty list, indexing
                    // throws and the catch returns Page().
                    ddlExaminationType[0].Value = "";
                    _SubLocation = await BindDropDownListSubLocation();
                    foreach (var item in _SubLocation)
                    {
                        if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                        {
                            SubLocation = int.Parse(item.Value);
                        }
                    }
                    return RedirectToPage("./Index");
                }
                if (Round <= 0)
                {
                    if (ExaminationType == (int)ExaminationTypeEnum.MainExamination || ExaminationType == (int)ExaminationTypeEnum.Partial || ExaminationType == (int)ExaminationTypeEnum.Wellness_ElraDor)
                    {
                        TempData["ErrorMessage"] = "Select Round";
                        ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                        _SubLocation = await BindDropDownListSubLocation();
                        foreach (var item in _SubLocation)
                        {
                            if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                            {
                                SubLocation = int.Parse(item.Value);
                            }
                        }
                        return RedirectToPage("./Index");
                    }
                }
                if (ExaminationType == (int)ExaminationTypeEnum.Partial)
                {
                    if (!(FromDate != null) || FromDate.ToString() == string.Empty || !(ToDate != null) || ToDate.ToString() == string.Empty)
                    {
                        TempData["ErrorMessage"] = "Select FromDate and ToDate";
                        ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                        _SubLocation = await BindDropDownListSubLocation();
                        foreach (var item in _SubLocation)
                        {
                            if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                            {
                                SubLocation = int.Parse(item.Value);
                            }
                        }
                        return RedirectToPage("./Index");
                    }
                }
                round = Round;
                if (!FromDate.HasValue)
                {
                    FromDate = null;
                }
                if (!ToDate.HasValue)
                {
                    ToDate = null;
                }
                if (FromDate > ToDate)
                {
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                    _SubLocation = await BindDropDownListSubLocation();
                    foreach (var item in _SubLocation)
                    {
                        if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                        {
                            SubLocation = int.Parse(item.Value);
                        }
                    }
                    TempData["ErrorMessage"] = "From date cannot be greater than to date";
                    return RedirectToPage("./Index");
                }

                // Any positive result counts as success and is shown as a count. For example, 25
                // gives "25 Record Saved SuccessFully", while 0 or a negative value redirects
                // silently.
                long UserCredentialId = await HealthIndexParameterServiceClient.CreateDiagnosisPartialAdd(round, FromDate, ToDate);
                if (UserCredentialId > 0)
                {
                    TempData["Message"] = UserCredentialId + " Record Saved SuccessFully";

                    if (!string.IsNullOrEmpty( SecuritySession.UserProfile.SessionId))
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId
                     , (int)MISScreenId.MIS.HealthIndex, "Calculate", 0, "", (int)ActivityTask.Create, (int)ApplicationTask.MIS, false);


                    ExaminationSession.ExaminationBackDetail = null;
                    ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                    _SubLocation = await BindDropDownListSubLocation();
                    foreach (var item in _SubLocation)
                    {
                        if (int.Parse(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                        {
                            SubLocation = int.Parse(item.Value);
                        }
                    }
                    return RedirectToPage("./Index");
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return Page();
            }
        }

        /// <summary>
        /// Builds a one-row table with four boolean columns and fills each from SecurityHelper for
        /// the CalculateHealthIndex task, so the client gets the create, edit, delete and read
        /// flags as JSON. The false defaults apply only to a column that is never set.
        /// </summary>
        public JsonResult OnPostLoadPermissions()
        {
            DataTable dtPermission = new DataTable();
            DataColumn createPermission = new DataColumn("CreatePermission", typeof(Boolean));
            createPermission.DefaultValue = false;

            DataColumn editPermission = new DataColumn("EditPermission", typeof(Boolean));
            editPermission.DefaultValue = false;
            DataColumn deletePermission = new DataColumn("DeletePermission", typeof(Boolean));
            deletePermission.DefaultValue = false;

            DataColumn readPermission = new DataColumn("ReadPermission", typeof(Boolean));
            readPermission.DefaultValue = false;
            dtPermission.Columns.Add(createPermission);
            dtPermission.Columns.Add(editPermission);
            dtPermission.Columns.Add(deletePermission);
            dtPermission.Columns.Add(readPermission);

            DataRow dtPermissionRow = dtPermission.NewRow();

            bool createChecked = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CalculateHealthIndex, PermissionType.CreatePermission);
            bool editChecked = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CalculateHealthIndex, PermissionType.EditPermission);
            bool deleteChecked = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CalculateHealthIndex, PermissionType.DeletePermission);
            bool readChecked = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.CalculateHealthIndex, PermissionType.ReadPermission);

            dtPermissionRow["CreatePermission"] = createChecked;
            dtPermissionRow["EditPermission"] = editChecked;
            dtPermissionRow["DeletePermission"] = deleteChecked;
            dtPermissionRow["ReadPermission"] = readChecked;

            dtPermission.Rows.Add(dtPermissionRow);
            return new JsonResult(clConnObj.DataTableToJSON(dtPermission));
        }
        /// <summary>
        /// Answers "0" when there is no user profile, and an empty string if reading the profile
        /// throws.
        /// </summary>
        public JsonResult OnPostFetchOrgId()
        {
            try
            {
                string OrganizationId = SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                return new JsonResult(OrganizationId);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }

        /// <summary>
        /// Loads examination main types for the organisation with the user id fixed to 0 and
        /// returns the first table as a JSON array. On error it returns an empty string.
        /// </summary>
        public async Task<IActionResult> OnPostBindDropDowns()
        {
            try
            {


                DataSet ds = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGetForEmployee", CommandType.StoredProcedure,
                  clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, 0.ToString()));

                var jsonData = clConnObj.DataTableToJSONArray(ds.Tables[0], false);
                return new JsonResult(jsonData);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        #region ::: DropDown Binding With object :::
        /// <summary>
        /// Reads ExaminationType as an int from the JSON body and returns that type's rounds. Bad
        /// input is logged and answered with 0.
        /// </summary>
        [IgnoreAntiforgeryToken]
        public async Task<JsonResult> OnPostBindRoundsN([FromBody] object str)
        {
            try
            {
                dynamic data = JsonConvert.DeserializeObject<dynamic>(str.ToString());
                int ExaType = data.ExaminationType;
                List<SelectListItem> _ListRound = await _commonController.RoundMasterGet(true, ExaType, false);
                return new JsonResult(_ListRound);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Here ExaminationType is read as a string and Round as an int, matching the
        /// RoundGroupMasterGet parameters. Failures are logged and answered with 0.
        /// </summary>
        [IgnoreAntiforgeryToken]
        public async Task<IActionResult> OnPostBindRoundsGroup([FromBody] object Obj)
        {
            try
            {
                dynamic data = JsonConvert.DeserializeObject<dynamic>(Obj.ToString());
                string ExaType = data.ExaminationType;
                int round = data.Round;

                List<SelectListItem> _ListRoundGroup = await _commonController.RoundGroupMasterGet(true, ExaType, round, false);
                return new JsonResult(_ListRoundGroup); ;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }


        #endregion


    }


}
