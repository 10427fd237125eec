/*
 * Backs a Razor page that imports affiliated hospital records from an uploaded spreadsheet in two
 * posts. OnPostValidateHospitalDetails saves the upload under wwwroot/Content/<OrgId>/, reads it
 * into a DataSet and checks columns and cells against lookup tables loaded from the database. It
 * returns the messages as one HTML list string. When no message has been collected,
 * meargeDataTable adds resolved ids to the rows and stores the set in session under "DetailDs".
 * OnPostImportHospital later reads that session entry, turns each row into an XML element and
 * passes the document to ImportAffiliateHospitalDB, so validation must succeed before import has
 * anything to send.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;
using System.IO;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Hosting;
using System.Linq;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.Text.RegularExpressions;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Business.Support.OtherDA;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportAffiliatedHospital
{
    /// <summary>
    /// Page model for the hospital import screen; besides the accessor and connection options it
    /// takes from the base class, it keeps its own accessor and connection settings for session and
    /// database access.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Kept so handlers and helpers can reach the current HttpContext session, which carries
        /// the validated rows between the validate and import posts.
        /// </summary>
        public IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Connection settings read from configuration in the constructor; every lookup, common
        /// helper and import object built on this page is created from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Create, edit and delete flags default to false and are set once per request by
        /// GetPermission in the constructor.
        /// </summary>
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;

        /// <summary>
        /// Title for the ImportHospital screen id, looked up with SetScreenTitle when the model is
        /// built.
        /// </summary>
        public string ScreenName { get; set; }

        /// <summary>
        /// Bound upload field; the handlers below read the file from Request.Form.Files instead.
        /// </summary>
        [BindProperty]
        public IFormFile Upload { get; set; }

        /// <summary>
        /// The base class gets the injected options, while this class resolves its own connection
        /// settings from configuration before loading the title and permissions, which both depend
        /// on it.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment environment, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Must run first, because SetScreenTitle on the next line and every database helper
            // use this field.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(BaseframeworkScreenId.Utilities.ImportHospital, strConnectionString);
            _httpContextAccessor = httpContextAccessor;
            // Permissions are evaluated on each construction, so a change in the user's rights
            // shows up on the next request.
            GetPermission();
        }

        /// <summary>
        /// A new clConn is built on every access, so each lookup call gets its own connection
        /// helper.
        /// </summary>
        private Core.Common.clConn clConnObj { get { return new clConn(strConnectionString); } }

        /// <summary>
        /// Import data-access object; like clConnObj, it is created anew each time the property is
        /// read.
        /// </summary>
        public ImportAffiliateHospitalDB ImportAffiliateHospitalObject
        {
            get
            {
                return new ImportAffiliateHospitalDB(strConnectionString);
            }
        }

        /// <summary>
        /// Asks SecurityHelper about the ImportHospital task once for each permission type and
        /// stores the answers in the three flags.
        /// </summary>
        private void GetPermission()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportHospital, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Create);
            this.AllowEdit = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportHospital, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Update);
            this.AllowDelete = SecurityHelper.IsTaskPermissionAllowed(LordeFen.Core.Framework.BaseFrameworkBE.TaskId.Utilities.ImportHospital, LordeFen.Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }

        /// <summary>
        /// Bound list of ConnectTypeMaster entries; none of the handlers here read or fill it.
        /// </summary>
        [BindProperty]
        public List<LordeFen.Core.Business.Hrm.EmployeeBE.ConnectTypeMaster> _AffiliatedServiceList { get; set; }

        /// <summary>
        /// GET needs no setup; the page renders from the values set in the constructor.
        /// </summary>
        public void OnGet()
        {

        }

        /// <summary>
        /// A plain form post just re-renders the page; the import work is done by the named
        /// handlers.
        /// </summary>
        public ActionResult OnPost()
        {
            return Page();
        }

        /// <summary>
        /// Returns the current user's organisation id as a JSON string, used to build
        /// per-organisation paths.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            // With no profile in session, the fallback "0" is returned instead of throwing.
            if (SecuritySession.UserProfile != null)
            {
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Validates an uploaded sheet and returns a JSON string that holds concatenated &lt;li&gt;
        /// messages, which is empty when every check passes. On success, the merged rows are saved
        /// in session for OnPostImportHospital. Any exception, including a missing user profile, is
        /// logged, and its message becomes the response.
        /// </summary>
        public async Task<IActionResult> OnPostValidateHospitalDetails()
        {
            // Every check appends to this one string, so the messages come out in the order the
            // checks run, and emptiness is the only success signal.
            string ValidateStr = string.Empty;
            try
            {
                // Audit entries are written only for a real user id; an id of 0 skips logging but
                // not validation.
                if (SecuritySession.UserProfile.UserId != 0)
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportHospital, "Validate", 0, "", 3, 2023);

                // Only the first posted file is used; any others are ignored.
                if (Request.Form.Files.Count > 0)
                {
                    IFormFile file = Request.Form.Files[0];
                    string filename = file.FileName;

                    // Extensions are checked by the shared Common helper before anything is
                    // written to disk.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(filename))
                    {
                        string strstudentpicture = "";

                        // Relative path, so it resolves against the process working directory;
                        // files are grouped per organisation.
                        string FolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                        LordeFen.Core.Common.Common objComm = new LordeFen.Core.Common.Common(strConnectionString);

                        // The stored name is "Asset_" followed by the local time as month, day,
                        // year, 12-hour hour, minutes, seconds, seven fraction digits and AM/PM
                        // designator, then the original extension, so two uploads only collide if
                        // they land in the same tick.
                        strstudentpicture = "Asset_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(filename);
                        await objComm.UploadImage(strstudentpicture, file, FolderPath);

                        // Same relative path that UploadImage wrote to, so the existence check
                        // below looks in the same place.
                        string FullPathFile = FolderPath + strstudentpicture;


                        // If the upload did not produce a file, the user is asked to import again,
                        // both through TempData and in the JSON reply.
                        if (System.IO.File.Exists(FullPathFile))
                        {
                            // The whole workbook is read into a DataSet; only its first table is
                            // validated and imported.
                            DataSet dtExcelData = (DataSet)ExportToExcelCommon.ReadExcelDataSet(FullPathFile);
                            // Called right after the data is in memory; it deletes the file named
                            // by the session key "FileName" under the current directory's
                            // wwwroot/Content/<OrgId>/.
                            DeleteUploadedFile();

                            // An empty sheet and a sheet over 500 rows each get one plain message,
                            // without <li> markup, and no row checks.
                            if (dtExcelData.Tables[0].Rows.Count > 0)
                            {
                                // Upper bound is inclusive: 500 rows are checked, 501 are
                                // rejected.
                                if (dtExcelData.Tables[0].Rows.Count <= 500)
                                {
                                    // Generic checks from ExportToExcelCommon run first, and their
                                    // text starts the message list.
                                    ValidateStr += ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                                    string sqlstr = "";

                                    sqlstr += "";
                                    sqlstr += "";
                                    // The org id is bound as a parameter, so only this
                                    // organisation's rows are returned.
                                    sqlstr += " select Id,Title,Code from sSupport.tAffiliatedHospitalMaster where OrgId = @rOrgId";

                                    // The first four tables of the returned set are used as the
                                    // country, state, service and hospital lookups; each row
                                    // lookup below filters one of them by title or code.
                                    var getData = await clConnObj.getDataSetAsync(sqlstr, CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, false.ToString()), clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()));
                                    var CountryDs = getData.Tables[0];
                                    var StateDs = getData.Tables[1];
                                    var ServiceDs = getData.Tables[2];
                                    var HospitalDs = getData.Tables[3];
                                    // The header checks below cover 17 required column names, each
                                    // spelled exactly as written, including "Speciallity". Every
                                    // missing one adds its own message, and the row checks that
                                    // follow skip any column that is absent.
                                    var ExcelColumns = dtExcelData.Tables[0].Columns;

                                    if (ExcelColumns.Contains("AffiliatedService") == false)
                                    {
                                        ValidateStr += "<li> AffiliatedService Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Code") == false)
                                    {
                                        ValidateStr += "<li> Code Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Title") == false)
                                    {
                                        ValidateStr += "<li> Title Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Timings") == false)
                                    {
                                        ValidateStr += "<li> Timings Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Speciallity") == false)
                                    {
                                        ValidateStr += "<li> Speciallity Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("StreetOne") == false)
                                    {
                                        ValidateStr += "<li> StreetOne Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("StreetTwo") == false)
                                    {
                                        ValidateStr += "<li> StreetTwo Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("StreetThree") == false)
                                    {
                                        ValidateStr += "<li> StreetThree Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Country") == false)
                                    {
                                        ValidateStr += "<li> Country Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("State") == false)
                                    {
                                        ValidateStr += "<li> State Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("City") == false)
                                    {
                                        ValidateStr += "<li> City Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("ZipCode") == false)
                                    {
                                        ValidateStr += "<li> ZipCode Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("ContactNumber") == false)
                                    {
                                        ValidateStr += "<li> ContactNumber Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("CashLess") == false)
                                    {
                                        ValidateStr += "<li> CashLess Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Remark") == false)
                                    {
                                        ValidateStr += "<li> Remark Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("InActive") == false)
                                    {
                                        ValidateStr += "<li> InActive Column must be required !</li><br />";
                                    }
                                    if (ExcelColumns.Contains("Email") == false)
                                    {
                                        ValidateStr += "<li> Email Column must be required !</li><br />";
                                    }

                                    for (int i = 0; i < dtExcelData.Tables[0].Rows.Count; i++)
                                    {
                                        if (ExcelColumns.Contains("Code"))
                                        {
                                            var duplicate = dtExcelData.Tables[0].AsEnumerable().Where(x => Convert.ToString(x["Code"]) == Convert.ToString(dtExcelData.Tables[0].Rows[i]["Code"])).Count();
                                            if (duplicate > 1)
                                            {
                                                ValidateStr += "<li> Duplicate code found in line no " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        // AffiliatedService is mandatory and must name a service
                                        // in the lookup table.
                                        if (ExcelColumns.Contains("AffiliatedService"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["AffiliatedService"].ToString() == string.Empty)
                                            {
                                                ValidateStr += "<li> AffiliatedService is blank on line " + (i + 2) + " !</li><br />";
                                            }
                                            else
                                            {
                                                // Single quotes are doubled so a title containing an
                                                // apostrophe stays a valid DataTable filter literal.
                                                DataRow[] result = ServiceDs.Select("Title = '" + dtExcelData.Tables[0].Rows[i]["AffiliatedService"].ToString().Replace("'", "''") + "'");
                                                if (result.Length > 0)
                                                {
                                                    // The filter match is then confirmed by comparing
                                                    // the upper-cased cell with the first match's second
                                                    // column, trimmed and upper-cased; so " nursing " in
                                                    // the sheet fails, while "nursing" against "Nursing
                                                    // " passes.
                                                    if (dtExcelData.Tables[0].Rows[i]["AffiliatedService"].ToString().ToUpper() != result[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        ValidateStr += "<li> AffiliatedService is not proper on line " + (i + 2) + " !</li><br />";
                                                    }
                                                }
                                                else
                                                {
                                                    // No row with that title exists, so the service is
                                                    // reported as not proper.
                                                    ValidateStr += "<li> AffiliatedService is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        // Code must be non-blank after trimming and at most 20
                                        // characters long; the length is measured on the untrimmed
                                        // text.
                                        if (ExcelColumns.Contains("Code"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Code"].ToString().Trim() == string.Empty)
                                            {
                                                ValidateStr += "<li> Code is blank on line " + (i + 2) + " !</li><br />";
                                            }
                                            else if (dtExcelData.Tables[0].Rows[i]["Code"].ToString().Length > 20)
                                            {
                                                ValidateStr += "<li> More than 20 characters cannot be entered in Code on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        // Title follows the same rule as Code, with a
                                        // 200-character limit; a title of exactly 200 characters
                                        // is accepted.
                                        if (ExcelColumns.Contains("Title"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Title"].ToString().Trim() == string.Empty)
                                            {
                                                ValidateStr += "<li> Title is blank on line " + (i + 2) + " !</li><br />";
                                            }
                                            else if (dtExcelData.Tables[0].Rows[i]["Title"].ToString().Length > 200)
                                            {
                                                ValidateStr += "<li> More than 200 characters cannot be entered in Title on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        // Timings, Speciallity, Remark and the three street
                                        // columns are optional, and only their length is checked:
                                        // 240, 500, 500 and 150 characters in turn.
                                        if (ExcelColumns.Contains("Timings"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Timings"].ToString().Length > 240)
                                            {
                                                ValidateStr += "<li> More than 240 characters cannot be entered in Timings on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        if (ExcelColumns.Contains("Speciallity"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Speciallity"].ToString().Length > 500)
                                            {
                                                ValidateStr += "<li> More than 500 characters cannot be entered in Speciallity on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        if (ExcelColumns.Contains("Remark"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Remark"].ToString().Length > 500)
                                            {
                                                ValidateStr += "<li> More than 500 characters cannot be entered in Remark on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        if (ExcelColumns.Contains("StreetOne"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["StreetOne"].ToString().Length > 150)
                                            {
                                                ValidateStr += "<li> More than 150 characters cannot be entered in StreetOne on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        if (ExcelColumns.Contains("StreetTwo"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["StreetTwo"].ToString().Length > 150)
                                            {
                                                ValidateStr += "<li> More than 150 characters cannot be entered in StreetTwo on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        if (ExcelColumns.Contains("StreetThree"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["StreetThree"].ToString().Length > 150)
                                            {
                                                ValidateStr += "<li> More than 150 characters cannot be entered in StreetThree on line " + (i + 2) + " !</li><br />";
                                            }
                                        }

                                        // Country and State may be blank; when filled, they must
                                        // match a lookup title by the same filter and upper-case
                                        // comparison used for the service.
                                        if (ExcelColumns.Contains("Country"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Country"].ToString() != string.Empty)
                                            {
                                                DataRow[] result = CountryDs.Select("Title = '" + dtExcelData.Tables[0].Rows[i]["Country"].ToString().Replace("'", "''") + "'");
                                                if (result.Length > 0)
                                                {
                                                    if (dtExcelData.Tables[0].Rows[i]["Country"].ToString().ToUpper() != result[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        ValidateStr += "<li> Country is not proper on line " + (i + 2) + " !</li><br />";
                                                    }
                                                }
                                                else
                                                {
                                                    ValidateStr += "<li> Country is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        if (ExcelColumns.Contains("State"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["State"].ToString() != string.Empty)
                                            {
                                                DataRow[] result = StateDs.Select("Title = '" + dtExcelData.Tables[0].Rows[i]["State"].ToString().Replace("'", "''") + "'");
                                                if (result.Length > 0)
                                                {
                                                    if (dtExcelData.Tables[0].Rows[i]["State"].ToString().ToUpper() != result[0].ItemArray[1].ToString().Trim().ToUpper())
                                                    {
                                                        ValidateStr += "<li> State is not proper on line " + (i + 2) + " !</li><br />";
                                                    }
                                                }
                                                else
                                                {
                                                    ValidateStr += "<li> State is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        // A filled ZipCode must contain none of & < > " ', must
                                        // parse as an int, and must be at most 20 characters long,
                                        // with the first failure being the only one reported.
                                        // "12345" passes, while "12-345" fails the parse.
                                        if (ExcelColumns.Contains("ZipCode"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["ZipCode"].ToString() != string.Empty)
                                            {
                                                // CheckSpecialChar returns the strings "true" or
                                                // "false" rather than a bool, hence the string
                                                // comparison.
                                                string isSpecial = CheckSpecialChar(dtExcelData.Tables[0].Rows[i]["ZipCode"].ToString());
                                                int result;
                                                if (isSpecial == "true")
                                                {
                                                    ValidateStr += "<li> ZipCode Contains special character on line " + (i + 2) + " !</li><br />";
                                                }
                                                else if (!int.TryParse(dtExcelData.Tables[0].Rows[i]["ZipCode"].ToString(), out result))
                                                {
                                                    ValidateStr += "<li> ZipCode is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                                else if (dtExcelData.Tables[0].Rows[i]["ZipCode"].ToString().Length > 20)
                                                {
                                                    ValidateStr += "<li> More than 20 characters cannot be entered in ZipCode on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        // ContactNumber is free text apart from the five
                                        // XML-sensitive characters and a 240-character limit; it
                                        // is not parsed as a number.
                                        if (ExcelColumns.Contains("ContactNumber"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["ContactNumber"].ToString() != string.Empty)
                                            {
                                                string isSpecial = CheckSpecialChar(dtExcelData.Tables[0].Rows[i]["ContactNumber"].ToString());

                                                if (isSpecial == "true")
                                                {
                                                    ValidateStr += "<li> ContactNumber Contains special character on line " + (i + 2) + " !</li><br />";
                                                }
                                                else if (dtExcelData.Tables[0].Rows[i]["ContactNumber"].ToString().Length > 240)
                                                {
                                                    ValidateStr += "<li> More than 240 characters cannot be entered in ContactNumber on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        // CashLess and InActive accept a blank value or, in any
                                        // letter case, YES, Y, 1, N, NO or 0; "yes" passes after
                                        // upper-casing, while "true" is rejected.
                                        if (ExcelColumns.Contains("CashLess"))
                                        {
                                            // Quotes are doubled before the comparison, so any
                                            // value containing a quote cannot match an accepted
                                            // word.
                                            string strValueCashLess = dtExcelData.Tables[0].Rows[i]["CashLess"].ToString().Replace("'", "''");
                                            if (strValueCashLess != string.Empty)
                                            {
                                                strValueCashLess = strValueCashLess.ToUpper();
                                                if (strValueCashLess != "YES" & strValueCashLess != "Y" & strValueCashLess != "1" & strValueCashLess != "N" & strValueCashLess != "NO" & strValueCashLess != "0")
                                                {
                                                    ValidateStr += "<li>CashLess is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                            }

                                        }

                                        if (ExcelColumns.Contains("InActive"))
                                        {
                                            string strValue = dtExcelData.Tables[0].Rows[i]["InActive"].ToString().Replace("'", "''");
                                            if (strValue != string.Empty)
                                            {
                                                strValue = strValue.ToUpper();
                                                if (strValue != "YES" & strValue != "Y" & strValue != "1" & strValue != "N" & strValue != "NO" & strValue != "0")
                                                {
                                                    ValidateStr += "<li>InActive is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                            }
                                        }

                                        // A filled Email is matched against the pattern below
                                        // case-insensitively, then length-checked.
                                        if (ExcelColumns.Contains("Email"))
                                        {
                                            if (dtExcelData.Tables[0].Rows[i]["Email"].ToString() != string.Empty)
                                            {
                                                //Emailvalidation
                                                string pattern = @"^[A-Z0-9._%+-]+@([A-Z0-9-]+\.)+[A-Z]{2,4}$";

                                                bool boolean = System.Text.RegularExpressions.Regex.IsMatch(dtExcelData.Tables[0].Rows[i]["Email"].ToString(), pattern, RegexOptions.IgnoreCase);
                                                if (!boolean)
                                                {
                                                    ValidateStr += "<li> Email is not proper on line " + (i + 2) + " !</li><br />";
                                                }
                                                else if (dtExcelData.Tables[0].Rows[i]["Email"].ToString().Length > 240)
                                                {
                                                    ValidateStr += "<li> More than 50 characters cannot be entered in Email on line " + (i + 2) + " !</li><br />";
                                                }

                                            }
                                        }
                                        // Runs after each row as long as no message has been
                                        // collected yet. Each call rebuilds and stores the whole
                                        // sheet in session again, so the session copy only exists
                                        // when the first rows are error-free, and it is refreshed
                                        // on every clean row after that.
                                        if (ValidateStr == "")
                                        {
                                            meargeDataTable(dtExcelData, CountryDs, StateDs, ServiceDs, HospitalDs);
                                        }
                                    }
                                }
                                else
                                {
                                    // Returned when the sheet has more than 500 rows.
                                    ValidateStr += "You can not import more then 500 examination data";
                                }
                            }
                            else
                            {
                                ValidateStr += "Data not found in the sheet";
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "File not exists, Please import file again";
                            ValidateStr = "<li>File not exists, Please import file again</li><br />";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "File is not valid";
                        ValidateStr = "<li>File is not valid</li><br />";
                    }
                }
                else
                {
                    // No file was posted, so no audit check result or other message is added.
                    ValidateStr = "<li>File not found</li><br />";
                }
            }
            catch (Exception ex)
            {
                // The exception text replaces any messages collected so far and goes straight back
                // to the client.
                Log.Error(ex, ex.Message);
                ValidateStr = ex.Message;
            }

            // An empty string tells the client that validation passed and that the session holds
            // the rows to import.
            return new JsonResult(ValidateStr);
        }

        /// <summary>
        /// Second step of the import: turns the rows saved in session by the validate post into XML
        /// and passes them to ImportHospitals with the current user and org ids. It returns "" on
        /// success, or a message if the session entry is missing or the import throws.
        /// </summary>
        public async Task<IActionResult> OnPostImportHospital()
        {
            string strRes = "";
            string data = "";

            System.Text.StringBuilder strHospitalXML = new System.Text.StringBuilder();
            // This audit call is made before any checks, whatever the user id, and uses a numeric
            // screen id rather than the ImportHospital constant used elsewhere.
            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, 20480, "Import", 0, "", 3, 2023);

            // Without a prior clean validation, the session entry is absent and the import is
            // refused with a request to upload again.
            if (_httpContextAccessor.HttpContext.Session.GetObject<DataSet>("DetailDs") == null)
            {
                strRes = "File not exists, Please import file again";
            }
            else
            {
                DataSet ds = _httpContextAccessor.HttpContext.Session.GetObject<DataSet>("DetailDs");

                // One <Hospitals> root element, holding one self-closing <Examination> element per
                // row; every value is written as a single-quoted attribute.
                strHospitalXML.Append("<Hospitals>");
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    strHospitalXML.Append("<Examination");
                    // Id columns and the short fields are escaped with SecurityElement.Escape,
                    // which replaces & < > " ' with standard XML entities.
                    strHospitalXML.Append(" ServiceId='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["ServiceId"].ToString()) + "'");
                    strHospitalXML.Append(" CountryId='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["CountryId"].ToString()) + "'");
                    strHospitalXML.Append(" StateId='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["StateId"].ToString()) + "'");
                    strHospitalXML.Append(" HospitalId='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["HospitalId"].ToString()) + "'");
                    // Free-text fields go through ReplaceSpecialChar instead, which swaps the same
                    // five characters for #-prefixed tokens; the attribute then contains no raw
                    // XML-sensitive characters, but the text differs from standard entity
                    // escaping.
                    strHospitalXML.Append(" Code='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Code"].ToString()) + "'");
                    strHospitalXML.Append(" Title='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Title"].ToString()) + "'");
                    strHospitalXML.Append(" Timings='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Timings"].ToString()) + "'");
                    strHospitalXML.Append(" Speciallity='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Speciallity"].ToString()) + "'");
                    strHospitalXML.Append(" StreetOne='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["StreetOne"].ToString()) + "'");
                    strHospitalXML.Append(" StreetTwo='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["StreetTwo"].ToString()) + "'");
                    strHospitalXML.Append(" StreetThree='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["StreetThree"].ToString()) + "'");
                    strHospitalXML.Append(" City='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["City"].ToString()) + "'");
                    strHospitalXML.Append(" ZipCode='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["ZipCode"].ToString()) + "'");
                    strHospitalXML.Append(" ContactNumber='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["ContactNumber"].ToString()) + "'");
                    strHospitalXML.Append(" CashLess='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["CashLess"].ToString()) + "'");
                    strHospitalXML.Append(" InActive='" + System.Security.SecurityElement.Escape(ds.Tables[0].Rows[j]["InActive"].ToString()) + "'");
                    strHospitalXML.Append(" Remark='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Remark"].ToString()) + "'");
                    strHospitalXML.Append(" Email='" + ReplaceSpecialChar(ds.Tables[0].Rows[j]["Email"].ToString()) + "'");

                    // Every attribute is written, so an empty cell becomes an empty attribute and
                    // an unmatched id stays "0".
                    strHospitalXML.Append(" />");
                }
                strHospitalXML.Append("</Hospitals>");

                // The finished XML is built before the try block, so only the database call and
                // the audit log inside it can produce the "Error on loading data" reply.
                data = strHospitalXML.ToString();
                try
                {
                    // The session entry is not removed afterwards, so posting import again sends
                    // the same rows a second time.
                    await ImportAffiliateHospitalObject.ImportHospitals(data, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.OrgId);
                    if (SecuritySession.UserProfile.UserId != 0)
                        await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)BaseframeworkScreenId.Utilities.ImportHospital, "Import", 0, "", 3, 2023);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    // The detailed exception goes to the log, while the client only sees a generic
                    // message.
                    strRes = "Error on loading data";
                }
            }
            // An empty string means the import call completed without throwing.
            return new JsonResult(strRes);
        }

        /// <summary>
        /// Copies the sheet's first table into a string-typed table, adds ServiceId, CountryId,
        /// StateId and HospitalId columns defaulting to "0", fills them from the lookups and stores
        /// the result in session as "DetailDs" for OnPostImportHospital.
        /// </summary>
        private void meargeDataTable(DataSet dtExcelData, DataTable CountryDs, DataTable StateDs, DataTable ServiceDs, DataTable HospitalDs)
        {
            DataSet BindDs = new DataSet();
            DataTable dt = new DataTable();

            // Every sheet column is recreated as string, so numbers and dates from the workbook
            // are carried forward as text.
            foreach (var item in dtExcelData.Tables[0].Columns)
            {
                dt.Columns.Add(new DataColumn(((DataColumn)item).ColumnName, typeof(string)));
            }

            // Each id column defaults to "0", which then stands for "no match" in the XML built at
            // import.
            DataColumn fragranceColumn = new DataColumn("ServiceId", typeof(string));
            fragranceColumn.DefaultValue = "0";
            dt.Columns.Add(fragranceColumn);

            DataColumn CountryIdColumn = new DataColumn("CountryId", typeof(string));
            CountryIdColumn.DefaultValue = "0";
            dt.Columns.Add(CountryIdColumn);

            DataColumn StateIdColumn = new DataColumn("StateId", typeof(string));
            StateIdColumn.DefaultValue = "0";
            dt.Columns.Add(StateIdColumn);

            DataColumn HospitalIdIdColumn = new DataColumn("HospitalId", typeof(string));
            HospitalIdIdColumn.DefaultValue = "0";
            dt.Columns.Add(HospitalIdIdColumn);

            // The added id columns come after all sheet columns, so a row's ItemArray fills the
            // sheet columns by position, and the four id columns keep their "0" defaults.
            foreach (DataRow row in dtExcelData.Tables[0].Rows)
            {
                dt.Rows.Add(row.ItemArray);
            }

            // The lookup tests repeat the validation rules, so only values that validated get an
            // id; for example, Country "india" against a lookup row (5, "India") sets CountryId to
            // 5.
            for (int k = 0; k < dt.Rows.Count; k++)
            {
                // AffiliatedService is matched without a blank check, since validation already
                // required it to be filled.
                DataRow[] ServiceRows = ServiceDs.Select("Title = '" + dt.Rows[k]["AffiliatedService"].ToString().Replace("'", "''") + "'");
                if (ServiceRows.Length > 0 && (dt.Rows[k]["AffiliatedService"].ToString().ToUpper() == ServiceRows[0].ItemArray[1].ToString().Trim().ToUpper()))
                {
                    dt.Rows[k]["ServiceId"] = ServiceRows[0].ItemArray[0];
                }


                if (dt.Rows[k]["Country"].ToString() != string.Empty)
                {
                    DataRow[] CountryRows = CountryDs.Select("Title = '" + dt.Rows[k]["Country"].ToString().Replace("'", "''") + "'");
                    if (CountryRows.Length > 0 && dt.Rows[k]["Country"].ToString().ToUpper() == CountryRows[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        dt.Rows[k]["CountryId"] = CountryRows[0].ItemArray[0];
                    }
                }

                if (dt.Rows[k]["State"].ToString() != string.Empty)
                {
                    DataRow[] StateRows = StateDs.Select("Title = '" + dt.Rows[k]["State"].ToString().Replace("'", "''") + "'");
                    if (StateRows.Length > 0 && dt.Rows[k]["State"].ToString().ToUpper() == StateRows[0].ItemArray[1].ToString().Trim().ToUpper())
                    {
                        dt.Rows[k]["StateId"] = StateRows[0].ItemArray[0];
                    }
                }

                // Hospitals are matched by Code against the third column of the hospital lookup; a
                // match stores that row's first column as HospitalId, and an unknown code keeps
                // "0".
                if (dt.Rows[k]["Code"].ToString() != string.Empty)
                {
                    DataRow[] HospitalRows = HospitalDs.Select("Code = '" + dt.Rows[k]["Code"].ToString().Replace("'", "''") + "'");
                    if (HospitalRows.Length > 0 && dt.Rows[k]["Code"].ToString().ToUpper() == HospitalRows[0].ItemArray[2].ToString().Trim().ToUpper())
                    {
                        dt.Rows[k]["HospitalId"] = HospitalRows[0].ItemArray[0];
                    }
                }
            }

            // The set holds this one table, which OnPostImportHospital reads as Tables[0].
            BindDs.Tables.Add(dt);
            // Stored under "DetailDs" with SetObject; it is replaced on every call, so only the
            // latest merge is kept.
            _httpContextAccessor.HttpContext.Session.SetObject("DetailDs", BindDs);
        }

        /// <summary>
        /// Reports whether the value contains any of &amp; &gt; " &lt; ' as the string "true", and
        /// otherwise as "false"; an empty value gives "false".
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string strRes = "false";

            if (Val.Contains("&") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                strRes = "true";
            }
            return strRes;
        }

        /// <summary>
        /// Replaces the five XML-sensitive characters with #amp;, #gt;, #quot;, #lt; and #39;. For
        /// example, "A&amp;B &lt;x&gt;" becomes "A#amp;B #lt;x#gt;". The replacement text never
        /// contains an original character, so the order of the replacements does not change the
        /// result.
        /// </summary>
        private static string ReplaceSpecialChar(string str)
        {
            str = str.Replace("&", "#amp;");
            str = str.Replace(">", "#gt;");
            str = str.Replace("\"", "#quot;");
            str = str.Replace("<", "#lt;");
            str = str.Replace("'", "#39;");
            return str;
        }

        /// <summary>
        /// Deletes the file at wwwroot/Content/&lt;OrgId&gt;/ under the current directory, using
        /// the name stored in session under "FileName"; if that file is missing, nothing happens.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                // The path is rebuilt from the working directory, which is also the directory the
                // relative upload path resolves against.
                string wwwpath = System.IO.Directory.GetCurrentDirectory() + "/wwwroot/Content/";
                if (System.IO.File.Exists(wwwpath + SecuritySession.UserProfile.OrgId.ToString() + "/" + _httpContextAccessor.HttpContext.Session.GetString("FileName")))
                {
                    System.IO.File.Delete(wwwpath + SecuritySession.UserProfile.OrgId.ToString() + "/" + _httpContextAccessor.HttpContext.Session.GetString("FileName"));
                }
            }
            catch (Exception ex)
            {
                // A failed delete is logged and reported through TempData, without stopping
                // validation.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }

    }
}
