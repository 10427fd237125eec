using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportLocation
{
    /// <summary>
    /// Master page for Location import from Excel Sheet.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// XML string to form import SP Import Child Location from Temp Table.
        /// </summary>
        public static string MainXmlString = null;
        /// <summary>
        /// Set true at the end of GetXmlString when no row carries a message and no in-sheet
        /// duplicate was found, and false otherwise. OnPostImportAsync only imports while it is
        /// true, and clears it after a successful import or on an error. Being static, the value is
        /// shared by every instance of this page model, which is what lets it survive from the
        /// validate request to the import request.
        /// </summary>
        public static bool flag;
        public readonly string StorageConnection;

        /// <summary>
        /// Read once in the constructor from the user configuration key Utility.UploadConfiguration
        /// through ConfigurationHelper, then converted with ToString.
        /// </summary>
        public readonly string UploadConfiguration;
        /// <summary>
        /// Replaced in the constructor by the result of getconnectionstring(configuration), so
        /// every database helper built in this class uses that value rather than the injected
        /// options.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Set by GetXmlString to the Validation text of the last row processed, and set again
        /// after the loop when the sheet fails.
        /// </summary>
        [BindProperty]
        /// <summary>
        /// Error Message.
        /// </summary>
        public string ErrorMessage { get; set; }
        [BindProperty]
        /// <summary>
        /// Id.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Flag to check error on importing data to the system.
        /// </summary>
        public bool IsErrorMsg { get; private set; }
        /// <summary>
        /// Flag to check error on importing data to the system for Title.
        /// </summary>
        public bool IsErrorMsgTitle { get; private set; }
        /// <summary>
        /// Flag to check error on importing data to the system for Code.
        /// </summary>
        public bool IsErrorMsgCode { get; private set; }
        /// <summary>
        /// Flag to check error on importing data to the system for Title Blank.
        /// </summary>
        public bool IsErrorMsgTitleBlank { get; private set; }
        /// <summary>
        /// Flag to check error on importing data to the system for Code Blank.
        /// </summary>
        public bool IsErrorMsgCodeBlank { get; private set; }
        /// <summary>
        /// The raw pasted sheet: lines are separated by a line feed and cells by a tab, and
        /// PastToGridView takes the first line as column headers. When it is null or empty,
        /// OnPostValidateAsync only reports "Please import a file first".
        /// </summary>
        [BindProperty]
        /// <summary>
        /// Template for Validation.
        /// </summary>
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// One entry per sheet row, holding its key fields and its own messages, filled by
        /// GetXmlString so the page can show which rows failed. OnPostImportAsync refills it from
        /// the static ValidatedList before returning the page.
        /// </summary>
        [BindProperty]
        /// <summary>
        /// List of row data to be used for validate template.
        /// </summary>
        public List<GetValidateList> ValidateList { get; set; }
        /// <summary>
        /// Static reference to the same list assigned to ValidateList, kept so a later request,
        /// such as the import post, can show the rows checked in the validate post.
        /// </summary>
        public static List<GetValidateList> ValidatedList { get; set; }


        [BindProperty]
        /// <summary>
        /// DataTable to get Location Details from temp table.
        /// </summary>
        public DataTable _dtAssetObj { get; private set; }

        /// <summary>
        /// Static count of rows walked by the last GetXmlString run. UploadString compares it with
        /// the DataSet row count to decide whether to show the TotalNoImport summary.
        /// </summary>
        public static int RecordNo { get; private set; }
        /// <summary>
        /// Left empty unless UploadString imports and the processed count in RecordNo equals the
        /// sheet's row count; for example, 40 rows and a RecordNo of 40 give " List- Total Record
        /// of Rows 40  ,  Total No Records Import - 40".
        /// </summary>
        [BindProperty]
        /// <summary>
        /// Total No of location successfully imported.
        /// </summary>
        public string TotalNoImport { get; private set; }
        /// <summary>
        /// Validation.
        /// </summary>
        public string Validation { get; private set; }
        /// <summary>
        ///  screen Name for Import Location
        /// </summary>
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Computed in the constructor as true only when the organisation is licensed for locations
        /// and CheckLocationMasterLimit already returns "-104", the code that OnPostImportAsync
        /// pairs with the limit-exceeded warning. Being a bound property, a value posted with the
        /// form replaces it on POST requests.
        /// </summary>
        [BindProperty]
        public bool IsLicencedLocation { get; set; }
        /// <summary>
        /// Kept for WebRootPath, which locates the per-organisation Location.xls removed in the
        /// constructor.
        /// </summary>
        private readonly IWebHostEnvironment environment;


        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="_strConnectionString"></param>
        /// <param name="httpContextAccessor"></param>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IWebHostEnvironment _environment, IConfiguration configuration, IOptions<AppSettings> appSetting) : base(httpContextAccessor, _strConnectionString)
        {
            // A page model is created for every request to this page, GET or POST, so each step
            // below, including the file delete and two database calls, repeats for each one.
            strConnectionString = getconnectionstring(configuration);
            // The screen title is looked up by the Import Location screen id, using the connection
            // options just resolved, so this line must follow the assignment above.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportLocation, strConnectionString);
            environment = _environment;

            // Read straight from IConfiguration; a missing appSettings:StorageConnection key gives
            // null.
            StorageConnection = configuration["appSettings:StorageConnection"];
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")
                .ToString();

            // Removes any Location.xls left in the organisation's folder under the web root's
            // Content directory, where the folder is named by the current OrgId.
            if (System.IO.File.Exists(environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Location.xls"))
                System.IO.File.Delete(environment.WebRootPath + "/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/Location.xls");

            // The async helpers are waited on with Result because a constructor cannot await.
            // GetLicensedLocation itself returns false on any error.
            IsLicencedLocation = GetLicensedLocation().Result;
            LocationMasterDB LocationDBObj = new LocationMasterDB(strConnectionString);

            // CheckLocationMasterLimit returns a string code; only the exact value "-104" is
            // compared, here and in the import path.
            string LocationLimit = LocationDBObj.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId).Result;
            // Both conditions must hold. A licensed organisation whose limit call returns "-104"
            // keeps true; a licensed one with any other code, or an unlicensed one, gets false,
            // which lets OnPostImportAsync skip its own limit check.
            if (LocationLimit == "-104" && IsLicencedLocation == true)
            {
                IsLicencedLocation = true;
            }
            else
            {
                IsLicencedLocation = false;
            }
        }

        /// <summary>
        /// Connection String Object to establish connection.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                // Each read of this property builds a new clConn, so CheckDuplication creates
                // three of them per query, one for the call and one for each parameter.
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Business layer object for Exports
        /// </summary>
        public ImportLocationDB _ImportLocationDB
        {
            get
            {
                // A new ImportLocationDB is created on every read; UploadString reads it once per
                // import.
                return new ImportLocationDB(strConnectionString);
            }
        }
        /// <summary>
        /// Object of the CommonMethods class to call the common methods.
        /// </summary>
        public ExportToExcelCommon _ExportToExcelCommon
        {
            get
            {
                // Also built fresh on each read, from the same connection options.
                return new ExportToExcelCommon(strConnectionString);
            }
        }

        /// <summary>
        /// Security
        /// </summary>
        public SecurityDB SecurityServiceClient
        {
            // Built fresh on each read; GetLicensedLocation uses it for the system configuration
            // query.
            get { return new SecurityDB(strConnectionString); }
        }


        /// <summary>
        /// On Get Command
        /// </summary>
        public void OnGet()
        {
            // Clears both TempData messages so that a message left from an earlier post does not
            // appear on a fresh visit.
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
            // Resets the static sheet and XML so an import post cannot reuse data parsed before
            // this visit; flag and ValidatedList are not touched here.
            MainDS = null;
            MainXmlString = null;
        }

        public async Task<bool> GetLicensedLocation()
        {
            // Defaults to false, which is also what the caller sees when the query fails or
            // returns no usable row.
            bool IsLicencedLocation = false;

            try
            {
                // The organisation id passes through CheckNullInt before the system configuration
                // query runs.
                DataSet dsres = await SecurityServiceClient.GetSystemConfiguration(CheckNullInt(SecuritySession.UserProfile.OrgId));
                if (CheckDsIsNull(dsres))
                {
                    // Only the first row of the first table is read. Convert.ToBoolean accepts
                    // only "True" or "False", in any case, so a stored "1" throws FormatException,
                    // is logged below, and yields false.
                    IsLicencedLocation = Convert.ToBoolean(dsres.Tables[0].Rows[0]["IsLicencedLocation"].ToString());
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, so callers cannot tell a failure from an
                // unlicensed organisation.
                Log.Error(ex, ex.Message);
            }

            return IsLicencedLocation;

        }
        /// <summary>
        /// On post validate button. 
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostValidateAsync()
        {
            try
            {
                // Any non-empty paste is parsed; an empty one falls through to "Please import a
                // file first".
                if (!string.IsNullOrEmpty(ValidateTemplate))
                {

                    // PastToGridView returns a DataSet with no tables when parsing throws, because
                    // it adds the table only after both passes finish.
                    MainDS = PastToGridView(ValidateTemplate);

                    if (MainDS == null)
                    {
                        TempData["ErrorMessage"] = "Invalid Sheet";
                    }
                    // Any error message already present in TempData sends the page back here
                    // without further checks.
                    if (TempData["ErrorMessage"] != null)
                    {
                        return Page();
                    }

                    // Reached with a non-null DataSet. When it has no tables, Tables[0] below
                    // throws and the catch reports "Error on loading data".
                    if (MainDS != null || MainDS.Tables.Count == 0)
                    {
                        // A header line with no data lines gives zero rows and the "Sheet is
                        // Empty" message.
                        if (MainDS.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "Sheet is Empty";
                            return Page();
                        }
                        if (MainDS.Tables[0].Rows.Count > 0)
                        {
                            // At most 100 data rows are checked; a sheet of 101 rows only gets the
                            // limit message and no XML is built.
                            if (MainDS.Tables[0].Rows.Count <= 100)
                            {
                                string valdata = await BindLocationDataValid(MainDS);

                                // The XML is stored even when the sheet fails its checks; whether
                                // it may be imported is decided by the static flag that
                                // GetXmlString sets. BindLocationDataValid returns an empty string
                                // if checking throws.
                                MainXmlString = valdata;

                            }
                            else
                            {
                                TempData["ErrorMessage"] = "You can not import more then 100 Location";
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Invalid Sheet";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "Please import a file first";
                    }
                }
                else
                {
                    TempData["ErrorMessage"] = "Please import a file first";
                }
            }
            catch (Exception ex)
            {
                // Any exception in parsing or checking clears the shared sheet and XML, so the
                // import post finds nothing to import.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }
            return Page();
        }
        /// <summary>
        /// Method used to return the XmlStrig after validate.
        /// </summary>
        /// <param name="FromCPDataSet"></param>
        /// <returns></returns>
        public async Task<string> BindLocationDataValid(DataSet FromCPDataSet)
        {

            string strXML = string.Empty;
            try
            {
                string DupMsg = string.Empty;

                // Only the first table of the DataSet is read.
                DataTable dt = FromCPDataSet.Tables[0];
                DataSet objDs = FromCPDataSet;
                DataSet Ds = FromCPDataSet;
                /*Make Xml from excel file for import*/
                strXML = await GetXmlString(dt);
                // flag is read after GetXmlString returns, so this message reflects the sheet just
                // checked; GetXmlString sets the same message itself on a pass.
                if (flag) TempData["Message"] = "Valid Sheet";
            }
            catch (Exception ex)
            {
                /*Error Occures If Columns Not Found */
                Log.Error(ex, ex.Message);
                // A sheet with fewer than 35 columns ends here, since GetXmlString reads cells 0
                // to 34 by position and a missing cell throws. The method then returns an empty
                // string.
                TempData["ErrorMessage"] = "Error on Import Location";
            }

            return strXML;
        }

        private async Task<string> GetXmlString(DataTable dt)
        {
            string userid = SecuritySession.UserProfile.UserId.ToString();
            StringBuilder StrXmlDoc = new StringBuilder();
            // Every written value passes through this object's ReplaceXMLSymbols after the text
            // replacements below.
            XMLConversion XmlConversionservice = new XMLConversion();
            int rowCnt = 1;
            // Every row becomes one element with this name, with its fields written as
            // single-quoted attributes.
            var RootNode = "ImportLocation";
            // The document is "<Table>", then one "<ImportLocation .../>" line per sheet row, then
            // "</Table>". A null table gives just the opening and closing tags.
            StrXmlDoc.Append("<Table>\r\n"); //Start XMLdata 
            if (dt != null)
            {

                int length = 0;
                int nTemp = 1;
                int temp = 0;

                string HeaderCode = dt.Columns[0].ToString();
                List<GetValidateList> _listobjlist = new List<GetValidateList>();

                foreach (DataRow row in dt.Rows)
                {
                    // Validation is cleared at the start of every row, so after the loop it holds
                    // only the last row's messages; each row's own text is kept in its list entry.
                    Validation = "";
                    nTemp = nTemp + 1;
                    temp = temp + 1;
                    var _listobj = new GetValidateList();
                    // Attributes are appended one by one after this opening, each followed by a
                    // space, and the element is closed after the last field.
                    StrXmlDoc.Append("<" + RootNode + " ");

                    //Checking Code
                    if (row[0].ToString().Trim().ToString().Trim().Length > 0 && row[0].ToString().Trim() != "")
                    {
                        // Code and Title are trimmed, "&#160;" text and non-breaking spaces become
                        // plain spaces, and each single quote is doubled before ReplaceXMLSymbols
                        // runs; for example, " O'Hara " becomes "O''Hara". A blank Code adds no
                        // Code attribute at all, unlike the optional fields below, which get an
                        // empty one.
                        StrXmlDoc.Append("Code = '" + XmlConversionservice.ReplaceXMLSymbols(row[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "' ");
                        // The list entry keeps the trimmed cell text, without the doubled quotes,
                        // for display.
                        _listobj.Code = row[0].ToString().Trim();
                    }
                    else
                    {
                        // Messages for one row are joined with a new line, and each names the
                        // sheet line from nTemp; for example, " Line No  3  Code Cannot be
                        // blank.".
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + Environment.NewLine + " Line No  " + nTemp +
                                         "  Code Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + nTemp + "  Code Cannot be blank.";
                        }
                        // Once a blank Code is seen, this property stays true for the rest of the
                        // rows in this request, so the in-sheet duplicate scan below is skipped
                        // for every later row.
                        IsErrorMsgCodeBlank = true;
                    }
                    //Checking Title
                    if (row[1].ToString().Trim().ToString().Trim().Length > 0 && row[1].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("Title = '" + XmlConversionservice.ReplaceXMLSymbols(row[1].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''")) + "' ");
                        _listobj.Title = row[1].ToString().Trim();
                    }
                    else
                    {
                        if (Validation != null && Validation != "")
                        {
                            Validation = Validation + Environment.NewLine + " Line No  " + nTemp +
                                         " Title Cannot be blank.";
                        }
                        else
                        {
                            Validation = " Line No  " + nTemp + " Title Cannot be blank.";
                        }
                        // Set like the Code flag, and not cleared for later rows.
                        IsErrorMsgTitleBlank = true;
                    }
                    //Checking Duplicates in file
                    if (!IsErrorMsgCodeBlank)
                    {
                        // The scan covers the whole table, not just the current row, so it runs
                        // again for each row and gives the same answer each time. Column 0 is
                        // taken as Code and column 1 as Title by position, whatever their header
                        // text.
                        var data = dt;

                        string _Title = data.Columns[1].ColumnName.ToString();
                        string _Code = data.Columns[0].ColumnName.ToString();
                        // Cells are grouped by exact value, so "A1", "a1" and "A1 " with a
                        // trailing space are three different codes here.
                        var duplicates = data.AsEnumerable().GroupBy(r => r[_Code]).Where(gr => gr.Count() > 1).ToList();
                        if (duplicates.Any())
                        {
                            IsErrorMsgCode = true;
                            // A duplicate Code sets IsErrorMsg, which alone makes the sheet fail
                            // at the end and blocks the import. The message goes to TempData
                            // rather than to any row.
                            TempData["ErrorMessage"] = "Duplicate Code found in sheet";
                            IsErrorMsg = true;
                        }

                        var duplicatesTitle = data.AsEnumerable().GroupBy(r => r[_Title]).Where(gr => gr.Count() > 1).ToList();

                        if (duplicatesTitle.Any())
                        {
                            IsErrorMsgTitle = true;
                            // Appended to whatever TempData holds, so with no duplicate Code the
                            // message starts with a new line.
                            TempData["ErrorMessage"] = TempData["ErrorMessage"] + Environment.NewLine + "Duplicate Title found in sheet";
                            IsErrorMsg = true;

                        }
                    }
                    // While no in-sheet Code duplicate has been found, a non-empty Code is looked
                    // up in the database for the current organisation.
                    if (!IsErrorMsgCode || (IsErrorMsgCode == false && IsErrorMsgCodeBlank == false))
                    {
                        if (!string.IsNullOrEmpty(_listobj.Code))
                        {
                            // This local flag hides the static field of the same name only inside
                            // this block. A result of 101 means no existing row matched.
                            int flag = await CheckDuplication(_listobj.Code, "");
                            // Any other result counts as a clash: 1 for a match, and also -1 when
                            // the query failed, so a database error marks the row too.
                            if (flag != 101)
                            {
                                if (Validation != null && Validation != "")
                                {
                                    Validation = Validation + Environment.NewLine + " Line No  " + nTemp + " Dulicate code found in sheet";
                                }
                                else
                                {
                                    Validation = " Line No  " + nTemp + " Dulicate code found in sheet";
                                }
                            }
                        }
                    }
                    // The same lookup for Title, skipped once an in-sheet Title duplicate has been
                    // found. CheckDuplication is called with an empty Code, so it queries by
                    // Title.
                    if (!IsErrorMsgTitle || (IsErrorMsgTitle == false && IsErrorMsgTitleBlank == false))
                    {
                        if (!string.IsNullOrEmpty(_listobj.Title))
                        {
                            int Titleflag = await CheckDuplication("", _listobj.Title);
                            if (Titleflag != 101)
                            {
                                if (Validation != null && Validation != "")
                                {
                                    Validation = Validation + Environment.NewLine + " Line No  " + nTemp + " Dulicate title found in sheet";
                                }
                                else
                                {
                                    Validation = " Line No  " + nTemp + " Dulicate title found in sheet";
                                }
                            }
                        }
                    }
                    //Checking StreetOne
                    if (row[2].ToString().Trim().ToString().Trim().Length > 0 && row[2].ToString().Trim() != "")
                    {
                        // Optional address fields drop single quotes instead of doubling them; for
                        // example, "St John's Rd" becomes "St Johns Rd". A blank cell still writes
                        // the attribute with an empty value.
                        StrXmlDoc.Append("StreetOne = '" + XmlConversionservice.ReplaceXMLSymbols(row[2].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("StreetOne = '' ");
                    }
                    //Checking StreetTwo
                    if (row[3].ToString().Trim().ToString().Trim().Length > 0 && row[3].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("StreetTwo = '" + XmlConversionservice.ReplaceXMLSymbols(row[3].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("StreetTwo = '' ");
                    }
                    //Checking StreetThree
                    if (row[4].ToString().Trim().ToString().Trim().Length > 0 && row[4].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("StreetThree = '" + XmlConversionservice.ReplaceXMLSymbols(row[4].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("StreetThree = '' ");
                    }
                    //Checking CityName
                    if (row[5].ToString().Trim().ToString().Trim().Length > 0 && row[5].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("CityName = '" + XmlConversionservice.ReplaceXMLSymbols(row[5].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                        // City is optional: a blank cell writes an empty attribute and adds no
                        // message. A filled cell is also copied to the list entry for display.
                        _listobj.CityName = row[5].ToString().Trim();
                    }
                    else
                    {
                        StrXmlDoc.Append("CityName = '' ");
                    }
                    //Checking State Name
                    if (row[6].ToString().Trim().ToString().Trim().Length > 0 && row[6].ToString().Trim() != "")
                    {
                        // State and Country are required. A blank cell adds a message and writes
                        // no attribute at all, so the element lacks StateName or CountryName.
                        StrXmlDoc.Append("StateName = '" + XmlConversionservice.ReplaceXMLSymbols(row[6].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                        _listobj.StateName = row[6].ToString().Trim();
                    }
                    else if (Validation != null && Validation != "")
                    {
                        Validation = Validation + Environment.NewLine + " Line No  " + nTemp + " State Name Cannot be blank.";
                    }
                    else
                    {
                        Validation = " Line No  " + nTemp + " State Name Cannot be blank.";
                    }

                    //Checking CountryName
                    if (row[7].ToString().Trim().ToString().Trim().Length > 0 && row[7].ToString().Trim() != "")
                    {
                        // Country is upper-cased after trimming; for example, "france " is written
                        // as "FRANCE". The list entry keeps the original casing.
                        StrXmlDoc.Append("CountryName = '" + XmlConversionservice.ReplaceXMLSymbols(row[7].ToString().Trim().ToUpper().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                        _listobj.CountryName = row[7].ToString().Trim();
                    }
                    else if (Validation != null && Validation != "")
                    {
                        Validation = Validation + Environment.NewLine + " Line No  " + nTemp + " Country Name Cannot be blank.";
                    }
                    else
                    {
                        Validation = " Line No  " + nTemp + " Country Name Cannot be blank.";

                    }

                    //Checking ZipCode
                    if (row[8].ToString().Trim().ToString().Trim().Length > 0 && row[8].ToString().Trim() != "")
                    {
                        // ZipCode is optional but, like City, is also copied to the list entry for
                        // display.
                        StrXmlDoc.Append("ZipCode = '" + XmlConversionservice.ReplaceXMLSymbols(row[8].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                        _listobj.ZipCode = row[8].ToString().Trim();
                    }
                    else
                    {
                        StrXmlDoc.Append("ZipCode = '' ");
                    }
                    //Checking PhoneNo
                    if (row[9].ToString().Trim().ToString().Trim().Length > 0 && row[9].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("PhoneNo = '" + XmlConversionservice.ReplaceXMLSymbols(row[9].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("PhoneNo = '' ");
                    }
                    //Checking FaxNo
                    if (row[10].ToString().Trim().ToString().Trim().Length > 0 && row[10].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("FaxNo = '" + XmlConversionservice.ReplaceXMLSymbols(row[10].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("FaxNo = '' ");
                    }
                    if (row[11].ToString().Trim().ToString().Trim().Length > 0 && row[11].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NameOfOccupier = '" + XmlConversionservice.ReplaceXMLSymbols(row[11].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NameOfOccupier = '' ");
                    }

                    if (row[12].ToString().Trim().ToString().Trim().Length > 0 && row[12].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("AddressOfOccupier = '" + XmlConversionservice.ReplaceXMLSymbols(row[12].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("AddressOfOccupier = '' ");
                    }
                    //Checking SmallAddress1
                    if (row[13].ToString().Trim().ToString().Trim().Length > 0 && row[13].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("SmallAddress1 = '" + XmlConversionservice.ReplaceXMLSymbols(row[13].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("SmallAddress1 = '' ");
                    }
                    if (row[14].ToString().Trim().ToString().Trim().Length > 0 && row[14].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("SmallAddress2 = '" + XmlConversionservice.ReplaceXMLSymbols(row[14].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("SmallAddress2 = '' ");
                    }
                    if (row[15].ToString().Trim().ToString().Trim().Length > 0 && row[15].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("RegistrationNumber = '" + XmlConversionservice.ReplaceXMLSymbols(row[15].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("RegistrationNumber = '' ");
                    }
                    if (row[16].ToString().Trim().ToString().Trim().Length > 0 && row[16].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("LicenceNumber = '" + XmlConversionservice.ReplaceXMLSymbols(row[16].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("LicenceNumber = '' ");
                    }
                    if (row[17].ToString().Trim().ToString().Trim().Length > 0 && row[17].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("EsicNumber = '" + XmlConversionservice.ReplaceXMLSymbols(row[17].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("EsicNumber = '' ");
                    }
                    if (row[18].ToString().Trim().ToString().Trim().Length > 0 && row[18].ToString().Trim() != "")
                    {
                        // EsicAddress1 is the one optional field whose single quotes are neither
                        // removed nor doubled before ReplaceXMLSymbols.
                        StrXmlDoc.Append("EsicAddress1 = '" + XmlConversionservice.ReplaceXMLSymbols(row[18].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("EsicAddress1 = '' ");
                    }
                    if (row[19].ToString().Trim().ToString().Trim().Length > 0 && row[19].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("EsicAddress2 = '" + XmlConversionservice.ReplaceXMLSymbols(row[19].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("EsicAddress2 = '' ");
                    }
                    if (row[20].ToString().Trim().ToString().Trim().Length > 0 && row[20].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NatureOfIndustry = '" + XmlConversionservice.ReplaceXMLSymbols(row[20].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NatureOfIndustry = '' ");
                    }
                    if (row[21].ToString().Trim().ToString().Trim().Length > 0 && row[21].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("ByProduct = '" + XmlConversionservice.ReplaceXMLSymbols(row[21].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("ByProduct = '' ");
                    }
                    if (row[22].ToString().Trim().ToString().Trim().Length > 0 && row[22].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("DangerousOperation = '" + XmlConversionservice.ReplaceXMLSymbols(row[22].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("DangerousOperation = '' ");
                    }
                    if (row[23].ToString().Trim().ToString().Trim().Length > 0 && row[23].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NatureOfTest = '" + XmlConversionservice.ReplaceXMLSymbols(row[23].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NatureOfTest = '' ");
                    }
                    if (row[24].ToString().Trim().ToString().Trim().Length > 0 && row[24].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NatureOfTestNonHazardous = '" + XmlConversionservice.ReplaceXMLSymbols(row[24].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NatureOfTestNonHazardous = '' ");
                    }
                    if (row[25].ToString().Trim().ToString().Trim().Length > 0 && row[25].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("RowMaterialUsed = '" + XmlConversionservice.ReplaceXMLSymbols(row[25].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("RowMaterialUsed = '' ");
                    }
                    if (row[26].ToString().Trim().ToString().Trim().Length > 0 && row[26].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("HazardousProcess = '" + XmlConversionservice.ReplaceXMLSymbols(row[26].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("HazardousProcess = '' ");
                    }
                    if (row[27].ToString().Trim().ToString().Trim().Length > 0 && row[27].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("Cmo = '" + XmlConversionservice.ReplaceXMLSymbols(row[27].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("Cmo = '' ");
                    }
                    if (row[28].ToString().Trim().ToString().Trim().Length > 0 && row[28].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NicNumber = '" + XmlConversionservice.ReplaceXMLSymbols(row[28].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NicNumber = '' ");
                    }
                    if (row[29].ToString().Trim().ToString().Trim().Length > 0 && row[29].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("LocationMainGroup = '" + XmlConversionservice.ReplaceXMLSymbols(row[29].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("LocationMainGroup = '' ");
                    }
                    if (row[30].ToString().Trim().ToString().Trim().Length > 0 && row[30].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("LocationSubGroup = '" + XmlConversionservice.ReplaceXMLSymbols(row[30].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("LocationSubGroup = '' ");
                    }
                    if (row[31].ToString().Trim().ToString().Trim().Length > 0 && row[31].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("NameOfOrganization = '" + XmlConversionservice.ReplaceXMLSymbols(row[31].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("NameOfOrganization = '' ");
                    }
                    if (row[32].ToString().Trim().ToString().Trim().Length > 0 && row[32].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("FormNo = '" + XmlConversionservice.ReplaceXMLSymbols(row[32].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("FormNo = '' ");
                    }
                    if (row[33].ToString().Trim().ToString().Trim().Length > 0 && row[33].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("FormDetail = '" + XmlConversionservice.ReplaceXMLSymbols(row[33].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("FormDetail = '' ");
                    }
                    if (row[34].ToString().Trim().ToString().Trim().Length > 0 && row[34].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("FormTitle = '" + XmlConversionservice.ReplaceXMLSymbols(row[34].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("FormTitle = '' ");
                    }
                    // The row's messages go to the bound ErrorMessage and to its own list entry;
                    // the list entry is what the final pass check reads.
                    ErrorMessage = Validation;
                    _listobj.ErrorMessage = Validation;
                    // The list is assigned to both the bound and the static property after each
                    // row, so both always refer to the same list, even if a later row throws.
                    _listobjlist.Add(_listobj);
                    ValidateList = _listobjlist;
                    ValidatedList = _listobjlist;
                    //--End of Record insertion  
                    StrXmlDoc.Append("/>\r\n");
                    rowCnt += 1;
                    // RecordNo ends as the number of rows walked; for example, 40 for a 40-row
                    // sheet. If the fifth row throws, it stays at 4.
                    RecordNo = temp;
                }

            }

            StrXmlDoc.Append("</Table>"); //End of XmlData  
            // Validation holds the last row's messages only, so every row's messages are checked.
            if ((Validation == null || Validation == "") && !IsErrorMsg && (ValidateList == null || ValidateList.All(v => string.IsNullOrEmpty(v.ErrorMessage))))
            {
                // The sheet passes only when no row has a message and no in-sheet duplicate set
                // IsErrorMsg. flag then allows the import post, and Validation is set to null.
                TempData["Message"] = "Valid Sheet";
                flag = true;
                Validation = null;
            }
            else { 
                ErrorMessage = Validation;
                // Any failure leaves flag false, so OnPostImportAsync skips the import until a
                // fresh validation passes.
                flag = false;
            }
            return StrXmlDoc.ToString();
        }

        /// <summary>
        /// On post import button.
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostImportAsync()
        {
            try
            {
                // The limit check runs only when the constructor found a licensed organisation
                // already at "-104". In that case, a fresh call returning "-104" stops the import
                // with a warning.
                if (IsLicencedLocation)
                {
                    LocationMasterDB LocationDBObj = new LocationMasterDB(strConnectionString);
                    string LocationLimit = await LocationDBObj.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                    if (LocationLimit == "-104")
                    {
                        TempData["WarningTitle"] = "Warning !";
                        TempData["WarningMessage"] = "Your extra user limit has been exceeded please contact your Administrator";
                        return Page();
                    }

                }
                // The sheet comes from the static MainDS left by the validate post, not from
                // anything in this request's form.
                DataSet ds = MainDS;
                /*Validation for data in excel connected to Description*/
                if (flag == true)
                {
                    if (ds != null && ds.Tables.Count != 0 && ds.Tables[0].Rows.Count > 0 && flag)
                    {
                        if (Validation == null)
                        {
                            // The XML string and the sheet must both be present, and the in-sheet
                            // duplicate flag must be clear, before uploading.
                            if (!string.IsNullOrEmpty(MainXmlString) && MainDS != null && IsErrorMsg == false)
                            {
                                // After the upload, the shared sheet, XML and flag are cleared, so
                                // the same validated sheet cannot be imported twice.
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
                            TempData["ErrorMessage"] = "Some Problem In Excel Data Please check Excel";
                        }

                    }
                    else
                    {
                        // With flag true but an empty or missing sheet, the user is asked to
                        // import again. With flag false nothing is done and the page is shown
                        // again as is.
                        TempData["ErrorMessage"] = "Please import a file first";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception clears the shared sheet, XML and flag, so a new validation is
                // needed.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }
            // The static list from the validate post is shown again, so row messages stay visible
            // after the import attempt.
            if (ValidatedList!=null)
            {
                ValidateList = ValidatedList;
            }
            
            return Page();
        }

        /// <summary>
        /// Method to check duplicate code entry in system.
        /// </summary>
        /// <param name="Code"></param>
        /// <param name="Title"></param>
        /// <returns></returns>
        public async Task<int> CheckDuplication(string Code, string Title)
        {
            // Returns 1 when a row matches, 101 when the query returns no row or was never run,
            // and -1 when the query itself throws.
            string sSQL = "";
            int ires = 1;
            DataSet dsCounting = new DataSet();
            try
            {
                // Code takes precedence: a non-empty Code queries by Code only; otherwise a
                // non-empty Title queries by Title. With both empty, no query runs.
                if (Code != "")
                {
                    // Values go in as SQL parameters, and the query is limited to the signed-in
                    // user's organisation, so only that organisation's locations count.
                    sSQL = "select 1 as Result from sCommon.tLocationMaster where OrgId=@rOrgId AND Code = @rCode";
                    dsCounting = await clConnObj.getDataSetAsync(sSQL, CommandType.Text
                    , new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code) });
                }
                else if (Title != "")
                {
                    sSQL = "select 1 as Result from sCommon.tLocationMaster where OrgId=@rOrgId AND Title = @rTitle";
                    dsCounting = await clConnObj.getDataSetAsync(sSQL, CommandType.Text
                    , new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()), clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, Title) });
                }
                try
                {
                    // Reading row 0 of table 0 throws when nothing matched, or when no query ran
                    // and the DataSet has no tables; the inner catch turns both cases into 101.
                    ires = Convert.ToInt32(dsCounting.Tables[0].Rows[0]["Result"].ToString());
                }
                catch
                {
                    ires = 101;
                }
            }
            catch (Exception ex)
            {
                // Errors from the query itself reach this outer catch and give -1, which the
                // callers treat like a match.
                ires = -1;
                Log.Error(ex, ex.Message);
            }
            return ires;
        }
        /// <summary>
        /// Method to call the business layer method to import the excel data into system of row data to be used for validate template.
        /// </summary>
        /// <param name="StrXmlDoc"></param>
        /// <param name="objDs"></param>
        /// <returns></returns>
        private async Task UploadString(string StrXmlDoc , DataSet objDs)
        {
            try
            {
                // str becomes "1" when Validation is empty, and the import runs. Otherwise it is
                // "Validate", and only the final TempData assignment happens.
                string str = "";
                StatusInfo objInfo = new StatusInfo();
                DataTable dt = objDs.Tables[0];
                LocationMasterDB MasterServiceClient = new LocationMasterDB(strConnectionString);
                if (StrXmlDoc.Length > 0)
                {
                    if (Validation == null || Validation == "")
                        str = "1";
                    else
                        str = "Validate";
                    if (str == "1")
                    {
                        // The whole XML for all rows goes to ImportLocation in one call, with the
                        // organisation and user ids; only a return value of 1 is treated as
                        // success.
                        int importResult =await _ImportLocationDB.ImportLocation(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);
                        if (importResult==1)
                        {
                            // Messages and the audit entry need a positive user id; otherwise
                            // "Error In Saving" is reported after ImportLocation has already run.
                            if (SecuritySession.UserProfile.UserId > 0)
                            {
                                // The limit is checked again after the insert, so a successful
                                // import can still end with the limit warning rather than the
                                // success message.
                                string LocationLimit = await MasterServiceClient.CheckLocationMasterLimit(SecuritySession.UserProfile.OrgId);
                                if (dt.Rows.Count == RecordNo)
                                    TotalNoImport = " List- Total Record of Rows " + dt.Rows.Count.ToString() + "  ,  Total No Records Import - " + RecordNo.ToString();
                                else
                                    TotalNoImport = "";

                                if (LocationLimit == "-104")
                                {
                                    TempData["WarningTitle"] = "Saved Successfully !";
                                    TempData["WarningMessage"] = "Your extra location limit has been exceeded please contact your Administrator";
                                }
                                else
                                {
                                    TempData["Message"] = "Location Successfully imported into system";
                                }
                                // One audit entry is written per import, under the Import Location
                                // screen id and the Import status.
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, BaseframeworkScreenId.Utilities.ImportLocation,
                            BaseFrameworkConstants.CommonStatus.Import, 0, "", 3, 2023, false, false);
                            }
                            else
                                TempData["ErrorMessage"] = "Error In Saving";
                            // The shared state is cleared only when ImportLocation returns 1; any
                            // other result keeps the validated sheet and flag for another attempt.
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                    }
                    // This assignment runs whenever the XML is non-empty, after the branches
                    // above, so TempData's error message ends up as the current Validation value,
                    // which is null on the normal path.
                    TempData["ErrorMessage"] = Validation;
                }


            }
            catch (Exception ex)
            {
                /*Call trace log error while error occurose*/
                Log.Error(ex, ex.Message);
                // An exception clears the shared sheet and XML but not flag; OnPostImportAsync
                // clears flag itself after UploadString returns.
                TempData["ErrorMessage"] = "Error In Saving";
                MainDS = null;
                MainXmlString = null;
            }

        }
        /// <summary>
        /// To populate the DataTable with data from the pasted content
        /// </summary>
        /// <param name="copiedContent">Copied content</param>
        /// <returns></returns>
        private static DataSet PastToGridView(string copiedContent)
        {


            // The output is one DataTable whose columns are all strings named after the header
            // cells, wrapped in a new DataSet.
            DataTable dt = new DataTable();
            DataSet finalDataset = new DataSet();
            try
            {
                int rowCount = 0;
                int rowCount2;
                // The first pass reads only the first line, the headers. Splitting on the line
                // feed alone leaves a carriage return at the end of the last cell of each line
                // when the text uses CRLF endings.
                foreach (string headerData in copiedContent.Split('\n'))
                {
                    if (rowCount == 0)
                    {

                        // Empty header cells are skipped, so two adjacent tabs do not create a
                        // column, and a blank first line creates no columns at all.
                        if (!string.IsNullOrEmpty(headerData))
                        {
                            int columnCount = 0;
                            foreach (string dataString in headerData.Split('\t'))
                            {
                                if (!string.IsNullOrEmpty(dataString))
                                {


                                    // Repeated header text throws DuplicateNameException from
                                    // DataColumnCollection.Add, which the catch below turns into a
                                    // DataSet with no tables.
                                    dt.Columns.Add(dataString);
                                    columnCount = columnCount + 1;
                                }
                            }
                        }
                        rowCount = rowCount + 1;
                    }
                }
                rowCount2 = 0;
                // The second pass skips the first line and adds one row for each non-empty line
                // after it.
                foreach (string copyContent1 in copiedContent.Split('\n'))
                {
                    if (rowCount2 > 0)
                    {

                        if (!string.IsNullOrEmpty(copyContent1))
                        {
                            dt.Rows.Add();
                            int columnCount = 0;
                            foreach (string dataString in copyContent1.Split('\t'))
                            {
                                // Cells are placed by position, including empty ones. With three
                                // headers, a line "a\tb\tc\td" throws on its fourth cell; a line
                                // with fewer cells leaves the remaining columns DBNull.
                                dt.Rows[dt.Rows.Count - 1][columnCount] = dataString;
                                columnCount = columnCount + 1;
                            }
                        }
                    }
                    rowCount2 = rowCount2 + 1;

                }
                // The table is added only after both passes succeed, so any parse error returns a
                // DataSet with no tables rather than null.
                finalDataset.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                // The static sheet and XML are cleared here too, which this static method can do
                // because those fields are static.
                Log.Error(ex, ex.Message);
                MainDS = null;
                MainXmlString = null;
            }
            // The DataSet is always returned, so callers never receive null from this method.
            return finalDataset;
        }

        /// <summary>
        /// Static, so the parsed sheet from one validate post is shared with every later request
        /// until OnGet, an error or a completed import clears it.
        /// </summary>
        public static DataSet MainDS = new DataSet();

        /// <summary>
        /// Get Validate List parameters
        /// </summary>
        public class GetValidateList
        {
            public string Code { get; set; }
            public string Title { get; set; }
            public string CityName { get; set; }
            public string StateName { get; set; }
            public string CountryName { get; set; }
            public string ZipCode { get; set; }
            /// <summary>
            /// Holds the row's own messages, joined by new lines; an empty value means the row
            /// passed, which the final pass check in GetXmlString relies on.
            /// </summary>
            public string ErrorMessage { get; internal set; }
        }
    }
}
