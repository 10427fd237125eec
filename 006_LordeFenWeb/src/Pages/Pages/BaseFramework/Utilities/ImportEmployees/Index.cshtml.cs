/*
 * Imports employees from an uploaded spreadsheet and exports master lists as spreadsheets. An
 * import handler reads the file named in session from the organisation's Content folder and
 * deletes it. It then checks the row count and headers, and sends the rows either through a
 * database code check (CheckEmployeeAvaliblity) or straight to one of two row validators.
 * GetEmployeesDatas takes most master fields as plain text, while GetEmployeesDatasResticative
 * resolves each one against lookup tables. Both collect every problem in ValidateEmp and save all
 * rows or none; results reach the user through TempData, and the doctor drop-down cache is cleared
 * after an import.
 */
using System.Security.Cryptography;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System.Text;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using static LordeFen.Core.Framework.UtilityBE.CommonMaster;
using System.Data;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Serilog;
using System.Globalization;
using LordeFen.Infrastructure.Business.RuleValidation;
using System.Xml.XPath;
using Microsoft.AspNetCore.SignalR;
using LordeFen.Web.Hubs;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Core.Common;
using LazyCache;
using CommonClass = LordeFen.Core.Common.Common;
using CommonExaminationValidation = LordeFen.Web.Controllers.CommonExaminationValidation;
using Master = LordeFen.Web.Pages.Pages.Common.Master;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportEmployees
{
    /// <summary>
    /// The constructor already does database work: it loads the screen title, the permission flags
    /// and the licensing state, so each request pays for those queries before any handler runs.
    /// Per-request state such as ExcelData, ValidateEmp, RecordNo and Permission lives in fields
    /// shared by the handlers and the private validators they call, so the validators only work
    /// correctly when called from a handler that has filled them first.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Filled in the constructor by SetScreenTitle from the ImportEmployee screen id, using the
        /// connection options built from configuration.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the Update permission of the ImportEmployee task; false until
        /// the constructor has run.
        /// </summary>
        public bool AllowEdit = false;
        /// <summary>
        /// Set by GetPermission from the Create permission of the ImportEmployee task.
        /// </summary>
        public bool AllowCreate = false;
        /// <summary>
        /// Chooses the import route. 0 or 1 sends the rows through CheckEmployeeAvaliblity first;
        /// any other value goes straight to a row validator. OnPostImportExaminations overwrites it
        /// from the JSON body's id. OnPostImportResticated relies on form binding, so an id that is
        /// not posted stays 0 and takes the database-check route.
        /// </summary>
        [BindProperty]
        public int _Id { get; set; }
        /// <summary>
        /// Number of rows the last validator loop processed before it stopped. After the loop it is
        /// compared with the sheet's row count, and a smaller value means a blank row ended the
        /// loop early.
        /// </summary>
        int RecordNo;

        [BindProperty]
        public string Code { get; set; }
        /// <summary>
        /// Accumulated validation text, where the empty string means no problem so far. The
        /// handlers fill it from the header checks and call the validators only when it is empty.
        /// The validators then append per-row messages and save only if it is still empty at the
        /// end.
        /// </summary>
        public string ValidateEmp { get; set; }

        #region variables
        /// <summary>
        /// Replaced in the constructor by getconnectionstring(configuration), so every helper
        /// property below uses that value, not the options passed to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath for locating the uploaded sheet. The field name hides
        /// System.Environment, which is why the message code writes System.Environment.NewLine in
        /// full.
        /// </summary>
        private IWebHostEnvironment Environment;
        private IHttpContextAccessor context;
        /// <summary>
        /// Assigned at the end of the constructor and read only by _chatHub, so that helper cannot
        /// be used earlier in the constructor body.
        /// </summary>
        private readonly IHubContext<ChatHub> hubContext;
        /// <summary>
        /// Taken from the second IConfiguration parameter at the end of the constructor; the first
        /// one is used only to build the connection string.
        /// </summary>
        private readonly IConfiguration configuration;
        private readonly IOptions<AppSettings> appset;
        /// <summary>
        /// Passed into CommonExaminationValidation each time commonObjExam is read.
        /// </summary>
        private readonly IRuleEngineProvider _ruleEngineProvider;
        #endregion

        #region public properties
        [BindProperty]
        public long UserId { get; set; }
        /// <summary>
        /// Result of the master-data import restriction lookup in GetPermission; false when that
        /// lookup returns no row. CheckEmployeeAvaliblity uses it to pick the validator, and
        /// GetEmployeesDatasResticative lets a true value create nationalities the sheet names but
        /// the master lacks.
        /// </summary>
        [BindProperty]
        public bool Permission { get; set; }
        [BindProperty]
        public List<GetEmployeeList> Employeelist { get; set; }
        /// <summary>
        /// DataSet read from the uploaded sheet for the current request. The validators test blank
        /// rows on this property while they check the objDs argument, so it must refer to the same
        /// DataSet they are given; failure paths set it to null.
        /// </summary>
        [BindProperty]
        public DataSet ExcelData { get; set; }
        /// <summary>
        /// Summary of rows read and rows imported, set only after a successful save by either
        /// validator.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }
        /// <summary>
        /// After construction this is true only when the organisation's licensed-employee flag is
        /// on and the limit check already returns -104. In that state the import handlers check the
        /// limit again and refuse the upload when it still returns -104.
        /// </summary>
        [BindProperty]
        public bool IsLicensedEmployee { get; set; }

        /// <summary>
        /// Row shape for Employeelist: an employee id with code, photo and sign text.
        /// </summary>
        public class GetEmployeeList
        {
            public long EmployeeId { get; set; }
            public string code { get; set; }
            public string photo { get; set; }
            public string sign { get; set; }

        }

        #endregion
        #region constructor

        /// <summary>
        /// Order matters in this body. strConnectionString must be set before SetScreenTitle,
        /// GetPermission and GradeObject use it, because each helper property builds its client
        /// from that field. The two .Result calls block the constructing thread until the licensing
        /// queries finish. configuration, hubContext and _ruleEngineProvider are assigned last, so
        /// commonObjExam and _chatHub would see unset fields if used earlier here.
        /// </summary>
        public IndexModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IHubContext<ChatHub> _hubContext, IConfiguration _Configuration, IRuleEngineProvider ruleEngineProvider)
           : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            // The options built here from configuration replace the injected _strConnectionString
            // for this class; the base constructor still received the injected one.
            strConnectionString = getconnectionstring(configuration);
            // Needs strConnectionString from the previous step; the title is looked up by the
            // ImportEmployee screen id.
            ScreenName = SetScreenTitle((int)BaseframeworkScreenId.Utilities.ImportEmployee, strConnectionString);

            context = httpContextAccessor;
            // Runs the permission and restriction queries synchronously during construction, so an
            // exception there stops the page model from being created.
            GetPermission();

             // Waits on the async configuration read; GetLicensedEmployee itself catches its
             // errors and returns false, so this line yields false rather than throwing when the
             // read fails.
             IsLicensedEmployee= GetLicensedEmployee().Result;
            var result = GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId).Result;

            // Both conditions must hold: the configuration flag on and the limit check returning
            // -104. With the flag on and a result of 0, or the flag off and -104, the property
            // ends false and the import handlers skip their own limit check.
            if (result == -104 && IsLicensedEmployee)
            {
                IsLicensedEmployee = true;
            }
            else
            {
                IsLicensedEmployee = false;
            }
            // The second IConfiguration parameter is the one kept for the helpers built later; it
            // is not used for the connection string.
            this.configuration = _Configuration;
            hubContext = _hubContext;
            _ruleEngineProvider = ruleEngineProvider;
        }

        #endregion

        /// <summary>
        /// Each access builds a new clConn from strConnectionString. An expression such as
        /// clConnObj.pgetDataSet(..., clConnObj.GetSqlParam(...)) therefore creates one instance
        /// for the call and one for each parameter.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        private OrganizationDepartmentMasterDB dbObject
        {
            get { return new OrganizationDepartmentMasterDB(strConnectionString); }
        }

        private EmployeeDesignationDB EDObject
        {
            get { return new EmployeeDesignationDB(strConnectionString); }
        }

        /// <summary>
        /// A new EmployeeDetailsDB on every access. It serves the licensed-employee limit check in
        /// the constructor, in both import handlers and after each save, and also the grade export.
        /// </summary>
        private EmployeeDetailsDB GradeObject
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        
        private CommonMasterDB CommonMasterService
        => new CommonMasterDB(strConnectionString);

        /// <summary>
        /// Built with context, so it is usable only after the constructor has stored
        /// httpContextAccessor.
        /// </summary>
        private SecurityCommonFunctionsDB SecurityService
        => new SecurityCommonFunctionsDB(strConnectionString, context);

        /// <summary>
        /// Used by GetLicensedEmployee to read the organisation's system configuration.
        /// </summary>
        public SecurityDB SecurityServiceClient
       => new SecurityDB(strConnectionString);
        /// <summary>
        /// ImportEmployeesAdd on this helper performs the batch save in both validators.
        /// </summary>
        private ImportEmployeeDB ImportService
        => new ImportEmployeeDB(strConnectionString);
        /// <summary>
        /// Built on every access from appset, configuration, context and the rule engine provider;
        /// GetEmployeesDatas uses it to trim the sheet's string fields before validating.
        /// </summary>
        private CommonExaminationValidation commonObjExam
    => new CommonExaminationValidation(strConnectionString, appset, configuration, context, _ruleEngineProvider);
        /// <summary>
        /// Built on every access and needs hubContext, which is assigned at the end of the
        /// constructor.
        /// </summary>
        private ChatHub _chatHub
        => new ChatHub(strConnectionString, context, configuration, hubContext);

        /// <summary>
        /// Sets AllowEdit and AllowCreate from the ImportEmployee task permissions, then reads the
        /// import restriction setting for the user's store location. Permission is written only
        /// when the query returns a row; otherwise it keeps its default false. The first column of
        /// that row goes through Convert.ToBoolean, and a value it cannot convert throws out of the
        /// constructor.
        /// </summary>
        private void GetPermission()
        {
            //Get Permission Allow For edit
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportEmployee, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
            //Get Permission Allow For Create
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportEmployee, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
            string resStr = Resource.MasterDataImportRestrction;
            // The item key selects the setting, and the source id is the user's store location,
            // passed as text for the int parameter.
            DataSet dsRestrct = clConnObj.pgetDataSet(resStr
            , clConnObj.GetSqlParam("@rItemKey", System.Data.SqlDbType.VarChar, "sHrm.IsImportRestrictedMasterData")
            , clConnObj.GetSqlParam("@rSourceId", System.Data.SqlDbType.Int, Convert.ToString(SecuritySession.UserProfile.StoreLocationId)));


            // Only the row count is tested; the query result is expected to contain at least one
            // table.
            if (dsRestrct.Tables[0].Rows.Count > 0)
            {

                Permission =  Convert.ToBoolean( dsRestrct.Tables[0].Rows[0][0]);
            }
        }

        /// <summary>
        /// Empty because the constructor has already computed the title, the permission flags and
        /// the licensing state the page uses.
        /// </summary>
        public void OnGet()
        {
        }

        #region 0. Get Licensed Employee
        /// <summary>
        /// Returns the IsLicensedEmployee column of the first configuration row for the user's
        /// organisation. The local variable of the same name hides the property, so this method
        /// never sets the property; the constructor assigns the result. Any failure is logged and
        /// yields false; for example a stored 1 makes Convert.ToBoolean(string) throw, because it
        /// accepts only True or False in any case.
        /// </summary>
        public async Task<bool> GetLicensedEmployee()
        {
            bool IsLicensedEmployee = false;
            try
            {
                DataSet dss = await SecurityServiceClient.GetSystemConfiguration(CommonClass.CheckNullInt(SecuritySession.UserProfile.OrgId));

                // The column is read only when CommonClass.CheckDsIsNull returns true for the
                // result; otherwise the method returns false.
                if (CommonClass.CheckDsIsNull(dss))
                {
                    IsLicensedEmployee = Convert.ToBoolean(dss.Tables[0].Rows[0]["IsLicensedEmployee"].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return IsLicensedEmployee;
        }
        #endregion

        #region Import Excel Examinations
        /// <summary>
        /// Handler posted as JSON. The body's id becomes _Id and selects the route. Each return
        /// hands back the same empty JSON string, so the caller learns the outcome only from the
        /// TempData messages set on the way. The file named in session is read once and deleted, so
        /// a second call for the same upload ends in 'Please upload file'.
        /// </summary>
        public async Task<JsonResult> OnPostImportExaminations([FromBody] object formData)
        {
            string strRes = "";
            // Turns the body back into text and parses it with Newtonsoft, so id can be read as a
            // dynamic member.
            dynamic dataForm = JsonConvert.DeserializeObject(formData.ToString());
            this._Id = dataForm.id;
            try
            {
                string Messages = string.Empty;
                LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees objImp = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                if (HttpContext.Session.GetString("FileName") != null) // Check Sheet is empty Upload
                {
                    // Only when the constructor found the flag on and the limit already reached.
                    // The limit is checked again here, and a -104 result returns before the file
                    // is touched, so the uploaded file stays on disk.
                    if (IsLicensedEmployee == true)
                    {
                        int result = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (result == -104)
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            return new JsonResult(strRes);
                        }

                    }

                    // The file name comes from the session that was set at upload. The file sits
                    // under the organisation's folder in wwwroot/Content.
                    var filePath = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    // A session name whose file is gone, for example because an earlier request
                    // already imported and deleted it, lands in the 'Please upload file' branch
                    // below.
                    bool exists = System.IO.File.Exists(filePath);
                    if (exists == true)
                    {
                        if (filePath != null)
                        {
                            DataSet dtExcelData = new DataSet();
                            DataTable dt = new DataTable();
                            // Reads the whole workbook into a DataSet; only Tables[0] is used from
                            // here on.
                            dtExcelData = Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(filePath);
                            // The file is deleted straight after reading, before any validation,
                            // so a rejected sheet must be uploaded again.
                            System.IO.File.Delete(filePath);

                            var message = string.Format("Saved the file to the server: {0}", filePath);
                            string messages = string.Empty;
                            // Set here because the validators test blank rows on ExcelData while
                            // they walk the same DataSet passed as an argument.
                            ExcelData = dtExcelData;
                            #region "Validating Data in Excel"
                            // Runs before the emptiness test below: a workbook with no tables
                            // throws here and is reported as 'Error on loading data'. 300 rows
                            // pass and 301 are refused.
                            if (dtExcelData.Tables[0].Rows.Count > 300)
                            {
                                TempData["ErrorMessage"] = "You can not import more than 300  data";
                                return new JsonResult(strRes);
                            }
                            #region "File Validate"
                            string query = string.Empty;  //Get Information About Header From DB for Validations
                            // The row-limit test has already read Tables[0], so by now only a zero
                            // row count can make this test fail.
                            if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                            {

                                // Loads the expected header definitions for the Employee
                                // functionality through the query held in
                                // Resource.DoctorInformation.
                                string strDatas = Resource.DoctorInformation;
                                var Data = await clConnObj.getDataSetAsync(strDatas, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Employee"));
                                // The header check and the file check each return text; their
                                // concatenation is empty only when neither found a problem.
                                ValidateEmp = Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(Data, dtExcelData); //Validate File Header with DB Header  and Validate Header
                                ValidateEmp = ValidateEmp + Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]); //Validate Excel file  Correct

                                // Header or structure problems stop here as a warning. Nothing is
                                // saved, and the cache-clearing code at the end of the method is
                                // skipped.
                                if (ValidateEmp != "")
                                {
                                    TempData["WarningTitle"] = "Validation !";
                                    TempData["WarningMessage"] = ValidateEmp;
                                    return new JsonResult(strRes);
                                }
                                if (ValidateEmp == "")
                                {
                                    // Ids 0 and 1 go through the database code check, which then
                                    // picks a validator by Permission. The import, if any, happens
                                    // inside CheckEmployeeAvaliblity, so the cache is cleared
                                    // after it returns.
                                    if (this._Id == 1 || this._Id == 0)
                                    {
                                        await CheckEmployeeAvaliblity(dtExcelData);
                                        // Removes the cached doctor drop-down lists for this
                                        // organisation and store location so that new employees
                                        // appear. The key is
                                        // OrgId_StoreLocationId_LoadDoctorDropDownListsNg; for
                                        // organisation 12 and location 3 that is
                                        // 12_3_LoadDoctorDropDownListsNg.
                                        new CachingService().Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");

                                        return new JsonResult(strRes);
                                    }
                                }
                                // Reached only when _Id is neither 0 nor 1. This route always uses
                                // GetEmployeesDatas, whatever Permission holds, and skips the
                                // database code check.
                                if (ValidateEmp == "")
                                {
                                    await GetEmployeesDatas(dtExcelData); // Check Valid Data And Upload Data
                                    new CachingService().Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                                    return new JsonResult(strRes);
                                }
                                else
                                {
                                    TempData["WarningTitle"] = "Validation !";
                                    TempData["WarningMessage"] = ValidateEmp;
                                }



                            }
                            else
                            {
                                // Zero data rows in the first sheet end here with 'Record not
                                // found'.
                                TempData["WarningTitle"] = "Validation !";
                                TempData["WarningMessage"] = "Record not found";
                                return new JsonResult(strRes);
                            }
                            #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        TempData["WarningTitle"] = "Validation !";
                        TempData["WarningMessage"] = "Please upload file";
                    }
                }
                else
                {

                    // No file name in session means no upload was recorded for this session; the
                    // method then falls through to the cache reset at its end.
                    TempData["WarningTitle"] = "Validation !";
                    TempData["WarningMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading, validating or importing ends here. The method still
                // continues to the common reset and returns the empty JSON result.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Reached only by paths that do not return early. The returns after an import remove
            // the cache themselves; a validation failure or the limit warning skip this reset and
            // the cache removal below.
            ExcelData = null;
            IAppCache cache = new CachingService();
            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
            return new JsonResult(strRes);

        }
            #endregion
            #region "Import Employee Resticted"
            /// <summary>
            /// Form-post counterpart of OnPostImportExaminations. Here _Id comes from form binding,
            /// an empty sheet is refused explicitly, and header problems go to ErrorMessage. The
            /// route for ids other than 0 and 1 uses GetEmployeesDatasResticative. Results are a
            /// mix of Page() and redirects to ./Index, and TempData carries the messages across
            /// either.
            /// </summary>
            public async Task<ActionResult> OnPostImportResticated()
        {
            try
            {
                string Messages = string.Empty;
                LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees objImp = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                if (HttpContext.Session.GetString("FileName") != null) // Check Sheet is empty Upload
                {
                    if (IsLicensedEmployee == true)
                    {
                        // Same limit check as the JSON handler; returning Page() here leaves the
                        // uploaded file in place.
                        int result = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (result == -104)
                        {
                            TempData["WarningTitle"] = "Warning !";
                            TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                            return Page();
                        }

                    }

                    // Same path rule as the JSON handler: web root, Content, the organisation id,
                    // then the session file name.
                    var filePath = Environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + HttpContext.Session.GetString("FileName");
                    bool exists = System.IO.File.Exists(filePath);
                    if (exists == true)
                    {
                        if (filePath != null)
                        {
                            DataSet dtExcelData = new DataSet();
                            DataTable dt = new DataTable();
                            dtExcelData = Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(filePath);
                            // Deleted before validation, as in the JSON handler, so any rejection
                            // below needs a fresh upload.
                            System.IO.File.Delete(filePath);

                            var message = string.Format("Saved the file to the server: {0}", filePath);
                            string messages = string.Empty;
                            ExcelData = dtExcelData;
                            #region "Validating Data in Excel"
                            // Unlike the JSON handler, zero rows get their own message and a
                            // redirect, so the 'Record not found' branch below cannot trigger for
                            // a sheet that has a first table.
                            if (dtExcelData.Tables[0].Rows.Count <= 0)
                            {
                                TempData["ErrorMessage"] = "Sheet is empty";
                                return RedirectToPage("./Index");
                            }
                            // Same 300-row ceiling as the JSON handler; 301 rows redirect with an
                            // error.
                            if (dtExcelData.Tables[0].Rows.Count > 300)
                            {
                                TempData["ErrorMessage"] = "You can not import more than 300  data";
                                return RedirectToPage("./Index");
                            }
                            #region "File Validate"
                            string query = string.Empty;  //Get Information About Header From DB for Validations
                            if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                string strDatas = Resource.DoctorInformation;
                                var Data = await clConnObj.getDataSetAsync(strDatas, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Employee"));
                                ValidateEmp = Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(Data, dtExcelData); //Validate File Header with DB Header  and Validate Header
                                ValidateEmp = ValidateEmp + Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]); //Validate Excel file  Correct

                                // Header problems are reported as ErrorMessage with a redirect
                                // here, not as a warning.
                                if (ValidateEmp != "")
                                {
                                    TempData["ErrorMessage"] = ValidateEmp;
                                    return RedirectToPage("./Index");
                                }
                                if (ValidateEmp == "")
                                {
                                    // With _Id taken only from form binding, a form that does not
                                    // post it leaves 0, so this database-check route is the
                                    // default for this handler.
                                    if (this._Id == 1 || this._Id == 0)
                                    {
                                        await CheckEmployeeAvaliblity(dtExcelData);
                                        new CachingService().Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                                        return Page();
                                    }
                                }
                                if (ValidateEmp == "")
                                {
                                    // Other ids always use the lookup-based validator here,
                                    // whatever Permission holds.
                                    await GetEmployeesDatasResticative(dtExcelData); // Check Valid Data And Upload Data
                                    new CachingService().Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
                                    return Page();
                                }
                                else
                                {
                                    TempData["WarningTitle"] = "Validation !";
                                    TempData["WarningMessage"] = ValidateEmp;
                                }



                            }
                            else
                            {
                                // Not reached for an existing first table, because zero rows
                                // already redirected above.
                                TempData["WarningTitle"] = "Validation !";
                                TempData["WarningMessage"] = "Record not found";
                                return Page();
                            }
                            #endregion
                        }
                        #endregion
                    }
                    else
                    {
                        // The session still names a file but it is missing from disk, usually
                        // because an earlier request deleted it after reading.
                        TempData["WarningTitle"] = "Validation !";
                        TempData["WarningMessage"] = "Please upload file";
                    }
                }
                else
                {

                    TempData["WarningTitle"] = "Validation !";
                    TempData["WarningMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                // Exceptions end here and fall through to the cache reset and the redirect below.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            // Fall-through paths clear the cache and redirect. ExcelData is not reset here, unlike
            // in the JSON handler.
            IAppCache cache = new CachingService();
            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
            return RedirectToPage("./Index");

        }
        /// <summary>
        /// Sends each non-blank employee code to [sHrm].[pImportEmployeesValidate] as XML and
        /// treats any text in the first cell of its first result row as problems to show. With no
        /// text, the sheet goes to GetEmployeesDatas when Permission is false, or to
        /// GetEmployeesDatasResticative when it is true. Both handlers call this only with
        /// ValidateEmp empty, so the validator branches below are the ones taken.
        /// </summary>
        private async Task CheckEmployeeAvaliblity(DataSet objDs)
        {
            // ReplaceXMLSymbols escapes each code before it is placed inside a single-quoted
            // attribute.
            XMLConversion XMLObj = new XMLConversion();
            ExcelData = objDs;
            string userProfileId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder strbldr = new StringBuilder();
            string PageName = "ImportEmployee";
            strbldr.Append("<Table>");
            // Id is the zero-based row index, so rows with blank codes leave gaps. Codes E1, blank
            // and E3 give an ImportEmployee element with Id 0 and Code E1 and one with Id 2 and
            // Code E3, both inside a Table element.
            for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
            {
                // Only rows with a code are sent; rows without one are reported later by the
                // validators as 'Employee code Cannot be blank'.
                if ((objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "") && (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0))
                {
                    strbldr.Append("<" + PageName + " ");
                    strbldr.Append("Id = '" + (i).ToString() + "' ");
                    strbldr.Append("Code = '" + XMLObj.ReplaceXMLSymbols(objDs.Tables[0].Rows[i]["Employee Code"].ToString()) + "' ");
                    strbldr.Append("/>");
                }
            }
            strbldr.Append("</Table>");
            string Datas = strbldr.ToString();
            string ValidatedEmployeeAvaliblity = "";
            // The builder always holds at least the Table wrapper, so the procedure is called even
            // when no row had a code.
            if (strbldr.ToString() != "" && strbldr.ToString() != null)
            {
                // @rXml is sent as varchar text and @rOrgId as bigint text. What counts as a
                // problem is decided in the database; this code only relays the first cell it
                // returns.
                DataSet dsData = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rXml", System.Data.SqlDbType.VarChar, strbldr.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()));

                // A result with no rows, or a DBNull first cell, which ToString turns into empty
                // text, counts as no problem.
                if (dsData.Tables[0].Rows.Count > 0)
                {
                    // The br markers in the procedure's text become newlines, matching the way the
                    // validators separate their own messages.
                    ValidatedEmployeeAvaliblity = (string)dsData.Tables[0].Rows[0][0].ToString().Replace("<br/>", System.Environment.NewLine);
                }
            }
            // Any returned message stops the import here and clears ExcelData; nothing is saved.
            if (!string.IsNullOrEmpty(ValidatedEmployeeAvaliblity))
            {
                ExcelData = null;
                TempData["WarningTitle"] = "Validation !";
                TempData["WarningMessage"] = ValidatedEmployeeAvaliblity;
            }
          else if (Permission == false)
            {
                // Permission false sends the rows to GetEmployeesDatas, which takes most master
                // fields as plain text.
                if (ValidateEmp == "")
                {
                    // ExcelData refers to the DataSet passed in as objDs, so the validator walks
                    // and tests the same rows.
                    await GetEmployeesDatas(ExcelData);
                }
                else
                {
                    TempData["WarningTitle"] = "Validation !";
                    TempData["WarningMessage"] = ValidateEmp;
                    ExcelData = null;
                }

            }
            else
            {
                // Permission true sends the rows to the lookup-based validator, which may also
                // create new nationality entries.
                if (ValidateEmp == "")
                {
                    await GetEmployeesDatasResticative(ExcelData);
                }
                else
                {
                    TempData["WarningTitle"] = "Validation !";
                    TempData["WarningMessage"] = ValidateEmp;
                    ExcelData = null;
                }

            }
        }
        #endregion
        #region "Download Employee Sub Type"
        /// <summary>
        /// Swaps five characters for tokens that start with # before text is stored. For example
        /// A&amp;B &lt;C&gt; becomes A#amp;B #lt;C#gt;, and O'Neil becomes O#39;Neil. The ampersand
        /// goes first, and none of the tokens contains a character replaced later, so the order of
        /// the remaining steps does not change the result.
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Turns entity text that starts with &amp; back into characters before sheet values are
        /// compared with master titles, so R&amp;amp;D matches a title R&amp;D. The replacements
        /// run one after another, so &amp;amp;lt; becomes &amp;lt; and then &lt;. The apostrophe
        /// form it handles is &amp;39;, without a #. It leaves the #-prefixed tokens written by
        /// ReplaceSpecialChar unchanged.
        /// </summary>
        public static string ReplaceReverseSpecialChar1(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");
            // Any "amp;" still left is removed, including one that was part of the original text.
            // For example, "&amp;amp;" first becomes "&amp;" and then "&".
            str = str.Replace("amp;", "");

            return str;
        }
        private async Task GetEmployeesDatas(DataSet objDs)
        {
            try
            {
                // Trimming runs before the row loop, so every check below sees the values as that
                // call leaves them.
                commonObjExam.TrimAllStringFields(objDs);
                LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees objImport = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                bool isactive = false;

                int Row = 1;
                int flag = 0;
                #region "valid Country and location"
                // One round trip returns five result sets, used by position: 0 the organisation's
                // employees (Id, Code), 1 locations, 2 marital statuses, 3 process types, 4
                // nationalities. They are read once, before the loop, so nothing saved by this
                // import appears in them.
                string query = " select Id,Code from sHrm.tEmployeeMaster where orgid=@rOrgId and IsObsolete=@rIsObsolete" +
                                       " select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId " +
                                       " select Id,Title from sCommon.tMaritalStatusMaster where IsObsolete=@rIsObsolete" +
                    " select Id,Title from sCommon.tProcessTypeMaster where IsObsolete=@rIsObsolete" +
                      " select Id,Title from sHrm.tNationalityMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                // isactive is false, so @rIsObsolete is sent as False and the filtered sets hold
                // only entries not marked obsolete; the location query carries no such filter.
                DataSet ds= await clConnObj.getDataSetAsync(query, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isactive.ToString())
, clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                #endregion
                // Adds id columns to the sheet table. Columns.Add throws if a column with the same
                // name already exists, for example a sheet with its own GradeId header, and the
                // outer catch then reports an import error.
                objDs.Tables[0].Columns.Add("GradeId", typeof(long));
                objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("CompanyId", typeof(long));
                objDs.Tables[0].Columns.Add("DepartmentId", typeof(long));
                objDs.Tables[0].Columns.Add("DesignationId", typeof(long));
                objDs.Tables[0].Columns.Add("TargetGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("LocationID", typeof(long));
                objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("NationalityId", typeof(long));
                string StatusId = "";
                // The loop walks objDs but tests blank rows on ExcelData; the callers pass the
                // same DataSet, so both refer to the same rows.
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // A row with code, first, middle and last names and birth date all blank ends
                    // the loop. Rows after it are not checked, and the count test after the loop
                    // reports the blank line.
                    if (string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["MiddleName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["LastName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim()))
                        break;
                    #region "objImport"
                    Row = Row + 1;
                    flag = flag + 1;

                    // A new object per row; after the loop objImport still refers to the last
                    // row's object.
                    objImport = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    #endregion

                    // Every new id column starts at 0 for this row; only LocationID and
                    // ProcessTypeId are filled by the lookups below.
                    objDs.Tables[0].Rows[i]["GradeId"] = 0;
                    objDs.Tables[0].Rows[i]["EMployeeGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["EmployeeTypeId"] = 0;
                    objDs.Tables[0].Rows[i]["EmpSubTypeId"] = 0;
                    objDs.Tables[0].Rows[i]["CompanyId"] = 0;
                    objDs.Tables[0].Rows[i]["DepartmentId"] = 0;
                    objDs.Tables[0].Rows[i]["DesignationId"] = 0;
                    objDs.Tables[0].Rows[i]["TargetGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["EmpGroupId"] = 0;
                    objDs.Tables[0].Rows[i]["LocationID"] = 0;
                    objDs.Tables[0].Rows[i]["ProcessTypeId"] = 0;
                    // The name differs from the added NationalityId column only in letter case;
                    // DataTable column lookup falls back to a case-insensitive match, so this sets
                    // that column.
                    objDs.Tables[0].Rows[i]["NationalityID"] = 0;



                    // Every check follows one pattern: a message is appended after a newline when
                    // ValidateEmp already has text, or becomes the whole text when it is empty. A
                    // field that fails stays unset on objImport, but the row is still added to the
                    // batch. The code is required, and a 41-character code fails while 40
                    // characters pass.
                    if ((objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "") && (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter Employee code More than 40 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter Employee code More than 40 character.";
                        }
                        else
                        {
                            objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee code Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee code Cannot be blank.";
                    }

                    // First name is required and limited to 200 characters; a longer name adds a
                    // message and leaves FirstName unset.
                    if ((objDs.Tables[0].Rows[i]["FirstName"].ToString() != "") && (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter First Name More than 200 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter First Name More than 200 character.";
                        }
                        else
                        {
                            objImport.FirstName = objDs.Tables[0].Rows[i]["FirstName"].ToString();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " First Name Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + "  First Name Cannot be blank.";
                    }
                    

                    // Middle name is optional: a blank cell stores null, and any text goes through
                    // ReplaceSpecialChar.
                    if ((objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "") && (objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0))
                    {
                        objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString());
                    }
                    else
                        objImport.MiddleName = null;

                    // Optional. When present it must be letters and dots only, so Dr. passes while
                    // Dr 1 or Mr- fail. A failing prefix is stored as null, and its message is
                    // joined with a br marker instead of the newline the other checks use.
                    if (objDs.Tables[0].Rows[i]["EmployeePrefix"].ToString() != "" && objDs.Tables[0].Rows[i]["EmployeePrefix"].ToString().Length > 0)
                    {
                        string prefix = objDs.Tables[0].Rows[i]["EmployeePrefix"].ToString();

                        // Regex to allow only A-Z, a-z, and '.'
                        bool isValidPrefix = System.Text.RegularExpressions.Regex.IsMatch(prefix, @"^[A-Za-z.]+$");

                        if (isValidPrefix)
                        {                            
                            objImport.EmployeePrefix = ReplaceSpecialChar(prefix);
                        }
                        else
                        {
                            // Show validation message if format is invalid
                            if (!string.IsNullOrEmpty(ValidateEmp))
                            {
                                ValidateEmp += $"<br/> Line No {Row} Employee Prefix allows only letters and '.' (no numbers, spaces, or special characters).";
                            }
                            else
                            {
                                ValidateEmp = $" Line No {Row} Employee Prefix allows only letters and '.' (no numbers, spaces, or special characters).";
                            }
                            objImport.EmployeePrefix = null;
                        }
                    }
                    else
                    {
                        objImport.EmployeePrefix = null;
                    }



                    // Last name is optional; a blank cell stores a single space rather than null.
                    if ((objDs.Tables[0].Rows[i]["LastName"].ToString() != "") && (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter Last Name More than 200 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter Last Name More than 200 character.";
                        }
                        else
                        {
                            objImport.LastName = objDs.Tables[0].Rows[i]["LastName"].ToString();
                        }
                    }
                    else
                    {
                        objImport.LastName = " ";
                    }
                    try
                    {
                        // Required and parsed with the exact pattern dd/MM/yyyy in the invariant
                        // culture. 05/03/1990 is accepted and stored as 1990-03-05, while 5/3/1990
                        // or 1990-03-05 get 'not in correct format'.
                        if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                        {
                            DateTime dt;
                            bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                            if (IsValiddate)
                            {
                                // The saved value is dt, the date as parsed, written as
                                // yyyy-MM-dd. Any
                                // exception there falls to the catch below as "Cannot be Proper".
                                objImport.DateOfBirth = dt.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth is not in correct format.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth is not in correct format.";
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth  Cannot be blank.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth Cannot be Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth Cannot be Proper.";
                    }
                    try
                    {
                        // Joining date follows the same required dd/MM/yyyy rule as birth date and
                        // is stored as yyyy-MM-dd.
                        if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                        {

                            DateTime dt;
                            bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                            if (IsValiddate)
                            {
                                objImport.DateOfJoining = dt.ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining is not in correct format.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining is not in correct format.";
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining  Cannot be blank.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining  is not Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining is not Proper.";
                    }
                    // Compares the raw cell texts, not the parsed dates. Two blank cells are equal
                    // and add this message on top of the two blank-date messages, while 05/03/1990
                    // against 5/3/1990 is not caught here.
                    if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() == objDs.Tables[0].Rows[i]["DateOfJoining"].ToString())
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date of Birth and Date Of Joining cannot be same";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date of Birth and Date Of Joining cannot be same";
                    }
                    #region "Gender"
                    // Trimmed and compared case-insensitively with male, female and unknown. The
                    // stored value keeps the sheet's casing, so MALE is accepted and stored as
                    // MALE.
                    if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                    {
                        string genderMatch = objDs.Tables[0].Rows[i]["Gender"].ToString().Trim().ToLower();
                        if(genderMatch != "male" && genderMatch != "female" && genderMatch != "unknown")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Gender  is not Proper.";

                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Gender is not Proper.";
                        }
                        else
                        {
                            objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")

                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Gender  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Gender Cannot be blank.";

                    }
                    #endregion
                    #region "Employee Type Group"
                    // Employee type group, type and sub type are required here but not looked up;
                    // the text goes through as it stands.
                    if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Length > 0)
                    {
                        objImport.EmpTypeGroup = objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Type Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Type Group Cannot be blank.";
                    }
                    #endregion
                    #region "Employee Type"
                    if (objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpType"].ToString().Length > 0)
                    {
                        objImport.EmpType = objDs.Tables[0].Rows[i]["EmpType"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Type Cannot be blank.";
                    }
                    #endregion
                    #region "Employee Sub Type"
                    if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Length > 0)
                    {
                        objImport.EmpSubType = objDs.Tables[0].Rows[i]["EmpSubType"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Sub Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Sub Type Cannot be blank.";
                    }
                    #endregion
                    #region "Location"
                    // Required and matched against table 1. The filter doubles apostrophes and
                    // reverses entities, and DataTable.Select compares strings case-insensitively
                    // by default, so pune finds Pune and the upper-cased comparison below confirms
                    // it. With no match, indexing [0] throws, tempId stays empty, and the row gets
                    // 'Location Cannot be Found'.
                    if (objDs.Tables[0].Rows[i]["Location"].ToString() != "" && objDs.Tables[0].Rows[i]["Location"].ToString().Length > 0)
                    {
                        string tempId = "";
                        DataRow[] dd = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")) + "'");
                        try
                        {
                            tempId = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")) + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            tempId = "";
                        }
                        if (tempId.ToUpper() == ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")).ToUpper())
                        {
                            // Stores the matched Id in the sheet's LocationID column and,
                            // converted to int, on objImport.
                            objDs.Tables[0].Rows[i]["LocationID"] = dd[0].ItemArray[0].ToString();
                            objImport.LocationId = Convert.ToInt32(dd[0].ItemArray[0].ToString());
                            objImport.Location = objDs.Tables[0].Rows[i]["Location"].ToString();
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["Location"].ToString() + " Location  Cannot be Found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Location  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Location Cannot be blank.";
                    }
                    #endregion
                    #region "Nationality"
                    // Optional. When given it must exist in table 4, but only the text is stored
                    // on objImport, not the id.
                    if (objDs.Tables[0].Rows[i]["Nationality"].ToString() != "" && objDs.Tables[0].Rows[i]["Nationality"].ToString().Length > 0)
                    {
                        DataRow[] Na = ds.Tables[4].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim().Replace("'", "''")) + "'");
                        if (Na.Length > 0)
                        {
                            objImport.Nationality = objDs.Tables[0].Rows[i]["Nationality"].ToString();
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["Nationality"].ToString() + " Nationality  Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["Nationality"].ToString() + " Nationality  Cannot be Found.";
                        }
                    }
                    #endregion

                    // Company and legal entity are optional plain text here, escaped with
                    // ReplaceSpecialChar and not looked up.
                    objImport.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                    objImport.LegalEntity = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LegalEntity"].ToString());

                    #region "valid Department"
                    if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                    {
                        // Required. Braces become #40; and #41; before storing, and there is no
                        // lookup.
                        objImport.Department = objDs.Tables[0].Rows[i]["Department"].ToString().Replace("{", "#40;").Replace("}", "#41;");
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Department  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Department Cannot be blank.";
                    }
                    #endregion
                    #region "valid Grade"
                    if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                    {
                        objImport.Grade = objDs.Tables[0].Rows[i]["Grade"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Grade  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Grade Cannot be blank.";
                    }
                    #endregion
                    #region "valid Designation"
                    if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                    {
                        // Required. Apostrophes are doubled in the stored text, so Lead's is
                        // stored as Lead''s.
                        objImport.Designation = objDs.Tables[0].Rows[i]["Designation"].ToString().Replace("'", "''");
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Designation  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Designation Cannot be blank.";
                    }
                    #endregion
                    #region "valid Target Group"
                    // Target group is required plain text with no lookup.
                    if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Length > 0)
                    {
                        objImport.TargetGroup = objDs.Tables[0].Rows[i]["TargetGroup"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Target Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Target Group Cannot be blank.";
                    }
                    #endregion
                    #region "valid Processtype"
                    // Required and looked up in table 3 like location. Here the reversed sheet
                    // text is compared with the trimmed, reversed title; a match writes the id to
                    // ProcessTypeId and keeps the text.
                    if (objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" && objDs.Tables[0].Rows[i]["ProcessType"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[3].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Process Type Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + "  Process Type Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["ProcessTypeId"] = dd[0].ItemArray[0].ToString();
                                objImport.ProcessType = objDs.Tables[0].Rows[i]["ProcessType"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Process Type Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + "  Process Type Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Process Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Process Type Cannot be blank.";
                    }
                    #endregion
                    #region "valid Emp Group"
                    // Employee group is required plain text with no lookup.
                    if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Length > 0)
                    {
                        objImport.EmpGroup = objDs.Tables[0].Rows[i]["EmpGroup"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Group Cannot be blank.";
                    }
                    #endregion
                    // Employee group code is copied as it stands, with no check.
                    objImport.EmpGroupCode = objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString();
                    #region "valid BloodGroup"
                    bool found;
                    // Optional. The trimmed value must be A, B, AB or O followed by + or -, and
                    // the match is case-sensitive, so AB+ and O- pass while ab+ or A pos fail. The
                    // cell text is what gets stored.
                    if (objDs.Tables[0].Rows[i]["BloodGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Length > 0)
                    {
                        found = true;
                        found = System.Text.RegularExpressions.Regex.IsMatch(objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Trim(), "^(A|B|AB|O)[+-]$");

                        if (found == true)
                        {
                            objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString();
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Blood Group not proper.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Blood Group not proper.";

                        }
                    }
                    #endregion
                    long PersonalMobile1;
                    // Optional. A non-blank value must parse as a long, so digits with an optional
                    // leading sign pass and 98765 43210 fails. The text itself is stored unchanged
                    // either way.
                    if ((objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim() != "") && (!long.TryParse(objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim(), out PersonalMobile1)))
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No " + Row.ToString() + " MobileNo is not proper.";
                        else
                            ValidateEmp = ValidateEmp + " Line No " + Row.ToString() + " MobileNo is not proper.";
                    }

                    // Address and contact fields are only escaped, not validated. Every column
                    // named in this loop must exist in the sheet: a missing one makes the row
                    // indexer throw, and the outer catch ends the whole import.
                    objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                    objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                    objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                    objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                    objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                    objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                    objImport.MobileNo = objDs.Tables[0].Rows[i]["MobileNo"].ToString();
                    objImport.Email = objDs.Tables[0].Rows[i]["Email"].ToString();
                    objImport.CompanyPhone = objDs.Tables[0].Rows[i]["CompanyPhone"].ToString();
                    objImport.Extension = objDs.Tables[0].Rows[i]["Extention"].ToString();

                    // UID is copied without a length check in this validator.
                    objImport.UID = objDs.Tables[0].Rows[i]["UID"].ToString();
                    #region "objImport.Status"

                    // When Status has text, the query in Resource.ValidateMasteranme runs once for
                    // this row with the user-status type id and the title. StatusId takes the
                    // first column of the first row whose Title matches. A failed lookup leaves
                    // StatusId empty, which adds 'Status Not Found'.
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        int queryString = (int)LordeFen.Core.Framework.BaseFrameworkBE.SystemMasterTypeId.UserStatus;
                        DataSet ds1 = await clConnObj.getDataSetAsync(Resource.ValidateMasteranme, CommandType.Text, clConnObj.GetSqlParam("@rstatustypeid", SqlDbType.Int, queryString.ToString())
                        , clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, objDs.Tables[0].Rows[i]["Status"].ToString()));

                        if (ds1.Tables[0] != null)
                        {
                            ds1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'");
                        }
                        else
                        {
                            StatusId = "";
                        }
                        try
                        {
                            StatusId = ds1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            StatusId = "";
                        }
                    }
                    // StatusId is declared before the loop and set only when Status has text, so a
                    // blank Status sees the previous row's value. On the first row a blank Status
                    // adds both 'Not Found' and 'Cannot be blank'; on a later row it adds only the
                    // latter when the row before had resolved.
                    if (StatusId == "0" || StatusId == "")
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Status Not Found.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Status Not Found.";
                    }
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0) //Check User Details
                    {
                        objImport.Status = objDs.Tables[0].Rows[i]["Status"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Status  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Status Cannot be blank.";
                    }

                    // A Status of LEFT, compared case-insensitively, makes Date Of Leaving
                    // required. Any other status, or none, leaves it optional but still in
                    // dd/MM/yyyy when present. The stored form is yyyy-MM-dd, or empty text when
                    // blank.
                    string LEFT = "LEFT";
                    if (objImport.Status != null)
                    {
                        if (LEFT.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                // For a leaver the date must be present and in dd/MM/yyyy; a blank
                                // cell adds 'Cannot be blank'.
                                if ((objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "") && (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0))
                                {
                                    DateTime dt;
                                    bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                    if (IsValiddate)
                                    {
                                        objImport.DateOfLeaving = dt.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                        else
                                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                    }
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  Cannot be blank.";
                                    else
                                        ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving Cannot be blank.";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                            }
                        }
                        else
                        {
                            #region valid UserValidUpto

                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                {
                                    DateTime dt;
                                    bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                    if (IsValiddate)
                                    {
                                        objImport.DateOfLeaving = dt.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                        else
                                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                    }
                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                            }
                            #endregion

                        }
                    }
                    else
                    {

                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                DateTime dt;
                                bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                if (IsValiddate)
                                {
                                    objImport.DateOfLeaving = dt.ToString("yyyy-MM-dd");
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                    else
                                        ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                }
                            }
                            else
                            {
                                objImport.DateOfLeaving = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                        }
                    }
                    #endregion
                    #region valid UserExpiryDate
                    try
                    {
                        // The contract end is always sent as empty text.
                        objImport.ContractValidUpto = "";
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + "Date Contract Valid Upto is not Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Contract Valid Upto  is not Proper.";
                    }
                    #endregion
                    #region "Marital Status"
                    // Optional; a blank cell gives MaritalStatusId 0. A value must match a title
                    // in table 2, found case-insensitively by Select, and the id comes from the
                    // first match.
                    if (objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() != "")
                    {
                        string tempId = "";
                        DataRow[] dd = ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            tempId = ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            tempId = "";
                        }
                        if (tempId.ToUpper() == objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().ToUpper())
                        {
                            objImport.MaritalStatusId = Convert.ToInt32(ds.Tables[2].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status  Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status Cannot be Found.";

                        }
                    }
                    else
                    {
                        objImport.MaritalStatusId = 0;
                    }
                    #endregion
                    #region "Reporting Manager Code"
                    // Optional; a blank cell gives ReportingManagerId 0. The code is looked up in
                    // table 0, the employees that existed before the loop, so a manager who
                    // appears only as an earlier row of this same sheet is not found.
                    if (objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() != "")
                    {
                        string tempId = "";
                        DataRow[] dd = ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            tempId = ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            tempId = "";
                        }
                        if (tempId.ToUpper() == objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().ToUpper())
                        {
                            objImport.ReportingManagerId = Convert.ToInt64(ds.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Code Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Code Cannot be Found.";

                        }
                    }
                    else
                    {
                        objImport.ReportingManagerId = 0;
                    }
                    #endregion
                    // The reason text is escaped, and the contractor is always sent as empty text.
                    objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                    objImport.Contractor = "";
                    try
                    {
                        // Apostrophes are removed before parsing, so a cell '123 gives 123; text
                        // that is not a whole number falls to the catch and gives 0.
                        objImport.ImportReferenceId = (objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString().Replace("'", "") != "") ? Convert.ToInt64(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString().Replace("'", "")) : 0;
                    }
                    catch
                    {
                        objImport.ImportReferenceId = 0;
                    }
                    // Rows with messages are added too; the whole batch is dropped below if
                    // ValidateEmp has any text.
                    objEmp.Add(objImport);
                    RecordNo = flag;
                }
                // An empty batch, which happens when the first data row is blank, ends the method
                // with no message and nothing saved.
                if (objEmp.Count > 0)
                {
                    // Row-level messages end the method here with ErrorMessage set, before the
                    // blank-line check below can run.
                    if (ValidateEmp != "")
                    {
                        ExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["ErrorMessage"] = ValidateEmp;
                        return;
                    }
                    if (objDs.Tables[0].Rows.Count != RecordNo)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + (RecordNo + 2) + " canot be blank.";
                        else
                            ValidateEmp = " Line No  " + (RecordNo + 2) + " canot be blank.";
                    }
                    if (ValidateEmp == "")
                    {
                        // Saves every row in one call; reached only when neither the rows nor the
                        // blank-line check produced a message.
                        await ImportService.ImportEmployeesAdd(objEmp);

                        if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            // With 12 rows all read the text is 'Total Record of Rows : 12 , Total
                            // No Records Import : 12'; the two branches build the same wording
                            // apart from spacing.
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        // The audit entry is written only for a user id other than 0.
                        if (SecuritySession.UserProfile.UserId != 0)
                        {
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportEmployee, "Import", 0,
                                  "", (int)LordeFen.Core.Framework.BaseFrameworkBE.ActionType.RecordInitiated, (int)LordeFen.Core.ScreenId.Utilities, false, false, null);

                        }
                        // The limit is checked after saving. A -104 result keeps the save but
                        // shows a warning titled 'Saved Successfully !' instead of the plain
                        // success message.
                        var result = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (result == -104)
                        {
                            TempData["WarningTitle"] = "Saved Successfully !";
                            TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                        }
                        else
                            TempData["Message"] = "Imported Successfully";
                    }
                    else
                    {
                        ExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["WarningTitle"] = "Validation !";
                        TempData["WarningMessage"] = ValidateEmp;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing sheet column or an id that does not convert,
                // drops the batch and shows the exception's message to the user.
                ExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Lookup-based counterpart of GetEmployeesDatas: type group, type, sub type, location,
        /// company, department, grade, designation, target group, process type, employee group,
        /// legal entity and nationality must each match a master title, and the matched ids go into
        /// the sheet's id columns. It does not trim the sheet first, does not read EmployeePrefix,
        /// writes no audit entry, and can create a missing nationality when Permission is true.
        /// </summary>
        private async Task GetEmployeesDatasResticative(DataSet objDs) // Resticated Employee 
        {
            try
            {
                DataSet ds = new DataSet();
                LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees objImport = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                bool isactive = false;

                int Row = 1;
                int flag = 0;
                #region "valid Country and location"
                // Fifteen result sets, read by position below, assuming each Resource fragment
                // yields exactly one: 0 locations, 1 employee groups, 2
                // Resource.EmployeeDetailsGroupType, 3 types, 4 sub types, 5 companies, 6
                // Resource.validDepartment, 7 Resource.validdesignation, 8 target groups, 9
                // grades, 10 process types, 11 marital statuses, 12 employees by code, 13
                // Resource.EmployeeDesignation, 14 nationalities. A fragment that returns a
                // different number of sets shifts every later index.
                string query = "select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
                   " select Id,Title from sHrm.tEmployeeGroupMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
                                           Resource.EmployeeDetailsGroupType +
                 " select Id,Title from sHrm.tEmployeeTypeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
                                      " select Id,Title from sHrm.tEmployeeSubTypeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
              " select Id,Title from sHrm.tEmployeeCompanyMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
               Resource.validDepartment +
               Resource.validdesignation +
             " select Id,Title from sHrm.tTargetGroupMaster  where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
                       " select Id,Title from sHrm.tGradeMaster  where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
              " select Id,Title from sCommon.tProcessTypeMaster  where IsObsolete=@rIsObsolete" +
                 " select Id,Title from sCommon.tMaritalStatusMaster where IsObsolete=@rIsObsolete" +
                   " select Id,Code from sHrm.tEmployeeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete" +
                   Resource.EmployeeDesignation +
 " select Id,Title from sHrm.tNationalityMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                // Both parameters match the other validator: obsolete entries are filtered out
                // where the query names @rIsObsolete, and the organisation comes from the session.
                ds = await clConnObj.getDataSetAsync(query, CommandType.Text
                , clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, isactive.ToString())
                , clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                #endregion
                // Same id columns as the other validator plus LegalEntityId. Here they are not
                // reset to 0, so a column stays DBNull for a field that was not resolved.
                objDs.Tables[0].Columns.Add("GradeId", typeof(long));
                objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("CompanyId", typeof(long));
                objDs.Tables[0].Columns.Add("DepartmentId", typeof(long));
                objDs.Tables[0].Columns.Add("DesignationId", typeof(long));
                objDs.Tables[0].Columns.Add("TargetGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("EmpGroupId", typeof(long));
                objDs.Tables[0].Columns.Add("LocationID", typeof(long));
                objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(long));
                objDs.Tables[0].Columns.Add("LegalEntityId", typeof(int));
                objDs.Tables[0].Columns.Add("NationalityId", typeof(long));
                string StatusId = "";
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    if (string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["FirstName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["MiddleName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["LastName"].ToString().Trim()) && string.IsNullOrEmpty(ExcelData.Tables[0].Rows[i]["DateOfBirth"].ToString().Trim()))
                        break;
                    #region "objImport"
                    Row = Row + 1;
                    flag = flag + 1;

                    objImport = new LordeFen.Core.Business.Hrm.EmployeeBE.ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    #endregion

                    // Code, first-name and last-name rules match the other validator: code
                    // required up to 40 characters, first name required up to 200, last name
                    // optional up to 200 with a blank stored as a single space.
                    if ((objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "") && (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter Employee code More than 40 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter Employee code More than 40 character.";
                        }
                        else
                        {
                            objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee code Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee code Cannot be blank.";
                    }
                    if ((objDs.Tables[0].Rows[i]["FirstName"].ToString() != "") && (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter First Name More than 200 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter First Name More than 200 character.";
                        }
                        else
                        {
                            objImport.FirstName = objDs.Tables[0].Rows[i]["FirstName"].ToString();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " First Name Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + "  First Name Cannot be blank.";
                    }
                    if ((objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "") && (objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0))
                    {
                        objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString());
                    }
                    else
                        objImport.MiddleName = null;
                    if ((objDs.Tables[0].Rows[i]["LastName"].ToString() != "") && (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0))
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter Last Name More than 200 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter Last Name More than 200 character.";
                        }
                        else
                        {
                            objImport.LastName = objDs.Tables[0].Rows[i]["LastName"].ToString();
                        }
                    }
                    else
                    {
                        objImport.LastName = " ";
                    }
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                        {
                            DateTime dt;
                            bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                            if (IsValiddate)
                            {
                                // Checked against dd/MM/yyyy as in the other validator, but the
                                // cell text itself is stored, not a yyyy-MM-dd form; the same
                                // holds for the joining date below, while leaving dates are
                                // reformatted.
                                objImport.DateOfBirth = objDs.Tables[0].Rows[i]["DateOfBirth"].ToString();
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth is not in correct format.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth is not in correct format.";
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth  Cannot be blank.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Birth Cannot be Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Birth Cannot be Proper.";
                    }
                    try
                    {
                        if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                        {
                            DateTime dt;
                            bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                            if (IsValiddate)
                            {
                                objImport.DateOfJoining = objDs.Tables[0].Rows[i]["DateOfJoining"].ToString();
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining is not in correct format.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining is not in correct format.";
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining  Cannot be blank.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining Cannot be blank.";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Joining  is not Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Joining is not Proper.";
                    }
                    // Raw text comparison, as in the other validator: two blank cells count as the
                    // same date.
                    if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() == objDs.Tables[0].Rows[i]["DateOfJoining"].ToString())
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date of Birth and Date Of Joining cannot be same";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date of Birth and Date Of Joining cannot be same";
                    }
                    #region "Gender"
                    if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                    {
                        string genderMatch = objDs.Tables[0].Rows[i]["Gender"].ToString().Trim().ToLower();
                        if (genderMatch != "male" && genderMatch != "female" && genderMatch != "unknown")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")

                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Gender  is not Proper.";

                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Gender is not Proper.";
                        }
                        else
                        {
                            objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString().Trim();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")

                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Gender  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Gender Cannot be blank.";

                    }
                    #endregion
                    #region "Employee Type Group"
                    // Each lookup here has one shape. Entities in the trimmed cell are reversed
                    // and apostrophes doubled, Select finds the Title case-insensitively, and an
                    // upper-case comparison of the reversed texts confirms it. On success the id
                    // goes to the sheet column and the text to objImport. No match or a failed
                    // confirmation gives 'Cannot be found'; a blank required cell gives 'Cannot be
                    // blank'.
                    if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[2].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Type Group Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Employee Type Group Cannot be found.";
                            }
                            else
                            {
                                // The id from table 2 goes into the EMployeeGroupId column;
                                // EmpGroupId is filled separately by the employee-group check from
                                // table 1.
                                objDs.Tables[0].Rows[i]["EMployeeGroupId"] = dd[0].ItemArray[0].ToString();
                                objImport.EmpTypeGroup = objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Type Group Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Employee Type Group Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Type Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Type Group Cannot be blank.";
                    }
                    #endregion
                    #region "Employee Type"
                    // Required and looked up in table 3; a match fills EmployeeTypeId.
                    if (objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpType"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[3].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Type Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Employee Type Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["EmployeeTypeId"] = dd[0].ItemArray[0].ToString();
                                objImport.EmpType = objDs.Tables[0].Rows[i]["EmpType"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Type Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Employee Type Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Type Cannot be blank.";
                    }
                    #endregion
                    #region "Employee Sub Type"
                    // Required and looked up in table 4; a match fills EmpSubTypeId.
                    if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[4].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Sub Type Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Employee Sub Type Cannot be found.";
                            }
                            else
                            {
                                objImport.EmpSubType = objDs.Tables[0].Rows[i]["EmpSubType"].ToString();
                                objDs.Tables[0].Rows[i]["EmpSubTypeId"] = dd[0].ItemArray[0].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Employee Sub Type Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Employee Sub Type Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Sub Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Sub Type Cannot be blank.";
                    }
                    #endregion
                    #region "Location"
                    // The blank test trims first, so a cell of spaces only counts as blank. A
                    // match in table 0 fills LocationID and also sets LocationId on objImport as
                    // int.
                    if (objDs.Tables[0].Rows[i]["Location"].ToString().Trim() != "" && objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[0].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("'", "''")) + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Location"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Locaion Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Location  Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["LocationID"] = dd[0].ItemArray[0].ToString();
                                objImport.Location = objDs.Tables[0].Rows[i]["Location"].ToString();
                                objImport.LocationId = Convert.ToInt32(dd[0].ItemArray[0].ToString());
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Location  Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Location  Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Location  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Location Cannot be blank.";

                    }
                    #endregion
                    #region "valid Company"
                    // Optional: a blank cell stores the escaped empty text, and a value must match
                    // table 5. The confirming comparison uses the untrimmed cell, so ' Acme' with
                    // a leading space is found by Select but still gets 'Company Cannot be found'.
                    if (objDs.Tables[0].Rows[i]["Company"].ToString() != "" && objDs.Tables[0].Rows[i]["Company"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[5].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Company"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Company"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Company Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Company  Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["CompanyId"] = dd[0].ItemArray[0].ToString();
                                objImport.Company = objDs.Tables[0].Rows[i]["Company"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Company  Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Company  Cannot be found.";
                        }
                    }
                    else
                    {
                        objImport.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                    }
                    #endregion
                    #region "valid Department"
                    // Required and looked up in table 6; a match fills DepartmentId and stores the
                    // text unescaped.
                    if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[6].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Department"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Department Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Department  Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["DepartmentId"] = dd[0].ItemArray[0].ToString();
                                objImport.Department = objDs.Tables[0].Rows[i]["Department"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Department  Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Department  Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Department  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Department Cannot be blank.";
                    }
                    #endregion
                    #region "valid Grade"
                    // Required and looked up in table 9; a match fills GradeId.
                    if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[9].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Grade"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Grade Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Grade Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["GradeId"] = dd[0].ItemArray[0].ToString();
                                objImport.Grade = objDs.Tables[0].Rows[i]["Grade"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Grade Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Grade Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Grade  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Grade Cannot be blank.";
                    }
                    #endregion
                    #region "valid Designation"
                    // Required and looked up in table 7; a match fills DesignationId and keeps the
                    // text without doubling apostrophes.
                    if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[7].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Designation"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Designation Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Designation Cannot be found.";
                            }
                            else
                            {
                                objImport.Designation = objDs.Tables[0].Rows[i]["Designation"].ToString();
                                objDs.Tables[0].Rows[i]["DesignationId"] = dd[0].ItemArray[0].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Designation Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Designation Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Designation  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Designation Cannot be blank.";
                    }
                    #endregion
                    #region "valid Target Group"
                    // Required and looked up in table 8; a match fills TargetGroupId.
                    if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[8].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Target Group Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Target Group Cannot be found.";
                            }
                            else
                            {
                                objImport.TargetGroup = objDs.Tables[0].Rows[i]["TargetGroup"].ToString();
                                objDs.Tables[0].Rows[i]["TargetGroupId"] = dd[0].ItemArray[0].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Target Group Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " Target Group Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Target Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Target Group Cannot be blank.";
                    }
                    #endregion
                    #region "valid Processtype"
                    // Required and looked up in table 10. As with company, the confirming
                    // comparison uses the untrimmed cell.
                    if (objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" && objDs.Tables[0].Rows[i]["ProcessType"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[10].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["ProcessType"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Process Type Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + "  Process Type Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["ProcessTypeId"] = dd[0].ItemArray[0].ToString();
                                objImport.ProcessType = objDs.Tables[0].Rows[i]["ProcessType"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Process Type Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + "  Process Type Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Process Type  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Process Type Cannot be blank.";
                    }
                    #endregion

                    #region "valid Emp Group"
                    // Required and looked up in table 1; a match fills EmpGroupId.
                    if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[1].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Employee Group Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + "  Employee Group Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["EmpGroupId"] = dd[0].ItemArray[0].ToString();
                                objImport.EmpGroup = objDs.Tables[0].Rows[i]["EmpGroup"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + "  Employee Group Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + "  Employee Group Cannot be found.";
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Employee Group  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Employee Group Cannot be blank.";
                    }
                    #endregion

                    #region "valid Legal Entity"
                    // Optional. A value must match table 13, the set produced by
                    // Resource.EmployeeDesignation in the query order, and its id goes into the
                    // int column LegalEntityId.
                    if (objDs.Tables[0].Rows[i]["LegalEntity"].ToString() != "" && objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[13].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Trim()).Replace("'", "''") + "'");
                        if (dd.Length > 0)
                        {
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["LegalEntity"].ToString()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " LegalEntity Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " LegalEntity  Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["LegalEntityId"] = dd[0].ItemArray[0].ToString();
                                objImport.LegalEntity = objDs.Tables[0].Rows[i]["LegalEntity"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " LegalEntity  Cannot be found.";
                            else
                                ValidateEmp = "  Line No  " + Row.ToString() + " LegalEntity  Cannot be found.";
                        }
                    }
                    else
                    {
                        objImport.LegalEntity = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LegalEntity"].ToString());
                    }
                    #endregion

                    // Employee group code is copied as it stands, with no check.
                    objImport.EmpGroupCode = objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString();
                    #region "valid BloodGroup"
                    bool found;
                    // Same blood-group rule as the other validator: A, B, AB or O followed by + or
                    // -, case-sensitive.
                    if (objDs.Tables[0].Rows[i]["BloodGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Length > 0)
                    {
                        found = true;
                        found = System.Text.RegularExpressions.Regex.IsMatch(objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Trim(), "^(A|B|AB|O)[+-]$");

                        if (found == true)
                        {
                            objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString();
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Blood Group not proper.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Blood Group not proper.";

                        }
                    }
                    #endregion
                    long PersonalMobile1;
                    // Same mobile rule as the other validator: blank, or text that parses as a
                    // long.
                    if ((objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim() != "") && (!long.TryParse(objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim(), out PersonalMobile1)))
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No " + Row.ToString() + " MobileNo is not proper.";
                        else
                            ValidateEmp = ValidateEmp + " Line No " + Row.ToString() + " MobileNo is not proper.";
                    }

                    objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                    objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                    objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                    objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                    objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                    objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                    objImport.MobileNo = objDs.Tables[0].Rows[i]["MobileNo"].ToString();
                    objImport.Email = objDs.Tables[0].Rows[i]["Email"].ToString();
                    objImport.CompanyPhone = objDs.Tables[0].Rows[i]["CompanyPhone"].ToString();
                    objImport.Extension = objDs.Tables[0].Rows[i]["Extention"].ToString();

                    objImport.UID = objDs.Tables[0].Rows[i]["UID"].ToString();
                    #region "objImport.Status"

                    // Each row with a Status costs one database query, so a 300-row sheet can run
                    // up to 300 of them.
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                    {
                        int queryString = (int)LordeFen.Core.Framework.BaseFrameworkBE.SystemMasterTypeId.UserStatus;
                        DataSet ds1 = await clConnObj.getDataSetAsync(Resource.ValidateMasteranme, CommandType.Text, clConnObj.GetSqlParam("@rstatustypeid", SqlDbType.Int, queryString.ToString())
                        , clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, objDs.Tables[0].Rows[i]["Status"].ToString()));

                        if (ds1.Tables[0] != null)
                        {
                            ds1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'");
                        }
                        else
                        {
                            StatusId = "";
                        }
                        try
                        {
                            StatusId = ds1.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch
                        {
                            StatusId = "";
                        }
                    }
                    // StatusId carries over from the previous row when this row's Status is blank,
                    // as in the other validator.
                    if (StatusId == "0" || StatusId == "")
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Status Not Found.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Status Not Found.";
                    }
                    if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0) //Check User Details
                    {
                        objImport.Status = objDs.Tables[0].Rows[i]["Status"].ToString();
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Status  Cannot be blank.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Status Cannot be blank.";
                    }

                    // The leaving-date rules match the other validator, except that here a
                    // leaver's date after today is rejected and the no-Status case goes through
                    // ToSheetDate.
                    string LEFT = "LEFT";
                    if (objImport.Status != null)
                    {
                        if (LEFT.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                if ((objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "") && (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0))
                                {
                                    #region valid UserValidUpto
                                    try
                                    {

                                        // Conversion runs before the format check, so a value that is not
                                        // dd/MM/yyyy and that Convert.ToDateTime cannot read goes to the catch and
                                        // reports "not Proper" rather than "not in correct
                                        // format".
                                        objImport.DateOfLeaving = ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("yyyy-MM-dd");
                                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                        {
                                            DateTime dt;
                                            bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                            if (IsValiddate)
                                            {
                                                // A leaving date after today is rejected as 'Invalid
                                                // Date of Leaving'; today itself passes, because the
                                                // parsed value has no time part.
                                                if (dt > DateTime.Today)
                                                {
                                                    if (ValidateEmp != null && ValidateEmp != "")
                                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Invalid Date of Leaving.";
                                                    else
                                                        ValidateEmp = " Line No  " + Row.ToString() + " Invalid Date of Leaving.";
                                                }
                                            }
                                            else
                                            {
                                                if (ValidateEmp != null && ValidateEmp != "")
                                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                                else
                                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format";
                                            }
                                        }
                                        else
                                        {
                                            if (ValidateEmp != null && ValidateEmp != "")
                                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  Cannot be blank.";
                                            else
                                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving Cannot be blank.";
                                        }
                                    }
                                    catch
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                                        else
                                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                                    }
                                    #endregion
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  Cannot be blank.";
                                    else
                                        ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving Cannot be blank.";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                            }
                        }
                        else
                        {
                            #region valid UserValidUpto

                            // Any status other than LEFT leaves the date optional; when present it
                            // must be dd/MM/yyyy and is stored as yyyy-MM-dd, with no future-date
                            // test.
                            try
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                                {
                                    DateTime dt;
                                    bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                    if (IsValiddate)
                                    {
                                        objImport.DateOfLeaving = dt.ToString("yyyy-MM-dd");
                                    }
                                    else
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                        else
                                            ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format";
                                    }
                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
                                }
                            }
                            catch
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                                else
                                    ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                            }
                            #endregion

                        }
                    }
                    else
                    {

                        // With no Status, the leaving date is read through ToSheetDate, so any
                        // text Convert.ToDateTime accepts in the server culture is also taken, and
                        // it is stored as yyyy-MM-dd.
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                            {
                                objImport.DateOfLeaving = ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                objImport.DateOfLeaving = "";
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving  is not Proper.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not Proper.";
                        }
                        // Future test for the no-Status case: a future date in dd/MM/yyyy gets
                        // 'Invalid Date of Leaving', a future date in another readable form gets
                        // 'not in correct format', and a past date in another form is accepted.
                        // This ToSheetDate call has no inner try, so unreadable text throws to the
                        // outer catch and ends the whole import after the catch above has already
                        // recorded 'not Proper'.
                        if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "")
                        {
                            if (ToSheetDate(objDs.Tables[0].Rows[i]["DateOfLeaving"]) > DateTime.Today)
                            {
                                DateTime dt;
                                bool IsValiddate = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
                                if (IsValiddate)
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Invalid Date of Leaving.";
                                    else
                                        ValidateEmp = " Line No  " + Row.ToString() + " Invalid Date of Leaving.";
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                        ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format.";
                                    else
                                        ValidateEmp = " Line No  " + Row.ToString() + " Date Of Leaving is not in correct format";
                                }
                            }
                        }
                    }
                    #endregion
                    #region valid UserExpiryDate
                    try
                    {
                        // The contract end is always sent as empty text.
                        objImport.ContractValidUpto = "";
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + "Date Contract Valid Upto is not Proper.";
                        else
                            ValidateEmp = " Line No  " + Row.ToString() + " Date Contract Valid Upto  is not Proper.";
                    }
                    #endregion
                    #region "Marital Status"
                    // Optional, with blank giving 0; looked up in table 11 without trimming the
                    // cell first.
                    if (objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() != "")
                    {
                        string tempId = "";
                        DataRow[] dd = ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            tempId = ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            tempId = "";
                        }
                        if (tempId.ToUpper() == objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().ToUpper())
                        {
                            objImport.MaritalStatusId = Convert.ToInt32(ds.Tables[11].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status  Cannot be Found.";

                        }
                    }
                    else
                    {
                        objImport.MaritalStatusId = 0;
                    }
                    #endregion
                    #region "Reporting Manager Code"
                    // Optional, with blank giving 0; looked up in table 12. As in the other
                    // validator, only employees that existed before this import can be named.
                    if (objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() != "")
                    {
                        string tempId = "";
                        DataRow[] dd = ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'");
                        try
                        {
                            tempId = ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch
                        {
                            tempId = "";
                        }
                        if (tempId.ToUpper() == objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().ToUpper())
                        {
                            objImport.ReportingManagerId = Convert.ToInt64(ds.Tables[12].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + " Reporting Manager Cannot be Found.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Cannot be Found.";

                        }
                    }
                    else
                    {
                        objImport.ReportingManagerId = 0;
                    }
                    #endregion
                    #region "valid UID"
                    // Optional, and more than 20 characters is rejected while 20 pass. UID was
                    // already copied unchecked above, so an over-long value stays on objImport,
                    // but its message prevents the save.
                    if (objDs.Tables[0].Rows[i]["UID"].ToString() != "" && objDs.Tables[0].Rows[i]["UID"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["UID"].ToString().Length > 20)
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                                ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + Row.ToString() + " You cannot Enter UID More than 20 character.";
                            else
                                ValidateEmp = " Line No  " + Row.ToString() + " You cannot Enter UID More than 20 character.";
                        }
                        else
                        {
                            objImport.UID = objDs.Tables[0].Rows[i]["UID"].ToString();
                        }
                    }
                    #endregion


                    #region "valid Nationality"
                    // Optional; a value is looked up in table 14 and a match fills NationalityId.
                    if (objDs.Tables[0].Rows[i]["Nationality"].ToString() != "" && objDs.Tables[0].Rows[i]["Nationality"].ToString().Length > 0)
                    {
                        DataRow[] dd = ds.Tables[14].Select("Title = '" + ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim()).Replace("'", "''") + "'");
                      
                        if (dd.Length > 0)
                        {
                     
                            if (ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim()).ToUpper() != ReplaceReverseSpecialChar1(dd[0].ItemArray[1].ToString().Trim()).ToUpper())
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Nationality Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Nationality Cannot be found.";
                            }
                            else
                            {
                                objDs.Tables[0].Rows[i]["NationalityId"] = dd[0].ItemArray[0].ToString();
                                objImport.Nationality = objDs.Tables[0].Rows[i]["Nationality"].ToString();
                            }
                        }
                        else
                        {
                            #region "Add New Nationality"
                            // With Permission true, an unknown nationality is created through
                            // [sHrm].[pNationalityMasterAddUpdate] with Id 0 and the same text as
                            // code and title, and the returned scalar becomes the row's
                            // NationalityId. This insert runs during validation, so it stays even
                            // if another row later stops the import. Table 14 is not refreshed, so
                            // each later row naming the same new title calls the procedure again.
                            if (Permission == true)
                            {
                                var Title = ReplaceReverseSpecialChar1(objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim()).Replace("'", "''");
                                
                                string resQuery = await clConnObj.ExecuteSQLScalarAsync("[sHrm].[pNationalityMasterAddUpdate]", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0")
                            , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, Title)
                                , clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, Title)
                                , clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "0")
                                , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                                , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));
                                // Convert.ToInt32 on the procedure's result; a non-numeric result
                                // throws to the outer catch and ends the import.
                                objDs.Tables[0].Rows[i]["NationalityId"] = Convert.ToInt32((resQuery)).ToString();
                                objImport.Nationality = (Title).ToString();
                            }
                            #endregion
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                    ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line  No  " + Row.ToString() + " Nationality Cannot be found.";
                                else
                                    ValidateEmp = "  Line No  " + Row.ToString() + " Nationality Cannot be found.";
                            }
                        }
                    }
                    #endregion

                    // Reason is escaped and contractor is sent as empty text, as in the other
                    // validator.
                    objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                    objImport.Contractor = "";
                    try
                    {
                        // Unlike the other validator, apostrophes are not removed here, so a cell
                        // '123 fails to convert and gives 0.
                        objImport.ImportReferenceId = (objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString() != "") ? Convert.ToInt64(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString()) : 0;
                    }
                    catch
                    {
                        objImport.ImportReferenceId = 0;
                    }
                    objEmp.Add(objImport);
                    RecordNo = flag;
                }
                // There is no early return on row messages here; the blank-line check may add to
                // them, and everything is shown together as one warning.
                if (objEmp.Count > 0)
                {
                    // Same blank-row rule as the other validator: a shorter loop names the sheet
                    // line RecordNo + 2.
                    if (objDs.Tables[0].Rows.Count != RecordNo)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                            ValidateEmp = ValidateEmp + System.Environment.NewLine + " Line No  " + (RecordNo + 2) + " canot be blank.";
                        else
                            ValidateEmp = " Line No  " + (RecordNo + 2) + " canot be blank.";
                    }
                    if (ValidateEmp == "")
                    {
                        // Saves all rows in one call, only when ValidateEmp is still empty.
                        await ImportService.ImportEmployeesAdd(objEmp);

                        if (Convert.ToInt32(objDs.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        else
                        {
                            listrecord = "Total Record of Rows : " + objDs.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        // Same after-save limit check as the other validator: -104 turns the
                        // success message into a warning, and the rows stay saved.
                        var result = await GradeObject.CheckLicencedEmployeeLimit(SecuritySession.UserProfile.OrgId);
                        if (result == -104)
                        {
                            TempData["WarningTitle"] = "Saved Successfully !";
                            TempData["WarningMessage"] = "Your extra employee limit has been exceeded please contact your Administrator";
                        }
                        else
                            TempData["Message"] = "Imported Successfully";
                    }
                    else
                    {
                        ExcelData = null;
                        objImport.Validate = ValidateEmp;
                        TempData["WarningTitle"] = "Validation !";
                        TempData["WarningMessage"] = ValidateEmp;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception drops the batch and shows its message. Nationalities already
                // created above remain.
                ExcelData = null;
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        #endregion

        #region Export Employee SubType
        /// <summary>
        /// Exports every employee sub type of the organisation as a three-column sheet: type group,
        /// type and sub type. The id filters are 0 and code and title are '*'. The file is
        /// EmployeeSubTypeMaster.xls with content type application/text; on failure the user is
        /// redirected with 'Error on loading data'.
        /// </summary>
        public async Task<ActionResult?> OnPostExportEST()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("sHrm.pEmployeeSubTypeMasterGet", CommandType.StoredProcedure, clConnObj.GetSqlParam("@rId", SqlDbType.Int, "0"),
                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId)
                          , clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, "*"),
                          clConnObj.GetSqlParam("@rTitle", SqlDbType.VarChar, "*"),
                            clConnObj.GetSqlParam("@rEmployeeTypeGroupId", SqlDbType.Int, "0"),
                        clConnObj.GetSqlParam("@rEmployeeTypeId", SqlDbType.Int, "0"));
              DataTable  dt = new DataTable();
                dt = ds.Tables[0];
                DataTable dtNew = new DataTable();

                dtNew.Columns.Add("Employee Type Group");
                dtNew.Columns.Add("Employee Type");
                dtNew.Columns.Add("Employee Sub Type");

                for (int i = 0; i <= dt.Rows.Count - 1; i++)
                {
                    // Columns are read by name from the procedure's first table; a missing one
                    // throws into the catch.
                    dtNew.Rows.Add(new object[] { dt.Rows[i]["EmployeeTypeGroupName"], dt.Rows[i]["EmployeetypeName"], dt.Rows[i]["Title"] });
                }

                DataSet dssl = new DataSet();
                dssl.Tables.Add(dtNew);
                // The shared export helper turns the one-table DataSet into the bytes returned as
                // the file.
                var bytes = Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dssl);
                return File(bytes, "application/text", "EmployeeSubTypeMaster.xls");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToAction("./Index", "");
        }
        #endregion
        #region Export Department
        /// <summary>
        /// Exports each department's name and group, requested with '*' for code and title, group 0
        /// and the wildcard flag set.
        /// </summary>
        public async Task<ActionResult?> OnPostExportDepartment()
        {
            try
            {
                string? FileName = string.Empty;
                FileName = "DepartmentMaster.xls";
                StringBuilder lobjSB = new StringBuilder();
                OrganizationDepartmentMaster objOrga = new OrganizationDepartmentMaster();
                objOrga.Code = "*";
                objOrga.Title = "*";
                objOrga.OrgId = SecuritySession.UserProfile.OrgId;
                objOrga.DepartmentGroupId = 0;
                objOrga.IsWildCardSearch = true;
                List<OrganizationDepartmentMaster> objorg = await dbObject.GetOrganizationDepartmentInfo(objOrga);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");

                dt.Columns.Add("Department Group");
                foreach (OrganizationDepartmentMaster dataRow in objorg)
                {
                    // Each 'Â' in the title and the group becomes a space. A null DepartmentGroup
                    // would throw on Replace and end in the catch.
                    dt.Rows.Add(new object[] { dataRow.Title.Replace("Â", " "), dataRow.DepartmentGroup.Replace("Â", " ") });
                }
                ds.Tables.Add(dt);
                var bytes = Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                return File(bytes, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToAction("./Index", "");
        }
        #endregion
        #region Export Designation
        /// <summary>
        /// Exports designation titles only, requested with '*' for code and title and 0 for the
        /// numeric filters.
        /// </summary>
        public async Task<ActionResult?> OnPostExportDesignation()
        {
            try
            {
                string? FileName = string.Empty;
                FileName = "DesignationMaster.xls";
                StringBuilder lobjSB = new StringBuilder();
                List<EmployeeDesignation> ED = await EDObject.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, 0, "*", "*", 0);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("Title");

                foreach (EmployeeDesignation dataRow in ED)
                {
                    dt.Rows.Add(new object[] { dataRow.Title });
                }
                ds.Tables.Add(dt);
                var bytes = Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                return File(bytes, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToAction("./Index", "");
        }
        #endregion
        #region Export Grade
        /// <summary>
        /// Exports grade titles only, requested with '*' for code and title for the user's
        /// organisation.
        /// </summary>
        public async Task<ActionResult?> OnPostExportGrade()
        {
            try
            {
                string? FileName = string.Empty;
                FileName = "GradeMaster.xls";
                StringBuilder lobjSB = new StringBuilder();
                GradeMaster Grade = new GradeMaster();
                Grade.Title = "*";
                Grade.Code = "*";
                Grade.OrgId = SecuritySession.UserProfile.OrgId;
                List<GradeMaster> objorg = await GradeObject.GetGradeMasterListDetaile(Grade);
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                dt.Columns.Add("Title");
                foreach (GradeMaster dataRow in objorg)
                {
                    dt.Rows.Add(new object[] { dataRow.Title });
                }
                ds.Tables.Add(dt);
                var bytes = Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                return File(bytes, "application/text", FileName);
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToAction("./Index", "");
        }
        #endregion
        #region Export TargetGroup
        /// <summary>
        /// Finds the screen for menu id 221216, loads the master definition for that screen, then
        /// exports each entry's RemarkField under a Title column. With no master definition it sets
        /// 'No Record Found' and renders the page. Errors also render the page instead of
        /// redirecting as the other exports do.
        /// </summary>
        public async Task<ActionResult?> OnPostExportTargetGroup()
        {
            try
            {
                List<CommonMaster> result = new List<CommonMaster>();
                List<CommonMaster> res = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();
                // If no screen comes back, reading ScreenId throws and the catch reports 'Error on
                // loading data'.
                Screen sres = await SecurityService.GetScreenByMenuId(221216, 0);

                Cmaster.MenuID = sres.ScreenId;
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    List<CommonMaster> objorg = await CommonMasterService.BuildQuery(Cmaster);
                    string? FileName = string.Empty;
                    FileName = "TargetGroupMaster.xls";
                    StringBuilder lobjSB = new StringBuilder();
                    DataSet ds = new DataSet();
                    DataTable dt = new DataTable();
                    dt.Columns.Add("Title");
                    foreach (CommonMaster dataRow in objorg)
                    {
                        dt.Rows.Add(new object[] { dataRow.RemarkField });
                    }
                    ds.Tables.Add(dt);
                    var bytes = Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                    return File(bytes, "application/text", FileName);
                }
                // Reached only when GetMasterDetails returned null.
                TempData["ErrorMessage"] = "No Record Found";
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        #endregion

        /// <summary>
        /// A sheet date: dd/MM/yyyy as the template writes it, whatever the server culture; any other
        /// text as Convert.ToDateTime reads it.
        /// </summary>
        private static DateTime ToSheetDate(object value)
        {
            DateTime dt;
            // Exact parse first: 25/12/2020 gives that day whatever the server culture is.
            if (DateTime.TryParseExact(value.ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
            {
                return dt;
            }
            // Fallback that uses the current culture: 12/25/2020 passes on a month-first server
            // and throws on a day-first one. DBNull becomes empty text, fails the exact parse and
            // makes this call throw, so callers test for empty text first.
            return Convert.ToDateTime(value);
        }

    }
}
