/*
 * Takes an uploaded Excel sheet of assets, checks it row by row against lookup tables and fixed
 * rules, and passes all rows as one XML string to ImportAssetDB.ImportAsset for saving.
 * OnPostUploadExcel saves the file under the organisation's Content folder and keeps its name in
 * session. Both it and OnPostImport read the sheet into a DataSet, delete the file, enforce a 1 to
 * 500 row range, run column checks, then call GetXmlString. GetXmlString builds one ImportAsset
 * element per row while appending problems to the shared Validate field, and calls UploadString
 * only when Validate stays empty. Results reach the user through TempData or JSON, and two export
 * handlers return the category and location master lists as spreadsheet files.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Business;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using static LordeFen.Infrastructure.Business.Hrm.EmployeeDA.ImportAssetDB;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportAsset
{
    using Common = LordeFen.Core.Common.Common;
    using utilities_menu = LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Utilities;

    /// <summary>
    /// Page model for the asset import screen. Instance fields such as Validate and RecordNo carry
    /// state from one helper call to the next within a single handler run, and start fresh on each
    /// request because a new model is built per request.
    /// </summary>
    public class IndexModel : MasterPageModel
    {

        /// <summary>
        /// Supplies WebRootPath, which OnPostImport uses to locate the uploaded file.
        /// </summary>
        private IWebHostEnvironment _environment;
        /// <summary>
        /// Title text set in the constructor from SetScreenTitle for the ImportAsset screen id.
        /// </summary>
        public string ScreenName { get; set; }
        /// <summary>
        /// Gives the handlers the current HttpContext, whose Session holds the FileName key shared
        /// by the upload, import and delete steps.
        /// </summary>
        public IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Connection settings built from getconnectionstring(configuration); every database helper
        /// property below builds its object from this value.
        /// </summary>
        private IOptions<ConnectionStrings> strConnectionString;

        [BindProperty]
        public IFormFile Upload { get; set; }
        /// <summary>
        /// Summary text set by UploadString after a save, combining the sheet's row count with
        /// RecordNo.
        /// </summary>
        [BindProperty]
        public string TotalNoImport { get; set; }
        /// <summary>
        /// Set by GetXmlString to the line number of the last row it processed. Rows are numbered
        /// from 2, so three processed rows leave it at 4.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; set; }
        /// <summary>
        /// Receives the first sheet's table after a save whose status was not the error value.
        /// </summary>
        [BindProperty]
        public DataTable _dtAssetObj { get; set; }
        /// <summary>
        /// Collects validation messages from ValidateImportFields, ValidateImportFile and every row
        /// of GetXmlString, joined with &lt;br&gt;. Only an empty string lets GetXmlString hand the
        /// XML on to UploadString.
        /// </summary>
        string Validate = "";


        /// <summary>
        /// The injected connection options go only to the base constructor; this class then sets
        /// its own copy from configuration.
        /// </summary>
        public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment environment, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            // Any exception here is logged and swallowed, so the model is still built. Fields
            // assigned after the failing step stay null, and handlers that later use them fail
            // inside their own catch blocks.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                // Must run after strConnectionString is assigned, because SetScreenTitle receives
                // it.
                ScreenName = SetScreenTitle(utilities_menu.ImportAsset, strConnectionString);
                _httpContextAccessor = httpContextAccessor;
                _environment = environment;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Builds a fresh clConn on every access. A single expression such as getDataSetAsync(...,
        /// GetSqlParam(...)) therefore creates two separate instances.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get
            {

                return new LordeFen.Core.Common.clConn(strConnectionString);

            }

        }
        /// <summary>
        /// Also built anew on each access; UploadString uses it once per save.
        /// </summary>
        public ImportAssetDB ImportAssetDBObject
        {
            get
            {
                return new ImportAssetDB(strConnectionString);
            }
        }
        /// <summary>
        /// Combines the connection settings with the accessor; the export handlers use it to
        /// resolve a screen from a menu id.
        /// </summary>
        public SecurityCommonFunctionsDB SecurityCommonFunctionsDBObj
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor);
            }
        }

        /// <summary>
        /// Renders the page without loading any data.
        /// </summary>
        public void OnGet()
        {
        }
        /// <summary>
        /// Plain post back that only re-renders the page; uploads and imports go through the named
        /// handlers below.
        /// </summary>
        public ActionResult OnPost()
        {
            return Page();
        }
        /// <summary>
        /// Returns the current organisation id as JSON text when CheckNullString of the user
        /// profile is non-empty. Otherwise it returns the string "0", so a caller can tell whether
        /// a session profile is present.
        /// </summary>
        public JsonResult OnPostGetSession()
        {
            if (LordeFen.Core.Common.Common.CheckNullString(SecuritySession.UserProfile) != "")
            {
                var File = Upload;
                return new JsonResult(SecuritySession.UserProfile.OrgId.ToString());
            }
            else
            {
                return new JsonResult("0");
            }
        }

        /// <summary>
        /// Imports a file that an earlier upload saved, finding it through the FileName session
        /// key. Error paths set TempData["ErrorMessage"] and re-render the page. The empty-sheet
        /// case is the exception and returns JSON instead.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {

                ImportUser Obj = new ImportUser();
                List<ImportUser> Objlist = new List<ImportUser>();
                DataSet dsExcelData = new DataSet();

                // Without the session key, control falls through to the "Please upload file"
                // message at the end of the try block.
                if (_httpContextAccessor.HttpContext.Session.GetString("FileName") != null)
                {
                    // Path is WebRootPath/Content/{OrgId}/{FileName}, so a user's upload is looked
                    // up only in the folder of their own organisation.
                    string contentFile1 = System.IO.Path.Combine(_environment.WebRootPath, "Content/" + SecuritySession.UserProfile.OrgId.ToString(), _httpContextAccessor.HttpContext.Session.GetString("FileName"));
                    bool fileExists = System.IO.File.Exists(contentFile1);
                    if (fileExists == true)
                    {
                        string filename = contentFile1;
                        if (filename != null)
                        {
                            // The whole sheet is read into memory before the file is deleted, so
                            // every later check uses the DataSet. From here on, the user must
                            // upload again to retry.
                            dsExcelData = ExportToExcelCommon.ReadExcelDataSet(filename);
                            DeleteUploadedFile();
                            // Row limit: 500 rows pass and 501 stop with a message. Zero rows
                            // return a JSON error object, not the page.
                            if (dsExcelData.Tables[0].Rows.Count > 500)
                            {
                                TempData["ErrorMessage"] = "You can not import more then 500 Asset data";
                                return Page();
                            }
                            else if (dsExcelData.Tables[0].Rows.Count <= 0)
                            {
                                return new JsonResult(new
                                {
                                    success = -1,
                                    data = "Sheet is Empty, Please Import Valid File"
                                });
                            }

                            if (dsExcelData.Tables[0].Rows.Count > 0)
                            {

                                // Loads the expected column definitions stored for the
                                // "ImportAsset" functionality. ValidateImportFields compares them
                                // with the sheet and ValidateImportFile checks the table. Their
                                // two message strings are concatenated, so an empty result means
                                // both passed.
                                var sqlQuery = SQLQueries.GetExcelStaticValue;
                                var DsColumns = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportAsset") });
                                Validate = ExportToExcelCommon.ValidateImportFields(DsColumns, dsExcelData);
                                Validate = Validate + ExportToExcelCommon.ValidateImportFile(dsExcelData.Tables[0]);

                                // Only a sheet that passes both structural checks reaches the row
                                // checks. GetXmlString sets TempData itself, and its returned XML
                                // is not used here.
                                if (Validate == "")
                                {
                                    await GetXmlString(dsExcelData);
                                }
                                else
                                {
                                    TempData["ErrorMessage"] = Validate;
                                }
                                return Page();
                            }
                            return Page();
                        }
                        return Page();
                    }
                    // Reached when the session still names a file that is not on disk.
                    TempData["ErrorMessage"] = "File not exists, Please import file again";
                    return Page();
                }
                TempData["ErrorMessage"] = "Please upload file";
            }
            catch (Exception ex)
            {
                // Deleting here also covers exceptions raised before the earlier delete, such as a
                // failure while reading the workbook.
                Log.Error(ex, ex.Message);
                DeleteUploadedFile();
                TempData["ErrorMessage"] = "Error on Importing data:<br>" + ex.Message;
            }
            return Page();
        }

        /// <summary>
        /// Turns each sheet row into one ImportAsset element with single-quoted attributes inside a
        /// &lt;Table&gt; root, checking values along the way. Column positions are fixed: 0 Code, 1
        /// Name, 2 category, 3 model, 4 specification, 5 accessories, 6 service entry date, 7 and 8
        /// maintenance and alert days, 9 location, 10 usage status, 11 critical, 12 AMC, 13 vendor,
        /// 14 and 15 costs, 16 to 19 check data, 20 to 24 renewal data, 25 maintenance flag, 26
        /// purchase cost and 27 renew last date. A sheet with fewer than 28 columns throws and
        /// lands in the catch.
        /// </summary>
        private async Task<string> GetXmlString(DataSet dsExcelData)
        {
            try
            {
                XMLConversion XmlConversionservice = new XMLConversion();
                StringBuilder StrXmlDoc = new StringBuilder();
                DataTable dt = new DataTable();
                dt = dsExcelData.Tables[0];
                bool IsObsolete = false;
                // The category, location, vendor and frequency lists are each loaded once before
                // the loop and then searched in memory per row with DataTable.Select. Category and
                // location rows are limited to the user's organisation and to non-obsolete
                // entries.
                DataSet DsCategory = await clConnObj.getDataSetAsync("select id,Title from sFixedAsset.tCategoryMaster where IsObsolete=@rIsObsolete and OrgId = @rOrgId", CommandType.Text, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString())
                            ,clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        });
                DataSet DsCurrentlocation = await clConnObj.getDataSetAsync("select id,Title from  sFixedAsset.tLocationMaster where IsObsolete=@rIsObsolete and OrgId = @rOrgId", CommandType.Text, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())

                        });
                // Vendor Name is aliased as Title, so the same "Title = '...'" filter used for the
                // other lists works on vendors.
                DataSet DsVendorName = await clConnObj.getDataSetAsync("SELECT Id, Name AS Title, Code FROM   sFixedAsset.tVendorMaster WHERE  IsObsolete = @rIsObsolete", CommandType.Text, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                            clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                        });
                // Frequencies are filtered only on IsObsolete and ordered by Title; only the first
                // Select match is used later.
                DataSet DsDaliyCheckFrequency = await clConnObj.getDataSetAsync("SELECT Id,Title FROM sCommon.tFrequencyMaster WHERE IsObsolete = @rIsObsolete  ORDER BY Title", CommandType.Text, new SqlParameter[]
                {
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                });
                // Usage statuses come from this fixed list of seven title and id pairs, not from a
                // query. A sheet value must equal one of these titles, ignoring case, for
                // UsageStatusId to be written.
                DataTable DtUsesworks = new DataTable();
                DtUsesworks.Columns.Add("Id");
                DtUsesworks.Columns.Add("Title");
                DtUsesworks.Rows.Add("121", "Spare");
                DtUsesworks.Rows.Add("122", "Deployed");
                DtUsesworks.Rows.Add("123", "Maintenance");
                DtUsesworks.Rows.Add("124", "Retired");
                DtUsesworks.Rows.Add("125", "Removed");
                DtUsesworks.Rows.Add("545", "Working");
                DtUsesworks.Rows.Add("546", "Not Working");
                // Wrapped in a DataSet so it can be read with the same Tables[0].Select pattern as
                // the queried lists.
                DataSet dtUseswork = new DataSet("table");
                dtUseswork.Tables.Add(DtUsesworks);



                // Row messages count from 2: the first data row is reported as Line No 2 and the
                // third as Line No 4.
                int rowCnt = 2;
                string RootNode = "ImportAsset";
                // Elements are separated by CRLF and carry attributes only, with no child
                // elements.
                StrXmlDoc.Append("<Table>" + "\r\n");
                if (dt != null)
                {
                    string firstColumn = dt.Columns[0].ToString();
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The loop stops at the first row whose first five cells are all blank.
                        // Rows after it are neither checked nor imported, even if they hold data.
                        if (string.IsNullOrEmpty(dr[0].ToString().Trim())
                            && string.IsNullOrEmpty(dr[1].ToString().Trim())
                              && string.IsNullOrEmpty(dr[2].ToString().Trim())
                                && string.IsNullOrEmpty(dr[3].ToString().Trim())
                                  && string.IsNullOrEmpty(dr[4].ToString().Trim()))
                        {
                            break;
                        }
                        StrXmlDoc.Append("<" + RootNode + " ");
                        // A blank code is written as an empty Code attribute and skips the
                        // existence check below. Quotes are removed before ReplaceSpecialChar, so
                        // the value cannot end the single-quoted attribute early.
                        if (dr[0].ToString().Trim() != null && dr[0].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[0].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("Code = '" + "" + "' ");
                        }
                        var cnt = 0;

                        // A non-blank code must already exist in tAssetMaster. A COUNT of 0 adds a
                        // "code not Found" message for this line, and any positive count passes.
                        // Each such row costs one database query.
                        if (dr[0].ToString().Trim() != null && dr[0].ToString().Trim() != "")
                        {
                            string code = "select COUNT(*) as 'count' from sAssetManagement.tAssetMaster where Code = @rCode";
                            var Resultcode = await clConnObj.getDataSetAsync(code, CommandType.Text, new SqlParameter[]{
                            clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, dr[0].ToString().Replace("'", "''")),
                        });

                            if (Resultcode.Tables[0].ToString() != null)
                            {
                                cnt = Convert.ToInt32(Resultcode.Tables[0].Rows[0][0].ToString());
                            }
                            else
                            {
                                cnt = 0;
                            }
                            if (cnt == 0)
                            {
                                // This if/else pattern recurs for every message: the first message
                                // is stored as is and later ones get a <br> prefix. Three problems
                                // therefore render as three lines.
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " code not Found.";
                                }
                                else
                                {
                                    Validate = "Line No  " + rowCnt.ToString() + " code not Found.";
                                }
                            }

                        }
                        // Name is required. A blank name adds a message and leaves the Name
                        // attribute out entirely.
                        if (dr[1].ToString().Trim() != null && dr[1].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("Name = '" + XmlConversionservice.ReplaceXMLSymbols(dr[1].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br>" + " Line No  " + rowCnt.ToString() + " Name Cannot be blank. ";
                            }
                            else
                            {
                                Validate = "Line No  " + rowCnt.ToString() + " Name Cannot be blank.";
                            }
                        }

                        // The lookup takes Title (column 1) from the first matching row. A blank
                        // category gives the filter Title = '', which matches nothing. Cat then
                        // stays empty and equals the blank input, so there is no message and no
                        // CategoryId attribute.
                        var Cat = "";
                        DsCategory.Tables[0].Select("Title = '" + dr[2].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            Cat = DsCategory.Tables[0].Select("Title = '" + dr[2].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch { Cat = ""; }

                        // The id lookup also turns non-breaking spaces into ordinary spaces before
                        // matching, and reads column 0, the id.
                        var Catid = "";
                        DsCategory.Tables[0].Select("Title = '" + dr[2].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'");
                        try
                        {
                            Catid = DsCategory.Tables[0].Select("Title = '" + dr[2].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch { Catid = ""; }

                        if (Catid != "")
                        {
                            // Ids pass through Convert.ToInt64, so the attribute holds the plain
                            // integer text of the stored id.
                            StrXmlDoc.Append("CategoryId = '" + Convert.ToInt64(Catid).ToString() + "' ");
                        }

                        // DataTable.Select compares text case-insensitively by default, so
                        // "laptop" finds "Laptop". Comparing the upper-cased forms keeps such a
                        // match from being reported as not found.
                        if (Cat.ToUpper() != dr[2].ToString().Trim().ToUpper())
                        {
                            if (Validate != null && Validate != "")
                            {
                                // The cell text is HTML-encoded because the messages are joined
                                // with <br> markup and shown as HTML.
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[2].ToString().Trim()) + "  Cannot be Found. ";

                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[2].ToString().Trim()) + "  Cannot be Found.";
                            }
                        }
                        // ModelNumber, like Code, uses the # placeholders from ReplaceSpecialChar.
                        // A blank cell gives an empty attribute, not an error.
                        if (dr[3].ToString().Trim() != null && dr[3].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("ModelNumber = '" + ReplaceSpecialChar(dr[3].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ModelNumber = '" + "" + "' ");
                        }

                        if (dr[4].ToString().Trim() != null && dr[4].ToString().Trim() != "")
                        {
                            // Specification and Accessories use real XML escaping, so & is stored
                            // as &amp;. Code and ModelNumber use the # placeholders instead.
                            StrXmlDoc.Append("Specification = '" + EncodeXmlAttribute(dr[4].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("Specification = '" + "" + "' ");
                        }



                        if (dr[5].ToString().Trim() != null && dr[5].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("Accessories = '" + EncodeXmlAttribute(dr[5].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("Accessories = '" + "" + "' ");
                        }

                        // A service entry date is required on every row. Text that
                        // Convert.ToDateTime cannot parse under the server's current culture adds
                        // a message instead of ending the loop.
                        if (dr[6].ToString().Trim() != null && dr[6].ToString().Trim() != "")
                        {
                            try
                            {
                                // In a custom format string, "/" is replaced by the current
                                // culture's date separator, so the written text depends on the
                                // server culture.
                                StrXmlDoc.Append("ServiceEntry = '" + Convert.ToDateTime(dr[6].ToString().Trim().Replace("'", "")).ToString("yyyy/MM/dd") + "' ");

                            }
                            catch
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "  Service Entry Date  Cannot be blank. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + "  MService Entry Date Cannot be blank.";
                                }

                            }

                        }
                        else
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Service Entry Date Cannot be blank. ";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " Service Entry Date Cannot be blank.";
                            }
                        }



                        // Maintenance days are required only when column 25, the maintenance flag,
                        // reads YES, Y or 1 after upper-casing without trimming. Otherwise a blank
                        // cell just leaves the attribute out.
                        if (dr[7].ToString().Trim() != null && dr[7].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("MaintenancePeriod = '" + ReplaceSpecialChar(dr[7].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else if (dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "  Maintenance Period Days  Cannot be blank. ";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  Maintenance Period Days Cannot be blank.";
                            }
                        }

                        // Alert days follow the same rule: required only when the maintenance flag
                        // is set.
                        if (dr[8].ToString().Trim() != null && dr[8].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("MaintenanceAlertPeriod = '" + ReplaceSpecialChar(dr[8].ToString().Trim().Replace("'", "")) + "' ");
                        }
                        else if (dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Alert Period Days Cannot be blank. ";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  Alert Period Days Cannot be blank.";
                            }
                        }


                        // The location lookup follows the category pattern, matching Title within
                        // the user's organisation.
                        var cl = "";
                        DsCurrentlocation.Tables[0].Select("Title = '" + dr[9].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            cl = DsCurrentlocation.Tables[0].Select("Title = '" + dr[9].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                        }
                        catch { cl = ""; }

                        var clid = "";
                        DsCurrentlocation.Tables[0].Select("Title = '" + dr[9].ToString().Trim().Replace("'", "''") + "'");
                        try
                        {
                            clid = DsCurrentlocation.Tables[0].Select("Title = '" + dr[9].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                        }
                        catch { clid = ""; }

                        // A found location writes CurrentlocationId, and a missing id counts as an
                        // error only under the maintenance flag. An unknown non-blank name also
                        // fails the not-found check below, so one bad name with the flag set
                        // produces two messages.
                        if (clid != "")
                        {
                            StrXmlDoc.Append("CurrentlocationId = '" + Convert.ToInt64(clid).ToString() + "' ");
                        }
                        else if (dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Current Location Cannot be blank. ";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  Current Location Cannot be blank.";
                            }
                        }

                        if (cl.ToUpper() != dr[9].ToString().Trim().ToUpper())
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[9].ToString().Trim()) + "  Cannot be Found. ";

                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[9].ToString().Trim()) + "  Cannot be Found.";
                            }
                        }



                        // Both usage lookups normalise non-breaking spaces. The indexes [0][1] and
                        // [0][0] read Title and Id from the first match.
                        var usar = "";
                        dtUseswork.Tables[0].Select("Title = '" + dr[10].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'");
                        try
                        {
                            usar = dtUseswork.Tables[0].Select("Title = '" + dr[10].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'")[0][1].ToString();
                        }
                        catch { usar = ""; }

                        var useid = "";
                        dtUseswork.Tables[0].Select("Title = '" + dr[10].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'");
                        try
                        {
                            useid = dtUseswork.Tables[0].Select("Title = '" + dr[10].ToString().Trim().Replace("\u00A0", " ").Replace("'", "''") + "'")[0][0].ToString();
                        }
                        catch { useid = ""; }

                        if (useid.ToString() != "" && useid.ToString() != null)
                        {
                            StrXmlDoc.Append("UsageStatusId = '" + Convert.ToInt64(useid).ToString() + "' ");
                        }
                        // A blank status passes this comparison because both sides are empty, and
                        // is caught by the separate blank check below. A misspelt status gets only
                        // the not-found message.
                        if (usar.ToUpper() != dr[10].ToString().Trim().ToUpper())
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " UsageStatus- " + EncodeHtml(dr[10].ToString().Trim()) + "  Cannot be Found. ";

                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " UsageStatus- " + EncodeHtml(dr[10].ToString().Trim()) + "  Cannot be Found.";
                            }
                        }

                        if (dr[10].ToString().Trim() == null || dr[10].ToString().Trim() == "")
                        {
                            if (Validate != null && Validate != "")
                            {
                                Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Usage Status Cannot be blank. ";
                            }
                            else
                            {
                                Validate = " Line No  " + rowCnt.ToString() + " Usage Status Cannot be blank.";
                            }

                        }

                        // Yes/no columns map YES, Y or 1 to 1 and everything else, including
                        // blanks, to 0. The cell is upper-cased but not trimmed, so " yes" with a
                        // leading space reads as 0.
                        if (dr[11].ToString().ToUpper() == "YES" || dr[11].ToString().ToUpper() == "Y" || dr[11].ToString().ToUpper() == "1")
                        {
                            StrXmlDoc.Append("IsCritical = '" + 1 + "' ");
                        }
                        else if (dr[11].ToString().ToUpper() == "0" || dr[11].ToString().ToUpper() == "N" || dr[11].ToString().ToUpper() == "NO")
                        {
                            StrXmlDoc.Append("IsCritical = '" + 0 + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("IsCritical = '" + 0 + "' ");
                        }

                        if (dr[12].ToString().ToUpper() == "YES" || dr[12].ToString().ToUpper() == "Y" || dr[12].ToString().ToUpper() == "1")
                        {
                            StrXmlDoc.Append("IsAmc = '" + 1 + "' ");
                        }
                        else if (dr[12].ToString().ToUpper() == "0" || dr[12].ToString().ToUpper() == "N" || dr[12].ToString().ToUpper() == "NO")
                        {
                            StrXmlDoc.Append("IsAmc = '" + 0 + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("IsAmc = '" + 0 + "' ");
                        }

                        // The vendor is looked up only when the AMC column is yes. Otherwise
                        // VendorId is written as 0, whatever column 13 holds.
                        if (dr[12].ToString().ToUpper() == "YES" || dr[12].ToString().ToUpper() == "Y" || dr[12].ToString().ToUpper() == "1")
                        {



                            var ver = "";
                            DsVendorName.Tables[0].Select("Title = '" + dr[13].ToString().Trim().Replace("'", "''") + "'");
                            try
                            {
                                ver = DsVendorName.Tables[0].Select("Title = '" + dr[13].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                            }
                            catch { ver = ""; }

                            var verid = "";
                            DsVendorName.Tables[0].Select("Title = '" + dr[13].ToString().Trim().Replace("'", "''") + "'");
                            try
                            {
                                verid = DsVendorName.Tables[0].Select("Title = '" + dr[13].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                            }
                            catch { verid = ""; }

                            // A blank vendor under AMC produces only the blank message. Select on
                            // Title = '' finds nothing, and the empty ver equals the empty cell,
                            // so the not-found message is skipped.
                            if (verid != "")
                            {
                                StrXmlDoc.Append("VendorId = '" + Convert.ToInt64(verid).ToString() + "' ");
                            }
                            else if (dr[12].ToString().ToUpper() == "YES" || dr[12].ToString().ToUpper() == "Y" || dr[12].ToString().ToUpper() == "1")
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Vendor Name Cannot be blank. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Vendor Name Cannot be blank.";
                                }
                            }

                            if (ver.ToUpper() != dr[13].ToString().Trim().ToUpper())
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[13].ToString().Trim()) + "  Cannot be Found. ";

                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + "  " + EncodeHtml(dr[13].ToString().Trim()) + "  Cannot be Found.";
                                }
                            }

                        }
                        else
                        {

                            StrXmlDoc.Append("VendorId = '" + 0 + "' ");

                        }

                        // Costs double each single quote, and ReplaceSpecialChar then turns each
                        // quote into #39;, so "a'b" is written as "a#39;#39;b". A blank cost is
                        // written as 0, and no numeric check is made.
                        if (dr[14].ToString().Trim() != null && dr[14].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("LastServiceCost = '" + ReplaceSpecialChar(dr[14].ToString().Trim().Replace("'", "''")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("LastServiceCost = '" + 0 + "' ");
                        }

                        if (dr[15].ToString().Trim() != null && dr[15].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("TotalServiceCost = '" + ReplaceSpecialChar(dr[15].ToString().Trim().Replace("'", "''")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("TotalServiceCost = '" + 0 + "' ");
                        }



                        // This date is never read from the sheet; every row gets the same fixed
                        // 1900 date text.
                        StrXmlDoc.Append("LastMaintenanceDate = '" + "1900/01/01" + "' ");


                        // On the computing path, NextMaintenanceDate is the service entry date
                        // plus the maintenance days, so an entry date plus 30 gives a date thirty
                        // days later. The other paths write the server's current date.
                        if (dr[7].ToString().Trim() != null && dr[7].ToString().Trim() != "" && dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                        {
                            if (dr[6].ToString().Trim() != null && dr[6].ToString().Trim() != "" && dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                            {
                                try
                                {
                                    DateTime d1 = Convert.ToDateTime(dr[6].ToString().Trim());
                                    // Convert.ToInt16 caps the day count at 32767. A non-numeric
                                    // or larger value, or an unparseable entry date, adds the
                                    // "Service Entry Date is not proper" message instead.
                                    DateTime d2 = d1.AddDays(Convert.ToInt16(dr[7].ToString().Trim()));

                                    StrXmlDoc.Append("NextMaintenanceDate = '" + Convert.ToDateTime(d2).ToString("yyyy/MM/dd").Replace("'", "") + "' ");

                                }
                                catch
                                {
                                    if (Validate != null && Validate != "")
                                    {
                                        Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "Service Entry Date is not proper. ";
                                    }
                                    else
                                    {
                                        Validate = " Line No  " + rowCnt.ToString() + " Service Entry Date is not proper.";
                                    }

                                }
                            }
                            else
                            {
                                StrXmlDoc.Append("NextMaintenanceDate   = '" + DateTime.Today.ToString("yyyy/MM/dd") + "' ");
                            }
                        }
                        else
                        {
                            StrXmlDoc.Append("NextMaintenanceDate   = '" + DateTime.Today.ToString("yyyy/MM/dd") + "' ");
                        }



                        // Check frequency is looked up only when column 16 is yes. Otherwise
                        // CheckFrequencyID is written as 0.
                        if (dr[16].ToString().ToUpper() == "YES" || dr[16].ToString().ToUpper() == "Y" || dr[16].ToString().ToUpper() == "1")
                        {
                            StrXmlDoc.Append("ISCheckRequired = '" + 1 + "' ");
                        }
                        else if (dr[16].ToString().ToUpper() == "0" || dr[16].ToString().ToUpper() == "N" || dr[16].ToString().ToUpper() == "NO")
                        {
                            StrXmlDoc.Append("ISCheckRequired = '" + 0 + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ISCheckRequired = '" + 0 + "' ");
                        }

                        if (dr[16].ToString().ToUpper() == "YES" || dr[16].ToString().ToUpper() == "Y" || dr[16].ToString().ToUpper() == "1")
                        {


                            var dai = "";
                            DsDaliyCheckFrequency.Tables[0].Select("Title = '" + dr[17].ToString().Trim().Replace("'", "''") + "'");
                            try
                            {
                                dai = DsDaliyCheckFrequency.Tables[0].Select("Title = '" + dr[17].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[1].ToString();
                            }
                            catch { dai = ""; }

                            var daid = "";
                            DsDaliyCheckFrequency.Tables[0].Select("Title = '" + dr[17].ToString().Trim().Replace("'", "''") + "'");
                            try
                            {
                                daid = DsDaliyCheckFrequency.Tables[0].Select("Title = '" + dr[17].ToString().Trim().Replace("'", "''") + "'")[0].ItemArray[0].ToString();
                            }
                            catch { daid = ""; }

                            if (daid != "")
                            {
                                StrXmlDoc.Append("CheckFrequencyID = '" + Convert.ToInt64(daid).ToString() + "' ");
                            }

                            // Same case-insensitive match rule as the category check. A blank
                            // frequency under the check flag matches Title = '' nowhere but still
                            // equals the empty cell, so it adds no message and no
                            // CheckFrequencyID.
                            if (dai.ToUpper() != dr[17].ToString().Trim().ToUpper())
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + "CheckFrequency-  " + EncodeHtml(dr[17].ToString().Trim()) + "  Cannot be Found. ";

                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + "CheckFrequency-  " + EncodeHtml(dr[17].ToString().Trim()) + "  Cannot be Found.";
                                }
                            }
                        }
                        else
                        {

                            StrXmlDoc.Append("CheckFrequencyID = '" + 0 + "' ");

                        }

                        // CheckList and the renew text fields go through SecurityElement.Escape
                        // without quote stripping, so a quote in the cell is kept as &apos;.
                        if (dr[18].ToString().Trim() != null && dr[18].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("CheckList = '" + EncodeXmlAttribute(dr[18].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("CheckList = '" + "" + "' ");
                        }

                        // This optional date works three ways: a blank cell writes the fixed 1900
                        // text, unparseable text adds a message, and a valid date is reformatted.
                        if (dr[19].ToString().Trim() != null && dr[19].ToString().Trim().Replace("'", "''") != "")
                        {
                            try
                            {
                                StrXmlDoc.Append("CheckedLastDate = '" + Convert.ToDateTime(dr[19].ToString().Trim().Replace("'", "")).ToString("yyyy/MM/dd") + "' ");

                            }
                            catch
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Checked Last Date is not proper. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Checked Last Date is not proper.";
                                }
                            }

                        }
                        else
                        {

                            StrXmlDoc.Append("CheckedLastDate = '" + "1900/01/01" + "' ");

                        }
                        // The renewal flag uses the same YES/Y/1 rule. The renewal dates and texts
                        // below are read whether or not it is set.
                        if (dr[20].ToString().ToUpper() == "YES" || dr[20].ToString().ToUpper() == "Y" || dr[20].ToString().ToUpper() == "1")
                        {
                            StrXmlDoc.Append("ISRenewRequired = '" + 1 + "' ");
                        }
                        else if (dr[20].ToString().ToUpper() == "0" || dr[20].ToString().ToUpper() == "N" || dr[20].ToString().ToUpper() == "NO")
                        {
                            StrXmlDoc.Append("ISRenewRequired = '" + 0 + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("ISRenewRequired = '" + 0 + "' ");
                        }



                        if (dr[21].ToString().Trim() != null && dr[21].ToString().Trim() != "")
                        {
                            try
                            {
                                StrXmlDoc.Append("RenewNextDate = '" + Convert.ToDateTime(dr[21].ToString().Trim()).ToString("yyyy/MM/dd") + "' ");

                            }
                            catch
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br> Line No  " + rowCnt.ToString() + " Renew Next Date is not proper. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Renew Next Date is not proper.";
                                }
                            }

                        }
                        else
                        {

                            StrXmlDoc.Append("RenewNextDate = '" + "1900/01/01" + "' ");

                        }



                        if (dr[22].ToString().Trim() != null && dr[22].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("RenewRemark = '" + EncodeXmlAttribute(dr[22].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("RenewRemark = '" + "" + "' ");
                        }
                        if (dr[23].ToString().Trim() != null && dr[23].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("RenewCheckList = '" + EncodeXmlAttribute(dr[23].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("RenewCheckList    = '" + "" + "' ");
                        }
                        if (dr[24].ToString().Trim() != null && dr[24].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("RenewAlertBeforeDays = '" + ReplaceSpecialChar(dr[24].ToString().Trim().Replace("'", "''")) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("RenewAlertBeforeDays = '" + 0 + "' ");
                        }
                        // The maintenance flag itself is written here, after several earlier
                        // fields have already used it to decide what is required.
                        if (dr[25].ToString().ToUpper() == "YES" || dr[25].ToString().ToUpper() == "Y" || dr[25].ToString().ToUpper() == "1")
                        {
                            StrXmlDoc.Append("IsMaintenance = '" + 1 + "' ");
                        }
                        else if (dr[25].ToString().ToUpper() == "0" || dr[25].ToString().ToUpper() == "N" || dr[25].ToString().ToUpper() == "NO")
                        {
                            StrXmlDoc.Append("IsMaintenance = '" + 0 + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("IsMaintenance = '" + 0 + "' ");
                        }
                        // PurchaseCost is optional, and a blank cell leaves the attribute out. A
                        // filled cell must parse with float.TryParse under the current culture,
                        // but the original text is written, not the parsed number.
                        if (dr[26].ToString().Trim() != null && dr[26].ToString().Trim() != "")
                        {

                            bool result = float.TryParse(dr[26].ToString().Trim(), out float value);
                            if (result == true)
                            {
                                StrXmlDoc.Append("PurchaseCost = '" + XmlConversionservice.ReplaceXMLSymbols(dr[26].ToString().Trim().Replace("'", "")) + "' ");
                            }
                            else
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br>" + " Line No  " + rowCnt.ToString() + " Please Enter Valid PurchaseCost. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Please Enter Valid PurchaseCost.";
                                }
                            }
                        }

                        if (dr[27].ToString().Trim() != null && dr[27].ToString().Trim() != "")
                        {
                            try
                            {
                                StrXmlDoc.Append("RenewLastDate = '" + Convert.ToDateTime(dr[27].ToString().Trim()).ToString("yyyy/MM/dd") + "' ");

                            }
                            catch
                            {
                                if (Validate != null && Validate != "")
                                {
                                    Validate = Validate + "<br>" + " Line No  " + rowCnt.ToString() + " Renew Last Date is not proper. ";
                                }
                                else
                                {
                                    Validate = " Line No  " + rowCnt.ToString() + " Renew Last Date is not proper.";
                                }
                            }

                        }
                        else
                        {

                            StrXmlDoc.Append("RenewLastDate = '" + "1900/01/01" + "' ");

                        }

                        // StoreLocationId comes from the session profile, not from the sheet, so
                        // every row of one import gets the same value.
                        StrXmlDoc.Append("StoreLocationId = '" + SecuritySession.UserProfile.StoreLocationId + "' ");


                        // Closes the row's element; any attribute skipped above is simply missing
                        // from it.
                        StrXmlDoc.Append("/>" + "\r\n");

                        // RecordNo is assigned before the increment, so it ends as the line number
                        // of the last processed row, not a count of rows.
                        RecordNo = rowCnt;
                        rowCnt = rowCnt + 1;

                    }

                }

                StrXmlDoc.Append("</Table>");
                rowCnt = 0;


                // Any row message blocks the whole import. Nothing is saved, and all messages go
                // to TempData together.
                if (Validate == "")
                {
                    await UploadString(StrXmlDoc.ToString(), dsExcelData);

                }
                else
                {
                    TempData["ErrorMessage"] = Validate;

                }
                // The XML is returned even when validation failed; both callers discard it.
                return (StrXmlDoc.ToString());

            }
            catch (Exception ex)
            {
                // Exceptions, such as a sheet with too few columns, are logged, the upload is
                // removed and the exception message is shown. The method then returns an empty
                // string.
                Log.Error(ex, ex.Message);
                DeleteUploadedFile();
                TempData["ErrorMessage"] = "Error on Importing data:<br>" + ex.Message;
                return "";
            }
        }
        /// <summary>
        /// SecurityElement.Escape replaces &lt;, &gt;, ", ' and &amp; with XML entities, so
        /// "R&amp;D" becomes "R&amp;amp;D".
        /// </summary>
        private static string EncodeXmlAttribute(string value)
        {
            return System.Security.SecurityElement.Escape(value);
        }

        /// <summary>
        /// Used for sheet values echoed into messages that are shown alongside &lt;br&gt; markup.
        /// </summary>
        private static string EncodeHtml(string value)
        {
            return System.Net.WebUtility.HtmlEncode(value);
        }

        /// <summary>
        /// Replaces XML-special characters with #-prefixed placeholder text, not entities, so
        /// "A&amp;B&lt;1&gt;" becomes "A#amp;B#lt;1#gt;". The placeholders contain no special
        /// characters, so the result can sit directly inside a quoted attribute.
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
        /// Sends the XML to ImportAssetDB.ImportAsset with the user's OrgId and UserId and reports
        /// the outcome through TempData. The Validate test repeats the caller's. GetXmlString calls
        /// this method only when Validate is empty, so on that path result is always "1".
        /// </summary>
        private async Task UploadString(string StrXmlDoc, DataSet dsExcelData)
        {

            try
            {
                // An empty XML string skips the save without setting any message.
                if (StrXmlDoc.Length > 0)
                {
                    StatusInfo objStatus = new StatusInfo();
                    string result = "";
                    DataTable Dt = new DataTable();
                    Dt = dsExcelData.Tables[0];

                    if (Validate == null || Validate == "")
                    {
                        result = "1";
                    }
                    else
                    {
                        result = "Validate";
                    }

                    if (string.IsNullOrEmpty(result) || result == "1")
                    {

                        objStatus = await ImportAssetDBObject.ImportAsset(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, StrXmlDoc);
                        // A StatusId of -101 takes the error branch; every other value is reported
                        // as success.
                        if (Convert.ToInt32(objStatus.StatusId) != -101)
                        {
                            _dtAssetObj = Dt;
                            // For a three-row sheet this reads total 3 beside RecordNo 4, because
                            // RecordNo holds the last line number.
                            TotalNoImport = " List- Total Record of Rows " + dsExcelData.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import - " + RecordNo.ToString() + "";
                            // The audit entry is written only when a session profile exists; its
                            // fixed arguments are passed as they stand.
                            if (SecuritySession.UserProfile != null)
                                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)utilities_menu.ImportAsset, "Import", 0, "", 3, 2023, false, false, null);
                            TempData["Message"] = "Asset Successfully imported into system";
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "Error on Import Asset<br>Error In Saving";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = Validate;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // A failed save also removes the uploaded file and reports the exception message
                // with the save error text.
                DeleteUploadedFile();
                TempData["ErrorMessage"] = "Error on Import Asset Error is :" + ex.Message + "<br>Error In Saving";
            }
        }

        /// <summary>
        /// Builds the path from the process working directory plus "/wwwroot/Content/", with "/"
        /// before the file name. The session key is removed only when the file was found and
        /// deleted. Failures are logged and reported through TempData, never thrown.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                string FilePath = Directory.GetCurrentDirectory() + "/wwwroot/Content/";
                // The OrgId folder and session FileName must match those used when saving. If
                // FileName is null, the combined path names the folder itself, File.Exists returns
                // false for it, and nothing is deleted.
                if (System.IO.File.Exists(FilePath + SecuritySession.UserProfile.OrgId.ToString() + "/" + _httpContextAccessor.HttpContext.Session.GetString("FileName")))
                {
                    System.IO.File.Delete(FilePath + SecuritySession.UserProfile.OrgId.ToString() + "/" + _httpContextAccessor.HttpContext.Session.GetString("FileName"));

                    // After the key is cleared, a later OnPostImport in this session reports
                    // "Please upload file".
                    _httpContextAccessor.HttpContext.Session.Remove("FileName");
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }


        /// <summary>
        /// Exports the category master list as a one-column spreadsheet. The screen for a fixed
        /// menu id is resolved synchronously through .Result and its master definition is loaded.
        /// BuildQuery then runs with wildcard code and description for the user's organisation.
        /// </summary>
        public async Task<IActionResult> OnPostExportAssetCategory()
        {
            try
            {
                List<CommonMaster> obj = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster CommonMasterObj = new CommonMaster();
                Screen objRole = SecurityCommonFunctionsDBObj.GetScreenByMenuId(19181016, 0).Result;
                CommonMasterObj.MenuID = objRole.ScreenId;
                CommonMasterObj = await CommonMasterService.GetMasterDetails(CommonMasterObj);
                // If GetMasterDetails returns null, the handler redirects back without setting a
                // message.
                if (CommonMasterObj != null)
                {
                    CommonMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                    CommonMasterObj.MasterCode = "*";
                    CommonMasterObj.MasterDescription = "*";
                    obj = await CommonMasterService.BuildQuery(CommonMasterObj);
                    // The fetched list is also kept in CommonSession.CommonMasterListObject, which
                    // the location export overwrites.
                    CommonSession.CommonMasterListObject = obj;
                    try
                    {
                        List<CommonMaster> commonMasters = obj;
                        var ds = new DataSet();
                        var CategoryList = new DataTable();
                        CategoryList.Columns.Add("Title");

                        // Only each row's RemarkField is exported, under the column name Title.
                        foreach (var data in commonMasters)
                        {
                            CategoryList.Rows.Add(data.RemarkField);
                        }
                        ds.Tables.Add(CategoryList);
                        // The file is built only when CheckDsIsNull returns true; otherwise "No
                        // Records Found" is shown after a redirect.
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            try
                            {
                                var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                                {
                                    // The file name carries a day-first, 12-hour timestamp. The
                                    // response uses content type application/text with an .xls
                                    // extension.
                                    return File(data, "application/text", "AssetCategory-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                                else
                                {
                                    return File(data, "application/text", "AssetCategory-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                            }
                            catch (Exception ex)
                            {
                                // Every failure path here logs the error, sets a generic message
                                // and redirects to the index page, so the client never receives an
                                // error status.
                                Log.Error(ex, ex.Message);
                                TempData["ErrorMessage"] = "Error on loading data";
                                return RedirectToPage("./Index");
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Records Found";
                            return RedirectToPage("./Index");
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Same flow as the category export, with its own fixed menu id and an AssetLocation file
        /// name prefix.
        /// </summary>
        public async Task<IActionResult> OnPostExportAssetLocation()
        {
            try
            {
                List<CommonMaster> obj = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster CommonMasterObj = new CommonMaster();
                Screen objRole = SecurityCommonFunctionsDBObj.GetScreenByMenuId(19181015, 0).Result;
                CommonMasterObj.MenuID = objRole.ScreenId;
                CommonMasterObj = await CommonMasterService.GetMasterDetails(CommonMasterObj);
                if (CommonMasterObj != null)
                {
                    CommonMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                    CommonMasterObj.MasterCode = "*";
                    CommonMasterObj.MasterDescription = "*";
                    obj = await CommonMasterService.BuildQuery(CommonMasterObj);
                    CommonSession.CommonMasterListObject = obj;
                    try
                    {
                        List<CommonMaster> commonMasters = obj;
                        var ds = new DataSet();
                        var CategoryList = new DataTable();
                        CategoryList.Columns.Add("Title");

                        foreach (var data in commonMasters)
                        {
                            CategoryList.Rows.Add(data.RemarkField);
                        }
                        ds.Tables.Add(CategoryList);
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                        {
                            try
                            {
                                var data = ExportToExcelCommon.GetByteData_FromDataSet_ForExport(ds);
                                if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                                {
                                    // Download name: AssetLocation- followed by the same
                                    // day-first, 12-hour timestamp used by the category export.
                                    return File(data, "application/text", "AssetLocation-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                                else
                                {
                                    return File(data, "application/text", "AssetLocation-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                }
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, ex.Message);
                                TempData["ErrorMessage"] = "Error on loading data";
                                return RedirectToPage("./Index");
                            }
                        }
                        else
                        {
                            TempData["ErrorMessage"] = "No Records Found";
                            return RedirectToPage("./Index");
                        }

                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }

        }

        /// <summary>
        /// AJAX upload handler that saves the first posted file, validates it and imports it in one
        /// request. It answers with JSON in which success is 1 or -1 and data holds the message.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel()
        {

            DataSet dsExcelData = new DataSet();
            // Only the first posted file is used; any others are ignored.
            if (Request.Form.Files.Count > 0)
            {
                try
                {
                    IFormFile file = Request.Form.Files[0];
                    string filename = file.FileName;
                    // Both extension checks from Common must pass; otherwise the file is never
                    // written and "file is not valid" is returned.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(filename) &&
                        LordeFen.Core.Common.Common.ValidateExcel(filename))
                    {
                        string strstudentpicture = "";
                        // The folder path is relative to the process working directory, the same
                        // base that DeleteUploadedFile uses.
                        string FolderPath = "wwwroot/Content/" + SecuritySession.UserProfile.OrgId.ToString() + "/";
                        Common CommonObj = new Common(strConnectionString);
                        // The name is "Asset_" plus month, day, year, 12-hour time, six
                        // fractional-second digits and an AM/PM marker, keeping the original
                        // extension. Uploads a fraction of a second apart therefore still get
                        // different names.
                        strstudentpicture = "Asset_" + string.Format("{0:MMddyyyyhhmmssfffffftt}", DateTime.Now) + Path.GetExtension(filename);
                        await CommonObj.UploadImage(strstudentpicture, file, FolderPath);
                        // Stored before reading so that DeleteUploadedFile can find the file. A
                        // successful delete then removes the key, so OnPostImport cannot reuse
                        // this upload.
                        _httpContextAccessor.HttpContext.Session.SetString("FileName", strstudentpicture);
                        string filesname = FolderPath + strstudentpicture;
                        dsExcelData = ExportToExcelCommon.ReadExcelDataSet(filesname);
                        DeleteUploadedFile();
                        // Same 1 to 500 row range as OnPostImport, but both limits are reported as
                        // JSON.
                        if (dsExcelData.Tables[0].Rows.Count > 500)
                        {
                            return new JsonResult(new
                            {
                                success = -1,
                                data = "You can not import more then 500 Asset data"
                            });
                        }
                        else if (dsExcelData.Tables[0].Rows.Count <= 0)
                        {
                            return new JsonResult(new
                            {
                                success = -1,
                                data = "Sheet is Empty, Please Import Valid File"
                            });
                        }
                        if (dsExcelData.Tables[0].Rows.Count > 0)
                        {
                            var sqlQuery = SQLQueries.GetExcelStaticValue;
                            var DsColumns = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text, new SqlParameter[] { clConnObj.GetSqlParam("@rFunctionalityName", SqlDbType.NVarChar, "ImportAsset") });
                            Validate = ExportToExcelCommon.ValidateImportFields(DsColumns, dsExcelData);
                            Validate = Validate + ExportToExcelCommon.ValidateImportFile(dsExcelData.Tables[0]);

                            // GetXmlString and UploadString report only through TempData; the JSON
                            // below is built from those entries.
                            if (Validate == "")
                            {
                                await GetXmlString(dsExcelData);
                            }
                            else
                            {
                                return new JsonResult(new
                                {
                                    success = -1,
                                    data = Validate
                                });
                            }
                        }
                        // With no ErrorMessage, the JSON carries whatever Message holds, which is
                        // the success text that UploadString sets. Reading TempData here marks the
                        // entries for removal at the end of the request.
                        if (TempData["ErrorMessage"] == null)
                        {
                            return new JsonResult(new
                            {
                                success = 1,
                                data = TempData["Message"]
                            });
                        }

                        else
                            return new JsonResult(new
                            {
                                success = -1,
                                data = TempData["ErrorMessage"]
                            });

                    }
                    else
                    {
                        return new JsonResult(new
                        {
                            success = -1,
                            data = "file is not valid",
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions not caught inside GetXmlString, such as a failure while saving or
                    // reading the file, produce a generic message, and the details go only to the
                    // log.
                    Log.Error(ex, ex.Message);
                    return new JsonResult(new
                    {
                        success = -1,
                        data = "Some Error Occured",
                    });
                }
            }
            else
            {
                // Reached when the form carries no files at all.
                return new JsonResult(new
                {
                    success = -1,
                    data = "Please Import File",
                });
            }
        }

    }
}
