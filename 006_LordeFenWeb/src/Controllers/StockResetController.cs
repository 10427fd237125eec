/*
 * Exposes stock reset operations as versioned POST endpoints that require a Bearer token. Each
 * endpoint reads a JSON body, calls a data-access class built from an organisation-specific
 * connection string, and returns the result as encrypted JSON inside CommonDataOut. The connection
 * string is resolved in the constructor from the session's organisation, or from an OrgId request
 * header, and every data-access object is created from it on demand. Two import paths, pasted text
 * in ValidateClicked and an uploaded spreadsheet in UploadStockReset, run column, row-count and
 * duplicate checks before handing rows to ImportData. Status 1 means success, -1 a validation
 * message for the user, and 0 a logged exception or another failure message.
 */
#region  Namespaces
using System;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Infrastructure;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using Serilog;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Report.Datasets.MaterialManagement.Procurement;
using SortOrder = LordeFen.Core.Framework.BaseFrameworkBE.SortOrder;
#endregion
namespace LordeFen.Web.Controllers
{

    /// <summary>
    /// Each action is reached at api/v{version}/StockReset/{action name}, with version 1.0
    /// declared. Every request needs a Bearer token, and the DecryptAPIRequest filter applies to
    /// every action here.
    /// </summary>
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2,5,4)]
    public class StockResetController : ControllerBase
    {
        #region  Variables
        /// <summary>
        /// Chosen per organisation in the constructor. All data-access objects below are built from
        /// it, so a request only touches the database of the organisation resolved at construction.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Supplies WebRootPath, under which UploadStockReset writes the uploaded file before
        /// reading it back.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        /// <summary>
        /// Lets the constructor read the OrgId header when the session holds no user profile.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Passed to the connection-string lookup and to CommonFunction.
        /// </summary>
        private readonly IConfiguration _Configuration;
        #endregion

        public string Validate { get; set; }

        #region  Constructor
        /// <summary>
        /// ASP.NET Core creates a controller for each request, so the organisation lookup below
        /// runs on every call.
        /// </summary>
        public StockResetController(IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> options)
        {
            this.Environment = webHostEnvironment;
            this._context = context;
            this._Configuration = configuration;
            // The session profile's OrgId wins, and the OrgId header is parsed only when there is
            // no profile. If the profile is absent and the header is missing or not a number,
            // int.Parse throws and the request fails before any action runs.
            this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }
        #endregion

        #region  Override Methods
        #region  StockReset
        /// <summary>
        /// Returns a new StockResetDB on every access, so two uses in one action work on separate
        /// instances that share only the connection string.
        /// </summary>
        public StockResetDB _stockResetDB
        {
            get
            {
                return new StockResetDB(this.strConnectionString);
            }
        }
        #endregion

        #region  clConn
        /// <summary>
        /// Same pattern: a fresh clConn on each access. UploadStockReset uses it to run its
        /// template query.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(this.strConnectionString);
            }
        }
        #endregion
        #region Common FUnction
        /// <summary>
        /// Builds a new CommonFunction with the connection string and configuration each time it is
        /// read. It serves dropdown loading and report generation.
        /// </summary>
        public Pages.Pages.Common.CommonFunction _commonFunction
        {
            get
            {
                return new Pages.Pages.Common.CommonFunction(this.strConnectionString, this._Configuration);
            }
        }
        #endregion
        #endregion

        #region Validate_StockadjustMent
        /// <summary>
        /// Reads a StockReset filter from the body and returns the reset detail rows from
        /// GetStockResetDetailList. Any failure, including malformed JSON, is logged and reported
        /// as status 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ResetNoChanged()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset _stockreset;
                string data;
                // Disposing the reader also disposes Request.Body, because StreamReader does not
                // leave its stream open by default. The body can be read only once, here.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    // An empty body makes DeserializeObject return null, which goes on to the data
                    // layer unchanged.
                    _stockreset = JsonConvert.DeserializeObject<StockReset>(data);
                }
                StockResetNewDB _stockResetNewDB = new StockResetNewDB(this.strConnectionString);

                var ds = await _stockResetDB.GetStockResetDetailList(_stockreset);
                // The JSON text is encrypted with EncryptAPIData_unicode. Every successful action
                // in this controller ends with this same encoding step.
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                // The full exception goes to the log, while the caller sees only the generic
                // message below.
                Log.Error(ex, ex.Message);
                // Jumps past the success return to the shared error block, so every exception in
                // this action gives the same response.
                goto ErrorMessage;
            }
            // Reached only when the try block finished without throwing.
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region GetStockResetList
        /// <summary>
        /// Returns the stock resets that match the filter deserialized from the body, as encrypted
        /// JSON.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockResetList()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                string data;
                StockReset _StockResetbj;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockResetbj = JsonConvert.DeserializeObject<StockReset>(data);
                }
                
                var DS = await _stockResetDB.GetStockResetList(_StockResetbj);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DS)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region  SetItemDetails
        /// <summary>
        /// Sends a StockItemDetails payload to SetItemDetails and returns its list of name/value
        /// tuples, encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SetItemDetails()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockItemDetails _StockResetbj;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockResetbj = JsonConvert.DeserializeObject<StockItemDetails>(data);
                }
              
                List<Tuple<string, object>> Data = await _stockResetDB.SetItemDetails(_StockResetbj);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region  LoadDropDown
        /// <summary>
        /// Fills the location dropdown from tStoreLocationMaster rows that are not obsolete, belong
        /// to the session organisation and carry the user's own StoreLocationId. The list is
        /// therefore limited to the user's location.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadLocationDropDown()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                // The condition is built as text from two session integers. For example, OrgId 3
                // and StoreLocationId 7 give "IsObsolete = 0 AND OrgId = 3 AND Id = 7". A missing
                // session profile throws here and produces the generic error.
                List<SelectListItem> objStoreLocationmaster_list = await this.LoadDropDownListValues("sIp.tStoreLocationMaster", KeyFieldName: "Id", FieldName: "Title", Condition: "IsObsolete = 0"+" AND OrgId = " + SecuritySession.UserProfile.OrgId+" AND Id = "+SecuritySession.UserProfile.StoreLocationId, IncludeId: 0, SortOrderObj: SortOrder.Ascending, ShowAll: false);

                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(objStoreLocationmaster_list)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #region Common-Functions
        /// <summary>
        /// Packs the arguments into a LoadDropDown request and lets CommonFunction.LoadDropDownList
        /// build the items. In the one call above, Id is the key field and Title the displayed
        /// text. ShowAll maps to DisplayDefaultTextAsAll.
        /// </summary>
        private async Task<List<SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition, int IncludeId, SortOrder SortOrderObj, bool ShowAll)
        {
            LoadDropDown objLoadDropDown = new LoadDropDown();
            objLoadDropDown.TableName = TableName;
            objLoadDropDown.KeyFieldName = KeyFieldName;
            objLoadDropDown.FieldName = FieldName;
            objLoadDropDown.Condition = Condition;
            objLoadDropDown.IncludeId = IncludeId;
            objLoadDropDown.SortOrderObject = SortOrderObj;
            objLoadDropDown.DisplayDefaultTextAsAll = ShowAll;
            List<SelectListItem> selectListItem_objBaseFrameworkBE = await this._commonFunction.LoadDropDownList(objLoadDropDown);
            return selectListItem_objBaseFrameworkBE;
        }
        #endregion
        #endregion

        #region StockResetAddNew
        /// <summary>
        /// Creates a new stock reset entry through Reset_NewAdd and returns its string/object/flag
        /// tuple, encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Reset_NewAdd()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset _stockreset = null;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _stockreset = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                    // Unlike the other actions, a null result from an empty body is replaced with
                    // a blank StockReset, so Reset_NewAdd always receives an object.
                    if (_stockreset == null)
                    {
                        _stockreset = new StockReset();
                    }
                }
                // The tuple is serialized whole, so Item1 to Item3 all reach the caller.
                Tuple<string, object, bool> ds = await _stockResetDB.Reset_NewAdd(_stockreset);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region Export
        /// <summary>
        /// Runs a stock status search: the StockStatus filter from the body is combined with the
        /// session OrgId and passed to StockEnquiryDB.GetStockStatusSearchData.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ExportStockItem()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockStatus _stockstatus;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _stockstatus = JsonConvert.DeserializeObject<StockStatus>(data.ToString());
                }
                StockEnquiryDB _stockEnquiryDB = new StockEnquiryDB(this.strConnectionString);
                var ds = await _stockEnquiryDB.GetStockStatusSearchData(SecuritySession.UserProfile.OrgId, _stockstatus);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region Reset Search
        /// <summary>
        /// Passes the StockReset filter to StockResetDB.Search_Button_Click and returns the
        /// matching rows, encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Search_Button_Click()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset resonpersonparticular;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    resonpersonparticular = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                }
                StockEnquiryDB _stockEnquiryDB = new StockEnquiryDB(this.strConnectionString);

                var ds = await _stockResetDB.Search_Button_Click(resonpersonparticular);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region GetStockResetDetails
        /// <summary>
        /// Returns the detail of a stock reset as the name/value tuples produced by
        /// GetStockResetDetails.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockResetDetails()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset _StockResetbj;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockResetbj = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                }
               
                StockEnquiryDB _stockEnquiryDB = new StockEnquiryDB(this.strConnectionString);
                List<Tuple<string, object>> Data = await _stockResetDB.GetStockResetDetails(_StockResetbj);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }

        #endregion

        #region GetStockDetailsAvailableQuantity

        /// <summary>
        /// Looks up available quantity through GoodsReceiptNoteDB for the item described in the
        /// body, scoped to the session OrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetStockDetailsAvailableQuantity()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockItemDetails _StockItMDetails;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockItMDetails = JsonConvert.DeserializeObject<StockItemDetails>(data.ToString());
                }

                GoodsReceiptNoteDB _GoodsReceiptNoteDB = new GoodsReceiptNoteDB(this.strConnectionString);
                var Data = _GoodsReceiptNoteDB.GetStockDetailsAvailableQuantity(SecuritySession.UserProfile.OrgId,_StockItMDetails);

                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region ValidateResetDetail
        /// <summary>
        /// Asks StockTakeCycleDB whether one stock item is frozen at one location and returns its
        /// result list, encrypted. The body is a flat JSON object of string values.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateResetDetail()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                Dictionary<string, string> _ResetDetail;
                string requestBody;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    _ResetDetail = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody.ToString());
                }
                Dictionary<int, int> _ItemDict = new Dictionary<int, int>();
                // Both keys must be present. A missing key throws KeyNotFoundException and a
                // non-numeric value throws FormatException, and each ends in the generic error. A
                // JSON null value converts to 0.
                int Location = Convert.ToInt32(_ResetDetail["ToStoreLocationId"]);
                // GetStockItemFreezeVerification takes a dictionary of item ids. This builds a
                // single entry: {"StockItemId":"42"} gives {42: 0}, with 0 as the paired value.
                _ItemDict.Add(Convert.ToInt32(_ResetDetail["StockItemId"]), 0);
                StockTakeCycleDB _stockTakeCycleDB = new StockTakeCycleDB(this.strConnectionString);
                // The session OrgId scopes the check. The returned list is sent back here without
                // inspection.
                var _ItemLst = await _stockTakeCycleDB.GetStockItemFreezeVerification(SecuritySession.UserProfile.OrgId, Location, _ItemDict);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_ItemLst)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion

        #region Get Reset detail
        /// <summary>
        /// Fetches a stock reset through StockResetDB.GetReset, using the filter in the body.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetReset()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset resonpersonparticular;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    resonpersonparticular = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                }

                var ds = await _stockResetDB.GetReset(resonpersonparticular);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion
        #region StockResetAdd 
        /// <summary>
        /// Saves a stock reset through Reset_Add and returns the list of string/object/flag tuples
        /// it reports.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Reset_Add()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset resonpersonparticular;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    resonpersonparticular = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                }
                List<Tuple<string, object, bool>> ds = await _stockResetDB.Reset_Add(resonpersonparticular);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion


        #region Reset
        /// <summary>
        /// Runs StockResetDB.Reset with the posted StockReset and returns its result, encrypted.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> Reset()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                StockReset _StockResetbj;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockResetbj = JsonConvert.DeserializeObject<StockReset>(data.ToString());
                }
                var ds = await _stockResetDB.Reset(_StockResetbj);
                commonDataOutObj = new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        #endregion
        #region ValidateClicked
        /// <summary>
        /// Validates rows pasted as a JSON table, then imports them. The steps run in order:
        /// deserialize TxtCopied into a DataTable, check columns against the GetImportData
        /// reference, check duplicates in the first column, enforce the row limit, then call
        /// ImportData.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ValidateClicked()
        {
            // Created up front so the validation branches can set a status and message on it
            // before returning.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                StockReset.StockResets _StockAdjustment;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    _StockAdjustment = JsonConvert.DeserializeObject<StockReset.StockResets>(data.ToString());
                }
                var txtCopied = _StockAdjustment.TxtCopied;
                // TxtCopied must be JSON that Newtonsoft's DataTable converter can read, typically
                // an array of row objects whose property names become column names.
                DataTable dt = (DataTable)JsonConvert.DeserializeObject(txtCopied, (typeof(DataTable)));
                DataSet ds = new DataSet();
                // Wrapped in a DataSet because ValidateImportFields and ImportData both take one.
                ds.Tables.Add(dt);
                DataSet DatasetPCN = new DataSet();
                if (dt != null)
                {
                    // Supplies the reference that the pasted table is checked against in
                    // ValidateImportFields.
                    DataSet Exceldata = await _stockResetDB.GetImportData();
                    DataSet dt2 = new DataSet();
                    string ValidateMessage = string.Empty;
                    string duplicateValidationMessage = string.Empty;

                    // An empty paste returns -1 with a prompt to paste data, before any field
                    // validation runs.
                    if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        ValidateMessage = ExportToExcelCommon.ValidateImportFields(Exceldata, ds);
                        duplicateValidationMessage = string.Empty;
                        // Groups rows by the value in column 0 and keeps keys seen more than once.
                        // First-column values A, B, A, C, C give duplicates A and C.
                        var duplicates = (from g in ds.Tables[0].AsEnumerable().GroupBy(r => r[0])
                                          where g.Count() > 1
                                          select g.Key).ToList();
                        if (duplicates != null && duplicates.ToList().Count > 0)
                        {
                            foreach (var d in duplicates)
                            {
                                // For that example this builds "A, C, ". A null key adds only the
                                // separator.
                                duplicateValidationMessage = duplicateValidationMessage + (d != null ? d.ToString() : null) + ", ";
                            }
                            if (!string.IsNullOrEmpty(duplicateValidationMessage))
                            {
                                // Strips the trailing ", ", so the message becomes "A, C Is
                                // Duplicated". This replaces any message from ValidateImportFields
                                // rather than adding to it.
                                duplicateValidationMessage = duplicateValidationMessage.Remove(duplicateValidationMessage.Length - 2);
                                ValidateMessage = duplicateValidationMessage + " Is Duplicated";
                            }
                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "No Data Found Please Copy  Paste Here";
                        return commonDataOutObj;
                    }
                    // A non-empty message from either check stops the import with status -1 and
                    // that text.
                    if (ValidateMessage != "")
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = ValidateMessage;
                        return commonDataOutObj;
                    }


                    if (dt.Rows.Count > 0)
                    {
                        
                        // The limit is exclusive: 99 rows are imported, while 100 or more return
                        // status 0 with the limit message.
                        if (dt.Rows.Count >= 100)
                        {
                            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please Copy and Paste only 100 Records" };
                        }
                        // ImportData receives the DataSet holding the pasted table under its
                        // deserialized name, and its tuple list is returned encrypted.
                        List<Tuple<string, object, bool, object>> Data = await _stockResetDB.ImportData(ds);
                        return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };

                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
        // Also reached when control leaves the try block without returning. Those cases end as
        // status 0 "Please try again".
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };

            return commonDataOutObj;
        }
        #endregion
        #region Upload Stock Reset
        /// <summary>
        /// Imports stock reset rows from an uploaded spreadsheet. The first form file is saved
        /// under the web root upload folder, read into a DataSet and deleted. The rows are then
        /// checked for count, expected columns, file content and duplicates before ImportData runs.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadStockReset()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string strFilePath = string.Empty;
            DataSet ds = new DataSet();
            try
            {
                DataTable dt = new DataTable();
                // With no file, or a file whose extension fails ValidateDefaultExtension, dt stays
                // an empty table. The zero-row check below then answers "File data not found".
                if (Request.Form.Files.Count > 0)
                {
                    string path = Common.CommonUploadDirectory();
                    string webRootPath = Environment.WebRootPath;
                    string newPath = Path.Combine(webRootPath, path);
                    IFormFile file = Request.Form.Files[0];
                    if (Common.ValidateDefaultExtension(file.FileName))
                    {
                        Common objCommonBE = new Common(this.strConnectionString, null);
                        // The file is written under the name from file.FileName, while the path
                        // read back is rebuilt from the Content-Disposition header. Both pass
                        // through Path.GetFileName, which strips any directory part.
                        await objCommonBE.UploadImage(Path.GetFileName(file.FileName), file, newPath);
                        string sFileName = Path.GetFileName(ContentDispositionHeaderValue.Parse(file.ContentDisposition).FileName.Trim('"'));
                        string fullPath = Path.Combine(newPath, sFileName);
                        // The file is read only when the resolved path lies inside the upload
                        // folder and the file exists there.
                        bool exists = IsWithinFolder(newPath, fullPath) && System.IO.File.Exists(fullPath);
                        if (exists)
                        {
                            ds = ExportToExcelCommon.ReadExcelDataSet(fullPath);
                            // Deleted as soon as it is loaded. If ReadExcelDataSet throws, the
                            // delete is skipped and the generic error is returned.
                            System.IO.File.Delete(fullPath);
                            // Only the first table is used for the row counts below, while the
                            // whole DataSet goes to validation and import.
                            dt = ds.Tables[0];
                        }
                    }

                }
                // 200 or more rows are rejected with -1, so 199 is the largest accepted count.
                if (dt.Rows.Count >= 200)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Please Import 200 Record.In Sheet More then 200 record Found";
                    return commonDataOutObj;
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                string strSQL = string.Empty;
                // The select list fixes the expected column names LotNumber, ExpiryDate and
                // QtyCounted. The resulting DataSet is the reference for ValidateImportFields, in
                // the role GetImportData plays for pasted data.
                strSQL = "Select '' As [LotNumber],'' As  [ExpiryDate],'' QtyCounted from [sIp].[tStockItemMaster] Where Id=0";
                DataSet dtDefault = (await clConnObj.getDataSetAsync(strSQL));
                DataSet Exceldata = new DataSet();
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string ValidateMessage = string.Empty;
                    string duplicateValidationMessage = string.Empty;

                    // Field and file validation messages are concatenated, so both kinds of
                    // problem can appear in one response. A duplicate finding below replaces them.
                    ValidateMessage = ExportToExcelCommon.ValidateImportFields(dtDefault, ds);
                    ValidateMessage += ExportToExcelCommon.ValidateImportFile(dt);
                    duplicateValidationMessage = string.Empty;
                    // Same first-column duplicate check as in ValidateClicked. A duplicate message
                    // overwrites the validation text built above.
                    var duplicates = (from g in ds.Tables[0].AsEnumerable().GroupBy(r => r[0])
                                      where g.Count() > 1
                                      select g.Key).ToList();
                    
                    if (duplicates != null && duplicates.ToList().Count > 0)
                    {
                        foreach (var d in duplicates)
                        {
                            duplicateValidationMessage = duplicateValidationMessage + (d != null ? d.ToString() : null) + ", ";
                        }
                        if (!string.IsNullOrEmpty(duplicateValidationMessage))
                        {
                            duplicateValidationMessage = duplicateValidationMessage.Remove(duplicateValidationMessage.Length - 2);
                            ValidateMessage = duplicateValidationMessage + " Is Duplicated";
                        }
                    }
                    if (ValidateMessage == "")
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // The table is renamed Sheet1 before it reaches ImportData.
                            ds.Tables[0].TableName = "Sheet1";
                            List<Tuple<string, object, bool, object>> Data = await _stockResetDB.ImportData(ds);
                            return new CommonDataOut() { Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Data)), StatusCode = 1, StatusMessage = "Success" };

                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = ValidateMessage;
                        return commonDataOutObj;
                    }
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                }
                else
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File not found";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please Try Again" };
            return commonDataOutObj;
        }

        /// <summary>
        /// Resolves both paths to absolute form and compares them with a trailing separator on the
        /// base. A base of /up accepts /up/a.xlsx but not /upload/a.xlsx. GetFullPath collapses
        /// segments like .. before the comparison, and the ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string candidatePath)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(candidatePath).StartsWith(root, StringComparison.Ordinal);
        }
        #endregion
        #region View Report
        /// <summary>
        /// Produces the printable stock reset report. It reads ResetNo and ResetNoId from the body,
        /// fills a ReportDetail through GetReportDetail, picks PDF or on-screen view from user
        /// configuration, and lets CommonFunction.GetReportDetail produce the output.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            CommonDataOut commonDataOutObj;
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                string data, requestBody;
                Dictionary<string, string> _demo;
                string Name;
                int To;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    requestBody = await sr.ReadToEndAsync();
                    _demo = JsonConvert.DeserializeObject<Dictionary<string, string>>(requestBody.ToString());
                }
                // Both keys must be present in the body, or KeyNotFoundException leads to the
                // generic error.
                Name = _demo["ResetNo"];
                // A null value gives 0, which makes GetParameters fall back to the ResetNo text.
                To = Convert.ToInt32(_demo["ResetNoId"]);
                GetReportDetail(ReportDetailData, To, Name);
                // ViewMode is set after GetReportDetail, which leaves it untouched, so this choice
                // is what CommonFunction receives.
                var isShowPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                data = await _commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                // An empty or null result is reported as status 0 "Error On Loading" with no data,
                // separate from the exception path.
                commonDataOutObj = new CommonDataOut() { Data = !string.IsNullOrEmpty(data) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)) : null, StatusCode = !string.IsNullOrEmpty(data) ? 1 : 0, StatusMessage = !string.IsNullOrEmpty(data) ? "Success" : "Error On Loading" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                goto ErrorMessage;
            }
            return commonDataOutObj;
        ErrorMessage:
            commonDataOutObj = new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
            return commonDataOutObj;
        }
        /// <summary>
        /// Describes the report as one stored procedure, [sProcurement].[pRptStockReset], whose
        /// result fills the typed StockResetData dataset. The store location and printing user come
        /// from the session profile.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, int ResetNoId, string ResetNo)
        {
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc sProc = new ReportSProc();
            // ViewReport passes this same Id again as the second argument to
            // CommonFunction.GetReportDetail.
            reportDetailData.Id = 10231;
            reportDetailData.DataSetName = "StockResetData";
            sProc.Name = "[sProcurement].[pRptStockReset]";
            sProc.TableName = "pRptStockReset";
            reportDetailData.DataSetType = typeof(StockResetData);
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // Holds at most one parameter; see GetParameters.
            sProc.Parameters = GetParameters(ResetNoId, ResetNo);
            reportDetailData.SProc.Add(sProc);
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portarait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        private List<ReportParameter> GetParameters(int ResetNoId, string ResetNo)
        {
            List<ReportParameter> reportParameters = new List<ReportParameter>();
            ReportParameter reportParameter = new ReportParameter();
            if (ResetNoId > 0)
            {
                reportParameter.Name = "@rId";
                reportParameter.Value = ResetNoId;
                // Declared as DbType.String in both branches, so the numeric id is also sent with
                // a string type.
                reportParameter.Type = DbType.String;
                reportParameters.Add(reportParameter);
            }
            else if (ResetNo != null && ResetNo != "")
            {
                reportParameter.Name = "@rId";
                reportParameter.Value = ResetNo;
                reportParameter.Type = DbType.String;
                reportParameters.Add(reportParameter);
            }


            return reportParameters;
        }

        #endregion
    }
}
