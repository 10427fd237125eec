/*
 * Exposes stock inward operations as POST actions that read a JSON body and answer with a
 * CommonDataOut whose Data is an encrypted JSON string. Most actions deserialize the body, pass it
 * to a new StockInwardDB built on the org's connection string, and copy back its status and one
 * result member. The bulk-entry actions work on DataTables: UploadFile reads an Excel sheet,
 * GetDataToPasteToGridView turns pasted tab-separated text into a table, ValidateStockInwardData
 * flags rows and fills them from the item master, and ImportValidatedStockInwardDetail drops those
 * flags and checks again. The session's user profile supplies the org, location and store ids used
 * in lookups and reports.
 */
using System.Data;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Cors;
using System.Net.Http.Headers;
using System.Data.Common;
using System.IO.Compression;
using SkiaSharp;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Asp.Versioning;
using LordeFen.Core;
using LordeFen.Core.Common;
using static LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Configuration;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using System.Collections.Generic;
using Serilog;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using static LordeFen.Core.Common.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using DecryptAPIRequest = LordeFen.Portal.Portal.Entity.DecryptAPIRequest;
using System.Globalization;
using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Report.Datasets.MaterialManagement.Procurement;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a JWT bearer token and is reached at api/v{version}/StockInward/{action},
    /// so renaming a public method changes its URL. All actions are POST, including the read-only
    /// lookups, because their input travels in the request body rather than the query string.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockInwardController : ControllerBase
    {
        /// <summary>
        /// The injected connection string option is not kept. This field holds the result of
        /// Common.GetConnectionStringByOrgId, so every StockInwardDB, clConn, Helper and
        /// CommonFunction this controller builds talks to the database chosen for the caller's org.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Passed unchanged into each StockInwardDB instance; the controller itself never reads it.
        /// </summary>
        private readonly IOptions<AppSettings> appSettingsProperties;
        /// <summary>
        /// WebRootPath from this environment is the base for the upload folder used by UploadFile
        /// and DownloadStockInwardTemplate, and for the ContentTemplates folder read by
        /// StockInwardTemplateGet.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;
        /// <summary>
        /// Read only by the constructor, to take the OrgId header when the session has no user
        /// profile.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Used for the per-org connection lookup in the constructor and handed to each
        /// CommonFunction built for reports.
        /// </summary>
        public readonly IConfiguration _Configuration;
        public StockInwardController(
            IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties,
             IWebHostEnvironment hostingEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            // Both fields must be set before the connection lookup below, because that call reads
            // _context for the header and _Configuration for the lookup itself.
            _context = context;
            _Configuration = Configuration;
            // The org id comes from the session profile when one exists; otherwise the OrgId
            // request header must be present and numeric, or int.Parse throws and the controller
            // cannot be constructed for this request. Because this runs per request, two requests
            // from different orgs get different connection strings.
            strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
            _hostingEnvironment = hostingEnvironment;
        }
        /// <summary>
        /// Each access builds a new StockInwardDB, so no state is kept between calls; every action
        /// that uses it makes exactly one call through its own instance.
        /// </summary>
        private StockInwardDB StockInwardServiceClient
        {
            get
            {
                return new StockInwardDB(strConnectionString, appSettingsProperties);
            }
        }
        /// <summary>
        /// Each access returns a new clConn, so a single statement that calls getDataSetAsync and
        /// GetSqlParam several times works with several separate instances; nothing is shared
        /// between them beyond the connection string.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        /// <summary>
        /// Built fresh on each access like the helpers above; ViewReport is its only user in this
        /// controller.
        /// </summary>
        public LordeFen.Web.Pages.Pages.Common.CommonFunction commonFunction
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration);
            }
        }
        /// <summary>
        /// Reads the body as a StockInwardQueryString, asks StockInwardDB for matching inward
        /// records, and returns the status from the data layer with StockInwardListOut serialized
        /// and encrypted into Data. The sibling actions below follow the same shape and differ in
        /// query type, data-layer call and the member put into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockInwardata()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardList StockInwardDataObj = new StockInwardList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                // StreamReader disposes the request body stream when the using block ends, so the
                // body is read once and only here.
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockInwardata(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                // Only the StockInwardListOut member is serialized; the status code and message
                // travel as separate fields of CommonDataOut, not inside the encrypted payload.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockInwardListOut));
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller still gets a normal response
                // carrying whatever fields were set before the exception, with no error status set
                // by this method.
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow as GetStockInwardata but calls GetStockInwardList; the result type and the
        /// member sent in Data are the same.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockInwardList()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardList StockInwardDataObj = new StockInwardList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockInwardList(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockInwardListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Returns master data for stock items; the query type is shared with the inward actions,
        /// while the result is a StockItemMasterList whose StockItemMasterEntityOut goes into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemMasterData()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemMasterList StockInwardDataObj = new StockItemMasterList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockItemMasterData(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockItemMasterEntityOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Unlike its siblings, this action serializes the whole StockItemMasterList, so the
        /// encrypted Data also carries the status code and message besides the unit-of-measure
        /// rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetQueryUOMData()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemMasterList StockInwardDataObj = new StockItemMasterList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetQueryUOMData(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Takes no body; the import field definitions come straight from StockInwardDB and their
        /// ImportFieldMasterEntityOut list is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetImportFieldMasterData()
        {
            var commonDataOutObj = new CommonDataOut();
            ImportFieldMasterList StockInwardDataObj = new ImportFieldMasterList();
            try
            {
                var StockInwardRes = await StockInwardServiceClient.GetImportFieldMasterData();
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.ImportFieldMasterEntityOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// The whole StockInwardRequestIdRes, status fields included, is serialized into Data
        /// rather than a single member.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FetchStockInwardRequestId()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardRequestIdRes StockInwardDataObj = new StockInwardRequestIdRes();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.FetchStockInwardRequestId(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Same flow as GetStockInwardata with GetStockInwardRequest as the data-layer call and
        /// StockInwardListOut as the payload.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockInwardRequest()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardList StockInwardDataObj = new StockInwardList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockInwardRequest(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockInwardListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Reuses the stock inward query type but gets back an ItemMasterList; only
        /// ItemMasterListOut, the sub-location rows for the dropdown, goes into Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadSubLocationDropdown()
        {
            var commonDataOutObj = new CommonDataOut();
            ItemMasterList ItemMasterDataObj = new ItemMasterList();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var ItemMasterRes = await StockInwardServiceClient.LoadSubLocationDropdown(StockInwardList);
                ItemMasterDataObj = ItemMasterRes;
                commonDataOutObj.StatusCode = ItemMasterDataObj.StatusCode;
                commonDataOutObj.StatusMessage = ItemMasterDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ItemMasterDataObj.ItemMasterListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Data holds just the serialized IsStockItemFreezed value, not a list, so the client
        /// decrypts a single JSON value.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetLocationFreezeVerification()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeRes StockItemFreezeResObj = new StockItemFreezeRes();
            StockInwardQueryString StockInwardList = new StockInwardQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockInwardQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetLocationFreezeVerification(StockInwardList);
                StockItemFreezeResObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockItemFreezeResObj.StatusCode;
                commonDataOutObj.StatusMessage = StockItemFreezeResObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockItemFreezeResObj.IsStockItemFreezed));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Uses its own StockInwardRequestDetailQueryString for the body and returns
        /// StockInwardRequestDetailEntityOut for the request id given in it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockInwardRequestDetailByStockInwardRequestId()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardRequestDetailList StockInwardRequestDataObj = new StockInwardRequestDetailList();
            StockInwardRequestDetailQueryString StockInwardRequestDetail = new StockInwardRequestDetailQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardRequestDetail = JsonConvert.DeserializeObject<StockInwardRequestDetailQueryString>(StockInwardValue);
                }
                var StockInwardRequestRes = await StockInwardServiceClient.GetStockInwardRequestDetailByStockInwardRequestId(StockInwardRequestDetail);
                StockInwardRequestDataObj = StockInwardRequestRes;
                commonDataOutObj.StatusCode = StockInwardRequestDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardRequestDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardRequestDataObj.StockInwardRequestDetailEntityOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Body is a StockItemFreezeVerificationQueryString; StockItemFreezeVerificationListOut is
        /// returned in Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemFreezeVerification()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeVerificationList StockInwardDataObj = new StockItemFreezeVerificationList();
            StockItemFreezeVerificationQueryString StockInwardList = new StockItemFreezeVerificationQueryString();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<StockItemFreezeVerificationQueryString>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockItemFreezeVerification(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockItemFreezeVerificationListOut));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// The body is a full StockInwardEntity, saved through StockInwardDB.StockInwardInsert;
        /// Data carries the StockInwardInserted member of the response.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StockInwardInsert()
        {
            var commonDataOutObj = new CommonDataOut();
            StockInwardInsertResponse StockInwardDataObj = new StockInwardInsertResponse();
            StockInwardEntity StockInwardEnt = new StockInwardEntity();

            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardEnt = JsonConvert.DeserializeObject<StockInwardEntity>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.StockInwardInsert(StockInwardEnt);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockInwardInserted));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Takes the same StockInwardEntity shape as the insert, but the data layer answers with a
        /// StockBatchAddUpdateList whose StockBatchAddUpdateLogInserted member is returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> StockInwardUpdate()
        {
            var commonDataOutObj = new CommonDataOut();
            StockBatchAddUpdateList StockInwardDataObj = new StockBatchAddUpdateList();
            StockInwardEntity StockInwardEnt = new StockInwardEntity();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardEnt = JsonConvert.DeserializeObject<StockInwardEntity>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.StockInwardUpdate(StockInwardEnt);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = StockInwardDataObj.StatusCode;
                commonDataOutObj.StatusMessage = StockInwardDataObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj.StockBatchAddUpdateLogInserted));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Imports stock inward lines from an uploaded Excel file: saves the first uploaded file,
        /// reads its first sheet, checks row count, template columns and duplicate code and batch
        /// pairs, then walks every row filling item id, tracking flag and UOM from the item master
        /// and stopping at the first invalid row with StatusCode -1. A second pass normalizes codes
        /// and sets batch tracking, and the table comes back encrypted with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadFile()
        {
            var commonDataOutobj = new CommonDataOut();
            List<StockInwardDetailDataEntityImportFileFormat> listData = new List<StockInwardDetailDataEntityImportFileFormat>();
            string path = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // The limit comes from user configuration; a value that is not an integer makes
                // int.Parse throw, which the catch below turns into Error on loading.
                int ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                // With no file, dt stays an empty table and the row-count check further down
                // answers File data not found.
                if (Request.Form.Files.Count > 0)
                {
                    string fileNameForFolder = Common.CommonUploadDirectory();
                    string webRootPath = _hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, fileNameForFolder);
                    // Only the first uploaded file is used; any others in the form are ignored.
                    var file = Request.Form.Files[0];
                    // A file with an unaccepted extension is not saved or read, so it also ends in
                    // File data not found.
                    if (Common.ValidateDefaultExtension(file.FileName))
                    {
                        Common Common1 = new Common(strConnectionString, null);
                        // The file is written under the web root's upload folder by name; the path
                        // read back is rebuilt from the Content-Disposition name, and both names
                        // pass through Path.GetFileName so directory parts are dropped.
                        await Common1.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                        var fileContent = ContentDispositionHeaderValue.Parse(file.ContentDisposition);
                        var fileName = Path.GetFileName(fileContent.FileName.Trim('"'));
                        string fullPath = Path.Combine(newPath, fileName);
                        bool res = System.IO.File.Exists(fullPath);
                        if (res == true)
                        {
                            // Only the first sheet is used, and dt is that same table object, so
                            // columns added to dt later also appear in ds.Tables[0].
                            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            dt = ds.Tables[0];
                        }  
                    }
                }

                // The limit check runs before the empty check; with a limit of 500, a sheet of 501
                // data rows is rejected here.
                if (dt.Rows.Count > ImportExaminationMAXLimit)
                {
                    commonDataOutobj.StatusCode = -1;
                    commonDataOutobj.StatusMessage = "Only " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                    return commonDataOutobj;
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutobj.StatusCode = -1;
                    commonDataOutobj.StatusMessage = "File data not found";
                    return commonDataOutobj;
                }

                bool isEnableGST = false;
                Helper helper = new Helper(strConnectionString);
                // The GST setting is read per org and store location and converted with
                // Convert.ToBoolean, so it must hold a value that converts, such as True or False,
                // or the upload fails with Error on loading.
                isEnableGST = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));

                string ssql = ScriptHelper.clThirdMasterStcokInwardImportFileValidateOnUpload;
                // The template dataset describes the expected import fields and is compared with
                // the sheet's columns below.
                DataSet dsTemplate = await clConnObj.getDataSetAsync(ssql);
                DataSet dsFileValidateErrors = new DataSet();
                string errors = string.Empty;
                string duplicateitemCodeString = string.Empty;
                // When CheckDsIsNull(ds) returns false, the upload stops with File not found
                // before any validation.
                if (CheckDsIsNull(ds))
                {
                    errors = ExportToExcelCommon.ValidateImportFields(dsTemplate, ds);
                    // Both validators return text; an empty string from both means the sheet
                    // passed, and anything else is shown to the user as it stands.
                    errors += ExportToExcelCommon.ValidateImportFile(dt);
                    var linellist = new DataTable();
                    // Clone copies the schema without rows. Column types can only be changed while
                    // a table holds no data, so they are switched to string here, before rows are
                    // imported, letting Field<string> read codes and batches that Excel typed as
                    // numbers or dates.
                    linellist = dt.Clone();

                    for (int i = 0; i < linellist.Columns.Count; i++)
                    {
                        if (linellist.Columns[i].DataType != typeof(string))
                        {
                            linellist.Columns[i].DataType = typeof(string);
                        }
                    }

                    foreach (DataRow a in dt.Rows)
                    {
                        linellist.ImportRow(a);
                    }
                    duplicateitemCodeString = string.Empty;
                    // Rows are grouped by code and batch together; for rows A1/B1, A1/B1 and A1/B2
                    // only the pair A1/B1 repeats, so A1 is reported once as duplicated.
                    var output = linellist.AsEnumerable().GroupBy(r => new { StockItemCode = r.Field<string>("StockItemCode"), BatchNo = r.Field<string>("BatchNo") })
                    .Where(gr => gr.Count() > 1)
                    .Select(g => g.Key);
                    if (output != null && output.ToList().Count > 0)
                    {
                        foreach (var j in output)
                        {
                            duplicateitemCodeString = duplicateitemCodeString + j.StockItemCode + ", ";
                        }
                        if (!string.IsNullOrEmpty(duplicateitemCodeString))
                        {
                            // Remove drops the trailing comma and space; the assignment then
                            // replaces any text the two validators produced, so only the duplicate
                            // message is shown.
                            duplicateitemCodeString = duplicateitemCodeString.Remove(duplicateitemCodeString.Length - 2);
                            errors = duplicateitemCodeString + " Is Duplicated";
                        }
                    }
                }
                else
                {
                    commonDataOutobj.StatusCode = -1;
                    commonDataOutobj.StatusMessage = "File not found";
                    return commonDataOutobj;
                }
                

                // Only a sheet with no template or duplicate errors is processed further;
                // otherwise the collected text becomes the status message.
                if (errors == "")
                {

                    // These columns are added without checking for them first; Columns.Add throws
                    // for a name already in the sheet, so the sheet must not carry any of these
                    // nine names.
                    dt.Columns.Add("StockItemId", typeof(int));
                    dt.Columns.Add("IsBatchWiseTracking", typeof(bool));
                    dt.Columns.Add("UOM", typeof(string));
                    dt.Columns.Add("RequestedQuantity", typeof(int));
                    dt.Columns.Add("IsCSSD", typeof(bool));
                    dt.Columns.Add("StockInwardBatchId", typeof(int));
                    dt.Columns.Add("Id", typeof(int));
                    dt.Columns.Add("UnitPrice", typeof(float));
                    dt.Columns.Add("ItemSubGroupName", typeof(string));
                    // Looping over ds.Tables[0] and indexing dt with the same i works because they
                    // are one table here.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        if (ds.Tables[0].Rows[i]["StockItemCode"].ToString() == "")
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Enter Stock Item Code";
                            return commonDataOutobj;
                        }

                        // RequestedQuantity was just added, so every row holds DBNull, whose text
                        // is empty, and each row starts at 0; the string is converted to the int
                        // column type on assignment.
                        if (dt.Rows[i]["RequestedQuantity"].ToString() == "")
                        {
                            dt.Rows[i]["RequestedQuantity"] = "0";
                        }
                        // Space runs collapse to one space: "A   B" becomes "A<><><>B", then
                        // "A<>B", then "A B". Non-breaking spaces become plain spaces, and
                        // apostrophes typed directly are dropped to suit the lookup, which strips
                        // CHAR(39) from stored codes before comparing.
                        string stockItemCodeValue = ds.Tables[0].Rows[i][0].ToString().Trim().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ")
                            .Replace("&#160;", " ").Replace("\u00A0", " ").Replace("'", "").Replace("&#39;&#39;", "\"").Replace("&#39;", "'").Replace("&quot;", "\"");
                        // The code and the user's location are passed as parameters, so the pasted
                        // code text never becomes part of the SQL.
                        string ssql1 = "Select * from sIp.tStockItemMaster where replace(Code,CHAR(39),'')=@rCode AND LocationId=@rLocationId";
                        var DS_New = await clConnObj.getDataSetAsync(ssql1, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, stockItemCodeValue),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                        if (DS_New.Tables[0] != null && DS_New != null && DS_New.Tables[0].Rows.Count > 0)
                        {
                            // The second query is the script text followed by the org id and an
                            // SM.Id filter on the matched item's Id. Its first row supplies the
                            // UOM title and sub-group name, so an empty result throws and the
                            // upload reports Error on loading.
                            string sql2 = ScriptHelper.clThirdMasterStockItemImportFileONUpload + SecuritySession.UserProfile.OrgId + " ANd SM.Id=" + DS_New.Tables[0].Rows[0]["Id"].ToString();
                            var DSUOM = await clConnObj.getDataSetAsync(sql2);
                            // Values are written as text and converted by each column's type; the
                            // tracking flag string True or False becomes a bool. The sheet must
                            // already have a StockItemName column, which is overwritten with the
                            // master title.
                            dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                            dt.Rows[i]["IsBatchWiseTracking"] = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                            dt.Rows[i]["UOM"] = DSUOM.Tables[0].Rows[0]["Title"].ToString();
                            dt.Rows[i]["ItemSubGroupName"] = DSUOM.Tables[0].Rows[0]["ItemSubGroupName"].ToString();
                            dt.Rows[i]["IsCSSD"] = false;
                            dt.Rows[i]["StockInwardBatchId"] = "0";
                            dt.Rows[i]["Id"] = "0";
                            dt.Rows[i]["UnitPrice"] = "0";
                            dt.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();

                        }
                        else
                        {
                            // The first code with no match at the user's location ends the whole
                            // upload; rows already filled are discarded.
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Item having Code: " + dt.Rows[i]["StockItemCode"].ToString() + " not found";
                            return commonDataOutobj;
                        }

                        // A bool column reads back as the text True or False, which is what this
                        // comparison relies on.
                        if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                        {
                            var batchNo = ds.Tables[0].Rows[i]["BatchNo"].ToString().Trim();
                            if (string.IsNullOrWhiteSpace(batchNo))
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "Batch No Cannot be blank for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                return commonDataOutobj;
                            }
                            // The length is counted after trimming; a 31-character batch number is
                            // rejected, while one of exactly 30 passes.
                            if (batchNo.Length > 30)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "Batch No Cannot be more than 30 characters for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                return commonDataOutobj;
                            }
                            if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == "" || ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == null)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "Expiry Date Cannot be blank for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                return commonDataOutobj;
                            }
                            if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                            {
                                string date1 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                                DateTime fDate1;
                                // DateTime.TryParse uses the server's current culture, so a text
                                // like 03/04/2030 is read day-first or month-first depending on
                                // that culture.
                                bool isValidfDate1 = DateTime.TryParse(date1, out fDate1);
                                if (!isValidfDate1)
                                {
                                    commonDataOutobj.StatusCode = -1;
                                    commonDataOutobj.StatusMessage = "ExpiryDate must be Date";
                                    return commonDataOutobj;
                                }
                            }
                            if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                            {
                                string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                                DateTime fDate2;
                                bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                if (!isValidfDate2)
                                {
                                    commonDataOutobj.StatusCode = -1;
                                    commonDataOutobj.StatusMessage = "ManufacturingDate must be Date";
                                    return commonDataOutobj;
                                }
                                if (date2 != "" && date2 != null)
                                {
                                    DateTime res = Convert.ToDateTime(date2);
                                    // Only dates after today fail; a manufacturing date equal to
                                    // today passes because it compares equal to DateTime.Now.Date.
                                    if (res > DateTime.Now.Date)
                                    {
                                        commonDataOutobj.StatusCode = -1;
                                        commonDataOutobj.StatusMessage = "Invalid Manufacturing date in Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                        return commonDataOutobj;
                                    }
                                }
                            }
                            // The expiry was already checked as non-blank and parseable above, so
                            // this Parse succeeds; an expiry of today passes and yesterday fails.
                            DateTime sample = DateTime.Parse(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                            if (sample < DateTime.Now.Date)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "Expiry Date should not be less then todays date";
                                return commonDataOutobj;
                            }
                            if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "" && ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != null
                                && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "" && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != null)
                            {
                                DateTime manDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ManufacturingDate"].ToString());
                                DateTime expDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                                // Equal dates are rejected too: manufacturing and expiry both on
                                // the same day fail because the test is greater than or equal.
                                if (manDaysDate >= expDaysDate)
                                {
                                    commonDataOutobj.StatusCode = -1;
                                    commonDataOutobj.StatusMessage = "Please Enter Expiry Date greater than Manufacturing Date";
                                    return commonDataOutobj;
                                }
                            }
                        }
                        else
                        {
                            // Items without batch tracking must leave expiry and batch empty. The
                            // literal "&nbsp;" counts as empty, the same as blank.
                            if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString().Trim().ToString() != "" &&
                                ds.Tables[0].Rows[i]["ExpiryDate"].ToString().Trim().ToString() != null &&
                                ds.Tables[0].Rows[i]["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;")
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "Non Batch Wise Item Please Remove Expiry Date for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                return commonDataOutobj;
                            }
                            if (ds.Tables[0].Rows[i]["BatchNo"].ToString().Trim().ToString() != "" &&
                                ds.Tables[0].Rows[i]["BatchNo"].ToString().Trim().ToString() != null &&
                                ds.Tables[0].Rows[i]["BatchNo"].ToString().Trim().ToString() != "&nbsp;")
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "is Non Batch Wise Item Please Remove Batch No for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                return commonDataOutobj;
                            }
                            
                        }
                        // With GST enabled the sheet must have a GST column and every row needs a
                        // value in it, whether or not the item is batch-tracked.
                        if (isEnableGST == true)
                        {
                            if (!dt.Columns.Contains("GST"))
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = " GST Column must be required !";
                                return commonDataOutobj;
                            }
                            if (ds.Tables[0].Rows[i]["GST"].ToString() == "" || ds.Tables[0].Rows[i]["GST"].ToString() == null)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "for item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString() + " GST Cannot be blank";
                                return commonDataOutobj;
                            }
                        }
                        if (DS_New.Tables[0] != null && DS_New != null && DS_New.Tables[0].Rows.Count > 0 && dt.Rows[i]["StockItemId"] == null && dt.Rows[i]["StockItemId"].ToString() == null)
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Item not found for Code : " + dt.Rows[i]["StockItemCode"].ToString();
                            return commonDataOutobj;
                        }

                        // These blank checks and the number checks after them apply to every row,
                        // whatever its tracking setting.
                        if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() == "")
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Inward Quantity Cannot be blank";
                            return commonDataOutobj;
                        }
                        if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() == "")
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Inward Value Cannot be blank";
                            return commonDataOutobj;
                        }
                        int txtVal;
                        if (ds.Tables[0].Rows[i]["RequestedQuantity"].ToString() != "" && !int.TryParse(ds.Tables[0].Rows[i]["RequestedQuantity"].ToString(), out txtVal))
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Requested Quantity must be int";
                            return commonDataOutobj;
                        }
                        decimal txtVal1;
                        // Decimal values are accepted here despite the message text; 2.5 passes,
                        // while text such as 2,5x fails.
                        if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["InwardQuantity"].ToString(), out txtVal1))
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "InwardQuantity must be int";
                            return commonDataOutobj;
                        }
                        decimal txtVal4;
                        if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["TotalInwardValue"].ToString(), out txtVal4))
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "TotalInwardValue must be integer or decimal";
                            return commonDataOutobj;
                        }
                        // These date checks repeat for all rows, so a non-batch row reaching here
                        // with a date still has it checked for parseability.
                        if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                        {
                            DateTime fDate2;
                            string date2 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                            bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                            if (!isValidfDate2)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "ExpiryDate must be Date";
                                return commonDataOutobj;
                            }
                        }
                        if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                        {
                            DateTime fDate2;
                            string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                            bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                            if (!isValidfDate2)
                            {
                                commonDataOutobj.StatusCode = -1;
                                commonDataOutobj.StatusMessage = "ManufacturingDate must be Date";
                                return commonDataOutobj;
                            }
                        }

                    }

                    dt = ds.Tables[0];

                    // A second pass over the same table: each code is decoded and written back, so
                    // the returned rows show plain characters instead of HTML entities.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        if (dt.Rows[i]["StockItemCode"].ToString() == "")
                        {
                            commonDataOutobj.StatusCode = -1;
                            commonDataOutobj.StatusMessage = "Remove blank entry from File";
                            return commonDataOutobj;
                        }
                        // "&#39;&#39;" is replaced before "&#39;", so a doubled entity becomes one
                        // double quote instead of two apostrophes.
                        dt.Rows[i]["StockItemCode"] = dt.Rows[i]["StockItemCode"].ToString().Trim().Replace("\u00A0", " ").Replace("&#39;&#39;", "\"").Replace("&#39;", "'").Replace("&#160;", " ").Replace("&quot;", "\"");
                        var StockItemCode = dt.Rows[i]["StockItemCode"].ToString().Trim().Replace("\u00A0", " ").Replace("&#39;&#39;", "\"").Replace("&#39;", "'").Replace("&#160;", " ").Replace("&quot;", "\"");
                        string chkssqlBatchTrack = ScriptHelper.clThirdMasterStoreLocationIsBatchTrackOnUpload;
                        System.Data.DataSet chk = new System.Data.DataSet();
                        // UndoReplace decodes the remaining HTML entities before the code is sent
                        // as a parameter, matching how GetBatchTrack queries the same script.
                        chk = await clConnObj.getDataSetAsync(chkssqlBatchTrack, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, UndoReplace(StockItemCode)),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                        // The flag is only ever set to true here; a row whose script result is not
                        // True keeps the value copied from the item master in the first pass.
                        if (chk.Tables[0].Rows.Count > 0 && chk.Tables[0].Rows[0][0].ToString() == "True")
                        {
                            dt.Rows[i]["IsBatchWiseTracking"] = true;
                        }


                    }
                }
                else
                {
                    commonDataOutobj.StatusCode = -1;
                    commonDataOutobj.StatusMessage = errors;
                    return commonDataOutobj;
                }

                commonDataOutobj.StatusCode = 1;
                commonDataOutobj.StatusMessage = "Success";
                // Newtonsoft writes a DataTable as an array of row objects keyed by column name,
                // including the columns added above.
                commonDataOutobj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));

            }
            catch (Exception ex)
            {
                // Unlike the simple data actions, a failure here sets StatusCode -1 and a fixed
                // message, so the client can tell it apart from success.
                commonDataOutobj.StatusCode = -1;
                commonDataOutobj.StatusMessage = "Error on loading";
                Log.Error(ex, ex.Message);
            }

            return commonDataOutobj;
        }
        /// <summary>
        /// Takes a JSON string literal as the body, for example "ABC" in quotes, and reports
        /// whether that item code is batch-tracked at the user's location. If the script returns no
        /// row, Data stays unset while the status still reads 1 and Success.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetBatchTrack()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeRes StockItemFreezeResObj = new StockItemFreezeRes();

            string ItemCode = "";
            DataTable dt = new DataTable();
            try
            {
                string stockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    stockInwardValue = await reader.ReadToEndAsync();
                    ItemCode = JsonConvert.DeserializeObject<string>(stockInwardValue);
                }
                // The item code goes through UndoReplace before it is sent, so HTML entities such
                // as &amp; reach the query as plain characters.
                var ds = await clConnObj.getDataSetAsync(ScriptHelper.clThirdMasterStoreLocationIsBatchTrackOnUpload, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, UndoReplace(ItemCode)),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // The first column of the first row decides the answer; any text other than
                    // True is reported as false.
                    if (ds.Tables[0].Rows[0][0].ToString() == "True")
                    {
                        commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(true));

                    }
                    else
                    {
                        commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(false));
                    }
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {

                // Only logged: the caller gets a response with no status or data set by this
                // method.
                Log.Error(ex, ex.Message);
            }


            return commonDataOutObj;
        }

        /// <summary>
        /// Converts clipboard text in TxtCopied into a DataTable: the first line supplies column
        /// names split on tabs, and each later non-empty line becomes a row. For
        /// "StockItemCode\tBatchNo\nA1\tB1\n" the table has two columns and one row A1, B1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetDataToPasteToGridView()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeRes StockItemFreezeResObj = new StockItemFreezeRes();
            StockInwardPasteToGridFromString StockInwardPasteToGridFrom = new StockInwardPasteToGridFromString();
            DataTable dt = new DataTable();
            try
            {

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var value = await reader.ReadToEndAsync();
                    StockInwardPasteToGridFrom = JsonConvert.DeserializeObject<LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardPasteToGridFromString>(value);
                }

                string copiedText = StockInwardPasteToGridFrom.TxtCopied; 
                int rowCount;
                rowCount = 0;
                // Lines are split on \n only, so with Windows line ends a trailing \r stays on the
                // last header name and on the last cell of each row.
                foreach (string row in copiedText.Split('\n'))
                {
                    if (rowCount == 0)
                    {
                        // If the first line is empty no columns are created, and the first data
                        // cell then throws, leaving a response with nothing set by this method.
                        if (!string.IsNullOrEmpty(row))
                        {
                            int columnCount = 0;
                            foreach (string col in row.Split('\t'))
                            {
                                // Columns.Add throws on a repeated header name, so two columns
                                // with the same title make the whole paste fail.
                                dt.Columns.Add(col);
                                columnCount++;
                            }
                        }
                        rowCount++;
                    }
                }
                int rc1;
                rc1 = 0;
                // The loop counter skips the header line; blank lines are skipped but still
                // counted, so they do not shift the columns.
                foreach (string row in copiedText.Split('\n'))
                {
                    if (rc1 > 0)
                    {
                        if (!string.IsNullOrEmpty(row))
                        {
                            dt.Rows.Add();
                            int cColumn = 0;
                            foreach (string cell in row.Split('\t'))
                            {
                                // Cells fill columns by position; a line with more cells than
                                // headers throws, while a shorter line leaves its remaining cells
                                // DBNull.
                                dt.Rows[dt.Rows.Count - 1][cColumn] = cell;
                                cColumn++;
                            }
                        }
                    }

                    rc1++;
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                {
                    if (ds.Tables[0].Columns.Contains("ManufacturingDate"))
                    {
                        if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() == "")
                        {
                            ds.Tables[0].Rows[i]["ManufacturingDate"] = string.Empty;
                        }
                        else
                        {
                            DateTime mfgDate;
                            bool FromDates = DateTime.TryParseExact(ds.Tables[0].Rows[i]["ManufacturingDate"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture,
                                DateTimeStyles.None, out mfgDate);
                        }
                    }
                    if (ds.Tables[0].Columns.Contains("ExpiryDate"))
                    {
                        if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == "")
                        {
                            ds.Tables[0].Rows[i]["ExpiryDate"] = string.Empty;
                        }
                        else
                        {
                            DateTime expDate;
                            bool ToDates = DateTime.TryParseExact(ds.Tables[0].Rows[i]["ExpiryDate"].ToString(), "dd/MM/yyyy", CultureInfo.InvariantCulture,
                                DateTimeStyles.None, out expDate);
                        }
                    }
                   
                }
                // Status code and message are copied from a newly created StockItemFreezeRes, so
                // they carry that type's defaults rather than a result of this parse.
                commonDataOutObj.StatusCode = StockItemFreezeResObj.StatusCode;
                commonDataOutObj.StatusMessage = StockItemFreezeResObj.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }

        /// <summary>
        /// Checks a pasted grid sent as JSON in two stages. First it adds bool error columns and a
        /// ValidateGridmsg column and records every problem per row; if any row is flagged the
        /// table comes back with StatusCode -1 and Error so the grid can mark cells. Only a clean
        /// table reaches the second stage, which fills item id, UOM and flags from the item master
        /// and stops at the first failing row.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateStockInwardData()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeRes StockItemFreezeResObj = new StockItemFreezeRes();
            StockInwardPasteToGridFromString StockInwardPasteToGridFrom = new StockInwardPasteToGridFromString();
            try
            {

                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var value = await reader.ReadToEndAsync();
                    StockInwardPasteToGridFrom = JsonConvert.DeserializeObject<LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardPasteToGridFromString>(value);
                }

                string jsondata = StockInwardPasteToGridFrom.TxtCopied;
                // Newtonsoft infers each column's type from the first row, so codes and batch
                // numbers must arrive as JSON strings for the Field<string> grouping below to read
                // them.
                DataTable dt = (DataTable)JsonConvert.DeserializeObject(jsondata, (typeof(DataTable)));
                Helper helper = new Helper(strConnectionString);
                bool isEnableGST;
                // Same GST setting as in UploadFile; here it only matters in the second stage, and
                // only for batch-tracked items.
                isEnableGST = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));

                int ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
                string IsBatchWiseTracking = "";
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                DataSet DSValidTo = new DataSet();
                if (dt != null)
                {
                    var getuserconfigconn = ScriptHelper.clThirdMasterStcokInwardImportFileValidateOnUpload;
                    var DSSource = await clConnObj.getDataSetAsync(getuserconfigconn);
                    DataSet DSTemplate = new DataSet();
                    string errors = string.Empty;
                    // An empty table stops here with a prompt to paste data, before the row limit
                    // is checked.
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        errors = ExportToExcelCommon.ValidateImportFields(DSSource, ds);
                        // Same code and batch duplicate grouping as the file upload; the duplicate
                        // message again replaces any template error text.
                        var output = ds.Tables[0].AsEnumerable()
                        .GroupBy(r => new { StockItemCode = r.Field<string>("StockItemCode"), BatchNo = r.Field<string>("BatchNo") })
                        .Where(gr => gr.Count() > 1)
                        .Select(g => g.Key);
                        var duplicateitemCodeString = string.Empty;
                        if (output != null && output.ToList().Count > 0)
                        {
                            foreach (var k in output)
                            {
                                duplicateitemCodeString = duplicateitemCodeString + k.StockItemCode + ", ";
                            }
                            if (!string.IsNullOrEmpty(duplicateitemCodeString))
                            {
                                duplicateitemCodeString = duplicateitemCodeString.Remove(duplicateitemCodeString.Length - 2);
                                errors = duplicateitemCodeString + " Is Duplicated";
                            }

                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "No Data Found Please Copy Paste Here";
                        return commonDataOutObj;
                    }




                    // The row limit applies to the pasted grid too; errors from the template or
                    // duplicate checks are returned only after the limit passes.
                    if (ds.Tables[0].Rows.Count > ImportExaminationMAXLimit)
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Only " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                        return commonDataOutObj;
                    }



                    if (errors != "")
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = errors;
                        return commonDataOutObj;
                    }

                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows.Count <= ImportExaminationMAXLimit)
                        {
                            // Unflagged rows keep DBNull in these columns; a flag is set to true
                            // only when its check fails.
                            dt.Columns.Add("StockItemCodeError", typeof(bool));
                            dt.Columns.Add("ExpiryDateError", typeof(bool));
                            dt.Columns.Add("ManufacturingDateError", typeof(bool));
                            dt.Columns.Add("BatchNoError", typeof(bool));
                            dt.Columns.Add("InwardQuantityError", typeof(bool));
                            dt.Columns.Add("TotalInwardValueError", typeof(bool));
                            dt.Columns.Add("ValidateGridmsg");

                            // Starts at success and turns to -1 as soon as any row gets a message;
                            // it decides between the two stages below.
                            int statusCode = 1;

                            foreach (DataRow row in dt.Rows)
                            {
                                // Messages for a row are collected here and joined with the
                                // separator "</br>".
                                string txtName = "";

                                // A code that is blank or the literal "&nbsp;" gets its flag and
                                // the first message of the row. Messages for one row are joined
                                // with "</br>".
                                if (row["StockItemCode"].ToString().Trim() == "" || row["StockItemCode"].ToString().Trim() == "&nbsp;")
                                {
                                    row["StockItemCodeError"] = true;
                                    if (txtName != "")
                                    {
                                        txtName = txtName + "</br>Enter Stock Item Code.";
                                    }
                                    else
                                    {
                                        txtName = "Enter Stock Item Code.";
                                    }

                                }

                                if (row["StockItemCode"].ToString().Trim() != "" || row["StockItemCode"].ToString().Trim() == "&nbsp;")
                                {
                                    var commonconn = ScriptHelper.clThirdMasterStockInwardImportFileONUpload;
                                    // This query loads all non-obsolete items for the user's
                                    // location and org and runs once per row, so a 500-row grid
                                    // issues 500 identical queries.
                                    var DSSourcestockitem = await clConnObj.getDataSetAsync(commonconn, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())});
                                    // The filter places the code inside single quotes, so
                                    // apostrophes are removed first to keep them from closing the
                                    // literal. Here "ab&#39;&#39;c" becomes ab"c, while the second
                                    // filter strips both apostrophes and uppercases it to ABC.
                                    System.Data.DataRow[] errorsResults = DSSourcestockitem.Tables[0].Select("Code = '" + UndoReplace(row["StockItemCode"].ToString().Trim().Replace("&#160;", " ").Replace("&#39;", "'").Replace("''", "\"").Replace("'", "")) + "'");
                                    System.Data.DataRow[] errorsResults2 = DSSourcestockitem.Tables[0].Select("Code = '" + UndoReplace(row["StockItemCode"].ToString().Trim().Replace("&#160;", " ").Replace("&#39;", "'").Replace("'", "")).ToUpper() + "'");

                                    if (errorsResults.ToString() != null && errorsResults.Length != 0)
                                    {
                                        // Item columns are read by position: index 0 is the id, 1
                                        // the code and 8 the tracking flag, so the script's column
                                        // order is part of this check.
                                        if (errorsResults[0].ItemArray[0].ToString().Trim() != null && errorsResults[0].ItemArray[0].ToString().Trim() != "" && errorsResults[0].ItemArray[0].ToString().Trim().Length > 0)
                                        {
                                            DataSet Stockitemtable = new DataSet();
                                            DataTable objDT = new DataTable();
                                            var SourcesqlMat = ScriptHelper.clgetSpecilizationData;
                                            // For each matched item this query loads
                                            // specialization data, and the Select on the item id
                                            // below takes its first row, so an item with no row
                                            // there throws and the whole validation ends in the
                                            // catch.
                                            var DSSourcegetSpecilizationData = await clConnObj.getDataSetAsync(SourcesqlMat, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())});

                                            if (errorsResults[0].ItemArray[1].ToString() != null)
                                            {
                                                if (DSSourcegetSpecilizationData.Tables[0].Select("Id = '" + errorsResults[0].ItemArray[0].ToString() + "'")[0].ItemArray[1].ToString().Trim() != null && DSSourcegetSpecilizationData.Tables[0].Select("Id = '" + errorsResults[0].ItemArray[0].ToString() + "'")[0].ItemArray[1].ToString().Trim() != "")
                                                {
                                                    // IsBatchWiseTracking is declared once for the whole
                                                    // method, so a row whose lookup does not reach this
                                                    // assignment keeps the value set by an earlier row.
                                                    IsBatchWiseTracking = errorsResults[0].ItemArray[8].ToString();
                                                }
                                            }

                                        }
                                        else
                                        {
                                            row["StockItemCodeError"] = true;
                                            if (txtName != "")
                                            {
                                                txtName = txtName + "</br>" + "Item with Code: " + row["StockItemCode"] + " was not found";
                                            }
                                            else
                                            {
                                                txtName = "Item with Code: " + row["StockItemCode"] + " was not found";
                                            }
                                        }
                                    }
                                    else if (errorsResults2.ToString().Replace("&#160;", " ") != null && errorsResults2.Length != 0)
                                    {
                                        if (errorsResults2[0].ItemArray[0].ToString() != null && errorsResults2[0].ItemArray[0].ToString() != "" && errorsResults2[0].ItemArray[0].ToString().Length > 0 && errorsResults2[0].ItemArray[1].ToString().Trim() == null && errorsResults2[0].ItemArray[1].ToString().Trim() == "")
                                        {
                                            row["StockItemCodeError"] = true;

                                            if (txtName != "")
                                            {
                                                txtName = txtName + "</br>" + "Item with Code: " + row["StockItemCode"] + " was not found";
                                            }
                                            else
                                            {
                                                txtName = "Item with Code: " + row["StockItemCode"] + " was not found";
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // A code found by neither filter is flagged as not found,
                                        // and the row's other checks still run.
                                        row["StockItemCodeError"] = true;
                                        if (txtName != "")
                                        {
                                            txtName = txtName + "</br>" + "Item with Code: " + row["StockItemCode"] + " was not found";
                                        }
                                        else
                                        {
                                            txtName = "Item with Code: " + row["StockItemCode"] + " was not found";
                                        }
                                    }


                                    if (errorsResults.ToString() != null && errorsResults.Length != 0)
                                    {
                                        // A second comparison: the pasted code, with space runs
                                        // collapsed, entities decoded and apostrophes stripped, is
                                        // uppercased and compared with the stored code treated the
                                        // same way; a mismatch flags the row as not found.
                                        if (errorsResults[0].ItemArray[1].ToString() != null && errorsResults[0].ItemArray[1].ToString() != "" && (UndoReplace(row["StockItemCode"].ToString().Trim().ToString().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ")
                                            .Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("''", "\"").Replace("'", ""))).ToUpper() != UndoReplace(errorsResults[0].ItemArray[1].ToString().Trim().Replace("\u00A0", " ").Replace("&#39;", "'").Replace("'", "")).ToUpper())
                                        {
                                            row["StockItemCodeError"] = true;

                                            if (txtName != "")
                                            {
                                                txtName = txtName + "</br>" + "Item with Code: " + row["StockItemCode"] + " was not found";
                                            }
                                            else
                                            {
                                                txtName = "Item with Code: " + row["StockItemCode"] + " was not found";

                                            }
                                        }
                                    }

                                    // Batch and expiry rules only run for a row whose code matched
                                    // the first filter.
                                    if (errorsResults.ToString() != null && errorsResults.Length != 0)
                                    {
                                        if (IsBatchWiseTracking.ToString() == "True")
                                        {
                                            // For batch-tracked items, a blank or "&nbsp;" batch
                                            // number is flagged.
                                            if ((row["BatchNo"].ToString().Trim().ToString() == "" || row["BatchNo"].ToString().Trim().ToString() == null)
                                            || row["BatchNo"].ToString().Trim().ToString() == "&nbsp;")
                                            {

                                                row["BatchNoError"] = true;
                                                if (txtName != "")
                                                {
                                                    txtName = txtName + "</br>" + " Batch No Cannot be blank";
                                                }
                                                else
                                                {
                                                    txtName = "Batch No Cannot be blank";
                                                }
                                            }

                                            // For batch-tracked items an expiry date is required;
                                            // blank and the literal "&nbsp;" both count as
                                            // missing.
                                            if (row["ExpiryDate"].ToString().Trim().ToString() == "" || row["ExpiryDate"].ToString().Trim().ToString() == null
                                                || row["ExpiryDate"].ToString().Trim().ToString() == "&nbsp;")
                                            {
                                                row["ExpiryDateError"] = true;
                                                if (txtName != "")
                                                {
                                                    txtName = txtName + "</br>" + " Expiry Date Cannot be blank";

                                                }
                                                else
                                                {
                                                    txtName = "Expiry Date Cannot be blank";

                                                }

                                            }

                                            if (row["ExpiryDate"].ToString().Trim().ToString() != "" && row["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;")
                                            {
                                                DateTime txtname;
                                                string get = row["ExpiryDate"].ToString().Trim().ToString();
                                                // TryParse uses the server culture; a failure sets
                                                // the expiry flag and adds a message but does not
                                                // stop later checks on the row.
                                                bool isValidfDate1 = DateTime.TryParse(get, out txtname);
                                                if (!isValidfDate1)
                                                {
                                                    row["ExpiryDateError"] = true;
                                                    if (txtName != "")
                                                    {
                                                        txtName = txtName + "</br>" + "Expiry Date Must be Date";
                                                    }
                                                    else
                                                    {
                                                        txtName = "Expiry Date Must be Date";
                                                    }
                                                }
                                                if (row["ExpiryDate"].ToString().Trim().ToString() != "" && row["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;" &&
                                                    row["ManufacturingDate"].ToString().Trim().ToString() != "" && row["ManufacturingDate"].ToString().Trim().ToString() != "&nbsp;"
                                                    && row["ExpiryDate"].ToString().Trim().ToString() != "" && row["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;"
                                                    && row["ManufacturingDate"].ToString().Trim().ToString() != "" && row["ManufacturingDate"].ToString().Trim().ToString() != "&nbsp;")
                                                {

                                                    // The manufacturing date must parse and must not be
                                                    // later than today; a date of today passes.
                                                    DateTime txtname2;
                                                    string get2 = row["ManufacturingDate"].ToString().Trim().ToString();
                                                    bool isValidfDate2 = DateTime.TryParse(get2, out txtname2);
                                                    if (!isValidfDate2)
                                                    {
                                                        row["ManufacturingDateError"] = true;
                                                        if (txtName != "")
                                                        {
                                                            txtName = txtName + "</br>" + "manufacturing Date Must be Date";
                                                        }
                                                        else
                                                        {
                                                            txtName = "manufacturing Date Must be Date";
                                                        }

                                                    }
                                                    else if (get2 != "" && get2 != null)
                                                    {
                                                        DateTime res = Convert.ToDateTime(get2);
                                                        if (res > DateTime.Now.Date)
                                                        {
                                                            row["ManufacturingDateError"] = true;
                                                            if (txtName != "")
                                                            {
                                                                txtName = txtName + "</br>" + "Invalid Manufacturing date";
                                                            }
                                                            else
                                                            {
                                                                txtName = "Invalid Manufacturing date";
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        DateTime manDaysDate = Convert.ToDateTime(row["ManufacturingDate"].ToString().Trim().ToString());
                                                        DateTime expDaysDate = Convert.ToDateTime(row["ExpiryDate"].ToString().Trim().ToString());
                                                        if (manDaysDate >= expDaysDate)
                                                        {
                                                            row["ManufacturingDateError"] = true;
                                                            row["ExpiryDateError"] = true;
                                                            if (txtName != "")
                                                            {
                                                                txtName = txtName + "</br>" + "Enter Expiry Date greater than Manufacturing Date";
                                                            }
                                                            else
                                                            {
                                                                txtName = "Enter Expiry Date greater than Manufacturing Date";
                                                            }
                                                        }
                                                    }
                                                }

                                            }

                                            // Parse throws for text TryParse already rejected
                                            // above; the empty catch keeps that row from failing
                                            // twice while still flagging past dates such as
                                            // yesterday.
                                            if (row["ExpiryDate"].ToString().Trim().ToString() != "" && row["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;")
                                            {
                                                try
                                                {
                                                    if (DateTime.Parse(row["ExpiryDate"].ToString().Trim().ToString()) < DateTime.Now.Date)
                                                    {
                                                        row["ExpiryDateError"] = true;
                                                        if (txtName != "")
                                                        {
                                                            txtName = txtName + "</br>" + "Expiry Date should not be less then todays date";
                                                        }
                                                        else
                                                        {
                                                            txtName = "Expiry Date should not be less then todays date";
                                                        }
                                                    }
                                                }
                                                catch (Exception)
                                                {

                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (row["ExpiryDate"].ToString().Trim().ToString() != "" && row["ExpiryDate"].ToString().Trim().ToString() != null &&
                                            row["ExpiryDate"].ToString().Trim().ToString() != "&nbsp;")
                                            {
                                                row["ExpiryDateError"] = true;
                                                if (txtName != "")
                                                {
                                                    txtName = txtName + "</br>" + "Non Batch Wise Item Please Remove Expiry Date";

                                                }
                                                else
                                                {
                                                    txtName = "Non Batch Wise Item Please Remove  Expiry Date";
                                                }
                                            }
                                            if (row["BatchNo"].ToString().Trim().ToString() != "" && row["BatchNo"].ToString().Trim().ToString() != null
                                                && row["BatchNo"].ToString().Trim().ToString() != "&nbsp;")
                                            {
                                                row["BatchNoError"] = true;
                                                if (txtName != "")
                                                {
                                                    txtName = txtName + "</br>" + "is Non Batch Wise Item Please Remove  Batch No";

                                                }
                                                else
                                                {
                                                    txtName = "is Non Batch Wise Item Please Remove  Batch No";
                                                }
                                            }
                                        }
                                    }
                                }

                                // Quantity and value are required for every row; blank and
                                // "&nbsp;" are treated alike.
                                if (row["InwardQuantity"].ToString().Trim() == "" || row["InwardQuantity"].ToString().Trim() == "&nbsp;")
                                {
                                    row["InwardQuantityError"] = true;

                                    if (txtName != "")
                                    {
                                        txtName = txtName + "</br>" + "Inward Quantity Cannot be blank";
                                    }
                                    else
                                    {
                                        txtName = "Inward Quantity Cannot be blank";
                                    }
                                }

                                if (row["TotalInwardValue"].ToString().Trim() == "" || row["TotalInwardValue"].ToString().Trim() == "&nbsp;")
                                {
                                    row["TotalInwardValueError"] = true;

                                    if (txtName != "")
                                    {
                                        txtName = txtName + "</br>" + "Inward Value Cannot be blank";
                                    }
                                    else
                                    {
                                        txtName = "Inward Value Cannot be blank";
                                    }
                                }

                                if (row["InwardQuantity"].ToString().Trim() != "")
                                {
                                    decimal txtNameVal;
                                    bool falg = true;
                                    // A quantity must parse as a decimal and be at least 1; 0.5
                                    // and 0 are flagged, while 1 and 12.5 pass.
                                    if (!decimal.TryParse(row["InwardQuantity"].ToString().Trim(), out txtNameVal))
                                    {
                                        row["InwardQuantityError"] = true;

                                        if (txtName != "")
                                        {
                                            txtName = txtName + "</br>" + "Inward Quantity must be integer or decimal";
                                        }
                                        else
                                        {
                                            txtName = "Inward Quantity must be integer or decimal ";
                                        }
                                        falg = false;
                                    }
                                    // The flag keeps Convert.ToDecimal from running on text that
                                    // TryParse has already rejected, which would throw.
                                    if (falg && Convert.ToDecimal(row["InwardQuantity"].ToString().Trim()) < 1)
                                    {
                                        row["InwardQuantityError"] = true;
                                        if (txtName != "")
                                        {
                                            txtName = txtName + "</br>" + "Inward Quantity must be greater than 0 ";
                                        }
                                        else
                                        {
                                            txtName = "Inward Quantity must be greater than 0 ";
                                        }
                                    }

                                }

                                if (row["TotalInwardValue"].ToString().Trim() != "")
                                {
                                    decimal txtNameVal;
                                    bool wva = true;
                                    if (!decimal.TryParse(row["TotalInwardValue"].ToString().Trim(), out txtNameVal))
                                    {
                                        row["TotalInwardValueError"] = true;
                                        if (txtName != "")
                                        {
                                            txtName = txtName + "</br>" + "Inward Value must be integer or decimal";
                                        }
                                        else
                                        {
                                            txtName = "Inward Value must be integer or decimal";
                                        }
                                        wva = false;
                                    }
                                    // Same rule for the inward value: 0.99 is flagged as below 1,
                                    // and unparsable text is flagged only once.
                                    if (wva && Convert.ToDecimal(row["TotalInwardValue"].ToString().Trim()) < 1)
                                    {
                                        row["TotalInwardValueError"] = true;
                                        if (txtName != "")
                                        {
                                            txtName = txtName + "</br>" + "Inward Value must be greater than 0 ";
                                        }
                                        else
                                        {
                                            txtName = "Inward Value must be greater than 0 ";
                                        }
                                    }

                                }

                                // A row with any message keeps it in ValidateGridmsg and marks the
                                // whole table as failed.
                                if (txtName != "")
                                {
                                    row["ValidateGridmsg"] = txtName;
                                    statusCode = -1;
                                }

                            }
                            // The second stage runs only when no row was flagged.
                            if (statusCode == 1)
                            {
                                // These are added without checking, so a pasted grid that already
                                // has one of these names makes Columns.Add throw. This path names
                                // the sub-group column SubGroupName, while UploadFile uses
                                // ItemSubGroupName.
                                dt.Columns.Add(new DataColumn("StockItemId", typeof(int)));
                                dt.Columns.Add(new DataColumn("IsBatchWiseTracking", typeof(bool)));
                                dt.Columns.Add(new DataColumn("UOM", typeof(string)));
                                dt.Columns.Add(new DataColumn("RequestedQuantity", typeof(int)));
                                dt.Columns.Add(new DataColumn("IsCSSD", typeof(bool)));
                                dt.Columns.Add(new DataColumn("StockInwardBatchId", typeof(int)));
                                dt.Columns.Add(new DataColumn("Id", typeof(int)));
                                dt.Columns.Add(new DataColumn("UnitPrice", typeof(float)));
                                dt.Columns.Add(new DataColumn("SubGroupName", typeof(string)));
                                for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                                {
                                    // Here "&#39;" is turned into an apostrophe first, a doubled
                                    // apostrophe then into a double quote, and any single
                                    // apostrophe left is removed. For example "AB''C" becomes
                                    // "AB\"C".
                                    var chk = ds.Tables[0].Rows[i][0].ToString().Trim().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ")
                                        .Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("''", "\"").Replace("'", "");
                                    // The same parameterized lookup as in UploadFile, by
                                    // normalized code and the user's location.
                                    var ssql1 = "Select * from sIp.tStockItemMaster where replace(Code,CHAR(39),'')=@rCode AND LocationId=@rLocationId";
                                    var DS_New = await clConnObj.getDataSetAsync(ssql1, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, chk),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                                    if (DS_New.Tables[0] != null && DS_New != null && DS_New.Tables[0].Rows.Count > 0)
                                    {
                                        // The UOM query result must have at least one row; its
                                        // Title and SubGroupName fill the row.
                                        var sql2 = ScriptHelper.clThirdMasterStockItemImportFileONUpload + SecuritySession.UserProfile.OrgId + " ANd SM.Id=" + DS_New.Tables[0].Rows[0]["Id"].ToString();
                                        var DSUOM = await clConnObj.getDataSetAsync(sql2);
                                        dt.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                                        dt.Rows[i]["IsBatchWiseTracking"] = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                                        dt.Rows[i]["UOM"] = DSUOM.Tables[0].Rows[0]["Title"].ToString();
                                        dt.Rows[i]["IsCSSD"] = false;
                                        dt.Rows[i]["StockInwardBatchId"] = "0";
                                        dt.Rows[i]["Id"] = "0";
                                        dt.Rows[i]["UnitPrice"] = "0";
                                        dt.Rows[i]["SubGroupName"] = DSUOM.Tables[0].Rows[0]["SubGroupName"].ToString();
                                        // The pasted grid must include a StockItemName column; it
                                        // is overwritten with the master title, so the messages
                                        // below that quote StockItemName show that title.
                                        dt.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();

                                    }
                                    else
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "Item  " + dt.Rows[i]["StockItemCode"].ToString() + " not found";
                                        return commonDataOutObj;
                                    }

                                    // From here the first failing row ends the request with its
                                    // own message, unlike the first stage, which collected every
                                    // problem.
                                    if (dt.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                                    {
                                        if (ds.Tables[0].Rows[i]["BatchNo"].ToString() == "" || ds.Tables[0].Rows[i]["BatchNo"].ToString() == null)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "In item Name : " + ds.Tables[0].Rows[i]["StockItemName"].ToString() + " Batch No Cannot be blank";
                                            return commonDataOutObj;
                                        }
                                        if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == "" || ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == null)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "In item Name : " + ds.Tables[0].Rows[i]["StockItemName"].ToString() + " Expiry Date Cannot be blank";
                                            return commonDataOutObj;
                                        }

                                        // In this stage GST is required only for batch-tracked
                                        // items, whereas UploadFile requires it on every row when
                                        // the setting is on.
                                        if (isEnableGST == true)
                                        {
                                            if (!dt.Columns.Contains("GST"))
                                            {
                                                commonDataOutObj.StatusCode = -1;
                                                commonDataOutObj.StatusMessage = " GST Column must be required !";
                                                return commonDataOutObj;
                                            }
                                            if (ds.Tables[0].Rows[i]["GST"].ToString() == "" || ds.Tables[0].Rows[i]["GST"].ToString() == null)
                                            {
                                                commonDataOutObj.StatusCode = -1;
                                                commonDataOutObj.StatusMessage = "In item Name : " + ds.Tables[0].Rows[i]["StockItemName"].ToString() + " GST Cannot be blank";
                                                return commonDataOutObj;
                                            }
                                        }
                                        if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                                        {
                                            DateTime fDate2;
                                            string date2 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                                            bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                            if (!isValidfDate2)
                                            {
                                                commonDataOutObj.StatusCode = -1;
                                                commonDataOutObj.StatusMessage = "ExpiryDate must be Date";
                                                return commonDataOutObj;
                                            }
                                        }
                                        if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                                        {
                                            DateTime fDate2;
                                            string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                                            bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                            if (!isValidfDate2)
                                            {
                                                commonDataOutObj.StatusCode = -1;
                                                commonDataOutObj.StatusMessage = "ManufacturingDate must be Date";
                                                return commonDataOutObj;
                                            }
                                            if (date2 != "" && date2 != null)
                                            {
                                                DateTime res = Convert.ToDateTime(date2);
                                                if (res > DateTime.Now.Date)
                                                {
                                                    commonDataOutObj.StatusCode = -1;
                                                    commonDataOutObj.StatusMessage = "Invalid Manufacturing date in Item Name : ";
                                                    return commonDataOutObj;
                                                }
                                            }
                                        }
                                        // The expiry was already known to be present and
                                        // parseable, so Parse succeeds; yesterday fails while
                                        // today passes.
                                        DateTime sample = DateTime.Parse(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                                        if (sample < DateTime.Now.Date)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "Expiry Date should not be less then todays date";
                                            return commonDataOutObj;
                                        }
                                        if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "" && ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != null
                                            && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "" && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != null)
                                        {
                                            DateTime manDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ManufacturingDate"].ToString());
                                            DateTime expDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                                            if (manDaysDate >= expDaysDate)
                                            {
                                                commonDataOutObj.StatusCode = -1;
                                                commonDataOutObj.StatusMessage = "Please Enter Expiry Date greater than Manufacturing Date";
                                                return commonDataOutObj;
                                            }
                                        }
                                    }
                                    if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() == "")
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "Inward Quantity Cannot be blank";
                                        return commonDataOutObj;
                                    }
                                    if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() == "")
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "Inward Value Cannot be blank";
                                        return commonDataOutObj;
                                    }
                                    decimal txtVal;
                                    // Here a quantity of exactly 0 or below is rejected; a row
                                    // below 1 would already have been flagged in the first stage.
                                    if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() != "")
                                    {
                                        if (!decimal.TryParse(ds.Tables[0].Rows[i]["InwardQuantity"].ToString(), out txtVal))
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "Inward Quantity must be  integer or decimal";
                                            return commonDataOutObj;
                                        }
                                        if (Convert.ToDecimal(ds.Tables[0].Rows[i]["InwardQuantity"].ToString()) <= Convert.ToDecimal(0))
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "Inward Quantity must greater than zero";
                                            return commonDataOutObj;
                                        }
                                    }
                                    decimal txtVal3;
                                    // RequestedQuantity was just added and holds DBNull, so its
                                    // text is empty and this check passes for every row in this
                                    // stage.
                                    if (ds.Tables[0].Rows[i]["RequestedQuantity"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["RequestedQuantity"].ToString(), out txtVal3))
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "Requested Quantity must be integer or decimal";
                                        return commonDataOutObj;
                                    }
                                    decimal txtVal4;
                                    if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["TotalInwardValue"].ToString(), out txtVal4))
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "TotalInwardValue must be integer or decimal";
                                        return commonDataOutObj;
                                    }
                                    if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                                    {
                                        DateTime fDate2;
                                        string date2 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                                        bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                        if (!isValidfDate2)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "ExpiryDate must be Date";
                                            return commonDataOutObj;
                                        }
                                    }
                                    if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                                    {
                                        DateTime fDate2;
                                        string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                                        bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                        if (!isValidfDate2)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "ManufacturingDate must be Date";
                                            return commonDataOutObj;
                                        }
                                    }

                                }
                            }


                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                            // On failure the table returned still has the error columns and
                            // ValidateGridmsg filled, so the grid can highlight cells row by row.
                            if (statusCode == -1)
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Error";
                                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                                return commonDataOutObj;
                            }

                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                            return commonDataOutObj;
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -1;
                            commonDataOutObj.StatusMessage = "Only " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                            return commonDataOutObj;
                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "No Record Found.";
                        return commonDataOutObj;
                    }
                }

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));


            }
            catch (Exception ex)
            {
                // Only logged: any exception, including a missing lookup row, leaves a response
                // with no status set by this method.
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// Takes the grid that ValidateStockInwardData returned, sent as a JSON string in
        /// StockInwardDetail, removes the validation columns, and checks and fills each row again
        /// from the item master, stopping at the first invalid row. A second pass sets the
        /// batch-tracking flag, and the table is returned encrypted with StatusCode 1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ImportValidatedStockInwardDetail()
        {
            var commonDataOutObj = new CommonDataOut();
            List<StockInwardDetailDataEntityImportFileFormat> listData = new List<StockInwardDetailDataEntityImportFileFormat>();
            string path = string.Empty;
            StockInwardDetailData StkinwardData = new StockInwardDetailData();
            // This parse runs outside the try, so a setting that is not an integer throws out of
            // the action instead of becoming a CommonDataOut.
            int ImportExaminationMAXLimit = int.Parse(ConfigurationHelper.GetUserConfigurationValue("StockInward.ImportStockInwardMAXLimit"));
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    StkinwardData = JsonConvert.DeserializeObject<StockInwardDetailData>(body);
                }

                DataSet ds = new DataSet();
                DataTable jsonToDataTable = (DataTable)JsonConvert.DeserializeObject(StkinwardData.StockInwardDetail, (typeof(DataTable)));
                ds.Tables.Add(jsonToDataTable);
                var dtLinelist = ds.Tables[0];

                // The error and message columns added during validation are removed so they are
                // not passed back with the imported rows.
                if (dtLinelist.Columns.Contains("StockItemNameError"))
                {
                    dtLinelist.Columns.Remove("StockItemNameError");
                }
                if (dtLinelist.Columns.Contains("ExpiryDateError"))
                {
                    dtLinelist.Columns.Remove("ExpiryDateError");
                }
                if (dtLinelist.Columns.Contains("ManufacturingDateError"))
                {
                    dtLinelist.Columns.Remove("ManufacturingDateError");
                }
                if (dtLinelist.Columns.Contains("BatchNoError"))
                {
                    dtLinelist.Columns.Remove("BatchNoError");
                }
                if (dtLinelist.Columns.Contains("InwardQuantityError"))
                {
                    dtLinelist.Columns.Remove("InwardQuantityError");
                }
                if (dtLinelist.Columns.Contains("TotalInwardValueError"))
                {
                    dtLinelist.Columns.Remove("TotalInwardValueError");
                }
                if (dtLinelist.Columns.Contains("ValidateGridmsg"))
                {
                    dtLinelist.Columns.Remove("ValidateGridmsg");
                }
                // The row limit and empty checks are repeated because the grid arrives from the
                // client again and may have changed since validation.
                if (dtLinelist.Rows.Count > ImportExaminationMAXLimit)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Only " + ImportExaminationMAXLimit.ToString() + " records allowed! please reduce the number of entries in the sheet";
                    return commonDataOutObj;
                }
                if (dtLinelist.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                var source = ScriptHelper.clThirdMasterStcokInwardImportFileValidateOnUpload;
                DataSet DSSource = await clConnObj.getDataSetAsync(source);
                DataSet DSTemplate = new DataSet();
                var errors = string.Empty;
                if (ds.Tables.Count > 0)
                {
                    if (string.IsNullOrEmpty(errors))
                    {
                        // Columns are added only when missing, so a table that already carries
                        // them from ValidateStockInwardData keeps its existing values and types.
                        if (!dtLinelist.Columns.Contains("StockItemId"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("StockItemId", typeof(int)));
                        }
                        if (!dtLinelist.Columns.Contains("IsBatchWiseTracking"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("IsBatchWiseTracking", typeof(bool)));
                        }
                        if (!dtLinelist.Columns.Contains("UOM"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("UOM", typeof(string)));
                        }
                        if (!dtLinelist.Columns.Contains("RequestedQuantity"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("RequestedQuantity", typeof(int)));
                        }
                        if (!dtLinelist.Columns.Contains("IsCSSD"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("IsCSSD", typeof(bool)));
                        }
                        if (!dtLinelist.Columns.Contains("StockInwardBatchId"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("StockInwardBatchId", typeof(int)));
                        }
                        if (!dtLinelist.Columns.Contains("Id"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("Id", typeof(int)));
                        }
                        if (!dtLinelist.Columns.Contains("UnitPrice"))
                        {
                            dtLinelist.Columns.Add(new DataColumn("UnitPrice", typeof(float)));
                        }

                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            if (ds.Tables[0].Rows[i]["StockItemCode"].ToString() == "")
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Enter Stock Item Code";
                                return commonDataOutObj;
                            }

                            // A blank requested quantity becomes 0; the text is converted to the
                            // column's type, whatever type the JSON gave it.
                            if (dtLinelist.Rows[i]["RequestedQuantity"].ToString() == "")
                            {
                                dtLinelist.Rows[i]["RequestedQuantity"] = "0";
                            }
                            // Same code normalization as ValidateStockInwardData: space runs
                            // collapse, "&#39;" becomes an apostrophe, a doubled apostrophe
                            // becomes a double quote, and any single apostrophe left is dropped.
                            string stockItemCodeValue = ds.Tables[0].Rows[i][0].ToString().Trim().Trim().Replace(" ", "<>").Replace("><", "").Replace("<>", " ")
                                .Replace("&#160;", " ").Replace("\u00A0", " ").Replace("&#39;", "'").Replace("''", "\"").Replace("'", "");
                            string ssql1 = "Select * from sIp.tStockItemMaster where replace(Code,CHAR(39),'')=@rCode AND LocationId=@rLocationId";
                            var DS_New = await clConnObj.getDataSetAsync(ssql1, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, stockItemCodeValue),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                            if (DS_New.Tables[0] != null && DS_New != null && DS_New.Tables[0].Rows.Count > 0)
                            {
                                string sql2 = ScriptHelper.clThirdMasterStockItemImportFileONUpload + SecuritySession.UserProfile.OrgId + " ANd SM.Id=" + DS_New.Tables[0].Rows[0]["Id"].ToString();
                                var DSUOM = await clConnObj.getDataSetAsync(sql2);
                                // The item id, tracking flag, UOM and master title overwrite
                                // whatever the client sent for this row.
                                dtLinelist.Rows[i]["StockItemId"] = DS_New.Tables[0].Rows[0]["Id"].ToString();
                                dtLinelist.Rows[i]["IsBatchWiseTracking"] = DS_New.Tables[0].Rows[0]["IsBatchWiseTracking"].ToString();
                                dtLinelist.Rows[i]["UOM"] = DSUOM.Tables[0].Rows[0]["Title"].ToString();
                                dtLinelist.Rows[i]["IsCSSD"] = false;
                                dtLinelist.Rows[i]["StockInwardBatchId"] = "0";
                                dtLinelist.Rows[i]["Id"] = "0";
                                dtLinelist.Rows[i]["UnitPrice"] = "0";
                                dtLinelist.Rows[i]["StockItemName"] = DS_New.Tables[0].Rows[0]["Title"].ToString();

                            }
                            else
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Item with Code: " + dtLinelist.Rows[i]["StockItemCode"].ToString() + " not found";
                                return commonDataOutObj;
                            }

                            // The batch rules match UploadFile except that no 30-character batch
                            // limit and no GST check are applied here.
                            if (dtLinelist.Rows[i]["IsBatchWiseTracking"].ToString() == "True")
                            {
                                if (ds.Tables[0].Rows[i]["BatchNo"].ToString() == "" || ds.Tables[0].Rows[i]["BatchNo"].ToString() == null)
                                {
                                    commonDataOutObj.StatusCode = -1;
                                    commonDataOutObj.StatusMessage = "Batch No Cannot be blank for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                    return commonDataOutObj;
                                }
                                if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == "" || ds.Tables[0].Rows[i]["ExpiryDate"].ToString() == null)
                                {
                                    commonDataOutObj.StatusCode = -1;
                                    commonDataOutObj.StatusMessage = "Expiry Date Cannot be blank for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                    return commonDataOutObj;
                                }
                                if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                                {
                                    string date2 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                                    DateTime fDate2;
                                    bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                    if (!isValidfDate2)
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "ExpiryDate must be Date";
                                        return commonDataOutObj;
                                    }
                                }
                                if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                                {
                                    string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                                    DateTime fDate2;
                                    bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                    if (!isValidfDate2)
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "ManufacturingDate must be Date";
                                        return commonDataOutObj;
                                    }
                                    if (date2 != "" && date2 != null)
                                    {
                                        DateTime res = Convert.ToDateTime(date2);
                                        if (res > DateTime.Now.Date)
                                        {
                                            commonDataOutObj.StatusCode = -1;
                                            commonDataOutObj.StatusMessage = "Invalid Manufacturing date for Item Code : " + ds.Tables[0].Rows[i]["StockItemCode"].ToString();
                                            return commonDataOutObj;
                                        }
                                    }
                                }
                                // The expiry is known to be present and parseable at this point,
                                // so Parse succeeds; an expiry before today ends the import.
                                DateTime sample = DateTime.Parse(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                                if (sample < DateTime.Now.Date)
                                {
                                    commonDataOutObj.StatusCode = -1;
                                    commonDataOutObj.StatusMessage = "Expiry Date should not be less then todays date";
                                    return commonDataOutObj;
                                }
                                if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "" && ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != null
                                    && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "" && ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != null)
                                {
                                    DateTime manDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ManufacturingDate"].ToString());
                                    DateTime expDaysDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ExpiryDate"].ToString());
                                    if (manDaysDate >= expDaysDate)
                                    {
                                        commonDataOutObj.StatusCode = -1;
                                        commonDataOutObj.StatusMessage = "Please Enter Expiry Date greater than Manufacturing Date";
                                        return commonDataOutObj;
                                    }
                                }
                            }

                            if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() == "")
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Inward Quantity Cannot be blank";
                                return commonDataOutObj;
                            }
                            if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() == "")
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Inward Value Cannot be blank";
                                return commonDataOutObj;
                            }
                            // RequestedQuantity must be a whole number here, while quantity and
                            // value may be decimals.
                            int txtVal;
                            if (ds.Tables[0].Rows[i]["RequestedQuantity"].ToString() != "" && !int.TryParse(ds.Tables[0].Rows[i]["RequestedQuantity"].ToString(), out txtVal))
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Requested Quantity must be int";
                                return commonDataOutObj;
                            }
                            decimal txtVal1;
                            if (ds.Tables[0].Rows[i]["InwardQuantity"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["InwardQuantity"].ToString(), out txtVal1))
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "InwardQuantity must be int";
                                return commonDataOutObj;
                            }
                            decimal txtVal4;
                            if (ds.Tables[0].Rows[i]["TotalInwardValue"].ToString() != "" && !decimal.TryParse(ds.Tables[0].Rows[i]["TotalInwardValue"].ToString(), out txtVal4))
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "TotalInwardValue must be integer or decimal";
                                return commonDataOutObj;
                            }
                            if (ds.Tables[0].Rows[i]["ExpiryDate"].ToString() != "")
                            {
                                DateTime fDate2;
                                string date2 = ds.Tables[0].Rows[i]["ExpiryDate"].ToString();
                                bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                if (!isValidfDate2)
                                {
                                    commonDataOutObj.StatusCode = -1;
                                    commonDataOutObj.StatusMessage = "ExpiryDate must be Date";
                                    return commonDataOutObj;
                                }
                            }
                            if (ds.Tables[0].Rows[i]["ManufacturingDate"].ToString() != "")
                            {
                                DateTime fDate2;
                                string date2 = ds.Tables[0].Rows[i]["ManufacturingDate"].ToString();
                                bool isValidfDate2 = DateTime.TryParse(date2, out fDate2);
                                if (!isValidfDate2)
                                {
                                    commonDataOutObj.StatusCode = -1;
                                    commonDataOutObj.StatusMessage = "ManufacturingDate must be Date";
                                    return commonDataOutObj;
                                }
                            }

                        }

                        dtLinelist = ds.Tables[0];

                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            if (dtLinelist.Rows[i]["StockItemCode"].ToString() == "")
                            {
                                commonDataOutObj.StatusCode = -1;
                                commonDataOutObj.StatusMessage = "Remove blank entry from File";
                                return commonDataOutObj;
                            }
                            // This pass decodes the code only for the query and, unlike
                            // UploadFile, does not write the decoded code back into the table.
                            var StockItemCode = dtLinelist.Rows[i]["StockItemCode"].ToString().Trim().Replace("\u00A0", " ").Replace("&#39;", "'").Replace("&#160;", " ");
                            var commonconn = ScriptHelper.clThirdMasterStoreLocationIsBatchTrackOnUpload;
                            System.Data.DataSet chk = new System.Data.DataSet();
                            chk = await clConnObj.getDataSetAsync(commonconn,CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, "False"),
                        clConnObj.GetSqlParam("@rCode", SqlDbType.VarChar, UndoReplace(StockItemCode)),
                        clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())});
                            // As in UploadFile, the flag is only raised to true; a non-True result
                            // leaves the master value set in the first pass.
                            if (chk.Tables[0].Rows.Count > 0 && chk.Tables[0].Rows[0][0].ToString() == "True")
                            {
                                dtLinelist.Rows[i]["IsBatchWiseTracking"] = true;
                            }
                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = errors;
                        return commonDataOutObj;
                    }

                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtLinelist));
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing UOM row, is reported as Error on loading with
                // StatusCode -1.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading";
                Log.Error(ex, ex.Message);
            }

            return commonDataOutObj;
        }


        /// <summary>
        /// Streams the Stock_Inward.xls template from the web root's upload folder. There is no try
        /// block, so a missing file throws out of the action.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DownloadStockInwardTemplate()
        {
            var uploads = Common.CommonUploadDirectory();
            var fileName = "Stock_Inward.xls";
            string webRootPath = _hostingEnvironment.WebRootPath;
            string filePath = Path.Combine(webRootPath, string.Format("{0}/{1}", uploads, fileName));

            var memory = new MemoryStream();

            using (var stream = new FileStream(filePath, FileMode.Open))
            {
                // The file is copied into memory so the FileStream is closed before the response
                // is written.
                await stream.CopyToAsync(memory);
            }

            // The copy leaves the position at the end, so it is reset to 0; otherwise the response
            // would have no content.
            memory.Position = 0;
            // The content type comes from the file extension through GetContentType, which
            // resolves .xls from the table below.
            return File(memory, GetContentType(filePath), Path.GetFileName(filePath));
        }
        /// <summary>
        /// Reads a JSON object from the body and looks up the vendor for its VendorCode entry. A
        /// body without that key throws KeyNotFoundException, which is only logged; when the lookup
        /// succeeds the status is set to 1 whatever the data layer returned.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetVendorNameFromCode()
        {
            var commonDataOutObj = new CommonDataOut();
            StockItemFreezeVerificationList StockInwardDataObj = new StockItemFreezeVerificationList();
            StockItemFreezeVerificationQueryString StockInwardList = new StockItemFreezeVerificationQueryString();
            try
            {
                string VendorCode = string.Empty;
                Dictionary<string, string> outputData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var value = await reader.ReadToEndAsync();
                    outputData = JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                }

                var outputRes = await StockInwardServiceClient.GetVendorNameFromCode(outputData["VendorCode"]);
                var VendorDetails = outputRes;
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(VendorDetails));


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }



        /// <summary>
        /// Returns stock item details for the query in the body. Unlike most actions, a failure
        /// returns a new CommonDataOut with StatusCode 0 and a retry message instead of the partly
        /// filled one.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockItemDetailGet()
        {
            var commonDataOutObj = new CommonDataOut();
            List<LordeFen.Core.Business.MaterialManagementBE.StockItemDetails> StockInwardDataObj = new List<LordeFen.Core.Business.MaterialManagementBE.StockItemDetails>(); 
            LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockItemDetailGetQuerystring StockInwardList = new LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockItemDetailGetQuerystring();
            try
            {
                string StockInwardValue;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    StockInwardValue = await reader.ReadToEndAsync();
                    StockInwardList = JsonConvert.DeserializeObject<LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockItemDetailGetQuerystring>(StockInwardValue);
                }
                var StockInwardRes = await StockInwardServiceClient.GetStockItemDetailGet(StockInwardList);
                StockInwardDataObj = StockInwardRes;
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(StockInwardDataObj));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return commonDataOutObj;
        }
        /// <summary>
        /// The body is read as a dictionary of dynamic values, so RequestNumber must be a JSON
        /// string to convert to string, while StockInwardRequestId may be a number or numeric text
        /// because Convert.ToInt64 handles both.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStatusFromStockInwardRequest()
        {
            try
            {
                Dictionary<string, dynamic> dict;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var valueDict = await sr.ReadToEndAsync();
                    dict = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(valueDict);
                }
                string RequestNumber = dict["RequestNumber"];
                long StockInwardRequestId = Convert.ToInt64(dict["StockInwardRequestId"]);

                var inwardList = await StockInwardServiceClient.GetStatusFromStockInwardRequest(RequestNumber, StockInwardRequestId);
                var detailList = inwardList;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(detailList)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Missing keys or failed conversions land here and return StatusCode 0 with a
                // retry message.
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }

        /// <summary>
        /// Decodes HTML entities that pasted grid text can carry. Because &amp;amp; is decoded
        /// first, "A&amp;amp;lt;B" becomes "A&amp;lt;B" and then "A&lt;B". A null argument throws
        /// on the first Replace.
        /// </summary>
        private string UndoReplace(string str)
        {
            str = str.Replace("&amp;", "&");
            str = str.Replace("&gt;", ">");
            str = str.Replace("&quot;", "\"");
            str = str.Replace("&lt;", "<");         
            str = str.Replace("&39;", "'");
            return str;
        }

        private string GetContentType(string path)
        {
            var types = GetMimeTypes();
            // The extension is lowercased to match the keys; an extension missing from the table
            // makes the indexer throw KeyNotFoundException.
            var ext = Path.GetExtension(path).ToLowerInvariant();
            return types[ext];
        }

        /// <summary>
        /// Builds a new lookup table on each call; the keys are lowercase extensions including the
        /// leading dot.
        /// </summary>
        private Dictionary<string, string> GetMimeTypes()
        {
            return new Dictionary<string, string>
            {
                {".txt", "text/plain"},
                {".pdf", "application/pdf"},
                {".doc", "application/vnd.ms-word"},
                {".docx", "application/vnd.ms-word"},
                {".xls", "application/vnd.ms-excel"},
                {".xlsx", "application/vnd.openxmlformatsofficedocument.spreadsheetml.sheet"},
                {".png", "image/png"},
                {".jpg", "image/jpeg"},
                {".jpeg", "image/jpeg"},
                {".gif", "image/gif"},
                {".csv", "text/csv"}
            };
        }

        /// <summary>
        /// Builds the stock inward report request from the body, chooses PDF or on-screen view from
        /// user configuration, and asks CommonFunction for the report. A non-empty result is
        /// returned encrypted with status 1; an empty one gives status 0 and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                var ReportDetailData = new ReportDetail();
                LordeFen.Core.Business.MaterialManagementBE.StockInward StockInwardGenerate;
                using (var sr = new StreamReader(Request.Body))
                {
                    var valueDict = await sr.ReadToEndAsync();
                    StockInwardGenerate = JsonConvert.DeserializeObject<LordeFen.Core.Business.MaterialManagementBE.StockInward>(valueDict);
                }
                SetStockInwardDetail(ReportDetailData, StockInwardGenerate);
                // The setting must convert to a bool; a value Convert.ToBoolean cannot read throws
                // and is reported as Please try again.
                var isShowInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The report id set by SetStockInwardDetail is passed both inside the request and
                // as its own argument.
                var stockInwardDetailReport = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                var report = stockInwardDetailReport;
                return new CommonDataOut { Data = !string.IsNullOrEmpty(report) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(report)) : null, StatusCode = !string.IsNullOrEmpty(report) ? 1 : 0, StatusMessage = !string.IsNullOrEmpty(report) ? "Success" : "Error On Loading" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }
        }


        /// <summary>
        /// Fills the Stock_Inward.xlsx template with the items in the body and returns it as base64
        /// inside a JSON result. The body must be a JSON array of rows with ItemCode, ItemName and
        /// IsBatchWise fields; a row missing one of them throws and the error response is returned.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> StockInwardTemplateGet()
        {
            try
            {
                DataTable stockInwardData = new DataTable();

                // Reading request body
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    var value = await reader.ReadToEndAsync();
                    stockInwardData = JsonConvert.DeserializeObject<DataTable>(value);
                }

                // Define the path to the existing Excel template file
                var filePath = System.IO.Path.Combine(_hostingEnvironment.WebRootPath, "ContentTemplates", "Template", "Stock_Inward.xlsx");

                // Load the existing workbook
                var workbook = new XLWorkbook(filePath);

                // Variable to hold the Excel file bytes
                byte[] excelFileBytes = new byte[10];

                // Start modifying the existing workbook
                using (workbook)
                {
                    var worksheet = workbook.Worksheet(1); // Assuming you are modifying the first worksheet
                    // Clear existing data if necessary
                    var lastRow = worksheet.LastRowUsed().RowNumber();
                    if (lastRow > 1)
                    {
                        worksheet.Rows(2, lastRow).Delete(); // Delete rows excluding headers
                    }

                    // Add a new column at the beginning for the stock item code
                    worksheet.Column(1).InsertColumnsBefore(1);

                    // The new header cell takes the style of the old first header, which now sits
                    // in B1; B1's fill is then cleared.
                    worksheet.Cell("A1").Style = worksheet.Cell("B1").Style;
                    worksheet.Cell("A1").Value = "StockItemCode";
                    worksheet.Cell("B1").Style.Fill.BackgroundColor = XLColor.NoColor;
                    worksheet.Column("A").Width = 18.897;

                    worksheet.Column("B").Width = 21.417;


                    bool IsEnableGST = false;
                    Helper helper = new Helper(strConnectionString);
                    IsEnableGST = Convert.ToBoolean(helper.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, Convert.ToInt64(0), "Examination.IsAppliedGST", SecuritySession.UserProfile.StoreLocationId));
                    // The eighth header cell, counted after the shift, is highlighted in yellow
                    // only when the org's GST setting is on.
                    worksheet.Cell(1, 8).Style.Fill.BackgroundColor = (IsEnableGST == true) ? XLColor.Yellow : XLColor.NoColor;
                    //IsBatchWise
                    worksheet.Cell(1, 9).Style = worksheet.Cell("B1").Style;
                    worksheet.Cell(1, 9).Value = "IsBatchWise";

                    if (stockInwardData.Rows.Count > 0)
                    {
                        // Data rows start at row 2 below the header; only columns 1, 2 and 9 are
                        // written, and the others stay blank for the user to fill in.
                        int rowCount = 2;
                        foreach (DataRow row in stockInwardData.Rows)
                        {
                            worksheet.Cell(rowCount, 1).Value = row["ItemCode"]?.ToString();
                            worksheet.Cell(rowCount, 2).Value = row["ItemName"]?.ToString();
                            worksheet.Cell(rowCount, 9).Value = row["IsBatchWise"]?.ToString();
                            rowCount++;
                        }
                    }

                    // Save changes to a memory stream and convert it to a byte array
                    using (var memoryStream = new MemoryStream())
                    {
                        workbook.SaveAs(memoryStream);
                        excelFileBytes = memoryStream.ToArray(); // Get the Excel file bytes
                    }
                }

                // Create the JSON result
                var jsonResult = new JsonResult(new { ExcelBase64 = Convert.ToBase64String(excelFileBytes), ErrorList = "" });
                string jsonResultData = JsonConvert.SerializeObject(jsonResult);
                dynamic jsonObject = JObject.Parse(jsonResultData);
                string ErrorList = jsonObject.Value.ErrorList.ToString();
                string ExcelBase64 = jsonObject.Value.ExcelBase64.ToString();

                // Return the base64 string as a JSON response
                return new JsonResult(new { ExcelBase64 = ExcelBase64, ErrorList = ErrorList });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The error shape differs from the success shape: it has success 0 and a message
                // built from the exception text instead of ExcelBase64 and ErrorList.
                return new JsonResult(new { success = 0, Message = ex.Message + ", Please try again" });
            }
        }



        #region ViewReport

        /// <summary>
        /// Fills the report request for the stock inward report: fixed report id 1126,
        /// material-management type, portrait layout, and the printing user and store location from
        /// the session. One stored procedure, [sProcurement].[pRptStockInward], feeds the
        /// pRptStockInward table of the StockInward dataset, with parameters from
        /// GetStockInwardParameters.
        /// </summary>
        private void SetStockInwardDetail(LordeFen.Core.Framework.BaseFrameworkBE.ReportDetail reportDetailData, LordeFen.Core.Business.MaterialManagementBE.StockInward stockInward)
        {

            reportDetailData.Id = 1126;
            reportDetailData.ReportType = ReportType.MaterialManagement;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;


            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();

            var sProc = new ReportSProc();
            reportDetailData.DataSetName = "StockInward";
            sProc.Name = "[sProcurement].[pRptStockInward]";
            sProc.TableName = "pRptStockInward";
            sProc.Parameters = GetStockInwardParameters(stockInward);
            reportDetailData.SProc.Add(sProc);


            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockInward);
        }

        private List<LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter> GetStockInwardParameters(LordeFen.Core.Business.MaterialManagementBE.StockInward stockInward)
        {
            List<LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter> lstRptParam = new List<ReportParameter>();
            LordeFen.Core.Framework.BaseFrameworkBE.ReportParameter objRptParam = null;

            objRptParam = new ReportParameter();
            if (!string.IsNullOrEmpty(stockInward.InwardNo) && stockInward.InwardNo != "0")
            {
                objRptParam.Name = "@rId";
                objRptParam.Value = stockInward.InwardNo;
                objRptParam.Type = DbType.String;
                lstRptParam.Add(objRptParam);
            }
            else if (stockInward.InwardValue != null && stockInward.InwardValue != "")
            {
                objRptParam.Name = "@rId";
                // Non-numeric InwardValue text makes Convert.ToInt32 throw, which ViewReport
                // reports as Please try again.
                objRptParam.Value = Convert.ToInt32(stockInward.InwardValue);
                objRptParam.Type = DbType.String;
                lstRptParam.Add(objRptParam);
                // InwardValue is cleared on the object passed in once it has been used for the
                // parameter.
                stockInward.InwardValue = "";
            }

            return lstRptParam;
        }

        #endregion
    }
}
