/*
 * Serves a page for assigning employee codes in bulk, using each employee's temporary code,
 * permanent code and joining date. The GET handler fills a company dropdown and restores the
 * search filters from query values. A JSON search handler returns one page of candidate employees.
 * A JSON save handler checks the submitted rows, sends every checked row to the database in one
 * XML batch, then moves each renamed employee's documents from the temporary code to the new one
 * and writes an audit entry. Data-access helpers are built again on every property read from the
 * connection options the constructor resolves.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using Microsoft.Data.SqlClient;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using Serilog;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
using System.Data;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text.Json;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Web.Controllers;

namespace LordeFen.Web.Pages.Pages.Hrm.Employee.AssignPermanentCodeBulk
{
    /// <summary>
    /// Runs the company dropdown query for the page and holds nothing but the connection options.
    /// </summary>
    public class CommonAssignPermanentCodeBulk
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Each read builds a new clConn from the stored options, so no wrapper is kept between
        /// calls.
        /// </summary>
        public clConn clConnObj { get { clConn _con = new clConn(strConnectionString); return _con; } }

        public CommonAssignPermanentCodeBulk(IOptions<ConnectionStrings> strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        public async Task<List<SelectListItem>> LoadDropDown()
        {
            string _StoreProcedure = mr.auxu.s;
            // Runs the text query in mr.auxu.s with false for @rIsObsolete and the session user's
            // organisation id as @rOrgId.
            IEnumerable<SelectListItem> result = await clConnObj.ExecuteSQLAsync<SelectListItem>(_StoreProcedure, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
            // Copies the returned sequence into a new list.
            return [.. result];
        }
    }

    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        /// <summary>
        /// Holds the options resolved from configuration in the constructor, not the injected ones
        /// handed to the base class; every helper property below uses this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        public readonly IOptions<AppSettings> options;
        public readonly IConfiguration _Configuration;

        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public string Message { get; private set; }

        [BindProperty]
        public string ErrorMessage { get; private set; }

        [BindProperty]
        public string SearchCodeDescription { get; set; }

        [BindProperty]
        public string SearchDescriptionValue { get; set; }

        [BindProperty]
        public string ContractorValue { get; set; }

        [BindProperty]
        public int ContractorId { get; set; }

        [BindProperty]
        public int ddlCompanyId { get; set; }

        [BindProperty]
        public bool IsCodeEnable { get; set; }

        public List<SelectListItem> ddlCompanyList { get; set; }

        [BindProperty]
        public List<EmployeeSearchResultData> _EmployeeList { get; set; }

        /// <summary>
        /// Static, so all page instances share these values, and each constructor run overwrites
        /// them with the current configuration.
        /// </summary>
        public static string DocumentPath { get; private set; }
        public static string StorageConnection { get; private set; }
        /// <summary>
        /// Holds the upload configuration name; TransferDocuments turns it into a document type
        /// number and also passes the text on unchanged.
        /// </summary>
        private string UploadType = "";

        /// <summary>
        /// Each read creates a new EmployeeImportDB, so separate calls within one save use separate
        /// objects.
        /// </summary>
        public EmployeeImportDB? _EmployeeImportDB { get { EmployeeImportDB _c = new EmployeeImportDB(strConnectionString); return _c; } }
        public CommonAssignPermanentCodeBulk?
           CommonAssignPermanentCodeBulkObj
        {
            get
            {
                CommonAssignPermanentCodeBulk _obj = new CommonAssignPermanentCodeBulk(strConnectionString);
                return _obj;
            }
        }

        public OPDQuickDB? _OPDQuickDB
        {
            get
            {
                OPDQuickDB _con = new OPDQuickDB(strConnectionString, options, _Configuration);
                return _con;
            }
        }

        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options,
        IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
        {
            // The connection options come from configuration through getconnectionstring, not from
            // the injected parameter.
            strConnectionString = getconnectionstring(configuration);
            this.ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.AssignPermanentCodeBulk, strConnectionString);
            this.Environment = _env;
            this.options = options;
            this._Configuration = configuration;
            // GetPermission reads only user configuration, so it can run in the constructor before
            // any handler.
            GetPermission();

            DocumentPath = configuration["appSettings:DocumentPath"];
            StorageConnection = configuration["appSettings:StorageConnection"];
        }

        private void GetPermission()
        {
            // A null setting converts to false, which leaves codes editable.
            if (!Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsEmployeeCodeAuto")))
            {
                this.IsCodeEnable = true;
            }
            else
            {
                this.IsCodeEnable = false;
            }
            // Falls back to "Local Drive" when the setting is null.
            UploadType = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration") == null ?
            "Local Drive" :
            LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
        }

        /// <summary>
        /// Each filter goes through CheckNullString and then Decode, and the contractor and company
        /// ids are then converted with CheckNullInt.
        /// </summary>
        public async Task OnGet(string _Code, string _Name, string _CompanyId, string _Contractor, string _ContractorName)
        {
            // The dropdown is loaded on every GET, whether or not filters are present.
            await LoadDropDown();
            this.SearchCodeDescription = LordeFen.Core.Common.Common.Decode(LordeFen.Core.Common.Common.CheckNullString(_Code));
            this.SearchDescriptionValue = LordeFen.Core.Common.Common.Decode(LordeFen.Core.Common.Common.CheckNullString(_Name));
            this.ContractorValue = LordeFen.Core.Common.Common.Decode(LordeFen.Core.Common.Common.CheckNullString(_ContractorName));
            this.ContractorId = LordeFen.Core.Common.Common.CheckNullInt(LordeFen.Core.Common.Common.Decode(LordeFen.Core.Common.Common.CheckNullString(_Contractor)));
            this.ddlCompanyId = LordeFen.Core.Common.Common.CheckNullInt(LordeFen.Core.Common.Common.Decode(LordeFen.Core.Common.Common.CheckNullString(_CompanyId)));
        }

        public async Task LoadDropDown()
        {
            this.ddlCompanyList = await CommonAssignPermanentCodeBulkObj.LoadDropDown();
        }

        /// <summary>
        /// Reads the rows from the JSON body and always answers with a JSON object holding success
        /// and message, failures included.
        /// </summary>
        public async Task<IActionResult> OnPostSaveAsync([FromBody] List<EmployeeSearchResultData> employeeDataList)
        {
            try
            {
                // A null body and an empty array both stop here before any database work.
                if (employeeDataList == null || employeeDataList.Count == 0)
                {
                    return new JsonResult(new { success = false, message = "Please select at least one employee." });
                }
                // Find duplicate Employee Codes
                var duplicateCodes = employeeDataList
                    .Where(x => !string.IsNullOrWhiteSpace(x.Code))
                    .GroupBy(x => x.Code.Trim(), StringComparer.OrdinalIgnoreCase)
                    .Where(x => x.Count() > 1)
                    .Select(x => x.Key)
                    .ToList();

                // Duplicates are checked across every submitted row, checked or not, after
                // trimming and ignoring case, and blank codes are skipped. For example, "E01" and
                // " e01 " both group under E01, so the save stops with "Duplicate Employee Code
                // found: E01".
                if (duplicateCodes.Count > 0)
                {
                    return new JsonResult(new
                    {
                        success = false,
                        message = "Duplicate Employee Code found: " + string.Join(", ", duplicateCodes)
                    });
                }
                // The batch XML is built by hand, with a CRLF after the root tag and after each
                // element.
                StringBuilder strXmlDoc = new StringBuilder();
                strXmlDoc.Append("<Employees>\r\n");
                // Pairs are collected here so that documents move only after the database update
                // has returned.
                var codeTransfers = new List<(string TempCode, string PermanentCode)>();
                foreach (EmployeeSearchResultData employee in employeeDataList)
                {
                    // Unchecked rows are left out of both the XML and the transfer list.
                    if (employee.IsChecked)
                    {
                        // A default date rejects the whole batch before the update runs, so no
                        // part of the batch is saved, and the message names that row's code.
                        if (employee.DateOfJoining == default)
                        {
                            return new JsonResult(new { success = false, message = "Invalid Date For Employee Code - " + employee.Code });
                        }

                        strXmlDoc.Append("<Emp ");
                        strXmlDoc.Append("EmpId='" + employee.EmployeeId.ToString() + "' ");
                        // Attributes are single-quoted, so the code must be escaped. Escape turns
                        // an apostrophe into &apos;, so A'1 is written as A&apos;1. EmpId is
                        // numeric and needs no escaping.
                        strXmlDoc.Append("EmpCode='" + System.Security.SecurityElement.Escape(employee.Code) + "' ");
                        // In this custom format the slash stands for the current culture's date
                        // separator.
                        strXmlDoc.Append("DOJ='" + employee.DateOfJoining.ToString("yyyy/MM/dd") + "' ");
                        strXmlDoc.Append("/>\r\n");

                        // Transfer documents for THIS employee

                        if (employee.TemporaryCode != employee.Code)
                        {
                            // Documents move one employee at a time after the single database
                            // update below. The comparison is ordinal and
                            // case-sensitive, so a code that differs only in case still triggers a
                            // transfer.
                            codeTransfers.Add((employee.TemporaryCode, employee.Code));
                        }
                    }
                }
                // When no row is checked the XML is an empty Employees element, and the update
                // below is still called with it.
                strXmlDoc.Append("</Employees>");

                // Single call after loop
                await _EmployeeImportDB.UpdateEmployees(strXmlDoc.ToString(), SecuritySession.UserProfile.OrgId);
                // Transfers run one at a time in submission order. TransferDocuments logs its own
                // errors, so a failed transfer neither stops later ones nor changes the success
                // reply.
                foreach (var transfer in codeTransfers)
                {
                    await TransferDocuments(transfer.TempCode, transfer.PermanentCode);
                }
                // The audit entry is written only when the session carries a session id.
                if (!string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId))
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId, (int)Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.AssignPermanentCodeBulk, "Save", default,
                    "", (int)LordeFen.Core.AuditActivityLog.AuditScreenEnum.HRScreens, (int)LordeFen.Core.AuditActivityLog.ScreenOperationEnum.EmployeeManagement, false, false, null);
                }

                return new JsonResult(new { success = true, message = "Data updated Successfully" });
            }
            catch (Exception ex)
            {
                // An exception from the update or the audit is logged, and the client receives
                // only a generic message; if the update throws, no documents are transferred.
                Log.Error(ex, ex.Message);
                return new JsonResult(new { success = false, message = "Unable to save employee data." });
            }
        }

        public async Task TransferDocuments(string tempCode, string PermanentCode)
        {
            try
            {
                CommonController _common = new CommonController(strConnectionString, _httpContextAccessor, _Configuration, Environment);
                // An empty value or "Local Drive" gives 1, "Different Drive" gives 2, and any
                // other text gives 3. The number filters the document query, while the raw
                // UploadType text goes to the file mover.
                int CommonDocumentType = string.IsNullOrEmpty(UploadType) || UploadType == "Local Drive" ? 1 :
                            UploadType == "Different Drive" ? 2 : 3;
                // Looks up the documents stored under the temporary code for the session
                // organisation.
                var _Result = await _EmployeeImportDB.GetEmployeeDocuments(tempCode, SecuritySession.UserProfile.OrgId, CommonDocumentType, 0);
                _common.CommonTransferEmployeeRoundFiles(_Result, SecuritySession.UserProfile.OrgId, tempCode, PermanentCode, this.UploadType);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns the result of LoadSearchList directly as JSON.
        /// </summary>
        public async Task<IActionResult> OnPostLoadSearchListAsync([FromBody] EmployeeSearchRequest employeeData)
        {
            var result = await LoadSearchList(employeeData);
            return new JsonResult(result);
        }

        /// <summary>
        /// An exception is logged and whatever was gathered so far is returned, so a failure while
        /// reading the first table gives an empty list with zero counts, and Draw is still echoed
        /// back.
        /// </summary>
        public async Task<object> LoadSearchList(EmployeeSearchRequest employeeData)
        {
            List<EmployeeSearchResultData> employeeSearchResultDatas = new List<EmployeeSearchResultData>();
            int totalRecords = 0;
            try
            {
                EmployeeSearchResultData request = new EmployeeSearchResultData();
                request.OrgId = SecuritySession.UserProfile.OrgId;
                request.Code = employeeData.Code == null ? "" : employeeData.Code;
                request.Name = employeeData.Name == null ? "" : employeeData.Name;
                // Empty contractor text sends 0 as the contractor id, while a null Contractor
                // keeps the submitted ContractorId.
                request.ContractorId = employeeData.Contractor == "" ? 0 : employeeData.ContractorId;
                request.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
                request.CompanyId = employeeData.CompanyId;
                // Start and Length are passed on unchanged as PageNumber and PageSize.
                request.PageNumber = employeeData.Start;
                request.PageSize = employeeData.Length;
                request.GlobalSearch = employeeData.Search != null ? employeeData.Search : "";
                // Only the exact text "True" yields 1; this comparison is case-sensitive, unlike
                // the Convert.ToBoolean check in GetPermission.
                int isAutoEmpCode = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsEmployeeCodeAuto")?.ToString() == "True" ? 1 : 0;
                DataSet ds = await _EmployeeImportDB.GetTemporaryEmployeeService(request, isAutoEmpCode);
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Field<string> gives null for a database null, but the Field calls for
                    // DOJFromDate and Id throw on null. Id must come back as a long.
                    employeeSearchResultDatas = ds.Tables[0].AsEnumerable().Select(dataRow => new EmployeeSearchResultData
                    {
                        Name = dataRow.Field<string>("Name"),
                        Contractor = dataRow.Field<string>("Contractor"),
                        TemporaryCode = dataRow.Field<string>("TemporaryCode"),
                        Code = dataRow.Field<string>("Code"),
                        DateOfJoining = dataRow.Field<DateTime>("DOJFromDate"),
                        EmployeeId = dataRow.Field<long>("Id")
                    }).ToList();
                }
                // The total count is read from the first row of the second result table and is
                // reported as both RecordsTotal and RecordsFiltered.
                if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                {
                    totalRecords = Convert.ToInt32(ds.Tables[1].Rows[0]["TotalRecords"]);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new { Draw = employeeData.Draw, RecordsTotal = totalRecords, RecordsFiltered = totalRecords, employeeDatas = employeeSearchResultDatas };

        }

        /// <summary>
        /// Looks up contractors by the typed title text and returns their rows as JSON.
        /// </summary>
        public async Task<IActionResult> OnGetContractor(string title)
        {
            try
            {
                // A missing title returns the number 0 instead of a list; callers get the same
                // reply on error.
                if (title == null)
                {
                    return new JsonResult(0);
                }
                // Runs the text query in mr.auht.s with the session organisation, the session
                // location and the title as NVarChar.
                string _StoreProcedure = mr.auht.s;
                var result = await clOnnObj.ExecuteSQLAsync<dynamic>(_StoreProcedure,
                System.Data.CommandType.Text, clOnnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                                clOnnObj.GetSqlParam("@rLocationId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.LocationId.ToString()),
                                clOnnObj.GetSqlParam("@rTitle", System.Data.SqlDbType.NVarChar, title)
                );
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
    }
}
