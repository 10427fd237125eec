/*
 * Serves the stock-transfer screens over a versioned JSON API. Each POST action reads its input
 * from the raw request body and hands it to a fresh StockTransfer_NewDB or CommonFunction built on
 * the organisation's connection string. It then returns a CommonDataOut whose Data is the
 * serialized result, encrypted with EncryptAPIData_unicode. The connection string is resolved
 * once, in the constructor, and is shared by every service property. LoadImport uploads an Excel
 * sheet, validates it against rules fetched from the database and then imports it. ViewReport
 * describes a transfer-advice report through SetReportDetail and GetReportParameters and asks
 * CommonFunction to produce it.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
using LordeFen.Report.Datasets.MaterialManagement.Procurement;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action needs a Bearer token and is reached at
    /// api/v{version}/StockTransfer_New/{ActionName}, where the action name is the method name.
    /// DecryptAPIRequest is applied to the whole controller with the arguments shown.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]

    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockTransfer_NewController : Controller
    {
        #region Common
        /// <summary>
        /// Holds the organisation-specific connection string chosen in the constructor. Each
        /// service property below passes it on, so all database work in a request targets the same
        /// organisation.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment _hostingEnvironment;
        public StockTransfer_NewController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration Configuration, IWebHostEnvironment hostingEnvironment)
        {
            _context = context;
            _Configuration = Configuration;
            // Takes OrgId from the session profile and falls back to the OrgId request header only
            // when there is no profile. If that header is absent or not an integer, Int32.Parse
            // throws here, during construction, outside every action's try/catch.
            strConnectionString = LordeFen.Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            _hostingEnvironment = hostingEnvironment;
        }
        #endregion

        #region Services
        /// <summary>
        /// Builds a new StockTransfer_NewDB on every access, so no state is carried between calls
        /// or between actions.
        /// </summary>
        public StockTransfer_NewDB stockTransfer_NewService
        {
            get { return new StockTransfer_NewDB(strConnectionString); }
        }
        /// <summary>
        /// Like the service above, creates a new CommonFunction each time, combining the connection
        /// string with configuration.
        /// </summary>
        public CommonFunction _commonFunction
        {
            get { return new CommonFunction(strConnectionString, _Configuration); }
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        #endregion

        #region BindDropDown
        /// <summary>
        /// Unlike the other dropdowns, this list comes from the shared CommonFunction location list
        /// rather than StockTransfer_NewDB. StatusCode is 1 when at least one item is returned. An
        /// empty list still gets its encrypted JSON in Data, but with StatusCode 0 and "No record
        /// found!!!".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> FromSubLocationDropDown()
        {
            try
            {
                int assignRoundId = 1;
                var lstFromSubLocationDropDown = await _commonFunction.GetLocationDropDownList(assignRoundId);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstFromSubLocationDropDown)), StatusCode = lstFromSubLocationDropDown.Count > 0 ? 1 : 0, StatusMessage = lstFromSubLocationDropDown.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            // Reached only after an exception has been logged, so callers see StatusCode 0 without
            // any Data.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        /// <summary>
        /// Takes no input. The list comes straight from StockTransfer_NewDB and is reported with
        /// the same 1/0 status rule as the other dropdowns.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ToSubLocationDropDown()
        {
            try
            {

                var lstToSubLocationDropDown = await stockTransfer_NewService.ToSubLocationDropDown();
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstToSubLocationDropDown)), StatusCode = lstToSubLocationDropDown.Count > 0 ? 1 : 0, StatusMessage = lstToSubLocationDropDown.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Same shape as ToSubLocationDropDown, backed by the service's SubLocationDropDown query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SubLocationDropDown()
        {
            try
            {

                var lstSubLocationDropDown = await stockTransfer_NewService.SubLocationDropDown();
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstSubLocationDropDown)), StatusCode = lstSubLocationDropDown.Count > 0 ? 1 : 0, StatusMessage = lstSubLocationDropDown.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Expects a StockTransferDetail as JSON in the body and returns the batches the service
        /// finds for it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> BatchDropDownList_SelectedIndexChanged()
        {
            try
            {
                StockTransferDetail _stock = new StockTransferDetail();
                string body = string.Empty;
                // Disposing the StreamReader also disposes Request.Body, so the body is read
                // exactly once per action. The empty StockTransferDetail created above is always
                // replaced by the deserialized value, and an empty body yields null, which is
                // passed to the service as is.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferDetail>(body.ToString());
                }

                var lstbatchDropDown = await stockTransfer_NewService.BatchDropDownList_SelectedIndexChanged(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstbatchDropDown)), StatusCode = lstbatchDropDown.Count > 0 ? 1 : 0, StatusMessage = lstbatchDropDown.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        /// <summary>
        /// Deserializes the body into a StockTransfer filter and returns the matching transfers.
        /// StatusCode is 1 only when at least one row is found.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Search_Button_Click()
        {
            try
            {
                StockTransfer _stock = new StockTransfer();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransfer>(body.ToString());
                }

                var lsttransferSearch = await stockTransfer_NewService.Search_Button_Click(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lsttransferSearch)), StatusCode = lsttransferSearch.Count > 0 ? 1 : 0, StatusMessage = lsttransferSearch.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// StatusCode is 1 whenever the service call completes, even for an empty result, so
        /// callers must inspect Data to see whether anything matched.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockTransferRequest()
        {
            try
            {
                StockTransferRequest _stock = new StockTransferRequest();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferRequest>(body.ToString());
                }

                var lstGetStockTransferRequest = await stockTransfer_NewService.GetStockTransferRequest(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstGetStockTransferRequest)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// The service returns a DataSet, and only its first table decides the status. Example: one
        /// row in Tables[0] gives 1 with "Success", while zero rows give 0. If the DataSet has no
        /// tables, Tables[0] throws and the action falls through to "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> AddToListButton_Click()
        {
            try
            {
                StockTransferDetail _stock = new StockTransferDetail();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferDetail>(body.ToString());
                }

                var lstAddListButton_Click = await stockTransfer_NewService.AddToListButton_Click(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstAddListButton_Click)), StatusCode = lstAddListButton_Click.Tables[0].Rows.Count > 0 ? 1 : 0, StatusMessage = lstAddListButton_Click.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Saves a transfer from the posted StockTransferdata. StatusCode is 1 whenever
        /// Transfer_Add returns without throwing, so the saved result, not the status, tells the
        /// client what happened.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveTransfer_Add()
        {
            try
            {
                StockTransferdata _stock = new StockTransferdata();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferdata>(body);
                }

                var lstTransfer_Add = await stockTransfer_NewService.Transfer_Add(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTransfer_Add)), StatusCode = 1, StatusMessage = "Success" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        #endregion

        #region
        /// <summary>
        /// Success requires only a non-null DataSet with at least one table. A table with no rows
        /// still counts as "Success".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SelectButttonData()
        {
            try
            {
                StockTransferdata _stock = new StockTransferdata();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferdata>(body.ToString());
                }

                var lstSelectButttonData = await stockTransfer_NewService.SelectButttonData(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstSelectButttonData)), StatusCode = lstSelectButttonData != null && lstSelectButttonData.Tables.Count > 0 ? 1 : 0, StatusMessage = lstSelectButttonData != null && lstSelectButttonData.Tables.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
        #region
        /// <summary>
        /// Reads a StockStatus from the body and returns the service's export list, using the usual
        /// non-empty rule for StatusCode.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportStockItem_Click()
        {
            try
            {
                StockStatus _stock = new StockStatus();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockStatus>(body.ToString());
                }

                var lstExportStockItem_Click = await stockTransfer_NewService.ExportStockItem_Click(_stock);
                return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstExportStockItem_Click)), StatusCode = lstExportStockItem_Click.Count > 0 ? 1 : 0, StatusMessage = lstExportStockItem_Click.Count > 0 ? "Success" : "No record found!!!" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion

        #region Import
        /// <summary>
        /// Import flow: save the first uploaded file, read it as an Excel DataSet, and check the
        /// first sheet has rows. Then validate it against rules from GetValidData plus file-level
        /// checks, and import only if no validation message was produced. Every rejection path uses
        /// StatusCode -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadImport()
        {
            var dataOut = new CommonDataOut();
            string CreatedBy = string.Empty;
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();
                // With no uploaded file, or with an extension that fails ValidateDefaultExtension,
                // dt stays an empty table and the row check below returns "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    string FolderName = LordeFen.Core.Common.Common.CommonUploadDirectory();
                    string rootpath = this._hostingEnvironment.WebRootPath;
                    string newPath = Path.Combine(rootpath, FolderName);
                    var file = Request.Form.Files[0];

                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(file.FileName))
                    {
                        LordeFen.Core.Common.Common cObj = new LordeFen.Core.Common.Common(strConnectionString, null);
                        await cObj.UploadImage(Path.GetFileName(file.FileName), file, newPath);

                        // The path to read is rebuilt from the Content-Disposition file name, with
                        // surrounding quotes trimmed and reduced to its base name. The sheet is
                        // read only if a file exists at that path.
                        string Excelfilename = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        string fullpath = Path.Combine(newPath, Excelfilename);
                        bool exists = System.IO.File.Exists(fullpath);
                        if (exists == true)
                        {
                            // Only the first table of the workbook is treated as import data,
                            // though the whole DataSet is still passed to validation and Import.
                            ds = ExportToExcelCommon.ReadExcelDataSet(fullpath);
                            dt = ds.Tables[0];

                        }
                    }
                }
                // Covers a missing file, a rejected extension and a first sheet without data rows.
                if (dt.Rows.Count == 0)
                {
                    dataOut.StatusCode = -1;
                    dataOut.StatusMessage = "File data not found";
                    return dataOut;
                }
                string validation = string.Empty;


                if (ds.Tables.Count > 0)
                {
                    // Validation messages are concatenated. An empty string means both the
                    // database-driven field checks and ValidateImportFile found nothing, and only
                    // then does the import run.
                    DataSet dtValidate = await stockTransfer_NewService.GetValidData();
                    validation = ExportToExcelCommon.ValidateImportFields(dtValidate, ds);
                    validation += ValidateImportFile(dt);

                }
                else
                {
                    dataOut.StatusCode = -1;
                    dataOut.StatusMessage = "File not found";
                    return dataOut;
                }
                if (validation == "")
                {
                    dt = ds.Tables[0];
                    // The service reports its own outcome. Item1 becomes StatusCode and Item2 the
                    // message, and the whole tuple is serialized into Data.
                    Tuple<int, string, object> lstExportBMPSchedule = await stockTransfer_NewService.Import(dt, ds);
                    return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstExportBMPSchedule)), StatusCode = lstExportBMPSchedule.Item1, StatusMessage = lstExportBMPSchedule.Item2 };
                }
                dataOut.StatusCode = -1;
                dataOut.StatusMessage = validation;
                return dataOut;
            }
            catch (Exception Ex)
            {
                // Any exception in this action, whatever its cause, is reported with this
                // sheet-name message and StatusCode -1 after being logged.
                dataOut.StatusCode = -1;
                dataOut.StatusMessage = "Please checked sheetName.it's must be Sheet1";
                Log.Error(Ex, Ex.Message);
            }
            return dataOut;
        }
        #endregion

        #region ViewReport
        /// <summary>
        /// Builds the report request from the posted transfer, picks the view mode from user
        /// configuration and returns what GetReportDetail produces. An empty or null result gives
        /// StatusCode 0, "Error On Loading" and null Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                StockTransferdata _stock = new StockTransferdata();
                string body = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    body = await sr.ReadToEndAsync();
                    _stock = JsonConvert.DeserializeObject<StockTransferdata>(body.ToString());
                }

                SetReportDetail(ReportDetailData, _stock);


                // The configuration value goes through Convert.ToBoolean. A missing value reads as
                // false, giving "Screen". Text other than true/false throws and ends in the
                // generic "Please try again" response.
                bool isShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // The report id set in SetReportDetail is passed both inside the detail object and
                // as a separate argument.
                string lstExportBMPSchedule = await _commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);

                return new CommonDataOut { Data = !string.IsNullOrEmpty(lstExportBMPSchedule) ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstExportBMPSchedule)) : null, StatusCode = !string.IsNullOrEmpty(lstExportBMPSchedule) ? 1 : 0, StatusMessage = !string.IsNullOrEmpty(lstExportBMPSchedule) ? "Success" : "Error On Loading" };

            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }

            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Fills in the fixed description of the transfer-advice report: report id 31, PDF type,
        /// portrait layout, one stored procedure with table name pRptTransferAdvice, and
        /// TranferAdvice1 as the dataset type. ReportType stays PDF even when ViewReport chooses
        /// "Screen" as the view mode. User id, store location and OrgId are read from the session
        /// profile without a null check, so a request without a profile throws into ViewReport's
        /// catch.
        /// </summary>
        private void SetReportDetail(ReportDetail reportDetailData, StockTransferdata stockTransferdata)
        {
            reportDetailData.Id = 31;
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SessionHelper.SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcObj = new ReportSProc();
            reportDetailData.DataSetName = "TransferAdvice";
            ReportSProcObj.Name = "[sProcurement].[pRptTransferAdvice]";
            ReportSProcObj.TableName = "pRptTransferAdvice";
            ReportSProcObj.Parameters = GetReportParameters(stockTransferdata);
            reportDetailData.SProc.Add(ReportSProcObj);

            reportDetailData.DataSetType = typeof(TranferAdvice1);

        }
        private List<ReportParameter> GetReportParameters(StockTransferdata stockTransferdata)
        {
            List<ReportParameter> parameterCollection = new List<ReportParameter>();
            ReportParameter ParameterObj = null;
            ParameterObj = new ReportParameter();
            ParameterObj.Name = "@rOrgId";
            ParameterObj.Value = SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
            ParameterObj.Type = DbType.Int32;
            parameterCollection.Add(ParameterObj);

            // A fresh parameter object is created before the branches but is added to the list
            // only when one of them matches, so the list holds either one or two parameters.
            ParameterObj = new ReportParameter();
            if (stockTransferdata.TransferId > 0)
            {
                ParameterObj.Name = "@rTransferId";
                ParameterObj.Value = stockTransferdata.TransferId;
                ParameterObj.Type = DbType.Int32;
                parameterCollection.Add(ParameterObj);
            }
            else if (stockTransferdata.TransferNo > 0)
            {
                ParameterObj.Name = "@rTransferId";
                ParameterObj.Value = stockTransferdata.TransferNo;
                ParameterObj.Type = DbType.Int32;
                parameterCollection.Add(ParameterObj);
            }


            return parameterCollection;
        }




        #endregion
    }
}
