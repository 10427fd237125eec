/*
 * Serves the employee search screen: it fills the filter drop-downs, runs searches and exports the
 * dependent list as a tab-separated file. The constructor reads the connection string, screen
 * title and permission, then binds the drop-downs, so every request starts with lists already
 * loaded. Searches come in three forms: a full-page post, a JSON-body post and a server-side table
 * request. Each form builds an EmployeeSearchResultData filter from bound properties or posted
 * values plus the session profile, then passes it to GetEmployeeMasterSearchData.
 * _ListEmployeeSearch holds the latest result for the page or the JSON reply.
 */
#nullable disable
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using LordeFen.Web;
using Serilog;
using System.Data;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Common.Master.EmployeeSearchMaster
{
    /// <summary>
    /// Page model whose bound filter properties are shared by all the search handlers, so a value
    /// posted with the form also shapes the table request handled in the same call.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        /// <summary>
        /// Set only by GetPermission, from the result of the task permission check.
        /// </summary>
        public bool AllowCreate { get; set; }

        public bool AllowEdit { get; set; }

        public bool AllowDelete { get; set; }

        /// <summary>
        /// The text and id filters below are bound on post; SearchEmployeeMaster and the table
        /// handler treat an empty string or a zero id as no filter.
        /// </summary>
        [BindProperty]
        public string Code { get; set; }

        [BindProperty]
        public string Name { get; set; }

        [BindProperty]
        public string Surname { get; set; }

        [BindProperty]
        public string Contractor { get; set; }

        [BindProperty]
        public int ContractorId { get; set; }

        /// <summary>
        /// Sent as EmployeeTypeId in every search path, and ddlEmployee is filled with employee
        /// types, so this holds the selected type rather than an employee record id.
        /// </summary>
        [BindProperty]
        public int EmployeeId { get; set; }

        [BindProperty]
        public int CompanyId { get; set; }

        [BindProperty]
        public int StatusId { get; set; }

        [BindProperty]
        public int DepartmentId { get; set; }

        [BindProperty]

        public int TargetGroupId { get; set; }

        [BindProperty]
        public int LegalEntityId { get; set; }

        /// <summary>
        /// Filled by BindDropDownList in the constructor and again after a full-page post.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> ddlEmployee { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlCompany { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlStatus { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepartment { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlTargetGroup { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlLegalEntity { get; set; }

        /// <summary>
        /// Replaced by each search; it is null until a search has returned a list.
        /// </summary>
        public List<EmployeeSearchResultData> _ListEmployeeSearch { get; set; }

        /// <summary>
        /// A new clConn is built on every read, each with the connection string set in the
        /// constructor.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Assigned from configuration in the constructor, not from the injected options, which go
        /// only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Each read creates a new helper, so BindDropDownList builds six separate instances.
        /// </summary>
        public EmployeeSearchMasterCommon _Common
        {
            get
            {
                return new EmployeeSearchMasterCommon(strConnectionString);
            }
        }
        /// <summary>
        /// Runs for every request to this page. Any failure is logged and swallowed, leaving the
        /// title, permission or lists unset while the page still renders.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must run first: SetScreenTitle, and BindDropDownList through _Common, both read
                // this field.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.HRScreenId.EmployeeManagement.EmployeeSearch, strConnectionString);
                GetPermission();
                BindDropDownList();

                    
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Loads all six filter lists from the shared helper. No list depends on another, so their
        /// order does not matter.
        /// </summary>
        public void BindDropDownList()
        {

            
            ddlEmployee = _Common.BindEmployeeTypeDropDownList();
            ddlCompany = _Common.BindCompanyDropDownList();
            ddlDepartment = _Common.BindDepartmentDropDownList();
            ddlLegalEntity = _Common.BindLegalEntityDropDownList();
            ddlStatus = _Common.BindStatusDropDownList();
            ddlTargetGroup = _Common.BindTargetGroupDropDownList();
        }
        /// <summary>
        /// Exceptions are logged and leave AllowCreate at false, its default.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.EmployeeManagement.EmployeeSearch, Core.Framework.BaseFrameworkBE.PermissionType.Read);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The search runs before the lists are rebound. A failed search is only logged, and the
        /// page is still returned with fresh drop-downs.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {

                await SearchEmployeeMaster();


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Rebinding after model binding, which runs after the constructor, makes sure the page
            // renders full lists whatever the posted form held for them.
            BindDropDownList();
            return Page();
        }

        /// <summary>
        /// Returns the session org id as a string, "0" when no profile is loaded, or an empty
        /// string if reading it throws.
        /// </summary>
        public JsonResult OnPostOrgIdGet()
        {
            try
            {
                string orgId = "0";
                if (SecuritySession.UserProfile != null)
                {
                    orgId = SecuritySession.UserProfile.OrgId.ToString();
                }
                return new JsonResult(orgId);
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Turns the first table of the DataSet into tab-separated lines, each ending in CRLF, and
        /// encodes them as UTF-16. Other tables are ignored.
        /// </summary>
        public static byte[] GetByteData_FromDataSet_ForExport(DataSet ds)
        {
            try
            {
                string csvString = "";
                string tab = "";
                byte[] dataBytes = null;
                // Characters that are stripped from the start of a non-numeric cell by the loop
                // below.
                string[] prf = { "=", "-", "@", "%", "|" };
                //for getting columns headers
                for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
                {
                    // Each header name is followed by a tab, so the header line ends with a tab
                    // before its CRLF.
                    if (!Convert.ToString(ds.Tables[0].Columns).ToUpper().Contains("ID"))
                        tab = tab + Convert.ToString(ds.Tables[0].Columns[i].ColumnName) + "\t";
                }
                csvString = csvString + tab + "\r\n";
                 

                //for getting rows of dataset
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    // Builds one output line per data row, with each cell followed by a tab.
                    string rows = "";
                    for (int j = 0; j < ds.Tables[0].Columns.Count; j++)
                    {
                        if (!Convert.ToString(ds.Tables[0].Columns).ToUpper().Contains("ID"))
                        {
                            string colName = ds.Tables[0].Columns[j].ColumnName;
                            // Each cell has its newlines turned into spaces and, for text columns,
                            // is written back into the caller's DataSet after the prefix check, so
                            // the DataSet passed in is changed by the export.
                            string colRow = ds.Tables[0].Rows[i][colName].ToString().Replace("\n", " ");
                             
                            // Leading prefix characters are removed until none remains:
                            // "=SUM(A1)" becomes "SUM(A1)" and "==x" becomes "x". Numeric values
                            // such as "-5" are kept as they are. Empty cells are skipped because
                            // Substring(0, 1) would throw on them.
                            while(!string.IsNullOrEmpty(colRow) && !double.TryParse(colRow, out _) && Array.IndexOf(prf, colRow.Substring(0, 1)) >= 0)
                            {
                                colRow = colRow.Remove(0, 1);
                            }
                            // Only string-typed columns receive the cleaned text; cells of other
                            // types keep their stored values.
                            if (ds.Tables[0].Columns[colName].DataType == typeof(string))
                                ds.Tables[0].Rows[i][colName] = colRow;
                            rows = rows + Convert.ToString(colRow.Replace("\r\n", "")) + "\t";
                        }
                    }
                    // The line is appended with CRLF, the same line ending as the header.
                    if ((LordeFen.Core.Common.Common.CheckNullString(rows) != ""))
                        csvString = csvString + rows + "\r\n";
                }
                // Encoding.Unicode is UTF-16 little-endian, two bytes per character, with no
                // byte-order mark added: a single cell "AB" plus its tab and CRLF gives 10 bytes.
                if ((LordeFen.Core.Common.Common.CheckNullString(csvString) != ""))
                    dataBytes = Encoding.Unicode.GetBytes(csvString);
                return dataBytes;
            }
            catch (Exception ex)
            {
                Log.Error(ex.ToString());
                // On failure the caller gets an empty array rather than null.
                return Encoding.Unicode.GetBytes("");
            }
        }

        /// <summary>
        /// Search driven by a JSON body. The inner try covers parsing and the query, and the outer
        /// try covers building the reply from _ListEmployeeSearch.
        /// </summary>
        public async Task<JsonResult> OnPostLoadData([FromBody] object str)
        {
            try
            {
                try
                {
                    // Parsed as dynamic, so a missing property such as Code makes the property
                    // access below throw. That exception lands in the inner catch.
                    dynamic parsedObject = Newtonsoft.Json.Linq.JObject.Parse(str.ToString());
                    var employee = new EmployeeSearchResultData
                    {
                        OrgId = SecuritySession.UserProfile.OrgId,
                        EmployeeLocationId = SecuritySession.UserProfile.LocationId,
                        Code = parsedObject.Code.Value,
                        Name = parsedObject.Name.Value,
                        SurName = parsedObject.Surname.Value,
                        ContractorId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.ContractorId.Value.ToString()),
                        EmployeeTypeId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.EmployeeTypeId.Value.ToString()),
                        CompanyId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.CompanyId.Value.ToString()),
                        LegalEntityId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.LegalEntityId.Value.ToString()),
                        StatusId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.StatusId.Value.ToString()),
                        DepartmentId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.DepartmentId.Value.ToString())
                    };
                    //for frontline staff will see records of their substore location
                    if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                    {
                        employee.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    }
                    employee.TargetGroupId = LordeFen.Core.Common.Common.CheckNullInt(parsedObject.TargetGroupId.Value);

                    var _list = await _Common.GetEmployeeMasterSearchData(employee);
                    if (_list != null)
                    {
                        // Only nine columns are projected for the client, and the list is
                        // serialized to a string first. JsonResult then encodes that string again,
                        // so the client receives a JSON string containing the array.
                        var newEmpList = _list.AsEnumerable().Select(o => new { o.Code, o.Name, o.Contractor, o.EmployeeType, o.EmployeeLocation, o.OrganizationDepartment, o.Company, o.Status, o.EmployeeId }).ToList();
                        _ListEmployeeSearch = _list;
                        return new JsonResult(System.Text.Json.JsonSerializer.Serialize(newEmpList));
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    TempData["ErrorMessage"] = "Error on loading data";
                }
                // Reached when the search returns null or the inner block failed. If
                // _ListEmployeeSearch is still null, ToArray throws and the outer catch returns an
                // empty string.
                return new JsonResult(_ListEmployeeSearch.ToArray());
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
                return new JsonResult("");
            }
        }

        /// <summary>
        /// Copies the bound properties into the filter as they are: empty names are not replaced
        /// with "*", and zero ids are sent unchanged, unlike SearchEmployeeMaster.
        /// </summary>
        public async Task GetEmployeeSearchData()
        {
            try
            {
                var employee = new EmployeeSearchResultData()
                {
                    OrgId = SecuritySession.UserProfile.OrgId,
                    EmployeeLocationId = SecuritySession.UserProfile.LocationId,
                    Code = Code,
                    Name = Name,
                    SurName = Surname,
                    ContractorId = ContractorId,
                    EmployeeTypeId = EmployeeId,
                    CompanyId = CompanyId,
                    LegalEntityId = LegalEntityId,
                    StatusId = StatusId,
                    DepartmentId = DepartmentId
                };
                //for frontline staff will see records of their substore location
                if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
                {
                    employee.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }
                employee.TargetGroupId = TargetGroupId;

                var _list = await _Common.GetEmployeeMasterSearchData(employee);
                if (_list != null)
                {
                    // A null result leaves the previous list in place.
                    _ListEmployeeSearch = _list;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Has no try block of its own, so any failure reaches OnPost, which logs it.
        /// </summary>
        public async Task SearchEmployeeMaster()
        {
            var employee = new EmployeeSearchResultData()
            {
                OrgId = SecuritySession.UserProfile.OrgId,
                EmployeeLocationId = SecuritySession.UserProfile.LocationId,
                Code = LordeFen.Core.Common.Common.CheckNullString(Code)
            };
            if (!string.IsNullOrEmpty(Name))
            {
                employee.Name = Name;
            }
            else
            {
                // An empty name is sent as "*"; for example, Name "" and Surname "Smith" search
                // with Name "*" and SurName "Smith".
                employee.Name = "*";
            }

            if (!string.IsNullOrEmpty(Surname))
            {
                employee.SurName = Surname;
            }
            else
            {
                employee.SurName = "*";
            }
            // Any non-zero contractor id is applied, including a negative one, while the ids below
            // apply only when greater than zero.
            if (ContractorId != 0)
            {
                employee.ContractorId = Convert.ToInt32(ContractorId);
            }
            if (EmployeeId > 0)
            {
                employee.EmployeeTypeId = EmployeeId;
            }
            if (TargetGroupId > 0)
            {
                employee.TargetGroupId = TargetGroupId;
            }
            if (CompanyId > 0)
            {
                employee.CompanyId = CompanyId;
            }
            if (LegalEntityId > 0)
            {
                employee.LegalEntityId = LegalEntityId;
            }
            if (StatusId > 0)
            {
                employee.StatusId = StatusId;
            }
            if (DepartmentId > 0)
            {
                employee.DepartmentId = DepartmentId;
            }
            //for frontline staff will see records of their substore location
            if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                employee.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
            // The result is assigned even when null, so the page may render without a list.
            _ListEmployeeSearch = await _Common.GetEmployeeMasterSearchData(employee);
        }

        /// <summary>
        /// Exports family details for the session's org and location. When the call fails, returns
        /// null or returns no tables, the handler falls through to the redirect.
        /// </summary>
        public async Task<IActionResult> OnPostExportDependent()
        {
            try
            {
                DataSet ds = await clConnObj.getDataSetAsync("[sHrm].[pEmployeeFamilyDetailsExport]", CommandType.StoredProcedure,
                new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                });
                if (ds != null)
                {
                    string FileName = String.Empty;

                    FileName = "ExportDependentList.xls";
                    if (ds.Tables.Count > 0)
                    {
                        // The audit entry is written before the file is built, so it is recorded
                        // even if the export later yields no bytes. The literal arguments are
                        // passed as they are.
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20291, "ExportDependent", 0, "", 3, 2023, false, false);

                        byte[] dataBytes = GetByteData_FromDataSet_ForExport(ds);
                        // The body is UTF-16 tab-separated text, sent with the .xls file name
                        // given above.
                        return File(dataBytes, "application/text", FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToAction("./Index", "");
        }

        /// <summary>
        /// Handles paged table requests. Paging and sort values come from AjaxPostModel, and the
        /// filters come from the bound page properties, which override any name or id fields posted
        /// inside EmployeeData.
        /// </summary>
        public async Task<JsonResult> OnPostChangeddlSearchEmployeeMaster(EmployeeSearchResultData EmployeeData, DataTableAjaxPostModel AjaxPostModel)
        {
            if (AjaxPostModel != null)
            {
                // Only the first order entry is read, so the request must carry at least one; the
                // column index in that entry selects the column name.
                string orderDirection = AjaxPostModel.order[0].dir;

                string columnName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;
                if (orderDirection != null && columnName != null)
                    EmployeeData.SortColumnName = Convert.ToString(columnName);

                // Only "asc" sets the flag. Any other direction leaves IsAscendingOrder as it was
                // bound.
                if (orderDirection == "asc")
                    EmployeeData.IsAscendingOrder = true;

                EmployeeData.PageSize = Convert.ToInt32(AjaxPostModel.length);
                // Page numbers start at 1: start 20 with length 10 gives 20 / 10 + 1 = 3, and
                // because of integer division start 25 also gives page 3.
                if (AjaxPostModel.start == 0)
                    EmployeeData.PageNumber = 1;
                else
                    EmployeeData.PageNumber = Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);

                EmployeeData.GlobalSearch = AjaxPostModel.search.value;
            }
            // Org and location always come from the session, overwriting any posted values.
            EmployeeData.OrgId = SecuritySession.UserProfile.OrgId;
            EmployeeData.EmployeeLocationId = SecuritySession.UserProfile.LocationId;
            EmployeeData.Code = Core.Common.Common.CheckNullString(Code);
           
            if (!string.IsNullOrEmpty(Name))
            {
                EmployeeData.Name = Name;
            }
            else
            {
                EmployeeData.Name = "*";
            }

            if (!string.IsNullOrEmpty(Surname))
            {
                EmployeeData.SurName = Surname;
            }
            else
            {
                EmployeeData.SurName = "*";
            }
            if (ContractorId != 0)
            {
                EmployeeData.ContractorId = Convert.ToInt32(ContractorId);
            }
            if (EmployeeId > 0)
            {
                EmployeeData.EmployeeTypeId = EmployeeId;
            }
            if (TargetGroupId > 0)
            {
                EmployeeData.TargetGroupId = TargetGroupId;
            }
            if (CompanyId > 0)
            {
                EmployeeData.CompanyId = CompanyId;
            }
            if (LegalEntityId > 0)
            {
                EmployeeData.LegalEntityId = LegalEntityId;
            }
            if (StatusId > 0)
            {
                EmployeeData.StatusId = StatusId;
            }
            if (DepartmentId > 0)
            {
                EmployeeData.DepartmentId = DepartmentId;
            }
            //for frontline staff will see records of their substore location
            if (Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Hrm.IsFilterEmployeeSubLocationWise")))
            {
                EmployeeData.EmployeeStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }

            _ListEmployeeSearch = await _Common.GetEmployeeMasterSearchData(EmployeeData);
            // The total is read from RecordCount on the first row, so every row is expected to
            // carry the full count. An empty list gives 0.
            long TotalCount = _ListEmployeeSearch.FirstOrDefault() != null ? _ListEmployeeSearch.FirstOrDefault().RecordCount : 0;
            // draw is echoed back so the client can match the reply to its request. The total and
            // filtered counts are the same value.
            var model = new { AjaxPostModel.draw, recordsTotal = TotalCount, recordsFiltered = TotalCount, data = _ListEmployeeSearch };
            return new JsonResult(model);
        }
    }
}
