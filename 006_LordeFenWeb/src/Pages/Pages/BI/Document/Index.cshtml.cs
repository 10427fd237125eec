/*
 * Backs the page that lists, saves, deletes and prints the documents attached to one audit, and
 * moves each document's staged files into storage. The constructor resolves the connection string,
 * the screen title, four permission flags and the storage settings. OnGet must load the audit
 * before its documents, because GetDocumentDetails passes on the AuditType that GetAuditDetail
 * sets. OnPost saves the record and, when the session holds a "FilePath" folder, UploadFile copies
 * that folder's files to the web root, a separate drive or an Azure blob container, depending on
 * "Utility.UploadConfiguration". The other handlers answer AJAX calls for the report, the file
 * rows, file deletion, Azure file lookup and the upload mode.
 */
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Controllers;
using Microsoft.AspNetCore.Session;
using System.Text.Encodings;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;



namespace LordeFen.Web.Pages.Pages.BI.Document
{
    /// <summary>
    /// Page model for the audit document screen; the form handlers redirect to this page with
    /// auditId and number so the grid reloads for the same audit.
    /// </summary>
    public class IndexModel : MasterPageModel
    {
        /// <summary>
        /// Set in the constructor from getconnectionstring(configuration); the injected options
        /// object goes only to the base class, so every query here uses this value.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Root folder for uploads when the upload mode is "Different Drive"; files go under
        /// DocumentPath/orgId/AuditDocuments/auditId.
        /// </summary>
        public readonly string DocumentPath;
        public string ScreenName { get; set; }
        /// <summary>
        /// The four flags are filled by GetPermission in the constructor, and the post handlers
        /// check them before they change any data.
        /// </summary>
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool Print { get; set; }

        /// <summary>
        /// Posted back so the redirects can rebuild the page route; it also becomes the document's
        /// DocumentSourceId and the folder name for uploaded files.
        /// </summary>
        [BindProperty]
        public long AuditId { get; set; }

        [BindProperty]
        public string Number { get; set; }

        [BindProperty]
        public long DocumentId { get; set; }

        /// <summary>
        /// Number of the document being saved, kept apart from Number, which holds the audit
        /// number.
        /// </summary>
        [BindProperty]
        public string DNumber { get; set; }

        [BindProperty]
        public string AuditType { get; set; }

        [BindProperty]
        public int DocumentTypeId { get; set; }

        /// <summary>
        /// Choices for the document type dropdown, filled by FillDocumentType.
        /// </summary>
        [BindProperty]
        public List<SelectListItem> DocumentType { get; set; }

        [BindProperty]
        public string ViewMode { get; set; }

        [BindProperty]
        public string DocumentDate { get; set; }

        [BindProperty]
        public string DocumentDetail { get; set; }

        [BindProperty]
        public string Remark { get; set; }

        [BindProperty]
        public string FileName { get; set; }

        [BindProperty]
        public string FilePath { get; set; }

        [BindProperty]
        public int Id { get; set; }

        [BindProperty]
        public string AuditNumber { get; set; }

