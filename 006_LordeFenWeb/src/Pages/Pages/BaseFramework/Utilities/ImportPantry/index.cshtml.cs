/*
 * Runs a two-step pantry import from spreadsheet text pasted into a form: the validate post parses
 * the tab-separated text into a DataTable, checks the headers, duplicates, blanks and existing
 * codes and titles against the pantry master rows for the user's store location, and builds an XML
 * string of ImportPentry elements. The import post then sends that XML to ImportPantryDB. Between
 * the two requests the parsed DataSet, the XML, the pass flag and the accumulated Validation text
 * live in static fields, which every instance of this class in the process shares. OnGet clears
 * them, validate must set flag to true, and only then does import send anything.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportPantry
{
    /// <summary>
    /// Page model whose handlers read and write the static fields below, so a validate on one
    /// request decides what a later import request uploads.
    /// </summary>
    public class IndexModel : MasterPageModel
    { 
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        [BindProperty]
        public int Id { get; set; }
        public bool IsErrorMsg { get; private set; }
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// Line-by-line validation text built up by GetXmlString; null means no row problem, and
        /// GetXmlString sets it back to null before returning.
        /// </summary>
        public static string Validation { get; set; }
        [BindProperty]
        public List<GetValidateList> ValidateList { get; set; }
        /// <summary>
        /// Parsed sheet kept between the validate and import requests; handlers set it to null on
        /// success, on errors and on a fresh GET.
        /// </summary>
        public static DataSet MainDS = new DataSet();
        /// <summary>
        /// XML produced by the last validate, uploaded as-is by OnPostImportAsync.
        /// </summary>
        public static string MainXmlString;
        /// <summary>
        /// True only after GetXmlString finds no row problems and no duplicates; OnPostImportAsync
        /// refuses to run unless it is set.
        /// </summary>
        public static bool flag = false;
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Holds the imported sheet after a successful upload.
        /// </summary>
        public DataTable _dtAssetObj { get; private set; }
        public int RecordNo { get; private set; }
        /// <summary>
        /// Each read builds a new clConn over the configured connection strings, so nothing is held
        /// between calls.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Likewise builds a new ImportPantryDB on every access.
        /// </summary>
        public ImportPantryDB _importPantryDB
        {
            get
            {
                return new ImportPantryDB(strConnectionString);
            }
        }
        /// <summary>
        /// Summary text set after a successful upload; both counts come from the same row count.
        /// </summary>
        public string TotalNoImport { get; private set; }
        /// <summary>
        /// The injected options go only to the base class; the connection strings used by this page
        /// come from getconnectionstring(configuration).
        /// </summary>
        public IndexModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor , IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportPantry, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Only AllowCreate is read from security; AllowEdit and AllowDelete keep their default of
        /// false.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseframeworkScreenId.Utilities.ImportPantry, PermissionType.Create);
        }
        /// <summary>
        /// A fresh page load drops any sheet, XML and pass flag left in the shared static fields,
        /// so an import cannot reuse them.
        /// </summary>
        public void OnGet()
        {
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
            MainDS = null;
            MainXmlString = null;
            flag = false;
        }
        /// <summary>
        /// Parses the pasted text, logs the audit entry and, if the sheet has rows, builds the XML
        /// and runs every check through GetXmlString, storing the result in MainXmlString for the
        /// later import.
        /// </summary>
        public async Task<IActionResult> OnPostValidateAsync()
        {
            try
            {
                if (!string.IsNullOrEmpty(ValidateTemplate))
                {
                    // PastToGridView returns a DataSet with no table when parsing throws, which
                    // leads to the "Please import a file first" branch below.
                    MainDS = PastToGridView(ValidateTemplate);
                    // The audit entry is written before the parsed content is checked, so empty or
                    // rejected sheets are logged too.
                    await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId, (long)SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportPantry, "Validate", 0, "", 3, 2023, false, false, null);
                    if (MainDS != null && MainDS.Tables.Count != 0)
                    {
                        if (MainDS.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "Sheet is Empty"; return Page();
                        }
                        else if (MainDS.Tables[0].Rows.Count > 0)
                        {
                            // Fewer than 500 data rows are accepted here; for example 499 rows
                            // build the XML, while 500 rows are rejected.
                            if (MainDS.Tables[0].Rows.Count < 500)
                            {
                                // GetXmlString sets TempData and flag itself; an empty string
                                // comes back when it rejects the headers or throws.
                                string Data = await GetXmlString(MainDS);
                                MainXmlString = Data;
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "You can not import more then 500 examination data";
                                // Clearing flag makes a later import post stop at "Please Validate
                                // file".
                                flag = false;
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Invalid Sheet";
                        }
                    }
                    else
                    {
                        TempData["ErrorFullWidthMessage"] = "Please import a file first";
                    }

                }
                else
                {
                    TempData["ErrorFullWidthMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                // Any failure drops the stored sheet and XML so an import cannot use data from a
                // validate that failed.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }
            return Page();
        }
        /// <summary>
        /// Checks each row again against the pantry master rows for the user's store location. For
        /// every row with a blank code or title, or one not found, it adds a GetValidateList entry
        /// to ValidateList.
        /// </summary>
        private async Task LoadDatasFromExcel(DataSet dtExcelData)
        {
            try
            {
                DataSet GetAllData = await clConnObj.getDataSetAsync(mr.aukx.s, CommandType.Text, clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Canteen"));
                // Loads the code and title of every pantry master row for the current user's store
                // location; these are the values each sheet row is matched against.
                string str = "select code,Title from sCanteen.tPentryMaster  where StoreLocationId=@rStoreLocationId";
                DataSet DsData = await clConnObj.getDataSetAsync(str, CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                DataTable dt = dtExcelData.Tables[0];
                // Allows up to 500 rows.
                if (dt.Rows.Count > 500)
                {
                    TempData["ErrorMessage"] = "You can not import more then 500 examination data";
                    return;
                }
                else if (dt.Rows.Count > 0)
                {
                    string ms;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        var val = new GetValidateList();
                        ms = "";
                        // A cell counts as empty when it is blank after trimming or holds only the
                        // literal "&nbsp;".
                        if (dt.Rows[i][0].ToString().Trim() == "" || dt.Rows[i][0].ToString().Trim() == "&nbsp;")
                        {
                            val.Code = dt.Rows[i][0].ToString();
                            ms = "Enter Code, ";

                        }

                        if (dt.Rows[i][1].ToString().Trim() == "" || dt.Rows[i][1].ToString().Trim() == "&nbsp;")
                        {
                            val.Title = dt.Rows[i][1].ToString();
                            ms += "Enter Title, ";

                        }
                        // Only a non-empty code is looked up, so a blank code gets "Enter Code"
                        // and no "not found" message as well.
                        if (dt.Rows[i][0].ToString().Trim() != "" && dt.Rows[i][0].ToString().Trim() != "&nbsp;")
                        {
                            // The code is escaped by ReplaceSpecialChar before it goes into the
                            // Select filter, so an apostrophe becomes "#39;" and cannot end the
                            // quoted literal; a row with no exact match in the code column is
                            // reported.
                            DataRow[] foundA = DsData.Tables[0].Select("Code = '" + ReplaceSpecialChar(dt.Rows[i][0].ToString().Trim()) + "'");
                            if (foundA == null || foundA.Length == 0)
                            {
                                val.Code = dt.Rows[i][0].ToString();
                                ms += "Code Not Fount, ";
                            }

                        }
                        // The title goes through the same lookup, in the Title column.
                        if (dt.Rows[i][1].ToString().Trim() != "" && dt.Rows[i][1].ToString().Trim() != "&nbsp;")
                        {
                            DataRow[] foundB = DsData.Tables[0].Select("Title = '" + ReplaceSpecialChar(dt.Rows[i][1].ToString().Trim()) + "'");
                            if (foundB == null || foundB.Length == 0)
                            {
                                val.Title = dt.Rows[i][1].ToString();
                                ms += "Title not found, ";
                            }

                        }
                        if (ms != "")
                        {
                            // Remove drops only the last character, so "Enter Code, Enter Title, "
                            // becomes "Enter Code, Enter Title," with its final comma kept.
                            val.ErrorMessage = ms.Remove(ms.Length - 1);
                            ValidateList.Add(val);
                        }
                    }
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
                MainDS = null;
                MainXmlString = null;
            }
        }
        /// <summary>
        /// Clears earlier messages, checks the two header names against the pantry master query's
        /// column names, flags codes or titles that repeat in the sheet, and then writes one XML
        /// element per row. While writing rows it adds to Validation any blank cell or a value that
        /// already exists. It returns the XML even when problems were found; flag tells callers
        /// whether the sheet passed.
        /// </summary>
        private async Task<string> GetXmlString(DataSet ds)
        {
            TempData["ErrorMessage"] = null;
            TempData["Message"] = null;
            try
            {
                string existingCode = "";
                string existingTitle = "";
                int RowCnt = 2;
                string RootNode = "ImportPentry";
                StringBuilder StrXmlDoc = new StringBuilder();

                var Dscode = await clConnObj.getDataSetAsync("select code,Title from sCanteen.tPentryMaster  where StoreLocationId=@rStoreLocationId", CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                var ds1 = await clConnObj.getDataSetAsync("select code,Title from sCanteen.tPentryMaster  where StoreLocationId=@rStoreLocationId", CommandType.Text, clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()));
                // Header cells keep the "\r" from a Windows line end ("Title\r"), so it is removed
                // before a case-insensitive compare with the query's column names; "CODE" matches
                // "code".
                if (ReplaceSpecialChar(ds.Tables[0].Columns[0].ColumnName).Replace("\r","").ToLower() != ReplaceSpecialChar(Dscode.Tables[0].Columns[0].ColumnName).Replace("\r", "").ToLower())
                {
                    TempData["ErrorMessage"] = "Column Name In Excel ( " + ds.Tables[0].Columns[0].ColumnName + " ) is not matching with the expected Column Name ( " + Dscode.Tables[0].Columns[0].ColumnName + " )";
                    return "";
                }

                if (ReplaceSpecialChar(ds.Tables[0].Columns[1].ColumnName).Replace("\r", "").ToLower() != ReplaceSpecialChar(Dscode.Tables[0].Columns[1].ColumnName).Replace("\r", "").ToLower())
                {
                    TempData["ErrorMessage"] = "Column Name In Excel ( " + ds.Tables[0].Columns[1].ColumnName + " ) is not matching with the expected Column Name ( " + Dscode.Tables[0].Columns[1].ColumnName + " )";
                    // A sheet with fewer than two columns throws on Columns[1] and ends in the
                    // outer catch as "Invalid Sheet".
                    return "";
                }
                var dt = ds.Tables[0];
                string _Title = dt.Columns[1].ColumnName.ToString();
                string _Code = dt.Columns[0].ColumnName.ToString();

                // Groups rows by their raw code value; any group with more than one row means the
                // sheet repeats a code.
                var delRow1 = dt.AsEnumerable()
                .GroupBy(r => r[_Code])
                .Where(gr => gr.Count() > 1)
                .ToList();
                if (delRow1.Any())
                {
                    TempData["ErrorMessage"] = "Duplicate Code found in sheet";
                    IsErrorMsg = true;
                }
                var delRow = dt.AsEnumerable()
                .GroupBy(r => r[_Title])
                .Where(gr => gr.Count() > 1)
                .ToList();
                if (delRow.Any())
                {
                    // Uses += so a duplicate-title message is added after a duplicate-code
                    // message; when no code message exists, the null value joins as an empty
                    // string.
                    TempData["ErrorMessage"] += System.Environment.NewLine + "Duplicate Title found in sheet";
                    IsErrorMsg = true;
                }

                StrXmlDoc.Append("<Table>\r\n");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable _dtAssetempXfer = ds.Tables[0];
                    if (_dtAssetempXfer != null)
                    {
                        foreach (DataRow dr in _dtAssetempXfer.Rows)
                        {
                            // Each row becomes one self-closing element such as <ImportPentry Code
                            // = 'A1' Title = 'Tea' Storelocationid = '7' />, inside a single
                            // <Table> root.
                            StrXmlDoc.Append("<" + RootNode + " ");

                            if (dr[0].ToString().Trim() != "" && dr[0].ToString().Trim() != null)
                            {
                                // Apostrophes are removed from the code before escaping, so "Jo's"
                                // is written as "Jos".
                                StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[0].ToString().Trim().Replace("'", "")) + "' ");
                            }
                            else
                            {
                                if (Validation != "" && Validation != null)
                                {
                                    Validation = Validation + System.Environment.NewLine + " Line No  " + RowCnt + " Code Cannot be blank.";
                                }
                                else
                                {
                                    Validation = " Line No  " + RowCnt + " Code Cannot be blank.";
                                }
                            }
                            try
                            {
                                // When no master row has this code, indexing [0] on the empty
                                // result throws, and the catch below only logs it; that is the
                                // normal path for a new code. Quotes are doubled so the filter
                                // literal stays intact.
                                existingCode = Dscode.Tables[0].Select("Code = '" + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString();

                                // A match found by Select is compared again, trimmed and
                                // upper-cased, before the row is reported as already existing.
                                if (existingCode.ToUpper().Trim() == dr[0].ToString().Trim().ToUpper())
                                {
                                    if (Validation != null && Validation != "")
                                    {
                                        Validation = Validation + System.Environment.NewLine + " Line No  " + RowCnt + " " + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    }
                                    else
                                    {
                                        Validation = " Line No  " + RowCnt + "  " + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                            }

                            if (dr[1].ToString().Trim() != null && dr[1].ToString().Trim() != "")
                            {
                                // Title apostrophes are doubled and then escaped, so "Jo's" is
                                // written as "Jo#39;#39;s".
                                StrXmlDoc.Append("Title = '" + ReplaceSpecialChar(dr[1].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "' ");
                            }
                            else
                            {
                                if (Validation != null && Validation != "")
                                {
                                    Validation = Validation + System.Environment.NewLine + " Line No  " + RowCnt + " Title Cannot be blank.";
                                }
                                else
                                {
                                    Validation = " Line No  " + RowCnt + " Title Cannot be blank.";
                                }
                            }

                            try
                            {
                                // As with the code lookup, a title with no master row makes [0]
                                // throw, which is logged and ignored; the value is upper-cased
                                // before matching.
                                existingTitle = Dscode.Tables[0].Select("Title = '" + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[1].ToString();

                                if (existingTitle.ToUpper().Trim() == dr[1].ToString().Trim().ToUpper().Trim())
                                {
                                    if (Validation != null && Validation != "")
                                    {
                                        Validation = Validation + System.Environment.NewLine + " Line No  " + RowCnt + " " + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    }
                                    else
                                    {
                                        Validation = " Line No  " + RowCnt + "  " + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                            }

                            // Every element carries the current user's store location, the same
                            // location the master rows were read for.
                            StrXmlDoc.Append("Storelocationid = '" + SecuritySession.UserProfile.StoreLocationId + "' ");
                            StrXmlDoc.Append("/>\r\n");
                            RecordNo = RowCnt;
                            RowCnt++;
                           
                        }
                    }
                }
                StrXmlDoc.Append("</Table>");
                // Passes only when no row message and no duplicate was found; this is the one
                // place that sets flag to true.
                if (Validation == null && !IsErrorMsg)
                {
                    TempData["Message"] = "Valid Sheet";
                    flag = true;
                    Validation = null;
                }
                else
                {
                    // Peek reads the duplicate messages already stored without marking them for
                    // removal. When no row message exists, those messages stay in place.
                    TempData["ErrorMessage"] = Validation ?? TempData.Peek("ErrorMessage");
                    flag = false;
                    // Validation is static, so it is reset in both branches to stop one sheet's
                    // messages from carrying into the next validate.
                    Validation = null;
                }
                return StrXmlDoc.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Invalid Sheet";
                MainDS = null;
                MainXmlString = null;
                return "";
            }
        }

        /// <summary>
        /// Runs only after a validate that passed: it needs flag, the stored sheet and an empty
        /// bound ValidateList. It then runs LoadDatasFromExcel, uploads MainXmlString when the
        /// remaining conditions hold, and clears the shared state after the upload.
        /// </summary>
        public async Task<IActionResult> OnPostImportAsync()
        {
            try
            {
                // Takes a local reference to the static DataSet for the checks and the
                // LoadDatasFromExcel call.
                DataSet MainDS1 = (DataSet)(MainDS);
                if (flag == true)
                {
                    if (MainDS1 != null && ValidateList.Count == 0 && MainDS1.Tables.Count != 0 && MainDS1.Tables[0].Rows.Count > 0 && flag == true)
                    {
                        await LoadDatasFromExcel(MainDS1);
                        if (Validation == null && !string.IsNullOrEmpty(MainXmlString) && MainDS != null && !IsErrorMsg)
                        {
                            // MainXmlString is the XML built during validation; the sheet is not
                            // parsed again here.
                            await UploadString(MainXmlString, MainDS);
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Some Problem In Excel Data Please check Excel";
                        }
                    }
                    else
                    {
                        TempData["ErrorFullWidthMessage"] = "Please import a file first";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please Validate file";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }
            return Page();
        }
        /// <summary>
        /// Sends the XML to ImportPantryDB.ImportPantry for the user's organisation and user id. A
        /// status of -101 counts as a failed save; any other status counts as success and leads to
        /// the audit entry, the summary and clearing of the shared state.
        /// </summary>
        private async Task UploadString(string StrXmlDoc, DataSet objDs)
        {
            try
            {
                string Val = "";
                DataTable dt = objDs.Tables[0];
                if (StrXmlDoc.Length > 0)
                {
                    // An empty or null Validation means the sheet is clear to save; any text keeps
                    // the "Validate" path, which saves nothing.
                    if (Validation == null || Validation == "")
                    {
                        Val = "1";
                    }
                    else
                    {
                        Val = "Validate";
                    }

                    if (Val == "1")
                    {
                        var statusInfo = await _importPantryDB.ImportPantry(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);
                        // StatusId is converted with Convert.ToInt32, so a status that is not
                        // numeric throws and ends in the catch as "Error In Saving".
                        if (Convert.ToInt32(statusInfo.StatusId) != -101)
                        {
                            _dtAssetObj = dt;
                            await AuditHelper.CreateAuditActivityLog((int)SecuritySession.UserProfile.OrgId, (long)SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportPantry, "Import", 0, "", 3, 2023, false, false, null);
                            TotalNoImport = " List- Total Record of Rows " + dt.Rows.Count.ToString() + "  ,  Total No Records Import - " + dt.Rows.Count.ToString();
                            TempData["Message"] = "Pentry Successfully imported into system";
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error In Saving";
                            return;
                        }
                    }
                    // On the save path Validation is null here, so this clears the error message;
                    // on the "Validate" path it shows the stored validation text.
                    TempData["ErrorMessage"] = Validation;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                MainDS = null;
                MainXmlString = null;
            }
        }
        /// <summary>
        /// Replaces the five XML-special characters with '#'-prefixed names so values can sit
        /// inside quoted XML attributes and Select filters; for example "A&amp;B&lt;1" becomes
        /// "A#amp;B#lt;1".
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
        /// Turns pasted text into one DataTable: lines are split on '\n', the non-empty
        /// tab-separated cells of the first line become column names, and each later non-empty line
        /// becomes a row filled by cell position. For example "Code\tTitle\r\nA1\tTea\r\n" gives
        /// columns "Code" and "Title\r" and one row ("A1", "Tea\r"); the trailing empty line is
        /// skipped.
        /// </summary>
        private static DataSet PastToGridView(string copiedContent)
        {
            var dataTable = new DataTable();
            DataSet ds = new DataSet();
            try
            {
                int rowIndex = 0;
                var data = copiedContent.Split('\n');

                //Adding columns to the table
                foreach (var item in data)
                {
                    if (rowIndex == 0)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            int cellIndex = 0;
                            foreach (var item2 in item.Split('\t'))
                            {
                                if (!string.IsNullOrEmpty(item2))
                                {
                                    // Empty header cells are skipped, so later names move left and
                                    // no longer line up with their data cells.
                                    dataTable.Columns.Add(item2);
                                    cellIndex++;
                                }
                            }
                        }
                        rowIndex++;
                    }
                }

                // Adding rows to the table
                rowIndex = 0;
                foreach (var item in data)
                {
                    if (rowIndex > 0)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            //Adding a row with empty values to the table
                            dataTable.Rows.Add();
                            int cellIndex = 0;
                            foreach (var item2 in item.Split('\t'))
                            {

                                // A line with more cells than there are columns throws here, and
                                // so does a repeated header name when columns are added. The catch
                                // then returns a DataSet with no table.
                                dataTable.Rows[dataTable.Rows.Count - 1][cellIndex] = item2;
                                cellIndex++;
                            }
                        }
                    }
                    rowIndex++;
                }
                ds.Tables.Add(dataTable);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Being static, this method can clear only the shared fields, not TempData.
                MainDS = null;
                MainXmlString = null;
            }
            return ds;
        }
        /// <summary>
        /// One sheet row that failed a check in LoadDatasFromExcel: the offending code or title and
        /// the joined messages for that row.
        /// </summary>
        public class GetValidateList
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string ErrorMessage { get; internal set; }
        }
    }
}
