/*
 * Serves a Razor Pages screen that lists imported JSON records and employees with missing details,
 * and exports related data as spreadsheet downloads. The constructor resolves connection options,
 * the screen title and the print permission, and OnGet seeds the four date filters with the
 * current time and restores the active tab from TempData. Form posts run one of two searches,
 * chosen by which submit button is present. Separate named handlers serve a server-side paged grid
 * as JSON, per-employee import detail, stored JSON by id and several file downloads. Several
 * exports overwrite email and numeric phone or personal-number columns with asterisks before
 * conversion. Failures are logged and end in a redirect, an empty JSON result or a TempData error
 * message.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Administration;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Text;

namespace LordeFen.Web.Pages.Pages.Administration.JSONImported
{
    /// <summary>
    /// Page model built on MasterPageModel; each access to commonJSONImported or clConn creates a
    /// new helper from the stored connection options.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration) rather than the injected options, which go
        /// only to the base class; both helper properties read this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Tab-one start date, also read by the missing-list and bulk exports; displayed and edited
        /// as dd/MM/yyyy.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? SearchFromDate { get; set; }
        /// <summary>
        /// Tab-two start date; only the tab-two search reads the properties ending in 1.
        /// </summary>
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? SearchFromDate1 { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? SearchToDate { get; set; }
        [BindProperty]
        [DataType(DataType.DateTime)]
        [DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? SearchToDate1 { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmployeeCode1 { get; set; }
        /// <summary>
        /// Not bound, so it holds the tab-one result only for the request that ran the search.
        /// </summary>
        public DataSet ImportedJSONList { get; set; }
        [BindProperty]
        public List<MissingDetailCls> MissingDetailList { get; set; }
        [BindProperty]
        public string SelectedEmployeeJSON { get; set; }
        [BindProperty]
        public int TabId { get; set; }
        [BindProperty]
        public int ImportCount { get; set; }
        /// <summary>
        /// Stays false unless GetPermission finds the print permission.
        /// </summary>
        public bool AllowPrint { get; set; }
        /// <summary>
        /// Order matters here: the connection options must be assigned before SetScreenTitle uses
        /// them.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(ClinicalInformationScreenId.Examination.JSONImported, strConnectionString);            
            GetPermission();
        }
        public clConn clConn { get { return new clConn(strConnectionString); } }
        public CommonJSONImportedMaster commonJSONImported { get { return new CommonJSONImportedMaster(strConnectionString); } }
        /// <summary>
        /// Every GET resets all four dates to DateTime.Now, time of day included, so filters are
        /// not kept across the redirects the export handlers issue.
        /// </summary>
        public void OnGet()
        {
            SearchFromDate = DateTime.Now;
            SearchFromDate1 = DateTime.Now;
            SearchToDate = DateTime.Now;
            SearchToDate1 = DateTime.Now;
            // Reading TempData through the indexer marks the key for removal, so a stored tab
            // applies to one following request; the stored value is an int, so ToString and
            // Convert.ToInt32 give back 1 or 2.
            if (TempData["TabId"] != null && TempData["TabId"].ToString() != "")
            {
                TabId = Convert.ToInt32(TempData["TabId"].ToString());
            }
        }
        /// <summary>
        /// Runs from the constructor; a failing permission lookup is only logged, which leaves
        /// AllowPrint false instead of failing page construction.
        /// </summary>
        private void GetPermission()
        {
            try
            {
                if (SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Administration.JSONImported, PermissionType.Print))
                {
                    AllowPrint = true;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The tab is picked by which submit button name appears in the form; TempData is set to 1
        /// first so a post with neither button still returns to tab one later.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            try
            {
                TempData["TabId"] = 1;
                if (Request.Form["Tab1Search"].Count > 0)
                {
                    TempData["TabId"] = 1;
                    TabId = 1;
                    // DateTime?.ToString() gives an empty string when no date was posted,
                    // otherwise the current-culture date and time text.
                    ImportedJSONList = await commonJSONImported.GetImportedJSONList(SearchFromDate.ToString(), SearchToDate.ToString(), LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                    // If the dataset has no tables this throws; the catch logs it and the page
                    // still renders with whatever was set before.
                    ImportCount = ImportedJSONList.Tables[0].Rows.Count;
                    // An audit entry is written only when a user profile is in session: "View" for
                    // tab one, "Search" for tab two.
                    if (SecuritySession.UserProfile != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)ClinicalInformationScreenId.Examination.JSONImported, "View", 0, " ", 3, 2023);
                    }
                }
                else if (Request.Form["Tab2Search"].Count > 0)
                {
                    TempData["TabId"] = 2;
                    TabId = 2;
                    MissingDetailList = await commonJSONImported.GetMissingEmployeeDetailList(SearchFromDate1.ToString(), SearchToDate1.ToString(), LordeFen.Core.Common.Common.CheckNullString(EmployeeCode1));
                    if (SecuritySession.UserProfile != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)ClinicalInformationScreenId.Examination.JSONImported, "Search", 0, " ", 3, 2023);
                    } 
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }

        /// <summary>
        /// Server-side grid handler: filters come from the raw form, not the bound properties, and
        /// the full result is loaded before search, sorting and paging run in memory; the reply
        /// carries draw, recordsTotal, recordsFiltered and data.
        /// </summary>
        public async Task<JsonResult> OnPostGetImportedJSONData(DataTableAjaxPostModel AjaxPostModel)
        {
            try
            {
                // These locals shadow the page properties of the same name within this method.
                string SearchFromDate = Request.Form["SearchFromDate"].ToString();
                string SearchToDate = Request.Form["SearchToDate"].ToString();
                string EmployeeCodeees = LordeFen.Core.Common.Common.CheckNullString(Request.Form["EmployeeCode"].ToString());
                // Get the dataset from the GetImportedJSONList method
                DataSet ds = await commonJSONImported.GetImportedJSONList(SearchFromDate, SearchToDate, EmployeeCodeees);
                List<ImportedJsonRow> fullData = new List<ImportedJsonRow>();
                if (ds != null && ds.Tables.Count > 0)
                {
                    // "Id" must exist (a missing column throws and the catch returns an empty
                    // grid); the other columns are optional. CreatedDateSort is parsed with
                    // DateTime.TryParse so sorting is by date, not text: "02/01/2024" sorts after
                    // "10/12/2023" as dates but before it as strings; unparsable values become
                    // null.
                    fullData = ds.Tables[0].AsEnumerable().Select(row => new ImportedJsonRow
                    {
                        Id = row["Id"] != DBNull.Value ? Convert.ToInt32(row["Id"]) : 0,
                        ValidationMessage = row.Table.Columns.Contains("ValidationMessage") ? row["ValidationMessage"].ToString() : string.Empty,
                        CreatedDate = row.Table.Columns.Contains("CreatedDate") ? row["CreatedDate"].ToString() : string.Empty,
                        CreatedDateSort = row.Table.Columns.Contains("CreatedDate") && DateTime.TryParse(row["CreatedDate"].ToString(), out var dateSort) ? dateSort : (DateTime?)null
                    }).ToList();
                }
                // Apply sorting and paging on the fullData
                int totalCount = fullData.Count;
                var filtered = fullData.AsEnumerable();
                if (AjaxPostModel != null)
                {
                    string searchText = AjaxPostModel.search?.value;
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        // Case-insensitive substring match on the message or the created-date text
                        // as displayed; Id is not searched. Example: "dec" matches a CreatedDate
                        // containing "Dec" in any case.
                        filtered = filtered.Where(item =>
                            (!string.IsNullOrEmpty(item.ValidationMessage) && item.ValidationMessage.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0) ||
                            (!string.IsNullOrEmpty(item.CreatedDate) && item.CreatedDate.IndexOf(searchText, StringComparison.OrdinalIgnoreCase) >= 0)
                        );
                    }
                    // Only the first sort entry is used, and the column is found by its name;
                    // names other than the two below leave the order unchanged.
                    if (AjaxPostModel.order != null && AjaxPostModel.order.Count > 0 && AjaxPostModel.columns != null)
                    {
                        string dir = AjaxPostModel.order[0].dir;
                        switch (AjaxPostModel.columns[AjaxPostModel.order[0].column].name)
                        {
                            case "CreatedDate":
                                // Only the exact value "asc" sorts ascending; any other direction
                                // sorts descending. Null CreatedDateSort values come first in
                                // ascending order.
                                filtered = dir == "asc" ? filtered.OrderBy(x => x.CreatedDateSort) : filtered.OrderByDescending(x => x.CreatedDateSort);
                                break;
                            case "ValidationMessage":
                                filtered = dir == "asc" ? filtered.OrderBy(x => x.ValidationMessage) : filtered.OrderByDescending(x => x.ValidationMessage);
                                break;
                        }
                    }
                }
                // Counted after the search but before paging, so recordsFiltered reflects matches,
                // not the page size.
                int filteredCount = filtered.Count();
                // Without a request model, paging falls back to the first 10 rows; with start 20
                // and length 10 the reply holds rows 21 to 30 of the filtered list.
                int skip = AjaxPostModel?.start ?? 0;
                int take = AjaxPostModel?.length ?? 10;
                // CreatedDateSort is dropped here; it exists only for ordering.
                var pagedData = filtered.Skip(skip).Take(take).Select(x => new { x.Id, x.ValidationMessage, x.CreatedDate }).ToList();
                var result = new
                {
                    draw = AjaxPostModel?.draw,
                    recordsTotal = totalCount,
                    recordsFiltered = filteredCount,
                    data = pagedData
                };
                return new JsonResult(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The draw value is still echoed so the grid pairs this empty reply with its
                // request.
                return new JsonResult(new
                {
                    draw = AjaxPostModel?.draw,
                    recordsTotal = 0,
                    recordsFiltered = 0,
                    data = new List<object>()
                });
            }
        }

        /// <summary>
        /// create an on post for download excel file
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostDownloadMissingEmployeeListExcel()
        {
            try
            {
                string FileName = "EMPMissingLog" + ".xls";
                // Reads the tab-one filter properties SearchFromDate, SearchToDate and
                // EmployeeCode as bound from this post.
                DataSet dataSet = await commonJSONImported.GetMissingEmployeeListFile(SearchFromDate.ToString(), SearchToDate.ToString(), LordeFen.Core.Common.Common.CheckNullString(EmployeeCode));
                
                // A file is built only when CheckDsIsNull returns true; otherwise the user is sent
                // back with "No Record Found".
                if (LordeFen.Core.Common.Common.CheckDsIsNull(dataSet))
                {
                    if (dataSet.Tables.Count > 0)
                    {
                        var table = dataSet.Tables[0];
                        foreach (DataRow row in table.Rows)
                        {
                            if (table.Columns.Contains("CorporateEmailId") && row["CorporateEmailId"] != DBNull.Value)
                            {
                                string email = row["CorporateEmailId"].ToString();
                                row["CorporateEmailId"] = new string('*', email.Length);
                            }
                            if (table.Columns.Contains("CorporateMobileNumber") && row["CorporateMobileNumber"] != DBNull.Value)
                            {
                                string phone = row["CorporateMobileNumber"].ToString();
                                // Only values long.TryParse accepts are masked: "9876543210"
                                // becomes ten asterisks, while "98765-43210" is exported
                                // unchanged.
                                if (long.TryParse(phone, out _))
                                {
                                    row["CorporateMobileNumber"] = new string('*', phone.Length);
                                }
                            }
                        }
                    }
                    // Convert the dataset to a byte array for export
                    byte[] documentData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dataSet);
                    // Return the file as a download
                    return File(documentData, "application/text", FileName);
                }
                else
                {
                    TempData["ErrorMessage"] = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            // Both the no-data and error paths land here; the redirect runs OnGet, which shows the
            // TempData message.
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// create an on post for download the selected employees' data in excel file
        /// </summary>
        /// <returns></returns>
        public IActionResult OnPostDownloadExportDataExcel()
        {
            try
            {
                // A null selection sets an error message; a non-null one continues toward a file.
                if (SelectedEmployeeJSON != null)
                {
                    if (SecuritySession.UserProfile != null)
                    {
                        // The Export audit entry is written before any data is built, so it is
                        // recorded even when no file results.
                        AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)ClinicalInformationScreenId.Examination.JSONImported, "Export", 0, " ", 3, 2023);
                    } 
                    string FileName = "EMP-OC" + ".xls";
                    // Wrapping the array under a property named Item lets Newtonsoft's DataSet
                    // converter build one table named Item; a non-array value or a missing
                    // PersonalNumber column throws and is caught below.
                    string Lis = "{ Item:" + SelectedEmployeeJSON + "}";
                    DataSet ds = JsonConvert.DeserializeObject<DataSet>(Lis);
                    var PersonalNumbers = string.Empty;
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Joins personal numbers with commas and no trailing separator: rows "101"
                        // and "102" give "101,102".
                        for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                        {
                            if (PersonalNumbers == string.Empty)
                            {
                                PersonalNumbers = ds.Tables[0].Rows[row]["PersonalNumber"].ToString();
                            }
                            else
                            {
                                PersonalNumbers = PersonalNumbers + "," + ds.Tables[0].Rows[row]["PersonalNumber"].ToString();
                            }
                        }
                        // When every PersonalNumber is empty, no file is produced and the handler
                        // redirects without an error message.
                        if (PersonalNumbers != "")
                        {
                            var sqlDataset = commonJSONImported.GetJSONDataFromLordeFenFile(PersonalNumbers);
                            // Data found by personal number is masked and exported; otherwise the
                            // posted selection itself is exported so the user still gets a file.
                            if (LordeFen.Core.Common.Common.CheckDsIsNull(sqlDataset))
                            {
                                if (sqlDataset.Tables.Count > 0)
                                {
                                    var table = sqlDataset.Tables[0];
                                    foreach (DataRow row in table.Rows)
                                    {
                                        if (table.Columns.Contains("Email") && row["Email"] != DBNull.Value)
                                        {
                                            string email = row["Email"].ToString();
                                            row["Email"] = new string('*', email.Length);
                                        }
                                        if (table.Columns.Contains("MobileNo") && row["MobileNo"] != DBNull.Value)
                                        {
                                            string phone = row["MobileNo"].ToString();
                                            if (long.TryParse(phone, out _))
                                            {
                                                row["MobileNo"] = new string('*', phone.Length);
                                            }
                                        }
                                    }
                                }
                                // Convert the dataset to a byte array for export
                                byte[] documentData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(sqlDataset);
                                // Return the file as a download
                                return File(documentData, "application/text", FileName);
                            }
                            else
                            {
                                // Exports the rows deserialized from the posted JSON as they are,
                                // without masking.
                                byte[] documentData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                // Return the file as a download
                                return File(documentData, "application/text", FileName);
                            }
                        }
                    }
                }
                else 
                {
                    TempData["ErrorMessage"] = "Please Select Any Data.";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// Bulk export by date range alone; the nullable dates go to the data layer as they are,
        /// not as strings, and EmployeeCode is not used.
        /// </summary>
        public IActionResult OnPostDownloadExportBulkDataExcel()
        {
            try
            {
                string FileName = "EMPBulk-OC" + ".xls";
                if (SecuritySession.UserProfile != null)
                {
                    // This Export audit entry is written before the data is fetched, so it appears
                    // even when no file follows.
                    AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                    (int)ClinicalInformationScreenId.Examination.JSONImported, "Export", 0, " ", 3, 2023);
                }
                // When CheckDsIsNull returns false the user sees "No Record Found"; an exception
                // here is only logged, so the redirect then carries no error message.
                var BulkData = commonJSONImported.GetBulkDataFromLordeFenFile(SearchFromDate, SearchToDate);
                if (LordeFen.Core.Common.Common.CheckDsIsNull(BulkData))
                {
                    if (BulkData.Tables.Count > 0)
                    {
                        var table = BulkData.Tables[0];
                        foreach (DataRow row in table.Rows)
                        {
                            // Mask email
                            if (table.Columns.Contains("Email") && row["Email"] != DBNull.Value)
                            {
                                string email = row["Email"].ToString();
                                row["Email"] = new string('*', email.Length);
                            }
                            // Mask PersonalNo
                            if (table.Columns.Contains("PersonalNo") && row["PersonalNo"] != DBNull.Value)
                            {
                                string personalNo = row["PersonalNo"].ToString();
                                if (long.TryParse(personalNo, out _))
                                {
                                    row["PersonalNo"] = new string('*', personalNo.Length);
                                }
                            }
                            // Mask MobileNo
                            if (table.Columns.Contains("MobileNo") && row["MobileNo"] != DBNull.Value)
                            {
                                string phone = row["MobileNo"].ToString();
                                if (long.TryParse(phone, out _))
                                {
                                    row["MobileNo"] = new string('*', phone.Length);
                                }
                            }
                        }
                    }
                    // Convert the dataset to a byte array for export
                    byte[] documentData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(BulkData);
                    // Return the file as a download
                    return File(documentData, "application/vnd.ms-excel", FileName);
                }
                else 
                {
                TempData["ErrorMessage"] = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }

        /// <summary>
        /// Obj.ToString() must yield JSON text with a Code property; any failure along the way
        /// returns an empty-string JSON result.
        /// </summary>
        public async Task<JsonResult> OnPostViewImportDetail([FromBody] object Obj)
        {
            try
            {
                dynamic request = JObject.Parse(Obj.ToString());
                // Every "?" in the code is replaced by a backslash before lookup, e.g. "AB?12"
                // becomes "AB\12".
                var employeeNumber = request.Code.ToString().Replace("?", "\\");
                DataSet? ds = await commonJSONImported.GetImportDetail(LordeFen.Core.Common.Common.CheckNullString(employeeNumber));
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    int i = 0;
                    while (i < ds.Tables[0].Rows.Count)
                    {
                        // Only failed rows that already have a remark are rewritten; IsSuccess is
                        // parsed from its text, so "True" or "False" work and an empty value
                        // throws into the catch.
                        if (!Convert.ToBoolean(ds.Tables[0].Rows[i]["IsSuccess"].ToString()) && !string.IsNullOrEmpty(ds.Tables[0].Rows[i]["Remark"].ToString()))
                        {
                            var sb = new StringBuilder();
                            // Lists every other column that is empty in this row. Example: empty
                            // FirstName and Dept give "FirstName is mandatory </br>Dept is
                            // mandatory </br>".
                            foreach (DataColumn col in ds.Tables[0].Columns.Cast<DataColumn>().Where(col => col.ColumnName != "CreatedDate" && col.ColumnName != "IsSuccess" && col.ColumnName != "Remark" && string.IsNullOrEmpty(ds.Tables[0].Rows[i][col.ColumnName].ToString())))
                            {
                                sb.Append(col.ColumnName + " is mandatory </br>");
                            }
                            if (!string.IsNullOrEmpty(sb.ToString()))
                            {
                                ds.Tables[0].Rows[i]["Remark"] = sb;
                            }
                            else
                            {
                                // Used when the row failed but no other column is empty.
                                ds.Tables[0].Rows[i]["Remark"] = "Some error occured at backend";
                            }
                        }
                        i++;
                    }
                }
                // Only the first table is returned, converted by clConn.DataTableToJSONArray.
                return new JsonResult(clConn.DataTableToJSONArray(ds.Tables[0], false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.ToString(), ex.Message.ToString());
            }
            return new JsonResult("");
        }

        /// <summary>
        /// GET export of one stored import by id; an id of zero or less only sets an error message
        /// and redirects.
        /// </summary>
        public async Task<IActionResult> OnGetExportToExcelJson(int id)
        {
            try
            {
                if (id > 0)
                {
                    if (SecuritySession.UserProfile != null)
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)ClinicalInformationScreenId.Examination.JSONImported, "Export", 0, " ", 3, 2023);
                    } 
                    string FileName = "ExportData" + ".xls";
                    // The stored JSON array text is wrapped under Item the same way as the posted
                    // selection and exported without masking.
                    string Personalnumbers = await commonJSONImported.GetJSONDataById(id);
                    string Lis = "{ Item:" + Personalnumbers + "}";
                    DataSet ds = JsonConvert.DeserializeObject<DataSet>(Lis);
                    var PersonalNumbers = string.Empty;
                    if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                    {
                        for (int row = 0; row < ds.Tables[0].Rows.Count; row++)
                        {
                            if (PersonalNumbers == string.Empty)
                            {
                                PersonalNumbers = ds.Tables[0].Rows[row]["PersonalNumber"].ToString();
                            }
                            else
                            {
                                PersonalNumbers = PersonalNumbers + "," + ds.Tables[0].Rows[row]["PersonalNumber"].ToString();
                            }
                        }
                        // Convert the dataset to a byte array for export
                        byte[] documentData = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);

                        // Return the file as a download
                        return File(documentData, "application/text", FileName);
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Select Any Data.";
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index");
        }
        /// <summary>
        /// The request body must be a bare JSON integer such as 42; anything else throws and the
        /// handler returns an empty string.
        /// </summary>
        public async Task<JsonResult> OnPostJsonDataByIdGet()
        {
            try
            {
                int id;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    id = JsonConvert.DeserializeObject<int>(body);
                }

                var res = await commonJSONImported.GetJSONDataById(id);
                // The stored text is serialized again before JsonResult serializes it, so the
                // client receives a JSON string and must parse it twice to reach the stored JSON.
                return new JsonResult(JsonConvert.SerializeObject(res));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult("");
        }
        /// <summary>
        /// Row shape for the tab-two missing-detail search results.
        /// </summary>
        public class MissingDetailCls
        {
            public string PersonalNumber { get; set; }
            public DateTime LastRequestDate { get; set; }
            public string Remark { get; set; }
            public int TotalRequest { get; set; }
            public string Status { get; set; }
        }
        /// <summary>
        /// One grid row; CreatedDate is display text and CreatedDateSort its parsed form, used only
        /// for ordering.
        /// </summary>
        public class ImportedJsonRow {
            public int Id { get; set; }
            public string ValidationMessage { get; set; }
            public string CreatedDate { get; set; }
            public DateTime? CreatedDateSort { get; set; }
        }
    }
}
