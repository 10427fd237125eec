/*
 * Serves a versioned, bearer-authenticated Web API for stock inward requests: it loads dropdowns,
 * looks a request up by number, lists a request's lines, searches, checks an item code or title,
 * creates a request or updates its status, and renders its report. Each action reads a JSON body
 * from Request.Body and calls StockInwardDB or StockStatusDB against a connection string chosen
 * per organization in the constructor. Results are serialized with Newtonsoft, passed through
 * Common.EncryptAPIData_unicode and wrapped in a CommonDataOut, with StatusCode 1 on success and 0
 * otherwise. Exceptions are logged through Serilog and end in a "Please try again" response.
 * Creating a request can go on to SendMailData, and both that path and ViewReport build a
 * ReportDetail through ProcessRequest and GetParameters before CommonFunction.GetReportDetail
 * renders it.
 */
namespace LordeFen.Web.Controllers
{
    using Asp.Versioning;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Configuration;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Business.ClinicalInformationBE;
    using static LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList;
    using static LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity;
    using LordeFen.Core.Business.MaterialManagementBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
    using LordeFen.Infrastructure.Helper;
    using DecryptAPIRequest = LordeFen.Portal.Portal.Entity.DecryptAPIRequest;
    using LordeFen.SessionHelper;
    using LordeFen.Web.Pages.Pages.Common;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Threading.Tasks;
    using LordeFen.Infrastructure.Component.AlertDA;
    using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;
    using StockInwardRequestList = LordeFen.Core.Business.ClinicalInformationBE.FreezeEmployeeList.StockInwardRequestList;
    using StockInwardQueryString = LordeFen.Core.Business.Hrm.EmployeeBE.StockInwardentity.StockInwardQueryString;

    /// <summary>
    /// The route template puts the action name in the path, so each public method below is reached
    /// at api/v1/StockInwardRequest/{MethodName}, and all of them require a Bearer token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockInwardRequestController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor for the caller's organization; every service property and
        /// commonFunction builds on it, so all database work in a request goes to the same
        /// organization's database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;
        /// <summary>
        /// Read only in the constructor, to get the OrgId request header.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Builds a new CommonFunction on every get, so two uses within one action work on two
        /// separate instances.
        /// </summary>
        public CommonFunction commonFunction
        {

            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }



