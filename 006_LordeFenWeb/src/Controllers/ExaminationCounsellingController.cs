/*
 * Serves a versioned, bearer-authenticated POST API for examination counselling: dropdown lists,
 * counselling records, employee history, chart data and a full health card report. The constructor
 * picks a per-organisation connection string once, and every database helper built afterwards
 * reuses it. Most actions read the raw request body as JSON, deserialise it, call a new
 * ExaminationCounsellingDB, and return a CommonDataOut whose Data is the result serialised to JSON
 * and passed through EncryptAPIData_unicode. Any exception is logged and becomes a generic "Please
 * try again" failure. The health card action builds a ReportDetail through ProcessRequest,
 * GetParameters and GetReportId, then asks CommonFunction for a report URL.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.AdministrationBE;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using Common = LordeFen.Core.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action is reached by POST at api/v{version}/ExaminationCounselling/&lt;method
    /// name&gt;, needs a Bearer-authenticated caller, and passes through DecryptAPIRequest before
    /// the action body runs.
    /// </summary>
    [Authorize(AuthenticationSchemes = "Bearer")]
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [DecryptAPIRequest(2, 5, 4)]
    public class ExaminationCounsellingController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor from the organisation it resolves; the DB helper,
        /// CommonFunction and clConn properties all receive this same value.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        readonly IOptions<AppSettings> options;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Read once per request in the constructor; only GetParameters uses it, as the audiometry
        /// report parameter.
        /// </summary>
        public bool AudiometryGraph { get; }
        /// <summary>
        /// Resolves which organisation's database this request uses. ASP.NET Core builds a new
        /// controller for every request, so this runs for every request.
        /// </summary>
        public ExaminationCounsellingController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            _context = context;
            _Configuration = configuration;
            // The OrgId header wins when it is non-empty and there is either no session profile or
            // the header matches the profile's OrgId. Example: header "7" with profile OrgId 7
            // uses org 7, and header "7" with no profile also uses org 7. Header "7" with profile
            // OrgId 3 falls through to org 3. Int32.Parse throws on a non-numeric header, so such
            // a request fails while the controller is being constructed.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && (SecuritySession.UserProfile == null || Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]) == SecuritySession.UserProfile.OrgId))
            {
                strConnectionString = Common.Common.GetConnectionStringByOrgId(Int32.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                // Reached when the header is empty or names a different organisation than the
                // session profile; the session's OrgId then decides the connection.
                strConnectionString = Common.Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }
            this.options = options;
            // bool.Parse accepts only "True" or "False", ignoring case, so any other configured
            // value throws here and the request fails while the controller is being built.
            AudiometryGraph = bool.Parse(ConfigurationHelper.GetUserConfigurationValue("Examination.IsAudiometryGraphVisible"));
        }

        /// <summary>
        /// Returns a new ExaminationCounsellingDB on every access. Each action reads it once, so
        /// each call works with its own instance built on this request's connection string.
        /// </summary>
        public ExaminationCounsellingDB _generalExaminationUpdateDB
        {
            get { return new ExaminationCounsellingDB(strConnectionString, options, _Configuration); }
        }

        /// <summary>
        /// Also rebuilt on every access. The health card path reads it from GetReportId and again
        /// when fetching the report URL.
        /// </summary>
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, _Configuration);

        /// <summary>
        /// Used only by ProcessRequest to look up the store location's LocationId.
        /// </summary>
        clConn clConnObj => new clConn(strConnectionString);

        [HttpPost]
        public CommonDataOut GetOrgId()
        {
            try
            {
                // "0" marks "no session profile" and is the only value that produces the Fail
                // status. The id is JSON-serialised before encryption, so org 12 reaches the
                // client as the quoted string "12".
                string OrgId = SecuritySession.UserProfile != null ? SecuritySession.UserProfile.OrgId.ToString() : "0";
                return new CommonDataOut
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(OrgId)),
                    StatusCode = OrgId != "0" ? (int)Enums.Success : (int)Enums.Fail,
                    StatusMessage = OrgId != "0" ? "Success" : "Request failure, please contact to system administrator"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public CommonDataOut LoadPermissions()
        {
            try
            {
                // Four booleans for the examination counselling task, checked for the current
                // user, serialised as an object with View, Edit, Delete and Add properties.
                var dataPermit = new
                {
                    View = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ExaminationCounselling, PermissionType.View),
                    Edit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ExaminationCounselling, PermissionType.Edit),
                    Delete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ExaminationCounselling, PermissionType.Delete),
                    Add = SecurityHelper.IsTaskPermissionAllowed(TaskId.Examination.ExaminationCounselling, PermissionType.Add)
                };
                return new CommonDataOut { Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dataPermit)), StatusCode = (int)Enums.Success, StatusMessage = "Success" };

            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindDropDowns()
        {
            try
            {
                // Takes no request input; the dropdown sets come straight from the database layer.
                var data = await _generalExaminationUpdateDB.BindDropDowns();
                // Success is returned only when CheckDsIsNull returns true for the result. Any
                // other outcome gives "No record found!!!" without a Data payload.
                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex.Message, ex);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> BindRoundDropDowns()
        {
            try
            {
                string json;
                // The body is read manually as text instead of being model-bound, so the JSON is
                // deserialised by Newtonsoft below. An empty body deserialises to null, and that
                // null is passed on to the database layer.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                // This action expects a TestListing, unlike the counselling actions below, which
                // expect ExaminationCounselling.
                var inputData = JsonConvert.DeserializeObject<TestListing>(json.ToString());

                var data = await _generalExaminationUpdateDB.BindRoundDropDowns(inputData);
                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ExaminationCounselingGet()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<ExaminationCounselling>(json.ToString());

                // The deserialised object goes to the database layer unchanged; whatever filters
                // it carries are applied there.
                var data = await _generalExaminationUpdateDB.ExaminationCounselingGet(inputData);
                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SubmitCounselingBulk()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<ExaminationCounselling>(json.ToString());

                // Uses the same request shape as SubmitCounseling but calls the bulk routine. The
                // response carries whatever data set the save returns, judged by CheckDsIsNull
                // like a read.
                var data = await _generalExaminationUpdateDB.SubmitCounselingBulk(inputData);
                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> SubmitCounseling()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<ExaminationCounselling>(json.ToString());

                // The save's returned data set decides the status, so a save that returns no data
                // set is reported as "No record found!!!".
                var data = await _generalExaminationUpdateDB.SubmitCounseling(inputData);
                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ExaminationCounselingGetById()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<ExaminationCounselling>(json.ToString());

                // Only ExaminationId is passed on. A missing or empty body leaves inputData null,
                // this line throws, and the catch turns it into "Please try again".
                var data = await _generalExaminationUpdateDB.ExaminationCounselingGetById(inputData.ExaminationId);

                if (Common.Common.CheckDsIsNull(data))
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ViewDetails()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<Examination>(json.ToString());
                
                // This action deserialises to Examination rather than ExaminationCounselling.
                var data = await _generalExaminationUpdateDB.ViewDetails(inputData);
                // Unlike the other actions, this one counts any non-null result as success and
                // does not call CheckDsIsNull.
                if (data != null)
                {
                    return new CommonDataOut
                    {
                        Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                        StatusCode = (int)Enums.Success,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ViewEmployeeHistory()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                // The body is a flat string dictionary. A missing key throws KeyNotFoundException,
                // which the catch turns into the generic failure.
                var inputData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());

                // Convert.ToInt64 turns "42" into 42 and a JSON null into 0. Non-numeric text
                // throws FormatException.
                long EmployeeId = Convert.ToInt64(inputData["EmployeeId"]);
                // The chkAbnormalNormal value is passed to GetDetails as its flag argument
                // unchanged.
                int flg = Convert.ToInt32(inputData["chkAbnormalNormal"]);
                var data = await _generalExaminationUpdateDB.GetDetails(EmployeeId, flg);
                // The payload pairs the first table's column collection with the table itself, so
                // the client gets the column list separately from the rows. Tables[0] is read
                // before the status is computed, so a result with no tables throws and ends in
                // "Please try again".
                return new CommonDataOut
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(
                        new
                        {
                            strColumn = data.Tables[0].Columns,
                            res = data.Tables[0],
                        }
                    )),
                    StatusCode = Common.Common.CheckDsIsNull(data) ? (int)Enums.Success : (int)Enums.Fail,
                    StatusMessage = Common.Common.CheckDsIsNull(data) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> DetailGetForChart()
        {
            try
            {
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());

                long EmployeeId = Convert.ToInt64(inputData["EmployeeId"]);
                int ParameterId = Convert.ToInt32(inputData["ParameterId"]);
                // Both values come from the body as strings; a missing key throws
                // KeyNotFoundException and the catch returns the generic failure.
                var data = await _generalExaminationUpdateDB.DetailGetForChart(EmployeeId, ParameterId);
                // Data is serialised even when the status is Fail, so an empty result still
                // reaches the client as an encrypted, serialised data set.
                return new CommonDataOut
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(data)),
                    StatusCode = data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0 ? (int)Enums.Success : (int)Enums.Fail,
                    StatusMessage = data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0 ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ViewEmployeeHealthCardReport()
        {
            try
            {
                // Filled in by ProcessRequest; its Id is then passed separately to
                // GetReportDetail.
                var ReportDetailData = new ReportDetail();
                string json;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    json = await sr.ReadToEndAsync();
                }
                var inputData = JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());

                long EmployeeId = Convert.ToInt64(inputData["EmployeeId"]);
                // SetupId is required and ends up as the @rRoundId report parameter.
                int SetupId = Convert.ToInt32(inputData["SetupId"]);
                int StoreLocationId = 0;
                // StoreLocationId is optional in the body. Absent, or sent as "0", it falls back
                // to the session's store location. Example: no key → 0 → the profile's
                // StoreLocationId, while "15" keeps 15.
                if (inputData.ContainsKey("StoreLocationId"))
                {
                    StoreLocationId = Convert.ToInt32(inputData["StoreLocationId"]);
                }
                if (StoreLocationId == 0)
                {
                    StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                }

                // The code argument is empty, so the report's CustomFileName is empty. flg 2 makes
                // GetReportId look in format group 9.
                await ProcessRequest(ReportDetailData, "", EmployeeId.ToString(), 2, SetupId, StoreLocationId);
                // Convert.ToBoolean on the configured string accepts only "True" or "False",
                // ignoring case. Other text throws FormatException, which the catch turns into
                // "Please try again".
                bool IsShowReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                if (IsShowReportInPDF)
                {
                    ReportDetailData.ViewMode = "PDF";
                }
                else
                {
                    ReportDetailData.ViewMode = "Screen";
                }
                // GetReportDetail returns the URL the client opens. A null or empty URL is
                // reported as "Error On Loading" even though no exception occurred.
                string url = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);
                return new CommonDataOut
                {
                    Data = Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(url)),
                    StatusCode = !string.IsNullOrEmpty(url) ? (int)Enums.Success : (int)Enums.Fail,
                    StatusMessage = !string.IsNullOrEmpty(url) ? "Success" : "Error On Loading"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = (int)Enums.Fail, StatusMessage = "Please try again" };
        }

        /// <summary>
        /// Builds one report request for a single stored procedure and fills in the target, data
        /// set, layout and printer details. It queries the database directly, so it must run before
        /// the ReportDetail is handed to GetReportDetail.
        /// </summary>
        private async Task ProcessRequest(ReportDetail reportDetailData, string Code, string EmployeeId, int flg, int setupId, int StoreLocationId)
        {
            // The local reportId decides in GetParameters whether the audiometry parameter is
            // added. The Id on the report request comes from a separate GetReportId call with the
            // same arguments.
            int reportId = await GetReportId(flg, StoreLocationId);
            reportDetailData.Id = await GetReportId(flg, StoreLocationId);
            reportDetailData.StoreLocationId = StoreLocationId;
            // Turns the store location id into its LocationId through a parameterised query, so
            // the id is never spliced into the SQL text.
            var qry = "select LocationId from sIp.tStoreLocationMaster where Id = @rId";
            var dsNew = await clConnObj.getDataSetAsync(qry, CommandType.Text, new SqlParameter[] {
                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, 8, StoreLocationId.ToString())
            });
            // Reads the first row directly, so an unknown store location id throws here. The
            // exception reaches ViewEmployeeHealthCardReport's catch and becomes "Please try
            // again".
            var LocationId = Convert.ToInt32(dsNew.Tables[0].Rows[0]["LocationId"]);
            reportDetailData.SProc = new List<ReportSProc>();
            var ReportSProcData = new ReportSProc();
            // The data set name, TableName and DataSetType below all describe the same
            // HealthCardFull data set that the stored procedure fills.
            reportDetailData.DataSetName = "HealthCardFull";

            ReportSProcData.Name = ("[sExamination].[pRptFullHealthCardGet]");
            // TableName is the procedure name without its schema or brackets.
            ReportSProcData.TableName = ("pRptFullHealthCardGet");
            ReportSProcData.Parameters = await GetParameters(EmployeeId, flg, setupId, reportId, StoreLocationId, LocationId);

            reportDetailData.SProc.Add(ReportSProcData);

            reportDetailData.CustomFileName = Code;
            reportDetailData.DataSetType = typeof(LordeFen.Report.Datasets.ClinicalInformation.Examination.HealthCardFull);

            reportDetailData.ReportType = ReportType.Crystal;
            reportDetailData.ReportOrientation = ReportOrientation.Landscape;

            // Printer details come from the session profile, so a request with no profile throws
            // here.
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
            reportDetailData.LoginTitle = SecuritySession.UserProfile.LoginTitle;
        }

        /// <summary>
        /// Builds the stored procedure's parameters in a fixed order. There are always six of them,
        /// plus a seventh only for the two report ids checked at the end. Every value is declared
        /// DbType.String except the audiometry flag, which is Boolean.
        /// </summary>
        private async Task<List<ReportParameter>> GetParameters(string employeeId, int flg, int setupId, int reportId, int StoreLocationId, int LocationId)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();

            ReportParameterData.Name = "@rReportId";
            // The report id here comes from yet another GetReportId call with the same flg and
            // store location, not from the reportId argument.
            ReportParameterData.Value = await GetReportId(flg, StoreLocationId);
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            ReportParameterData.Value = StoreLocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rRoundId";
            // The caller's SetupId is sent under the name @rRoundId.
            ReportParameterData.Value = setupId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rOrgId";
            // Comes from the session profile. When a profile exists, this matches the organisation
            // whose connection the constructor chose, because a header naming a different
            // organisation falls back to the profile.
            ReportParameterData.Value = SecuritySession.UserProfile.OrgId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rLocationId";
            ReportParameterData.Value = LocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeId";
            // Passed as the string the caller built with EmployeeId.ToString().
            ReportParameterData.Value = employeeId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            // Only these two report ids get the audiometry setting read in the constructor; any
            // other id leaves the list at six parameters.
            if (reportId == 20470 || reportId == 20659)
            {
                ReportParameterData = new ReportParameter();
                ReportParameterData.Name = "@rConfigration_Audio";
                ReportParameterData.Value = AudiometryGraph;
                ReportParameterData.Type = DbType.Boolean;
                ReportParameterDataList.Add(ReportParameterData);
            }
            return ReportParameterDataList;
        }

        /// <summary>
        /// Maps the flag to a report format group, then returns whatever report id CommonFunction
        /// finds for that group and store location. Example: flg 1 looks in group 2, and any other
        /// flag, such as the 2 passed by the health card action, looks in group 9.
        /// </summary>
        private async Task<int> GetReportId(int flg, int StoreLocationId)
        {
            var filter = new ReportFormatGroupMaster();
            int Id = 0;
            int ReportFormatGroupId = flg == 1 ? 2 : 9;
            filter.StoreLocationId = StoreLocationId;
            // Both possible group values, 2 and 9, fit in Int16, so the conversion cannot overflow
            // here.
            filter.ReportFormatGroupId = Convert.ToInt16(ReportFormatGroupId);
            Id = await commonFunction.GetReportId(filter);
            return Id;
        }

    }
}
