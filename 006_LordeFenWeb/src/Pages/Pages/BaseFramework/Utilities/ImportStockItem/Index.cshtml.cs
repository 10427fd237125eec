/*
 * Imports stock item master rows, either from a spreadsheet uploaded earlier (its name kept in
 * session key FileName) or from tab-separated text pasted into the form. Both paths check the
 * selected main group, a configured row limit and the shared ExportToExcelCommon field and file
 * checks. GetXmlString then turns the rows into ImportStockItem XML elements and appends per-line
 * errors to the shared Validate field. Only when Validate stays empty is the XML passed to
 * ImportStockItemDB.ImportStockItem, whose StatusId selects an error text or the success message,
 * row summary and audit entry. Three more handlers export reference lists as .xls downloads.
 */
using System.Data;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Application.UploadFileDA;
using LordeFen.Infrastructure.Business.MaterialManagement.InventoryPlanningDA;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
namespace LordeFen.Web.Pages.Pages.BaseFramework.Utilities.ImportStockItem
{
    /// <summary>
    /// Page model behind the stock item import screen. The base MasterPageModel receives the
    /// context accessor and the injected connection options, while this class keeps its own options
    /// read from configuration.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from configuration through getconnectionstring rather than from
        /// the injected options. Every database helper in this class is built from it, including
        /// clConnObj, ImportStockItemDB, CommonMasterDB and ItemSubGroupDB.
        /// </summary>
        Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        [BindProperty]
        public int _Id { get; set; }
        /// <summary>
        /// Raw pasted text posted by the form. OnPostValidate passes it to PasteToGridView, which
        /// treats its first line as column headers and each later line as a tab-separated data row.
        /// </summary>
        [BindProperty]
        public string ValidateTemplate { get; set; }
        /// <summary>
        /// Selected main group. Both import handlers stop with an error while CheckNullInt gives 0
        /// for it, and its value is passed unchanged to ImportStockItem as the group the rows are
        /// imported under.
        /// </summary>
        [BindProperty]
        public int MainGroupId { get; set; }
        /// <summary>
        /// Options for the main group list. LoadDropDown refills it at the start of OnGet,
        /// OnPostImport and OnPostValidate, so the list can be drawn again whenever those handlers
        /// return the page.
        /// </summary>
        [BindProperty]
        public List<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem> ddlMainGroup { get; set; }
        /// <summary>
        /// Validation text collected during one request, where empty means valid. OnPostImport and
        /// GetXmlString append to it, and OnPostImport and LoadDataFromCopy call the import only
        /// while it is still empty. OnPostValidate declares a local of the same name that hides
        /// this field.
        /// </summary>
        private string Validate = "";
        /// <summary>
        /// Holds the combined result of the shared field and file checks on pasted data in
        /// LoadDataFromCopy. Any non-empty value is shown as the error and ends that method before
        /// the XML is built.
        /// </summary>
        public string ValidateEmp { get; set; }
        /// <summary>
        /// Set to the parsed pasted data set only after every check in OnPostValidate has passed,
        /// and then handed to LoadDataFromCopy as its argument.
        /// </summary>
        [BindProperty]
        public DataSet dtExcelData { get; set; }
        /// <summary>
        /// Hosting environment. Its WebRootPath is the root for the upload folder Content/{OrgId}
        /// in OnPostImport, DeleteUploadedFile and IsFileExistOrNot.
        /// </summary>
        Microsoft.AspNetCore.Hosting.IWebHostEnvironment Env;
        /// <summary>
        /// Summary text shown after a successful import. It gives the number of rows read from the
        /// table and RecordNo, the number of rows GetXmlString turned into elements.
        /// </summary>
        [BindProperty]
        public string listrecord { get; set; }
        /// <summary>
        /// GetXmlString sets this to the 1-based line number of each row it writes, so it ends as
        /// the number of the last row written. That is below the table's row count when a row with
        /// its first five cells blank stops the loop early.
        /// </summary>
        [BindProperty]
        public int RecordNo { get; set; }

        /// <summary>
        /// Written by ValidateForGrid. Each row with errors replaces the earlier value, so after
        /// the loop it holds only the messages of the last failing row. OnPostValidate stops and
        /// shows it whenever it is non-empty.
        /// </summary>
        private string ValidateGridmsg = "";
        /// <summary>
        /// Rows shown back on the page after a successful import. OnPostValidate clears it first,
        /// and it is set to the imported table only when the returned StatusId is outside the
        /// listed rejection codes.
        /// </summary>
        [BindProperty]
        public System.Data.DataTable _dtStockItemObj { get; set; }

        private Microsoft.AspNetCore.Http.IHttpContextAccessor context;
        /// <summary>
        /// If reading configuration or the screen title throws, the error is logged and swallowed.
        /// The page is still built, but strConnectionString or ScreenName may then be left unset
        /// for the rest of the request.
        /// </summary>
        public IndexModel(Microsoft.AspNetCore.Hosting.IWebHostEnvironment _environment, Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                Env = _environment;
                // This must run before SetScreenTitle on the next line, which receives the
                // connection options read here.
                this.strConnectionString = this.getconnectionstring(configuration);
                ScreenName = SetScreenTitle(LordeFen.Core.Framework.BaseFrameworkBE.BaseframeworkScreenId.Utilities.ImportStockItem, strConnectionString);
                context = httpContextAccessor;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each read of this property creates a new clConn from strConnectionString, so no instance
        /// is shared between queries, or even between a query call and the GetSqlParam calls that
        /// build its parameters.
        /// </summary>
        private LordeFen.Core.Common.clConn clConnObj
        {
            get { return new LordeFen.Core.Common.clConn(strConnectionString); }
        }

        /// <summary>
        /// Creates a new instance on every access, built from the connection options and the base
        /// class's context accessor. The category and issue unit exports use it to find a screen by
        /// menu id.
        /// </summary>
        public LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security.SecurityCommonFunctionsDB SecurityCommonFunctionsDBObj
        {
            get { return new SecurityCommonFunctionsDB(strConnectionString, _httpContextAccessor); }
        }

        /// <summary>
        /// Read from user configuration on every access. Convert.ToBoolean gives false for a null
        /// value and throws FormatException for text other than true or false. GetXmlString writes
        /// IsNotInStore = '1' only when this is true.
        /// </summary>
        public bool IsNotInStore
        {
            get
            {

                return Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("InventoryManagement.IsNotInStoreRequired"));
            }
        }