        /// <summary>
        /// Picks the connection string before any action runs: the OrgId header is used only when
        /// it is non-empty and the session has no user profile; in every other case the profile's
        /// OrgId wins.
        /// </summary>
        public StockInwardRequestController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // Example: header "12" with no session profile gives organization 12, while header
            // "12" with a profile whose OrgId is 5 gives organization 5; a non-numeric header
            // makes Int32.Parse throw from the constructor.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {

                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            this.options = options;
        }
        #region For_Service_Connection
        /// <summary>
        /// Expression-bodied, so each access creates a fresh StockInwardDB; RequestNoChanged
        /// touches it twice and gets two instances. The two properties below behave the same way.
        /// </summary>
        private StockInwardDB _stockInwardService => new StockInwardDB(strConnectionString, options);

        private StockStatusDB _StockStatusService => new StockStatusDB(strConnectionString, options);

        private AlertDB AlertServiceClient => new AlertDB(strConnectionString);

        #endregion For_Service_Connection

        #region For_Initial_Loading

        /// <summary>
        /// Returns two lists under the keys FromLocationDropDownList and StatusDropDownList. Both
        /// are limited to rows with IsObsolete = 0, sorted ascending, with IncludeId 0 and no "All"
        /// default entry.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PageLoadActivities()
        {
            try
            {
                // The condition is built by string concatenation with the session's
                // StoreLocationId, so the from-location list is limited to the row whose Id equals
                // the user's own store location.
                var FromLocationDropDownList = await LoadDropDownListValues("sIp.tStoreLocationMaster", "Id", "Title",
                    "IsObsolete = 0 AND Id = " + SecuritySession.UserProfile.StoreLocationId.ToString(), 0, SortOrder.Ascending, false);
                var StatusDropDownList = await LoadDropDownListValues("sCommon.tStatusMaster", "Id", "Title",
                    "IsObsolete = 0 AND StatusTypeId = 108", 0, SortOrder.Ascending, false);
                Dictionary<string, object> dic = new Dictionary<string, object>
                {
                    { "FromLocationDropDownList", FromLocationDropDownList },
                    { "StatusDropDownList", StatusDropDownList },
                };
                if (dic != null && dic.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(dic)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception Ex)
            {
                // After logging, control falls out of the catch to the generic retry response at
                // the end of the method.
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        #endregion For_Initial_Loading

        #region For_Request_No_Changed

        /// <summary>
        /// Resolves the posted request number to an id first and loads the full request only when
        /// that id is positive. The same deserialized StockInwardQueryString is passed to both
        /// service calls.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> RequestNoChanged()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string data;
                // Disposing the StreamReader also disposes Request.Body, so the body can be read
                // only once per action. The other actions use the same pattern.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                var StockInwardQueryStringData = JsonConvert.DeserializeObject<StockInwardQueryString>(data);
                StockInwardRequestIdRes StockInwardRequestIdRes = await _stockInwardService.FetchStockInwardRequestId(StockInwardQueryStringData);

                // A null lookup result or an id of zero or less counts as an unknown number, and
                // the message echoes the StockInwardRequestNumber the client sent.
                if (StockInwardRequestIdRes != null && StockInwardRequestIdRes.StockInwardRequestId > 0)
                {
                    var StockInwardListObj = await _stockInwardService.GetStockInwardRequest(StockInwardQueryStringData);
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockInwardListObj)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Stock Request No " + StockInwardQueryStringData.StockInwardRequestNumber + " is not proper"
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion For_Request_No_Changed
        #region For_Inward_Link_Clicked
        /// <summary>
        /// Expects a body such as {"Id":"42"}. The string is converted with Convert.ToInt64, and a
        /// missing key or a non-numeric value throws, which ends in "Please try again". The lookup
        /// is scoped to the session user's OrgId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> InwardLinkClicked()
        {
            try
            {
                Dictionary<string, string> dic;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                var Id = Convert.ToInt64(dic["Id"]);
                var Stock = await _stockInwardService.InwardLinkClicked(SecuritySession.UserProfile.OrgId,Id);
                // The data is returned only when Common.CheckDsIsNull(Stock) yields true;
                // otherwise the client gets "No record found".
                if (Common.CheckDsIsNull(Stock))
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(Stock)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found"
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion For_Inward_Link_Clicked
        #region For_Save_Stock_Inward_Request
        /// <summary>
        /// Handles two modes chosen by Number. A non-empty Number means a status update for an
        /// existing request, with Number parsed as Int64 and StatusId required to be positive. An
        /// empty Number means creating a new request from CheckedStockEnquiryDataList, optionally
        /// followed by a mail.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveClicked()
        {
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string data;
                StockInwardRequestEntity StockInwardRequestDetail;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    StockInwardRequestDetail = JsonConvert.DeserializeObject<StockInwardRequestEntity>(data);
                }
                DataSet ds = new DataSet();
                // In the update branch the method returns in every case, so validation of the item
                // lines and creation are never reached when Number is set.
                if (!string.IsNullOrEmpty(StockInwardRequestDetail.Number))
                {
                    if (StockInwardRequestDetail.StatusId > 0)
                    {
                        await _stockInwardService.UpdateStockInwardRequest(Convert.ToInt64(StockInwardRequestDetail.Number),
                            Convert.ToInt32(StockInwardRequestDetail.StatusId));
                        return new CommonDataOut
                        {
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Select Status"
                    };
                }
                // Any single line with a zero quantity rejects the whole save before anything is
                // written. A null CheckedStockEnquiryDataList throws here and ends in the outer
                // "Please try again".
                foreach (StockInwardRequestDetail StockInwardRequestDetailData in StockInwardRequestDetail.CheckedStockEnquiryDataList)
                {
                    // The check is made on the text form of the quantity, so only values printing
                    // as "0" or "0.00" are treated as missing. For example, a quantity of 0.00 is
                    // rejected and 5 passes.
                    string RequestedQuantityText = StockInwardRequestDetailData.RequestedQuantity.ToString();
                    if (string.IsNullOrEmpty(RequestedQuantityText) || RequestedQuantityText == "0.00" || RequestedQuantityText == "0")
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = "Enter Requested Quantity"
                        };
                    }
                }

                // Errors raised while creating or mailing are reported with the prefix message
                // rather than the generic retry message, and are logged with their full ToString.
                try
                {
                    StockInwardRequestList StockInwardRequestListObj = await _StockStatusService.CreatedStockInwardRequest(StockInwardRequestDetail);
                    // A null result from CreatedStockInwardRequest leaves this block without
                    // returning and reaches the final "Please try again" response.
                    if (StockInwardRequestListObj != null)
                    {
                        if (StockInwardRequestDetail.IsSendMail == true)
                        {
                            // SendMailData returns an empty string when it fails, and the
                            // resulting URL is stored on the first output row. That indexing needs
                            // StockInwardRequestOut to hold at least one row; otherwise the inner
                            // catch answers.
                            string _AnonymousFileURL = await SendMailData(StockInwardRequestListObj, StockInwardRequestDetail.OrgId);
                            StockInwardRequestListObj.StockInwardRequestOut[0].mailSendUrl = _AnonymousFileURL;

                            // Both branches return the same data with StatusCode 1; only the
                            // message tells the client whether the mail step produced a URL.
                            if (StockInwardRequestListObj.StockInwardRequestOut[0].mailSendUrl != "")
                            {
                                return new CommonDataOut
                                {
                                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockInwardRequestListObj)),
                                    StatusCode = 1,
                                    StatusMessage = "Stock Inward Request Generated and mail sent Successfully"
                                };
                            }
                            else
                            {
                                return new CommonDataOut
                                {
                                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockInwardRequestListObj)),
                                    StatusCode = 1,
                                    StatusMessage = "Stock Inward Request Generated Successfully"
                                };
                            }
                        }
                        else
                        {
                            return new CommonDataOut
                            {
                                Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockInwardRequestListObj)),
                                StatusCode = 1,
                                StatusMessage = "Stock Inward Request Generated Successfully"
                            };
                        }
                    }
                }
                catch(Exception ex)
                {
                    Log.Error(ex.ToString());
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "Prefix For Stock Inward Request has not beed created"
                    };

                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }


        #endregion For_Save_Stock_Inward_Request
        #region For_Search_Clicked
        /// <summary>
        /// Requires all five keys Number, VendorId, StatusId, FromDate and ToDate in the body. A
        /// missing key or an unparsable value throws and ends in "Please try again".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SearchClicked()
        {
            try
            {
                Dictionary<string, string> dic;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);

                string Number = dic["Number"];
                int VendorId = Convert.ToInt32(dic["VendorId"]);
                short StatusId = Convert.ToInt16(dic["StatusId"]);
                DateTime ToDate = Convert.ToDateTime(dic["ToDate"]);
                DateTime FromDate = Convert.ToDateTime(dic["FromDate"]);
                // An unset date, 0001-01-01 midnight, widens the range: an empty FromDate becomes
                // 1 Jan 1900 and an empty ToDate becomes the current time, so a search with no
                // dates covers everything up to now.
                FromDate = FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : FromDate;
                ToDate = ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : ToDate;
                // ToDate is passed before FromDate, in the order this SearchClicked overload is
                // called with.
                List<StockInwardRequest> StockInwardRequestList = await _stockInwardService.SearchClicked(Number, VendorId, StatusId, ToDate, FromDate);
                if (StockInwardRequestList != null && StockInwardRequestList.Count > 0)
                {
                    return new CommonDataOut
                    {
                        Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(StockInwardRequestList)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut
                    {
                        StatusCode = 0,
                        StatusMessage = "No record found!!!"
                    };
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion For_Search_Clicked
        #region For_Item_Code_Title_Changed
        /// <summary>
        /// Looks up item data within the session's OrgId, StoreLocationId and LocationId, searching
        /// by code or by title but never by both. The unused criterion is sent as an empty string.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ItemCodeTitleChanged()
        {
            try
            {
                Dictionary<string, string> dic;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                }
                dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);

                string ItemCode = dic["ItemCode"];
                string ItemTitle = dic["ItemTitle"];
                // A code takes priority over a title. For example, ItemCode " A1 " with ItemTitle
                // "Gauze" searches only for the code "A1". When both are empty, neither branch
                // runs and the method falls through to "Please try again".
                if (!string.IsNullOrEmpty(ItemCode))
                {
                    var ProductDropDownList = await _stockInwardService.FetchStockInwardRequestDetailItemData(SecuritySession.UserProfile.OrgId, ItemCode.Trim(), "", SecuritySession.UserProfile.StoreLocationId,SecuritySession.UserProfile.LocationId);
                    if (ProductDropDownList != null)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ProductDropDownList)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = string.Format("Entered Item Code {0} is not valid", ItemCode.Trim())
                        };
                    }
                }
                else if (!string.IsNullOrEmpty(ItemTitle))
                {
                    var ProductDropDownList = await _stockInwardService.FetchStockInwardRequestDetailItemData(SecuritySession.UserProfile.OrgId, "", ItemTitle.Trim(), SecuritySession.UserProfile.StoreLocationId,SecuritySession.UserProfile.LocationId);
                    if (ProductDropDownList != null)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ProductDropDownList)),
                            StatusCode = 1,
                            StatusMessage = "Success"
                        };
                    }
                    else
                    {
                        return new CommonDataOut
                        {
                            StatusCode = 0,
                            StatusMessage = string.Format("Entered Item Title {0} is not valid", ItemTitle.Trim())
                        };
                    }
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion For_Item_Code_Title_Changed

        #region Utility_Functions
        /// <summary>
        /// Copies its arguments into a LoadDropDown request for CommonFunction.LoadDropDownList.
        /// ShowAll becomes DisplayDefaultTextAsAll, and IncludeId and the sort order are passed
        /// through unchanged.
        /// </summary>
        private async Task<List<SelectListItem>> LoadDropDownListValues(string TableName, string KeyFieldName, string FieldName, string Condition,
          int IncludeId, SortOrder SortOrderObj, bool ShowAll)
        {
            LoadDropDown LoadDropDownListData = new LoadDropDown();
            {
                LoadDropDownListData.TableName = TableName;
                LoadDropDownListData.KeyFieldName = KeyFieldName;
                LoadDropDownListData.FieldName = FieldName;
                LoadDropDownListData.Condition = Condition;
                LoadDropDownListData.IncludeId = IncludeId;
                LoadDropDownListData.SortOrderObject = SortOrderObj;
                LoadDropDownListData.DisplayDefaultTextAsAll = ShowAll;
            }
            List<SelectListItem> LoadDropDownListDataList = await commonFunction.LoadDropDownList(LoadDropDownListData);
            return LoadDropDownListDataList;
        }

        /// <summary>
        /// Renders the new request as a PDF report and returns the string from GetReportDetail,
        /// which SaveClicked stores as mailSendUrl. It returns an empty string when
        /// StockInwardRequestOut is null or when any step throws.
        /// </summary>
        public async Task<string> SendMailData(StockInwardRequestList StockInwardRequestListObj, int? OrgId)
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                StockInwardQueryString StockInwardQueryStringObj = new StockInwardQueryString();
                if (StockInwardRequestListObj.StockInwardRequestOut != null)
                {
                    // The first output row's Number serves as both InwardNo and
                    // StockInwardRequestNumber; GetParameters later resolves that number to the id
                    // the report procedure needs.
                    StockInwardQueryStringObj.InwardNo = StockInwardRequestListObj.StockInwardRequestOut[0].Number;
                    StockInwardQueryStringObj.StockInwardRequestNumber = StockInwardRequestListObj.StockInwardRequestOut[0].Number;
                    StockInwardQueryStringObj.StoreLocationId = StockInwardRequestListObj.StockInwardRequestOut[0].FromStoreLocationId;
                    StockInwardQueryStringObj.OrgId = Convert.ToInt32(OrgId);
                    // A non-empty address has ",StockInwardRequest" appended, and issendmail is
                    // true exactly when the resulting HealthCardCompanyEmail is non-empty.
                    ReportDetailData.HealthCardCompanyEmail = StockInwardRequestListObj.StockInwardRequestOut[0].Email == "" ? "" : StockInwardRequestListObj.StockInwardRequestOut[0].Email + ",StockInwardRequest";
                    ReportDetailData.issendmail = ReportDetailData.HealthCardCompanyEmail == "" ? false : true;
                    ReportDetailData.PrintMode = "PDF";
                    // ProcessRequest must run before GetReportDetail, because it fills in the
                    // report id, the stored procedure and its parameters.
                    await ProcessRequest(ReportDetailData, StockInwardQueryStringObj);
                    ReportDetailData.ViewMode = "0";
                    // Passes 0 as the second argument, where ViewReport passes the report's Id.
                    var response = await commonFunction.GetReportDetail(ReportDetailData, 0);
                    return response;
                }
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return "";
        }
        #endregion Utility_Functions
        #region For_Report_Show
        /// <summary>
        /// Builds the report from the posted StockInwardQueryString and returns the rendered
        /// result. A non-empty response gives StatusCode 1 with the encrypted, JSON-quoted string;
        /// an empty one gives StatusCode 0, null data and "Error On Loading".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                ReportDetail ReportDetailData = new ReportDetail();
                StockInwardQueryString StockInwardQueryStringObj;
                string data;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    data = await sr.ReadToEndAsync();
                    StockInwardQueryStringObj = JsonConvert.DeserializeObject<StockInwardQueryString>(data.ToString());
                }
                await ProcessRequest(ReportDetailData, StockInwardQueryStringObj);
                // The user configuration value sCommon.IsShowReportInPDF selects PDF or Screen
                // mode. A value that Convert.ToBoolean cannot parse throws and ends in "Please try
                // again".
                bool IsShowInPdf = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowInPdf == true)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                var response = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                return new CommonDataOut
                {
                    Data = !string.IsNullOrEmpty(response) ? Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(response)) : null,
                    StatusCode = !string.IsNullOrEmpty(response) ? 1 : 0,
                    StatusMessage = !string.IsNullOrEmpty(response) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception Ex)
            {
                Log.Error(Ex, Ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion For_Report_Show
        /// <summary>
        /// Fills the passed ReportDetail in place: the report id, the session's store location, one
        /// stored procedure entry with its parameters, the dataset type, landscape orientation and
        /// the printing user. It reads the store location from the session, not from the query.
        /// </summary>
        private async Task ProcessRequest(ReportDetail reportDetailData, StockInwardQueryString stockInwardQueryString)
        {
            reportDetailData.Id = (int)ReportName.StockInwardRequest;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // Replacing the list leaves exactly one stored procedure entry, whatever the
            // ReportDetail held before.
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            reportDetailData.DataSetName = "StockInwardRequest";
            ReportSProcData.Name = "[sProcurement].[pRptStockInwardRequest]";
            ReportSProcData.TableName = "pRptStockInwardRequest";
            ReportSProcData.Parameters = await GetParameters(stockInwardQueryString);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.MaterialManagement.Procurement.StockInwardRequest);
            reportDetailData.ReportType = ReportType.StockInwardRequst;
            reportDetailData.ReportOrientation = ReportOrientation.Landscape;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        private async Task<List<ReportParameter>> GetParameters(StockInwardQueryString stockInwardQueryString)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();

            ReportParameterData.Name = "@rId";
            var StockInwardRequestIdRes = await _stockInwardService.FetchStockInwardRequestId(stockInwardQueryString);
            ReportParameterData.Value = StockInwardRequestIdRes.StockInwardRequestId;
            ReportParameterData.Type = System.Data.DbType.String;
            ReportParameterDataList.Add(ReportParameterData);
            return ReportParameterDataList;
        }
    }
}
