/*
 * Serves an OPD cost-wise report through versioned POST actions that require bearer authentication
 * and request decryption. The constructor picks the organisation's connection strings, and each
 * action gets a new OPDCostWiseReportDB built from them. An action reads the JSON body where it
 * needs one, calls the data layer, then serializes the result with Newtonsoft.Json and encrypts it
 * into a CommonDataOut. StatusCode 1 means rows were found; 0 covers both empty results and
 * exceptions, which are logged through Serilog and answered with "Please try again". The search
 * action adjusts dates, store and location before its three queries, while the download action
 * sends the request on unchanged.
 */
using System.Data;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.FrontOfficeBE;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Newtonsoft.Json;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route puts the method name in the URL, so the download action is reached at
    /// api/v1/OPDCostWiseReport/btnDownload_Click.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class OPDCostWiseReportController : ControllerBase
    {
        /// <summary>
        /// Chosen once per request in the constructor; every data-layer object this controller
        /// builds shares these connection strings.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Each read returns a new instance, so the search action's three queries each run on a
        /// separate OPDCostWiseReportDB that shares only the connection strings.
        /// </summary>
        public LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OPDCostWiseReportDB _OPDCostWiseReportDB
        {
            get
            {
                return new LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA.OPDCostWiseReportDB(strConnectionString);
            }
        }
        public OPDCostWiseReportController(IOptions<ConnectionStrings> _strConnectionString
                                            , IOptions<AppSettings> options
                                            , IWebHostEnvironment webHostEnvironment
                                            , IHttpContextAccessor context
                                            , IConfiguration configuration)
        {
            _Configuration = configuration;

            // The signed-in user's organisation comes first. The OrgId header is used only when
            // there is no profile, and a missing or non-numeric header makes Int32.Parse throw
            // here, before any action runs.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(LordeFen.SessionHelper.SecuritySession.UserProfile?.OrgId ?? Int32.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);            
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadRoundDropDownLists()
        {
            try
            {
                // The list is encrypted even when it is empty, so the client still receives an
                // encrypted "[]", with StatusCode 0.
                List<CommonIDTitle<int, string>> results = await _OPDCostWiseReportDB.LoadStoreLocationDropDownList();
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(results)),
                    StatusCode = results.Count > 0 ? 1 : 0,
                    StatusMessage = results.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            // Reached only after an exception has been logged.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> LoadOPDCostWiseReportSearchList()
        {
            try
            {
                OPDCostWiseReport tOPDCostWiseReport;
                List<OPDCostWiseReport> results = new List<OPDCostWiseReport>();
                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    // A body of "null" deserializes to null, and the next statement then throws,
                    // which ends in the "Please try again" reply.
                    tOPDCostWiseReport = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPDCostWiseReport>(reqeustJJSONString.ToString());
                }

                // A date equal to 01/01/0001, the value an unset DateTime holds, is replaced by
                // 1900-01-01. For example, an omitted FromDate reaches the query as 1900-01-01,
                // while any other value passes through Convert.ToDateTime unchanged.
                tOPDCostWiseReport.FromDate = tOPDCostWiseReport.FromDate == Convert.ToDateTime("01/01/0001") ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(tOPDCostWiseReport.FromDate);
                tOPDCostWiseReport.ToDate = tOPDCostWiseReport.ToDate == Convert.ToDateTime("01/01/0001") ? Convert.ToDateTime("1900-01-01") : Convert.ToDateTime(tOPDCostWiseReport.ToDate);

                // Zero or negative store ids, such as -3, are sent as 0.
                tOPDCostWiseReport.StoreLocationId = tOPDCostWiseReport.StoreLocationId > 0 ? tOPDCostWiseReport.StoreLocationId : 0;
                // The location always comes from the session profile and overrides whatever the
                // client posted. A missing profile throws here and is reported as "Please try
                // again".
                tOPDCostWiseReport.LocationId = (long)LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;

                DataSet ds = new DataSet();

                // Copy gives a table that belongs to no DataSet, because Tables.Add throws for a
                // table already owned by another set.
                DataTable dtLoadDepartmentTests = (await _OPDCostWiseReportDB.LoadOPDCostWiseReportSearchList(tOPDCostWiseReport)).Copy();
                // Table names must be distinct within the DataSet, and they become the keys under
                // which each table appears in the serialized JSON.
                dtLoadDepartmentTests.TableName = "LoadOPDCostWiseReportSearchList";
                ds.Tables.Add(dtLoadDepartmentTests);

                DataTable dt = (await _OPDCostWiseReportDB.LoadCostAndCount(tOPDCostWiseReport)).Copy();
                dt.TableName = "LoadCostAndCount";
                ds.Tables.Add(dt);

                DataTable dt1 = (await _OPDCostWiseReportDB.LoadtoalCostAndCountSummary(tOPDCostWiseReport)).Copy();
                dt1.TableName = "LoadtoalCostAndCountSummary";
                ds.Tables.Add(dt1);
                

                // Success needs rows in all three tables. If any one of them is empty, the client
                // gets "No record found!!!" and no data.
                if (ds.Tables.Count > 0 && (ds.Tables[0].Rows.Count > 0 && ds.Tables[1].Rows.Count > 0 && ds.Tables[2].Rows.Count > 0))
                {
                    return new CommonDataOut
                    {
                        Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds)),
                        StatusCode = 1,
                        StatusMessage = "Success"
                    };
                }
                else
                {
                    return new CommonDataOut { StatusCode = 0, StatusMessage = "No record found!!!" };
                }
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> btnDownload_Click()
        {
            try
            {
                OPDCostWiseReport tOPDCostWiseReport;
               
                using (StreamReader? sr = new StreamReader(Request.Body))
                {
                    var requestBody = await sr.ReadToEndAsync();
                    string reqeustJJSONString = requestBody;
                    tOPDCostWiseReport = JsonConvert.DeserializeObject<LordeFen.Core.Business.ClinicalInformationBE.OPDCostWiseReport>(reqeustJJSONString.ToString());
                }

                // Unlike the search action, this passes the request to the data layer with no
                // date, store or location adjustment.
                DataTable dt = await _OPDCostWiseReportDB.btnDownload_Click(tOPDCostWiseReport);

                Dictionary<string, object> testResults = new Dictionary<string, object>();
                // Column names are sent separately, in table order, because a table with no rows
                // serializes to an empty array and would carry no headers.
                List<string> Columns = new List<string>();
                foreach (DataColumn dr in dt.Columns)
                {
                   
                    Columns.Add(dr.ColumnName);
                }

                testResults.Add("Result", dt);
                testResults.Add("ColumnName", Columns);

                // StatusCode follows the row count, but the encrypted Result and ColumnName are
                // returned even when there are no rows.
                return new CommonDataOut
                {
                    Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(testResults)),
                    StatusCode = dt.Rows.Count > 0 ? 1 : 0,
                    StatusMessage = dt.Rows.Count > 0 ? "Success" : "No record found!!!",
                };
            }
            catch (Exception ex) { Serilog.Log.Error(ex, ex.Message); }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
