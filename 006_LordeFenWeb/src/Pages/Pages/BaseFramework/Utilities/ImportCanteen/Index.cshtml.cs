/*
 * Takes tab-separated text pasted from a spreadsheet, checks its Code, Title and Agency columns
 * against the canteen store-location data for the user's store location, and imports it as an XML
 * string. OnPostValidateAsync parses the paste with PastToGridView, then GetXmlString checks
 * headers, duplicates, blanks and existing values, builds the XML and sets flag. OnPostImportAsync
 * imports only when flag is set: it reruns the row checks through LoadDatasFromExcel, then
 * UploadString sends the XML through ImportCanteenDB. Between the two posts the parsed sheet, the
 * XML, Validation and flag live in static fields, shared by every instance of the class. Results
 * reach the page through the TempData keys Message, ErrorMessage and ErrorFullWidthMessage.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Infrastructure.Helper;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Data.SqlClient;
using System.Data;
using LordeFen.Core.Framework.UtilityBE;
using System.Text;
using System.Xml.XPath;
using System.Linq;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportCanteen
{
    /// <summary>
    /// Razor Pages builds a new page model for each request, so instance properties start fresh on
    /// every post. Only the static fields below carry the validated sheet from the validate post to
    /// the import post.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Properity Header  

        /// <summary>
        /// Filled in the constructor from the screen title for the ImportCanteen screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Set by GetPermission from the Create permission for this screen.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        #endregion

        #region Properity - Main  
        [BindProperty]
        public int Id { get; set; }
        /// <summary>
        /// Raw pasted text: lines separated by '\n', cells by '\t', with the first line holding the
        /// column headers.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate { get; set; }


        /// <summary>
        /// Static, so it outlives the request that validated the sheet. OnGet resets it to null, as
        /// do a successful upload and each catch block.
        /// </summary>
        public static DataSet MainDS = new();
        /// <summary>
        /// XML built by GetXmlString during validation and passed unchanged to ImportCanteen in
        /// UploadString.
        /// </summary>
        public static string MainXmlString;
        /// <summary>
        /// Collects "Line No" messages while GetXmlString walks the rows. GetXmlString sets it back
        /// to null before it returns normally, so a later run starts empty.
        /// </summary>
        public static string Validation { get; set; }
        /// <summary>
        /// True only after a GetXmlString run with no line messages and no duplicate values.
        /// OnPostImportAsync refuses to import while it is false, and a successful upload clears
        /// it.
        /// </summary>
        public static bool flag;

        /// <summary>
        /// Reassigned in the constructor from the configuration, not from the options injected into
        /// the constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Bound from the form. LoadDatasFromExcel appends one entry for each row that fails its
        /// checks, and an import only starts when this list is empty.
        /// </summary>
        [BindProperty]
        public List<GetValidateList> ValidateList { get; set; }

        /// <summary>
        /// Set to the imported rows after ImportCanteen returns a status other than -101.
        /// </summary>
        [BindProperty]
        public DataTable _dtAssetObj { get; private set; }

        /// <summary>
        /// Sheet line number of the last row written to the XML. Counting starts at 2, so three
        /// data rows leave it at 4.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; private set; }
        /// <summary>
        /// Summary text after an upload. Both counts in it come from the same row count of the
        /// imported table.
        /// </summary>
        [BindProperty]
        public string TotalNoImport { get; private set; }

        /// <summary>
        /// Set when GetXmlString finds a repeated value in any of the first three columns. As an
        /// instance property it only reflects checks run in the current request.
        /// </summary>
        public bool IsErrorMsg { get; private set; }


        #endregion

        #region Datebase object configration  
        /// <summary>
        /// Each read builds a new clConn from the connection options.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Each read builds a new ImportCanteenDB from the same connection options.
        /// </summary>
        public LordeFen.Infrastructure.Business.Hrm.EmployeeDA.ImportCanteenDB _importCanteenDB
        {
            get { return new LordeFen.Infrastructure.Business.Hrm.EmployeeDA.ImportCanteenDB(strConnectionString); }
        }
        #endregion

        /// <summary>
        /// The base class receives the injected options, while this class uses options read from
        /// the configuration. The screen title and permission are looked up on every construction.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportCanteen, strConnectionString);
            GetPermission();
        }
        /// <summary>
        /// Checks only the Create permission for this screen.
        /// </summary>
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseframeworkScreenId.Utilities.ImportCanteen, PermissionType.Create);
        }

        #region Event -OnGet  
        /// <summary>  
        /// Get - Load form data  
        /// </summary>  
        public void OnGet()
        {
            // Clears messages left over from a previous post before the page is shown.
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;

            // These fields are static, so this reset applies to the whole class and not only to
            // this user. flag is left unchanged here.
            MainDS = null;
            MainXmlString = null;
        }
        #endregion

        #region Event -OnPostValidateAsync
        /// <summary> 
        /// OnPostValidateAsync 
        /// </summary>
        /// <returns> 
        /// IActionResult 
        /// </returns>
        public async Task<IActionResult> OnPostValidateAsync()
        {
            try
            {
                // The "Validate" action is written to the audit log before the paste is parsed.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportCanteen, "Validate", 0, "");
                #region Validataion  
                // An empty or missing paste skips parsing and asks the user to import a file
                // first.
                if (!string.IsNullOrEmpty(ValidateTemplate))
                {
                    // PastToGridView always returns a DataSet. If parsing fails, the set holds no
                    // table, so Tables[0] below throws and the catch block reports "Error on
                    // loading data".
                    MainDS = PastToGridView(ValidateTemplate);
                    if (MainDS != null || MainDS.Tables.Count > 0)
                    {
                        // A paste that holds only a header line gives a table with no rows.
                        if (MainDS.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "Sheet is Empty";
                            return Page();
                        }
                        if (MainDS.Tables[0].Rows.Count > 0)
                        {
                            // The limit is strict: a sheet of exactly 500 data rows is refused
                            // here, so at most 499 rows get through.
                            if (MainDS.Tables[0].Rows.Count < 500)
                            {
                                // GetXmlString sets flag and the messages itself. It returns ""
                                // when a header does not match, and that empty string is then
                                // stored as the XML.
                                var result = await GetXmlString(MainDS);
                                MainXmlString = result;
                            }
                            else
                            {
                                TempData["ErrorMessage"] = "You can not import more then 500 examination data";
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
                #endregion
            }
            catch (Exception ex)
            {
                // Any failure drops the static sheet and XML, so a failed validation cannot be
                // imported.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }

            return Page();
        }

        #endregion

        #region Event -LoadDatasFromExcel
        /// <summary>  
        /// LoadDatasFromExcel  
        /// </summary> 
        /// <param name="dtExcelData"></param >
        /// <returns>  
        /// Task  
        /// </returns>  
        private async Task LoadDatasFromExcel(DataSet dtExcelData)
        {
            // Runs row by row and writes no XML. Each failing row becomes a GetValidateList entry,
            // and problems with the whole sheet go to TempData.
            try
            {
                #region Get Functionality  

                // Looks up the "Canteen" functionality before the store-location data is loaded.
                var _query = LordeFen.Infrastructure.SQLConfig.SQLBaseFramework.Instance.GetSql_Sp_ImportCanteenFunctionality();
                var _sqlPrmCondition = new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar, "Canteen")
                                    };
                var dtFunctionality = await clConnObj.getDataSetAsync(_query, CommandType.Text, _sqlPrmCondition);

                #region  Getting Store Location
                // Store-location rows for the user's StoreLocationId. Their Code, Title and
                // AgencyName columns are what each pasted row is matched against.
                var _queryStoreLocation = LordeFen.Infrastructure.SQLConfig.SQLBaseFramework.Instance.GetSql_Sp_StoreLocationCanteenDrpData();
                var _sqlPrmConditionStoreLocation = new SqlParameter[] {
                                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString())
                                    };
                var dtStoreLocation = await clConnObj.getDataSetAsync(_queryStoreLocation, CommandType.Text, _sqlPrmConditionStoreLocation);

                #endregion
                var dtsdata = dtExcelData.Tables[0];
                // A second row limit, this time allowing exactly 500. The return leaves
                // ValidateList unchanged.
                if (dtsdata.Rows.Count > 500)
                {
                    TempData["ErrorMessage"] = "You can not import more then 500 examination data";
                    return;
                }
                #endregion

                if (dtsdata.Rows.Count > 0)
                {
                    for (int i = 0; i < dtsdata.Rows.Count; i++)
                    {
                        GetValidateList dt = new GetValidateList();
                        var lstMsgs = "";
                        #region Import Excel  

                        #region Validation Missing parameter
                        // A cell counts as missing when it is empty after trimming or holds the
                        // literal text &nbsp;.
                        if (dtsdata.Rows[i][0].ToString().Trim() == "" || dtsdata.Rows[i][0].ToString().Trim() == "&nbsp;")
                        {
                            dt.Code = dtsdata.Rows[i][0].ToString();
                            lstMsgs = "Enter Code, ";
                        }
                        if (dtsdata.Rows[i][1].ToString().Trim() == "" || dtsdata.Rows[i][1].ToString().Trim() == "&nbsp;")
                        {
                            dt.Title = dtsdata.Rows[i][1].ToString();
                            lstMsgs += "Enter Title, ";
                        }
                        if (dtsdata.Rows[i][2].ToString().Trim() == "" || dtsdata.Rows[i][2].ToString().Trim() == "&nbsp;")
                        {
                            dt.Agency = dtsdata.Rows[i][2].ToString();
                            lstMsgs += "Enter Agency, ";
                        }

                        #endregion Missing parameter

                        #region Code Validation  
                        if (dtsdata.Rows[i][0].ToString().Trim() != "" || dtsdata.Rows[i][0].ToString().Trim() != "&nbsp;")
                        {

                            // ReplaceSpecialChar turns apostrophes into #39; so the value cannot
                            // end the quoted filter early. For example, O'Neil is searched as
                            // O#39;Neil.
                            DataRow[] foundFunctionality =
                            dtStoreLocation.Tables[0].Select(@"Code = '" + ReplaceSpecialChar(dtsdata.Rows[i][0].ToString().Trim()) + "'");

                            // An empty match array means the code is not in the store-location
                            // data, so the not-found message is appended.
                            if (foundFunctionality.ToString() == null || foundFunctionality.Length == 0)
                            {
                                dt.Code = dtsdata.Rows[i][0].ToString();
                                lstMsgs += "Code Not Fount, ";
                            }
                        }

                        #endregion Validation Code

                        #region Title Validation
                        if (dtsdata.Rows[i][1].ToString().Trim() != "" || dtsdata.Rows[i][1].ToString().Trim() != "&nbsp;")
                        {
                            DataRow[] foundFunctionality =
                            dtStoreLocation.Tables[0].Select(@"Title = '" + ReplaceSpecialChar(dtsdata.Rows[i][1].ToString().Trim()) + "'");
                            if (foundFunctionality.ToString() == null || foundFunctionality.Length == 0)
                            {
                                dt.Title = dtsdata.Rows[i][1].ToString();
                                lstMsgs += "Title not found, ";
                            }
                        }

                        #endregion Title Validation

                        #region Agency Name Validation
                        if (dtsdata.Rows[i][2].ToString().Trim() != "" || dtsdata.Rows[i][2].ToString().Trim() != "&nbsp;")
                        {
                            DataRow[] foundFunctionality =
                             dtStoreLocation.Tables[0].Select(@"AgencyName = '" + ReplaceSpecialChar(dtsdata.Rows[i][2].ToString().Trim()) + "'");
                            if (foundFunctionality.ToString() == null || foundFunctionality.Length == 0)
                            {
                                dt.Agency = dtsdata.Rows[i][2].ToString();
                                lstMsgs += "Agency Not Found, ";
                            }
                        }
                        #endregion Agency Name Validation

                        if (lstMsgs != "")
                        {
                            // Only the last character is removed, so the message keeps its final
                            // comma. For example, "Enter Code, Code Not Fount, " becomes "Enter
                            // Code, Code Not Fount,".
                            dt.ErrorMessage = lstMsgs.Remove(lstMsgs.Length - 1);
                            ValidateList.Add(dt);
                        }

                        #endregion Import Excel  
                    }
                }
                else
                {
                    // Reached when the sheet has no data rows.
                    TempData["ErrorMessage"] = "No Record Found";
                }
            }
            catch (Exception ex)
            {
                // A failure drops the static sheet and XML. ValidateList keeps any entries it
                // already has.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }
        }
        #endregion

        #region Event -GetXmlString
        /// <summary>  
        /// GetXmlString  
        /// </summary>  
        /// <returns>  
        /// string  
        /// </returns>  
        private async Task<string> GetXmlString(DataSet ds)
        {
            // Clears earlier messages so the result shown comes only from this run.
            TempData["ErrorMessage"] = null;
            TempData["Message"] = null;

            try
            {
                String _ConCode = "";
                String _ConTile = "";
                String _CoAgency = "";
                int rowCnt = 2;
                // Element name used for every row element inside the root Table element.
                string RootNode = "ImportCanteen";

                StringBuilder StrXmlDoc = new StringBuilder();

                #region Create the XML string


                #region  Getting Functionality Data
                // The same store-location query used by LoadDatasFromExcel. Its first three column
                // names also serve as the expected header names.
                string query = LordeFen.Infrastructure.SQLConfig.SQLBaseFramework.Instance.GetSql_Sp_StoreLocationCanteenDrpData();
                var dtStoreLocation = await clConnObj.getDataSetAsync(query, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()) });

                #endregion

                // Header names are compared case-insensitively after ReplaceSpecialChar. "\r" is
                // stripped because the paste is split on '\n' only, so Windows line endings leave
                // "\r" on the last header cell. The first mismatch returns "" before flag or
                // Validation are touched.
                if (ReplaceSpecialChar(ds.Tables[0].Columns[0].ColumnName).Replace("\r", "").ToLower() !=
                ReplaceSpecialChar(dtStoreLocation.Tables[0].Columns[0].ColumnName).Replace("\r", "").ToLower())
                {
                    TempData["ErrorMessage"] = "Column Name In Excel ( " + ds.Tables[0].Columns[0].ColumnName +
                        " ) is not matching with the expected Column Name ( " + dtStoreLocation.Tables[0].Columns[0].ColumnName + " )";
                    return "";
                }
                else if (ReplaceSpecialChar(ds.Tables[0].Columns[1].ColumnName).Replace("\r", "").ToLower() !=
                    ReplaceSpecialChar(dtStoreLocation.Tables[0].Columns[1].ColumnName).Replace("\r", "").ToLower())
                {
                    TempData["ErrorMessage"] = "Column Name In Excel ( " + ds.Tables[0].Columns[1].ColumnName +
                        " ) is not matching with the expected Column Name ( " + dtStoreLocation.Tables[0].Columns[1].ColumnName + " )";
                    return "";
                }
                else if (ReplaceSpecialChar(ds.Tables[0].Columns[2].ColumnName).Replace("\r", "").ToLower() !=
                    ReplaceSpecialChar(dtStoreLocation.Tables[0].Columns[2].ColumnName).Replace("\r", "").ToLower())
                {
                    TempData["ErrorMessage"] = "Column Name In Excel ( " + ds.Tables[0].Columns[2].ColumnName +
                        " ) is not matching with the expected Column Name ( " + dtStoreLocation.Tables[0].Columns[2].ColumnName + " )";
                    return "";
                }

                // Headers are matched by position, so grouping uses column 0 as Code, column 1 as
                // Title and column 2 as Agency.
                var excelDataTable = ds.Tables[0];
                string _Title = excelDataTable.Columns[1].ColumnName.ToString();
                string _Code = excelDataTable.Columns[0].ColumnName.ToString();
                string _Agency = excelDataTable.Columns[2].ColumnName.ToString();


                // Groups rows by the raw cell value, so any value that appears twice counts as a
                // duplicate. Two empty Agency cells, for example, trigger the Agency message
                // below.
                var _DuplicateCode = excelDataTable.AsEnumerable()
                                    .GroupBy(r => r[_Code])
                                    .Where(gr => gr.Count() > 1)
                                    .ToList();

                if (_DuplicateCode.Any())
                {
                    TempData["ErrorMessage"] = "Duplicate Code found in sheet";
                    IsErrorMsg = true;
                }
                var _DuplicateTitle = excelDataTable.AsEnumerable()
                                    .GroupBy(r => r[_Title])
                                    .Where(gr => gr.Count() > 1)
                                    .ToList();

                if (_DuplicateTitle.Any())
                {
                    // TempData values are objects, so += joins strings here. When there was no
                    // Code duplicate the entry is null, and the text then starts with a newline.
                    TempData["ErrorMessage"] += Environment.NewLine + "Duplicate Title found in sheet";
                    IsErrorMsg = true;
                }



                var _DuplicateAgency = excelDataTable.AsEnumerable()
                                  .GroupBy(r => r[_Agency])
                                  .Where(gr => gr.Count() > 1)
                                  .ToList();

                if (_DuplicateAgency.Any())
                {
                    TempData["ErrorMessage"] += Environment.NewLine + "Duplicate Agency found in sheet";
                    IsErrorMsg = true;
                }

                // Each row becomes one self-closing element. For example, C1, Lunch, Acme with
                // store location 5 gives <ImportCanteen Code = 'C1' Title = 'Lunch' AgencyName =
                // 'Acme' Storelocationid = '5' />.
                StrXmlDoc.Append("<Table>\r\n");
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataTable dtsData = ds.Tables[0];
                    if (dtsData != null)
                    {
                        foreach (DataRow dr in dtsData.Rows)
                        {
                            #region Code Validation  
                            StrXmlDoc.Append("<" + RootNode + " ");
                            // A blank Code leaves the attribute out of the element and adds a
                            // message for that line number.
                            if (dr[0].ToString().Trim() != "" && dr[0].ToString().Trim() != null)
                            {
                                // Apostrophes are removed from Code before ReplaceSpecialChar, so
                                // O'Neil is written as ONeil.
                                StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[0].ToString().Trim().Replace("'", "")) + "' ");
                            }
                            else
                            {
                                if (Validation != "" && Validation != null)
                                    Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Code Cannot be blank.";
                                else
                                    Validation = " Line No  " + rowCnt.ToString() + " Code Cannot be blank.";
                            }
                            try
                            {
                                // Doubling apostrophes escapes them inside the Select filter. When
                                // no row matches, [0] throws, and the catch below only logs it, so
                                // an unknown code adds no message here. A DataTable compares
                                // strings case-insensitively by default.
                                _ConCode = dtStoreLocation.Tables[0].Select("Code = '" + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                                // A match found in the store-location data means the code is
                                // already present, so the line gets an "Already exists" message.
                                if (_ConCode.ToUpper().Trim() == dr[0].ToString().Trim().ToUpper())
                                {
                                    if (Validation != null && Validation != "")
                                        Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " " + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    else
                                        Validation = " Line No  " + rowCnt.ToString() + "  " + dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                            }

                            #endregion Code Validation

                            #region Title Validation


                            if (dr[1].ToString().Trim() != null && dr[1].ToString().Trim() != "")
                            {
                                // Apostrophes are doubled and then turned into #39; by
                                // ReplaceSpecialChar, so O'Neil is written as O#39;#39;Neil.
                                StrXmlDoc.Append("Title = '" + ReplaceSpecialChar(dr[1].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "' ");
                            }
                            else
                            {
                                if (Validation != null && Validation != "")
                                    Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Title Cannot be blank.";
                                else
                                    Validation = " Line No  " + rowCnt.ToString() + " Title Cannot be blank.";
                            }
                            try
                            {
                                // The value is upper-cased before the lookup, which still matches
                                // because the comparison ignores case. ItemArray[1] relies on
                                // Title being the second column of the store-location result.
                                _ConTile = dtStoreLocation.Tables[0].Select("Title = '" + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[1].ToString();

                                // The message built below repeats the Title in upper case.
                                if (_ConTile.ToUpper().Trim() == dr[1].ToString().Trim().ToUpper().Trim())
                                {
                                    if (Validation != null && Validation != "")
                                        Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " " + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    else
                                        Validation = " Line No  " + rowCnt.ToString() + "  " + dr[1].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                            }
                            #endregion Title Validation

                            #region Agency Validation


                            if (dr[2].ToString().Trim() != null && dr[2].ToString().Trim() != "")
                            {
                                StrXmlDoc.Append("AgencyName = '" + ReplaceSpecialChar(dr[2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "' ");
                            }
                            else
                            {
                                if (Validation != null && Validation != "")
                                    Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Agency Name Cannot be blank.";
                                else
                                    Validation = " Line No  " + rowCnt.ToString() + " Agency Name Cannot be blank.";
                            }
                            try
                            {
                                // ItemArray[2] relies on AgencyName being the third column of the
                                // store-location result. A missing match throws and is only
                                // logged.
                                _CoAgency = dtStoreLocation.Tables[0].Select("AgencyName = '" + dr[2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[2].ToString();

                                if (_CoAgency.ToUpper().Trim() == dr[2].ToString().Trim().ToUpper())
                                {
                                    if (Validation != null && Validation != "")
                                        Validation = Validation + Environment.NewLine + " Line No  " + rowCnt.ToString() + " " + dr[2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                    else
                                        Validation = " Line No  " + rowCnt.ToString() + "  " + dr[2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "  Already exists.";
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                            }
                            #endregion Agency Name Validation

                            // Every element gets the session's StoreLocationId, whatever the sheet
                            // holds.
                            StrXmlDoc.Append("Storelocationid = '" + SecuritySession.UserProfile.StoreLocationId + "' ");
                            StrXmlDoc.Append("/>\r\n");
                            RecordNo = rowCnt;
                            rowCnt++;
                        }
                    }
                }

                #endregion
                StrXmlDoc.Append("</Table>");

                // A sheet is valid only when it produced no line messages and no duplicates.
                // Validation is cleared on both paths, so the next validation starts empty.
                if (Validation == null && !IsErrorMsg)
                {
                    TempData["Message"] = "Valid Sheet";
                    flag = true;
                    Validation = null;
                }
                else
                {
                    // Line messages take priority. When there are none, Peek keeps the duplicate
                    // message already stored without marking it for deletion. The XML is still
                    // returned, and flag = false keeps it from being imported.
                    TempData["ErrorMessage"] = Validation ?? TempData.Peek("ErrorMessage");
                    flag = false;
                    Validation = null;
                }

                return StrXmlDoc.ToString();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Any failure while building the XML leaves nothing stored for a later import.
                TempData["ErrorMessage"] = "Invalid Sheet";
                MainDS = null;
                MainXmlString = null;
                return "";
            }
        }
        #endregion

        #region Event -OnPostImportAsync
        /// <summary>
        /// OnPostImportAsync  
        /// </summary>
        /// <returns>
        /// IActionResult  
        /// </returns>
        public async Task<IActionResult> OnPostImportAsync()
        {
            try
            {
                // Reads the sheet stored by the validate post. If OnGet has cleared it while flag
                // is still true, the checks below throw and end in the catch block.
                var dtsData = MainDS;
                if (flag)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportCanteen, "Import", 0, "");

                    // Import starts only when the posted ValidateList is empty and the stored
                    // sheet has rows.
                    if (ValidateList.Count == 0 && dtsData.Tables.Count > 0 && dtsData.Tables[0].Rows.Count > 0 && flag)
                    {

                        // Fills ValidateList and TempData. The check that follows looks at
                        // Validation, MainXmlString, MainDS and IsErrorMsg.
                        await LoadDatasFromExcel(dtsData);

                        if (Validation == null && !string.IsNullOrEmpty(MainXmlString) && MainDS != null && !IsErrorMsg)
                        {

                            // Once the upload has run, the static state is cleared so the same
                            // sheet is not imported twice.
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
                    // flag is false, either because no sheet was validated or because the last
                    // validation failed.
                    TempData["ErrorMessage"] = "Please Validate file";
                }
            }
            catch (Exception ex)
            {
                // A failure also clears flag, so the user has to validate again.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }
            return Page();
        }

        #endregion

        #region Event - UploadString
        /// <summary>
        ///UploadString  
        /// </summary>
        /// <returns>
        /// Task  
        /// </returns>  
        private async Task UploadString(string StrXmlDoc, DataSet objDs)
        {
            // Gets its result from ImportCanteen. A status of -101 leaves the static state in
            // place, and any other status counts as success.
            try
            {
                String _Action = "";
                DataTable dtImport = objDs.Tables[0];
                // An empty XML string, as GetXmlString returns after a header mismatch, makes this
                // method do nothing.
                if (StrXmlDoc.Length > 0)
                {
                    // Any remaining Validation text switches the action to "Validate", which skips
                    // the database call.
                    if (Validation == null || Validation == "")
                    {
                        _Action = "1";
                    }
                    else
                    {
                        _Action = "Validate";
                    }
                    if (_Action == "1")
                    {
                        // Sends the whole sheet as one XML string, together with the org and user
                        // ids from the session.
                        StatusInfo objResStatus = await _importCanteenDB.ImportCanteen(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);
                        if (Convert.ToInt32(objResStatus.StatusId) != -101)
                        {
                            _dtAssetObj = dtImport;
                            // This audit entry uses the fixed screen id 20418 rather than the
                            // ImportCanteen screen constant.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20418, "Import", 0, "");
                            // Both figures come from the same row count, so they always match.
                            TotalNoImport = " List- Total Record of Rows " + dtImport.Rows.Count.ToString() + "  ,  Total No Records Import - " + dtImport.Rows.Count.ToString();
                            TempData["Message"] = "Canteen Successfully imported into system";
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                    }
                    // Runs on every path where the XML was not empty. After a successful import
                    // Validation is null, so the ErrorMessage entry is set to null.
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

        #endregion

        #region ReplaceSpecialChar
        /// <summary>
        /// ReplaceSpecialChar
        /// </summary>
        /// <param name="str"></param >
        /// <returns>
        /// String
        /// </returns>
        private string ReplaceSpecialChar(string str)
        {

            // Turns characters that could break an XML attribute or a DataTable.Select quote into
            // #-prefixed text. For example, A&B<'C'> becomes A#amp;B#lt;#39;C#39;#gt;. A null
            // input throws.
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        #endregion
        #region Event - PastToGridView
        /// <summary>
        /// PastToGridView  
        /// </summary>
        /// <param name="copiedContent"></param >
        /// <returns>
        /// DataSet  
        /// </returns>
        private static DataSet PastToGridView(string copiedContent)
        {
            // Static, so the catch below can only reset static fields.
            DataTable dtResults = new DataTable();
            DataSet ds = new DataSet();
            try
            {
                #region  set Header
                int i = 0;

                // Only the first line is read for headers, since i is bumped after it. Empty
                // header cells are skipped, and an empty first line leaves the table with no
                // columns.
                foreach (string rows in copiedContent.Split('\n'))
                {
                    if (i == 0)
                    {
                        if (!string.IsNullOrEmpty(rows))
                        {
                            int j = 0;
                            foreach (string cell in rows.Split('\t'))

                                if (!string.IsNullOrEmpty(cell))
                                {
                                    dtResults.Columns.Add(cell);
                                    j++;
                                }
                        }
                        i++;
                    }
                }
                #endregion

                #region  set Row
                int idx = 0;
                // Lines after the first become rows, with cells placed by position. A line with
                // fewer cells leaves the rest as DBNull, which later reads as "". An empty line,
                // such as the one after a final '\n', is skipped.
                foreach (string rows in copiedContent.Split('\n'))
                {
                    if (idx > 0)
                    {
                        if (!string.IsNullOrEmpty(rows))
                        {
                            dtResults.Rows.Add();
                            int j = 0;
                            foreach (string cell in rows.Split('\t'))
                            {
                                // A cell beyond the header count throws. For example, header
                                // "Code\t\tAgency" gives two columns, and a three-cell row then
                                // fails at index 2, so the table is never added to the set.
                                dtResults.Rows[dtResults.Rows.Count - 1][j] = cell;
                                j++;
                            }
                        }
                    }
                    idx = idx + 1;
                }
                ds.Tables.Add(dtResults);
                #endregion
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                MainDS = null;
                MainXmlString = null;
            }
            return ds;
        }

        #endregion
        /// <summary>
        /// One failing row from LoadDatasFromExcel. Only the fields of columns that failed are
        /// filled, and ErrorMessage joins all of the row's messages.
        /// </summary>
        public class GetValidateList
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string Agency { get; set; }
            public string ErrorMessage { get; internal set; }
        }
    }
}
