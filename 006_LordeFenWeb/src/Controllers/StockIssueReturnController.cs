/*
 * Serves the stock issue and return screens over authenticated POST endpoints, each of which reads
 * a JSON body where it needs one, calls a data-access class and returns a CommonDataOut. In that
 * response Data is the result serialized to JSON and then encrypted, while StatusCode and
 * StatusMessage report whether anything came back. The connection string is picked per
 * organization once, in the constructor, and every data-access property builds a fresh object from
 * it. The report endpoint fills a ReportDetail through GetReportDetail and GetParameters before
 * CommonFunction renders it. Exceptions are logged and, in every action except GetIssueReturn,
 * turned into a generic failure response.
 */
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Serilog;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Portal.Portal.Entity;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Web.Pages.Pages.Common;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Asp.Versioning;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Each action is reached through its own method name in the route, needs a bearer token and
    /// passes through the DecryptAPIRequest filter before its body is read here.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    public class StockIssueReturnController : ControllerBase
    {
        /// <summary>
        /// Holds the organization's connection strings, resolved once per request in the
        /// constructor and handed to every data-access object the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> options;

        private IOptions<AppSettings> appSetting;
        public IHttpContextAccessor _context { get; set; }
        public IConfiguration _Configuration { get; }

        public StockIssueReturnController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IHttpContextAccessor context, IConfiguration Configuration)
        {
            this.options = options;
            _context = context;
            _Configuration = Configuration;
            // The organization id comes from the session user profile when one exists and
            // otherwise from the OrgId request header. With no profile and a missing or
            // non-numeric header, int.Parse throws and the controller cannot be constructed.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
        }

        /// <summary>
        /// Every read of this property and its siblings creates a new data-access instance, so
        /// nothing is shared between calls or between actions.
        /// </summary>
        public StockIssueReturnDB stockIssueReturnService
        {
            get { return new StockIssueReturnDB(this.strConnectionString); }
        }

        private AppointmentSchedulingDB AppointmentSchedulingClient
        {
            get { return new AppointmentSchedulingDB(this.strConnectionString); }
        }

        /// <summary>
        /// Unlike the other data-access objects, this one also receives the application settings.
        /// </summary>
        public PrescriptionExaminationDB prescriptionExaminationDB
        {
            get
            {
                return new PrescriptionExaminationDB(strConnectionString, options);
            }
        }

        /// <summary>
        /// The common helper needs the configuration as well as the connection strings; it supplies
        /// the location list and renders reports.
        /// </summary>
        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, _Configuration);
            }
        }

        public IssueReturnDB issueReturnDB
        {
            get { return new IssueReturnDB(this.strConnectionString); }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetLocationDropDownList()
        {
            try
            {
                var moduleid = 1;
                List<SelectListItem> LocationDropDownList = await commonFunction.GetLocationDropDownList(moduleid);
                // Shared response shape: a non-empty list is serialized, encrypted and returned
                // with status 1, and an empty list returns null Data with status 0 and "No record
                // found!!!". For example, three locations give status 1 with all three in the
                // encrypted payload.
                return new CommonDataOut
                {
                    Data = LocationDropDownList.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(LocationDropDownList)) : null,
                    StatusCode = LocationDropDownList.Count > 0 ? 1 : 0,
                    StatusMessage = LocationDropDownList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                // Swallowing the exception makes the client receive status 0 and "Please try
                // again" rather than an HTTP error; the detail exists only in the log.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetReasonDropDownList()
        {
            try
            {
                // Reason entries come from the stock issue return data class and follow the same
                // empty-or-success rule as the location list.
                List<DDlRoundDropDownList> ReasonDropDownList = await stockIssueReturnService.GetReasonDropDownList();
                return new CommonDataOut
                {
                    Data = ReasonDropDownList.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ReasonDropDownList)) : null,
                    StatusCode = ReasonDropDownList.Count > 0 ? 1 : 0,
                    StatusMessage = ReasonDropDownList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetDependentList()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    var requestData = JsonConvert.DeserializeObject<PatientRegister>(body.ToString());
                    // Relations are fetched for the requested main type and patient code, within
                    // the session user's organization and location, with 0 as the third argument.
                    // A request with no session profile fails here and falls through to the
                    // generic failure response.
                    var dts = await AppointmentSchedulingClient.GetEmployeeFamilyNameRelation(SecuritySession.UserProfile.OrgId, requestData.MainTypeId, 0, requestData.PatientCode, SecuritySession.UserProfile.LocationId);
                    var dependentList = dts;
                    List<CommonIDTitle<long, string>> RelationNameList = new List<CommonIDTitle<long, string>>();
                    // Each row becomes an Id/Title pair, and rows that are not kept are skipped
                    // without comment.
                    foreach (var item in dependentList)
                    {
                        CommonIDTitle<long, string> relation = new CommonIDTitle<long, string>();
                        // Rows linked to an employee are always kept, whatever main type or
                        // configuration applies.
                        if (item.EmployeeId > 0)
                        {
                            relation.Title = item.Name;
                            relation.Id = item.Id;
                            RelationNameList.Add(relation);
                        }
                        else
                        {
                            // A row with no employee link is kept only when the main type is 7 or
                            // 8. If the sHrm.IsShowDependent setting is true, every such row
                            // passes; the setting is read again for each row.
                            if (requestData.MainTypeId != 0 && (requestData.MainTypeId == 8 || requestData.MainTypeId == 7)
                                 && Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent")))
                            {
                                relation.Title = item.Name;
                                relation.Id = item.Id;
                                RelationNameList.Add(relation);
                            }
                            else if (requestData.MainTypeId != 0 && (requestData.MainTypeId == 8 || requestData.MainTypeId == 7))
                            {
                                if (!string.IsNullOrEmpty(requestData.Id.ToString()))
                                {
                                    if ((Convert.ToInt64(requestData.Id.ToString()) > 0) && !(Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.IsShowDependent"))))
                                    {
                                        if (((requestData.DependentId.ToString() == item.Id.ToString())))
                                        {
                                            relation.Title = item.Name;
                                            relation.Id = item.Id;
                                            RelationNameList.Add(relation);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Unlike the location list, this returns status 1 even when no rows pass the
                    // filter, so Data then holds an encrypted empty list.
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(RelationNameList)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetPrescriptionIssueReturnData()
        {
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // The deserialized prescription filter is passed on unchanged to the
                    // examination data class.
                    var prescriptionData = JsonConvert.DeserializeObject<Prescription>(body);
                    var prescriptionList = await prescriptionExaminationDB.GetPrescriptionIssueReturnData(prescriptionData);
                    // Data is encrypted even for an empty list, and only StatusCode and
                    // StatusMessage reflect the record count.
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(prescriptionList)),
                        StatusCode = prescriptionList.Count > 0 ? 1 : 0,
                        StatusMessage = prescriptionList.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSaveIssueReturnNew()
        {
            try
            {
                using StreamReader sr = new(Request.Body);
                var body = await sr.ReadToEndAsync();
                var stockissuereturn = JsonConvert.DeserializeObject<stockissuereturn>(body);
                // Saving returns a DataSet. Success is judged from the row count of its first
                // table, but the whole DataSet is serialized into Data; a DataSet with no tables
                // throws and yields the generic failure response.
                var ds = await this.stockIssueReturnService.SaveIssueReturnNew(stockissuereturn);
                return new CommonDataOut
                {
                    Data = ds.Tables[0].Rows.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)) : null,
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetReportData()
        {
            try
            {

                // The rendered report string is wrapped under the single key "Result" so that the
                // client receives a JSON object rather than a bare string.
                Dictionary<string, string> result = new Dictionary<string, string>();

                stockissuereturn stockissuereturn;

                string resultData = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // The body is read in its own block so the reader is disposed before the
                    // report work begins.
                    stockissuereturn = JsonConvert.DeserializeObject<stockissuereturn>(body);

                }
                var reportDetailData = new ReportDetail();

                // Fills the report definition in place: report id, layout, the session user and
                // the stored procedure with its parameters.
                this.GetReportDetail(reportDetailData, stockissuereturn);

                // A user-level configuration flag chooses between PDF output and on-screen viewing
                // for this report.
                var isShowReportInPDF = Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));

                if (isShowReportInPDF)
                {
                    reportDetailData.ViewMode = "PDF";
                }
                else
                {
                    reportDetailData.ViewMode = "Screen";
                }

                // The report is looked up by the id that GetReportDetail just set and rendered
                // with the chosen view mode.
                resultData = await commonFunction.GetReportDetail(reportDetailData, reportDetailData.Id);

                result.Add("Result", resultData);

                // Only a null result counts as failure, so an empty string is still encrypted and
                // reported as success.
                return new CommonDataOut
                {
                    Data = resultData != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result)) : null,
                    StatusCode = resultData != null ? 1 : 0,
                    StatusMessage = resultData != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetSelectButton()
        {
            try
            {
                IssueReturn objIssueReturnBE;

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    objIssueReturnBE = JsonConvert.DeserializeObject<IssueReturn>(body);
                };

                // The detail lookup is called synchronously, and its list count decides the
                // status, as in the location list.
                var list = this.issueReturnDB.GetIssueReturnDetail(objIssueReturnBE);
                return new CommonDataOut
                {
                    Data = list.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(list)) : null,
                    StatusCode = list.Count > 0 ? 1 : 0,
                    StatusMessage = list.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };

        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeSearchResult()
        {
            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    var requestData = JsonConvert.DeserializeObject<EmployeeSearch>(body.ToString());
                    // The employee search criteria are passed straight to the scheduling data
                    // class, and the result is returned with status 1 whether or not it is empty.
                    var employeeSearchDetails = await AppointmentSchedulingClient.GetEmployeeDetails(requestData);
                    return new CommonDataOut()
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(employeeSearchDetails)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return new CommonDataOut
            {
                StatusCode = 0,
                StatusMessage = "Please try again",
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetIssueReturn()
        {
            try
            {
                IssueReturn objIssueReturnBE;
                using StreamReader sr = new(Request.Body);
                var body = await sr.ReadToEndAsync();
                objIssueReturnBE = JsonConvert.DeserializeObject<IssueReturn>(body);
                // The whole DataSet of issue returns is serialized and encrypted, and status 1 is
                // returned regardless of its contents.
                var IssueReturnDataSet = await issueReturnDB.GetIssueReturns(objIssueReturnBE);
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IssueReturnDataSet)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Unlike the other actions, this one rethrows after logging, so the client gets
                // the pipeline's error response instead of a CommonDataOut with status 0.
                throw;
            }

        }

        /// <summary>
        /// Mutates the ReportDetail passed in rather than returning one. It needs a session user
        /// profile for the printed-by user and the store location, and it sets up exactly one
        /// stored procedure whose output fills the typed StockIssueReturn dataset.
        /// </summary>
        private void GetReportDetail(ReportDetail reportDetailData, stockissuereturn stockissuereturn)
        {
            reportDetailData.Id = 1149;
            reportDetailData.ReportType = ReportType.PreprintedReport;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc reportSProcs = new ReportSProc();
            reportDetailData.DataSetName = "StockIssueReturn";
            // The procedure name and TableName must match the table in the typed dataset assigned
            // below, or the report receives no rows.
            reportSProcs.Name = "[sOrderEntry].[pRptStockIssueReturn]";
            reportSProcs.TableName = "pRptStockIssueReturn";
            reportSProcs.Parameters = this.GetParameters(stockissuereturn);
            reportDetailData.SProc.Add(reportSProcs);
            reportDetailData.DataSetType = typeof(Report.Datasets.MaterialManagement.Procurement.StockIssueReturn);
        }

        /// <summary>
        /// Builds the stored procedure parameters from the request and returns an empty list when
        /// there is nothing to filter on. A null request object throws here, which GetReportData
        /// turns into the generic failure response.
        /// </summary>
        private List<ReportParameter> GetParameters(stockissuereturn stockissuereturn)
        {
            List<ReportParameter> returnParameters = new List<ReportParameter>();
            ReportParameter parameterData = null;
            parameterData = new ReportParameter();
            // An IssueReturnNo of "25" yields one string parameter @rId = "25". An empty, null or
            // "0" number yields no parameter, and the procedure runs without @rId.
            if (!string.IsNullOrEmpty(stockissuereturn.IssueReturnNo) && stockissuereturn.IssueReturnNo != "0")
            {
                parameterData.Name = "@rId";
                parameterData.Value = stockissuereturn.IssueReturnNo;
                parameterData.Type = System.Data.DbType.String;
                returnParameters.Add(parameterData);
            }
            return returnParameters;
        }

    }


}
