/*
 * Exposes consultation-dashboard lookups to authenticated callers: sub-locations, departments, a
 * consultation search and an export dataset. Each action reads the whole request body as JSON into
 * a criteria object. It then calls a fresh ConsultationDashboardDB on the tenant connection string
 * fixed in the constructor. The result is serialized and encrypted into CommonDataOut.Data. Any
 * exception is logged and turned into status 0 with "Please try again", so a caller cannot tell an
 * error from some empty results by status code alone.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using CommonDataOut = LordeFen.Core.Business.ClinicalInformationBE.CommonDataOut;

namespace LordeFen.Web.Controllers
{
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2,5,4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ConsultationDashboardController : ControllerBase
    {
        private readonly Microsoft.Extensions.Options.IOptions<Core.ConnectionStrings> strConnectionString;
        private readonly Microsoft.Extensions.Options.IOptions<Core.AppSettings> appSettingsProperties;

        private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
        private readonly ICache Cache;

        /// <summary>
        /// The injected connection-string options are not the ones used; the tenant string is
        /// derived from the OrgId header instead.
        /// </summary>
        public ConsultationDashboardController(IOptions<Core.ConnectionStrings> _strConnectionString,
                                           IWebHostEnvironment webHostEnvironment,
                                           IHttpContextAccessor context,
                                           IConfiguration configuration,
                                           IOptions<Core.AppSettings> _appSettingsProperties,
                                           ICache cache)
        {
            _Configuration = configuration;
            // int.Parse throws when the OrgId header is missing or not numeric, so such a request
            // fails while the controller is being built, before any action's catch block can run.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
            Cache = cache;
        }



        /// <summary>
        /// Each read creates a new ConsultationDashboardDB, so nothing is shared between calls
        /// within one action.
        /// </summary>
        public ConsultationDashboardDB consultationDashboardService
        {
            get
            {
                return new ConsultationDashboardDB(this.strConnectionString);
            }
        }


        [HttpPost]
        public async Task<CommonDataOut> GetSubLocationList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                OPDDashboard entityObj = new OPDDashboard();

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    entityObj = JsonConvert.DeserializeObject<OPDDashboard>(body.ToString());
                }

                // SubLocations.Count is read without a null check; if the service returned null,
                // the resulting exception lands in the catch and gives status 0.
                var SubLocations = await consultationDashboardService.SubLocationList(entityObj);

                // Data is filled even for an empty list, so the client receives an encrypted empty
                // array together with status 0.
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SubLocations));
                commonDataOutObj.StatusCode = SubLocations.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = SubLocations.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return commonDataOutObj;
        }


        [HttpPost]
        public async Task<CommonDataOut> GetDepartmentList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                CriteriaGroup entityObj;

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    entityObj = JsonConvert.DeserializeObject<CriteriaGroup>(body.ToString());
                }

                var SubLocations = await consultationDashboardService.LoadDepartment(entityObj);

                // Unlike GetSubLocationList, an empty department list leaves Data null rather than
                // sending an encrypted empty array.
                commonDataOutObj.Data = SubLocations.Count > 0 ? LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(SubLocations)) : null;
                commonDataOutObj.StatusCode = SubLocations.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = SubLocations.Count > 0 ? "Success" : "No record found!!!";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetConsultationSearchList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                ConsultationDashboard entityObj;

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    entityObj = JsonConvert.DeserializeObject<ConsultationDashboard>(body.ToString());
                }
                // The sub-location ids are flattened to a comma-separated string for the service;
                // for example, [3, 7, 12] becomes "3,7,12", and a null list becomes an empty
                // string.
                string SublocationsIds = string.Join(",", entityObj.SubLocationIds ?? new List<int>());
                var consultationSearchList = await consultationDashboardService.GetConsultationSearchList(entityObj, SublocationsIds);

                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(consultationSearchList));
                // The status is 1 whether or not the search found rows; callers must inspect the
                // decrypted list to detect an empty result.
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj = new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
            }

            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetExportToExcelRecord()
        {
            try
            {
                OPDDashboard entityObj;

                using (var sr = new StreamReader(Request.Body))
                {
                    var body = await sr.ReadToEndAsync();
                    entityObj = JsonConvert.DeserializeObject<OPDDashboard>(body);
                }

                
                // The export comes back as a whole DataSet, and the full DataSet is serialized,
                // not just its first table.
                DataSet response = await consultationDashboardService.ExportButton(entityObj);

                // Only the first table decides success. A null DataSet or an empty first table
                // falls through to the failure response below. A DataSet with no tables throws on
                // Tables[0] and ends there as well.
                if (response != null && response.Tables[0].Rows.Count > 0)
                {
                    // Inside this branch the first table already has rows, so the status is always
                    // 1 with "Success".
                    return new CommonDataOut()
                    {
                        Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(response)),
                        StatusCode = response.Tables[0].Rows.Count > 0 ? 1 : 0,
                        StatusMessage = response.Tables[0].Rows.Count > 0 ? "Success" : "No record found!!!"
                    };
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // The same response covers no rows and an exception, and Data is left unset.
            return new CommonDataOut()
            {

                StatusCode = 0,
                StatusMessage = "Please try again"
            };
        }
    }
}
