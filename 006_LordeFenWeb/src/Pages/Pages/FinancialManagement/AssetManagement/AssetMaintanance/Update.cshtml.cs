/*
 * Serves a Razor page that shows one asset maintenance record and manages the documents attached
 * to it. The constructor resolves the connection string, screen title, storage settings and the
 * user's permission flags, and OnGet then fills the bound properties through getControlsValue.
 * Page-handler GET calls cover the attachments: listing them from one of three stored procedures
 * picked by the upload configuration, reporting that configuration, deleting a file, and fetching
 * an Azure blob. OnGetProcessRequest builds a report description with GetReportDetail and
 * GetParameters, passes it to the shared report function and records an audit entry.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Azure.Storage;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.FinancialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;
namespace LordeFen.Web.Pages.Pages.FinancialManagement.AssetManagement.AssetMaintanance
{
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Base folder for the "Different Drive" upload mode, read from appSettings:DocumentPath;
        /// OnGetDocumentDelete puts it in front of relative document paths.
        /// </summary>
        public readonly string DocumentPath;
        /// <summary>
        /// Azure storage connection string from appSettings:StorageConnection, parsed again on each
        /// OnGetAzureFile call.
        /// </summary>
        public readonly string StorageConnection;
        /// <summary>
        /// Holds the value from getconnectionstring(configuration), not the injected options
        /// instance, which only goes to the base constructor; every data-access helper below is
        /// built from it.
        /// </summary>
        readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowPrint { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public string AssetMaintainanceNo { get; set; }
        [BindProperty]
        public string AssetTag { get; set; }
        [BindProperty]
        public string AssetDepartment { get; set; }
        [BindProperty]
        public string AssetName { get; set; }
        [BindProperty]
        public string AssetLocation { get; set; }
        [BindProperty]
        public string AssetStatus { get; set; }
        [BindProperty]
        public string AssetModelNo { get; set; }     
       
        [BindProperty]
        public string AssetCategory { get; set; }  
        /// <summary>
        /// The pattern accepts whole numbers or up to two decimals, so "12", "12.5" and "12.50"
        /// pass while "12.505" and "-1" fail.
        /// </summary>
        [BindProperty]
        [DisplayFormat(DataFormatString = "{0:0.00}", ApplyFormatInEditMode = true)]
        [RegularExpression("^[0-9]+(\\.[0-9]{1,2})?$", ErrorMessage = "Valid Decimal number")]
        public decimal MaintenanceCost { get; set; }
        [BindProperty]
        public string MaintenanceBy { get; set; }
        [BindProperty]
        public string DocumentNo { get; set; }       
        [BindProperty]
        public string MaintenanceDetails { get; set; }
        [BindProperty]
        public string StockAuditNoAutoCompleteControl { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? MaintenenceDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? MaintenenceNextDate { get; set; }
        [BindProperty]
        [DataType(DataType.Date)]
        public DateTime? DocumentDate { get; set; }
        /// <summary>
        /// The setter is private, so this stays empty unless the class itself sets it; load errors
        /// go through TempData instead.
        /// </summary>
        [BindProperty]
        public string ErrorMessage { get; private set; } = "";

        [BindProperty]
        public string Message { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        private readonly IWebHostEnvironment Env;
        


        public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; }
        public UpdateModel(IWebHostEnvironment _environment, Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString
            , IHttpContextAccessor httpContextAccessor
            , IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This must run before SetScreenTitle and the helper properties, since they all read
            // strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            Env = _environment;
            Configuration = configuration;
            ScreenName = SetScreenTitle((int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, strConnectionString);
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // Runs in the constructor, so the four Allow flags are set for each request before any
            // handler runs.
            GetPermission();

        }
        #region connection declaration
        /// <summary>
        /// Each read creates a new clConn, so every call below works on its own instance and
        /// nothing is shared between queries.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get { return new Core.Common.clConn(strConnectionString); }
        }
        /// <summary>
        /// Also built new on each access from the current connection string.
        /// </summary>
        public LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA.AssetMaintenanceDB AssetMaintenanceDBObject
        {
            get { return new LordeFen.Infrastructure.Business.FinancialManagement.AssetManagementDA.AssetMaintenanceDB(strConnectionString); }
        }

        #endregion connection declaration

        #region Common
        private Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new Web.Pages.Pages.Common.CommonFunction(strConnectionString, this.Configuration);
            }
        }
        /// <summary>
        /// Resolves a record id into its maintenance number for getControlsValue.
        /// </summary>
        private CommonAssetMaintanance CommonAssetMaintananceObject
        {
            get { return new CommonAssetMaintanance(strConnectionString); }
        }
        #endregion Common
        /// <summary>
        /// Reads the create, update, delete and print rights for the asset maintenance task into
        /// the flags the page uses; read rights are checked separately in OnGetDocument.
        /// </summary>
        private void GetPermission()
        {

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Delete);
            AllowPrint = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Print);

        }
        /// <summary>
        /// Errors from getControlsValue are logged and turned into a TempData message, so the page
        /// still renders with empty fields.
        /// </summary>
        public async Task OnGet(int id)
        {
            try
            {
                await getControlsValue(id);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }

        /// <summary>
        /// Takes two lookups: the id is first turned into the maintenance number, then the record
        /// is fetched by the user's organisation and that number. A missing record leaves every
        /// bound property at its default and sets the error message. The organisation id goes
        /// through Convert.ToInt16, so a value above 32767 throws and ends in the catch block.
        /// </summary>
        public async Task getControlsValue(int id)
        {
            try
            {
                string Mnulbl;
                string WnoconEdit = await CommonAssetMaintananceObject.GetAssetMaintananceCode(id);
                Mnulbl = WnoconEdit;

                List<AssetMaintenance> AssetMaintenanceList = new List<AssetMaintenance>();
                AssetMaintenance AssetMaintenanceR = await AssetMaintenanceDBObject.GetAssetMaintenanceDataByNumber((short)Convert.ToInt16(SessionHelper.SecuritySession.UserProfile.OrgId), Mnulbl);
                // Copies the stored fields onto the bound properties; MaintenanceDetails is filled
                // from the record's reason text.
                if (AssetMaintenanceR != null)
                {
                    Id = AssetMaintenanceR.Id;
                    AssetMaintainanceNo = AssetMaintenanceR.Number;   
                    AssetDepartment = AssetMaintenanceR.DepartmentName;
                    AssetTag = AssetMaintenanceR.AssetCode;
                    AssetName = AssetMaintenanceR.AssetName;
                    MaintenenceDate = AssetMaintenanceR.MaintenenceDate;
                    AssetLocation = AssetMaintenanceR.LocationName;
                    MaintenenceNextDate = AssetMaintenanceR.NextMaintenenceDate;
                    AssetStatus = AssetMaintenanceR.StatusName;
                    MaintenanceCost = AssetMaintenanceR.MaintenenceCost;
                    AssetModelNo = AssetMaintenanceR.AssetModelNo;                   
                    MaintenanceBy = AssetMaintenanceR.MaintenenceBy;
                    AssetCategory = AssetMaintenanceR.CategoryName;                   
                    DocumentNo = AssetMaintenanceR.DocumentNo;
                    DocumentDate = AssetMaintenanceR.DocumentDate;
                    MaintenanceDetails = AssetMaintenanceR.MaintenenceReason;
                }
                else
                {
                    TempData["ErrorMessage"] = "Error on loading data";
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
        }
        /// <summary>
        /// Empty on purpose in effect: posting this page changes nothing on the server.
        /// </summary>
        public void OnPost()
        {
        }

        #region Document
        /// <summary>
        /// Returns the attachment data for record WABId as one JSON string. The stored procedure is
        /// chosen by the upload configuration, and all three get the same id, read and delete flags
        /// and organisation id, so the result can reflect what the user may do. If anything throws,
        /// the error is logged and an empty string is returned.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(int WABId)
        {

            string strData = "";


            try
            {
                bool readpermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Read);
                bool deletepermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Delete);


                string UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                // A missing value is treated the same as "Local Drive".
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pgetMaintenenceDatas]", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@AMId", SqlDbType.BigInt, WABId.ToString()),
                         clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                         clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                         clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pgetMaintenenceDatasOutside]", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@AMId", SqlDbType.BigInt, WABId.ToString()),
                         clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                         clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                         clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));
                }
                else
                {
                    strData = await clConnObj.ExecuteSQLScalarAsync("[sAssetManagement].[pgetMaintenenceAzureDatas]", CommandType.StoredProcedure,
                           clConnObj.GetSqlParam("@AMId", SqlDbType.BigInt, WABId.ToString()),
                         clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readpermission.ToString()),
                         clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletepermission.ToString()),
                         clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()));

                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);

        }
        /// <summary>
        /// Lets client script learn the upload mode; a null setting is reported as "Local Drive".
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string strData = string.Empty;
            string uploadConfiguration = string.Empty;

            uploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            if (uploadConfiguration == null)
            {
                strData = "Local Drive";
            }
            else
            {
                strData = uploadConfiguration;
            }

            return new JsonResult(strData);
        }

        /// <summary>
        /// Deletes attachment DELId of record WABId, then always redirects back to the page.
        /// Without delete permission it redirects at once. The flag tells the stored procedure
        /// which storage mode is in use (1 local, 2 different drive, 3 otherwise), and the first
        /// returned row supplies the stored file name used to remove the file itself.
        /// </summary>
        public async Task<ActionResult> OnGetDocumentDelete(int DELId, int WABId)
        {
            if (!SecurityHelper.IsTaskPermissionAllowed(TaskId.AssetManagement.AssetMaintainance, PermissionType.Delete))
            {
                return RedirectToPage("./Update", "", new { hIdentity = WABId });
            }
            try
            {
                string UploadConfiguration = string.Empty;
                UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
                string rootPath = Env.WebRootPath;
                string strPath = ""; int flag = 1;
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    // Only local mode gets a prefix; for "Different Drive" the prefix stays empty
                    // until DocumentPath is added below.
                    strPath = rootPath + "/Content/";
                    flag = 1;
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    flag = 2;
                }
                else
                {
                    flag = 3;
                }
                DataSet ds = await clConnObj.getDataSetAsync("[sAssetManagement].[pdeleteMaintenenceDatas]", CommandType.StoredProcedure,
                      clConnObj.GetSqlParam("@id", SqlDbType.Int, 4, DELId.ToString()),
                      clConnObj.GetSqlParam("@flag", SqlDbType.Int, 4, flag.ToString()));
                // When the procedure returns no usable data set, nothing is removed from storage
                // and the handler just redirects.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(ds))
                {
                    string StrFilname = ds.Tables[0].Rows[0]["name"].ToString();
                    // Takes the text between the first and second dot, so "invoice.pdf" gives
                    // "pdf" and "a.b.pdf" gives "b". A name with no dot makes the index throw,
                    // which lands in the catch block.
                    string StrFiln = StrFilname.Split(new Char[] { '.' })[1];

                    string strFilePath = strPath + SecuritySession.UserProfile.OrgId + "/AssetMaintainanceDocuments/" + WABId + "/" + StrFilname;
                    // For these extensions the handler returns before any storage delete is tried.
                    if (StrFiln == "aspx" || StrFiln == "config" || StrFiln == "ashx"
                    || StrFiln == "js" || StrFiln == "css" || StrFiln == "ascx"
                    || StrFiln == "master" || StrFiln == "rpt" || StrFiln == "rdlc"
                    || StrFiln == "cs" || StrFiln == "dll" || StrFiln == "asax" || StrFiln == "xsd")
                    {

                        return RedirectToPage("./Update", "", new { hIdentity = LordeFen.Core.Common.Common.Encode(WABId.ToString()) });

                    }
                    // Azure files are addressed by a relative blob path under Content, built from
                    // the organisation, the record id and the file name.
                    if (UploadConfiguration == "Azure")
                    {
                        var common = new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, Configuration, Env);
                        AzureStorageProvider.DeleteFile("Content/" + SecuritySession.UserProfile.OrgId + "/AssetMaintainanceDocuments/" + WABId + "/" + StrFilname);
                    }
                    else
                    {
                        if (UploadConfiguration == "Different Drive")
                        {
                            // Example: DocumentPath "D:/Docs", organisation 5, WABId 12 and file
                            // "a.pdf" give "D:/Docs/5/AssetMaintainanceDocuments/12/a.pdf", and
                            // the next line swaps each "/" for the platform separator.
                            strFilePath = DocumentPath + "/" + strFilePath;
                            strFilePath = strFilePath.TrimStart('~').Replace("/", Path.DirectorySeparatorChar.ToString());

                        }

                        // A file that is already gone is skipped, not treated as an error.
                        if (System.IO.File.Exists(strFilePath))
                        {
                            // If file found, delete it    
                            System.IO.File.Delete(strFilePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the user is sent back to the same page with a generic TempData
                // message.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
                return RedirectToPage("./Update", "", new { hIdentity = WABId });

            }

            return RedirectToPage("./Update", "", new { hIdentity = WABId });

        }
        #endregion Document

        #region Azure file storage

        /// <summary>
        /// Returns the result of AzureStorageProvider.GetAzureFile for the blob at
        /// Content/{orgid}/AssetMaintainanceDocuments/{LetterTitle}/{Title}. Both names must pass
        /// IsSinglePathSegment, otherwise an empty string comes back without touching storage. The
        /// organisation part always comes from the session, not from the request.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            if (!IsSinglePathSegment(LetterTitle) || !IsSinglePathSegment(Title))
            {
                return new JsonResult(string.Empty);
            }

            CloudStorageAccount storageAcc = CloudStorageAccount.Parse(StorageConnection);
            CloudBlobClient blobClient = storageAcc.CreateCloudBlobClient();
            CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");     // Retrieve reference to a container.
            // Creates the container on first use so a new storage account does not fail here.
            container.CreateIfNotExists();
            string orgid = SecuritySession.UserProfile.OrgId.ToString();
            string downloadToPath = AzureStorageProvider.GetAzureFile("Content/" + orgid + "/AssetMaintainanceDocuments/" + LetterTitle + "/" + Title);



            return new JsonResult(downloadToPath);
        }

        /// <summary>
        /// True only for a non-empty name with no "/" or "\" that is not "." or "..": "report.pdf"
        /// passes, while "../x", "a/b" and ".." fail.
        /// </summary>
        private static bool IsSinglePathSegment(string value)
        {
            return !string.IsNullOrEmpty(value)
                && value.IndexOfAny(new[] { '/', '\\' }) < 0
                && value != "." && value != "..";
        }
        #endregion Azure file storage


        /// <summary>
        /// Builds the report description, picks PDF or on-screen output from the user setting
        /// sCommon.IsShowReportInPDF, has commonFunction produce the report, writes a "View Report"
        /// audit entry and returns the result as JSON. ViewMode is set after GetReportDetail, so a
        /// change there cannot override it.
        /// </summary>
        public async Task<JsonResult> OnGetProcessRequest(string AssetMaintainanceNo, int ReportId)
        {
            ReportDetail reportdetaildata = new ReportDetail();
            GetReportDetail(AssetMaintainanceNo, reportdetaildata);


            // Convert.ToBoolean throws if the stored setting is not a recognised boolean text, and
            // nothing here catches that.
            bool isShowInPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
            if (isShowInPdf)
            {
                reportdetaildata.ViewMode = "PDF";
            }
            else
            {
                reportdetaildata.ViewMode = "Screen";
            }
            string Result = await commonFunction.GetReportDetail(reportdetaildata, ReportId);



            await AuditHelper.CreateAuditActivityLog(SessionHelper.SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
          SecuritySession.UserProfile.SessionId, (int)FinancialManagementScreenId.AssetManagement.AssetMaintenance, "View Report", 0,
          "View Report", 3, 2023, false);

            return new JsonResult(Result);
        }

        /// <summary>
        /// Fills the caller's ReportDetail in place: one stored procedure with its parameters, the
        /// typed data set it loads, PDF portrait layout, and the user, organisation and store
        /// location from the session. Errors are only logged, so the caller may get a partly filled
        /// object.
        /// </summary>
        public void GetReportDetail(string AssetMaintainanceNo, ReportDetail reportDetailData)
        {
            try
            {
                reportDetailData.Id = 169;
                reportDetailData.SProc = new List<ReportSProc>();
                ReportSProc reportSProc = new ReportSProc();
                reportDetailData.DataSetName = "AssetMaintenanceSchedule";
                reportSProc.Name = "[sAssetManagement].[pRptAssetMaintenanceListGet]";
                // The table name must match the data set table the report reads, so it is kept in
                // step with the procedure name.
                reportSProc.TableName = "pRptAssetMaintenanceListGet";
                reportSProc.Parameters = GetParameters(AssetMaintainanceNo);
                reportDetailData.SProc.Add(reportSProc);
                reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.FinancialManagement.AssetManagement.AssetMaintenanceSchedule);
                reportDetailData.ReportType = ReportType.PDF;
                reportDetailData.ReportOrientation = ReportOrientation.Portrait;
                reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
                reportDetailData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                reportDetailData.StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Returns three parameters in a fixed order: organisation id, location id and maintenance
        /// number.
        /// </summary>
        public List<ReportParameter> GetParameters(string AssetMaintainanceNo)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter reportParameter = null;

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rOrgId";
            reportParameter.Value = SecuritySession.UserProfile.OrgId;
            reportParameter.Type = DbType.Int32;
            reportParameters.Add(reportParameter);


            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            // The session's LocationId fills the store-location parameter here, while
            // GetReportDetail sets StoreLocationId from StoreLocationId.
            reportParameter.Value = SecuritySession.UserProfile.LocationId;
            reportParameter.Type = DbType.Int32;
            reportParameters.Add(reportParameter);

            reportParameter = new ReportParameter();
            reportParameter.Name = "@rNumber";
            // An empty number becomes 0, so "" sends 0 and "AM-5" sends "AM-5"; a null value
            // throws on Length.
            if (AssetMaintainanceNo.Length > 0)
            {
                reportParameter.Value = AssetMaintainanceNo;
            }
            else
            {
                reportParameter.Value = 0;
            }
            reportParameter.Type = DbType.String;
            reportParameters.Add(reportParameter);

            return reportParameters;
        }

    }
}
