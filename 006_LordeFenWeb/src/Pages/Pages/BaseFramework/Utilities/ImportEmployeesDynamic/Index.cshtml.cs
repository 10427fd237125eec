/*
 * Imports employees in bulk from an uploaded spreadsheet and offers the master lists that the
 * sheet's values must match as downloads. OnPostImport calls LoadDatasFromExcelRasticative. That
 * method reads the file named in session, deletes it, caps it at 500 rows and checks its columns
 * against a configured list. CheckEmployeeAvaliblity then sends every employee code to a stored
 * procedure. Only when that returns no text does GetEmployeesDatasResticative check each row
 * against master tables and save the whole batch. These steps share ValidateEmp and
 * dtExcelData/ExcelData, and any text left in ValidateEmp blocks the save and is shown through
 * TempData. The OnPostExport handlers each build a small table and return it as an .xls download.
 */
using LazyCache;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Business.RuleValidation;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using CommonExaminationValidation = LordeFen.Web.Controllers.CommonExaminationValidation;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportEmployeesDynamic
{
    /// <summary>
    /// Razor page models are created for each request, so RecordNo, ValidateEmp and the loaded data
    /// sets hold state only between the methods that run during a single post. Only the session
    /// file name and TempData reach beyond that post in the code shown here.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set once in the constructor from SetScreenTitle for the import-employee screen id. It
        /// stays null if the constructor's try block fails before reaching that line.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Holds the number of rows the row loop handled before it stopped. It is updated at the
        /// end of each iteration and then compared with the sheet's row count to find where a blank
        /// Employee Code cut the loop short.
        /// </summary>
        private int RecordNo = 0;
        [BindProperty(SupportsGet = false)]
        public int _Id { get; set; }
        [BindProperty(SupportsGet = false)]
        public string ValidateTemplate { get; set; }
        [BindProperty(SupportsGet = false)]
        public string ValidateEmp { get; set; }
        [BindProperty(SupportsGet = false)]
        public DataSet dtExcelData { get; set; }
        [BindProperty(SupportsGet = false)]
        public string hdnSessionid { get; set; }
        [BindProperty(SupportsGet = false)]
        public DataSet ExcelData { get; set; }
        [BindProperty(SupportsGet = false)]
        public string listrecord { get; set; }
        [BindProperty(SupportsGet = false)]
        public DataTable _dtStockItemObj { get; set; }

        /// <summary>
        /// Built from IConfiguration in the constructor through getconnectionstring, not taken from
        /// the injected options. Every data-access object the page creates receives it.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Env;
        private readonly IHttpContextAccessor context;
        private readonly IOptions<AppSettings> appset;
        private readonly IConfiguration _configuration;
        private readonly IRuleEngineProvider _ruleEngineProvider;
        /// <summary>
        /// The whole body sits inside a catch that only logs. If getconnectionstring or
        /// SetScreenTitle throws, the assignments after it (context, _ruleEngineProvider) are
        /// skipped, and the problem shows up only when a handler first uses those fields.
        /// </summary>
        public IndexModel
            (IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
            IRuleEngineProvider ruleEngineProvider) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Env = _environment;
                // Must be assigned before SetScreenTitle runs, because the title lookup is given
                // this value.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportEmployee, strConnectionString);
                context = httpContextAccessor;
                _ruleEngineProvider = ruleEngineProvider;
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// Each read returns a new clConn over the page's connection settings. Every
        /// getDataSetAsync call below therefore works through its own object, and none is kept
        /// between calls.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Like clConnObj, this and the following service properties create a fresh instance on
        /// every access, bound to strConnectionString (SecurityService also gets the HTTP context
        /// accessor).
        /// </summary>
        private OrganizationDepartmentMasterDB MasterServiceClient
        {
            get { return new OrganizationDepartmentMasterDB(strConnectionString); }
        }
        private EmployeeDesignationDB GetEmpDesignationMasterService
        {
            get { return new EmployeeDesignationDB(strConnectionString); }
        }
        private SecurityCommonFunctionsDB SecurityService
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, context); }
        }
        private EmployeeDetailsDB GradeMasterServiceclient
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        private CommonMasterDB CommonMasterService
        {
            get { return new CommonMasterDB(strConnectionString); }
        }
        /// <summary>
        /// Builds a CommonExaminationValidation from the page's fields on every access.
        /// GetEmployeesDatasResticative uses it once, to run TrimAllStringFields over the uploaded
        /// data before any row check.
        /// </summary>
        CommonExaminationValidation commonObjExam
        {
            get
            {
                return new CommonExaminationValidation(strConnectionString, appset, _configuration, context, _ruleEngineProvider);
            }
        }

        /// <summary>
        /// Renders the upload page with no data loaded. OnPostImport later looks for the uploaded
        /// file's name under the session key "FileName".
        /// </summary>
        public void OnGet()
        {
        }

        /// <summary>
        /// Runs the import and re-renders the page in every case. Results reach the view through
        /// TempData and the bound properties. LoadDatasFromExcelRasticative also catches and logs
        /// its own exceptions, so this outer catch sees little.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                await LoadDatasFromExcelRasticative();
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
            // Runs after the try/catch, so the cached entry is removed after every import attempt,
            // whether it succeeded or failed. The key joins organization id, store location id and
            // a fixed suffix; for example, org 12 with location 3 gives
            // "12_3_LoadDoctorDropDownListsNg".
            IAppCache cache = new CachingService();
            cache.Remove(SecuritySession.UserProfile.OrgId.ToString() + "_" + SecuritySession.UserProfile.StoreLocationId.ToString() + "_LoadDoctorDropDownListsNg");
            return Page();
        }

        /// <summary>
        /// Guards the import. It finds the uploaded file, reads and deletes it, then runs the
        /// file-level checks in order: row cap, configured columns, then ValidateImportFile. After
        /// that it hands over to CheckEmployeeAvaliblity. Most failing checks write
        /// TempData["ErrorMessage"] and return at once, so only one group of messages reaches the
        /// page.
        /// </summary>
        public async Task LoadDatasFromExcelRasticative()
        {
            try
            {
                Core.Business.Hrm.EmployeeBE.ImportEmployees objImport = new Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                // With no file name in session, the user is asked to import a file. If the name is
                // there but the file is no longer on disk, the method ends without writing any
                // message.
                if (HttpContext.Session.GetString("FileName") != null)
                {
                    // Uploaded files are kept per organization under the web root, at
                    // Content/{OrgId}/{name]. For example, org 7 and "emp.xlsx" resolve to
                    // WebRootPath/Content/7/emp.xlsx.
                    string FileName = Env.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId + "/" + HttpContext.Session.GetString("FileName");

                    var chkFile = System.IO.File.Exists(FileName);
                    if (chkFile == true)
                    {
                        if (FileName != null)
                        {
                            DataTable dtInstitution = new DataTable();
                            // ReadExcelDataSet turns the workbook into a DataSet. Everything that
                            // follows reads only Tables[0], the first sheet.
                            dtExcelData = ExportToExcelCommon.ReadExcelDataSet(FileName);
                            // The file is deleted straight after reading, even if validation later
                            // rejects the data. A second attempt therefore needs a fresh upload.
                            System.IO.File.Delete(FileName);
                            string Validate = string.Empty;
                            // ExcelData and dtExcelData now refer to the same object. Later code
                            // relies on this when it passes ExcelData on while checking
                            // dtExcelData.
                            ExcelData = dtExcelData;
                        }
                        // For Restricting Only 500 Record Each Time
                        if (dtExcelData.Tables[0].Rows.Count > 500)
                        {
                            // The limit uses a strict greater-than: 500 rows pass and 501 are
                            // refused. The data set is dropped so nothing is displayed.
                            TempData["ErrorMessage"] = "You can not import more than 500  data";
                            dtExcelData = null;
                            return;
                        }

                        string Item = string.Empty;
                        // An empty first sheet, or a workbook with no tables, falls through to the
                        // "Record not found" branch.
                        if (dtExcelData != null && dtExcelData.Tables.Count > 0 && dtExcelData.Tables[0].Rows.Count > 0)
                        {
                            // Loads the column configuration for the "DynamicEmployeeImport"
                            // functionality, using the query text held in mr.aule.s. Its first
                            // column is read as a spreadsheet column name and its IsRequired
                            // column as a flag.
                            string Sp = mr.aule.s;
                            DataSet dtdbtable = await clConnObj.getDataSetAsync(Sp, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", System.Data.SqlDbType.VarChar, "DynamicEmployeeImport"));

                            // Joins two layers of file checks into one string: first the missing
                            // required columns from the configuration, then whatever
                            // ExportToExcelCommon.ValidateImportFile reports for the first sheet.
                            ValidateEmp = ValidateImportFields(dtdbtable, dtExcelData);
                            ValidateEmp += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                            // If the text contains "Invalid File" (a case-sensitive match), the
                            // message is rebuilt. It then lists every configured column, required
                            // or not, whose trimmed name is missing from the sheet. For example,
                            // configured FirstName, Gender and Grade against a sheet with only
                            // FirstName gives "Gender, Grade Column(s) is mandatory".
                            if (!string.IsNullOrEmpty(ValidateEmp) && ValidateEmp.Trim().Contains("Invalid File"))
                            {
                                // Sheet header names are taken as read. The configured names are
                                // trimmed only at the comparison below, and Array.Contains
                                // compares them with exact case.
                                string[] _dbColumns = dtExcelData.Tables[0].Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray<string>();
                                string[] _dbRows = dtdbtable.Tables[0].Rows.Cast<DataRow>().Select(x => (string)x.Field<string>(0)).ToArray<string>();
                                foreach (var str in _dbRows)
                                {
                                    if (!_dbColumns.Contains(str.Trim()))
                                    {
                                        Item = Item + str + ", ";
                                    }
                                }
                                // If every configured column is present, Item stays empty and the
                                // original message, "Invalid File" text included, is kept.
                                if (!string.IsNullOrEmpty(Item))
                                {
                                    // Removes the trailing ", " left after the last appended
                                    // column name.
                                    Item = Item.Remove(Item.Length - 2);
                                    ValidateEmp = Item + " Column(s) is mandatory";
                                }
                            }
                            // Any message at this point stops the import before the duplicate-code
                            // check and clears the loaded data.
                            if (ValidateEmp != "")
                            {
                                TempData["ErrorMessage"] = ValidateEmp;
                                dtExcelData = null;
                                return;
                            }
                            // With no file-level errors, control passes to
                            // CheckEmployeeAvaliblity, which runs the row validation and the save
                            // itself. The method returns straight after it.
                            if (ValidateEmp == "")
                            {
                                await CheckEmployeeAvaliblity(dtExcelData);
                                return;
                            }

                            if (ValidateEmp == "")
                            {
                                await GetEmployeesDatasResticative(dtExcelData);
                            }
                            else
                            {
                                TempData["ErrorMessage"] = ValidateEmp;
                            }

                        }
                        else
                        {
                            // Reached when the first sheet has no rows, or the workbook has no
                            // tables at all.
                            TempData["ErrorMessage"] = "Record not found";
                            dtExcelData = null;
                            return;
                        }
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Imoprt File";
                }
            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// Returns one sentence for each configuration row whose IsRequired value prints as "True"
        /// and whose trimmed name is not a sheet column. An empty string means every required
        /// column exists. DataColumnCollection.Contains ignores case, so a header "firstname"
        /// satisfies FirstName. For example, rows (FirstName, True) and (Email, False) against a
        /// sheet with neither give only "FirstName column is required. ".
        /// </summary>
        private string ValidateImportFields(DataSet dtdbtable, DataSet ds)
        {
            string ValidateEmp = "";
            for (int jcount = 0; jcount <= dtdbtable.Tables[0].Rows.Count - 1; jcount++)
            {
                // The IsRequired test compares printed text, so only a value that prints exactly
                // as "True" counts (a bit column read as bool does). Text such as "true" or "1" is
                // treated as not required.
                if (dtdbtable.Tables[0].Rows[jcount]["IsRequired"].ToString() == "True" && !ds.Tables[0].Columns.Contains(dtdbtable.Tables[0].Rows[jcount][0].ToString().Trim()))
                {
                    ValidateEmp = ValidateEmp + dtdbtable.Tables[0].Rows[jcount][0]?.ToString() + " column is required. ";
                }
            }
            return ValidateEmp;
        }

        /// <summary>
        /// Checks every data row of objDs for length, format and master-table rules. Messages go to
        /// ValidateEmp, and one ImportEmployees object is built per row. The full list is saved in
        /// one call only when no row produced a message, so a single bad row blocks the whole file.
        /// Master tables are loaded once and matched in memory with DataTable.Select, and resolved
        /// ids are written back into extra columns of objDs.
        /// </summary>
        private async Task GetEmployeesDatasResticative(DataSet objDs)
        {
            try
            {
                // Runs before any length, format or lookup check, so every test below sees the
                // values that TrimAllStringFields leaves in the data set.
                commonObjExam.TrimAllStringFields(objDs);
                // IsObsolete is false and is passed to every lookup query, so only active master
                // rows can match. It is sent as the text "False" to the Bit parameters.
                bool IsObsolete = false;
                Core.Business.Hrm.EmployeeBE.ImportEmployees objImport = new Core.Business.Hrm.EmployeeBE.ImportEmployees();
                List<Core.Business.Hrm.EmployeeBE.ImportEmployees> objEmp = new List<Core.Business.Hrm.EmployeeBE.ImportEmployees>();
                // lineNo starts at 1, standing for the header line, and is incremented before each
                // row is checked. Data row index 0 is therefore reported as "Line No 2", which
                // matches the spreadsheet's own row number.
                int lineNo = 1;
                // Count goes up once per processed row and is copied into RecordNo at the end of
                // each iteration.
                int Count = 0;
                // Reused for the status lookup, which queries the database once per row that has a
                // non-blank Status.
                DataSet ds;



                // The sixteen queries that follow each load one Id/Title list (Id/Code for
                // employees) into memory before the loop. Row lookups therefore need no database
                // round trip, and only the Status check still queries per row. Most receive the
                // user's OrgId as a parameter; the process type, color vision and marital status
                // lists are filtered by the obsolete flag alone.
                string SelectLocation = @"select Id,Title from sCommon.tLocationMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                // Location titles for the organization. They resolve the Location column and also
                // supply the integer LocationId stored on each row's object.
                DataSet Dslocation = await clConnObj.getDataSetAsync(SelectLocation, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});


                // Employee groups, used by the EmpGroup column. This is a different list from the
                // employee type groups loaded next.
                string SelectEmployeeGroup = @"select Id,Title from sHrm.tEmployeeGroupMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployeeGroup = await clConnObj.getDataSetAsync(SelectEmployeeGroup, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                // Employee type groups, used by the EmpTypeGroup column. Their ids go into the
                // EMployeeGroupId column.
                string SelectEmployeeTypeGroup = @"select Id,Title from sHrm.tEmployeeTypeGroupMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployeeTypeGroup = await clConnObj.getDataSetAsync(SelectEmployeeTypeGroup, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string SelectEmployeeType = @"select Id,Title from sHrm.tEmployeeTypeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployeeTypeMaster = await clConnObj.getDataSetAsync(SelectEmployeeType, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string SelectEmployeeSubType = @"select Id,Title from sHrm.tEmployeeSubTypeMaster where  OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployeeSubTypeMaster = await clConnObj.getDataSetAsync(SelectEmployeeSubType, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectCompany = @"select Id,Title from sHrm.tEmployeeCompanyMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployeeCompanyMaster = await clConnObj.getDataSetAsync(selectCompany, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                // The department, designation and legal-entity query texts come from mr.avcu.s,
                // mr.avda.s and mr.avdb.s, with the same two parameters. The lookups read column 0
                // of each result as the id and filter on a Title column, so each result must
                // contain both.
                string selectDepartment = mr.avcu.s;
                DataSet DsDepartmentMaster = await clConnObj.getDataSetAsync(selectDepartment, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectDesignation = mr.avda.s;
                DataSet DsDegignationMaster = await clConnObj.getDataSetAsync(selectDesignation, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectTargetGroup = @"select Id,Title from sHrm.tTargetGroupMaster  where  OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsTargetGroupMaster = await clConnObj.getDataSetAsync(selectTargetGroup, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectGrade = @"select Id,Title from sHrm.tGradeMaster  where  OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsGradeMaster = await clConnObj.getDataSetAsync(selectGrade, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});


                // Process types are filtered only by the obsolete flag, so one list serves every
                // organization.
                string selectProcessType = @"select Id,Title from sCommon.tProcessTypeMaster where IsObsolete=@rIsObsolete";
                DataSet DsProcessType = await clConnObj.getDataSetAsync(selectProcessType, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString())});

                // Color vision values, also shared across organizations. A match stores only the
                // title; no id column is filled for them.
                string selectColorVision = @"   select id,Title from sExamination.tColorVisionMaster where IsObsolete=@rIsObsolete";
                DataSet dsColorvision = await clConnObj.getDataSetAsync(selectColorVision, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString())});

                // Marital statuses are shared across organizations too. Unlike the other lookups,
                // the id is read straight into objImport.MaritalStatusId.
                string selectMartialStatus = @"select Id,Title from sCommon.tMaritalStatusMaster where IsObsolete=@rIsObsolete";
                DataSet DsMaritalStatus = await clConnObj.getDataSetAsync(selectMartialStatus, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString())});

                // Active employees of the organization, keyed by Code. This list is used only for
                // ReportingManagerCode. It is loaded before any row is saved, so a reporting
                // manager must already exist in the database; appearing elsewhere in the same file
                // is not enough.
                string selectEmployee = @"select Id,Code from sHrm.tEmployeeMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsEmployee = await clConnObj.getDataSetAsync(selectEmployee, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectLegalentity = mr.avdb.s;
                DataSet DsLegalEntityMaster = await clConnObj.getDataSetAsync(selectLegalentity, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                string selectNationality = @"select Id,Title from sHrm.tNationalityMaster where OrgId = @rOrgId and IsObsolete=@rIsObsolete";
                DataSet DsNationalityMaster = await clConnObj.getDataSetAsync(selectNationality, CommandType.Text, new SqlParameter[]{
                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, IsObsolete.ToString()),
                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())});

                // These thirteen Int64 columns are added to the uploaded table so that resolved
                // master ids travel with each row. Column names compare case-insensitively, so if
                // the sheet already has one of these names, Add raises DuplicateNameException.
                // That ends in this method's catch with an "Error on Import Employee" message.
                objDs.Tables[0].Columns.Add("GradeId", typeof(Int64));
                objDs.Tables[0].Columns.Add("EMployeeGroupId", typeof(Int64));
                objDs.Tables[0].Columns.Add("EmployeeTypeId", typeof(Int64));
                objDs.Tables[0].Columns.Add("EmpSubTypeId", typeof(Int64));
                objDs.Tables[0].Columns.Add("CompanyId", typeof(Int64));
                objDs.Tables[0].Columns.Add("DepartmentId", typeof(Int64));
                objDs.Tables[0].Columns.Add("DesignationId", typeof(Int64));
                objDs.Tables[0].Columns.Add("TargetGroupId", typeof(Int64));
                objDs.Tables[0].Columns.Add("EmpGroupId", typeof(Int64));
                objDs.Tables[0].Columns.Add("LocationID", typeof(Int64));
                objDs.Tables[0].Columns.Add("ProcessTypeId", typeof(Int64));
                objDs.Tables[0].Columns.Add("LegalEntityId", typeof(Int64));
                objDs.Tables[0].Columns.Add("NationalityId", typeof(Int64));
                string w = "";
                // Rows are processed top-down until the first row whose trimmed Employee Code is
                // empty. That row and every row after it are skipped, and the cut-off is reported
                // after the loop.
                for (int i = 0; i <= objDs.Tables[0].Rows.Count - 1; i++)
                {
                    // The stop test reads dtExcelData while the rest of the loop reads objDs. In
                    // the import flow both refer to the same DataSet, because ExcelData is
                    // assigned from dtExcelData, and the method relies on that.
                    if (string.IsNullOrEmpty(dtExcelData.Tables[0].Rows[i]["Employee Code"].ToString().Trim()))
                    {
                        break;
                    }
                    lineNo++;
                    Count++;
                    // A new object is created for every row. Rows with errors are still added to
                    // objEmp, but the list is saved only if no row produced a message.
                    objImport = new Core.Business.Hrm.EmployeeBE.ImportEmployees();
                    objImport.OrgId = SecuritySession.UserProfile.OrgId;
                    objImport.CreatedUserId = SecuritySession.UserProfile.UserId;
                    // An Employee Code of up to 40 characters is kept as read. At 41 or more the
                    // row gets a message and no code is set.
                    if (objDs.Tables[0].Rows[i]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 0)
                    {
                        if (objDs.Tables[0].Rows[i]["Employee Code"].ToString().Length > 40)
                        {
                            // This is the message pattern used throughout. The first message
                            // starts with " Line No n", and later ones are joined with "<br/>".
                            // Those separators are turned into newlines when the text is put into
                            // TempData after the loop.
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " You cannot Enter Employee code More then 40 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " You cannot Enter Employee code More then 40 character.";
                            }
                        }
                        else
                        {
                            objImport.EmpCode = objDs.Tables[0].Rows[i]["Employee Code"].ToString();
                        }
                    }
                    else
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee code Cannot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + lineNo.ToString() + " Employee code Cannot be blank.";
                        }
                    }
                    // FirstName is required only when its column exists. A present but blank cell
                    // is an error, a missing column gives an empty name, and up to 200 characters
                    // are accepted.
                    if (objDs.Tables[0].Columns.Contains("FirstName"))
                    {
                        if (objDs.Tables[0].Rows[i]["FirstName"].ToString() != "" && objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["FirstName"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " You cannot Enter First Name More then 200 character.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " You cannot Enter First Name More then 200 character.";
                                }
                            }
                            else
                            {
                                objImport.FirstName = objDs.Tables[0].Rows[i]["FirstName"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " First Name Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + "  First Name Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.FirstName = "";
                    }

                    // MiddleName is optional and is escaped by ReplaceSpecialChar, so O'Neil is
                    // stored as O#39;Neil. A blank cell or missing column stores an empty string.
                    if (objDs.Tables[0].Columns.Contains("MiddleName"))
                    {
                        if (objDs.Tables[0].Rows[i]["MiddleName"].ToString() != "" && objDs.Tables[0].Rows[i]["MiddleName"].ToString().Length > 0)
                        {
                            objImport.MiddleName = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MiddleName"].ToString());
                        }
                        else
                        {
                            objImport.MiddleName = "";
                        }
                    }
                    else
                    {
                        objImport.MiddleName = "";
                    }

                    // EmployeePrefix accepts only letters and dots. "Dr." and "Mrs" pass, while
                    // "Mr 1" fails because of the space and digit. A blank cell stores null and a
                    // missing column stores an empty string, so these two cases reach the save
                    // differently.
                    if (objDs.Tables[0].Columns.Contains("EmployeePrefix"))
                    {
                        string chk = objDs.Tables[0].Rows[i]["EmployeePrefix"].ToString();

                        if (!string.IsNullOrEmpty(chk))
                        {
                            if (!Regex.IsMatch(chk, @"^[A-Za-z.]*$"))
                            {
                                if (!string.IsNullOrEmpty(ValidateEmp))
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No " + lineNo.ToString() + " Employee Prefix allows only letters and '.' (no numbers or special characters).";
                                }
                                else
                                {
                                    ValidateEmp = " Line No " + lineNo.ToString() + " Employee Prefix allows only letters and '.' (no numbers or special characters).";
                                }
                            }
                            else
                            {
                                objImport.EmployeePrefix = ReplaceSpecialChar(chk);
                            }
                        }
                        else
                            objImport.EmployeePrefix = null;
                    }
                    else
                    {
                        objImport.EmployeePrefix = "";
                    }



                    // LastName is optional: a blank cell or missing column gives an empty string.
                    // More than 200 characters is still reported.
                    if (objDs.Tables[0].Columns.Contains("LastName"))
                    {
                        if (objDs.Tables[0].Rows[i]["LastName"].ToString() != "" && objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["LastName"].ToString().Length > 200)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " You cannot Enter Last Name More then 200 character.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " You cannot Enter Last Name More then 200 character.";
                                }
                            }
                            else
                            {
                                objImport.LastName = objDs.Tables[0].Rows[i]["LastName"].ToString();
                            }
                        }
                        else
                        {
                            objImport.LastName = "";
                        }
                    }
                    else
                    {
                        objImport.LastName = "";
                    }

                    // DateOfBirth must use the dd/MM/yyyy layout and fall strictly before today's
                    // server date, so a birth date equal to today counts as future. Any other
                    // layout, such as year-first or a two-digit year, makes ParseExact throw, and
                    // the catch turns that into the "Cannot be Proper" message. A blank cell in a
                    // present column is an error.
                    if (objDs.Tables[0].Columns.Contains("DateOfBirth"))
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfBirth"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfBirth"].ToString().Length > 0)
                            {
                                DateTime FD;
                                DateTime serverDate = DateTime.Today;
                                // The invariant culture fixes the layout, so the first field is
                                // always read as the day whatever the server culture is.
                                DateTime enteredDate = DateTime.ParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                                if (enteredDate < serverDate)
                                {

                                    bool dtValidE = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfBirth"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FD);
                                    if (!dtValidE)
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                        {
                                            ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Birth  is not proper.";
                                        }
                                        else
                                        {
                                            ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Birth  is not proper.";
                                        }
                                    }
                                    else
                                    {
                                        // A valid date is stored in yyyy/MM/dd order. ToString is
                                        // called without a format provider, so the "/" in the
                                        // stored text is the current culture's date separator.
                                        objImport.DateOfBirth = FD.ToString("yyyy/MM/dd");
                                    }
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Birth should not be in future.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + lineNo.ToString() + "  Date Of Birth should not be in future.";
                                    }
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Birth  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Birth Cannot be blank.";
                                }
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Birth Cannot be Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Birth Cannot be Proper.";
                            }

                        }
                    }
                    else
                    {
                        objImport.DateOfBirth = "";
                    }

                    // DateOfJoining follows the same dd/MM/yyyy rule as the birth date but has no
                    // future-date check. A blank cell in a present column is an error, and a
                    // missing column stores an empty string.
                    if (objDs.Tables[0].Columns.Contains("DateOfJoining"))
                    {
                        try
                        {
                            if (objDs.Tables[0].Rows[i]["DateOfJoining"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfJoining"].ToString().Length > 0)
                            {
                                DateTime FDE;
                                bool dtExcel = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfJoining"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FDE);
                                if (!dtExcel)
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + "  Date Of Joining  is not proper.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + lineNo.ToString() + "  Date Of Joining  is not proper.";
                                    }
                                }
                                else
                                {
                                    // Stored in yyyy/MM/dd order, with the separator taken from
                                    // the current culture.
                                    objImport.DateOfJoining = FDE.ToString("yyyy/MM/dd");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Joining  Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Joining Cannot be blank.";
                                }
                            }
                        }
                        catch
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Joining  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Joining is not Proper.";
                            }

                        }
                    }
                    else
                    {
                        objImport.DateOfJoining = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Gender"))
                    {
                        if (objDs.Tables[0].Rows[i]["Gender"].ToString() != "" && objDs.Tables[0].Rows[i]["Gender"].ToString().Length > 0)
                        {
                            // Gender is trimmed and lower-cased before it is compared with "male",
                            // "female" and "not known", so " FEMALE" passes. The stored value is
                            // the cell text as read, with no normalizing.
                            string gend = objDs.Tables[0].Rows[i]["Gender"].ToString().Trim().ToLower();
                            if (gend != "male" && gend != "female" && gend != "not known")
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    // This message, like the blood group and phone messages, is
                                    // joined with Environment.NewLine instead of "<br/>".
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + lineNo.ToString() + " Gender  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Gender is not Proper.";
                                }
                            }
                            else
                            {
                                objImport.Gender = objDs.Tables[0].Rows[i]["Gender"].ToString();
                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Gender  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Gender Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Gender = "";
                    }

                    // The type group, type and sub type columns come as a set. If any one of them
                    // is present, each missing one is reported on every processed row. A sheet
                    // with only EmpType therefore gets two messages per row.
                    if (objDs.Tables[0].Columns.Contains("EmpTypeGroup") || objDs.Tables[0].Columns.Contains("EmpType") ||
                        objDs.Tables[0].Columns.Contains("EmpSubType"))
                    {

                        if (!objDs.Tables[0].Columns.Contains("EmpTypeGroup"))
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Type Group Must be Add.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Type Group Must be Add.";
                            }
                        }

                        if (!objDs.Tables[0].Columns.Contains("EmpType"))
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Type Must be Add.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Type  Must be Add.";
                            }
                        }

                        if (!objDs.Tables[0].Columns.Contains("EmpSubType"))
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Sub Type Must be Add.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Sub Type  Must be Add.";
                            }
                        }
                    }


                    // From here on the master lookups share one shape. A present column with a
                    // blank cell is an error, except for Company, LegalEntity and Nationality,
                    // which accept blanks. A missing column stores an empty title. A match writes
                    // the master id into the matching added column.
                    if (objDs.Tables[0].Columns.Contains("EmpTypeGroup"))
                    {
                        if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Length > 0)
                        {
                            // Before the lookup, "amp;" is removed, so a cell read as "R&amp;D"
                            // matches the title "R&D". Single quotes are doubled to keep the
                            // filter expression valid, so O'Brien becomes 'O''Brien'. If several
                            // entries share a title, only the first match is used.
                            DataRow[] dr = DsEmployeeTypeGroup.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            // Select returns every matching master row, but only the first one is
                            // checked and used.
                            if (dr.Length != 0)
                            {
                                // The match is accepted only if the trimmed cell, with "amp;"
                                // removed and upper-cased, equals the trimmed, upper-cased title
                                // of the first returned row. Otherwise it is reported the same way
                                // as no match at all.
                                if (objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Type Group Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Type Group Cannot be found.";
                                    }
                                }
                                else
                                {
                                    // The id is assigned as text. The Int64 column converts it on
                                    // assignment, so EMployeeGroupId ends up holding a number.
                                    objDs.Tables[0].Rows[i]["EMployeeGroupId"] = dr[0].ItemArray[0].ToString();
                                    objImport.EmpTypeGroup = objDs.Tables[0].Rows[i]["EmpTypeGroup"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Type Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Type Group Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Type Group  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Type Group Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.EmpTypeGroup = "";
                    }
                    if (objDs.Tables[0].Columns.Contains("EmpType"))
                    {
                        if (objDs.Tables[0].Rows[i]["EmpType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpType"].ToString().Length > 0)
                        {
                            // Same lookup as the type group, run against the organization's active
                            // employee types. The resolved id goes into EmployeeTypeId.
                            DataRow[] dr = DsEmployeeTypeMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["EmpType"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Type Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Type Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["EmployeeTypeId"] = dr[0].ItemArray[0].ToString();
                                    objImport.EmpType = objDs.Tables[0].Rows[i]["EmpType"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Type Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Type  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Type Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.EmpType = "";
                    }
                    if (objDs.Tables[0].Columns.Contains("EmpSubType"))
                    {
                        if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Length > 0)
                        {
                            // Sub type lookup against the organization's active sub types. The id
                            // goes into EmpSubTypeId, and the title is stored as read.
                            DataRow[] dr = DsEmployeeSubTypeMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["EmpSubType"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Sub Type Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Sub Type Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objImport.EmpSubType = objDs.Tables[0].Rows[i]["EmpSubType"].ToString();
                                    objDs.Tables[0].Rows[i]["EmpSubTypeId"] = dr[0].ItemArray[0].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Employee Sub Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Employee Sub Type Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Sub Type  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Sub Type Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.EmpSubType = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Location"))
                    {
                        if (objDs.Tables[0].Rows[i]["Location"].ToString() != "" && objDs.Tables[0].Rows[i]["Location"].ToString().Length > 0)
                        {
                            // Location lookup. On a match the id is written into LocationID and
                            // parsed back with Int32.Parse into objImport.LocationId, so a missing
                            // Location column leaves LocationId at 0.
                            DataRow[] dr = Dslocation.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");
                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Location"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Locaion Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Location  Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["LocationID"] = dr[0].ItemArray[0].ToString();
                                    objImport.Location = objDs.Tables[0].Rows[i]["Location"].ToString().Replace("amp;", "");
                                    objImport.LocationId = Int32.Parse(objDs.Tables[0].Rows[i]["LocationID"].ToString());
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Location  Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Location  Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Location  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Location Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Location = "";
                        objImport.LocationId = 0;
                    }

                    if (objDs.Tables[0].Columns.Contains("Company"))
                    {
                        if (objDs.Tables[0].Rows[i]["Company"].ToString() != "" && objDs.Tables[0].Rows[i]["Company"].ToString().Length > 0)
                        {
                            // Company lookup. Its comparison trims only the master title. A blank
                            // cell is accepted, stored through ReplaceSpecialChar as an empty
                            // string, and leaves CompanyId unset.
                            DataRow[] dr = DsEmployeeCompanyMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Company"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Company"].ToString().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Company Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Company  Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["CompanyId"] = dr[0].ItemArray[0].ToString();
                                    objImport.Company = objDs.Tables[0].Rows[i]["Company"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Company  Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Company  Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            objImport.Company = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Company"].ToString());
                        }
                    }
                    else
                    {
                        objImport.Company = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("LegalEntity"))
                    {
                        if (objDs.Tables[0].Rows[i]["LegalEntity"].ToString() != "" && objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Length > 0)
                        {
                            // Legal entity lookup, with the same blank-allowed rule as Company. A
                            // match fills LegalEntityId from the result of the mr.avdb.s query.
                            DataRow[] dr = DsLegalEntityMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Legal Entity Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Legal Entity  Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["LegalEntityId"] = dr[0].ItemArray[0].ToString();
                                    objImport.LegalEntity = objDs.Tables[0].Rows[i]["LegalEntity"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Legal Entity  Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Legal Entity  Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            objImport.LegalEntity = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["LegalEntity"].ToString());
                        }
                    }
                    else
                    {
                        objImport.LegalEntity = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("ColorVision"))
                    {
                        if (objDs.Tables[0].Rows[i]["ColorVision"].ToString() != "" && objDs.Tables[0].Rows[i]["ColorVision"].ToString().Length > 0)
                        {
                            // Color vision lookup against the shared list. A match stores only the
                            // cleaned title, and a blank cell in a present column is an error.
                            DataRow[] dr = dsColorvision.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["ColorVision"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["ColorVision"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Color Vision Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Color Vision  Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objImport.Colorvision = objDs.Tables[0].Rows[i]["ColorVision"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Color Vision  Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Color Vision  Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Color Vision  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Color Vision Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Colorvision = "";
                    }
                    if (objDs.Tables[0].Columns.Contains("Department"))
                    {
                        if (objDs.Tables[0].Rows[i]["Department"].ToString() != "" && objDs.Tables[0].Rows[i]["Department"].ToString().Length > 0)
                        {
                            // Department lookup against the result of the mr.avcu.s query. A match
                            // fills DepartmentId.
                            DataRow[] dr = DsDepartmentMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Department"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Department"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Department Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Department  Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["DepartmentId"] = dr[0].ItemArray[0].ToString();
                                    objImport.Department = objDs.Tables[0].Rows[i]["Department"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Department  Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Department  Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Department  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Department Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Department = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Grade"))
                    {
                        if (objDs.Tables[0].Rows[i]["Grade"].ToString() != "" && objDs.Tables[0].Rows[i]["Grade"].ToString().Length > 0)
                        {
                            // Grade lookup. A match fills GradeId and stores the cell text without
                            // removing "amp;".
                            DataRow[] dr = DsGradeMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Grade"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Grade"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Grade Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Grade Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["GradeId"] = dr[0].ItemArray[0].ToString();
                                    objImport.Grade = objDs.Tables[0].Rows[i]["Grade"].ToString();
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Grade Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Grade Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Grade  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Grade Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Grade = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Nationality"))
                    {
                        if (objDs.Tables[0].Rows[i]["Nationality"].ToString() != "" && objDs.Tables[0].Rows[i]["Nationality"].ToString().Length > 0)
                        {
                            // Nationality lookup, where a blank cell is accepted and stores an
                            // empty string. A match stores the cell text as read.
                            DataRow[] dr = DsNationalityMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Nationality"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Nationality Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Nationality Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objImport.Nationality = objDs.Tables[0].Rows[i]["Nationality"].ToString();
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Nationality Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Nationality Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            objImport.Nationality = "";
                        }
                    }
                    else
                    {
                        objImport.Nationality = "";
                    }


                    if (objDs.Tables[0].Columns.Contains("Designation"))
                    {
                        if (objDs.Tables[0].Rows[i]["Designation"].ToString() != "" && objDs.Tables[0].Rows[i]["Designation"].ToString().Length > 0)
                        {
                            // Designation lookup against the result of the mr.avda.s query. A
                            // match fills DesignationId.
                            DataRow[] dr = DsDegignationMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Designation"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["Designation"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Designation Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Designation Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objImport.Designation = objDs.Tables[0].Rows[i]["Designation"].ToString().Replace("amp;", "");
                                    objDs.Tables[0].Rows[i]["DesignationId"] = dr[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Designation Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Designation Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Designation  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Designation Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.Designation = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("TargetGroup"))
                    {
                        if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Length > 0)
                        {
                            // Target group lookup for the organization. A match fills
                            // TargetGroupId.
                            DataRow[] dr = DsTargetGroupMaster.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Target Group Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + " Target Group Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objImport.TargetGroup = objDs.Tables[0].Rows[i]["TargetGroup"].ToString().Replace("amp;", "");
                                    objDs.Tables[0].Rows[i]["TargetGroupId"] = dr[0].ItemArray[0].ToString();
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + " Target Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + " Target Group Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Target Group  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Target Group Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.TargetGroup = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("ProcessType"))
                    {
                        if (objDs.Tables[0].Rows[i]["ProcessType"].ToString() != "" && objDs.Tables[0].Rows[i]["ProcessType"].ToString().Length > 0)
                        {
                            // Process type lookup against the shared list. Its comparison trims
                            // only the master title. A match fills ProcessTypeId.
                            DataRow[] dr = DsProcessType.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["ProcessType"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["ProcessType"].ToString().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + "  Process Type Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + "  Process Type Cannot be found.";
                                    }
                                }
                                else
                                {
                                    objDs.Tables[0].Rows[i]["ProcessTypeId"] = dr[0].ItemArray[0].ToString();
                                    objImport.ProcessType = objDs.Tables[0].Rows[i]["ProcessType"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + "  Process Type Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + "  Process Type Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Process Type  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Process Type Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.ProcessType = "";
                    }
                    // Emp Group
                    if (objDs.Tables[0].Columns.Contains("EmpGroup"))
                    {
                        // Employee group lookup against sHrm.tEmployeeGroupMaster. It fills
                        // EmpGroupId, which is a different column from the EMployeeGroupId set by
                        // the type-group lookup.
                        if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Length > 0)
                        {
                            DataRow[] dr = DsEmployeeGroup.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim().Replace("amp;", "").Replace("'", "''") + "'");

                            if (dr.Length != 0)
                            {
                                if (objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Trim().Replace("amp;", "").ToUpper() != dr[0].ItemArray[1].ToString().Trim().ToUpper())
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + "  Employee Group Cannot be found.";
                                    }
                                    else
                                    {
                                        ValidateEmp = "  Line No  " + lineNo.ToString() + "  Employee Group Cannot be found.";
                                    }
                                }
                                else
                                {

                                    objDs.Tables[0].Rows[i]["EmpGroupId"] = dr[0].ItemArray[0].ToString();
                                    objImport.EmpGroup = objDs.Tables[0].Rows[i]["EmpGroup"].ToString().Replace("amp;", "");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line  No  " + lineNo.ToString() + "  Employee Group Cannot be found.";
                                }
                                else
                                {
                                    ValidateEmp = "  Line No  " + lineNo.ToString() + "  Employee Group Cannot be found.";
                                }

                            }
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Employee Group  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Employee Group Cannot be blank.";
                            }
                        }
                    }
                    else
                    {
                        objImport.EmpGroup = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("EmpGroupCode"))
                    {
                        // EmpGroupCode is copied as read, with no length check or escaping.
                        objImport.EmpGroupCode = objDs.Tables[0].Rows[i]["EmpGroupCode"].ToString();
                    }
                    else
                    {
                        objImport.EmpGroupCode = "";
                    }

                    // BloodGroup, when given, must be A, B, AB or O followed directly by + or -,
                    // with exact case. "AB+" passes, while "ab+" and "O +" fail. A blank cell or
                    // missing column stores an empty string.
                    if (objDs.Tables[0].Columns.Contains("BloodGroup"))
                    {
                        if (objDs.Tables[0].Rows[i]["BloodGroup"].ToString() != "" && objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Length > 0)
                        {
                            bool validBlood = true;

                            validBlood = Regex.IsMatch(objDs.Tables[0].Rows[i]["BloodGroup"].ToString().Trim(), @"^(A|B|AB|O)[+-]$");
                            if (validBlood == true)
                            {
                                objImport.BloodGroup = objDs.Tables[0].Rows[i]["BloodGroup"].ToString();
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + lineNo.ToString() + " Blood Group not proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Blood Group not proper.";
                                }

                            }
                        }
                        else
                        {
                            objImport.BloodGroup = "";
                        }
                    }
                    else
                    {
                        objImport.BloodGroup = "";
                    }

                    // Address, city, state and country are free text with no length or blank
                    // check. Each is escaped by ReplaceSpecialChar, so A&B Road is stored as
                    // A#amp;B Road.
                    if (objDs.Tables[0].Columns.Contains("Address1"))
                    {
                        objImport.Address1 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address1"].ToString());
                    }
                    else
                    {
                        objImport.Address1 = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Address2"))
                    {
                        objImport.Address2 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address2"].ToString());
                    }
                    else
                    {
                        objImport.Address2 = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Address3"))
                    {
                        objImport.Address3 = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Address3"].ToString());
                    }
                    else
                    {
                        objImport.Address3 = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("City"))
                    {
                        objImport.City = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["City"].ToString());
                    }
                    else
                    {
                        objImport.City = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("State"))
                    {
                        objImport.State = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["State"].ToString());
                    }
                    else
                    {
                        objImport.State = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("Country"))
                    {
                        objImport.Country = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Country"].ToString());
                    }
                    else
                    {
                        objImport.Country = "";
                    }
                    // MobileNo is optional. When present it must be under 20 characters and then
                    // fully match 10 to 12 digits or hyphens: "98765-43210" passes and
                    // "+919876543210" fails. The blank test trims the value, but the pattern is
                    // applied to the untrimmed text.
                    if (objDs.Tables[0].Columns.Contains("MobileNo"))
                    {
                        if (objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim() != "" && objDs.Tables[0].Rows[i]["MobileNo"].ToString().Trim().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["MobileNo"].ToString().Length < 20)
                            {
                                bool isValidContactNumber = true;

                                isValidContactNumber = Regex.IsMatch(objDs.Tables[0].Rows[i]["MobileNo"].ToString(), @"^[0-9-]{10,12}$");
                                if (isValidContactNumber == true)
                                {
                                    objImport.MobileNo = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["MobileNo"].ToString());
                                }
                                else
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + lineNo.ToString() + " Mobile Number not proper.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + lineNo.ToString() + " Mobile Number not proper.";
                                    }

                                }

                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Mobile No Cannot Enter More then 20 character.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + "  Mobile No Cannot Enter More then 20 character.";
                                }
                            }
                        }
                        else
                        {
                            objImport.MobileNo = "";
                        }
                    }
                    else
                    {
                        objImport.MobileNo = "";
                    }

                    // Email is checked, after trimming, against the pattern held in mr.arfb.s.
                    // There is no separate blank test, so whether an empty cell passes depends
                    // only on that pattern. A new Regex object is built for each row.
                    if (objDs.Tables[0].Columns.Contains("Email"))
                    {
                        string email_pattern = mr.arfb.s;
                        Regex re = new Regex(email_pattern);
                        if (re.IsMatch(objDs.Tables[0].Rows[i]["Email"].ToString().Trim()))
                        {
                            objImport.Email = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Email"].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Email is not valid.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Email is not valid.";
                            }

                        }
                    }
                    else
                    {
                        objImport.Email = "";
                    }

                    // CompanyPhone follows the same 10-to-12 digits-or-hyphens pattern as
                    // MobileNo, without the length pre-check. A blank cell stores an empty string.
                    if (objDs.Tables[0].Columns.Contains("CompanyPhone"))
                    {
                        if (objDs.Tables[0].Rows[i]["CompanyPhone"].ToString().Trim() != "" && objDs.Tables[0].Rows[i]["CompanyPhone"].ToString().Trim().Length > 0)
                        {
                            bool isValidContactNumber = true;

                            isValidContactNumber = Regex.IsMatch(objDs.Tables[0].Rows[i]["CompanyPhone"].ToString(), @"^[0-9-]{10,12}$");
                            if (isValidContactNumber == true)
                            {
                                objImport.CompanyPhone = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["CompanyPhone"].ToString());
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + Environment.NewLine + " Line No  " + lineNo.ToString() + " Company Phone Number not proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Company Phone Number not proper.";
                                }
                            }
                        }
                        else
                        {
                            objImport.CompanyPhone = "";
                        }
                    }
                    else
                    {
                        objImport.CompanyPhone = "";
                    }

                    // Any value under 20 characters is accepted, blank included. It is trimmed,
                    // escaped and stored as Extension. Twenty characters or more is reported.
                    if (objDs.Tables[0].Columns.Contains("Extention"))
                    {
                        if (objDs.Tables[0].Rows[i]["Extention"].ToString().Length < 20)
                        {
                            objImport.Extension = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Extention"].ToString().Trim());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Extention cannot Enter More then 20 character.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Extention cannot Enter More then 20 character.";
                            }
                        }
                    }
                    else
                    {

                        objImport.Extension = "";
                    }

                    // Status is checked against the database on every row. The query text in
                    // mr.auib.s receives status type id 4 and the cell text. The first result row
                    // whose Title equals the cell supplies the id that the next step tests.
                    if (objDs.Tables[0].Columns.Contains("Status"))
                    {
                        if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                        {
                            int IdStatusType = 4;
                            string SelectStatus = mr.auib.s;
                            ds = await clConnObj.getDataSetAsync(SelectStatus, CommandType.Text,
                             clConnObj.GetSqlParam("@rstatustypeid", System.Data.SqlDbType.Int, IdStatusType.ToString()),
                             clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.VarChar, objDs.Tables[0].Rows[i]["Status"].ToString()));
                            if (ds.Tables[0] != null)
                            {
                                DataRow[] StatusId = ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'");
                            }
                            try
                            {
                                // Indexing [0] throws when no row matches, and the catch turns
                                // that into an empty id.
                                w = ds.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["Status"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                            }
                            catch
                            {
                                w = "";
                            };
                        }
                        // An empty id or "0" is reported as "Status Not Found". The cell text is
                        // still stored, escaped, in the step below.
                        if (w == "0" || w == "")
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Status Not Found.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Status Not Found.";
                            }
                        }


                        if (objDs.Tables[0].Rows[i]["Status"].ToString() != "" && objDs.Tables[0].Rows[i]["Status"].ToString().Length > 0)
                        {
                            objImport.Status = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["Status"].ToString());
                        }
                        else
                        {
                            if (ValidateEmp != null && ValidateEmp != "")
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Status  Cannot be blank.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Status Cannot be blank.";
                            }
                        }
                    }
                    else
                    {

                        objImport.Status = "";
                    }
                    // A status of LEFT, in any case, makes DateOfLeaving mandatory when its column
                    // exists. Any other status, or no Status column, leaves it optional. A blank
                    // Status cell leaves objImport.Status null, and the row takes the last,
                    // optional branch.
                    string Left = "LEFT";
                    if (objImport.Status != null)
                    {
                        if (Left.ToUpper() == objImport.Status.ToUpper())
                        {
                            try
                            {
                                // In the LEFT branch, a missing DateOfLeaving column is accepted.
                                // Only a present cell that is blank or not dd/MM/yyyy is reported.
                                if (objDs.Tables[0].Columns.Contains("DateOfLeaving"))
                                {
                                    if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                                    {
                                        DateTime FDEL;
                                        bool dtExcelL = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FDEL);
                                        if (!dtExcelL)
                                        {
                                            if (ValidateEmp != null && ValidateEmp != "")
                                            {
                                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + "   Date Of Leaving  is not proper.";
                                            }
                                            else
                                            {
                                                ValidateEmp = " Line No  " + lineNo.ToString() + "   Date Of Leaving  is not proper.";
                                            }
                                        }
                                        else
                                        {
                                            objImport.DateOfLeaving = FDEL.ToString("yyyy/MM/dd");
                                        }
                                    }
                                    else
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                        {
                                            ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Leaving  Cannot be blank.";
                                        }
                                        else
                                        {
                                            ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Leaving Cannot be blank.";
                                        }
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
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Leaving is not Proper.";
                                }

                            }
                        }
                        else
                        {
                            try
                            {
                                // For statuses other than LEFT, a blank leaving date is accepted,
                                // but a given value must still parse as dd/MM/yyyy.
                                if (objDs.Tables[0].Columns.Contains("DateOfLeaving"))
                                {
                                    if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" &&
                                        objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                                    {
                                        DateTime FDCONT3;
                                        bool dtValid3 = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(),
                                            "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None,
                                            out FDCONT3);
                                        if (!dtValid3)
                                        {
                                            if (ValidateEmp != null && ValidateEmp != "")
                                            {
                                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() +
                                                              "   Date Of Leaving  is not proper.";
                                            }
                                            else
                                            {
                                                ValidateEmp = " Line No  " + lineNo.ToString() +
                                                              "   Date Of Leaving  is not proper.";
                                            }
                                        }
                                        else
                                        {
                                            objImport.DateOfLeaving =
                                                FDCONT3.ToString("yyyy/MM/dd");
                                        }
                                    }
                                    else
                                    {
                                        objImport.DateOfLeaving = "";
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
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Leaving  is not Proper.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Leaving is not Proper.";
                                }

                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            if (objDs.Tables[0].Columns.Contains("DateOfLeaving"))
                            {
                                if (objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString() != "" && objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString().Length > 0)
                                {
                                    DateTime FD;
                                    bool dtValidE = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["DateOfLeaving"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FD);
                                    if (!dtValidE)
                                    {
                                        if (ValidateEmp != null && ValidateEmp != "")
                                        {
                                            ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + "   Date Of Leaving  is not proper.";
                                        }
                                        else
                                        {
                                            ValidateEmp = " Line No  " + lineNo.ToString() + "   Date Of Leaving  is not proper.";
                                        }
                                    }
                                    else
                                    {
                                        objImport.DateOfLeaving = FD.ToString("yyyy/MM/dd");
                                    }
                                }
                                else
                                {
                                    objImport.DateOfLeaving = "";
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
                            {
                                ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " Date Of Leaving  is not Proper.";
                            }
                            else
                            {
                                ValidateEmp = " Line No  " + lineNo.ToString() + " Date Of Leaving is not Proper.";
                            }

                        }
                    }

                    // ContractValidUpto is optional whatever the status. When given it must be
                    // dd/MM/yyyy, and it is stored in yyyy/MM/dd order.
                    try
                    {
                        if (objDs.Tables[0].Columns.Contains("ContractValidUpto"))
                        {
                            if (objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString() != "" && objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString().Length > 0)
                            {
                                DateTime FDCONTVUT;
                                bool dtValidVUT = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["ContractValidUpto"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FDCONTVUT);
                                if (!dtValidVUT)
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + "   Contract Valid Upto  is not proper.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + lineNo.ToString() + "   Contract Valid Upto  is not proper.";
                                    }
                                }
                                else
                                {
                                    objImport.ContractValidUpto = FDCONTVUT.ToString("yyyy/MM/dd");
                                }
                            }
                            else
                            {
                                objImport.ContractValidUpto = "";
                            }
                        }
                        else
                        {
                            objImport.ContractValidUpto = "";
                        }
                    }
                    catch
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + "Date Contract Valid Upto is not Proper.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + lineNo.ToString() + " Date Contract Valid Upto  is not Proper.";
                        }

                    }

                    // ReasonOfLeaving is escaped and stored as Reason whatever the status.
                    if (objDs.Tables[0].Columns.Contains("ReasonOfLeaving"))
                    {
                        objImport.Reason = ReplaceSpecialChar(objDs.Tables[0].Rows[i]["ReasonOfLeaving"].ToString());
                    }
                    else
                    {
                        objImport.Reason = "";
                    }


                    if (objDs.Tables[0].Columns.Contains("Contractor"))
                    {
                        // Contractor text is copied as read, with no check or escaping.
                        objImport.Contractor = objDs.Tables[0].Rows[i]["Contractor"].ToString();
                    }
                    else
                    {
                        objImport.Contractor = "";
                    }



                    // Disability counts as yes for "Y" or "YES" in any case, or for "1". The raw
                    // cell text is then stored, so "yes" and "1" reach the save as typed. A yes
                    // needs a DisabilityRemark column to exist, though its cell may be blank. Any
                    // other value stores "FALSE", and a missing column stores empty strings.
                    if (objDs.Tables[0].Columns.Contains("Disability"))
                    {
                        if (objDs.Tables[0].Rows[i]["Disability"].ToString().ToUpper() == "Y" ||
                            objDs.Tables[0].Rows[i]["Disability"].ToString().ToUpper() == "YES" ||
                            objDs.Tables[0].Rows[i]["Disability"].ToString() == "1")
                        {
                            objImport.Disablity = objDs.Tables[0].Rows[i]["Disability"].ToString();
                            if (objDs.Tables[0].Columns.Contains("DisabilityRemark"))
                            {
                                objImport.DisabilityRemark =
                                    ReplaceSpecialChar(objDs.Tables[0].Rows[i]["DisabilityRemark"].ToString());
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() +
                                                  "Disability Remark Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " Disability Remark Cannot be blank.";
                                }

                            }
                        }
                        else
                        {
                            objImport.Disablity = "FALSE";
                            objImport.DisabilityRemark = "";
                        }
                    }
                    else
                    {
                        objImport.Disablity = "";
                        objImport.DisabilityRemark = "";
                    }

                    if (objDs.Tables[0].Columns.Contains("DisabilityCeritified"))
                    {
                        // Same yes rule as Disability, here requiring a DisabilityCertifiedRemark
                        // column. A non-yes value stores "FALSE" with an empty remark.
                        if (objDs.Tables[0].Rows[i]["DisabilityCeritified"].ToString().ToUpper() == "Y" ||
                            objDs.Tables[0].Rows[i]["DisabilityCeritified"].ToString().ToUpper() == "YES" ||
                            objDs.Tables[0].Rows[i]["DisabilityCeritified"].ToString() == "1")
                        {
                            objImport.DisabilityCeritified = objDs.Tables[0].Rows[i]["DisabilityCeritified"].ToString();
                            if (objDs.Tables[0].Columns.Contains("DisabilityCertifiedRemark"))
                            {
                                objImport.DisabilityCertifiedRemark =
                                    ReplaceSpecialChar(objDs.Tables[0].Rows[i]["DisabilityCertifiedRemark"].ToString());
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() +
                                                  "Disability Certified Remark Cannot be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() +
                                                  " Disability Certified Remark be blank.";
                                }
                            }
                        }
                        else
                        {
                            objImport.DisabilityCeritified = "FALSE";
                            objImport.DisabilityCertifiedRemark = "";
                        }
                    }
                    else
                    {
                        objImport.DisabilityCeritified = "";
                        objImport.DisabilityCertifiedRemark = "";
                    }

                    // WorkinginShift stores "FALSE" even when the column is missing, unlike the
                    // disability flags. A yes value is stored escaped, as typed.
                    if (objDs.Tables[0].Columns.Contains("WorkinginShift"))
                    {
                        if (objDs.Tables[0].Rows[i]["WorkinginShift"].ToString().ToUpper() == "Y" ||
                            objDs.Tables[0].Rows[i]["WorkinginShift"].ToString().ToUpper() == "YES" ||
                            objDs.Tables[0].Rows[i]["WorkinginShift"].ToString() == "1")
                        {
                            objImport.WorkinginShift =
                                ReplaceSpecialChar(objDs.Tables[0].Rows[i]["WorkinginShift"].ToString());
                        }
                        else
                        {
                            objImport.WorkinginShift = "FALSE";
                        }
                    }
                    else
                    {
                        objImport.WorkinginShift = "FALSE";
                    }

                    if (objDs.Tables[0].Columns.Contains("FirstAidTraining"))
                    {

                        // A yes in FirstAidTraining needs a FirstAidTrainingDate column whose cell
                        // parses as dd/MM/yyyy. A blank date cell fails that parse and gets the
                        // "not proper" message, and a missing column gets "Cannot Be blank". A
                        // non-yes value clears both fields.
                        if (objDs.Tables[0].Rows[i]["FirstAidTraining"].ToString().ToUpper() == "Y" || objDs.Tables[0].Rows[i]["FirstAidTraining"].ToString().ToUpper() == "YES" ||
                            objDs.Tables[0].Rows[i]["FirstAidTraining"].ToString() == "1")
                        {

                            objImport.FirstAidTraning = objDs.Tables[0].Rows[i]["FirstAidTraining"].ToString();
                            if (objDs.Tables[0].Columns.Contains("FirstAidTrainingDate"))
                            {
                                DateTime FDFATD;
                                bool dtValidFATD = DateTime.TryParseExact(objDs.Tables[0].Rows[i]["FirstAidTrainingDate"].ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, DateTimeStyles.None, out FDFATD);
                                if (!dtValidFATD)
                                {
                                    if (ValidateEmp != null && ValidateEmp != "")
                                    {
                                        ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " First Aid Training Date  is not proper.";
                                    }
                                    else
                                    {
                                        ValidateEmp = " Line No  " + lineNo.ToString() + "  First Aid Training Date is not proper.";
                                    }
                                }
                                else
                                {
                                    objImport.FirstAidDate = FDFATD.ToString("yyyy/MM/dd");
                                }
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " First Aid Training Date Cannot Be blank.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + "  First Aid Training Date Cannot Be blank.";
                                }

                            }
                        }
                        else
                        {
                            objImport.FirstAidTraning = "";
                            objImport.FirstAidDate = "";
                        }
                    }
                    else
                    {
                        objImport.FirstAidTraning = "";
                        objImport.FirstAidDate = "";
                    }
                    // MaritalStatus is matched on the untrimmed cell against the shared list, and
                    // its id is converted with Convert.ToInt32. A blank cell or missing column
                    // gives id 0. An unknown value is echoed in the message, for example " Line No
                    // 4 Widow Marital Status Cannot be Found."
                    if (objDs.Tables[0].Columns.Contains("MaritalStatus"))
                    {
                        if (objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() != "")
                        {
                            string MaritalStatusvalue = "";
                            DataRow[] foundRows = DsMaritalStatus.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'");
                            try
                            {
                                // A missing match makes the [0] index throw. The catch leaves the
                                // value empty, which cannot equal the non-blank cell, so the
                                // comparison below reports it.
                                MaritalStatusvalue = DsMaritalStatus.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                            }
                            catch
                            {
                                MaritalStatusvalue = "";
                            }

                            if (MaritalStatusvalue.ToUpper() == objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().ToUpper())
                            {
                                objImport.MaritalStatusId = Convert.ToInt32(DsMaritalStatus.Tables[0].Select("Title = '" + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " " + objDs.Tables[0].Rows[i]["MaritalStatus"].ToString() + " Marital Status  Cannot be Found.";
                                }
                            }
                        }
                        else
                        {
                            objImport.MaritalStatusId = 0;

                        }
                    }
                    else
                    {
                        objImport.MaritalStatusId = 0;
                    }

                    // ReportingManagerCode is looked up among existing employee codes loaded
                    // before the loop, and the id is stored as Int64 in ReportingManagerId. A
                    // blank cell or missing column gives 0.
                    if (objDs.Tables[0].Columns.Contains("ReportingManagerCode"))
                    {
                        if (objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() != "")
                        {
                            string ReportingCode = "";
                            DataRow[] foundRows = DsEmployee.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'");
                            try
                            {
                                ReportingCode = DsEmployee.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                            }
                            catch
                            {
                                ReportingCode = "";
                            }

                            if (ReportingCode.ToUpper() == objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().ToUpper())
                            {
                                objImport.ReportingManagerId = Convert.ToInt64(DsEmployee.Tables[0].Select("Code = '" + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + "'")[0].ItemArray[0].ToString());
                            }
                            else
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString().Replace("'", "''") + " Reporting Manager Cannot be Found.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " " + objDs.Tables[0].Rows[i]["ReportingManagerCode"].ToString() + " Reporting Manager Cannot be Found.";
                                }
                            }
                        }
                        else
                        {
                            objImport.ReportingManagerId = 0;
                        }
                    }
                    else
                    {
                        objImport.ReportingManagerId = 0;
                    }
                    if (objDs.Tables[0].Columns.Contains("ImportReferenceId"))
                    {
                        try
                        {
                            // ImportReferenceId must be a whole number. Anything Convert.ToInt64
                            // rejects, such as "12.5" or plain text, becomes 0 without adding a
                            // message.
                            objImport.ImportReferenceId = objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString() != "" ? Convert.ToInt64(objDs.Tables[0].Rows[i]["ImportReferenceId"].ToString()) : 0;
                        }
                        catch
                        {
                            objImport.ImportReferenceId = 0;
                        }
                    }
                    else
                    {
                        objImport.ImportReferenceId = 0;
                    }

                    // UID over 20 characters is reported, and a blank cell stores an empty string.
                    // When the column is missing, UID keeps whatever value the new ImportEmployees
                    // object starts with.
                    if (objDs.Tables[0].Columns.Contains("UID"))
                    {
                        if (objDs.Tables[0].Rows[i]["UID"].ToString() != "" && objDs.Tables[0].Rows[i]["UID"].ToString().Length > 0)
                        {
                            if (objDs.Tables[0].Rows[i]["UID"].ToString().Length > 20)
                            {
                                if (ValidateEmp != null && ValidateEmp != "")
                                {
                                    ValidateEmp = ValidateEmp + "<br/> Line No  " + lineNo.ToString() + " You cannot Enter UID More then 20 character.";
                                }
                                else
                                {
                                    ValidateEmp = " Line No  " + lineNo.ToString() + " You cannot Enter UID More then 20 character.";
                                }
                            }
                            else
                            {
                                objImport.UID = objDs.Tables[0].Rows[i]["UID"].ToString();
                            }
                        }
                        else
                        {
                            objImport.UID = "";
                        }
                    }
                    // Every processed row is added and RecordNo is updated, even when this row
                    // produced messages.
                    objEmp.Add(objImport);
                    RecordNo = Count;
                } // End for
                /****************** For No Of Records Display ******/
                if (objEmp.Count > 0)
                {
                    // A mismatch means the loop stopped at a blank Employee Code. That row's
                    // spreadsheet line is RecordNo + 2, one for the header and one for one-based
                    // numbering. For example, 10 data rows with a blank code on the seventh give
                    // RecordNo 6 and "Line No 8 canot be blank". If the very first row is blank,
                    // objEmp is empty, this whole block is skipped, and the method ends with no
                    // message.
                    if (dtExcelData.Tables[0].Rows.Count != RecordNo)
                    {
                        if (ValidateEmp != null && ValidateEmp != "")
                        {
                            ValidateEmp = ValidateEmp + "<br/> Line No  " + (RecordNo + 2) + " canot be blank.";
                        }
                        else
                        {
                            ValidateEmp = " Line No  " + (RecordNo + 2) + " canot be blank.";
                        }
                    }
                    // ImportEmployeeDB is created on the page's connection settings. It is used
                    // only when the batch is error-free.
                    ImportEmployeeDB objData = new ImportEmployeeDB(strConnectionString);
                    if (ValidateEmp == "")
                    {


                        // The complete list goes to the database in one call. Rows are never saved
                        // one by one, so either the whole validated file is handed over or none of
                        // it is.
                        await objData.ImportEmployeesAddForDynamic(objEmp);
                        ExcelData = dtExcelData;
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            // For example, 120 rows all imported shows "List- Total Record of Rows
                            // : 120 , Total No Records Import : 120" in blue.
                            listrecord = "<span style='color:blue'> List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "   ,  Total No Records Import : " + RecordNo + "</span>";
                        }
                        else
                        {
                            listrecord = "<span style='color:#990000'> List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count + "  ,  Total No Records Import : " + RecordNo + "</span>";
                        }


                        if (SecuritySession.UserProfile.UserId > 0)
                        {
                            // The audit entry is written after the save, and only when the session
                            // holds a user id above zero.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId,
                                (int)BaseframeworkScreenId.Utilities.ImportEmployee, "Import", 0, "",
                                (int)AuditAction.Add,
                                2023, false, false, null);
                        }
                        TempData["Message"] = "Imported Successfully";
                    }
                    else
                    {
                        // On failure the collected text is also kept on the last row's object. The
                        // TempData copy has each "<br/>" turned into a newline.
                        objImport.Validate = ValidateEmp;
                        TempData["ErrorMessage"] = ValidateEmp.Replace("<br/>", Environment.NewLine);
                    }
                }
                // End No Of Record Display
            }
            catch (Exception ex)
            {
                // Any exception in this method surfaces here with its own text, including the
                // duplicate-column case raised when the id columns are added.
                TempData["ErrorMessage"] = "Error on Import Employee Error is : " + ex.Message;
                Serilog.Log.Error(ex, ex.Message);
            }

        }
        /// <summary>
        /// Sends every non-blank Employee Code of the sheet to the stored procedure
        /// [sHrm].[pImportEmployeesValidateFordynamic] as an XML list. The first cell of the first
        /// result row is treated as error text. Non-empty text stops the import; otherwise the row
        /// validation and save run on ExcelData.
        /// </summary>
        private async Task CheckEmployeeAvaliblity(DataSet objDs)
        {
            XMLConversion XML = new XMLConversion();
            string xUserId = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder sbEmployeeaAvaliblity = new StringBuilder();
            string objtable = "ImportEmployee"; //Name of the elements
            sbEmployeeaAvaliblity.Append("<Table>");
            // Unlike the row loop, this loop does not stop at a blank code; it skips such rows and
            // keeps each remaining row's zero-based index. For example, codes E001 and E002 in
            // rows 0 and 1 give <Table><ImportEmployee Id = '0' Code = 'E001' /><ImportEmployee Id
            // = '1' Code = 'E002' /></Table>.
            for (int jcount = 0; jcount <= objDs.Tables[0].Rows.Count - 1; jcount++)
            {
                if (objDs.Tables[0].Rows[jcount]["Employee Code"].ToString() != "" && objDs.Tables[0].Rows[jcount]["Employee Code"].ToString().Length > 0)
                {
                    sbEmployeeaAvaliblity.Append("<" + objtable + " ");
                    sbEmployeeaAvaliblity.Append("Id = '" + jcount.ToString() + "' ");
                    // Codes are passed through XML.ReplaceXMLSymbols before being placed inside
                    // the single-quoted attribute.
                    sbEmployeeaAvaliblity.Append("Code = '" + XML.ReplaceXMLSymbols((objDs.Tables[0].Rows[jcount]["Employee Code"].ToString())) + "' ");
                    sbEmployeeaAvaliblity.Append("/>");
                }
            }
            sbEmployeeaAvaliblity.Append("</Table>");
            string s = sbEmployeeaAvaliblity.ToString();
            string ValidatedEmployeeAvaliblity = "";
            if (sbEmployeeaAvaliblity.ToString() != "" && sbEmployeeaAvaliblity.ToString() != null)
            {
                // The whole XML text goes to the procedure as a single VarChar parameter named
                // @rXml.
                DataSet dsEmployeeaAvaliblity = await clConnObj.getDataSetAsync("[sHrm].[pImportEmployeesValidateFordynamic]",
                CommandType.StoredProcedure, clConnObj.GetSqlParam("@rXml", System.Data.SqlDbType.VarChar, sbEmployeeaAvaliblity.ToString()));
                if (dsEmployeeaAvaliblity.Tables[0].Rows.Count > 0)
                {
                    // Any "<br/>" separators in the procedure's message become newlines before
                    // display.
                    ValidatedEmployeeAvaliblity = dsEmployeeaAvaliblity.Tables[0].Rows[0][0].ToString().Replace("<br/>", Environment.NewLine);
                }
            }
            // A non-empty answer clears ExcelData so no grid is shown. When this method is called
            // from LoadDatasFromExcelRasticative, ValidateEmp is already empty, so the next branch
            // runs the row validation.
            if (ValidatedEmployeeAvaliblity != "")
            {
                ExcelData = null;
                TempData["ErrorMessage"] = ValidatedEmployeeAvaliblity;
            }
            else if (ValidateEmp == "")
            {
                await GetEmployeesDatasResticative(ExcelData);

            }
            else
            {
                TempData["ErrorMessage"] = ValidateEmp;
                ExcelData = null;
            }
        }
        /// <summary>
        /// Downloads the organization's employee type groups. The procedure result is copied into a
        /// new Code/Title table, which is added to the same DataSet. The export source therefore
        /// carries the procedure's own tables plus that one. The bytes are returned as
        /// EmployeeTypeGroupMaster.xls with content type "application/text", and on error the page
        /// re-renders with a message.
        /// </summary>
        public async Task<ActionResult> OnPostExportEmpType()
        {
            try
            {
                // The procedure is called with id 0 and "*" for both code and title, for the
                // user's organization.
                DataSet objDSType = await clConnObj.getDataSetAsync("sHrm.pEmployeeTypeGroupMasterGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, "*"),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, "*")
                );

                // dsMasterData, dsMaster and objDSType all refer to the same DataSet object.
                DataSet dsMasterData = objDSType;
                DataSet dsMaster = dsMasterData;
                DataTable dtmaster = dsMaster.Tables[0];
                DataTable dt = new DataTable();

                dt.Columns.Add("Code");
                dt.Columns.Add("Title");


                // Only Code and Title are copied into the new table. Other columns of the result
                // stay in the procedure's own table.
                for (int dataset = 0; dataset <= dtmaster.Rows.Count - 1; dataset++)
                {
                    dt.Rows.Add(
                        dtmaster.Rows[dataset]["Code"],
                        dtmaster.Rows[dataset]["Title"]

                       );
                }
                objDSType.Tables.Add(dt);


                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(objDSType);

                return File(bytes, "application/text", "EmployeeTypeGroupMaster.xls");


            }

            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }
        /// <summary>
        /// Same steps as OnPostExportEmpType for employee types, downloaded as
        /// EmployeeTypeMaster.xls.
        /// </summary>
        public async Task<ActionResult> OnPostExportEmpType1()
        {
            try
            {
                DataSet objDSType = await clConnObj.getDataSetAsync("sHrm.pEmployeeTypeMasterGet", CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, "0"),
                    clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                        SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, "*"),
                    clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, "*")
                );

                DataSet dsMasterData = objDSType;
                DataSet dsMaster = dsMasterData;
                DataTable dtmaster = dsMaster.Tables[0];
                DataTable dt = new DataTable();
                dt.Columns.Add("Code");
                dt.Columns.Add("Title");
                for (int dataset = 0; dataset <= dtmaster.Rows.Count - 1; dataset++)
                {
                    dt.Rows.Add(
                        dtmaster.Rows[dataset]["Code"],
                        dtmaster.Rows[dataset]["Title"]

                       );
                }
                objDSType.Tables.Add(dt);
                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(objDSType);
                return File(bytes, "application/text", "EmployeeTypeMaster.xls");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Exports employee sub types. It passes 0 for the type group and type ids as well as the
        /// usual id, code and title values. The added table renames the columns to "Employee Type
        /// Group", "Employee Type" and "Employee Sub Type", filled from the group name, type name
        /// and title.
        /// </summary>
        public async Task<ActionResult> OnPostExportEmpSubType()
        {
            try
            {
                DataSet objDSType = await clConnObj.getDataSetAsync("sHrm.pEmployeeSubTypeMasterGet", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                   SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, "*"),
               clConnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, "*"),
               clConnObj.GetSqlParam("@rEmployeeTypeGroupId", System.Data.SqlDbType.Int, "0"),
               clConnObj.GetSqlParam("@rEmployeeTypeId", System.Data.SqlDbType.Int, "0")
           );

                DataSet dsMasterData = objDSType;
                DataSet dsMaster = dsMasterData;
                DataTable dtmaster = dsMaster.Tables[0];
                DataTable dt = new DataTable();

                dt.Columns.Add("Employee Type Group");
                dt.Columns.Add("Employee Type");
                dt.Columns.Add("Employee Sub Type");

                for (int dataset = 0; dataset <= dtmaster.Rows.Count - 1; dataset++)
                {
                    dt.Rows.Add(dtmaster.Rows[dataset]["EmployeeTypeGroupName"],
                    dtmaster.Rows[dataset]["EmployeetypeName"],
                        dtmaster.Rows[dataset]["Title"]

                    );
                }
                objDSType.Tables.Add(dt);
                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(objDSType);

                return File(bytes, "application/text", "EmployeeSubTypeMaster.xls");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// Exports departments from the department service with IsWildCardSearch set and "*" for
        /// code and title. Each "Â" in a name or group is replaced by a space. A null
        /// DepartmentGroup would throw inside Replace and end in the catch.
        /// </summary>
        public async Task<ActionResult> OnPostExportDepartment()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                OrganizationDepartmentMaster objMaster = new OrganizationDepartmentMaster();
                objMaster.Code = "*";
                objMaster.Title = "*";
                objMaster.OrgId = SecuritySession.UserProfile.OrgId;
                objMaster.DepartmentGroupId = 0;
                objMaster.IsWildCardSearch = true;

                List<OrganizationDepartmentMaster> objMasterList = await MasterServiceClient.GetOrganizationDepartmentInfo(objMaster);
                List<OrganizationDepartmentMaster> Master = objMasterList;
                DataSet dsmasterdepratement = new DataSet();
                DataTable DtDepartment = new DataTable();
                DtDepartment.Columns.Add("Name");
                DtDepartment.Columns.Add("Department Group");


                foreach (var data in Master)
                {
                    DtDepartment.Rows.Add(
                        data.Title.Replace("Â", " "),
                        data.DepartmentGroup.Replace("Â", " ")


                       );
                }
                dsmasterdepratement.Tables.Add(DtDepartment);
                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsmasterdepratement);
                return File(bytes, "application/text", "DepartmentMaster.xls");
            }

            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }

            return Page();
        }
        public async Task<ActionResult> OnPostExportDesignation()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                // Exports the organization's designations as a single Title column, downloaded as
                // DesignationMaster.xls.
                List<EmployeeDesignation> objMasterList = await GetEmpDesignationMasterService.GetEmployeeDesignationMasterDetails(SecuritySession.UserProfile.OrgId, 0, "*", "*", 0);
                List<EmployeeDesignation> MasterDesignation = objMasterList;
                DataSet dsmasterdesignation = new DataSet();
                DataTable DtDesignation = new DataTable();
                DtDesignation.Columns.Add("Title");

                foreach (var data in MasterDesignation)
                {
                    DtDesignation.Rows.Add(data.Title);
                }
                dsmasterdesignation.Tables.Add(DtDesignation);
                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsmasterdesignation);
                return File(bytes, "application/text", "DesignationMaster.xls");
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }
        public async Task<ActionResult> OnPostExportGrade()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                // Exports grades as a single Title column, using "*" for code and title on the
                // grade query.
                GradeMaster objMaster = new GradeMaster();

                objMaster.Title = "*";
                objMaster.Code = "*";
                objMaster.OrgId = SecuritySession.UserProfile.OrgId;

                List<GradeMaster> objMasterList = await GradeMasterServiceclient.GetGradeMasterListDetaile(objMaster);
                List<GradeMaster> MasterGrade = objMasterList;

                DataSet dsmastergrade = new DataSet();
                DataTable DtGrade = new DataTable();

                DtGrade.Columns.Add("Title");

                foreach (var data in MasterGrade)
                {
                    DtGrade.Rows.Add(data.Title);
                }
                dsmastergrade.Tables.Add(DtGrade);
                var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsmastergrade);
                return File(bytes, "application/text", "GradeMaster.xls");
            }

            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Reads target groups through the generic master service. The screen for menu 221216
        /// provides a ScreenId, which selects the master details. A null result shows "No Record
        /// Found"; otherwise each entry's RemarkField becomes a row of the Title column in
        /// TargetGroupMaster.xls. A null screen would throw when ScreenId is read and end in the
        /// catch.
        /// </summary>
        public async Task<ActionResult> OnPostExportTargetGroup()
        {
            try
            {
                List<CommonMaster> TargetGroupMaster = new List<CommonMaster>();
                List<CommonMaster> result = new List<CommonMaster>();
                CommonMaster Cmaster = new CommonMaster();

                Screen menu = await SecurityService.GetScreenByMenuId(221216, 0);

                Cmaster.MenuID = menu.ScreenId;
                Cmaster = await CommonMasterService.GetMasterDetails(Cmaster);
                if (Cmaster != null)
                {
                    Cmaster.OrgId = SecuritySession.UserProfile.OrgId;
                    Cmaster.MasterCode = "*";
                    Cmaster.MasterDescription = "*";
                    List<CommonMaster> objMasterList = await CommonMasterService.BuildQuery(Cmaster);
                    List<CommonMaster> Master = objMasterList;
                    string filename = string.Empty;
                    filename = "TargetGroupMaster.xls";
                    StringBuilder builder = new StringBuilder();
                    DataSet dsmasterdepratement = new DataSet();
                    DataTable DtDepartment = new DataTable();
                    DtDepartment.Columns.Add("Title");


                    foreach (var data in Master)
                    {
                        DtDepartment.Rows.Add(
                            data.RemarkField


                           );
                    }
                    dsmasterdepratement.Tables.Add(DtDepartment);
                    var bytes = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsmasterdepratement);
                    return File(bytes, "application/text", filename);
                }
                else
                    TempData["ErrorMessage"] = "No Record Found";
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Escapes five characters into #-prefixed codes before values are stored: &amp; becomes
        /// #amp;, &gt; becomes #gt;, a double quote becomes #quot;, &lt; becomes #lt; and a single
        /// quote becomes #39;. For example, Tom &amp; "Jo" becomes Tom #amp; #quot;Jo#quot;. The
        /// input must not be null, because Replace is called on it; every caller here passes a
        /// ToString() result.
        /// </summary>
        public static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }
        /// <summary>
        /// Turns &amp;-prefixed entities back into characters, then deletes any leftover "amp;".
        /// For example, R&amp;amp;amp;D becomes R&amp;amp;D after the first replace, which is a
        /// single left-to-right pass, and R&amp;D after the last. Text holding the #-prefixed codes
        /// from ReplaceSpecialChar is left alone, except that #amp; loses its "amp;" and becomes
        /// "#".
        /// </summary>
        public static string ReplaceReverseSpecialChar(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");
            str = str.Replace("&39;", "'");

            // Runs last, so every "amp;" left after the earlier replacements is removed, wherever
            // it appears in the text.
            str = str.Replace("amp;", "");
            return str;
        }
    }
}
