/*
 * Exposes versioned, bearer-authenticated POST endpoints for an organisation's test data:
 * parameter and range drop-down lists, searching test results, saving edited results, and moving
 * result data to and from Excel. Each request passes through the DecryptAPIRequest filter first.
 * The action then reads the raw body as JSON into TestRequest objects and calls a TestRequetDB
 * built on a connection string chosen in the constructor from the OrgId header. It returns a
 * CommonDataOut whose Data is the JSON result passed through Common.EncryptAPIData_unicode. Every
 * action catches its own exceptions, logs them through Serilog and answers with a failure status
 * instead of throwing.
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
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System.Data;
using System.Net.Http.Headers;
using System.Text;
using static LordeFen.Core.Common.Common;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [Microsoft.AspNetCore.Authorization.Authorize(AuthenticationSchemes = "Bearer")]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]

    [DecryptAPIRequest(2, 5, 4)]
    public class TestUpdateController : ControllerBase
    {
        /// <summary>
        /// Resolved once per controller instance from the request's OrgId header, so every data
        /// call within a request targets that organisation's connection.
        /// </summary>
        private readonly Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment Environment;
        private readonly IConfiguration _Configuration;

        public TestUpdateController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties)
        {
            _Configuration= configuration;
            // Int32.Parse throws when the OrgId header is missing or not an integer, so
            // construction fails and the action never runs. _Configuration is assigned first
            // because the lookup reads it.
            strConnectionString = Common.GetConnectionStringByOrgId(Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            Environment = webHostEnvironment;
        }

        /// <summary>
        /// Each read of this property builds a fresh TestRequetDB on the stored connection string;
        /// no instance is kept between calls.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.TestRequetDB testRequetDB { get { return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.TestRequetDB(strConnectionString); } }


        [HttpPost]

        public async Task<CommonDataOut> GetParameterList()
        {

            try
            {
                TestRequest testRequetObj;
                // The body is read as a raw string and deserialized with Newtonsoft rather than by
                // model binding. Disposing the reader also disposes the request body stream, so it
                // cannot be read again later in the action.
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    var BodyData = await sr.ReadToEndAsync();
                    var DecodeBodyData = BodyData;
                    testRequetObj = JsonConvert.DeserializeObject<TestRequest>(DecodeBodyData.ToString());
                }
                List<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList> lstTestAttendanceDetail = await testRequetDB.LoadParameterDropDOwnList(testRequetObj);

                // StatusCode is 1 only when at least one row came back. An empty list still
                // returns encrypted Data (the JSON text [] for an empty list) with status 0 and
                // 'No record found!!!'.
                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTestAttendanceDetail)),
                    StatusCode = lstTestAttendanceDetail.Count > 0 ? 1 : 0,
                    StatusMessage = lstTestAttendanceDetail.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so callers get status 0 with no Data and 'Please
            // try again'. Only the message distinguishes this from an empty result.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]

        public async Task<CommonDataOut> GetRangeList()
        {

            try
            {
                TestRequest testRequetObj;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    var BodyData = await sr.ReadToEndAsync();
                    var DecodeBodyData = BodyData;
                    testRequetObj = JsonConvert.DeserializeObject<TestRequest>(DecodeBodyData.ToString());
                }
                // Same read, call and status flow as GetParameterList, differing only in the
                // data-layer call for the range list.
                List<LordeFen.Core.Business.ClinicalInformationBE.DDlRoundDropDownList> lstTestAttendanceDetail = await testRequetDB.LoadRangeDropDOwnList(testRequetObj);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTestAttendanceDetail)),
                    StatusCode = lstTestAttendanceDetail.Count > 0 ? 1 : 0,
                    StatusMessage = lstTestAttendanceDetail.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]

        public async Task<CommonDataOut> GetTestSearchList()
        {

            try
            {
                TestRequest testRequetObj;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    var BodyData = await sr.ReadToEndAsync();
                    var DecodeBodyData = BodyData;
                    testRequetObj = JsonConvert.DeserializeObject<TestRequest>(DecodeBodyData.ToString());
                }
                // The body's ParameterValueText is passed separately as the search value. If the
                // body deserialized to null, this dereference throws and the catch returns the
                // generic failure.
                List<TestRequest> lstTestAttendanceDetail = await testRequetDB.GetTestUpdateDetail(testRequetObj,testRequetObj.ParameterValueText);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTestAttendanceDetail)),
                    StatusCode = lstTestAttendanceDetail.Count > 0 ? 1 : 0,
                    StatusMessage = lstTestAttendanceDetail.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]

        public async Task<CommonDataOut> GetTestSaveRecord()
        {

            try
            {
                List<TestRequest> testRequetObj;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    var BodyData = await sr.ReadToEndAsync();
                    var DecodeBodyData = BodyData;
                    // The body must be a JSON array of TestRequest objects; a single JSON object
                    // fails deserialization and falls to the catch.
                    testRequetObj = JsonConvert.DeserializeObject<List<TestRequest>>(DecodeBodyData.ToString());
                }
                // The returned long alone drives the status: any positive value is success, while
                // zero or a negative value reports 'No record found!!!'. The number itself is
                // encrypted as Data, so 3 is sent as the JSON text 3.
                long lstTestAttendanceDetail = await testRequetDB.UpdateTestRequestDetail(testRequetObj);

                return new CommonDataOut()
                {
                    Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(lstTestAttendanceDetail)),
                    StatusCode = lstTestAttendanceDetail > 0 ? 1 : 0,
                    StatusMessage = lstTestAttendanceDetail > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
        [HttpPost]

        public async Task<CommonDataOut> GetTestExportToExcelRecord()
        {

            try
            {
                System.Data.DataSet dtExcelData = new System.Data.DataSet();
                TestRequest testRequetObj;
                using (StreamReader sr = new StreamReader(Request.Body))

                {
                    var BodyData = await sr.ReadToEndAsync();
                    var DecodeBodyData = BodyData;
                    testRequetObj = JsonConvert.DeserializeObject<TestRequest>(DecodeBodyData);
                }

                string _Title = string.Empty;
                StringBuilder _html = new StringBuilder();

                // TestValue is reused to carry the status filter into the query, and a null Status
                // becomes the literal '- ALL -'.
                if (testRequetObj.Status != null)
                {
                    testRequetObj.TestValue = testRequetObj.Status;
                }
                else
                {
                    testRequetObj.TestValue = "- ALL -";
                }
                // The text value overrides the numeric one when both are set. ParameterValue 7
                // with null text gives "7", and with text "High" gives "High". ParameterValue 0
                // with null text leaves an empty string.
                var ParameterValue = "";
                if (testRequetObj.ParameterValue > 0)
                {
                    ParameterValue = testRequetObj.ParameterValue.ToString();
                }
                if (testRequetObj.ParameterValueText != null)
                {
                    ParameterValue = testRequetObj.ParameterValueText.ToString();
                }
                List<TestRequest> lstTestResultDetail = await testRequetDB.GetTestUpdateDetail(testRequetObj, ParameterValue);

                // A null or empty result skips the table and falls through to the final 'Please
                // try again' response, so an export with no rows reaches the caller as status 0.
                if (lstTestResultDetail != null && lstTestResultDetail.Count > 0)
                {
                    DataTable dtTestRequset = new DataTable();

                    // Column order here is the column order of the exported sheet; the columns
                    // have no declared type.
                    dtTestRequset.Columns.Add("EmployeeCode");
                    dtTestRequset.Columns.Add("EmployeeName");
                    dtTestRequset.Columns.Add("TestName");
                    dtTestRequset.Columns.Add("TestParameter");
                    dtTestRequset.Columns.Add("Result");
                    dtTestRequset.Columns.Add("Remark");

                    foreach (TestRequest tr in lstTestResultDetail)
                    {
                        // ParticipantCode must be non-null or Replace throws, and every 'Â' in it
                        // becomes a space. TestValue here is the value read back from the query
                        // result, not the filter set above.
                        dtTestRequset.Rows.Add(tr.ParticipantCode.Replace("Â", " "),
                            tr.ParticipantName,
                            tr.TestName,
                            tr.ParameterName,
                            tr.TestValue,
                            tr.Remark
                            );
                    }
                    dtExcelData.Tables.Add(dtTestRequset);

                    // Always true here because the list had at least one element and each added
                    // one row, so the conditions below yield 1 and 'Success'.
                    if (dtExcelData.Tables[0].Rows.Count > 0)
                    {
                        return new CommonDataOut()
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dtExcelData)),
                            StatusCode = dtExcelData.Tables[0].Rows.Count > 0 ? 1 : 0,
                            StatusMessage = dtExcelData.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetTestImportFromExcelRecord()
        {
            // Unlike the other actions, failures here use StatusCode -1, and this one object
            // carries the outcome on every path.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<Auditory> lstTestAttendanceDetail = new List<Auditory>();            
            string OrgId = "";
            try
            {
                DataSet ds = new DataSet();
                DataTable dt = new DataTable();

                // Only the first uploaded file is processed. A request with no files leaves dt
                // empty and returns 'File data not found'.
                if (Request.Form.Files.Count > 0)
                {
                    // The target folder is the upload directory combined under the web root.
                    string uploadpath = Common.CommonUploadDirectory();
                    string webrootpath = Environment.WebRootPath;
                    string newPath = Path.Combine(webrootpath, uploadpath);
                    var file = Request.Form.Files[0];
                    string uploadFileName = Path.GetFileName(file.FileName);
                    // A file failing the extension check is neither saved nor read, which also
                    // ends at 'File data not found'.
                    if (Common.ValidateDefaultExtension(uploadFileName))
                    {
                        Common common = new(this.strConnectionString, null);
                        await common.UploadImage(uploadFileName, file, newPath);

                        // The saved file is located again through the name in the
                        // Content-Disposition header. If nothing exists at that path, dt stays
                        // empty and the empty-data response follows.
                        var parsedContentDisposition = ContentDispositionHeaderValue.Parse(file.ContentDisposition);
                        var filename = Path.GetFileName(parsedContentDisposition.FileName.Trim('"'));
                        string path = Path.Combine(newPath, filename);
                        bool exists = System.IO.File.Exists(path);
                        if (exists)
                        {
                            ds = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ReadExcelDataSet(path);

                            // Only the first table of the returned set is used; a first table with
                            // no rows is answered the same way as a missing file.
                            dt = ds.Tables[0];
                        }
                    }
                }
                if (dt.Rows.Count == 0)
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "File data not found";
                    return commonDataOutObj;
                }
                else
                {
                    string strMsg = string.Empty;

                    // dt can only hold rows taken from ds.Tables[0], so ds has a table whenever
                    // this branch is reached; the else path answers -1 with 'File not found'.
                    if (ds.Tables.Count > 0)
                    {
                        // An empty string from the validator means the sheet is accepted. Any
                        // other text is returned as the StatusMessage with status -1.
                        strMsg = LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon.ValidateImportFile(dt);
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "File not found";
                        return commonDataOutObj;
                    }

                    if (strMsg == "")
                    {
                        dt = ds.Tables[0];
                        commonDataOutObj.StatusCode = 1;
                        commonDataOutObj.StatusMessage = "Success";
                        // The accepted sheet goes back to the caller as encrypted JSON of the
                        // DataTable; nothing is written to the database here.
                        commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dt));
                        return commonDataOutObj;
                    }
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = strMsg;
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                // Exceptions end here with -1 and a generic message, including Request.Form
                // throwing when the request is not a form content type.
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading data";
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

    }
}
