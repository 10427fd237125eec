/*
 * Serves authenticated, versioned POST endpoints that query a per-organisation database and return
 * results as encrypted JSON inside CommonDataOut. The constructor picks the connection string
 * once, and the database helpers are rebuilt from it on each access. GetReportData reads an
 * examination id and has GetReportDetailCertificate fill a ReportDetail with one stored procedure,
 * its parameters and a report id from GetReportIdCertificate. It then passes that ReportDetail to
 * CommonFunction.GetReportDetail. Every action catches its own exceptions, logs them and answers
 * with status 0 and a retry message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Helper;
using LordeFen.Web.Pages.Pages.Common;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class QuickOpdReportController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// The organisation comes from the session profile when one exists, otherwise from the
        /// OrgId request header; with neither, int.Parse throws and the controller cannot be built,
        /// so a request must carry one of them.
        /// </summary>
        public QuickOpdReportController(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _context = context;
            _Configuration = configuration;
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile?.OrgId ?? int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        /// <summary>
        /// Each of these three properties constructs a new object on every read, and all of them
        /// share the connection string chosen in the constructor.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        public QuickOpdReportDB quickOpdReportDB => new QuickOpdReportDB(strConnectionString, appSettingsProperties);
        public CommonFunction common => new CommonFunction(strConnectionString, _Configuration);


        [HttpPost()]
        public async Task<CommonDataOut> BindActivityDatas()
        {
            try
            {
                var dataSet = await quickOpdReportDB.BindActivityDatas();
                // On success the DataSet is turned into JSON and encrypted; Data is left unset on
                // the failure path below.
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataSet)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }
        [HttpPost()]
        public async Task<CommonDataOut> GetDocuments()
        {
            try
            {
                var jsonStr = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                // The body must be a flat JSON object of strings with keys etyp, setup and code; a
                // missing key or a non-numeric etyp or setup throws and ends in the status 0
                // response.
                var requestData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
                var EntryTypeID = Convert.ToInt32(requestData["etyp"]);
                var SetupId = Convert.ToInt32(requestData["setup"]);
                var SearchedText = requestData["code"];
                var combinedResult = await quickOpdReportDB.GetDocuments(EntryTypeID, SetupId, SearchedText);
                // An empty result string yields status 0 with No record found!!!, though Data
                // still carries the encrypted empty string.
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(combinedResult), StatusCode = combinedResult != "" ? 1 : 0, StatusMessage = combinedResult != "" ? "Success" : "No record found!!!" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };

        }

        #region Report Data

        [HttpPost()]
        public async Task<CommonDataOut> GetReportData()
        {
            try
            {
                var jsonStr = "";
                using (StreamReader sr = new StreamReader(Request.Body))
                    jsonStr = await sr.ReadToEndAsync();
                var requestData = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
                // The ExaminationId key is read as a 64-bit id and passed on as the examination id
                // for the certificate stored procedure.
                var ReferralId = Convert.ToInt64(requestData["ExaminationId"]);

                var ReportDetailData = new ReportDetail();
                // This must run first: it sets ReportDetailData.Id, which GetReportDetail below
                // receives as its second argument.
                await GetReportDetailCertificate(ReportDetailData, ReferralId);
                // The user configuration setting only switches ViewMode between PDF and Screen;
                // the ReportType set earlier stays PDF either way.
                var IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                var Str = await common.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                return new CommonDataOut { Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Str)), StatusCode = 1, StatusMessage = "Success" };
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Fills the ReportDetail with the data set name, the single stored procedure with its
        /// table name and parameters, the typed data set and portrait PDF settings; it reads
        /// UserProfile directly, so it needs a signed-in session.
        /// </summary>
        private async Task GetReportDetailCertificate(ReportDetail reportDetailData, long ExaminationId)
        {
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData.SProc = new List<ReportSProc>();
            var ReportSProcData = new ReportSProc();

            reportDetailData.Id = await GetReportIdCertificate();
            reportDetailData.DataSetName = "ReferralCertificate";
            ReportSProcData.Name = "[sExamination].[pRptReferralCertificate]";
            ReportSProcData.TableName = "pRptReferralCertificate";
            ReportSProcData.Parameters = GetParametersCertificate(ExaminationId);
            reportDetailData.SProc.Add(ReportSProcData);

            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.ReferralCertificate);
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }

        private static List<ReportParameter> GetParametersCertificate(Int64 ExaminationId)
        {
            var reportParameters = new List<ReportParameter>();
            ReportParameter rParameter = null;

            rParameter = new ReportParameter();
            rParameter.Name = "@rExaminationId";
            rParameter.Value = ExaminationId;
            rParameter.Type = System.Data.DbType.String;
            reportParameters.Add(rParameter);


            return reportParameters;
        }

        /// <summary>
        /// Starts from report 10220 and looks up its format group; when the group is above 0 the id
        /// is resolved through CommonFunction.GetReportId for the user's location and store, and
        /// with group 0 the method returns 10220 unchanged.
        /// </summary>
        private async Task<int> GetReportIdCertificate()
        {
            var reportId = 10220;
            var ReportFormatGroupId = (short)0;
            var storeLocationId = SecuritySession.UserProfile.StoreLocationId;

            DataSet dataSet = await clConnObj.getDataSetAsync(Core.Common.ProcedureMasterSchoolHealth.pMasSchoolGetReportIdMasReportFormatId, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] {  clConnObj.GetSqlParam("@rReportId", System.Data.SqlDbType.Int, "10220")});

            // An empty result table makes Rows[0] throw here, and since this method has no catch
            // the exception reaches the handler in GetReportData.
            ReportFormatGroupId = Convert.ToInt16(dataSet.Tables[0].Rows[0]["ReportFormatGroupId"]);
            var reportFormatGroupMaster = new ReportFormatGroupMaster() { LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString()), StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString()), ReportFormatGroupId = ReportFormatGroupId };
            if (ReportFormatGroupId > 0)
            {
                reportId = await common.GetReportId(reportFormatGroupMaster);
            }
            return reportId;
        }

        /// <summary>
        /// Reads a report's format group from sCommon.tReport, with ISNULL turning a null group
        /// into 0; any failure, including no matching row, is logged and 0 is returned.
        /// </summary>
        private async Task<short> GetReportId(Int32 id)
        {
            var reportFormatGroupId = (short)0;
            try
            {
                string _query = "select ISNULL(ReportFormatGroupId,0) as ReportFormatGroupId from sCommon.tReport where Id = @rId";
                DataSet dataSet = await clConnObj.getDataSetAsync(_query, CommandType.Text, new Microsoft.Data.SqlClient.SqlParameter[] { clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()) });
                reportFormatGroupId = Convert.ToInt16(dataSet.Tables[0].Rows[0]["ReportFormatGroupId"]);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return reportFormatGroupId;
        }
        #endregion
    }
}
