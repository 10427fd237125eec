/*
 * Imports other-master person records that are pasted from a spreadsheet as tab-separated text,
 * and validates the rows before anything is saved. A validate post parses the text into a
 * one-table DataSet (PastToGridView) and enforces a configured row limit. It then checks the
 * header row against fields defined in the database (LoadDatasFromExcel), and walks the rows in
 * GetXmlString to collect per-row messages and build an XML document with one element per row. An
 * import post reruns that whole validation and hands the XML to the data-access layer in
 * UploadString, but only when no row failed. The stages share state through
 * TempData["ErrorMessage"], which a stage sets to stop the flow and callers test after each await,
 * and through the bound properties MainDS, MainXmlString, Validation and flag.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Administration;
using LordeFen.Infrastructure.Business.Hrm;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportOtherMaster
{
    /// <summary>
    /// Page model for the import screen. The base class receives the HTTP context accessor and the
    /// injected connection-string options, while this class resolves its own connection string from
    /// configuration for its lookups and the import.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        #region Members

        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration), not from the injected
        /// options. It is passed to every clConn and ImportOtherMasterDB instance the page creates,
        /// and to the screen-title lookup.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath for the per-organisation file paths that OnGet and
        /// DeleteUploadedFile remove.
        /// </summary>
        private readonly IWebHostEnvironment environment;
        /// <summary>
        /// Read once when the page model is built. When false, GetXmlString ignores a UIDNumber
        /// column even if the pasted header contains one, so no UID attribute or UID message is
        /// produced.
        /// </summary>
        public readonly bool UIDEnable;
        public string ScreenName { get; set; }
        /// <summary>
        /// Filled by GetPermission from the current user's task permissions for this screen id.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
             /// <summary>
             /// Cleared to "" on a GET. Set to "Yes" once UploadString has been awaited from the
             /// import post, whatever status the import returned.
             /// </summary>
             [BindProperty]
        public string IsUplodedData { get; set; }
        /// <summary>
        /// Holds validation text. LoadDatasFromExcel stores the header-check result here, and
        /// GetXmlString rebuilds it from "" for each row, appending one line per failed rule.
        /// UploadString and OnPostImportAsync save only when it is null or empty.
        /// </summary>
        [BindProperty]
        public string Validation { get; set; }
        /// <summary>
        /// The raw pasted sheet: rows are separated by '\n', cells by '\t', and the first row holds
        /// the column names. Both post handlers start from this text.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// One entry per processed row, carrying display copies of the cells and that row's
        /// messages in ErrorMessage. The whole list is replaced at the end of each GetXmlString
        /// run.
        /// </summary>
        [BindProperty]
        public List<ImportOtherMaster> ImportOtherMasterList { get; set; }
        /// <summary>
        /// Summary text set by UploadString after the import call reports success.
        /// </summary>
        [BindProperty]
        public string TotalNoImport { get; set; }
        [BindProperty]
        public int TotalNoRows { get; set; }
        /// <summary>
        /// Number of the last row GetXmlString turned into an element. Rows after a blank stopping
        /// row are not counted.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; private set; }
          /// <summary>
          /// The parsed table, kept only after the import call returns a status other than -101.
          /// </summary>
          [BindProperty]
        public DataTable _dtImportOtherObj { get; private set; }
        /// <summary>
        /// Parsed paste produced by PastToGridView. The outer exception handlers set it to null,
        /// and so does a completed upload, so stale data is not reused.
        /// </summary>
        [BindProperty]
        public DataSet MainDS { get; private set; }
        /// <summary>
        /// During GetXmlString this becomes the marker "Error" as soon as any row has a message.
        /// After the loop it is replaced by Validation, and UploadString later overwrites it with
        /// Validation again.
        /// </summary>
        [BindProperty]
        public string ErrorMessage { get; set; } = null;
        /// <summary>
        /// Set by UploadString when the import call reports success.
        /// </summary>
        [BindProperty]
        public string SuccessMessage { get; set; } = null;
        /// <summary>
        /// Must be false for OnPostImportAsync to upload. It is only read here, so its value comes
        /// from the posted form.
        /// </summary>
        [BindProperty]
        public bool IsErrorMsg { get; set; }
        /// <summary>
        /// Becomes true only when GetXmlString finishes without any row message. OnPostImportAsync
        /// uploads only while it is true, and it is reset to false after an upload attempt or an
        /// exception in the import post.
        /// </summary>
        [BindProperty]
        public bool flag { get; set; } = false;
        /// <summary>
        /// The XML built by GetXmlString, shaped like "&lt;Table&gt;\r\n&lt;ImportOtherMaster Code
        /// = 'A1' FirstName = 'Ann' ... /&gt;\r\n&lt;/Table&gt;". UploadString sends it unchanged
        /// to the import call.
        /// </summary>
        [BindProperty]
        public string MainXmlString { get; set; }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexModel"/> class.
        /// </summary>
        /// <param name="_strConnectionString">The string connection string.</param>
        public IndexModel(IOptions<Core.ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor,
            IWebHostEnvironment _environment,
            IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must come before the screen-title lookup and before any use of clConnObj or
            // _ImportOtherMasterDB, because all of them read strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            environment = _environment;
            // Uses the connection string just resolved, so this statement has to stay after that
            // assignment.
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportOtherMaster, strConnectionString);
            // Convert.ToBoolean turns a null value into false. It throws a FormatException for
            // text other than "true" or "false" in any letter case, which would fail construction
            // of the page model.
            UIDEnable = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("OtherMaster.IsEnableDisableUID"));
            // Filled at construction so the flags are ready before any handler runs.
            GetPermission();
        }

        #region Public Methods

        /// <summary>
        ///Properties.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                // Each read of this property creates a fresh clConn, so every query in
                // GetXmlString and LoadDatasFromExcel goes through its own instance.
                return new clConn(strConnectionString);
            }
        }

        /// <summary>
        ///Properties.
        /// </summary>
        public ImportOtherMasterDB _ImportOtherMasterDB
        {
            get
            {
                // Also returns a new data-access object on every read; UploadString reads it once
                // per import.
                return new ImportOtherMasterDB(strConnectionString);
            }
        }
        #region Permission
        /// <summary>
        /// Gets the Permission.
        /// </summary>
        private void GetPermission()
        {
            // All three checks use the same screen id, mapping create, update and delete
            // permissions onto the bound flags.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseframeworkScreenId.Utilities.ImportOtherMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseframeworkScreenId.Utilities.ImportOtherMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(BaseframeworkScreenId.Utilities.ImportOtherMaster, PermissionType.Delete);
        }
        #endregion
        /// <summary>
        /// Called when [get].
        /// </summary>
        public void OnGet()
        {
            // Starts each visit with no upload result, no messages and no parsed data, so nothing
            // from an earlier post carries over.
            IsUplodedData = "";
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
            MainDS = null;
            MainXmlString = null;
            // Removes a leftover Import_OtherMaster.xls for the user's organisation.
            // DeleteUploadedFile builds the same path and also removes the .csv variant.
            string destinationPath = environment.WebRootPath + "~/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "Import_OtherMaster.xls";
            if (System.IO.File.Exists(destinationPath))
            {
                System.IO.File.Delete(destinationPath);
            }
        }
        /// <summary>
        /// Called when [validate post asynchronous].
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostValidateAsync()
        {
            // Any exception from parsing, configuration or the lookups ends here. It is logged, a
            // generic error is set, and the parsed data and XML are dropped.
            try
            {
                // An empty paste never reaches the parser and is reported as "Please import a file
                // first" in the full-width message slot.
                if (!string.IsNullOrEmpty(ValidateTemplate))
                {
                    // Matches anything shaped like a tag, such as "<b>" or "<x y>", anywhere in
                    // the pasted text. A single match rejects the whole paste before it is parsed.
                    Regex rxHtmlTags = new Regex("<[^>]+>");
                    bool hasTags = rxHtmlTags.IsMatch(ValidateTemplate.ToString());
                    // Parsed before the tag test, so a missing or non-numeric limit setting throws
                    // and lands in the catch below, even for a paste that would have been rejected
                    // for tags.
                    int limitMax = int.Parse(ConfigurationHelper.GetUserConfigurationValue("OtherMaster.ImportOtherMAXLimit"));
                    if (hasTags)
                    {
                        TempData["ErrorMessage"] = "The field cannot contain html tags";
                    }
                    else
                    {
                        // PastToGridView returns a DataSet even when it fails. After a parse
                        // exception the set has no table, which the next checks report as no data.
                        MainDS = PastToGridView(ValidateTemplate);
                        if (MainDS != null || MainDS.Tables.Count != 0)
                        {
                            // A paste with only a header line yields a table with zero rows and is
                            // rejected here.
                            if (MainDS.Tables.Count == 0 || MainDS.Tables[0].Rows.Count == 0)
                            {
                                TempData["ErrorMessage"] = "No Data Found Please Copy Paste Proper Sheet";
                                return Page();
                            }

                            if (MainDS.Tables[0].Rows.Count > 0)
                            {
                                // The limit is inclusive: with a limit of 500, exactly 500 data
                                // rows are accepted and 501 are refused.
                                if (MainDS.Tables[0].Rows.Count <= limitMax)
                                {
                                    // Checks the header row against the configured fields. A
                                    // mismatch sets TempData["ErrorMessage"], which is why that
                                    // value is tested before the XML is built.
                                    await LoadDatasFromExcel(MainDS);
                                    if (TempData["ErrorMessage"] == null)
                                    {
                                        // GetXmlString clears TempData["ErrorMessage"] on entry
                                        // and sets "Invalid Sheet" only if it throws, so the test
                                        // that follows reflects this call alone.
                                        MainXmlString = await GetXmlString(MainDS);
                                    }
                                    else
                                    {
                                        return Page();
                                    }
                                    if (TempData["ErrorMessage"] != null)
                                    {
                                        return Page();
                                    }
                                }
                                else
                                {
                                    // The message quotes the configured limit so the user can see
                                    // how many rows are allowed.
                                    TempData["ErrorMessage"] = "You can not import more then " + limitMax + " other master data";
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
                }
                else
                {
                    TempData["ErrorFullWidthMessage"] = "Please import a file first";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }
            // Every path returns the page; outcomes are reported only through TempData and the
            // bound properties.
            return Page();
        }
        /// <summary>
        /// Get Xml String.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns></returns>
        private async Task<string> GetXmlString(DataSet ds)
        {
            // Clearing both messages first lets OnPostValidateAsync and OnPostImportAsync read
            // TempData["ErrorMessage"] afterwards as the result of this run only.
            TempData["ErrorMessage"] = null;
            TempData["Message"] = null;
            try
            {
                // Passed to both lookups so that only records not marked obsolete, for the user's
                // organisation and location, are loaded.
                bool IsObsolete = false;
                DataTable dt = ds.Tables[0];
                string str_ImportOtherMaster = ImportOtherMasterQueries.Bg_Sp_LoadImportOtherCode;
                // Existing codes. Each pasted code is searched in the first table of this result
                // to report duplicates.
                var Dscode = await clConnObj.getDataSetAsync(str_ImportOtherMaster, CommandType.Text, new SqlParameter[]
                   {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString())
                   });
                string str_Title = ImportOtherMasterQueries.LoadImportOtherTitle;
                // Other-type titles. Each row's type text is matched against the Title column;
                // column 1 of the match gives the name and column 0 the id written to the XML.
                var dscolletion = await clConnObj.getDataSetAsync(str_Title, CommandType.Text, new SqlParameter[]
                  {
                   clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SecuritySession.UserProfile.LocationId.ToString())
                  });
                List<ImportOtherMaster> lstOtherMaster = new List<ImportOtherMaster>();

                // 1-based row counter, used in the email message and copied to RecordNo.
                int i = 1;
                string nodeName = "ImportOtherMaster";
                StringBuilder StrXmlDoc = new StringBuilder();
                // The root element opens here. Each processed row appends one self-closing
                // ImportOtherMaster element whose attributes are written as Name = 'value' in
                // single quotes.
                StrXmlDoc.Append("<Table>\r\n");

                if (dt != null)
                {
                    // Used further down to detect the optional UIDNumber and Email columns by
                    // header name.
                    DataColumnCollection Dccoll = dt.Columns;
                    string strColNames = dt.Columns[0].ToString();
                    foreach (DataRow dr in dt.Rows)

                    {
                        ImportOtherMaster importOtherMaster = new ImportOtherMaster();
                       
                        // Reset for each row so every ImportOtherMaster entry gets only its own
                        // messages.
                        Validation = "";
                        // The first row whose code, first name and last name are all blank ends
                        // the loop; later rows are neither validated nor written. A blank line
                        // inside copied text arrives as "\r", which trims to empty, so it also
                        // stops the loop here.
                        if (string.IsNullOrEmpty(dr[0].ToString().Trim()) && string.IsNullOrEmpty(dr[1].ToString().Trim()) && string.IsNullOrEmpty(dr[3].ToString().Trim()))
                        {
                            break;
                        }
                        // Some attributes below, such as Code, FirstName and GenderId, are
                        // appended only when their value passes its check, so an invalid field is
                        // left out of the element.
                        StrXmlDoc.Append("<" + nodeName + " ");
                 
                        // True when the trimmed code has any character outside ASCII letters and
                        // digits. "AB12" passes, while "AB-12" or "AB 12" is rejected.
                        var includesCode = System.Text.RegularExpressions.Regex.IsMatch(dr[0].ToString().Trim(), @"[^a-zA-Z0-9]");

                        if (dr[0].ToString().Trim() != null && dr[0].ToString().Trim() != "")
                        {

                            if (includesCode == true)
                            {
                                Validation = Validation + Environment.NewLine + " Only alpha numeric characters are allowed in code.";
                            }
                            else
                            {
                                // Only a code that passed the character check is written, escaped
                                // through ReplaceSpecialChar.
                                StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[0].ToString().Trim()) + "' ");

                            }
                        }
                        else
                        {
                            // The newline separator is added only when earlier messages exist, so
                            // the text reads " A" or " A\n B". Every rule below follows the same
                            // pattern.
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Code cannot be blank.";
                            }
                            else
                            {
                                Validation = " Code cannot be blank.";
                            }
                        }


                        // The filter string is a DataTable expression, so apostrophes are doubled
                        // ("O'K" becomes 'O''K') to keep the quoted literal intact. Non-breaking
                        // spaces, written either as the entity text or as the character, become
                        // plain spaces before the comparison.
                        int exists = Dscode.Tables[0].Select("Code = '" + dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'").Length;
                        // A duplicate code is still written to the XML. Only the message blocks
                        // the import, because any row message keeps flag false.
                        if (exists > 0)
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " " + dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") + "  Already exists.";
                            }
                            else
                            {
                                Validation = "  " + dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") + "  Already exists.";
                            }
                        }

                        if ((dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            importOtherMaster.Code = dr[0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "'");
                        }
                        if (dr[1].ToString().Trim() != null && dr[1].ToString().Trim() != "")
                        {
                            // Apostrophes are removed rather than escaped before
                            // ReplaceSpecialChar, so "O'Brien" is written as FirstName = 'OBrien'.
                            // Other special characters become #-tokens.
                            StrXmlDoc.Append("FirstName = '" + ReplaceSpecialChar((dr[1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", ""))) + "' ");
                        }
                        else
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " First Name cannot be blank.";
                            }
                            else
                            {
                                Validation = " First Name cannot be blank.";
                            }
                        }
                        if ((dr[1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            // The display copy doubles apostrophes instead, so the same name
                            // appears as "O''Brien" in the row list.
                            importOtherMaster.FirstName = dr[1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }

                        if (dr[2].ToString().Trim() != null && dr[2].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("MiddleName = '" + ReplaceSpecialChar((dr[2].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", ""))) + "' ");
                        }
                        else
                        {
                            // The middle name is optional: a blank cell writes an empty attribute
                            // and adds no message.
                            StrXmlDoc.Append("MiddleName = '' ");
                        }
                        if (((dr[2].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[2].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null))
                        {
                            importOtherMaster.MiddleName = dr[2].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }
                        // The last name follows the same rule as the first name, including removal
                        // of apostrophes in the XML.
                        if (dr[3].ToString().Trim() != null && dr[3].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("LastName = '" + ReplaceSpecialChar((dr[3].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", ""))) + "' ");
                        }
                        else
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Last Name cannot be blank.";
                            }
                            else
                            {
                                Validation = " Last Name cannot be blank.";
                            }
                        }
                        if ((dr[3].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[3].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            importOtherMaster.LastName = dr[3].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }
                        DateTime outDate;

                        // A date-format message is raised only when all of these hold: the unknown
                        // flag in column 7 is not YES, Y or 1 in any case; the date cell is not
                        // blank; and the cell does not parse exactly as dd/MM/yyyy under the en-GB
                        // culture. A slash-separated day/month/four-digit-year value passes, while
                        // a year-first value fails.
                        if (dr[7].ToString().Trim().ToUpper() != "YES" && dr[7].ToString().Trim().ToUpper() != "1" && dr[7].ToString().Trim().ToUpper() != "Y" && dr[4].ToString().Replace("\r", "").Trim() != "" && !DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Date of Birth in proper formate dd/mm/yyyy ";
                            }
                            else
                            {
                                Validation = " Date of Birth in proper formate dd/mm/yyyy ";
                            }
                            // The rejected text is kept on the row for display.
                            importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }
                        int val;

                        // With a blank age in column 8, the date of birth comes from column 4, and
                        // only a date that parses exactly is written to the XML.
                        if (ReplaceSpecialChar(dr[8].ToString().Replace("\r", "").Trim()) == null || ReplaceSpecialChar(dr[8].ToString().Replace("\r", "").Trim()) == "")
                        {
                            if (dr[4].ToString().Replace("\r", "").Trim() != null && dr[4].ToString().Replace("\r", "").Trim() != "" && DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                            {
                                if (dr[4].ToString().Trim() != null && dr[4].ToString().Trim() != "")
                                {
                                    StrXmlDoc.Append("DateofBirth = '" + dr[4].ToString().Trim().Replace("'", "") + "' ");
                                }
                                else
                                {
                                    StrXmlDoc.Append("DateofBirth = '" + string.Empty + "' ");
                                }
                                importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                            }
                        }
                        else
                        {
                            // With an age present, the unknown flag decides where the date of
                            // birth comes from.
                            if (dr[7].ToString().Trim() != null && dr[7].ToString().Trim() != "")
                            {
                                if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "1" || dr[7].ToString().Trim().ToUpper() == "Y")
                                {
                                    // The age must parse as an integer. Otherwise no DateofBirth
                                    // attribute is written, and the age message is added further
                                    // down.
                                    if (dr[8].ToString().Replace("\r", "").Trim().ToUpper() != null && dr[8].ToString().Replace("\r", "").Trim().ToUpper() != "" && int.TryParse(dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''"), out val))
                                    {
                                        DateTime now = DateTime.Today;
                                        // Derives the date as today minus the age in whole years,
                                        // so an age of 30 gives today's day and month thirty years
                                        // back. Convert.ToInt16 throws for ages outside the Int16
                                        // range, which ends the run in the outer catch with
                                        // "Invalid Sheet".
                                        DateTime dob = now.AddYears(-(Convert.ToInt16(dr[8].ToString().Replace("\r", "").Trim())));
                                        StrXmlDoc.Append("DateofBirth = '" + Convert.ToDateTime(dob).ToString("dd/MM/yyyy") + "' ");
                                        importOtherMaster.DateofBirth = dob.ToString("dd/MM/yyyy");
                                    }
                                }
                                else if (dr[4].ToString().Trim() == null || dr[4].ToString().Trim() == "")
                                    importOtherMaster.DateofBirth = "";
                                else if (!DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                                {
                                    // An unparsable date is kept for display only; no DateofBirth
                                    // attribute is written.
                                    importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                                }
                                else
                                {
                                    // A valid date is written with apostrophes removed, and is
                                    // also kept for display.
                                    StrXmlDoc.Append("DateofBirth = '" + dr[4].ToString().Trim().Replace("'", "") + "' ");
                                    importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                                }
                            }
                            else
                            {
                                // When the flag is blank but an age is present, the date still
                                // comes from column 4 if it parses.
                                if (!DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                                {
                                    importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                                }
                                else
                                {
                                    if (dr[4].ToString().Trim() != null && dr[4].ToString().Trim() != "")
                                    {
                                        StrXmlDoc.Append("DateofBirth = '" + dr[4].ToString().Trim().Replace("'", "") + "' ");
                                    }
                                    else
                                    {
                                        StrXmlDoc.Append("DateofBirth = '" + string.Empty + "' ");
                                    }
                                    importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                                }
                            }

                        }
                        // This second pass changes only the display copy in DateofBirth; the XML
                        // attributes were settled above.
                        if (dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "" && dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "Y" || dr[7].ToString().Trim().ToUpper() == "1")
                            {
                                if (!DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                                {
                                    // When the unknown flag is set, the date is unparsable and
                                    // there is no age, the display date is cleared.
                                    if (dr[8].ToString().Replace("\r", "").Trim() == "" || dr[8].ToString().Replace("\r", "").Trim() == null)
                                    {
                                        importOtherMaster.DateofBirth = "";
                                    }
                                    else
                                    {
                                        // When the unknown flag is set, the date is unparsable and
                                        // the age is an integer, the display date is recomputed
                                        // from the age in the same way as for the XML.
                                        if (dr[8].ToString().Replace("\r", "").Trim().ToUpper() != null && dr[8].ToString().Replace("\r", "").Trim().ToUpper() != "" && int.TryParse(dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''"), out val))
                                        {
                                            DateTime now = DateTime.Today;
                                            DateTime dob = now.AddYears(-(Convert.ToInt16(dr[8].ToString().Replace("\r", "").Trim())));
                                            importOtherMaster.DateofBirth = dob.ToString("dd/MM/yyyy");
                                        }
                                    }
                                }
                            }
                            else if (dr[4].ToString().Trim() == null || dr[4].ToString().Trim() == "")
                                importOtherMaster.DateofBirth = "";
                            else if (DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                            {
                                if ((dr[8].ToString().Replace("\r", "").Trim() == "" || dr[8].ToString().Replace("\r", "").Trim() == null) && int.TryParse(dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''"), out val))
                                {
                                    DateTime now = DateTime.Today;
                                    DateTime dob = now.AddYears(-(Convert.ToInt16(dr[8].ToString().Replace("\r", "").Trim())));
                                    importOtherMaster.DateofBirth = dob.ToString("dd/MM/yyyy");
                                }
                            }
                        }
                        else if (dr[7].ToString().Trim().ToUpper() != "YES" && dr[7].ToString().Trim().ToUpper() != "Y" && dr[7].ToString().Trim().ToUpper() != "1")
                        {
                            // When the date cell is blank and the unknown flag is not set, the
                            // display date is cleared.
                            if (dr[4].ToString().Trim() == null || dr[4].ToString().Trim() == "")
                                importOtherMaster.DateofBirth = "";
                            else if (!DateTime.TryParseExact(dr[4].ToString().Trim(), "dd/MM/yyyy", new CultureInfo("en-GB"), DateTimeStyles.None, out outDate))
                            {
                                importOtherMaster.DateofBirth = dr[4].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                            }
                        }

                        if (dr[7].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "" || dr[7].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            // Display text for the unknown flag: "Yes" for YES, 1 or Y in any
                            // case, and "No" for anything else, blank included.
                            if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "1" || dr[7].ToString().Trim().ToUpper() == "Y")
                            {
                                importOtherMaster.DateOfBirthUnkown = "Yes";
                            }
                            else
                            {
                                importOtherMaster.DateOfBirthUnkown = "No";
                            }
                        }
                        if (dr[5].ToString().Trim() != null && dr[5].ToString().Trim() != "")
                        {

                            // Gender text maps to ids ignoring case: "male" gives 1, "Female"
                            // gives 2 and "not known" gives 3. Any other text writes no GenderId
                            // attribute.
                            if (dr[5].ToString().Trim().ToUpper() == "MALE")
                            {
                                StrXmlDoc.Append("GenderId = '1' ");
                            }
                            else if (dr[5].ToString().Trim().ToUpper() == "FEMALE")
                            {
                                StrXmlDoc.Append("GenderId = '2' ");
                            }
                            else if (dr[5].ToString().Trim().ToUpper() == "NOT KNOWN")
                            {
                                StrXmlDoc.Append("GenderId = '3' ");
                            }
                        }
                        if ((dr[5].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[5].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            // Any other value, blank included, adds "Gender is not proper." Only
                            // recognised values are kept on the display row.
                            if (dr[5].ToString().Trim().ToUpper() != "MALE" && dr[5].ToString().Trim().ToUpper() != "FEMALE" && dr[5].ToString().Trim().ToUpper() != "NOT KNOWN")
                            {
                                if (Validation != null && Validation != "")
                                {
                                    Validation = Validation + Environment.NewLine + " Gender is not proper.";
                                }
                                else
                                {
                                    Validation = " Gender is not proper.";
                                }

                            }
                            else
                            {
                                importOtherMaster.Gender = dr[5].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                            }

                        }
                        else
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Gender cannot be blank ";
                            }
                            else
                            {
                                Validation = " Gender cannot be blank ";
                            }
                        }

                        // otherType receives the matched title text for comparison, and
                        // otherTypeValue receives the id that goes into the XML.
                        string otherType = "", otherTypeValue = "";
                        dscolletion.Tables[0].Select("Title = '" + dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'");
                        // When no title matches, indexing the empty Select result throws, and the
                        // catch leaves both the name and the id empty.
                        try
                        {
                            otherType = dscolletion.Tables[0].Select("Title = '" + dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                            otherTypeValue = dscolletion.Tables[0].Select("Title = '" + dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString();

                        }
                        catch
                        {

                            otherType = "";
                            otherTypeValue = "";
                        }
                        // Compares the found name with the cell text, ignoring case. An unmatched
                        // non-blank type is reported as not found. When a blank cell finds no
                        // title, both sides are empty, so no not-found message is added and the
                        // blank check below reports it instead.
                        if (otherType.ToUpper().Trim() != dr[6].ToString().Trim().ToUpper().Replace("&#160;", " ").Replace("\u00A0", " "))
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Other Type " + dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") + "  Not Found.";
                            }
                            else
                            {
                                Validation = " Other Type   " + dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ") + "   Not Found.";
                            }
                        }
                        if (dr[6].ToString().Trim() != null && dr[6].ToString().Trim() != "")
                        {
                            // The id from the lookup is written; it is empty when the type was not
                            // found.
                            StrXmlDoc.Append("OtherTypeId = '" + otherTypeValue + "' ");
                        }
                        else
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Other Type  cannot be blank.";
                            }
                            else
                            {
                                Validation = " Other Type  cannot be blank.";
                            }
                        }

                        if (((dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null))
                        {
                            importOtherMaster.OtherType = dr[6].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }
                        // The unknown flag is written as 1 for YES, 1 or Y, and as 0 for any other
                        // value, including a blank cell.
                        if (dr[7].ToString().Trim() != null && dr[7].ToString().Trim() != "")
                        {
                            if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "1" || dr[7].ToString().Trim().ToUpper() == "Y")
                            {
                                StrXmlDoc.Append("DateOfBirthUnkown = '1' ");
                            }
                            else
                            {
                                StrXmlDoc.Append("DateOfBirthUnkown = '0' ");
                            }
                        }
                        else
                        {
                            StrXmlDoc.Append("DateOfBirthUnkown = '0' ");
                        }

                        // A blank age cell writes no Age attribute. A filled one is written with
                        // its value only alongside a flag of YES or 1, and as an empty attribute
                        // otherwise.
                        if (dr[8].ToString().Replace("\r", "").Trim() != null && dr[8].ToString().Replace("\r", "").Trim() != "")
                        {
                            if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "1")
                            {
                                StrXmlDoc.Append("Age = '" + ReplaceSpecialChar(dr[8].ToString().Replace("\r", "").Trim().Replace("'", "''")) + "' ");
                            }
                            else
                            {
                                StrXmlDoc.Append("Age = '' ");
                            }
                        }
                        // With the unknown flag set, the age becomes mandatory, because the date
                        // of birth is derived from it.
                        if (!string.IsNullOrEmpty(dr[7].ToString().Trim().ToUpper()))
                        {
                            if (dr[7].ToString().Trim().ToUpper() == "YES" || dr[7].ToString().Trim().ToUpper() == "Y" || dr[7].ToString().Trim().ToUpper() == "1")
                            {
                                if (string.IsNullOrEmpty(dr[8].ToString().Replace("\r", "").Trim().ToUpper()))
                                {
                                    if (Validation != null && Validation != "")
                                    {
                                        Validation = Validation + Environment.NewLine + " Age cannot be blank ";
                                    }
                                    else
                                    {
                                        Validation = " Age cannot be blank ";
                                    }
                                }
                            }
                        }
                        int num;
                        // Any filled age that is not a whole number, such as "30.5" or "thirty",
                        // is reported, whatever the unknown flag says.
                        if (dr[8].ToString().Replace("\r", "").Trim().ToUpper() != null && dr[8].ToString().Replace("\r", "").Trim().ToUpper() != "" && !int.TryParse(dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''"), out num))
                        {
                            if (Validation != null && Validation != "")
                            {
                                Validation = Validation + Environment.NewLine + " Age must be a int ";
                            }
                            else
                            {
                                Validation = " Age must be a int ";
                            }
                        }
                        if ((dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null)
                        {
                            importOtherMaster.Age = dr[8].ToString().Replace("\r", "").Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                        }
                        // Rows are split only on '\n', so text copied with CRLF line ends leaves
                        // "\r" on the last cell of each line. The header may therefore read
                        // "UIDNumber\r" when that is the last column, so both spellings are
                        // accepted.
                        if (Dccoll.Contains("UIDNumber\r") || Dccoll.Contains("UIDNumber"))
                        {
                            // The UID is read from the fixed position 9, so the pasted columns
                            // must keep that order.
                            if (UIDEnable)
                            {
                                if (dr[9].ToString().Trim() != null && dr[9].ToString().Trim() != "")
                                {
                                    StrXmlDoc.Append("UIDNumber = '" + ReplaceSpecialChar(dr[9].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");

                                }
                                else
                                {
                                    StrXmlDoc.Append("UIDNumber = '' ");
                                }
                                if (((dr[9].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != "") || dr[9].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''") != null))
                                {
                                    if (dr[9].ToString().Trim() != "")
                                        importOtherMaster.UIDNumber = dr[9].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                                    else
                                    {
                                        // When the UID setting is on and the column exists, a
                                        // blank UID is reported.
                                        if (Validation != null && Validation != "")
                                        {
                                            Validation = Validation + Environment.NewLine + " UIDNumber cannot be blank ";
                                        }
                                        else
                                        {
                                            Validation = " UIDNumber cannot be blank ";
                                        }
                                    }
                                }
                            }
                        }
                        // Email is read from the fixed position 10, whether or not a UIDNumber
                        // column comes before it.
                        if (Dccoll.Contains("Email\r") || Dccoll.Contains("Email"))
                        {
                            if (dr[10].ToString().Trim() != null && dr[10].ToString().Trim() != "")
                            {
                                StrXmlDoc.Append("Email = '" + ReplaceSpecialChar(dr[10].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "")) + "' ");

                            }
                            else
                            {
                                StrXmlDoc.Append("Email = '' ");
                            }
                           
                            string emailVal = dr[10].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "''");
                            if (!string.IsNullOrWhiteSpace(emailVal))
                            {
                                // The pattern is not anchored, so any match inside the text is
                                // enough. It needs one or more word characters, spaces, dots,
                                // dashes or pluses, then an at sign, then parts of at least two
                                // word characters or dashes. "a@bc" passes, while "a@b" and "abc"
                                // fail.
                                string patternEmail = @"([ \w\.\-\+]{1,})\@(([ \w\-]{2,})\.?){1,}";
                                Regex matchEmail = new Regex(patternEmail);
                                if (!matchEmail.IsMatch(emailVal))
                                {
                                    if (!string.IsNullOrEmpty(Validation))
                                    {
                                        // This is the only message that includes the row number,
                                        // for example " Line No 3 Please enter valid email.".
                                        Validation = Validation + Environment.NewLine + " Line No " + i + " Please enter valid email.";
                                    }
                                    else
                                    {
                                        Validation = " Line No " + i + " Please enter valid email.";
                                    }
                                }
                                else
                                {
                                    // Only an address that matched is kept on the display row.
                                    importOtherMaster.Email = emailVal;

                                }
                            }
                        }
                        // Copies this row's accumulated messages onto its display entry.
                        importOtherMaster.ErrorMessage = Validation;
                        // Every element ends with the user's location id from the session, written
                        // after the validated fields.
                        StrXmlDoc.Append("Storelocationid = '" + SecuritySession.UserProfile.LocationId.ToString() + "' ");
                        // Any row with a message marks the whole run as failed.
                        if (importOtherMaster.ErrorMessage != "" && importOtherMaster.ErrorMessage != null)
                        {
                            ErrorMessage = "Error";
                        }
                        
                        StrXmlDoc.Append("/>\r\n");
                        RecordNo = i;
                        i++;
                        lstOtherMaster.Add(importOtherMaster);
                    }
                }
                // Closes the root element. The document is returned even if the loop stopped early
                // at a blank row.
                StrXmlDoc.Append("</Table>");
                ImportOtherMasterList = null;
                ImportOtherMasterList = lstOtherMaster;
                // Only a run in which no row produced a message is marked valid. In that case flag
                // becomes true and Validation is cleared so UploadString will save.
                if (ErrorMessage == "" || ErrorMessage == null)
                {
                    TempData["Message"] = "Valid Sheet";
                    flag = true;
                    Validation = null;
                }
                else
                {
                    // Validation is rebuilt for each row, so this leaves ErrorMessage holding the
                    // messages of the last processed row. Each row's own messages remain in
                    // ImportOtherMasterList.
                    ErrorMessage = Validation;
                }
                // The XML is returned even when rows failed; callers rely on flag to decide
                // whether it is uploaded.
                return StrXmlDoc.ToString();
            }
            catch (Exception ex)
            {
                // Reached, for example, when the pasted table has fewer than nine columns, since
                // cells are read by position up to index 8, or when an age overflows Int16. The
                // sheet is then rejected as a whole.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Invalid Sheet";
                MainDS = null;
                MainXmlString = null;
                return "";
            }
        }
        /// <summary>
        /// Turns the pasted text into a DataSet with a single table. The first line supplies the
        /// column names, and each later non-empty line becomes a row whose cells are placed by
        /// position.
        /// </summary>
        private DataSet PastToGridView(string copiedContent)
        {
            DataSet ds = new DataSet();
            DataTable dt = new DataTable();
            try
            {

                int c = 0;
                // Only the first line is used here. The counter is bumped after it, so even an
                // empty first line is treated as the header and produces no columns.
                foreach (string row_ in copiedContent.Split('\n'))
                {
                    if (c == 0)
                    {
                        if (!string.IsNullOrEmpty(row_))
                        {
                            int i = 0;
                            foreach (string cell in row_.Split('\t'))
                            {
                                if (!string.IsNullOrEmpty(cell))
                                {
                                    // Empty header cells are skipped, so "Code\t\tLast" yields two
                                    // columns and a data line with three cells then overruns the
                                    // table. A repeated header name makes Add throw a
                                    // DuplicateNameException. The last name on the line keeps its
                                    // trailing "\r".
                                    dt.Columns.Add(cell);
                                    i++;
                                }
                            }
                        }
                        c++;
                    }
                }
                int r = 0;
                foreach (string row_ in copiedContent.Split('\n'))
                {
                    // Data starts at the second line. Completely empty lines, such as the one
                    // after a final line break, are skipped.
                    if (r > 0)
                    {
                        if (!string.IsNullOrEmpty(row_))
                        {
                            // The new row starts with every cell set to DBNull, which later reads
                            // as an empty string, so a line with fewer cells than columns leaves
                            // the remaining fields blank.
                            dt.Rows.Add();
                            int cellIndex = 0;
                            foreach (string cell in row_.Split('\t'))
                            {
                                // A line with more cells than columns throws here, which ends
                                // parsing in the catch below.
                                dt.Rows[dt.Rows.Count - 1][cellIndex] = cell;
                                cellIndex++;
                            }
                        }
                    }
                    r++;
                }

                ds.Tables.Add(dt);
                return ds;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The set returned after an exception holds no table, because the table is added
                // only once all lines are read. OnPostValidateAsync then replaces this message
                // with its no-data message.
                TempData["ErrorMessage"] = "Invalid Sheet, Please Import Proper Sheet";
                MainDS = null;
                MainXmlString = null;
            }
            return ds;
        }
        /// <summary>
        /// Encodes the characters that would break a single-quoted XML attribute as #-prefixed
        /// tokens, so "A&amp;B &lt;x&gt;" becomes "A#amp;B #lt;x#gt;".
        /// </summary>
        private string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            // Replacing the apostrophe keeps the single-quoted attribute value from ending early.
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Called when [import post asynchronous].
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> OnPostImportAsync()
        {
            try
            {

                // The import post rebuilds MainDS, MainXmlString, flag and Validation from the
                // posted text, so the data saved is the data validated in this same request.
                await OnPostValidateAsync();
                // Any header, parsing or row-building failure stops the post before saving.
                if (TempData["ErrorMessage"] != null)
                {
                    return Page();
                }
                DataSet DS = MainDS;

                // flag is false whenever some row had a message. In that case nothing is saved and
                // no message is added here.
                if (flag)
                {
                    if (DS != null && ImportOtherMasterList.Count != 0 && DS.Tables.Count != 0 && DS.Tables[0].Rows.Count > 0 && flag)
                    {

                        // Final guard: the XML and parsed data must be present, the posted error
                        // flag must be false, and no validation text may remain.
                        if (!string.IsNullOrEmpty(MainXmlString) && MainDS != null && !IsErrorMsg && (Validation == "" || Validation == null))
                        {
                            // After the upload attempt, the parsed data, XML and flag are cleared,
                            // so a repeated post must validate again.
                            await UploadString(MainXmlString, MainDS);
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                            IsUplodedData = "Yes";
                        }
                    }
                    else
                    {
                        // Reached when validation passed but produced no list entries, for example
                        // when the first data row is blank and the loop stopped before any entry.
                        TempData["ErrorFullWidthMessage"] = "Please import a file first";
                    }
                }
            }
            catch (Exception ex)
            {
                // Clears flag as well as the data, so a later post cannot upload without
                // validating again.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
                flag = false;
            }

            return Page();
        }
        /// <summary>
        /// Called When Import Button Click.
        /// </summary>
        /// <param name="StrXmlDoc">The string XML document.</param>
        /// <param name="ds">The ds.</param>
        /// 
        private async Task UploadString(string StrXmlDoc, DataSet ds)
        {
            try
            {
                // Flag "1" means save. Any remaining validation text leaves it as "Validate", and
                // nothing is sent.
                string Flag = "";
                DataTable dt = ds.Tables[0];
                if (StrXmlDoc.Length > 0)
                {
                    if (Validation == null || Validation == "")
                    {
                        Flag = "1";
                    }
                    else
                    {
                        Flag = "Validate";
                    }
                    if (Flag == "1")
                    {
                        LordeFen.Core.Framework.UtilityBE.StatusInfo StausMessage;
                        // Sends the organisation id, user id and full XML in one call; the
                        // returned StatusInfo decides the outcome.
                        LordeFen.Core.Framework.UtilityBE.StatusInfo intUploadId = await _ImportOtherMasterDB.ImportOtherMaster(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);

                        StausMessage = intUploadId;

                        // Any status id other than -101 is treated as a completed import. -101
                        // leads only to removal of leftover files.
                        if (Convert.ToInt32(StausMessage.StatusId) != -101)
                        {
                            _dtImportOtherObj = dt;
                            // Records an "Import" activity for this screen in the audit log, using
                            // the session's organisation, user and session ids.
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportOtherMaster, "Import", 0, "", 3, 2023);
                            // Both figures come from the parsed table's row count.
                            TotalNoImport = " List : Total Record of Rows - " + dt.Rows.Count.ToString() + "  ,  Total No Records Import - " + dt.Rows.Count.ToString();
                            SuccessMessage = "Other Master Successfully Imported Into System";
                            TempData["Message"] = "Sheet Successfully Imported";
                            MainDS = null;
                            MainXmlString = null;
                            flag = false;
                        }
                        else
                        {
                            DeleteUploadedFile();
                        }
                    }

                    // Copies any validation text into ErrorMessage after an attempt.
                    ErrorMessage = Validation;
                }
            }
            catch (Exception ex)
            {
                // A failed save clears the parsed data and XML, but flag is reset by the caller
                // only on its own exception path.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error In Saving";
                MainDS = null;
                MainXmlString = null;
            }
        }
        private void DeleteUploadedFile()
        {
            // Same per-organisation path as in OnGet; a file is deleted only if it exists.
            string destinationPath = environment.WebRootPath + "~/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "Import_OtherMaster.xls";
            if (System.IO.File.Exists(destinationPath))
            {
                System.IO.File.Delete(destinationPath);
            }
            // The same folder may also hold a CSV copy, which is removed in the same way.
            string destinationPath1 = environment.WebRootPath + "~/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/" + "Import_OtherMaster.csv";
            if (System.IO.File.Exists(destinationPath1))
            {
                System.IO.File.Delete(destinationPath1);
            }
        }
        private async Task LoadDatasFromExcel(DataSet dtExcelData)
        {
            try
            {
                #region Get DB column Name

                // Loads the field definitions registered for the "ImportOtherMaster"
                // functionality, which the header check compares against.
                string queryComVonGetTableName = ExcelImportQueries.SP_ExcelImortDataLoad;

                var dtTableNameSet = await clConnObj.getDataSetAsync(queryComVonGetTableName, CommandType.Text, new SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.VarChar,"ImportOtherMaster"),
                });

                string str_Distinct = ExcelImportQueries.SP_GetImpotOtherFields;
                var dtTitlecollection = await clConnObj.getDataSetAsync(str_Distinct, CommandType.Text, new SqlParameter[]
                   {
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,SecuritySession.UserProfile.StoreLocationId.ToString())
                   });

                var dtTable = dtExcelData.Tables[0];
                // ValidateImportFields compares the configured fields with the pasted table. Any
                // non-empty result is treated as an error and copied to TempData, which
                // OnPostValidateAsync checks before building the XML.
                Validation = ExportToExcelCommon.ValidateImportFields(dtTableNameSet, dtExcelData);
                if (Validation != "")
                {
                    TempData["ErrorMessage"] = Validation;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // A lookup failure blocks the validate flow, just as a header mismatch does.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                MainDS = null;
                MainXmlString = null;
            }
        }
        #endregion
        /// <summary>
        /// Display model for one pasted row. Its string properties hold cleaned cell text as shown
        /// to the user, and ErrorMessage holds that row's messages, or an empty string when the row
        /// passed.
        /// </summary>
        public class ImportOtherMaster
        {
            /// <summary>
            /// Gets or sets the import other identifier.
            /// </summary>
            /// <value>
            /// The import other identifier.
            /// </value>
            public int ImportOtherId { get; set; }
            /// <summary>
            /// Gets or sets the import other code.
            /// </summary>
            public string Code { get; set; }
            /// <summary>
            /// Gets or sets the import other first name.
            /// </summary>
             public string FirstName { get; set; }
            /// <summary>
            /// Gets or sets the import other middle name.
            /// </summary>
             public string MiddleName { get; set; }
            /// <summary>
            /// Gets or sets the import other last name.
            /// </summary>
          
            public string LastName { get; set; }
            /// <summary>
            /// Gets or sets the import other date of birth.
            /// </summary>
            public string DateofBirth { get; set; }
            /// <summary>
            /// Gets or sets the import other date of birth unknown.
            /// </summary>
            public string DateOfBirthUnkown { get; set; }
            /// <summary>
            /// Gets or sets the import other gender.
            /// </summary>
            public string Gender { get; set; }
            /// <summary>
            /// Gets or sets the import other type.
            /// </summary>
            public string OtherType { get; set; }
            /// <summary>
            /// Gets or sets the import other type identifier.
            /// </summary>
            public int OtherTypeId { get; set; }
            /// <summary>
            /// Gets or sets the import other age.
            /// </summary>
            public string Age { get; set; }
            /// <summary>
            /// Gets or sets the import other Number.
            /// </summary>
            public string UIDNumber { get; set; }
            /// <summary>
            /// Gets or sets the import other error message.
            /// </summary>
            public string ErrorMessage { get; set; } = null;
            /// <summary>
            /// Gets or sets the import other email.
            /// </summary>
            public string Email { get; set; }
        }
    }
}
