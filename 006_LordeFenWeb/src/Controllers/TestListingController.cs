/*
 * Serves authenticated, versioned POST endpoints for test listings, examination templates, test
 * results and report generation. Each endpoint reads a JSON request body or session data, queries
 * a per-organisation data layer, and wraps the outcome in a CommonDataOut with StatusCode 1 for
 * success and 0 otherwise. The constructor picks the connection string when the controller is
 * built, from an OrgId header or from the session's user profile. The data-access properties then
 * build fresh TestListingDB, TestRequetDB, ExaminationDB and CommonFunction objects on that
 * connection string each time they are read. Most replies carry their payload serialized to JSON
 * and passed through Common.EncryptAPIData_unicode. ViewReport fills a ReportDetail through either
 * the pathology helpers or the health-card helper, then hands it to CommonFunction to render.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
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
using LordeFen.Infrastructure.Business.FrontOffice.AppointmentDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Report.Datasets.ClinicalInformation.Examination;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using Serilog;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;



namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Test Listing Controller
    /// </summary>
    #region Class
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(new object[] { 2, 5, 4 })]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    public class TestListingController : ControllerBase
    {
        // Connection settings for the requesting organisation; the constructor sets this from
        // Common.GetConnectionStringByOrgId, and all four data-access properties below are built
        // on it.
        private readonly IOptions<ConnectionStrings> strConnectionString;
        // Application settings handed to ExaminationDB and TestListingDB, and read for
        // LongCommandTimeOut in GetTestResultAllList.
        private readonly IOptions<AppSettings> options;

        // Supplies the current request's headers to the constructor, where the OrgId header is
        // read.
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;

        private readonly LordeFen.Core.Framework.BaseFrameworkBE.ICache Cache;
        // The connection string is resolved here, before any action's try block runs, so an
        // exception raised in this constructor is not turned into the actions' "Please try again"
        // reply.
        public TestListingController(IOptions<ConnectionStrings> _strConnectionString, Microsoft.AspNetCore.Hosting.IWebHostEnvironment webHostEnvironment, IOptions<AppSettings> options
            ,
             IHttpContextAccessor context, IConfiguration configuration,
             Core.Framework.BaseFrameworkBE.ICache cache
            )
        {
            _context = context;
            _Configuration = configuration;

            // A missing OrgId header reads as an empty string, so the header route is taken only
            // when a non-empty OrgId arrives and no session profile exists. For example, header
            // "7" with no profile selects org 7's connection, while a request with a profile uses
            // the profile's OrgId even when the header is present.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString()!="" && LordeFen.SessionHelper.SecuritySession.UserProfile == null)
            {
                // int.Parse throws FormatException when the header value is not an integer.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }
                this.options = options;
            Cache = cache;
        }
        // Each read builds a new CommonFunction over the organisation's connection string, so
        // ViewReport and GetReportId each work on their own instance.
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString,_Configuration);
            }
        }
        public ExaminationDB _examinationDB
        {
            get
            {
                return new ExaminationDB(strConnectionString, options);
            }
        }
        // Like the other data-access properties, this returns a new TestListingDB on every access
        // instead of reusing one per controller.
        public TestListingDB _TestListingDB
        {
            get
            {
                return new TestListingDB(strConnectionString, options);
            }
        }

        // Unlike the other data-access objects, TestRequetDB is built from the connection string
        // alone, without AppSettings.
        public TestRequetDB _TestRequetDB
        {
            get
            {
                return new TestRequetDB(strConnectionString);
            }
        } 

        /// <summary>
        /// GetTestListingDatas
        /// </summary>
        /// <returns></returns>
        /// 
        #region Action Method
        [HttpPost]
        public async Task<CommonDataOut> GetTestListingDatas()
        {
            try
            {
                string CurrentContent;
                // Disposing the StreamReader also closes Request.Body, so the body is read once.
                // The same read pattern repeats in each action that takes a body.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                // A body that is not valid JSON for Examination throws inside the try and ends in
                // the generic failure reply below.
                var requestContent = JsonConvert.DeserializeObject<Examination>(CurrentContent.ToString());
                DataSet ds;
                ds = await _TestListingDB.GetTestListingDatas(requestContent);
                // There is no emptiness check here: any data set returned without an exception,
                // even one with no rows, is reported with StatusCode 1.
                CommonDataOut listDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                    StatusCode = 1,
                    StatusMessage = "Success"
                };
                return listDataOut;
            }
            catch (Exception ex)
            {
                // Any exception in parsing or data access is logged with its message and answered
                // with StatusCode 0 and no Data; the later actions repeat this same handler.
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }

        }

        [HttpPost]
        public async Task<CommonDataOut> GetPageLoadDatas()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                var requestContent = JsonConvert.DeserializeObject<Examination>(CurrentContent.ToString());
                DataSet ds;
                // Only Id from the posted Examination is passed to the data layer.
                ds = await _TestListingDB.GetPageLoadDatas(requestContent.Id);

                // When CheckDsIsNull returns true the data set is serialized and returned. False
                // gives StatusCode 0 and "No record found!!!" with Data left unset.
                if (Common.CheckDsIsNull(ds))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }

        }

        
        [HttpPost]
        public async Task<CommonDataOut> BindGeneralTemplateListDs()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                 
                // This action reads no request body; the organisation comes from the session's
                // user profile, and a null profile makes this line throw into the catch.
                DataSet dsGeneralTemplateList = await _examinationDB.GetExaminationParameterList(SecuritySession.UserProfile.OrgId); 
                 
                if (Common.CheckDsIsNull(dsGeneralTemplateList))
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dsGeneralTemplateList));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadDropDown()
        {
            try
            {
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                // The body is a flat JSON object of strings; for example
                // {"id":"15","genderId":"2"} gives id 15 and genderId 2. A missing key throws
                // KeyNotFoundException and a non-numeric value throws FormatException, and both
                // end in the catch.
                var strParam = JsonConvert.DeserializeObject<Dictionary<string, string>>(CurrentContent.ToString());
                long id = Convert.ToInt64(strParam["id"].ToString());
                int genderId= Convert.ToInt32(strParam["genderId"].ToString());

                var dropDownData = await _TestListingDB.LoadDropDowns(id, genderId);
                // Data is filled even when the list is empty, so a StatusCode 0 reply here still
                // carries an encrypted empty list.
                CommonDataOut listDataOut = new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropDownData)),
                    StatusCode = dropDownData.Count>0 ? 1 :0,
                    StatusMessage = dropDownData.Count > 0 ? "Success" : "No record found!!!"
                };
                return listDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }

        }

        [HttpPost]

        public async Task<CommonDataOut> GetTestResultAllList()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                var strParam = JsonConvert.DeserializeObject<TestRequest>(CurrentContent.ToString());

                // The configured LongCommandTimeOut from AppSettings is passed along with the
                // posted filter for this query.
                List<TestRequest> examinationList = await _TestRequetDB.GetTestResultAllParameterList(strParam, options.Value.LongCommandTimeOut);
                // A null list and an empty list both map to "No record found!!!" with no Data.
                if (examinationList != null && examinationList.Count > 0)
                {
                    commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examinationList));
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        }
        [HttpPost]

        public async Task<CommonDataOut> SaveTemplateResult()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                var strParam = JsonConvert.DeserializeObject<TestRequestDetail>(CurrentContent.ToString());
                int count = 0;
                // Only XmlString from the posted TestRequestDetail reaches the data layer.
                count = await _TestListingDB.SaveTemplateResult(strParam.XmlString);
                // Success requires a returned count of exactly one. For example, a count of 0, or
                // of 2, falls to the "No record found!!!" branch.
                if (count == 1)
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Success";
                    return commonDataOut;
                }
                else
                {
                    commonDataOut.StatusCode = 0;
                    commonDataOut.StatusMessage = "No record found!!!";
                    return commonDataOut;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        }

        [HttpPost]

        public async Task<CommonDataOut> DefaulTestListValueExaminationGet()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                var strParam = JsonConvert.DeserializeObject<TestRequest>(CurrentContent.ToString());
                int count = 0;
                // Whatever count comes back, StatusCode is 1; the count is returned as plain text
                // in Data, without the EncryptAPIData_unicode step the list replies use.
                count = await _TestRequetDB.DefaulTestListValueExaminationGet(strParam);
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = count.ToString();
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetExaminationDetails()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            { 
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                // The body is a bare JSON number, so a body of 42 yields examination id 42. A JSON
                // object here fails to convert to long and leads to the catch.
                var ExaminationId = JsonConvert.DeserializeObject<long>(CurrentContent.ToString());
                List<Examination> examination;
                examination = await _TestRequetDB.GetExaminationDetails(examinationId: ExaminationId);
                // Status is set to 1 without inspecting the list, so an empty list serializes to
                // [] and is still sent as success.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(examination));
                return commonDataOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        }
        [HttpPost]
        public async Task<CommonDataOut> ViewReport()
        {
            try
            {
                // Created empty and filled in place by whichever report helper runs below.
                ReportDetail ReportDetailData = new ReportDetail();
                string CurrentContent;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string Content = await sr.ReadToEndAsync();
                    CurrentContent = Content;
                }
                // Values are read under the keys MainTypeId, ParticipantCode, SetupId and
                // ExaminationDate. A missing key throws KeyNotFoundException, and a non-numeric
                // MainTypeId throws FormatException; both reach the catch.
                var Data = JsonConvert.DeserializeObject<Dictionary<string, string>>(CurrentContent.ToString());

                int MainTypeId = Convert.ToInt32(Data["MainTypeId"]);
                string ParticipantCode = Convert.ToString(Data["ParticipantCode"]);
                string SetupId = Convert.ToString(Data["SetupId"]);
                string ExaminationDate = Convert.ToString(Data["ExaminationDate"]);

                // MainTypeId 8 builds the pathology report from the participant code and a single
                // examination date. Any other value looks up an employee id and builds the
                // health-card report with flag 2 and an empty file-name code.
                if (MainTypeId == 8)
                    await GetReportDetail(ReportDetailData, ExaminationDate, ParticipantCode);
                else
                {
                    // Converts the posted participant code into the employee id that
                    // GetHealthCardReportDetail passes to TestListingDB.GetParameters.
                    string strPartId = await _TestListingDB.GetEmployeeId(ParticipantCode);
                    await GetHealthCardReportDetail(ReportDetailData, "", strPartId, 2, SetupId);
                    // Only this branch checks for a format. When GetReportId2 yields 0, the
                    // request stops here with StatusCode 0 before anything is rendered.
                    if (ReportDetailData.Id == 0)
                    {
                        var listPInfo = new CommonDataOut
                        {
                            StatusMessage = "please Select Report Format",
                            StatusCode = 0
                        };
                        return listPInfo;
                    }
                }
                // ViewMode is set here, after the helpers have filled the detail, because they set
                // ReportType but not ViewMode. A null configuration value converts to false and
                // gives Screen.
                bool showReportInPDF = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("sCommon.IsShowReportInPDF"));
                
                if (showReportInPDF)
                    ReportDetailData.ViewMode = "PDF";
                else
                    ReportDetailData.ViewMode = "Screen";
                // The detail is rendered by CommonFunction, with the report id it already holds
                // passed as a separate argument.
                string strReport = await commonFunction.GetReportDetail(ReportDetailData, ReportDetailData.Id);

                // A null or empty report string sends Data as null with "Error On Loading".
                // Otherwise the string is JSON-serialized, which adds surrounding quotes, and then
                // passed through EncryptAPIData_unicode.
                CommonDataOut listReportOut = new CommonDataOut
                {
                    Data = !string.IsNullOrEmpty(strReport) ? Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(strReport)) : null,
                    StatusMessage = !string.IsNullOrEmpty(strReport) ? "Success" : "Error On Loading",

                    StatusCode = !string.IsNullOrEmpty(strReport) ? 1 : 0

                };

                return listReportOut;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                CommonDataOut listErrorDataOut = new CommonDataOut
                {
                    StatusCode = 0,
                    StatusMessage = "Please try again"
                };
                return listErrorDataOut;
            }
        } 
        /// <summary>
        ///  GetHealthCardReportDetail
        /// </summary>
        /// <returns></returns>
        private async Task GetHealthCardReportDetail(ReportDetail reportDetailData1, string Code, string EmployeeId, int flg, string SetupId)
        {
            // Fills the caller's ReportDetail in place for the full health-card dataset. The
            // report id comes from GetReportId2(flg), and the single stored-procedure entry takes
            // its parameters from TestListingDB.GetParameters, built from the employee id, flag
            // and setup id.
            reportDetailData1.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            reportDetailData1.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            // ViewReport reads this Id afterwards; a 0 here is what produces its "please Select
            // Report Format" reply.
            reportDetailData1.Id=await _TestListingDB.GetReportId2(flg);
            reportDetailData1.DataSetName = "HealthCardFull";
            // Together with DataSetName and DataSetType, these entries describe the one data
            // source CommonFunction.GetReportDetail receives: the bracketed procedure name, the
            // table name and the typed HealthCardFull dataset.
            ReportSProcData.Name = "[sExamination].[pRptFullHealthCardGet]";
            ReportSProcData.TableName = "pRptFullHealthCardGet";
            reportDetailData1.DataSetType = typeof(HealthCardFull);
            reportDetailData1.ReportOrientation = ReportOrientation.Portrait;
            // ViewReport passes an empty Code, so CustomFileName is empty on that path.
            reportDetailData1.CustomFileName = Code;
            ReportSProcData.Parameters = await _TestListingDB.GetParameters(EmployeeId, flg, SetupId);
            reportDetailData1.SProc.Add(ReportSProcData);
            reportDetailData1.ReportType = ReportType.PDF;
            reportDetailData1.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        // Fills ReportDetail in place for the pathology list. The id comes from GetReportId, and
        // the parameters come from GetParameters, which calls GetReportId again, so the report-id
        // lookup runs twice for one report.
        private async Task GetReportDetail(ReportDetail reportDetailData, string ExaminationDate, string ParticipantCode) {
            reportDetailData.Id = await GetReportId();
            reportDetailData.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            // SProc is replaced rather than appended to, so the detail ends up with exactly the
            // one procedure added below.
            reportDetailData.SProc = new List<ReportSProc>();
            ReportSProc ReportSProcData = new ReportSProc();
            reportDetailData.DataSetName = "PathologyList";
            ReportSProcData.Name = "[sExamination].[pRptPathology]";
            ReportSProcData.TableName = "pRptPathology";
            ReportSProcData.Parameters = await GetParameters(ExaminationDate, ParticipantCode);
            reportDetailData.SProc.Add(ReportSProcData);
            reportDetailData.DataSetType = typeof(PathologyList);
            reportDetailData.ReportType = ReportType.PDF;
            reportDetailData.ReportOrientation = ReportOrientation.Portrait;
            reportDetailData.PrintedBy = SecuritySession.UserProfile.UserId;
        }
        // Builds the fixed parameter list for the pathology procedure. Only the report id, store
        // location, participant code, organisation, location and examination date vary; the filter
        // ids are 0, the two builder values are empty and the age range is 0 to 100. Every entry
        // is typed DbType.String except the two dates.
        private async Task<List<ReportParameter>> GetParameters(string ExaminationDate, string ParticipantCode)
        {
            List<ReportParameter> ReportParameterDataList = new List<ReportParameter>();
            ReportParameter ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rReportId";
            // A second, independent GetReportId call; the int it returns is stored under a String
            // type.
            ReportParameterData.Value =await GetReportId();
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStoreLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.StoreLocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeCode";
            ReportParameterData.Value = ParticipantCode;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rParticipantTypeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rCaseCauseId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFunctionId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentGroupId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDepartmentId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rGradeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rDesignationId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rJobTitleId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rEmployeeTypeId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rCompanyId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rContractorId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rGenderId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rStatusId";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rAgeFrom";
            ReportParameterData.Value = 0;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rAgeTo";
            // Together with AgeFrom 0, this sets the age filter to span 0 to 100.
            ReportParameterData.Value = 100;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            // Organisation and location come from the session profile, not from the request body.
            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rOrgId";
            ReportParameterData.Value = SecuritySession.UserProfile.OrgId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rLocationId";
            ReportParameterData.Value = SecuritySession.UserProfile.LocationId;
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rBuilder1";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rBuilder2";
            ReportParameterData.Value = "";
            ReportParameterData.Type = DbType.String;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rFromDate";
            // From and To both take ExaminationDate, so the report covers that single date. The
            // value stays the raw request string, typed as DateTime.
            ReportParameterData.Value = ExaminationDate;
            ReportParameterData.Type = DbType.DateTime;
            ReportParameterDataList.Add(ReportParameterData);

            ReportParameterData = new ReportParameter();
            ReportParameterData.Name = "@rToDate";
            ReportParameterData.Value = ExaminationDate;
            ReportParameterData.Type = DbType.DateTime;
            ReportParameterDataList.Add(ReportParameterData);

            return ReportParameterDataList;
        }
        // Resolves the pathology report id. TestListingDB.GetReportId is asked for the format
        // group of report type 10128, and only a positive group id leads to a CommonFunction
        // lookup keyed by group, location and store location.
        private async Task<int> GetReportId() {
            int intResult = 0;
            short Reporttype = 10128;
            short liststr =await _TestListingDB.GetReportId(Reporttype);
            ReportFormatGroupMaster formatGroupDetail;
            formatGroupDetail = new ReportFormatGroupMaster();
            // int.Parse on the ToString form converts the profile values to int and throws for
            // anything that is not an integer.
            formatGroupDetail.LocationId = int.Parse(SecuritySession.UserProfile.LocationId.ToString());
            formatGroupDetail.StoreLocationId = int.Parse(SecuritySession.UserProfile.StoreLocationId.ToString());
            // For example, a group id of 3 sets ReportFormatGroupId to 3, and the result then
            // comes from CommonFunction.GetReportId. A group id of 0 skips that lookup, and the
            // method returns 10128 itself.
            formatGroupDetail.ReportFormatGroupId = liststr > 0 ? liststr : Reporttype;
            if (liststr > 0)
            {
                intResult = await commonFunction.GetReportId(ReportFormatGroupMasterData: formatGroupDetail);
            }
            else
            {
                intResult = Reporttype;
            }
      
            return intResult;
        }
        #endregion

    }

    #endregion

}