        /// <summary>
        /// Rows for the document grid, built by GetDocumentDetails.
        /// </summary>
        [BindProperty]
        public List<GetSelectList> SubLocationList { get; set; }
        /// <summary>
        /// Each access builds a new AuditDA, so no data access object is kept between calls.
        /// </summary>
        private AuditDA AuditDBObject
        {
            get { return new AuditDA(strConnectionString); }
        }
        /// <summary>
        /// Azure storage connection string, parsed on each Azure upload or lookup.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Upload mode read once here; the delete handler declares a local with the same name, so
        /// this field does not reach that code.
        /// </summary>
        public readonly string UploadConfiguration;
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Builds a new CommonFunction each time the report handler uses it.
        /// </summary>
        CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);
        /// <summary>
        /// The whole setup sits in a try block: if a step throws, the error is logged and the
        /// fields after that step stay unset, but the page is still created.
        /// </summary>
        public IndexModel(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come before SetScreenTitle, which queries with this connection string.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)TaskId.BI.Document, strConnectionString);
                GetPermission();
                Configuration = configuration;
                Environment = _env;

                StorageConnection = configuration["appSettings:StorageConnection"];
                DocumentPath = configuration["appSettings:DocumentPath"];
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Each access builds a new database helper from the resolved connection string.
        /// </summary>
        private Core.Common.clConn clConnObj { get { return new Core.Common.clConn(strConnectionString); } }

        /// <summary>
        /// Asks SecurityHelper, one permission type at a time, whether the current user may update,
        /// create, delete or print on the BI Document task.
        /// </summary>
        private void GetPermission()
        {

            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Document, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Document, PermissionType.Create);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Document, PermissionType.Delete);
            Print = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.BI.Document, PermissionType.Print);
        }

        /// <summary>
        /// The order matters: the dropdown is independent, but GetDocumentDetails needs the
        /// AuditType that GetAuditDetail sets.
        /// </summary>
        public async Task OnGet(long auditId, string number)
        {
            await FillDocumentType();
            await GetAuditDetail(auditId, number);
            await GetDocumentDetails(auditId, number);
        }
        /// <summary>
        /// Runs the shared document type query for the user's organisation and keeps the rows as
        /// dropdown items.
        /// </summary>
        public async Task FillDocumentType()
        {
            // Sent as the text of a boolean through GetSqlParam, which is given the Bit type.
            Boolean _IsObsolete = false;
            string strSQL = Infrastructure.Resources.queries.UTGetDocumentTypes;
            List<SelectListItem> results = (await clConnObj.ExecuteSQLAsync<SelectListItem>(strSQL, System.Data.CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] {
                                                clConnObj.GetSqlParam("@rIsObsolete", System.Data.SqlDbType.Bit, _IsObsolete.ToString()),
                                                clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                            })).ToList();
            DocumentType = results;

        }

        /// <summary>
        /// Loads the audit, limited to the user's store location and organisation, and keeps its
        /// number and type for the page and for the document query.
        /// </summary>
        public async Task GetAuditDetail(long _AuditId, string AuditNumber)
        {
            AuditId = _AuditId;
            LordeFen.Core.Framework.BIBE.Audit aud = new LordeFen.Core.Framework.BIBE.Audit();
            aud = await AuditDBObject.GetAudit(_AuditId, SessionHelper.SecuritySession.UserProfile.StoreLocationId, SessionHelper.SecuritySession.UserProfile.OrgId, AuditNumber);
            Number = AuditNumber;
            AuditType = aud.AuditType;
        }

        /// <summary>
        /// Fetches this audit's documents for the user's location and organisation and flattens
        /// them into grid rows.
        /// </summary>
        public async Task GetDocumentDetails(long auditId, string number)
        {
            Core.Framework.BIBE.Document _doc = new Core.Framework.BIBE.Document();
            AuditId = auditId;
            Number = number;
            List<Core.Framework.BIBE.Document> _details = await AuditDBObject.GetDocumentDetail(AuditId, SessionHelper.SecuritySession.UserProfile.StoreLocationId, SessionHelper.SecuritySession.UserProfile.OrgId, number, AuditType);
            SubLocationList = _details.Select(m =>
                            new GetSelectList
                            {
                                DocumentId = m.Id,
                                Number = m.Number,
                                DocumentDate = m.DocumentDate.ToString("dd/MM/yyyy"),
                                DocumentDetail = m.DocumentDetail,
                                DocumentType = m.DocumentType,
                                DocumentTypeId = Convert.ToInt32(m.DocumentTypeId),
                                FilePath = m.FilePath,
                                FileName = m.FileName,
                                Remark = m.Remark,


                            }).ToList();
        }

        /// <summary>
        /// A positive DocumentId means an existing document, so the update permission is checked; 0
        /// means a new one, so create is checked. For example, DocumentId 0 with AllowCreate false
        /// redirects with "Permission denied" and saves nothing.
        /// </summary>
        public async Task<ActionResult> OnPost()
        {
            if (DocumentId > 0 ? !AllowEdit : !AllowCreate)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./index", "", new { auditId = AuditId, number = Number });
            }
            // A failure in SaveDocuments is logged and replaced with a general message; the
            // handler still redirects.
            try
            {
                await SaveDocuments();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                //optional: to show an error to the user on a certain page
                TempData["ErrorMessage"] = "Error on Loading";
            }

            return RedirectToPage("./index", "", new { auditId = AuditId, number = Number });
        }


        /// <summary>
        /// Deletes the record named by the bound DocumentId; the Dnumber argument is used only as
        /// text in the activity log.
        /// </summary>
        public async Task<ActionResult> OnPostDelete(string Dnumber)
        {
            long savePageId = 0;
            if (!AllowDelete)
            {
                TempData["ErrorMessage"] = "Permission denied";
                return RedirectToPage("./Index", "", new { auditId = AuditId, number = Number });
            }
            try
            {
                long _Id = DocumentId;
                CommonUtilityDB baseFramewk = new CommonUtilityDB(strConnectionString);
                // DeleteRecord's result picks the message: -101 gives the "cannot be deleted"
                // text, 0 an error, and 1 a log entry and a success message. Any other value sets
                // no message.
                savePageId = await baseFramewk.DeleteRecord(SessionHelper.SecuritySession.UserProfile.OrgId, _Id, "sBi.tDocument");

                if (savePageId == -101)
                {
                    TempData["ErrorMessage"] = "Reffered value cannot be deleted";
                }
                else if (savePageId == 0)
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }
                else if (savePageId == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Document, "Delete", 0, Dnumber, 3, 2023);
                    TempData["Message"] = "Record Deleted";
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return RedirectToPage("./Index", "", new { auditId = AuditId, number = Number });
        }

        /// <summary>
        /// Builds a Document from the posted fields and the session profile and sends it to
        /// CreateDocument. The same call is used for new documents (Id 0) and existing ones (Id
        /// above 0).
        /// </summary>
        public async Task SaveDocuments()
        {
            long ret = 0;
            Core.Framework.BIBE.Document _document = new Core.Framework.BIBE.Document();
            _document.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
            _document.Id = DocumentId;
            _document.Number = DNumber;
            _document.DocumentSourceTypeId = (int)clDocumentSources.Audit;
            _document.DocumentSourceId = AuditId;
            // A value in exact two-digit day/month/year form parses the same on every server
            // culture; anything else goes to Convert.ToDateTime with the current culture, and an
            // unparseable value throws to OnPost's catch.
            _document.DocumentDate = DateTime.TryParseExact(DocumentDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var documentDate) ? documentDate : Convert.ToDateTime(DocumentDate);
            _document.DocumentDetail = DocumentDetail;
            _document.Remark = Remark;
            _document.FileName = FileName;
            _document.FilePath = FilePath;
            _document.DocumentTypeId = DocumentTypeId;
            _document.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            _document.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
            ret = await AuditDBObject.CreateDocument(_document);

            // CreateDocument returns a positive value on success; only then are files uploaded and
            // the save logged.
            if (ret > 0)
            {
                string docpath = "";
                // Starts as true, so a save with no staged folder still reports success.
                bool uploaded = true;
                if (HttpContext.Session.GetString("FilePath") != null)
                {
                    docpath = HttpContext.Session.GetString("FilePath");
                    Dictionary<string, string> ret1 = await UploadFile(docpath, AuditId);
                    // Removed right after the upload attempt, so a later save in the same session
                    // does not upload the same folder again.
                    HttpContext.Session.Remove("FilePath");
                    // UploadFile reports success as "1" under "Id" and puts its message under
                    // "Tempvalue".
                    uploaded = ret1["Id"] == "1";
                    if (!uploaded)
                    {
                        TempData["ErrorMessage"] = ret1["Tempvalue"];
                    }
                }
                if (uploaded)
                {
                    TempData["Message"] = "Saved Successfully";
                }
                // Logged after any successful record save, even if the upload failed; the logged
                // id is the posted DocumentId, which is 0 for a new document.
                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId, SessionHelper.SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Document, "Save", 0, DocumentId.ToString(), 3, 2023);

            }
            else
            {
                TempData["ErrorMessage"] = "Error in Creation";
            }


        }

        /// <summary>
        /// Returns the report output as JSON for the given report id. The audit values come from
        /// the query string through the parameters, which hide the bound properties with the same
        /// names.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(int ReportId, string Number, string AuditType, long AuditId)
        {
            ReportDetail reportDetailData = new ReportDetail();
            GetReportDetail(reportDetailData, Number, AuditType, AuditId);

            // The setting's text is converted with Convert.ToBoolean, so it must read true or
            // false; otherwise the handler throws.
            bool isShowReportInPDF = System.Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

            if (isShowReportInPDF)
            {
                reportDetailData.ViewMode = "PDF";
            }

            else
            {
                reportDetailData.ViewMode = "Screen";
            }
            string result = await commonFunction.GetReportDetail(reportDetailData, ReportId);

            return new JsonResult(result);
        }
        /// <summary>
        /// Fills the report definition: one stored procedure whose table name matches the
        /// "Document" dataset, portrait layout, and the user as printer. If a step throws, the
        /// error is logged and the object stays half filled.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, string Number, string AuditType, long AuditId)
        {
            try
            {
                reportDetailData.Id = (int)Core.Framework.BaseFrameworkBE.ReportIds.AuditandDocument;
                reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc sProc = new ReportSProc();
                sProc.Name = "sBi.pDocumentDetailGet";
                sProc.TableName = "pDocumentDetailGet";

                reportDetailData.DataSetName = "Document";
                sProc.Parameters = GetParameters(Number, AuditType, AuditId);
                reportDetailData.SProc.Add(sProc);
                reportDetailData.DataSetType = typeof(global::LordeFen.Report.Datasets.BI.Document);
                reportDetailData.ReportType = ReportType.DocumentandAudit;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// Builds the five stored procedure arguments in the order the code adds them. Each is
        /// typed as a string, including the numeric audit, organisation and store location ids, and
        /// each name must match a parameter of sBi.pDocumentDetailGet.
        /// </summary>
        private List<ReportParameter> GetParameters(string Number, string AuditType, long AuditId)
        {
            List<Core.Framework.BaseFrameworkBE.ReportParameter> sParam = new List<ReportParameter>();
            ReportParameter param = null;

            param = new ReportParameter();
            param.Name = "@rAuditId";
            param.Value = AuditId;
            param.Type = System.Data.DbType.String;
            sParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rOrgId";
            param.Value = SessionHelper.SecuritySession.UserProfile.OrgId;
            param.Type = System.Data.DbType.String;
            sParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rStoreLocationId";
            param.Value = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            param.Type = System.Data.DbType.String;
            sParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rAuditNumber";
            param.Value = Number;
            param.Type = System.Data.DbType.String;
            sParam.Add(param);

            param = new ReportParameter();
            param.Name = "@rAuditType";
            param.Value = AuditType;
            param.Type = System.Data.DbType.String;
            sParam.Add(param);
            return sParam;
        }
        /// <summary>
        /// Moves every file in the staging folder filePath into permanent storage and records each
        /// one with AuditDocumentSave. SatusCode is the audit id here: it names the target folder
        /// and is passed to the save. An empty path returns "File Not Found" without touching
        /// storage.
        /// </summary>
        public async Task<Dictionary<string, string>> UploadFile(String filePath, Int64 SatusCode)
        {
            Int64 DataLogId = SatusCode;
            if (filePath != "")
            {
                // Only files directly inside the folder are taken; subfolders are not searched.
                string[] items = Directory.GetFiles(filePath);
                string ConfigurationVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();

                try
                {
                    string Path = "";
                    // A null value is treated as "Local Drive". A value other than the three
                    // handled modes copies nothing but still goes on to remove the staging folder
                    // and report success.
                    if (ConfigurationVal == null || ConfigurationVal == "Local Drive" || ConfigurationVal == "Different Drive")
                    {
                        foreach (var item in items)
                        {
                            string filename = item.ToString();
                            string FileName = System.IO.Path.GetFileName(filename);

                            if (ConfigurationVal == null || ConfigurationVal == "Local Drive")
                            {
                                // Under Local Drive, organisation 12, audit 45 and file a.pdf, the
                                // steps below build WebRootPath +
                                // "/Content/12//AuditDocuments/45/a.pdf", creating each folder
                                // level if it is missing.
                                Path = this.Environment.WebRootPath + "/Content/";
                            }
                            else
                            {
                                Path = DocumentPath + "/";
                            }

                            Path += SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                            if (!Directory.Exists(Path))
                            {
                                Directory.CreateDirectory(Path);
                                Path += "/";
                            }
                            else { Path += "/"; }

                            Path += "/AuditDocuments";
                            if (!Directory.Exists(Path))
                            {
                                Directory.CreateDirectory(Path);
                                Path += "/";
                            }
                            else { Path += "/"; }

                            Path += DataLogId.ToString();

                            if (!Directory.Exists(Path))
                            {
                                Directory.CreateDirectory(Path);
                                Path += "/";
                            }
                            else { Path += "/"; }

                            // A file already present under that name is kept and not overwritten,
                            // but AuditDocumentSave still runs for it.
                            if (!System.IO.File.Exists(Path + FileName))
                            {
                                System.IO.File.Copy(filename, Path + FileName);
                            }
                            // Storage location code saved with the file: 1 for the web root and 2
                            // for a separate drive; Azure uses 3. OnPostDeleteDocument uses the
                            // same codes.
                            Int32 id = (ConfigurationVal == "Different Drive") ? 2 : 1;
                            int ret = await AuditDBObject.AuditDocumentSave(FileName, SatusCode, id);
                        }

                    }
                    else if (ConfigurationVal == "Azure")
                    {
                        CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                        CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                        // The container is created if it is missing. Blob names follow the same
                        // Content/orgId/AuditDocuments/auditId/fileName layout as the local
                        // folders.
                        CloudBlobContainer cloudBlobContainer = blobClient.GetContainerReference("lordefencontainer");
                        cloudBlobContainer.CreateIfNotExists();
                        foreach (var item in items)
                        {
                            var fileName = System.IO.Path.GetFileName(item);
                            string blockBlobReference = "Content/" + SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/AuditDocuments/" + DataLogId.ToString() + "/" + fileName;
                            // Each file is wrapped as a FormFile so AzureStorageProvider can take
                            // it; the stream is closed once that upload finishes.
                            using (var stream = System.IO.File.Open(item, FileMode.Open))
                            {
                                var _file = new FormFile(stream, 0, stream.Length, null, System.IO.Path.GetFileName(item));
                                await AzureStorageProvider.UploadFile(_file, blockBlobReference);
                            }
                            int ret = await AuditDBObject.AuditDocumentSave(fileName, SatusCode, 3);
                        }
                    }

                    // After the copy, the staging folder is looked up relative to the process's
                    // current directory and removed with its contents.
                    if (System.IO.Directory.Exists(System.IO.Directory.GetCurrentDirectory() + "/" + filePath))
                    {
                        System.IO.Directory.Delete(System.IO.Directory.GetCurrentDirectory() + "/" + filePath, true);
                    }

                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "File Uploaded Successfully" }, };
                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex.ToString());
                    // On failure the staging folder is looked up as filePath itself and removed,
                    // so a failed upload does not leave staged files for the next save.
                    if (Directory.Exists(filePath))
                    {
                        Directory.Delete(filePath, true);
                    }
                    return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Uploading file" }, };
                }
            }
            else
            {
                return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "File Not Found" }, };
            }
        }

        /// <summary>
        /// Reads "id" from the posted JSON, casts it to long and returns the document rows string
        /// from GetHAuditDocuments under "rows". A body without a numeric id throws before the
        /// query runs.
        /// </summary>
        public async Task<IActionResult> OnPostGetDocumentData([FromBody] object formData)
        {
            dynamic data = JsonConvert.DeserializeObject(formData.ToString());
            string result = await AuditDBObject.GetHAuditDocuments((long)data.id);

            return new JsonResult(new { rows = result });
        }

        /// <summary>
        /// Returns 1 when the record delete runs through; it returns 0 when permission is missing,
        /// when the file extension is in the listed set, or when an exception is caught.
        /// </summary>
        public async Task<JsonResult> OnPostDeleteDocument(Int32 docId)
        {
            if (!AllowDelete)
            {
                return new JsonResult(0);
            }
            try
            {
                string strPath = "";
                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string Id;

                string WebPath = this.Environment.WebRootPath;
                // Picks the storage root and the location code (1, 2 or 3) used when the file was
                // uploaded, so GetAuditDocument looks the file up under the same code.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = WebPath + "/" + "Content" + "/";
                    Id = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    Id = "2";
                }
                else
                {
                    Id = "3";
                }

                LordeFen.Core.Framework.BIBE.Audit result = await AuditDBObject.GetAuditDocument(docId, Convert.ToInt32(Id));
                // The database row is deleted before the file lookup and the extension check
                // below.
                int retId = await AuditDBObject.DeleteAuditDocument(docId);
                if (result != null)
                {
                    int orgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    string FileName = result.FileName.ToString();
                    string DataLogId = result.DocumentId.ToString();
                    // Takes the text after the first dot as the extension, so "a.pdf" gives "pdf".
                    var FileNameType = FileName.Split('.')[1];
                    string path = "";
                    path = strPath + orgId.ToString() + "/" + "AuditDocuments" + "/" + DataLogId + "/" + FileName;
                    // Files whose extension is in this list are left in place and the handler
                    // answers 0.
                    if ((FileNameType == "aspx") || (FileNameType == "config") || FileNameType == "ashx" || FileNameType == "js" || FileNameType == "css"
                        || FileNameType == "ascx" || FileNameType == "master" || FileNameType == "rpt" || FileNameType == "rdlc" || FileNameType == "cs" || FileNameType == "dll"
                        || FileNameType == "asax" || FileNameType == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    else
                    {
                        if (UploadConfiguration != "Azure")
                        {
                            // A file found on disk is removed and logged; when no file is found,
                            // nothing is logged and the handler still answers 1.
                            if (System.IO.File.Exists(path))
                            {
                                System.IO.File.Delete(path);
                                await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
                                                               SessionHelper.SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Document, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + FileName, 3, 2023);
                            }
                        }
                        else
                        {
                            LordeFen.Web.Controllers.CommonController c = new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, Environment);
                            // Deletes the blob under the same
                            // Content/orgId/AuditDocuments/documentId/fileName name that
                            // UploadFile builds.
                            AzureStorageProvider.DeleteFile("Content/" + orgId.ToString() + "/" + "AuditDocuments" + "/" + DataLogId + "/" + FileName);
                            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SessionHelper.SecuritySession.UserProfile.UserId,
                                                              SessionHelper.SecuritySession.UserProfile.SessionId, (int)TaskId.BI.Document, "DocumentDelete", 0, "DataLogId- " + DataLogId + " Filename- " + FileName, 3, 2023);
                        }
                    }
                }
                return new JsonResult(1);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                //optional: to show an error to the user on a certain page
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Looks up an Azure blob under the user's organisation folder and returns what
        /// AzureStorageProvider.GetAzureFile yields. Code and Title become folder and file name
        /// segments, so both must pass IsSinglePathSegment; if not, the handler answers 0.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient blobClient = storageAccount.CreateCloudBlobClient();
                CloudBlobContainer cloudBlobContainer = blobClient.GetContainerReference("lordefencontainer");
                cloudBlobContainer.CreateIfNotExists();
                string orgId = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                if (!IsSinglePathSegment(Code) || !IsSinglePathSegment(Title))
                {
                    return new JsonResult(0);
                }
                var path = AzureStorageProvider.GetAzureFile("Content/" + orgId.ToString() + "/AuditDocuments/" + Code + "/" + Title);
                return new JsonResult(path);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                //optional: to show an error to the user on a certain page
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Accepts a value that is not empty, not "." or "..", and has no forward or back slash:
        /// "45" and "a.pdf" pass, while "..", "x/y" and "" fail.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            return !string.IsNullOrEmpty(value) && value != "." && value != ".." && value.IndexOfAny(new[] { '/', '\\' }) < 0;
        }

        /// <summary>
        /// Tells the client which upload mode is set, reporting null as "Local Drive", the same
        /// default UploadFile and the delete handler apply.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string ConfigurationVal = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            return new JsonResult(ConfigurationVal == null ? "Local Drive" : ConfigurationVal);
        }

        /// <summary>
        /// One grid row per document, with the date already formatted as text for display.
        /// </summary>
        public class GetSelectList
        {

            public long DocumentId { get; set; }
            public string Number { get; set; }
            public string DocumentDate { get; set; }
            public string DocumentDetail { get; set; }
            public string Remark { get; set; }
            public string DocumentType { get; set; }
            public int DocumentTypeId { get; set; }

            public string FileName { get; set; }
            public string FilePath { get; set; }

        }
    }
}
