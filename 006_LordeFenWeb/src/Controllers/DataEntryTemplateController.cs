/*
 * ASP.NET Core API controller with two POST actions that read data-entry template information from
 * the database chosen for the caller's organization. The constructor picks the connection string
 * from the request's OrgId header. Each action runs one query returning a DataSet, serializes it
 * to JSON, encrypts it with Common.EncryptAPIData_unicode, and sets the status from whether the
 * first table has rows. Any exception is logged and turned into a generic retry response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using System;
using System.Threading.Tasks;
using LordeFen.Portal;
using Microsoft.AspNetCore.Hosting;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using Asp.Versioning;
namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [LordeFen.Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4, 10)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class DataEntryTemplateController : ControllerBase
    {
       
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> appSettingsProperties;

        public DataEntryTemplateController(IOptions<ConnectionStrings> _strConnectionString, IWebHostEnvironment
           webHostEnvironment, IHttpContextAccessor context, 
            IConfiguration configuration, IOptions<AppSettings> _appSettingsProperties, IConfiguration Configuration)
        {
            _Configuration = Configuration;
            // int.Parse throws if the OrgId header is missing or not numeric, so such a request
            // fails while the controller is being built, before any action runs.
            strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;

        }
        /// <summary>
        /// Expression-bodied property, so every access creates a new DB object bound to this
        /// request's connection string.
        /// </summary>
        private DataEntryTemplateDB _DataEntryTemplateDB => new DataEntryTemplateDB(strConnectionString);
        private clConn clConnObj => new clConn(this.strConnectionString);
        public OPDDB OPDServiceObj => new OPDDB(this.strConnectionString);

        [HttpPost]
        public async Task<CommonDataOut> BindDataEntryTemplateDetails(DataEntryTemplate dataEntryTemplate)
        {
            try
            {
                var ds = _DataEntryTemplateDB.BindDataEntryTemplateDetails(dataEntryTemplate);

                // A DataSet with no tables makes Tables[0] throw, which the catch below handles.
                // An empty first table still returns the encrypted data, but with StatusCode 0.
                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            // Reached only after an exception, so Data is left unset.
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetPermitVertigoOPDDaysLimitCheckInformation(DataEntryTemplate dataEntryTemplate)
        {
            try
            {
                // Same query-serialize-encrypt pattern and status rules as
                // BindDataEntryTemplateDetails, against a different DB call.
                var ds = _DataEntryTemplateDB.GetPermitVertigoOPDDaysLimitCheckInformation(dataEntryTemplate);

                return new CommonDataOut
                {
                    Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(ds)),
                    StatusCode = ds.Tables[0].Rows.Count > 0 ? 1 : 0,
                    StatusMessage = ds.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                };
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

    }
}
