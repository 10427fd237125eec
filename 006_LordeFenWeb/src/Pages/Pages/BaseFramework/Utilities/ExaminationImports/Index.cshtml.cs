/*
 * Backs a screen where the user picks a round group, a sub-location and a round, then downloads a
 * spreadsheet listing employees and their missing test parameters. The constructor reads
 * configuration and permissions. OnGet fills the round-group and store-location lists. The AJAX
 * handlers return dropdown data as JSON. OnPostExport runs a stored procedure and returns its
 * first table as a file. The data-access helpers are properties that build a new object on every
 * read from the shared connection-string options. AllowExecute, set once in the constructor,
 * decides which store location the export queries.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage.Shared.Protocol;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System.Data;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ExaminationImports
{
    public partial class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Parsed with int.Parse in the constructor, so a missing or non-numeric configuration
        /// value stops the page from being created.
        /// </summary>
        private readonly int ImportExaminationMAXLimit;
        /// <summary>
        /// Filled from getconnectionstring(configuration), not from the injected options; the
        /// injected options only reach the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IOptions<LordeFen.Core.AppSettings> appset;
        private readonly IWebHostEnvironment Env;
        private readonly IHttpContextAccessor context;
        private readonly IConfiguration _configuration;
        public readonly string UploadConfiguration;
        public readonly string StorageConnection;
        public readonly string DocumentPath;
        private readonly IRuleEngineProvider _ruleEngineProvider;
        public string ScreenName { get; set; }

        public bool AllowRead { get; set; }

        public bool AllowExecute { get; set; }
        [BindProperty]
        public List<SelectListItem> ExaminationTypeList { get; set; }

        [BindProperty]
        public int ExaminationTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> storelocationList { get; set; }

        /// <summary>
        /// The location chosen on the form and preselected by LoadStoreLoaction. It is the one
        /// OnPostExport sends when the user has Execute permission. It differs only by case from
        /// StoreLocationId, which GetPermission sets.
        /// </summary>
        [BindProperty]
        public int storeLocationId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundList { get; set; }

        [BindProperty]
        public int RoundId { get; set; }
        [BindProperty]
        public List<SelectListItem> RoundGroupList { get; set; }
        [BindProperty]
        public int RoundGroupId { get; set; }
        [BindProperty]
        public int Examid { get; set; }
        public string Validation { get; set; }
        [BindProperty]
        public string listrecord { get; set; }
        /// <summary>
        /// Holds the last result of OnPostBindDropDowns; only its first table is returned to the
        /// client.
        /// </summary>
        [BindProperty]
        public DataSet dtExaminationData { get; set; }

        [BindProperty]
        public DataSet ResultDs { get; set; }
        [BindProperty]
        public bool isHidden { get; set; }

        [BindProperty]
        public int ScreenId { get; set; }

        public bool IsAudiometryResultRemarkManualUpdate { get; set; }
        public bool IsManuallyUpdatePulmonaryResult { get; set; }
        public bool IsRenalParameterAutoCalculate { get; set; }
        /// <summary>
        /// Set only by GetPermission: the user's own location without Execute permission, otherwise
        /// 0.
        /// </summary>
        [BindProperty]
        public int StoreLocationId { get; set; }
        [BindProperty]
        public bool IsMandatoryDoctor { get; set; }
        /// <summary>
        /// The order matters: strConnectionString must be assigned before SetScreenTitle uses it.
        /// GetPermission runs last among the settings because it only needs the session profile.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IOptions<LordeFen.Core.AppSettings> _appset, IHttpContextAccessor httpContextAccessor, IRuleEngineProvider ruleEngineProvider) : base(httpContextAccessor, _strConnectionString)
        {

            Env = _environment;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportExaminationAll, strConnectionString);
            context = httpContextAccessor;
            appset = _appset;
            // int.Parse throws if the value is not a whole number, for example "100.5", so the
            // page cannot be constructed.
            ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.ImportExaminationMAXLimit"));
            _configuration = configuration;
            ScreenId = (int)BaseframeworkScreenId.Utilities.ImportExaminationAll;
            // Retrieve the dynamic document paths from configuration
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // bool.Parse accepts only "true" or "false" in any letter case; any other text, such
            // as "1", throws here.
            IsAudiometryResultRemarkManualUpdate = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAudiometryResultRemarkManualUpdate"));
            IsManuallyUpdatePulmonaryResult = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsManuallyUpdatePulmonaryResult"));
            IsRenalParameterAutoCalculate = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsRenalParameterAutoCalculate"));
            GetPermission();
            _ruleEngineProvider = ruleEngineProvider;

        }

        /// <summary>
        /// Each read creates a fresh clConn, so two uses in one statement, such as GetSqlParam and
        /// getDataSetAsync, work on different instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        private CommonFunction commonFunction
        {
            get { return new CommonFunction(strConnectionString, _configuration); }
        }

        private CommonExaminationValidation commonObjExam
        {
            get
            {
                return new CommonExaminationValidation(strConnectionString, appset, _configuration, context, _ruleEngineProvider);
            }
        }

        public MedicalValidationService _medicalValidationService
        {
            get { return new MedicalValidationService(_ruleEngineProvider); }
        }
        private ExaminationDiagnosisDB EDObject
        {
            get { return new ExaminationDiagnosisDB(strConnectionString); }
        }
        private ImportExaminationDB IEObject
        {
            get { return new ImportExaminationDB(strConnectionString); }
        }
        private ExaminationDB objExam
        {
            get { return new ExaminationDB(strConnectionString, appset); }
        }
        private CommonMasterDB CommonMasterService
        {
            get { return new CommonMasterDB(strConnectionString); }
        }
        private SecurityCommonFunctionsDB SecurityService
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, context); }
        }
        public CommonDocumentUploadController _commonDocumentUpload
        {
            get { return new CommonDocumentUploadController(Env, strConnectionString, context, _configuration); }
        }

        /// <summary>
        /// Without Execute permission the location is pinned to the user's profile location; with
        /// it, StoreLocationId is left at 0.
        /// </summary>
        private void GetPermission()
        {
            AllowRead = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportExaminationAll, PermissionType.Read);
            AllowExecute = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportExaminationAll, PermissionType.Execute);
            if (!AllowExecute)
            {
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            else
            {
                StoreLocationId = 0;
            }
        }
        /// <summary>
        /// Runs the two loads one after the other, so both lists are filled before the page
        /// renders.
        /// </summary>
        public async Task OnGet()
        {
            await LoadRoundGroup();
            await LoadStoreLoaction();
        }
        /// <summary>
        /// Calls the procedure with the user's org id and serialises the first result table to
        /// JSON. Reading Tables[0] throws if the procedure returns no tables.
        /// </summary>
        public async Task<JsonResult> OnPostBindDropDowns()
        {
            DataSet dsExaminationData = await clConnObj.getDataSetAsync("sExamination.pExaminationMainTypeGet", CommandType.StoredProcedure, new List<SqlParameter>
            {
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
            }.ToArray());
            dtExaminationData = dsExaminationData;
            return new JsonResult(clConnObj.DataTableToJSON(dtExaminationData.Tables[0]));
        }
        /// <summary>
        /// Loads the user's store locations with the arguments 0, 3 and null. It preselects the
        /// entry whose value equals the profile's StoreLocationId and stops at the first match. If
        /// nothing matches, storeLocationId keeps its current value, which is 0 on a fresh GET.
        /// Convert.ToInt32 throws on a non-numeric item value.
        /// </summary>
        public async Task LoadStoreLoaction()
        {
            storelocationList = await commonFunction.GetUserStoreLocation(0, 3, null);
            if (storelocationList != null && storelocationList.Count > 0)
            {
                foreach (var item in storelocationList)
                {
                    if (Convert.ToInt32(item.Value) == SecuritySession.UserProfile.StoreLocationId)
                    {
                        storeLocationId = Convert.ToInt32(item.Value);
                        return;
                    }
                }
            }
        }
        public async Task LoadRoundGroup()
        {
            // ORDER BY 1 sorts by the first selected column, the group id, not by the name.
            string query = "SELECT  DISTINCT RoundGroupId as Value, RoundGroupName as text FROM sExamination.ExaminationRoundGroup where OrgId=@rOrgId order by 1;";
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            RoundGroupList = result.ToList();
        }
        /// <summary>
        /// Returns the unlocked rounds of one group at one sub-location as value/text pairs. Each
        /// text joins group name, round type, a gender label and the from/to dates. GenderType 3
        /// gives "Males", 6 gives "Both", and every other value gives "Females". CONVERT style 103
        /// formats the dates as dd/mm/yyyy, and ORDER BY 2 sorts by that text.
        /// </summary>
        public async Task<JsonResult> OnGetRound(int StoreLocationId, int RoundGroupId)
        {
            string query = @" select ExaminationRoundId as Value,RoundGroupName+', '+RoundType+' ,Gender'+'('+Case when a.GenderType=3 then 'Males' 
     when  a.GenderType=6 then 'Both' 
else 'Females' end +')' +CONVERT(VARCHAR, cast(FromDate as date), 103)+ ' To '+CONVERT(VARCHAR, cast(ToDate as date), 103) as text from sExamination.ExaminationRound a join sExamination.ExaminationRoundGroup b on a.ExaminationRoundGroupId=b.RoundGroupId where a.OrgId=@rOrgId and  ExaminationRoundGroupId=@rRoundGroupId and SubLocationStoreLocationId=@rStoreLocationId and a.IsRecordLocked=0 order by 2;";

            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(query, CommandType.Text, clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()), clConnObj.GetSqlParam("@rRoundGroupId", SqlDbType.Int, RoundGroupId.ToString()));
            RoundList = result.ToList();
            return new JsonResult(RoundList);
        }
        /// <summary>
        /// Looks up a single group by id within the user's org. If no row matches, it returns an
        /// empty JSON array and replaces RoundGroupList with an empty list.
        /// </summary>
        public async Task<JsonResult> OnGetRoundGroupChanges(int RoundGroupId)
        {
            string query = "SELECT  RoundGroupId as Value, RoundGroupName as text FROM sExamination.ExaminationRoundGroup where OrgId=@rOrgId and  RoundGroupId=@rRoundGroupId order by 2;";
            IEnumerable<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> result = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(query, System.Data.CommandType.Text, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rRoundGroupId", System.Data.SqlDbType.Int, RoundGroupId.ToString()));
            RoundGroupList = result.ToList();
            return new JsonResult(RoundGroupList);

        }
        /// <summary>
        /// Exports missing-parameter rows for the chosen round group. Every failure path puts a
        /// message in TempData.
        /// </summary>
        public async Task<IActionResult> OnPostExport()
        {
            try
            {
                // This path returns Page() instead of redirecting, so the dropdown lists must be
                // reloaded here or the redisplayed form would have empty selects.
                if (RoundGroupId <= 0)
                {
                    TempData["ErrorMessage"] = "No Record Found";
                    await LoadRoundGroup();
                    await LoadStoreLoaction();
                    return Page();
                }
                // RoundId is sent as it is, even when it is 0. The location sent is
                // storeLocationId with Execute permission, otherwise the user's own location.
                var ds =
                     await clConnObj.getDataSetAsync("sExamination.PHelathIndexMissingParameterNew", CommandType.StoredProcedure,
                    new List<SqlParameter>
                    {
                        clConnObj.GetSqlParam("@rSetupId",SqlDbType.BigInt,RoundId.ToString()),
                        clConnObj.GetSqlParam("@rSetupGroupId",SqlDbType.BigInt,RoundGroupId.ToString()),
                        clConnObj.GetSqlParam("@rStorelocation",SqlDbType.Int,(AllowExecute ? storeLocationId : SecuritySession.UserProfile.StoreLocationId).ToString()),
                    }.ToArray());
                // The true branch builds the file; the false branch redirects with "No Records
                // Found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    try
                    {
                        // The columns are reordered before the renames because SetColumnsOrder
                        // refers to the original names "StoreLocation" and "Setup".
                        ds.Tables[0].SetColumnsOrder("StoreLocation", "EmployeeCode", "EmployeeName", "MissingParameterName", "Setup");
                       
                        // These renames set the column headers in the exported sheet.
                        ds.Tables[0].Columns["StoreLocation"].ColumnName = "SubLocation";
                        ds.Tables[0].Columns["Setup"].ColumnName = "Round";

                        var document = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                        if (LordeFen.Core.Common.Common.CheckNullString(document) != "")
                        {
                            if (document.Length > 0)
                            {
                                // The download name uses the format dd_MM_yyyy_hh_mm_ss, where hh
                                // is the 12-hour clock hour. An export at 2:05:09 in the afternoon
                                // ends in "_02_05_09.xls".
                                return File(document, "application/text", fileDownloadName: "TestParameter-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                            }
                        }

                        return File(document, "application/text", fileDownloadName: "TestParameter-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "No Records Found";
                    return RedirectToPage("./Index");
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Maps each row to an ExaminationImports using the five original column names. It returns
        /// null, not an empty list, when the table is null or empty. It also returns null when
        /// mapping throws, for example on a missing column, in which case the exception is only
        /// logged.
        /// </summary>
        public List<ExaminationImports> DatasetTolist(DataTable dt)
        {

            List<ExaminationImports> examinationImport = null;
            try
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    examinationImport = dt.AsEnumerable().Select(r => new ExaminationImports
                    {
                        EmployeeCode = r["EmployeeCode"].ToString(),
                        EmployeeName = r["EmployeeName"].ToString(),
                        Setup = r["Setup"].ToString(),
                        MissingParameterName = r["MissingParameterName"].ToString(),
                        StoreLocation = r["StoreLocation"].ToString(),
                    }).ToList();

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return examinationImport;
        }

        /// <summary>
        /// Accepts only digits, '.' and a leading '-'. The text must then parse as a double within
        /// [min, max], both ends inclusive. For example, "-12.5" with a range of -20 to 0 passes
        /// each check and returns true. "1-2" fails because '-' is at index 1. "1.2.3" fails the
        /// single-point check. "--5" passes the first checks but fails TryParse. An empty string
        /// reaches TryParse, which fails, so the method returns false.
        /// </summary>
        private bool IsValidNumber(string value, double min, double max)
        {
            // Check if value contains digits, decimal point, and an optional minus sign
            if (value.Any(c => !char.IsDigit(c) && c != '.' && c != '-'))
            {
                return false;

            }

            // A minus is allowed only at index 0. A lone "-" is rejected here before parsing.
            if (value.IndexOf('-') > 0 || value == "-")
            {
                return false;
            }

            // Check for only one decimal point
            if (value.Count(c => c == '.') > 1)
            {
                return false;
            }
            // Check for exponential notation (e) or a 'd' character
            if (value.Contains("e", StringComparison.OrdinalIgnoreCase) || value.Contains("d", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            // Convert the value to double and check the allowed range
            if (double.TryParse(value, out var result))
            {
                return result >= min && result <= max;
            }

            // Reached when the text passes the character checks but still cannot be parsed, as
            // with "--5" or "".
            return false;
        }

    }
}
