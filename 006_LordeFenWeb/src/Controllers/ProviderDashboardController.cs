/*
 * Exposes versioned POST endpoints that read a JSON body straight from the request stream, pass
 * the parsed values to a ProviderDashboardDB that is built fresh on each access, and return the
 * serialized result encrypted inside a CommonDataOut envelope. CounterGet takes an OrgId and
 * SetupGroupId dictionary and picks its own status. The four sector-style actions all pass a
 * ProviderSectorIn to GetSectorwiseHealthIndexList, differ only by the integer selector 1 to 4,
 * and copy that call's status code and message through. Every action catches exceptions, logs them
 * through Serilog and still returns an envelope instead of letting the error escape.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.DataProtection.KeyManagement;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support;
using LordeFen.Core.Business.Support.HealthCheckupBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Business.Support;
using LordeFen.Infrastructure.Business.Support.HealthCheckupDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text.Encodings.Web;
using System.Xml.XPath;
using System.Threading.Tasks;
using System.Net.Http;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Serilog;
using SectorList = LordeFen.Core.Business.Support.HealthCheckupBE.SectorList;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Every action requires a bearer token and is routed as
    /// api/v{version}/ProviderDashboard/{action} with version 1.0; DecryptAPIRequest is applied
    /// with its arguments as given.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProviderDashboardController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IHttpContextAccessor _context;
        private readonly IOptions<AppSettings> appSetting;
        private readonly IConfiguration configuration;

        /// <summary>
        /// These are static, so each controller construction overwrites the values seen by every
        /// instance. Both come from the appSettings configuration section and are null when the
        /// keys are absent.
        /// </summary>
        public static string StorageConnection { get; private set; }
        public static string DocumentPath { get; private set; }
       
        /// <summary>
        /// Expression-bodied, so each read builds a new clConn over the same connection options.
        /// </summary>
        private clConn clConnObj => new clConn(_strConnectionString);

        public ProviderDashboardController(IOptions<ConnectionStrings> strConnectionString,
                       IHttpContextAccessor context, IConfiguration Configuration, IOptions<AppSettings> _appSetting
                       )
        {
            this._strConnectionString = strConnectionString;
            _context = context;
            this.appSetting = _appSetting;
            this.configuration = Configuration;

            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        /// <summary>
        /// Each access creates a new ProviderDashboardDB, so no state is shared between calls or
        /// between requests.
        /// </summary>
        public ProviderDashboardDB ProviderDBObject => new ProviderDashboardDB(this._strConnectionString,appSetting);

        [HttpPost]
        public async Task<CommonDataOut> CounterGet()
        {
            try
            {
                Dictionary<string, string> jsonSeri;
                // The body is read by hand instead of through model binding. Disposing the reader
                // also disposes Request.Body, so the body cannot be read a second time later in
                // the request.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string data = await sr.ReadToEndAsync();

                    jsonSeri = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
                }
                // Indexing throws KeyNotFoundException when either key is missing. An empty body
                // deserializes to null, so indexing throws then as well. Both cases land in the
                // catch and produce the exception envelope.
                string OrgId = jsonSeri["OrgId"];
                string SetupGroupId = jsonSeri["SetupGroupId"];
                // An empty OrgId skips the database call and falls through to the Please try again
                // response rather than a no-rows response. SetupGroupId is parsed only here, so a
                // non-numeric value throws FormatException. For example,
                // {"OrgId":"12","SetupGroupId":"3"} calls ProviderDashboardGet(12, 3).
                if (!string.IsNullOrEmpty(OrgId))
                {
                    var Result = await ProviderDBObject.ProviderDashboardGet(int.Parse(OrgId), int.Parse(SetupGroupId));
                    if (Result != null)
                    {
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result)),
                            StatusCode = (int)RequestStatus.success,
                            StatusMessage = $"Success",
                        };
                    }
                    else
                    {
                        // A null result is reported as norows. Its data is the encrypted JSON for
                        // an empty string, so clients still receive a Data value to decrypt.
                        return new CommonDataOut
                        {
                            Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                            StatusCode = (int)RequestStatus.norows,
                            StatusMessage = $"No record found",
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut
            {
                Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject("")),
                StatusCode = (int)RequestStatus.exception,
                StatusMessage = $"Please try again"
            };
        }

        [HttpPost]
        public async Task<CommonDataOut> SectorwiseEmpCount()
        {
            // Starts as an empty envelope, so an exception returns whatever fields were set before
            // it. If the read or the query throws, that means status code 0 and null Data.
            CommonDataOut commonDataOutObj = new CommonDataOut();
            SectorList sectorlist = new SectorList();
            ProviderSectorIn SectorIn = new ProviderSectorIn();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();
                    
                    SectorIn = JsonConvert.DeserializeObject<ProviderSectorIn>(data.ToString());
                }

                // Selector 1 is passed here. VerticalwiseCount, LocationwiseCount and
                // ProviderEmployeewise pass 2, 3 and 4 with the same input shape, so only this
                // number distinguishes the four groupings.
                sectorlist = await ProviderDBObject.GetSectorwiseHealthIndexList(SectorIn, 1);

                // Status and message are taken from the returned list object itself, and the whole
                // object, those fields included, is serialized into Data.
                commonDataOutObj.StatusCode = sectorlist.StatusCode;
                commonDataOutObj.StatusMessage = sectorlist.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectorlist));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> VerticalwiseCount()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            SectorList sectorlist = new SectorList();
            ProviderSectorIn SectorIn = new ProviderSectorIn();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    SectorIn = JsonConvert.DeserializeObject<ProviderSectorIn>(data.ToString());
                }

                // Same flow as SectorwiseEmpCount, with selector 2.
                sectorlist = await ProviderDBObject.GetSectorwiseHealthIndexList(SectorIn, 2);

                commonDataOutObj.StatusCode = sectorlist.StatusCode;
                commonDataOutObj.StatusMessage = sectorlist.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectorlist));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
        [HttpPost]
        public async Task<CommonDataOut> LocationwiseCount()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            SectorList sectorlist = new SectorList();
            ProviderSectorIn SectorIn = new ProviderSectorIn();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    SectorIn = JsonConvert.DeserializeObject<ProviderSectorIn>(data.ToString());
                }

                // Same flow as SectorwiseEmpCount, with selector 3.
                sectorlist = await ProviderDBObject.GetSectorwiseHealthIndexList(SectorIn, 3);

                commonDataOutObj.StatusCode = sectorlist.StatusCode;
                commonDataOutObj.StatusMessage = sectorlist.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectorlist));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> ProviderEmployeewise()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            SectorList sectorlist = new SectorList();
            ProviderSectorIn SectorIn = new ProviderSectorIn();

            try
            {
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string data = await reader.ReadToEndAsync();

                    SectorIn = JsonConvert.DeserializeObject<ProviderSectorIn>(data.ToString());
                }

                // Same flow as SectorwiseEmpCount, with selector 4.
                sectorlist = await ProviderDBObject.GetSectorwiseHealthIndexList(SectorIn, 4);

                commonDataOutObj.StatusCode = sectorlist.StatusCode;
                commonDataOutObj.StatusMessage = sectorlist.StatusMessage;
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(sectorlist));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }
    }
}
