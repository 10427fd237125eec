/*
 * Exposes two authenticated POST endpoints that read a JSON object of string values from the
 * request body and query StockIssueCountDB with them. GetStockIssueCountSearchData replaces
 * default (unset) dates with an open range before searching, and FirstAidDropDownChanged looks up
 * by FirstAidId alone. Both actions share one reply shape: an encrypted, JSON-serialized DataSet
 * with status 1, status 0 with "No record found!!!", or status 0 with "Please try again" after any
 * logged exception.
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
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// With the route template, each action is reached as api/v1/StockIssueCount/{action name}, and
    /// every request must carry a Bearer token.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class StockIssueCountController : ControllerBase
    {
        /// <summary>
        /// The only state the controller keeps; each StockIssueCountDB it builds reads its
        /// connection from here.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;

        public StockIssueCountController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Creates a new StockIssueCountDB on each access, so each action call works with its own
        /// instance.
        /// </summary>
        public StockIssueCountDB _StockIssueCountDB
        {
            get
            {
                return new StockIssueCountDB(strConnectionString);
            }
        }

        [HttpPost]
        public async Task<CommonDataOut> GetStockIssueCountSearchData()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                // A missing key makes the indexer throw KeyNotFoundException, and a body of "null"
                // yields a null dictionary; both are caught below and answered with "Please try
                // again".
                Dictionary<string, string> keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                int FirstAidId = Convert.ToInt32(keyValuePairs["FirstAidId"]);
                int FirstAidDetailId = Convert.ToInt32(keyValuePairs["FirstAidDetailId"]);
                DateTime FromDate = Convert.ToDateTime(keyValuePairs["FromDate"]);
                DateTime ToDate = Convert.ToDateTime(keyValuePairs["ToDate"]);
                // A date equal to the default DateTime value counts as "not set", so the search
                // runs from 1 Jan 1900 up to the current time; for example, both dates unset gives
                // 1900-01-01 to now.
                DateTime newFromDate = FromDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? Convert.ToDateTime("01/01/1900") : FromDate;
                DateTime newToDate = ToDate == Convert.ToDateTime("01/01/0001 12:00:00 AM") ? DateTime.Now : ToDate;
                DataSet ds = await _StockIssueCountDB.GetStockIssueCountSearchData(FirstAidId, FirstAidDetailId, newFromDate, newToDate);
                // The success branch runs when CheckDsIsNull returns true; otherwise the caller
                // gets status 0 and no Data.
                if (Common.CheckDsIsNull(ds))
                {
                    // The whole DataSet is serialized to JSON before EncryptAPIData_unicode, so
                    // the client must decrypt Data and then parse it.
                    var encryptData = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    return new CommonDataOut() { Data = encryptData, StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            // Only reached after an exception, because both branches of the try return.
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> FirstAidDropDownChanged()
        {
            try
            {
                string req;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    req = await sr.ReadToEndAsync();
                }
                // Only FirstAidId is read here; any other keys in the body are ignored.
                Dictionary<string, string> keyValuePairs = JsonConvert.DeserializeObject<Dictionary<string, string>>(req);
                int FirstAidId = Convert.ToInt32(keyValuePairs["FirstAidId"]);
                DataSet ds = await _StockIssueCountDB.FirstAidDropDownChanged(FirstAidId);
                if (Common.CheckDsIsNull(ds))
                {
                    var encryptData = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
                    return new CommonDataOut() { Data = encryptData, StatusCode = 1, StatusMessage = "Success" };
                }
                else
                {
                    return new CommonDataOut() { StatusCode = 0, StatusMessage = "No record found!!!" };
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return new CommonDataOut() { StatusCode = 0, StatusMessage = "Please try again" };
        }
    }
}
