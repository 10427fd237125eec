/*
 * Backs a screen that moves employees' examination records between rounds and sub-locations, and
 * moves provider appointments to another provider or into a round. GET handlers fill the dropdown
 * lists and return round and provider lists as JSON for client-side cascades. Form posts search
 * for employees (OnPost) and transfer the checked ones (OnPostTransferEmployee), then rebuild the
 * lists before returning the page. JSON post handlers read a raw body through dynamic
 * deserialization, run stored procedures or command text through clConn, write audit entries and
 * answer with success or message objects. After an appointment transfer into a round, each
 * appointment's document is fetched and uploaded again against the round, and health-indicator
 * steps follow.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using MimeKit;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Components.AlertBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using System.Data;
using System.Data.Common;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.IO;
using Newtonsoft.Json.Linq;
using Serilog;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TransferEmployeeRound
{
    /// <summary>
    /// A new instance is built per request. Its helper objects (clConn,
    /// CommonTransferEmployeeRoundMaster, CommonController and the others) are expression-bodied
    /// properties, so every access creates a fresh object from the current strConnectionString.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Assigned in the constructor from getconnectionstring(configuration). The injected
        /// options are only handed to the base class, so every helper below uses this value.
        /// </summary>
        public readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSetting;
        private readonly IConfiguration _configuration;
        private readonly IWebHostEnvironment env;
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Hides the base ScreenName. It is set once in the constructor from SetScreenTitle for the
        /// TransferEmployeeRound screen id.
        /// </summary>
        public new string ScreenName { get; set; }
        public List<SelectListItem> SubLocationList { get; set; }
        public List<SelectListItem> StatusDropDownLists { get; set; }
        public List<SelectListItem> FromRoundList { get; set; }
        public List<SelectListItem> ToRoundList { get; set; }
        /// <summary>
        /// Posted search filter. OnPost, OnPostTransferEmployee and LoadDropdownList read its
        /// sub-location, round and examination type ids, so model binding must fill it before those
        /// handlers rebuild their lists.
        /// </summary>
        [BindProperty]
        public EmployeeFilter SearchEmployee { get; set; }
        /// <summary>
        /// Grid rows posted back with their IsChecked flags. OnPostTransferEmployee acts only on
        /// checked rows, and it sets the list to null after a transfer attempt so the grid shows
        /// nothing until the next search.
        /// </summary>
        [BindProperty]
        public List<TransferEmployee> TransferEmployees { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlExaminationType { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupDropdownListData { get; set; }
        [BindProperty]
        public List<SelectListItem> ProviderDropdownListData { get; set; }
        /// <summary>
        /// Default round group. LoadProviderDropdownList sets it to the Id of the first setup group
        /// row whose IsProviderHealthCheckup is true; if no row matches, it keeps its current value
        /// (0 on a plain GET).
        /// </summary>
        [BindProperty]
        public int RoundGroup { get; set; }
        [BindProperty]
        public int Fromprovider { get; set; }
        [BindProperty]
        public int Toprovider { get; set; }
        [BindProperty]
        public int statusId { get; set; }
        [BindProperty]
        public List<Employee> ProviderEmployeeList { get; set; }
        /// <summary>
        /// Both flags come from GetPermission during construction, using the Read permission of two
        /// different task ids.
        /// </summary>
        public bool AllowRead { get; set; }
        public bool TransferProviderAppointmentRoundRead { get; set; }


        /// <summary>
        /// Static, so every constructor call overwrites the one value shared by all instances and
        /// requests. OnGetAzureFileNameofappointmentdoc parses it as the storage account connection
        /// string.
        /// </summary>
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Also static and set on each construction. OnPostTransferEmployee maps it to a storage
        /// type: null, empty or "Local Drive" gives 1, "Different Drive" gives 2, and any other
        /// text gives 3.
        /// </summary>
        public static string UploadConfiguration { get; private set; }

        private readonly IRuleEngineProvider _ruleEngineProvider;

        /// <summary>
        /// Order matters here: strConnectionString is assigned first because SetScreenTitle and
        /// every lazily built helper read it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor,
                          IConfiguration configuration, IOptions<AppSettings> _appSetting, IWebHostEnvironment _env, IRuleEngineProvider ruleEngineProvider) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Security.TransferEmployeeRound, strConnectionString);
            appSetting = _appSetting;
            _configuration = configuration;
            _context = httpContextAccessor;
            StorageConnection = configuration["appSettings:StorageConnection"];
            // Read through ConfigurationHelper rather than the injected IConfiguration; ToString()
            // throws if the helper returns null.
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            env = _env;
            GetPermission();
            _ruleEngineProvider = ruleEngineProvider;
        }

        /// <summary>
        /// Every use builds a new connection helper, so two calls in one handler never share a
        /// clConn instance.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);
        public CommonTransferEmployeeRoundMaster CommonTransferEmployee => new CommonTransferEmployeeRoundMaster(strConnectionString, appSetting);
        public CommonDocumentUploadController _generalExaminationUpdateDB => new CommonDocumentUploadController(env, strConnectionString, _context, _configuration);
        public EmployeeImportDB _EmployeeImportDB => new EmployeeImportDB(strConnectionString);
        public CommonController _commonController => new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);
        private CommonFunction commonFunction => new CommonFunction(strConnectionString, _configuration);
        private CommonExaminationValidation commonObjExam => new CommonExaminationValidation(strConnectionString, appSetting, _configuration, _context, _ruleEngineProvider);

        /// <summary>
        /// Fills the two permission flags from SecurityHelper. It runs inside the constructor, so
        /// the flags reflect the current user when the page renders.
        /// </summary>
        private void GetPermission()
        {
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.TransferEmployeeRound, PermissionType.Read);
            TransferProviderAppointmentRoundRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Security.TransferProviderAppointmentRound, PermissionType.Read);

        }

        /// <summary>
        /// First page load fills examination types, sub-locations, round groups, providers and
        /// appointment statuses. Any exception is logged and swallowed, so the page renders with
        /// whichever lists were filled before the failure.
        /// </summary>
        public async Task OnGet(string filters)
        {
            try
            {
                StaticDataHelper staticDataHelper = new StaticDataHelper();
                // The same comma-separated id string is passed in every handler, so the
                // examination type dropdown holds the same entries after each postback.
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                short storeLocationId = 2;
                SubLocationList = await commonFunction.GetLocationDropDownList(storeLocationId);
                await LoadProviderDropdownList();
                // The enum member is cast to int and passed as the status type id, and the
                // returned items become the status dropdown.
                StatusDropDownLists = await LoadProviderAppStatusDropropdownList((int)SearchEntityStatusTypesEnum.ProviderAppointment);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Returns rounds for one sub-location and examination type, for the client-side cascade.
        /// roundType 1 fills FromRoundList; any other value, for example 2 or 0, fills ToRoundList.
        /// Both branches call the same query, so only the property that holds the result differs.
        /// On an exception the JSON body is null.
        /// </summary>
        public async Task<JsonResult> OnGetRoundList(int subLocationId, int examinationType, int roundType)
        {
            //round type =1 for from sublocationId or 2 for to sublocationId
            try
            {
                if (roundType == 1)
                {
                    FromRoundList = await CommonTransferEmployee.GetRoundList(subLocationId, examinationType);
                    return new JsonResult(FromRoundList);
                }
                else
                {
                    ToRoundList = await CommonTransferEmployee.GetRoundList(subLocationId, examinationType);
                    return new JsonResult(ToRoundList);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }

        /// <summary>
        /// Same branching as OnGetRoundList, but the lists come from GetActiveRoundList instead of
        /// GetRoundList.
        /// </summary>
        public async Task<JsonResult> OnGetActiveRoundList(int subLocationId, int examinationType, int roundType)
        {
            //round type =1 for from sublocationId or 2 for to sublocationId
            try
            {
                if (roundType == 1)
                {
                    FromRoundList = await CommonTransferEmployee.GetActiveRoundList(subLocationId, examinationType);
                    return new JsonResult(FromRoundList);
                }
                else
                {
                    ToRoundList = await CommonTransferEmployee.GetActiveRoundList(subLocationId, examinationType);
                    return new JsonResult(ToRoundList);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(null);
        }

        /// <summary>
        /// Search post: loads the employees that match SearchEmployee into TransferEmployees. A
        /// failed load only sets TempData["ErrorMessage"], and the page is still rebuilt so the
        /// filters keep their options.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                TransferEmployees = await CommonTransferEmployee.GetEmployeeDetails(SearchEmployee);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in loading Employees";
            }
            await LoadDropdownList();
            StaticDataHelper staticDataHelper = new StaticDataHelper();
            ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
            // Round lists are rebuilt from the posted sub-location ids so the selected From and To
            // rounds still appear in their dropdowns after postback.
            FromRoundList = await CommonTransferEmployee.GetRoundList(SearchEmployee.FromSubLocationId, SearchEmployee.ExaminationType);
            ToRoundList = await CommonTransferEmployee.GetRoundList(SearchEmployee.ToSubLocationId, SearchEmployee.ExaminationType);
            await LoadProviderDropdownList();

            return Page();
        }

        /// <summary>
        /// Transfers the checked employees' examinations from SearchEmployee's From round to its To
        /// round, then moves each employee's stored documents to the matching folder for the To
        /// round. The procedure's return code picks the message. Any exception in this flow sets a
        /// generic error message. The lists are rebuilt either way.
        /// </summary>
        public async Task<ActionResult> OnPostTransferEmployee()
        {
            StaticDataHelper staticDataHelper = new StaticDataHelper();

            try
            {
                string examinationId = string.Empty;
                ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
                // Both projections filter on IsChecked over the same list, so the examination ids
                // and participant codes line up one-to-one.
                var SelectedExaminationID = TransferEmployees.Where(x => x.IsChecked).Select(x => x.ExaminationId).ToList();
                var Participantarr = TransferEmployees.Where(x => x.IsChecked).Select(x => x.ParticipantCode).ToList();
                // Looks up the display text of the selected examination type, which later becomes
                // a folder name. If no dropdown entry has that value, ExaminationType[0] throws
                // and the outer catch sets the transfer error message.
                var ExaminationType = ddlExaminationType.Where(x => x.Value == SearchEmployee.ExaminationType.ToString()).Select(x => x.Text).ToList();
                if (SelectedExaminationID.Count > 0)
                {
                    // For example, checked examination ids 101 and 205 become "101,205", which is
                    // the form the transfer call receives.
                    examinationId = string.Join(',', SelectedExaminationID);
                    var returnValue = await CommonTransferEmployee.TransferEmployeeRound(SearchEmployee, examinationId);
                    // Return code 1 means success and moves the documents. -11 and -12 map to the
                    // two "already exists" messages. Any other value leaves TempData without a
                    // message.
                    switch (returnValue)
                    {
                        case 1:
                            int TypeId = 0;
                            if (UploadConfiguration == null || UploadConfiguration == "" || UploadConfiguration == "Local Drive")
                                TypeId = 1;
                            else if (UploadConfiguration == "Different Drive")
                                TypeId = 2;
                            else
                                TypeId = 3;

                            CommonController _common = new CommonController(strConnectionString, _httpContextAccessor, _configuration, env);

                            // Documents are handled one participant code at a time, using the From
                            // round id the search was made with.
                            foreach (var item in Participantarr)
                            {
                                DataSet ds = await _EmployeeImportDB.GetEmployeeDocuments(item, SecuritySession.UserProfile.OrgId, TypeId, SearchEmployee.FromRoundId);
                                // The folder move runs only when CheckDsIsNull accepts the result;
                                // otherwise the participant is skipped without a message.
                                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                                {
                                    // Example: org 5, examination type text "X", From round 12 and
                                    // To round 14 give "5/HistoryData/X/12" and
                                    // "5/HistoryData/X/14"; the employee code is appended below.
                                    var SourcePath = SecuritySession.UserProfile.OrgId + "/HistoryData/" + ExaminationType[0] + "/" + SearchEmployee.FromRoundId;
                                    var DesPath = SecuritySession.UserProfile.OrgId + "/HistoryData/" + ExaminationType[0] + "/" + SearchEmployee.ToRoundId;


                                    // The employee code comes from the first document row and is
                                    // used for the folder path of every row.
                                    var empCode = ds.Tables[0].Rows[0]["Code"].ToString();

                                    // The document rows are moved to the To round in the database
                                    // before any file is copied, and the returned value does not
                                    // change the flow.
                                    int retResult = await _EmployeeImportDB.UpdateDocumentRound(empCode, SecuritySession.UserProfile.OrgId, TypeId, SearchEmployee.FromRoundId, SearchEmployee.ToRoundId);

                                    SourcePath += "/" + empCode;
                                    DesPath += "/" + empCode;

                                    // Storage type 3 moves files one name at a time from the
                                    // document rows. Types 1 and 2 make a single call with an
                                    // empty file name. Each failed call is only logged, so the
                                    // remaining files and participants still run.
                                    if (TypeId == 3)
                                    {
                                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                        {
                                            var fileName = ds.Tables[0].Rows[i]["name"].ToString();
                                            try
                                            {
                                                _common.TransferDocuments(SourcePath, DesPath, UploadConfiguration, fileName);
                                            }
                                            catch (Exception exp)
                                            {
                                                Log.Error(exp, exp.Message);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            _common.TransferDocuments(SourcePath, DesPath, UploadConfiguration, "");
                                        }
                                        catch (Exception exp)
                                        {
                                            Log.Error(exp, exp.Message);
                                        }
                                    }
                                }
                            }

                            // Set after the loop whatever the individual document moves did,
                            // because file errors were only logged.
                            TempData["Message"] = "Employee(s) Transferred Successfully";

                            // The audit entry records the transferred participant codes,
                            // comma-joined, as its new value.
                            var newValues = string.Join(',', Participantarr);
                            await AuditHelper.CreateAuditActivityLog(
                               orgId: SecuritySession.UserProfile.OrgId,
                               userProfileId: SecuritySession.UserProfile.UserId,
                               sessionId: SecuritySession.UserProfile.SessionId.ToString(),
                               taskId: (int)BaseframeworkScreenId.Security.TransferEmployeeRound,
                               tableName: "Transfer Employee",
                               tableRowId: 0L,
                               newValue: newValues,
                               syncDateTime: 3);

                            break;
                        case -11:
                            TempData["ErrorMessage"] = "Selected Employee(s) already exists in To Round";
                            break;
                        case -12:
                            TempData["ErrorMessage"] = "Selected Employee(s) already exists in To Sub Location";

                            break;
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Select Employee Checkbox";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error in Transferring Employees";
            }
            await LoadDropdownList();
            // Cleared so the page returns with an empty grid, and a transferred row cannot be
            // posted again without a new search.
            TransferEmployees = null;

            ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");

            return Page();
        }
        /// <summary>
        /// Rebuilds the examination type, sub-location and From/To round dropdowns from
        /// SearchEmployee. SearchEmployee must already be bound, because its ids drive the round
        /// queries.
        /// </summary>
        private async Task LoadDropdownList()
        {
            ddlExaminationType = await _commonController.ExaminationMainTypeMasterGet(false, "0,3,4,5,6,7,8,9");
            short storeLocationId = 2;
            SubLocationList = await commonFunction.GetLocationDropDownList(storeLocationId);
            FromRoundList = await CommonTransferEmployee.GetRoundList(SearchEmployee.FromSubLocationId, SearchEmployee.ExaminationType);
            ToRoundList = await CommonTransferEmployee.GetRoundList(SearchEmployee.ToSubLocationId, SearchEmployee.ExaminationType);
        }





        /// <summary>
        /// Builds the round group dropdown and the provider dropdown for the default group. If the
        /// first call fails, LoadProviderMaster returns a DataSet with no tables, and Tables[0]
        /// then throws to the caller.
        /// </summary>
        private async Task LoadProviderDropdownList()
        {
            DataSet dataSet = await commonFunction.LoadSetupGroupDropDownLists(1, 0);
            RoundGroupDropdownListData = ConvertDataSetToSelectList(dataSet);
            // Field<bool?> turns DBNull into null, and null == true is false, so groups with a
            // missing flag are never chosen as the default.
            var emp = (dataSet.Tables[0].AsEnumerable().FirstOrDefault(row => row.Field<bool?>("IsProviderHealthCheckup") == true)); 

            if (emp is not null)
            {
                RoundGroup = emp.Field<int>("Id");
            }

            

            DataSet providerlist = await LoadProviderMaster(RoundGroup);
            DataTable providerDataTable = providerlist.Tables[0];

            // Only providers with both IsConfirmByProvider and IsProviderHealthCheckup true are
            // listed. A null in either column excludes the row.
            var result = providerDataTable.AsEnumerable().Where(row => row.Field<bool?>("IsConfirmByProvider") == true && row.Field<bool?>("IsProviderHealthCheckup")==true)
                           .Select(row => new SelectListItem
                           {
                               Value = row.Field<int>("Id").ToString(),
                               Text = row.Field<string>("Title")
                           })
                           .ToList();
            ProviderDropdownListData = result;
        }


        /// <summary>
        /// Maps the first table's Id and Title columns to Value and Text in row order. An empty
        /// table gives an empty list.
        /// </summary>
        private List<SelectListItem> ConvertDataSetToSelectList(DataSet dataSet)
        {
            var selectListItems = new List<SelectListItem>();

            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                selectListItems.Add(new SelectListItem
                {
                    Value = row["Id"].ToString(),
                    Text = row["Title"].ToString()
                });
            }

            return selectListItems;
        }

        /// <summary>
        /// Runs the provider master procedure for the user's org with status 0 and the given setup
        /// group. On an exception it logs and returns an empty DataSet with no tables, so callers
        /// must check Tables.Count before reading Tables[0].
        /// </summary>
        public async Task<DataSet> LoadProviderMaster(int SetupGroupId)
        {
            DataSet resultDataSet = new DataSet();
            string procedureName = "[sSupport].[pProviderMasterDrpGet]";
            try
            {
                 resultDataSet = await clConnObj.getDataSetAsync(procedureName, CommandType.StoredProcedure,
                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                   clConnObj.GetSqlParam("@rStatus", SqlDbType.Int, 0),
                   clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, SetupGroupId.ToString())

               );
                
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return resultDataSet;
        }
        /// <summary>
        /// Body keys roundGroupId, fromProviderId, searchCode and statusId are read by name from
        /// the dynamic JSON and converted to the declared types. The list comes from a stored
        /// procedure scoped by the session's org, store location and user. Success returns {
        /// success = true, data }, and failure returns success = false with the exception message.
        /// </summary>
        public async Task<JsonResult> OnPostLoadProviderEmployeeListAsync([FromBody] object obj)
        {
            dynamic data = JsonConvert.DeserializeObject(obj.ToString());

            int roundGroupId = data.roundGroupId;
            int fromProviderId = data.fromProviderId;
            string searchCode = data.searchCode;
            int statusId = data.statusId;
           
            DataSet resultDataSet = new DataSet();
            string procedureName = "[sExamination].[pProviderRequestedEmployeeList]";
            List<object> ProviderRequestedEmployeeList;

            try
            {
                resultDataSet = await clConnObj.getDataSetAsync(procedureName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rSetupGroupId", SqlDbType.Int, roundGroupId.ToString()),
                    clConnObj.GetSqlParam("@rProviderId", SqlDbType.Int, fromProviderId.ToString()),
                    clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, searchCode),
                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.Int, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rStatusId", SqlDbType.Int, statusId.ToString()));

                // The audit entry is written only after the query succeeded. If the audit call
                // throws, the catch returns the error JSON instead of the rows.
                await AuditHelper.CreateAuditActivityLog(
                             orgId: SecuritySession.UserProfile.OrgId,
                             userProfileId: SecuritySession.UserProfile.UserId,
                             sessionId: SecuritySession.UserProfile.SessionId.ToString(),
                             taskId: (int)BaseframeworkScreenId.Security.TransferEmployeeRound,
                             tableName: "Search Transfer Provider Appointment",
                             tableRowId: 0L,
                             newValue: "",
                             syncDateTime: 3);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new
                {
                    success = false,
                    message = ex.Message
                   
                });
            }

            ProviderRequestedEmployeeList = new List<object>();
            // Each row must contain every named column, because the indexer throws on a missing
            // one. Cell values are passed through as stored, so DBNull values go straight to the
            // serializer.
            if (resultDataSet.Tables.Count > 0)
            {
                foreach (DataRow row in resultDataSet.Tables[0].Rows)
                {
                    var ProviderRequestedEmployee = new
                    {
                        EmployeeCode = row["EmployeeCode"],
                        EmployeeName = row["EmployeeName"],
                        AppointmentNumber = row["AppointmentNumber"],
                        AppointmentDate = row["AppointmentDate"],
                        Location = row["Location"],
                        Company = row["Company"],
                        Gender = row["Gender"],
                        Age = row["Age"],
                        Status = row["Status"],
                    };
                    ProviderRequestedEmployeeList.Add(ProviderRequestedEmployee);
                }
            }
            return new JsonResult(new
            {
                success = true,
                data = ProviderRequestedEmployeeList,
            });
        }
        /// <summary>
        /// Moves the posted appointment numbers to toProviderId. It answers with a success message,
        /// or with HTTP 500 and the exception text.
        /// </summary>
        public async Task<ActionResult> OnPostTransferEmployeeProvider([FromBody] object obj)
        {
            dynamic data = JsonConvert.DeserializeObject(obj.ToString());

            int toProviderId = data.toProviderId;
            dynamic AppointmentNumbers = data.AppointmentNumbers.ToObject<List<string>>();
            try
            {
                List<string> paramNames = new List<string>();
                List<SqlParameter> parameters = new List<SqlParameter>();
                // Each appointment number gets its own parameter. For example, three numbers
                // produce @AppointmentNumber0, @AppointmentNumber1 and @AppointmentNumber2, each
                // typed NVarChar.
                for (int index = 0; index < AppointmentNumbers.Count; index++)
                {
                    var paramName = $"@AppointmentNumber{index}";
                    paramNames.Add(paramName);

                    parameters.Add(clConnObj.GetSqlParam(paramName, SqlDbType.NVarChar, AppointmentNumbers[index]));
                }

                // The command text is mr.avnv.s, then the parameter names joined by ", ", then a
                // closing parenthesis. With an empty list only ")" is appended.
                string query = mr.avnv.s + string.Join(", ", paramNames) + ")";

                var parameterList = new List<SqlParameter>
                {
                    clConnObj.GetSqlParam("@toProviderId", SqlDbType.Int, toProviderId),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)

                };
                parameterList.AddRange(parameters);
                // Runs as plain command text with @toProviderId and @rOrgId followed by the
                // per-number parameters. The returned DataSet is not inspected before the success
                // reply.
                DataSet dataSet = await clConnObj.getDataSetAsync(query, CommandType.Text, parameterList.ToArray());

                await AuditHelper.CreateAuditActivityLog(
                  orgId: SecuritySession.UserProfile.OrgId,
                  userProfileId: SecuritySession.UserProfile.UserId,
                  sessionId: SecuritySession.UserProfile.SessionId.ToString(),
                  taskId: (int)BaseframeworkScreenId.Security.TransferEmployeeRound,
                  tableName: "Transfer Provider Appointment",
                  tableRowId: 0L,
                  newValue: "",
                  syncDateTime: 3);
                return new JsonResult(new
                {
                    success = "The provider appointment has been successfully transferred"
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new
                {
                    error = "An error occurred while transferring the employee provider.",
                    details = ex.Message
                })
                {
                    // Sets the status code on the JsonResult so the client receives HTTP 500 with
                    // the error body.
                    StatusCode = StatusCodes.Status500InternalServerError 
                };
            }

        }
        /// <summary>
        /// Runs mr.auqh.s as command text with the obsolete flag and status type id, and maps each
        /// row to a SelectListItem through ExecuteSQLAsync. On an exception it logs and returns an
        /// empty list, so the status dropdown renders empty.
        /// </summary>
        public async Task<List<SelectListItem>> LoadProviderAppStatusDropropdownList(int StatusTypeId)
        {
            List<SelectListItem> selectListItems = new List<SelectListItem>();
            string procedureName = mr.auqh.s;
            try
            {
                IEnumerable<SelectListItem> selectListItemsEnum = await clConnObj.ExecuteSQLAsync<SelectListItem>(
                   procedureName,
                                                             CommandType.Text,
                                                             clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, false.ToString()),
                                                              clConnObj.GetSqlParam("@rStatusTypeId", SqlDbType.Int, StatusTypeId.ToString()));

                selectListItems = selectListItemsEnum.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return selectListItems;
        }

        /// <summary>
        /// Lists employees with provider appointments for a From sub-location and round, filtered
        /// by a code pattern. It follows the same JSON contract as
        /// OnPostLoadProviderEmployeeListAsync but returns a smaller column set that includes
        /// EmployeeId.
        /// </summary>
        public async Task<JsonResult> OnPostLoadProviderAppointmentEmployeeListAsync([FromBody] object obj)
        {
            dynamic data = JsonConvert.DeserializeObject(obj.ToString());

            int fromSubLocationAppointmentId = data.fromSubLocationAppointmentId;
            int fromRoundAppointmentId = data.fromRoundAppointmentId;
            string searchCodeAppointment = data.searchCodeAppointment;

            DataSet resultDataSet = new DataSet();
            string procedureName = "[sExamination].[pProviderAppointmentEmployeeList]";
            List<object> ProviderAppointmentEmployeeList;

            try
            {
                resultDataSet = await clConnObj.getDataSetAsync(procedureName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rFromSubLocationId", SqlDbType.Int, fromSubLocationAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rFromRoundId", SqlDbType.Int, fromRoundAppointmentId.ToString()),
                   clConnObj.GetSqlParam("@rCodeLike", SqlDbType.NVarChar, searchCodeAppointment));


                await AuditHelper.CreateAuditActivityLog(
                      orgId: SecuritySession.UserProfile.OrgId,
                      userProfileId: SecuritySession.UserProfile.UserId,
                      sessionId: SecuritySession.UserProfile.SessionId.ToString(),
                      taskId: (int)BaseframeworkScreenId.Security.TransferEmployeeRound,
                      tableName: "Search Transfer Provider Appointment Round",
                      tableRowId: 0L,
                      newValue: "",
                      syncDateTime: 3);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(new
                {
                    success = false,
                    message = ex.Message
                });
            }

            ProviderAppointmentEmployeeList = new List<object>();
            if (resultDataSet.Tables.Count > 0)
            {
                foreach (DataRow row in resultDataSet.Tables[0].Rows)
                {
                    var ProviderAppointmentEmployee = new
                    {
                        EmployeeId = row["EmployeeId"],
                        EmployeeCode = row["EmployeeCode"],
                        EmployeeName = row["EmployeeName"],
                        AppointmentNumber = row["AppointmentNumber"],
                        AppointmentDate = row["AppointmentDate"],
                    };
                    ProviderAppointmentEmployeeList.Add(ProviderAppointmentEmployee);
                }
            }

            return new JsonResult(new
            {
                success = true,
                data = ProviderAppointmentEmployeeList,
            });
        }

        /// <summary>
        /// Transfers employees' provider appointments into a To sub-location and round. On success
        /// it copies their documents, updates uploaded data, works out health indicators, may send
        /// a counselling alert and assigns doctors. Handled failures still answer with HTTP 200 and
        /// resultCode 0 plus a message; only exceptions return HTTP 500.
        /// </summary>
        public async Task<ActionResult> OnPostTransferEmployeeProviderAppointment([FromBody] object obj)
        {

            dynamic data = JsonConvert.DeserializeObject(obj.ToString());

            int fromSubLocationAppointmentId = data.fromSubLocationAppointmentId;
            int fromRoundAppointmentId = data.fromRoundAppointmentId;
            int toSubLocationAppointmentId = data.toSubLocationAppointmentId;
            int toRoundAppointmentId = data.toRoundAppointmentId;
            string employeeIds = string.Join(",", data.employeeIds);
            // The org id must fit in a short: Convert.ToInt16 throws OverflowException above
            // 32767. The short value is also what the examination validation calls receive.
            short orgId = Convert.ToInt16(SecuritySession.UserProfile.OrgId);
            int resultCode = 0;
            string message = "";

            try
            {
                string procedureName = "[sExamination].[pTransferEmployeeProviderAppointment]";

                DataSet resultDataSet = await clConnObj.getDataSetAsync(procedureName, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                    clConnObj.GetSqlParam("@rFromSubLocationId", SqlDbType.Int, fromSubLocationAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rFromRoundId", SqlDbType.Int, fromRoundAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rToSubLocationId", SqlDbType.Int, toSubLocationAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rToRoundId", SqlDbType.Int, toRoundAppointmentId.ToString()),
                    clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, employeeIds)); // The employees Ids are passed as a string separated by commas("1,2,3,4")
                
                // The first table's columns decide the branch. A Code column means some employees
                // already have a round in the target, a Result column carries the outcome, and
                // anything else is treated as an unexpected response.
                if (resultDataSet.Tables.Count > 0 && resultDataSet.Tables[0].Rows.Count > 0)
                {
                    DataTable table = resultDataSet.Tables[0];

                    // Check if the result set contains error information (i.e., employees who already have a round in the target)
                    if (resultDataSet.Tables[0].Columns.Contains("Code"))
                    {
                        // Get the employee codes from the Code column
                        var employeesWithRound = table.AsEnumerable().Select(row => row["Code"].ToString()).ToList();

                        // Create the error message by joining the employee IDs in a string
                        var joinedEmployeeIds = string.Join(", ", employeesWithRound);
                        message += "The following employees already have a round on the To Round: " + joinedEmployeeIds;
                    }
                    else if (resultDataSet.Tables[0].Columns.Contains("Result"))
                    {
                        // If no error is present, proceed with the normal result handling (Result column check)
                        DataRow row = resultDataSet.Tables[0].Rows[0];
                        // Convert.ToInt32 throws on DBNull, which ends in the 500 response.
                        int result = Convert.ToInt32(row["Result"]);

                        if (result == 1)
                        {
                            resultCode = 1;
                            message = "Transferred Successfully!";
                            await AuditHelper.CreateAuditActivityLog(
                                orgId: SecuritySession.UserProfile.OrgId,
                                userProfileId: SecuritySession.UserProfile.UserId,
                                sessionId: SecuritySession.UserProfile.SessionId.ToString(),
                                taskId: (int)BaseframeworkScreenId.Security.TransferEmployeeRound,
                                tableName: "Transfer Provider Appointment Round",
                                tableRowId: 0L,
                                newValue: "",
                                syncDateTime: 3
                            );
                            
                            // The transferred appointment list feeds both the document copy and
                            // the health-indicator steps below, scoped to the To location, To
                            // round and the same employee ids.
                            string procedureName1 = "[sExamination].[pTranferedProviderAppointmentListGet]";

                            DataSet resultDataSet1 = await clConnObj.getDataSetAsync(procedureName1, CommandType.StoredProcedure,
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rToSubLocationId", SqlDbType.Int, toSubLocationAppointmentId.ToString()),
                                clConnObj.GetSqlParam("@rToRoundId", SqlDbType.Int, toRoundAppointmentId.ToString()),
                                clConnObj.GetSqlParam("@rEmployeeIds", SqlDbType.NVarChar, employeeIds));

                            await ProcessAppointmentFiles(resultDataSet1,1);

                            //-------------------------- Health index checking for the transferred appointments
                            var dtExcelData = resultDataSet1; //this is the dataset which we got from the transferred appointment list above

                            // Only a positive return lets the health-indicator and
                            // doctor-assignment steps run.
                            var returnIntValue = await commonObjExam.DataUploadedUpdateXml(dtExcelData, (short)ExaminationTypeStatic.PreEmployment, orgId);

                            if (returnIntValue > 0)
                            {
                                //--this is for checking health indicator------
                                var dsHealthIndicator = await commonObjExam.CalculateHealthIndicatorImport(dtExcelData, (short)ExaminationTypeStatic.PreEmployment, orgId);
                                // Both Result and CounsellingUpdateCount are read from the first
                                // row of the first table. A counselling alert is sent only when
                                // that count is above zero, but doctor assignment follows whenever
                                // Result is positive.
                                if (LordeFen.Core.Common.Common.CheckDsIsNull(dsHealthIndicator) && Convert.ToInt64(dsHealthIndicator.Tables[0].Rows[0]["Result"]) > 0)
                                {
                                    if (Convert.ToInt64(dsHealthIndicator.Tables[0].Rows[0]["CounsellingUpdateCount"]) > 0) //this function updates healthindicator, redflagstatus and counselling
                                    {
                                        var smsPredefine = new SMSPredefine
                                        {
                                            FirstAppointmentId = 0,
                                            ScriptType = "StoredProcedure",
                                            UserId = SecuritySession.UserProfile.UserId,
                                            OrgId = SecuritySession.UserProfile.OrgId
                                        };

                                        var alertNotification = new LordeFen.Infrastructure.Component.Alert.AlertNotification.AlertNotification(strConnectionString, _configuration, appSetting);
                                        await alertNotification.SendAlert((short)AlertMode.Counselling, smsPredefine,
                                           SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId);
                                    }
                                    //Assign appointment to doctor based on employee special health
                                    await commonObjExam.AssignAppointmentToDoctorXml(dtExcelData, (short)ExaminationTypeStatic.PreEmployment, orgId);
                                }
                            }
                            else {
                                // message already holds the success text here, so the reply
                                // becomes "Transferred Successfully!Some Error Occurred." with
                                // resultCode 0.
                                resultCode = 0;
                                message += "Some Error Occurred.";
                            }
                            
                        }
                        else
                        {
                            // If an error occurred in the database, retrieve the error message
                            string errorMessage = row.Table.Columns.Contains("ErrorMessage")
                                ? row["ErrorMessage"].ToString()
                                : "Unknown error occurred.";

                            // Uses the row's ErrorMessage column when present, otherwise a fixed
                            // fallback, and prefixes it with "Error: ".
                            message += "Error: " + errorMessage;
                        }
                    }
                    else
                    {
                        message += "Unexpected response from the database.";
                    }
                }
                else
                {
                    message += "No data returned from the stored procedure.";
                }

                return new JsonResult(new
                {
                    resultCode, message
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);

                return new JsonResult(new
                {
                    resultCode = 0,
                    error = "An error occurred while transferring the employee provider.",
                    details = ex.Message
                })
                {
                    StatusCode = StatusCodes.Status500InternalServerError
                };
            }
        }

        //------Providerappointment Doc Download, Upload To Round for Previous Appointment of existing Participants-----
        private async Task ProcessAppointmentFiles(DataSet resultDataSet, short examinationTypeId)
        {
            List<IFormFile> formFilesList = new List<IFormFile>();
               
                    foreach (DataTable resultDataTable in resultDataSet.Tables) //this is to access employee transfer tables (table) from the resultDataSet
                    {
                        if (resultDataTable.Rows.Count > 0)
                        {
                            foreach (DataRow row in resultDataTable.Rows) //this is for list out the employees from the particular previous provider appointment so that documents of all
                            // providerappointments can be moved to the round(this is rounddata)
                            {
                                var providerAppointmentIdObj = row["Id"]; //"Id" is the Provider appointment ID from ProviderAppointment Table
                                // DBNull in Id, OrgId, name or configid becomes an empty string,
                                // and a blank Id, OrgId or name skips the fetch with only a log
                                // entry.
                                var providerAppointmentIdString = providerAppointmentIdObj != DBNull.Value ? Convert.ToString(providerAppointmentIdObj) : string.Empty;

                                var orgIdObj = row["OrgId"];
                                var orgIdString = orgIdObj != DBNull.Value ? Convert.ToString(orgIdObj) : string.Empty;

                                string FileName = row["name"] != DBNull.Value ? Convert.ToString(row["name"]) : string.Empty;

                                string configId = row["configid"] != DBNull.Value ? Convert.ToString(row["configid"]) : string.Empty;

                                if (!string.IsNullOrWhiteSpace(orgIdString) && !string.IsNullOrWhiteSpace(providerAppointmentIdString) && !string.IsNullOrWhiteSpace(FileName))
                                {
                                    try
                                    {
                                        if (configId == "1")
                                        {

                                            var serverUrl = Request.Scheme + "://" + Request.Host.Value;

                                            // Resolved from the process working directory, so the
                                            // path is
                                            // wwwroot/Content/{org}/ProviderAppointmentDocuments/{appointment
                                            // id}/{file name} under wherever the app runs.
                                            var uploadDir = Path.Combine(Directory.GetCurrentDirectory(),
                                                "wwwroot",
                                                "Content",
                                                orgIdString,
                                                "ProviderAppointmentDocuments",
                                                providerAppointmentIdString);

                                            var filePath = Path.Combine(uploadDir, FileName);

                                            if (!System.IO.File.Exists(filePath))
                                            {
                                                // Thrown into the per-row catch, which logs it. No
                                                // upload then happens for that row because the list
                                                // stays empty.
                                                throw new FileNotFoundException($"The file '{FileName}' does not exist in the local file system.");
                                            }

                                            // Read the file and add it to formFilesList
                                            byte[] contentBytes = await System.IO.File.ReadAllBytesAsync(filePath); //this is for converting file to bytes
                                            var memoryStream = new MemoryStream(contentBytes); //this is to convert file to memory stream before adding it to the IFormFile
                                            
                                            memoryStream.Position = 0;

                                            var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", FileName) // formFile here has filepath(source) of the corresponding doc or image,providerappointmentid
                                            {
                                                Headers = new HeaderDictionary(),
                                                ContentType = MimeTypes.GetMimeType(FileName)
                                            };

                                            formFilesList.Add(formFile);
                                        }
                                        else if (configId == "3")
                                        {
                                            // Calls the GET handler directly as a method. Only a
                                            // FileContentResult yields a file; BadRequest, 403,
                                            // NotFound and 500 results fall through silently with
                                            // nothing added.
                                            var fileResult = await OnGetAzureFileNameofappointmentdoc(orgIdString, providerAppointmentIdString, FileName, configId); //this function will help to
                                            // get document from azure server from server and to filelist
                                            if (fileResult is FileContentResult fileContentResult)
                                            {
                                                var memoryStream = new MemoryStream(fileContentResult.FileContents);
                                                var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", FileName)
                                                {
                                                    Headers = new HeaderDictionary(),
                                                    ContentType = fileContentResult.ContentType
                                                };

                                                formFilesList.Add(formFile);
                                            }
                                        }
                                        else //download from central server
                                        {
                                            // The appointment id and the escaped file name go into
                                            // this site's DocumentShow URL with flag 25.
                                            var GetFileURL = $@"{Request.Scheme}://{Request.Host.Value}/CommonDocumentView/DocumentShow?code={providerAppointmentIdString}&flag=25&name={Uri.EscapeDataString(FileName)}";

                                            using var httpClient = new System.Net.Http.HttpClient();
                                            using var httpRequest = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, GetFileURL);
                                            // The incoming request's Cookie header is forwarded so
                                            // the internal request carries the same session as the
                                            // user.
                                            httpRequest.Headers.TryAddWithoutValidation("Cookie", Request.Headers["Cookie"].ToString());
                                            using var httpResponse = await httpClient.SendAsync(httpRequest);
                                            if (!httpResponse.IsSuccessStatusCode)
                                            {
                                                throw new FileNotFoundException($"The file '{FileName}' could not be retrieved from the central server.");
                                            }

                                            var contentBytes = await httpResponse.Content.ReadAsByteArrayAsync();
                                            var memoryStream = new MemoryStream(contentBytes);
                                            var formFile = new FormFile(memoryStream, 0, memoryStream.Length, "file", FileName)
                                            {
                                                Headers = new HeaderDictionary(),
                                                ContentType = MimeTypes.GetMimeType(FileName)
                                            };

                                            formFilesList.Add(formFile);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Log.Error(ex, "Error processing File download.");
                                    }
                                }
                                else
                                {
                                    Log.Error("Invalid data row: OrgId, ProviderAppointmentId, or FileName is missing.");
                                }

                                // These columns are read outside the try block, so a result table
                                // missing any of them makes the exception escape to the calling
                                // handler.
                                string CodeResult = row["Code"] != DBNull.Value ? Convert.ToString(row["Code"]) : string.Empty;
                                string ExaminationTypeResult = row["ExaminationTypeName"] != DBNull.Value ? Convert.ToString(row["ExaminationTypeName"]) : string.Empty;
                                string ExaminationTypeIdResult = row["examinationTypeId"] != DBNull.Value ? Convert.ToString(row["examinationTypeId"]) : string.Empty;
                                string SetupId = row["SetupId"] != DBNull.Value ? Convert.ToString(row["SetupId"]) : string.Empty;

                                // New upload

                                if (formFilesList.Count > 0)
                                {
                                    // Uploads just this row's file with examination type id, setup
                                    // id, type name and code taken from the row. The zero, empty
                                    // and false arguments are passed as literals.
                                    await _generalExaminationUpdateDB.UploadDocument(0, 0, ExaminationTypeIdResult,SetupId, ExaminationTypeResult, CodeResult, "", false, "", formFilesList,0,0);
                                }

                                // Cleared after each row so the next row uploads only its own
                                // file, including when this row's fetch failed.
                                formFilesList.Clear(); // Clear the list after each upload
                            }
                    }
                }
             
            
        }

        //this is for getting the document from cloudserver
        public async Task<IActionResult> OnGetAzureFileNameofappointmentdoc(string orgId, string providerAppointmentId, string fileName, string configId)
        {
            if (string.IsNullOrWhiteSpace(orgId) || string.IsNullOrWhiteSpace(providerAppointmentId) || string.IsNullOrWhiteSpace(fileName))
            {
                return BadRequest("One or more required parameters are null or empty.");
            }

            if (orgId != SecuritySession.UserProfile.OrgId.ToString())
            {
                return StatusCode(StatusCodes.Status403Forbidden);
            }

            if (!long.TryParse(providerAppointmentId, out _) || fileName.IndexOfAny(new[] { '/', '\\' }) >= 0 || fileName == "." || fileName == "..")
            {
                return BadRequest("One or more parameters are invalid.");
            }

            try
            {
                var storageAccount = Microsoft.Azure.Storage.CloudStorageAccount.Parse(StorageConnection);
                var blobClient = storageAccount.CreateCloudBlobClient();
                var container = blobClient.GetContainerReference("lordefencontainer");
                // The blob name mirrors the local layout. For example, org 5, appointment 77 and
                // file a.pdf give Content/5/ProviderAppointmentDocuments/77/a.pdf.
                var relativePath = $"Content/{orgId}/ProviderAppointmentDocuments/{providerAppointmentId}/{fileName}";
                var blockBlob = container.GetBlockBlobReference(relativePath);

                var exists = await blockBlob.ExistsAsync();
                if (!exists)
                {
                    return NotFound($"The file '{fileName}' does not exist in Azure Blob Storage.");
                }

                var memoryStream = new MemoryStream();
                await blockBlob.DownloadToStreamAsync(memoryStream);
                memoryStream.Position = 0;

                // Falls back to application/octet-stream when the blob has no stored content type.
                var contentType = blockBlob.Properties.ContentType ?? "application/octet-stream";
                return File(memoryStream.ToArray(), contentType, fileName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "An unexpected error occurred while retrieving the Azure file.");
                return StatusCode(500, "An error occurred while retrieving the file.");
            }
        }



        /// <summary>
        /// Returns providers for a round group as { value, text } pairs for the client dropdown.
        /// Unlike LoadProviderDropdownList, it filters only on IsConfirmByProvider. It returns JSON
        /// null when the query failed (no tables) or threw.
        /// </summary>
        public async Task<JsonResult> OnGetLoadProviderListBasedOnRound(int roundGroupId)
        {
            try
            {
                var providerList = await LoadProviderMaster(roundGroupId);
                if (providerList != null && providerList.Tables.Count > 0)
                {
                    DataTable providerDataTable = providerList.Tables[0];
                    var result = (providerDataTable.AsEnumerable().Where(row => row.Field<bool?>("IsConfirmByProvider") == true)
                        .Select(row => new { value = row["Id"], text = row["Title"] })).ToList();
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new JsonResult(null);
        }

        /// <summary>
        /// One grid row of the employee transfer list. IsChecked comes back from the form, and
        /// ExaminationId and ParticipantCode drive the transfer and the document moves.
        /// </summary>
        public class TransferEmployee
        {
            public bool IsChecked { get; set; }
            public long ExaminationId { get; set; }
            public string ParticipantCode { get; set; }
            public string ParticipantName { get; set; }
            public string DepartmentName { get; set; }
        }
        /// <summary>
        /// Posted filter for the search and the transfer. From and To round ids also name the
        /// HistoryData folders that documents move between.
        /// </summary>
        public class EmployeeFilter
        {
            public int FromSubLocationId { get; set; }
            public int FromRoundId { get; set; }
            public int ToSubLocationId { get; set; }
            public int ToRoundId { get; set; }
            public int ExaminationType { get; set; }
            public string SearchCode { get; set; }
        }
        /// <summary>
        /// Element type of the bound ProviderEmployeeList.
        /// </summary>
        public class Employee
        {
            public string EmployeeCode { get; set; }
            public string EmployeeName { get; set; }
            public string AppointmentNumber { get; set; }
            public DateTime AppointmentDate { get; set; }
            public string Location { get; set; }
            public string Company { get; set; }
            public string Gender { get; set; }
            public int Age { get; set; }
        }
    }


}