        /// <summary>
        /// Fills the main group list for the first display of the page. Errors are logged, and the
        /// page still renders with whatever the list holds.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await LoadDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        public async Task LoadDropDown()
        {
            try
            {
                bool _rIsObsolete = false;
                string strsql = mr.auov.s;
                var ddlMainGroup1 = await clConnObj.ExecuteSQLAsync<Microsoft.AspNetCore.Mvc.Rendering.SelectListItem>(strsql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]
                   {
                        clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,_rIsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                   });

                ddlMainGroup = ddlMainGroup1.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Imports the uploaded file. It checks the main group and the session file name, reads the
        /// file, deletes it, then checks the row limit and the shared validations before building
        /// the XML and calling ImportStockItem. Every exit clears the session FileName, so a retry
        /// needs a fresh upload, except the exit taken when no name was stored in the first place.
        /// </summary>
        public async Task<ActionResult> OnPostImport()
        {
            try
            {
                await LoadDropDown();
                // The row limit comes from user configuration and is parsed as an int. A missing
                // or non-numeric value throws, and the outer catch turns that into the generic
                // 'Error on loading data' message.
                int ImportExaminationMAXLimit = int.Parse((string)LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                // CheckNullInt giving 0 means no group was chosen. The stored file name is dropped
                // here, but the file itself stays in the Content folder.
                if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) == 0)
                {
                    TempData["ErrorMessage"] = "Please select Main Group";
                    HttpContext.Session.Remove("FileName");
                    return Page();
                }

                string strIsValid = string.Empty;
                // Without a FileName in session there is nothing to read, and the final else
                // returns 'Please import a file first' without touching session or disk.
                if (Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName") is not null)
                {
                    // The file is expected under wwwroot/Content/{OrgId}/ with the name held in
                    // session key FileName. The path is built with '/' separators.
                    var strPath = Env.WebRootPath + "/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName");
                    bool isFileExist = System.IO.File.Exists(strPath);

                    if (!isFileExist)
                    {
                        TempData["ErrorMessage"] = "File not found!! Check file is uploaded to server and have proper permission to access it";
                        // remove session file name
                        HttpContext.Session.Remove("FileName");
                        return Page();
                    }
                    if (isFileExist)
                    {
                        string strXML = string.Empty;
                        DataSet dsResult = new DataSet();
                        System.Data.DataTable dt = new System.Data.DataTable();
                        // ReadExcelDataSet parses the file at strPath. Only its first table is
                        // used, both as dt and for the row counts below.
                        dsResult = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(strPath);
                        dt = dsResult.Tables[0];
                        // The uploaded file is deleted as soon as it has been read, before any
                        // checks run. Every later outcome therefore leaves nothing on disk, and
                        // the later DeleteUploadedFile calls find no file and do nothing.
                        DeleteUploadedFile();
                        // The limit is checked before any validation or database work. With a
                        // limit of 500, for example, a sheet of 501 rows is refused at once.
                        if (dsResult.Tables[0].Rows.Count > ImportExaminationMAXLimit)
                        {
                            TempData["ErrorMessage"] = "Only " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                            // remove session file name
                            HttpContext.Session.Remove("FileName");
                            return Page();
                        }

                        // A sheet that has no data rows ends here with 'No Record Found'.
                        if (dsResult == null || dsResult.Tables.Count == 0 || dsResult.Tables[0].Rows.Count == 0)
                        {
                            TempData["ErrorMessage"] = "No Record Found";
                            // remove session file name
                            HttpContext.Session.Remove("FileName");
                            return Page();
                        }
                        if (dsResult.Tables[0].Rows.Count > 0)
                        {
                            // The query text in mr.aukx.s is run with @rFunctionalityName set to
                            // 'ImportStock'. Its result set and the whole sheet go to
                            // ValidateImportFields, and ValidateImportFile adds its own checks on
                            // the first table; both messages are joined into Validate.
                            string strsql = mr.aukx.s;
                            var ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{

                            clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.NVarChar,"ImportStock"),
                            });

                            Validate = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(ds, dsResult);
                            Validate += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                            // The lookup rows are loaded and the XML is built only when both
                            // shared checks return empty text. GetXmlString may still append
                            // per-line errors to Validate while it builds the XML.
                            if (Validate == "")
                            {
                                DataSet dsDDl = await GetAllDDl();
                                // GetXmlString reads the frequency rows (Type 1) and schedule rows
                                // (Type 2) from dsDDl, so GetAllDDl has to run first.
                                strXML = await GetXmlString(dt, dsDDl);
                            }
                            else
                            {
                                TempData["ErrorMessage"] = Validate;
                            }
                        }
                        ImportStockItemDB ImportStockItemCommon = new ImportStockItemDB(strConnectionString);
                        DataTable dTab = new DataTable();
                        // strIsValid is '1' exactly when Validate is still empty after
                        // GetXmlString. This also covers per-line errors found while the XML was
                        // being built, so a single bad line blocks the whole import.
                        if (Validate == null || Validate == "")
                        {
                            strIsValid = "1";
                        }
                        else
                        {
                            strIsValid = "Validate";
                        }

                        if (string.IsNullOrEmpty(strIsValid) || strIsValid == "1")
                        {
                            StatusInfo Sinfo = new StatusInfo();
                            // The org, user and location come from the session profile, followed
                            // by the XML and the main group. The returned StatusInfo's StatusId
                            // selects one of the messages below, and StatusText carries the item
                            // names or codes involved.
                            Sinfo = await ImportStockItemCommon.ImportStockItem(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, strXML, SessionHelper.SecuritySession.UserProfile.LocationId, LordeFen.Core.Common.Common.CheckNullInt(MainGroupId));

                            // The Replace chain first turns &#160; and non-breaking spaces into
                            // spaces, then collapses each run of spaces to one. For example, 'Pain
                            // Relief' becomes 'Pain<><>Relief', then 'Pain<>Relief', then 'Pain
                            // Relief'.
                            if (Convert.ToInt64(Sinfo.StatusId) == -101) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "Stock data duplicate Item Found Item Name Like " + Sinfo.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            // This chain ends by replacing '<>' with nothing, so every space in
                            // the listed codes is removed, the same way GetXmlString strips spaces
                            // from codes. For example, 'AB 12' is shown as 'AB12'.
                            if (Convert.ToInt64(Sinfo.StatusId) == -105) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "Stock data duplicate code Found code Like " + Sinfo.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            // From this branch on, the first Replace looks for '&#160;' preceded
                            // by a space. The remaining steps then collapse each run of spaces to
                            // one, as in the -101 case.
                            if (Convert.ToInt64(Sinfo.StatusId) == -106) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "Stock data duplicate code Found For Item Name like  " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            if (Convert.ToInt64(Sinfo.StatusId) == -107) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "Stock data duplicate code Found For Item Code like  " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            // -108 and -109 set the same message, as do -110 and -111. Each branch
                            // also empties strXML and calls DeleteUploadedFile.
                            if (Convert.ToInt64(Sinfo.StatusId) == -108) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            if (Convert.ToInt64(Sinfo.StatusId) == -109) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            if (Convert.ToInt64(Sinfo.StatusId) == -110) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            if (Convert.ToInt64(Sinfo.StatusId) == -111) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();

                            }
                            if (Convert.ToInt64(Sinfo.StatusId) == -112) // Already exist  statement
                            {

                                TempData["ErrorMessage"] = "Duplicate Batch for Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                                strXML = "";

                                DeleteUploadedFile();
                            }

                            // Any StatusId outside this list counts as success. -201 and -301 are
                            // in the list but set no message of their own, so for them the page
                            // comes back with no new message and only DeleteUploadedFile runs.
                            if (Convert.ToInt64(Sinfo.StatusId) != -201 && Convert.ToInt64(Sinfo.StatusId) != -106 && Convert.ToInt64(Sinfo.StatusId) != -107 && Convert.ToInt64(Sinfo.StatusId) != -105 && Convert.ToInt64(Sinfo.StatusId) != -301 && Convert.ToInt64(Sinfo.StatusId) != -101 && Convert.ToInt64(Sinfo.StatusId) != -107 && Convert.ToInt64(Sinfo.StatusId) != -108 && Convert.ToInt64(Sinfo.StatusId) != -109 && Convert.ToInt64(Sinfo.StatusId) != -110 && Convert.ToInt64(Sinfo.StatusId) != -111 && Convert.ToInt64(Sinfo.StatusId) != -112)
                            {

                                _dtStockItemObj = dsResult.Tables[0];
                                // Both branches build the same text apart from spacing. Row count
                                // is the table size, while RecordNo stops at the first row whose
                                // first five cells are blank. For example, 12 rows with row 11
                                // blank give 'Total Record of Rows : 12' and 'Total No Records
                                // Import : 10'.
                                if (Convert.ToInt32(dsResult.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                                {
                                    listrecord = "List- Total Record of Rows : " + dsResult.Tables[0].Rows.Count.ToString() + "   ,  Total No Records Import : " + RecordNo.ToString();
                                }
                                else
                                {
                                    listrecord = "List- Total Record of Rows : " + dsResult.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import : " + RecordNo.ToString();
                                }


                                if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
                                {
                                    // The activity name is produced by nameof, so it is the plain
                                    // string 'Import'. The numeric arguments are passed to
                                    // CreateAuditActivityLog as they stand.
                                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 9040, nameof(LordeFen.Core.HRMS.EmployeeMasterBE.EmployeeMasterActivity.AuditLog.Import), 0, "", 3, 2023, false, false, null);
                                }
                                TempData["Message"] = "Stock data Successfully imported into system";

                            }
                            else
                            {
                                // Delete Uploaded File And cancel operation 
                                DeleteUploadedFile();
                            }
                        }
                        else
                        {
                            // Validate can hold the shared check messages and the per-line
                            // messages together, and they are shown as one error text.
                            TempData["ErrorMessage"] = Validate;
                        }
                    }
                    else
                    {

                        TempData["ErrorMessage"] = "Please upload file";
                        // remove session file name
                        HttpContext.Session.Remove("FileName");
                        return Page();
                    }
                    // remove session file name
                    HttpContext.Session.Remove("FileName");
                    return Page();
                }
                else
                {
                    // Nothing was uploaded in this session, so no file is deleted and no session
                    // value is cleared on this exit.
                    TempData["ErrorMessage"] = "Please import a file first";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported with one generic message, whether it comes
                // from the row limit setting, file reading or a query. Control then falls through
                // to clear the session file name.
                TempData["ErrorMessage"] = "Error on loading data";
                Serilog.Log.Error(ex, ex.Message);

            }
            // remove session file name
            HttpContext.Session.Remove("FileName");
            return Page();
        }

        /// <summary>
        /// Deletes the file at Content/{OrgId}/{FileName} under WebRootPath if it exists, building
        /// the same path as OnPostImport, and leaves the session FileName for callers to remove.
        /// With no FileName the path ends at the folder, and File.Exists returns false for a
        /// directory, so nothing is deleted. A failed delete is logged and overwrites any current
        /// ErrorMessage.
        /// </summary>
        private void DeleteUploadedFile()
        {
            try
            {
                var strPath = Env.WebRootPath + "/Content/";
                if (System.IO.File.Exists(strPath + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName")))
                {
                    //If file found, delete it    
                    System.IO.File.Delete(strPath + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName"));

                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on Delete uploded file";
            }
        }

        /// <summary>
        /// Imports pasted data, despite its name. It parses ValidateTemplate into a table and runs
        /// the shared field and file checks, ValidateForGrid's per-row checks and the row limit.
        /// When all of these pass, it hands the data to LoadDataFromCopy, which builds the XML and
        /// calls ImportStockItem.
        /// </summary>
        public async Task<IActionResult> OnPostValidate()

        {
            try
            {
                await LoadDropDown();
                int ImportExaminationMAXLimit = int.Parse((string)LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                // Cleared first so that a failed check never redisplays rows from an earlier
                // import.
                _dtStockItemObj = null;
                if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) == 0)
                {
                    TempData["ErrorMessage"] = "Please select Main Group";
                    return Page();
                }
                // An empty paste ends here, before any parsing or database call.
                if (LordeFen.Core.Common.Common.CheckNullString(ValidateTemplate) == "")
                {
                    TempData["ErrorMessage"] = "No Data Found Please Copy  Paste Here";
                    return Page();
                }
                // The first pasted line becomes the column names and each later non-empty line
                // becomes a row. Columns are later read by position, not by name.
                System.Data.DataSet ds = PasteToGridView(ValidateTemplate);
                System.Data.DataTable dt = ds.Tables[0];
                if (dt != null)
                {
                    string strsql = mr.aukx.s;
                    var ds1 = await clConnObj.getDataSetAsync(strsql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{

                            clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.VarChar,"ImportStock"),
                            });
                    DataSet dsDDl = new DataSet();

                    string Validate = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(ds1, ds);
                    if (ds.Tables.Count > 0)
                    {
                        // This Validate is the local declared just above, not the field.
                        // LoadDataFromCopy and GetXmlString use the field, which these lines never
                        // change.
                        Validate = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(ds1, ds);
                        Validate += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                        // ValidateForGrid sends up to two count queries per row, and it runs
                        // before the row-limit check below.
                        await ValidateForGrid(dt);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Data Found Please Copy  Paste Here";
                        return Page();
                    }

                    // The groups of checks are reported one at a time, in this order: shared field
                    // and file messages, then the row limit, then the grid messages. Only the
                    // first group that fails is shown.
                    if (Validate != "")
                    {
                        TempData["ErrorMessage"] = Validate;
                        return Page();
                    }
                    if (dt.Rows.Count > 0)
                    {

                        if (dt.Rows.Count > ImportExaminationMAXLimit)
                        {
                            TempData["ErrorMessage"] = "Please " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries while copy and paste.";
                            return Page();
                        }

                        // DataTable Grid Validation for CommonFunctionality
                        if (ValidateGridmsg != "")
                        {
                            TempData["ErrorMessage"] = ValidateGridmsg;
                            return Page();
                        }

                        // dtExcelData is assigned only here, so it holds data only when every
                        // check above has passed.
                        dtExcelData = ds;
                        if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) > 0)
                        {
                            _dtStockItemObj = null;
                            Validate = "";

                            // The Validate cleared just above is the local. The field that
                            // LoadDataFromCopy checks starts empty for the request and is only
                            // added to by GetXmlString inside that call.
                            await LoadDataFromCopy(dtExcelData);
                        }


                        else if (LordeFen.Core.Common.Common.CheckNullInt(MainGroupId) == 0)
                        {
                            TempData["ErrorMessage"] = "Please select Main Group.";
                        }
                    }
                    else
                    {
                        TempData["ErrorMessage"] = "No Record Found.";
                    }
                }
                return Page();
            }

            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                // Unlike the other exits, an exception redirects back to the page. The posted
                // values are therefore not shown again, and TempData carries the message across
                // the redirect.
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Checks pasted rows by column position: 0 is the code, 1 the name, 2 the sub group and 4
        /// the issue unit, so each row needs at least five columns or the index throws. For each
        /// row it builds errormsg from blank, length and special-character checks, plus count
        /// queries against tStockItemMaster at the session location for the same code or title.
        /// </summary>
        public async Task ValidateForGrid(System.Data.DataTable dt)
        {

            ValidateGridmsg = "";
            // StockItem Master field Validation 
            int i = 0;
            foreach (DataRow row in dt.Rows)
            {
                string errormsg = "";
                // Only an empty cell or a single space counts as blank here. Other whitespace-only
                // values, such as two spaces, go on to the length, duplicate and character checks.
                if (dt.Rows[i][0].ToString() != "" && dt.Rows[i][0].ToString() != " ")
                {
                    // The length is measured after Trim, so surrounding spaces do not count toward
                    // the 20-character limit.
                    if (dt.Rows[i][0].ToString().Trim().Length > 20)
                    {
                        if (errormsg != "")
                        { errormsg = errormsg + Environment.NewLine + "You cannot Enter Code More then 20 character."; }
                        else
                        { errormsg = "You cannot Enter Code More then 20 character."; }
                    }

                    // The code is sent as a parameter with every space removed by the same Replace
                    // chain GetXmlString uses. For example, 'AB 12' is checked as 'AB12', matching
                    // the form that would be imported.
                    string strsql = "Select count(*) from sIp.tStockItemMaster where Code=@rCode AND LocationId= @rLocationId";
                    var ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{

                            clConnObj.GetSqlParam("@rCode",SqlDbType.VarChar,dt.Rows[i][0].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "")),
                            clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),

                });

                    if (ds != null)
                    {
                        // The first cell of the first row holds count(*), and any value above zero
                        // marks the row as a duplicate.
                        if (Convert.ToDecimal(ds.Tables[0].Rows[0][0]) > 0)
                        {
                            if (errormsg != "")
                            { errormsg = errormsg + Environment.NewLine + "Duplicate Code Found."; }
                            else
                            { errormsg = " Duplicate Code Found."; }
                        }
                    }

                    // CheckSpecialChar returns the text 'true' or 'false', not a bool, so its
                    // result is compared as a string.
                    string isCodeHasSpecial = CheckSpecialChar(dt.Rows[i][0].ToString().Trim());

                    if (isCodeHasSpecial == "true")
                    {
                        if (errormsg != "")
                        { errormsg = errormsg + Environment.NewLine + " Special characters are not allowed in Item code."; }
                        else
                        { errormsg = " Special characters are not allowed in Item code."; }

                    }
                }
                else
                {
                    if (errormsg != "")
                    { errormsg = errormsg + Environment.NewLine + "Code Cannot be blank."; }
                    else
                    { errormsg = "Code Cannot be blank."; }
                }

                if (dt.Rows[i][1].ToString() != "" && dt.Rows[i][1].ToString() != " ")
                {
                    if (dt.Rows[i][1].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        { errormsg = errormsg + Environment.NewLine + "You cannot Enter Name More then 100 character."; }
                        else
                        { errormsg = "You cannot Enter Name More then 100 character."; }
                    }

                    // Names are looked up the same way, with all spaces stripped from the title
                    // before the query. For example, 'Blue Pen' is checked as 'BluePen'.
                    string strsql1 = "Select count(*) from sIp.tStockItemMaster where Title=@rTitle AND LocationId=@rLocationId";
                    var ds1 = await clConnObj.getDataSetAsync(strsql1, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{

                            clConnObj.GetSqlParam("@rTitle",SqlDbType.VarChar,dt.Rows[i][1].ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "")),
                            clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),

                });

                    if (ds1 != null)
                    {
                        if (Convert.ToDecimal(ds1.Tables[0].Rows[0][0]) > 0)
                        {
                            if (errormsg != "")
                            { errormsg = errormsg + Environment.NewLine + "Duplicate Name Found."; }
                            else
                            { errormsg = " Duplicate Name Found."; }
                        }
                    }
                }
                else
                {
                    if (errormsg != "")
                    { errormsg = errormsg + Environment.NewLine + "Name Cannot be blank."; }
                    else
                    { errormsg = "Name Cannot be blank."; }
                }

                // The sub group here and the issue unit in column 4 below get only blank and
                // length checks, with no database lookup. Column 3 is not checked in this method
                // at all.
                if (dt.Rows[i][2].ToString() != "" && dt.Rows[i][2].ToString() != " ")
                {
                    if (dt.Rows[i][2].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        { errormsg = errormsg + Environment.NewLine + "You cannot Enter Sub Group  More then 100 character."; }
                        else
                        { errormsg = "You cannot Enter Sub Group  More then 100 character."; }
                    }
                }
                else
                {
                    if (errormsg != "")
                    { errormsg = errormsg + Environment.NewLine + "Sub Group Cannot be blank."; }
                    else
                    { errormsg = "Sub Group Cannot be blank."; }
                }

                if (dt.Rows[i][4].ToString() != "" && dt.Rows[i][4].ToString() != " ")
                {
                    if (dt.Rows[i][4].ToString().Trim().Length > 100)
                    {
                        if (errormsg != "")
                        { errormsg = errormsg + Environment.NewLine + "You cannot Enter Issue Uom More then 100 character."; }
                        else
                        { errormsg = "You cannot Enter Issue Uom More then 100 character."; }
                    }
                }
                else
                {
                    if (errormsg != "")
                    { errormsg = errormsg + Environment.NewLine + "Issue Uom Cannot be blank."; }
                    else
                    { errormsg = "Issue Uom Cannot be blank."; }
                }

                //------------End Issue Uom Validate  -------------------//



                if (errormsg != "")
                {
                    ValidateGridmsg = errormsg;
                }
                i++;
            }
        }

        /// <summary>
        /// Repeats the shared checks on the pasted set into ValidateEmp, then loads the lookup rows
        /// and builds the XML. It calls ImportStockItem with the same status handling as
        /// OnPostImport. The decision to import reads the Validate field, which holds any per-line
        /// errors from GetXmlString, and every result is reported through TempData.
        /// </summary>
        public async Task LoadDataFromCopy(DataSet dtExcelData)
        {
            try
            {
                string strXML = string.Empty;

                DataTable dt = new DataTable();
                dt = dtExcelData.Tables[0];

                string strisvalid = string.Empty;


                // OnPostValidate only calls this method with at least one row. With zero rows, no
                // checks or XML would be built and strXML would stay empty.
                if (dt.Rows.Count > 0)
                {
                    string strsql = mr.aukx.s;
                    var ds = await clConnObj.getDataSetAsync(strsql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]{

                            clConnObj.GetSqlParam("@rFunctionalityName",SqlDbType.VarChar,"ImportStock"),
                            });

                    ValidateEmp = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFields(ds, dtExcelData);
                    ValidateEmp += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dtExcelData.Tables[0]);
                    if (ValidateEmp == "")
                    {
                        DataSet dsDDl = await GetAllDDl();
                        strXML = await GetXmlString(dt, dsDDl);
                    }
                    else
                    {
                        TempData["ErrorMessage"] = ValidateEmp;
                        // Only the parameter, which hides the property of the same name, is set to
                        // null here. The dtExcelData property keeps the pasted set.
                        dtExcelData = null;
                        return;
                    }

                }
                ImportStockItemDB ImportStockItemCommon = new ImportStockItemDB(strConnectionString);
                DataTable dTab = new DataTable();

                // Validate here is the field, so it carries the per-line errors that GetXmlString
                // found. Any such error skips the import, and its text is shown in the final else.
                if (Validate == null || Validate == "")
                {
                    strisvalid = "1";
                }
                else
                {
                    strisvalid = "Validate";
                }

                if (string.IsNullOrEmpty(strisvalid) || strisvalid == "1")
                {

                    StatusInfo Sinfo = new StatusInfo();
                    Sinfo = await ImportStockItemCommon.ImportStockItem(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, strXML, SessionHelper.SecuritySession.UserProfile.LocationId, LordeFen.Core.Common.Common.CheckNullInt(MainGroupId));

                    // The same status codes and message cleanup as in OnPostImport.
                    // DeleteUploadedFile only removes something if a file from an earlier upload
                    // still sits under the session FileName.
                    if (Convert.ToInt64(Sinfo.StatusId) == -101) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "Stock data duplicate Item Found Item Name Like " + Sinfo.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();
                    }

                    if (Convert.ToInt64(Sinfo.StatusId) == -105) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "Stock data duplicate code Found code Like " + Sinfo.StatusText.ToString().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "");
                        strXML = "";

                        DeleteUploadedFile();
                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -106) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "Stock data duplicate code Found For Item Name like  " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -107) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "Stock data duplicate code Found For Item Code like  " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }

                    if (Convert.ToInt64(Sinfo.StatusId) == -108) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -109) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "IsBatch must be true for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -110) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -111) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "code, name and subgroup Must be same for Duplicate Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();

                    }
                    if (Convert.ToInt64(Sinfo.StatusId) == -112) // Already exist  statement
                    {

                        TempData["ErrorMessage"] = "Duplicate Batch for Item " + Sinfo.StatusText.ToString().Trim().Replace(" &#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", " ");
                        strXML = "";

                        DeleteUploadedFile();
                    }

                    // The same success test as in OnPostImport. -201 and -301 fall through without
                    // a message of their own.
                    if (Convert.ToInt64(Sinfo.StatusId) != -201 && Convert.ToInt64(Sinfo.StatusId) != -106 && Convert.ToInt64(Sinfo.StatusId) != -105 && Convert.ToInt64(Sinfo.StatusId) != -301 && Convert.ToInt64(Sinfo.StatusId) != -101 && Convert.ToInt64(Sinfo.StatusId) != -107 && Convert.ToInt64(Sinfo.StatusId) != -108 && Convert.ToInt64(Sinfo.StatusId) != -109 && Convert.ToInt64(Sinfo.StatusId) != -110 && Convert.ToInt64(Sinfo.StatusId) != -111 && Convert.ToInt64(Sinfo.StatusId) != -112)
                    {
                        _dtStockItemObj = dtExcelData.Tables[0];
                        if (Convert.ToInt32(dtExcelData.Tables[0].Rows.Count) == Convert.ToInt32(RecordNo))
                        {
                            listrecord = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString() + "   ,  Total No Records Import : " + RecordNo.ToString();
                        }
                        else
                        {
                            listrecord = "List- Total Record of Rows : " + dtExcelData.Tables[0].Rows.Count.ToString() + "  ,  Total No Records Import : " + RecordNo.ToString();
                        }


                        if (LordeFen.SessionHelper.SecuritySession.UserProfile != null)
                        {
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, 9040, nameof(LordeFen.Core.HRMS.EmployeeMasterBE.EmployeeMasterActivity.AuditLog.Import), 0, "", 3, 2023, false, false, null);
                        }

                        TempData["Message"] = "Stock data Successfully imported into system";
                        return;
                    }

                }
                else
                {
                    TempData["ErrorMessage"] = Validate;
                }


            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        public async Task<DataSet> GetAllDDl()
        {
            DataSet Output = new DataSet();
            try
            {
                string strSql = mr.atgc.s;
                strSql += " insert into @tbltmp";
                strSql += " select Id,Title,1,IsObsolete from sIp.tDrugDosageFrequencyMaster where IsObsolete=@rIsObsolete";
                strSql += " insert into @tbltmp";
                strSql += " select Id,Title,2,IsObsolete from sIp.tDrugScheduleMaster where IsObsolete=@rIsObsolete";
                strSql += " select t_Id as Id,t_Title as Title,t_Type as Type,t_IsObsolete as IsObsolete from @tbltmp";
                DataSet dsResult = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[]
                {
                    clConnObj.GetSqlParam("@rIsObsolete",SqlDbType.Bit,1,false.ToString()),
                });
                Output = dsResult;

            }
            catch (Exception)
            {
                throw;
            }
            return Output;
        }

        /// <summary>
        /// Writes one self-closing ImportStockItem element per row inside &lt;Table&gt;, each value
        /// as a single-quoted attribute, and appends per-line errors to the Validate field. A row
        /// with an error still gets its element, only without the bad attribute, so callers must
        /// check Validate before sending the XML. Columns are read by position up to index 14, plus
        /// index 15 when a Tag column exists.
        /// </summary>
        private async Task<string> GetXmlString(DataTable dt, DataSet ds)
        {

            string strWindowSessionID = SessionHelper.SecuritySession.UserProfile.UserId.ToString();
            System.Text.StringBuilder StrXmlDoc = new System.Text.StringBuilder();

            // rowCnt is the 1-based number of the table row being written, used both in the 'Line
            // No' messages and for RecordNo.
            int rowCnt = 1;
            string RootNode = "ImportStockItem";
            StrXmlDoc.Append("<Table>\r\n");
            if (dt != null)
            {
                System.Data.DataColumnCollection columns = dt.Columns;
                string colname = dt.Columns[0].ToString();

                Validate += LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);

                foreach (DataRow dr in dt.Rows)
                {
                    // A row whose first five cells are all blank ends the loop, and every row
                    // below it is ignored. For example, rows 1 to 5 filled, row 6 blank and rows 7
                    // to 9 filled give five elements and a RecordNo of 5.
                    if (string.IsNullOrEmpty(dr[0].ToString().Trim()) && string.IsNullOrEmpty(dr[1].ToString().Trim()) && string.IsNullOrEmpty(dr[2].ToString().Trim()) && string.IsNullOrEmpty(dr[3].ToString().Trim()) && string.IsNullOrEmpty(dr[4].ToString().Trim()))
                        break;
                    StrXmlDoc.Append("<" + RootNode + " ");
                    if (dr[0].ToString().Trim() != null && dr[0].ToString().Trim() != "")
                    {
                        if (dr[0].ToString().Trim().Length > 20)
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " You cannot Enter Code More then 20 character."; }
                            else
                            { Validate = " Line No  " + rowCnt.ToString() + " You cannot Enter Code More then 20 character."; }
                        }
                        else
                        {
                            // The Replace chain removes every space from the code. "&#160;" and
                            // U+00A0 first become spaces, each space becomes "<>", neighbouring
                            // pairs merge, and the rest are dropped, so "AB  12" becomes
                            // "AB<><>12", then "AB<>12", then "AB12". A code that already contains
                            // "<>" or "><" is changed too.
                            StrXmlDoc.Append("Code = '" + ReplaceSpecialChar(dr[0].ToString().Trim().Trim().Replace("&#160;", " ").Replace("\u00A0", " ").Replace(" ", "<>").Replace("><", "").Replace("<>", "")) + "' ");

                        }
                    }
                    else
                    {
                        if (Validate != "")
                        { Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Code Cannot be blank."; }
                        else
                        { Validate = " Line No  " + rowCnt.ToString() + " Code Cannot be blank."; }

                    }
                    if (dr[1].ToString().Trim() != null && dr[1].ToString().Trim() != "")
                    {
                        if (dr[1].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + "You cannot Enter Name More then 100 character."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Name More then 100 character."; }
                        }

                        else
                        {
                            // Literal apostrophes are removed before the encoded forms are
                            // decoded, so only apostrophes that arrive encoded survive, for
                            // example "Tab&amp;#39;s" becomes "Tab's" and then "Tab#39;s", while
                            // "O'Neil" becomes "ONeil". "&amp;amp;" must be replaced after the
                            // longer "&amp;amp;quot;" and "&amp;amp;#39;" forms, or those would be
                            // cut down to forms nothing later matches. Runs of two or more
                            // whitespace characters then collapse to one space.
                            string _Custommessage1 = System.Text.RegularExpressions.Regex.Replace(ReplaceSpecialChar(dr[1].ToString().Trim().Replace("&amp;#160;", "").Replace("&amp;amp;#160;", "").Replace("\u00A0", " ").Replace("'", "").Replace("&amp;amp;quot;", "\"").Replace("&amp;amp;#39;", "'").Replace("&amp;quot;", "\"").Replace("&amp;#39;", "'").Replace("&amp;amp;", "&")), @"\s{2,}", " ").Trim();

                            StrXmlDoc.Append("Name = '" + _Custommessage1 + "' ");
                            // The cleaned and escaped name is written back into the row. The table
                            // later shown through _dtStockItemObj is this same table, so it
                            // displays this form of the name.
                            dr[1] = _Custommessage1;
                        }
                    }

                    else
                    {

                        if (Validate != "")
                        { Validate = Validate + Environment.NewLine + " Line No  " + rowCnt.ToString() + " Name Cannot be blank."; }
                        else
                        { Validate = "  Line No  " + rowCnt.ToString() + " Name Cannot be blank."; }


                    }
                    if (dr[2].ToString().Trim() != null && dr[2].ToString().Trim() != "")
                    {
                        if (dr[2].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + "You cannot Enter Sub Group  More then 100 character."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Sub Group More then 100 character."; }
                        }

                        else
                        {

                            // The sub group is escaped but keeps its inner spaces, unlike the
                            // code.
                            StrXmlDoc.Append("SubGroup = '" + ReplaceSpecialChar(dr[2].ToString().Trim()) + "' ");

                        }
                    }

                    else
                    {

                        if (Validate != "")
                        { Validate = Validate + Environment.NewLine + " Line  No  " + rowCnt.ToString() + " Sub Group Cannot be blank."; }
                        else
                        { Validate = "  Line No  " + rowCnt.ToString() + " Sub Group Cannot be blank."; }


                    }

                    // The category is optional: a blank cell writes an empty attribute and adds no
                    // error.
                    if (dr[3].ToString().Trim() != null && dr[3].ToString().Trim() != "")
                    {

                        StrXmlDoc.Append("StockItemCategory = '" + ReplaceSpecialChar(dr[3].ToString().Trim()) + "' ");


                    }

                    else
                    {
                        StrXmlDoc.Append("StockItemCategory = '' ");
                    }

                    if (dr[4].ToString().Trim() != null && dr[4].ToString().Trim() != "")
                    {
                        if (dr[4].ToString().Trim().Length > 100)
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + "You cannot Enter Issue Uom More then 100 character."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " You cannot Enter Issue Uom More then 100 character."; }
                        }

                        else
                        {

                            StrXmlDoc.Append("IssueUom = '" + ReplaceSpecialChar(dr[4].ToString().Trim()) + "' ");

                        }
                    }

                    else
                    {

                        if (Validate != "")
                        { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Issue Uom Cannot be blank."; }
                        else
                        { Validate = "  Line No  " + rowCnt.ToString() + " Issue Uom Cannot be blank."; }


                    }

                    // Column 5 counts as yes for 'Y' or 'YES' in any case, or for '1'; anything
                    // else, including a blank cell, writes IsDrug '0'. DrugInstruction is written
                    // empty in both branches, and the patent drug name is read only for drugs.
                    if (dr[5].ToString().ToUpper() == "Y" || dr[5].ToString().ToUpper() == "YES" || dr[5].ToString() == "1")
                    {
                        StrXmlDoc.Append("IsDrug = '1' ");
                        StrXmlDoc.Append("DrugInstruction = '' ");
                        if (dr[6].ToString().Trim() != null && dr[6].ToString().Trim() != "")
                        {
                            StrXmlDoc.Append("PatentDrugName = '" + ReplaceSpecialChar(dr[6].ToString().Trim()) + "' ");
                        }
                        else
                        {
                            StrXmlDoc.Append("PatentDrugName = '' ");
                        }
                    }
                    else
                    {
                        StrXmlDoc.Append("IsDrug = '0' ");
                        StrXmlDoc.Append("DrugInstruction = '' ");
                        StrXmlDoc.Append("PatentDrugName = '' ");
                    }

                    //InstrInfo.IsNotInStore
                    if ((dr[8].ToString().ToUpper() == "Y" || dr[8].ToString().ToUpper() == "YES" || dr[8].ToString().ToUpper() == "1") && IsNotInStore)
                    {
                        // '1' is written only when column 8 says yes and the IsNotInStore setting
                        // is on. Every other case, including a yes while the setting is off,
                        // writes '0'.
                        StrXmlDoc.Append("IsNotInStore = '1' ");
                    }
                    else if (dr[8].ToString().ToUpper() == "N" || dr[8].ToString().ToUpper() == "0" || dr[8].ToString().ToUpper() == "NO")
                    {
                        StrXmlDoc.Append("IsNotInStore = '0' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("IsNotInStore = '0' ");
                    }
                    //InstrInfo.IsFirstAdd
                    if (dr[9].ToString().ToUpper() == "Y" || dr[9].ToString().ToUpper() == "YES" || dr[9].ToString().ToUpper() == "1")
                    {
                        // The 'no' branch and the fallback both write '0', so only a yes value
                        // ('Y', 'YES' or '1') changes the result.
                        StrXmlDoc.Append("IsFirstAdd = '1' ");
                    }
                    else if (dr[9].ToString().ToUpper() == "N" || dr[9].ToString().ToUpper() == "0" || dr[9].ToString().ToUpper() == "NO")
                    {
                        StrXmlDoc.Append("IsFirstAdd = '0' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("IsFirstAdd = '0' ");
                    }
                    //InstrInfo.Remark
                    if (dr[7].ToString().Trim() != null && dr[7].ToString().Trim() != "")
                    {
                        StrXmlDoc.Append("Remark = '" + ReplaceSpecialChar(dr[7].ToString().Trim()) + "' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("Remark = '' ");
                    }

                    //InstrInfo.IsBatch
                    if (dr[10].ToString().ToUpper() == "Y" || dr[10].ToString().ToUpper() == "YES" || dr[10].ToString().ToUpper() == "1")
                    {
                        StrXmlDoc.Append("IsBatch = '1' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("IsBatch = '0' ");
                    }

                    // This column also accepts 'y', 'yes' or '1' followed by a carriage return.
                    // Splitting CRLF text on '\n' alone, as PasteToGridView does, leaves that '\r'
                    // on the last cell of each line.
                    if (dr[11].ToString().ToUpper() == "Y" || dr[11].ToString().ToLower() == "y\r" || dr[11].ToString().ToLower() == "yes\r" || dr[11].ToString().ToLower() == "1\r" || dr[11].ToString().ToUpper() == "YES" || dr[11].ToString().ToUpper() == "1")
                    {
                        StrXmlDoc.Append("IsIssueInSingleUnit = '1' ");
                    }
                    else
                    {
                        StrXmlDoc.Append("IsIssueInSingleUnit = '0' ");
                    }

                    if (dr[12].ToString().Trim() != null && dr[12].ToString().Trim() != "")
                    {
                        bool isNumber = false;
                        float Validate_ConvertedVal;
                        // When isNumber comes back false, the line is reported. Otherwise the
                        // trimmed original text is written rather than Validate_ConvertedVal, and
                        // a blank cell writes no DrugDosageQty attribute at all.
                        LordeFen.Core.Common.Common.ParseFloatWithoutComma(dr[12].ToString().Trim(), out isNumber, out Validate_ConvertedVal);
                        if (!isNumber)
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Drug Dosage Qty is not proper."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " Drug Dosage Qty is not proper."; }
                        }
                        else
                        {
                            StrXmlDoc.Append("DrugDosageQty = '" + ReplaceSpecialChar(dr[12].ToString().Trim()) + "' ");
                        }
                    }

                    if (dr[13].ToString().Trim() != null && dr[13].ToString().Trim() != "")
                    {
                        System.Data.DataRow[] dtrow;

                        // The title is escaped before it is put into the Select filter, so an
                        // apostrophe arrives as '#39;' and cannot close the quoted filter text.
                        // Type=1 limits the match to the frequency rows from GetAllDDl.
                        dtrow = ds.Tables[0].Select("Title = '" + ReplaceSpecialChar(dr[13].ToString().Trim()) + "' and Type=1");
                        if (dtrow.Length > 0)
                        {
                            // ItemArray[1] is the Title column of GetAllDDl's result.
                            // DataTable.Select ignores case by default, and this ToUpper
                            // comparison agrees with it, so 'od' matches a master title 'OD'.
                            if (ReplaceSpecialChar(dr[13].ToString().Trim()).ToUpper() == dtrow[0].ItemArray[1].ToString().Trim().ToUpper())
                            {
                                StrXmlDoc.Append("DrugDosageFrequency = '" + ReplaceSpecialChar(dr[13].ToString().Trim()) + "' ");
                            }
                            else
                            {

                                if (Validate != "")
                                { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Drug Dosage Frequency is not Proper."; }
                                else
                                { Validate = "  Line No  " + rowCnt.ToString() + " Drug Dosage Frequency is not Proper."; }
                            }
                        }
                        else
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Drug Dosage Frequency is not Proper."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " Drug Dosage Frequency is not Proper."; }
                        }
                    }
                    if (dr[14].ToString().Trim() != null && dr[14].ToString().Trim() != "")
                    {
                        System.Data.DataRow[] dtrow;
                        // Schedules are checked the same way as frequencies, against the Type 2
                        // rows.
                        dtrow = ds.Tables[0].Select("Title = '" + ReplaceSpecialChar(dr[14].ToString().Trim()) + "' and Type=2");
                        if (dtrow.Length > 0)
                        {
                            if (ReplaceSpecialChar(dr[14].ToString().Trim()).ToUpper() == dtrow[0].ItemArray[1].ToString().Trim().ToUpper())
                            {
                                StrXmlDoc.Append("DrugDosageSchedule = '" + ReplaceSpecialChar(dr[14].ToString().Trim()) + "' ");
                            }

                            else
                            {
                                if (Validate != "")
                                { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Drug Dosage Schedule is not Proper."; }
                                else
                                { Validate = "  Line No  " + rowCnt.ToString() + " Drug Dosage Schedule is not Proper."; }
                            }
                        }
                        else
                        {
                            if (Validate != "")
                            { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Drug Dosage Schedule is not Proper."; }
                            else
                            { Validate = "  Line No  " + rowCnt.ToString() + " Drug Dosage Schedule is not Proper."; }
                        }
                    }

                    // The Tag column is optional, and its header may end in '\r' when it is the
                    // last pasted column. It is still read by position, so Tag has to be the
                    // sixteenth column.
                    if (columns.Contains("Tag\r") || columns.Contains("Tag"))
                    {
                        if (dr[15].ToString().Trim() != null && dr[15].ToString().Trim() != "")
                        {
                            // Tags are split on commas or plus signs, with empty pieces dropped.
                            // For example, 'Cold, Flu+Cough' gives three names, each trimmed and
                            // bound to its own @rTagN parameter in the IN list.
                            string[] strItem = dr[15].ToString().Trim().Split(new[] { ",", "+" }, System.StringSplitOptions.RemoveEmptyEntries);
                            int count = strItem.Length;

                            List<string> tagParamNames = new List<string>();
                            List<Microsoft.Data.SqlClient.SqlParameter> tagParams = new List<Microsoft.Data.SqlClient.SqlParameter>();
                            for (int c = 0; c <= strItem.Length - 1; c++)
                            {
                                tagParamNames.Add("@rTag" + c.ToString());
                                tagParams.Add(clConnObj.GetSqlParam("@rTag" + c.ToString(), SqlDbType.VarChar, strItem[c].Trim()));
                            }
                            string SelectIds = string.Join(",", tagParamNames);
                            string strsql = "SELECT Id FROM sIp.tItemTagMaster WHERE Title IN (" + SelectIds + ") AND OrgId = @rOrgId AND LocationId = @rLocationId";
                            tagParams.Add(clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                            tagParams.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                            DataSet Dsds = await clConnObj.getDataSetAsync(strsql, CommandType.Text, tagParams.ToArray());


                            // The number of rows found must equal the number of names given. With
                            // one master row titled 'Cold', the input 'Cold,Cold' gives a count of
                            // 2 but returns only 1 row, so the line is reported.
                            if (count == Dsds.Tables[0].Rows.Count)
                            {

                                // TagList receives the matching Ids as a comma-separated list from
                                // ConvertDataTableToJSON. For example, Ids 4 and 9 give '4,9'.
                                StrXmlDoc.Append("TagList = '" + ConvertDataTableToJSON(Dsds.Tables[0]) + "' ");

                            }
                            else
                            {
                                if (Validate != "")
                                { Validate = Validate + Environment.NewLine + "  Line No  " + rowCnt.ToString() + " Tag is not Proper."; }
                                else
                                { Validate = "  Line No  " + rowCnt.ToString() + " Tag is not Proper."; }
                            }
                        }
                    }

                    StrXmlDoc.Append("/>\r\n");

                    RecordNo = rowCnt;

                    rowCnt = rowCnt + 1;
                }
            }
            StrXmlDoc.Append("</Table>");
            rowCnt = 0;
            return StrXmlDoc.ToString();
        }

        /// <summary>
        /// Replaces &amp;, &gt;, ", &lt; and ' with tokens that start with '#', so the result holds
        /// no quote or angle bracket characters that could end the single-quoted attribute or the
        /// element. For example, "A&amp;B's" becomes 'A#amp;B#39;s'.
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
        /// Serializes each row as an array of its cell values, then strips the outer brackets. A
        /// one-column table of 4 and 9 gives '[[4],[9]]' and then '4,9'. With several columns, all
        /// values run together in one list, and a table with no rows gives '[]'.
        /// </summary>
        public string ConvertDataTableToJSON(DataTable dataTable)
        {
            List<object[]> rowData = dataTable.AsEnumerable().Select(row => row.ItemArray).ToList();
            string jsonString = System.Text.Json.JsonSerializer.Serialize(rowData);
            jsonString = jsonString.Replace("[[", "").Replace("]]", "").Replace("],[", ",");
            return jsonString;
        }

        /// <summary>
        /// Returns false and sets an error message only when a session file name exists but no file
        /// is found under Content/{OrgId}. With no file name in session it returns true.
        /// </summary>
        private bool IsFileExistOrNot()
        {
            if (Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName") is not null)
            {
                var strPath = Env.WebRootPath + "/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/" + Microsoft.AspNetCore.Http.SessionExtensions.GetString(HttpContext.Session, "FileName");
                bool isFileExist = System.IO.File.Exists(strPath);

                if (!isFileExist)
                {
                    TempData["ErrorMessage"] = "Please upload StockItems.xls file.";
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the text 'true' when the value holds any of &amp; $ % @ ^ ) &gt; " &lt; or ',
        /// and 'false' otherwise. For example, 'AB#1' passes and 'AB@1' does not.
        /// </summary>
        private static string CheckSpecialChar(string Val)
        {
            string CheckSpecialChar = "false";

            if (Val.Contains("&") || Val.Contains("$") || Val.Contains("%") || Val.Contains("@") || Val.Contains("^") || Val.Contains(")") || Val.Contains(">") || Val.Contains("\"") || Val.Contains("<") || Val.Contains("'"))
            {
                // Contain special character
                CheckSpecialChar = "true";
            }

            return CheckSpecialChar;
        }

        /// <summary>
        /// Builds a one-table DataSet from tab-separated text by position. For example,
        /// 'Code\tName\r\nA1\tPen\r\n' gives columns 'Code' and 'Name\r' and one row 'A1', 'Pen\r'.
        /// A line with more cells than headers throws, a line with fewer leaves the rest empty, and
        /// repeated header names throw DuplicateNameException.
        /// </summary>
        public System.Data.DataSet PasteToGridView(string _str)
        {
            System.Data.DataTable dt1 = new System.Data.DataTable();

            int len = 0;
            foreach (string row in _str.Split('\n'))
            {
                // Only the first line reaches this branch. len is incremented after it, so no
                // later line adds columns, even when the first line is empty.
                if (len == 0)
                {
                    if (!string.IsNullOrEmpty(row))
                    {
                        int len1 = 0;
                        foreach (string cell in row.Split('\t'))
                        {
                            dt1.Columns.Add(cell);
                            len1++;
                        }
                    }
                    len++;
                }
            }
            int len2 = 0;
            foreach (string row in _str.Split('\n'))
            {
                // len2 counts every line, empty ones included, so only the very first line is
                // treated as the header, and empty lines, such as the one after a final newline,
                // add no row.
                if (len2 > 0)
                {
                    if (!string.IsNullOrEmpty(row))
                    {
                        dt1.Rows.Add();
                        int len3 = 0;
                        foreach (string cell in row.Split('\t'))
                        {
                            // Cells are placed by index, so the first cell of a line always fills
                            // the first column, whatever its header says.
                            dt1.Rows[dt1.Rows.Count - 1][len3] = cell;
                            len3++;
                        }
                    }
                }
                len2++;
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt1);
            return ds;
        }

        /// <summary>
        /// Exports rows for the master screen found under menu id 15101055 as a one-column .xls.
        /// GetMasterDetails loads that master's definition, and BuildQuery, with '*' in MasterCode
        /// and MasterDescription and the session org, returns its rows. A null definition, an empty
        /// result or any error redirects back to the page with a message.
        /// </summary>
        public async Task<IActionResult> OnPostExportStockItemCategory()
        {
            try
            {
                List<CommonMaster> _CommonMaster = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                CommonMaster _data = new CommonMaster();

                // .Result waits for the screen lookup synchronously, unlike the awaited calls
                // around it.
                Screen screen = SecurityCommonFunctionsDBObj.GetScreenByMenuId(15101055, 0).Result;
                _data.MenuID = screen.ScreenId;
                CommonMaster Getdata = await CommonMasterService.GetMasterDetails(_data);
                _data = Getdata;
                if (_data != null)
                {
                    _data.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    _data.MasterCode = "*";
                    _data.MasterDescription = "*";
                    List<CommonMaster> _temp = await CommonMasterService.BuildQuery(_data);
                    _CommonMaster = _temp;
                    // The row list is also stored in session as CommonMasterListObject, replacing
                    // any list already there.
                    SessionHelper.CommonSession.CommonMasterListObject = (IList<CommonMaster>)_CommonMaster;
                    try
                    {
                        List<CommonMaster> myEnumerable = _CommonMaster;
                        DataSet dsResults = new DataSet();
                        DataTable tblResult = new DataTable();

                        tblResult.Columns.Add("Title");


                        foreach (CommonMaster _rowObj in myEnumerable)
                        {
                            // Only RemarkField is exported, so each row's Title cell holds that
                            // value.
                            tblResult.Rows.Add(_rowObj.RemarkField);
                        }
                        dsResults.Tables.Add(tblResult);
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(dsResults))
                        {
                            try
                            {
                                byte[] data = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsResults);
                                if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                                {
                                    if (data.Length > 0)
                                    {
                                        // The file name carries the server's current time in the
                                        // format dd_MM_yyyy_hh_mm_ss, where hh is the 12-hour hour
                                        // with no AM or PM marker.
                                        return File(data, "application/text", "StockItemCategory-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                return File(data, "application/text", "StockItemCategory-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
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
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Exports item sub groups of the session org, with their main group names, as a two-column
        /// .xls. The filter object has '*' in Code and Name and 0 in ItemMainGroupId before
        /// GetItemSubGroupList is called with true. A null list or any error redirects back to the
        /// page.
        /// </summary>
        public async Task<IActionResult> OnPostExportStockItemSubGroup()
        {
            try
            {
                List<LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup> _CommonMaster = new List<LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup>();
                LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup _data = new LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup();
                _data.Code = "*";
                _data.Name = "*";
                _data.ItemMainGroupId = 0;
                List<LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup> _temp = new List<LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup>();

                ItemSubGroupDB ItemSubGroupDBService = new ItemSubGroupDB(strConnectionString);
                _temp = await ItemSubGroupDBService.GetItemSubGroupList(SessionHelper.SecuritySession.UserProfile.OrgId, _data, true);
                if (_temp != null)
                {
                    try
                    {
                        List<LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup> myEnumerable = _temp;
                        DataSet dsResults = new DataSet();
                        DataTable tblResult = new DataTable();

                        tblResult.Columns.Add("Name");
                        tblResult.Columns.Add("Item Main Group");

                        foreach (LordeFen.Core.Business.MaterialManagementBE.ItemSubGroup _rowObj in myEnumerable)
                        {
                            // Each row pairs the sub group Name with its ItemMainGroupName, in the
                            // order of the column headers.
                            tblResult.Rows.Add(_rowObj.Name,_rowObj.ItemMainGroupName);
                        }
                        dsResults.Tables.Add(tblResult);
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(dsResults))
                        {
                            try
                            {
                                byte[] data = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsResults);
                                if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                                {
                                    if (data.Length > 0)
                                    {
                                        return File(data, "application/text", "ItemSubGoup-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                return File(data, "application/text", "ItemSubGoup-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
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
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }

        /// <summary>
        /// Follows the same steps as the category export, but for the master under menu id
        /// 15101014, and writes IssueUOMMaster-*.xls.
        /// </summary>
        public async Task<IActionResult> OnPostExportIssueUOM()
        {
            try
            {
                List<CommonMaster> _CommonMaster = new List<CommonMaster>();
                CommonMasterDB CommonMasterService = new CommonMasterDB(strConnectionString);
                Screen screen = SecurityCommonFunctionsDBObj.GetScreenByMenuId(15101014, 0).Result;
                CommonMaster _data = new CommonMaster();
                _data.MenuID = screen.ScreenId;
                CommonMaster Getdata = await CommonMasterService.GetMasterDetails(_data);
                _data = Getdata;
                if (_data != null)
                {
                    _data.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    _data.MasterCode = "*";
                    _data.MasterDescription = "*";
                    List<CommonMaster> _temp = await CommonMasterService.BuildQuery(_data);
                    _CommonMaster = _temp;
                    // This export also overwrites CommonMasterListObject in session, so whichever
                    // of the two master exports ran last decides what that session value holds.
                    SessionHelper.CommonSession.CommonMasterListObject = (IList<CommonMaster>)_CommonMaster;
                    try
                    {
                        List<CommonMaster> myEnumerable = _CommonMaster;
                        DataSet dsResults = new DataSet();
                        DataTable tblResult = new DataTable();

                        tblResult.Columns.Add("Title");


                        foreach (CommonMaster _rowObj in myEnumerable)
                        {
                            tblResult.Rows.Add(_rowObj.RemarkField);
                        }
                        dsResults.Tables.Add(tblResult);
                        if (LordeFen.Core.Common.Common.CheckDsIsNull(dsResults))
                        {
                            try
                            {
                                byte[] data = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.GetByteData_FromDataSet_ForExport(dsResults);
                                if (LordeFen.Core.Common.Common.CheckNullString(data) != "")
                                {
                                    if (data.Length > 0)
                                    {
                                        return File(data, "application/text", "IssueUOMMaster-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                                    }
                                }
                                return File(data, "application/text", "IssueUOMMaster-" + DateTime.Now.ToString("dd_MM_yyyy_hh_mm_ss") + ".xls");
                            }
                            catch (Exception ex)
                            {
                                Serilog.Log.Error(ex, ex.Message);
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
                        Serilog.Log.Error(ex, ex.Message);
                        TempData["ErrorMessage"] = "Error on loading data";
                        return RedirectToPage("./Index");
                    }
                }
                return RedirectToPage("./Index");
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Index");
            }
        }
    }
}
