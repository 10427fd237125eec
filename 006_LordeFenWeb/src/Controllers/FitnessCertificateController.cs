/*
 * Serves the fitness-certificate screens: search, save, delete, employee lookup and certificate
 * reports. Each action reads the raw request body as JSON and calls a data-access object that is
 * built fresh on every property access, against the organisation's connection strings chosen in
 * the constructor. It answers with a CommonDataOut whose Data holds encrypted JSON, with
 * StatusCode 1 on success and 0 otherwise. Saving can also mail the certificate:
 * SendFitnessCertificate finds the recipients, then GetReportDetail, GetReportId and GetParameters
 * describe the report, and CommonFunction renders it and returns a URL. GetReportData builds the
 * same report description for viewing, and the signed-in session supplies the org, store location
 * and user ids throughout.
 */
#region Library
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using System.Data;
using LordeFen.Infrastructure.Component.Alert.AlertNotification;
#endregion

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [TypeFilter(typeof(Portal.Portal.Entity.DecryptAPIRequest), Arguments = new object[] { false, false, true })]//** For Decrypt FormData
    public class FitnessCertificateController : Controller
    {
        #region Variable
        // Set once in the constructor and handed to every data-access object below, so they all
        // work against the same organisation's database for this request.
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        // Only read by AlertNotificationClient.
        public IOptions<AppSettings> Options { get; }
        private readonly IConfiguration _Configuration;
        #endregion

        #region Cunstructor
        // Runs for every request. Without a signed-in session, a missing or non-numeric OrgId header
        // makes Int32.Parse throw here, before any action's try/catch can log it.
        public FitnessCertificateController(IOptions<Core.ConnectionStrings> _strConnectionString,
          IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options,
          IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration Configuration)
        {
            _Configuration = Configuration;
            Options = options;
            // The connection strings depend on the signed-in user's org, or else the caller's OrgId
            // header, so all database access below goes to that organisation's database.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);

        }
        #endregion

        #region FitnessCertificate
        // Each read of this property creates a new data-access object, so no state is shared
        // between calls; the same holds for the other properties in this group.
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.FitnessCertificateDB FitnessCertificateDB
        {
            get { return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.FitnessCertificateDB(strConnectionString); }
        }
        private Pages.Pages.Common.CommonFunction commonFunction
        {
            get { return new Pages.Pages.Common.CommonFunction(strConnectionString, _Configuration); }
        }
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public EmployeeDetailsDB employeeDetailsDB
        {
            get { return new EmployeeDetailsDB(strConnectionString); }
        }
        private AlertNotification AlertNotificationClient
        {
            get { return new AlertNotification(strConnectionString, _Configuration, Options); }
        }


        // The body is a FitnessCertificate used as the search filter. An empty result gives
        // StatusCode 0 with null Data, and any exception is logged and answered with "Please try
        // again".
        [HttpPost]
        public async Task<CommonDataOut> GetSearchList()
        {
            try
            {
                FitnessCertificate FitnessCertificateObject = new FitnessCertificate();
                string queryString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {


                    // The whole body is read as text before it is deserialised; the reader is
                    // disposed straight after, so the body cannot be read again later in the
                    // action.
                    queryString = await sr.ReadToEndAsync();
                    FitnessCertificateObject = JsonConvert.DeserializeObject<FitnessCertificate>(queryString);
                }
                List<FitnessCertificate> FitnessCertificateList = await FitnessCertificateDB.GetFitnessCertificateList(FitnessCertificateObject);
                return new CommonDataOut
                {
                    Data = FitnessCertificateList.Count > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(FitnessCertificateList)) : null,
                    StatusCode = FitnessCertificateList.Count > 0 ? 1 : 0,
                    StatusMessage = FitnessCertificateList.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Creates a certificate from the body. A positive id from CreateFitness counts as success,
        // and the certificate may also be mailed.
        [HttpPost]
        public async Task<CommonDataOut> GetSaveData()
        {
            try
            {

                long Result = 0;
                string mailSendUrl= string.Empty;
                FitnessCertificate FitnessCertificateObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string queryString = await sr.ReadToEndAsync();
                    FitnessCertificateObject = JsonConvert.DeserializeObject<FitnessCertificate>(queryString);
                }
                Result = await FitnessCertificateDB.CreateFitness(FitnessCertificateObject);
                // The dates become strings here because SendFitnessCertificate passes them on as
                // the report's From and To dates, which GetParameters parses back into dates.
                var IssueDate = Core.Common.Common.ConvertDateToString(FitnessCertificateObject.IssueDate);
                var ResumeDutyFrom = Core.Common.Common.ConvertDateToString(FitnessCertificateObject.ResumeDutyFrom);
                // Mail goes out only when the caller asked for it and the record was created;
                // otherwise mailSendUrl stays empty.
                if (FitnessCertificateObject.IsSendMail && Result > 0)
                {
                    mailSendUrl = await SendFitnessCertificate(Result, IssueDate, ResumeDutyFrom);
                }
                // Data carries the new id and the mail URL together, for example
                // {"Result":42,"mailSendUrl":""} when no mail was sent.
                return new CommonDataOut
                {
                    Data = Result > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new { Result, mailSendUrl })) : null,
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Returns the rendered report URL, or "" when no recipient rows come back or any step
        // throws. Errors are logged and not rethrown, so a mail failure never undoes or fails the
        // save that called it.
        private async Task<string> SendFitnessCertificate(long FitnessCertificateId,string FromDate,string ToDate)
        {
            ReportDetail reportDetailData = new ReportDetail();
            FitnessReportData fitnessReportData = new FitnessReportData();
            fitnessReportData.Id = FitnessCertificateId;
            fitnessReportData.FromDate = FromDate;
            fitnessReportData.ToDate = ToDate;
            try
            {
                reportDetailData.PrintMode = "PDF";
                // The procedure gets the org id, the new certificate id, empty template and
                // subject values, and event 0. Its first table must have an EmailId column, which
                // supplies the recipients.
                DataSet ds = await clConnObj.getDataSetAsync("[sAlert].[pEventTemplateGetForFitnessCertificate]", CommandType.StoredProcedure
                       , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                       , clConnObj.GetSqlParam("@rTemplate", SqlDbType.NVarChar, "")
                       , clConnObj.GetSqlParam("@rMailSubject", SqlDbType.NVarChar, "")
                       , clConnObj.GetSqlParam("@rFitnessCertificateId", SqlDbType.BigInt, FitnessCertificateId.ToString())
                       , clConnObj.GetSqlParam("@rEventId", SqlDbType.NVarChar, 0));

                // The mail path runs only when this check returns true; otherwise the method falls
                // through and returns "".
                if (Core.Common.Common.CheckDsIsNull(ds))
                {
                    // All recipient addresses are joined with commas into one field, so three rows
                    // give one string holding three addresses separated by commas.
                    List<string> toEmail = ds.Tables[0].AsEnumerable().Select(x => x.Field<string>("EmailId")).ToList();
                    reportDetailData.HealthCardCompanyEmail = String.Join(",", toEmail);
                    reportDetailData.issendmail = true;
                    // Fills the report id, procedure and parameters first. ViewMode is set only
                    // after that and must be set before rendering.
                    await GetReportDetail(reportDetailData, fitnessReportData);
                    reportDetailData.ViewMode = "0";
                    // Renders the report with the filled details and the report id chosen by
                    // GetReportId, and returns its location.
                    string UrlPath = await commonFunction.GetReportDetail(reportDetailData, reportDetailData.Id);

                    return UrlPath;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return "";
            }
            return "";
        }


        // Deletes the certificate described by the body. A positive result from DeleteFitness is
        // reported as success, and Data then carries that number.
        [HttpPost]
        public async Task<CommonDataOut> GetDeleteRecord()
        {
            try
            {
                FitnessCertificate FitnessCertificateObject;
                long Result = 0;
                using (StreamReader sr = new StreamReader(Request.Body))
                {


                    string queryString = await sr.ReadToEndAsync();
                    FitnessCertificateObject = JsonConvert.DeserializeObject<FitnessCertificate>(queryString);
                }
                Result = await FitnessCertificateDB.DeleteFitness(FitnessCertificateObject);
                return new CommonDataOut
                {
                    Data = Result > 0 ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)) : null,
                    StatusCode = Result > 0 ? 1 : 0,
                    StatusMessage = Result > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // The body is a FitnessReportData holding the certificate id, source id and optional date
        // range.
        [HttpPost]
        public async Task<CommonDataOut> GetReportData()
        {
            try
            {
                FitnessReportData fitnessReportData;
                string queryString;
                using (StreamReader sr = new StreamReader(Request.Body))
                {

                    queryString = await sr.ReadToEndAsync();
                    fitnessReportData = JsonConvert.DeserializeObject<FitnessReportData>(queryString);
                }

                ReportDetail ReportDetailData = new ReportDetail();
                await GetReportDetail(ReportDetailData, fitnessReportData);
                // A per-user setting picks the view mode. Convert.ToBoolean throws on text other
                // than true or false, which lands in the catch below and answers "Please try
                // again".
                bool isShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (isShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                string UrlPath = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);


                // Data is left null only when the URL is the text "null", and the status is 0 only
                // when it is the text "0".
                return new CommonDataOut
                {
                    Data = UrlPath != "null" ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(UrlPath)) : null,
                    StatusCode = UrlPath != "0" ? 1 : 0,
                    StatusMessage = UrlPath != "0" ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        // Finds the report configured for report format group 19 at the user's store location and
        // takes the first row's ReportId, or 0 when there is no row.
        private async Task<int> GetReportId()
        {
            int ReportId = 0;
            int ReportGroupId = 19;
            int StoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            // Both values go in as SQL parameters rather than being joined into the query text.
            string sqlQuery = "select ReportId from sCommon.tReportFormatGroupStoreLocation where ReportFormatGroupId=@rReportFormatGroupId And StoreLocationId=@rStoreLocationId";
            DataSet ds = await clConnObj.getDataSetAsync(sqlQuery, CommandType.Text
                   , clConnObj.GetSqlParam("@rReportFormatGroupId", SqlDbType.Int, ReportGroupId.ToString())
                   , clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, StoreLocationId.ToString()));
            if (ds.Tables[0].Rows.Count > 0)
            {
                ReportId = int.Parse(ds.Tables[0].Rows[0]["ReportId"].ToString());
            }
            else
            {
                ReportId = 0;
            }

            return ReportId;
        }
        // Fills the report description in place; both SendFitnessCertificate and GetReportData
        // rely on it to set the report id, dataset, procedure and parameters.
        private async Task GetReportDetail(ReportDetail reportDetailData, FitnessReportData fitnessReportData)
        {


            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // The id must be looked up before the branch below, since it decides which dataset and
            // procedure are used.
            reportDetailData.Id = await GetReportId();
            // Id 1174 selects the single-certificate dataset and procedure, and 20611 selects the
            // list version. Any other id, including 0 when nothing is configured, leaves the
            // dataset and procedure names unset, but the procedure entry is still added with its
            // parameters.
            if (reportDetailData.Id == 1174 /*Reports.FitnessCertificateSingle*/)
            {
                reportDetailData.DataSetName = "FitnessCertificateSingle";
                ReportSProcData.Name = "[sExamination].[pFitnessCertificateGet]";
                ReportSProcData.TableName = "pFitnessCertificateGet";
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.FitnessCertificateSingle);

            }
            else if (reportDetailData.Id == 20611 /*Reports.FitnessCertificateList*/)
            {
                reportDetailData.DataSetName = "FitnessCertificateList";
                ReportSProcData.Name = "[sExamination].[pRptFitnessCertificateGet]";
                ReportSProcData.TableName = "pRptFitnessCertificateGet";
                reportDetailData.DataSetType = typeof(Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.FitnessCertificateList);
            }
            ReportSProcData.Parameters = GetParameters(fitnessReportData);

            reportDetailData.SProc.Add(ReportSProcData);
            // The output type, orientation and printing user are the same in every case; only the
            // view mode differs between callers.
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        // Always returns six parameters in this order: @rId, @rEmployeeCode, @rFromDate, @rToDate,
        // @rSourceId, @rStoreLocationId. A missing input gets a default value rather than being
        // left out.
        private List<ReportParameter> GetParameters(FitnessReportData fitnessReportData)
        {
            List<ReportParameter> ParamList = new List<ReportParameter>();
            ReportParameter reportParameter = null;


            reportParameter = new ReportParameter();
            reportParameter.Name = "@rId";
            reportParameter.Value = fitnessReportData.Id;
            reportParameter.Type = System.Data.DbType.Int64;
            ParamList.Add(reportParameter);


            reportParameter = new ReportParameter();
            reportParameter.Name = "@rEmployeeCode";
            // The employee code is always sent empty.
            reportParameter.Value = string.Empty;
            reportParameter.Type = System.Data.DbType.String;
            ParamList.Add(reportParameter);
            if (fitnessReportData.FromDate != null)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                // The date text is parsed with Convert.ToDateTime under the current culture and
                // rewritten as yyyy/MM/dd. Text that cannot be parsed throws, and the caller's
                // catch handles it.
                reportParameter.Value = Convert.ToDateTime(fitnessReportData.FromDate).ToString("yyyy/MM/dd");
                reportParameter.Type = System.Data.DbType.DateTime;
                ParamList.Add(reportParameter);
            }
            else
            {
                // With no start date the parameter is an empty string. A missing end date, by
                // contrast, becomes the current date and time.
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rFromDate";
                reportParameter.Value = "";
                reportParameter.Type = System.Data.DbType.DateTime;
                ParamList.Add(reportParameter);
            }
            if (fitnessReportData.ToDate != null)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = Convert.ToDateTime(fitnessReportData.ToDate).ToString("yyyy/MM/dd");
                reportParameter.Type = System.Data.DbType.DateTime;
                ParamList.Add(reportParameter);

            }
            else
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rToDate";
                reportParameter.Value = DateTime.Now;
                reportParameter.Type = System.Data.DbType.DateTime;
                ParamList.Add(reportParameter);
            }
            // SourceId is text but is sent typed as Int64; null becomes 0.
            if (fitnessReportData.SourceId != null)
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rSourceId";
                reportParameter.Value = fitnessReportData.SourceId;
                reportParameter.Type = System.Data.DbType.Int64;
                ParamList.Add(reportParameter);
            }
            else
            {
                reportParameter = new ReportParameter();
                reportParameter.Name = "@rSourceId";
                reportParameter.Value = 0;
                reportParameter.Type = System.Data.DbType.Int64;
                ParamList.Add(reportParameter);
            }
            reportParameter = new ReportParameter();
            reportParameter.Name = "@rStoreLocationId";
            // Taken from the session rather than the request, so the report is scoped to the
            // user's own store location.
            reportParameter.Value = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
            reportParameter.Type = System.Data.DbType.Int32;
            ParamList.Add(reportParameter);
            return ParamList;
        }

        // Looks up one employee by the EmployeeCode in the body, together with the session's org
        // id and location id. A null result gives StatusCode 0.
        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeDetails()
        {
            try
            {
                FitnessCertificate FitnessCertificateObject;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string queryString = await sr.ReadToEndAsync();
                    FitnessCertificateObject = JsonConvert.DeserializeObject<FitnessCertificate>(queryString);
                }
                EmployeeDetails EmpObj = await employeeDetailsDB.GetEmployeeDetails(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,0, FitnessCertificateObject.EmployeeCode, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId);
                return new CommonDataOut
                {
                    Data = EmpObj != null ? Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(EmpObj)) : null,
                    StatusCode = EmpObj != null ? 1 : 0,
                    StatusMessage = EmpObj != null ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return new CommonDataOut
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
        #endregion
    }
    #region Report
    /// <summary>
    /// Input for certificate reports: deserialised from the body by GetReportData, and built in
    /// code by SendFitnessCertificate. The dates stay as text until GetParameters parses them.
    /// </summary>
    public class FitnessReportData
    {
        public long Id { get; set; }
        public string SourceId { get; set; }
        public string? FromDate { get; set; }
        public string? ToDate { get; set; }

    }
    #endregion
}
