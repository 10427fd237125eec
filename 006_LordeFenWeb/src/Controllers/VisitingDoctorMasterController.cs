/*
 * Serves the visiting-doctor master records over HTTP POST. Each action deserializes the raw body
 * into a VisitingDoctor and calls a VisitingDoctorMasterDB built from connection options chosen by
 * the OrgId request header. The resulting status and serialized data are copied into a
 * CommonDataOut. Unlike the scheduling controller, the organisation here comes only from the
 * header and never from the session profile. Exceptions are logged and swallowed: the list and
 * create actions then return default fields, while delete always returns its detail object
 * encrypted.
 */
using LordeFen.SessionHelper;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.FrontOfficeBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// This section describes controller.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class VisitingDoctorMasterController : ControllerBase
    {
        #region Variable Decleration
        /// <summary>
        /// Resolved once per controller instance from the OrgId header. Every read of
        /// VisitingDoctorMasterClient builds a new data-access object from these options and
        /// appSettingsProperties.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IOptions<AppSettings> appSettingsProperties;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        #endregion

        #region Properties
        public VisitingDoctorMasterDB VisitingDoctorMasterClient
        {
            get
            {
                return (new VisitingDoctorMasterDB(strConnectionString, appSettingsProperties));
            }
        }
        #endregion
        #region Initialization
        public VisitingDoctorMasterController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IHttpContextAccessor context, IConfiguration configuration)
        {
            this._context = context;
            this._Configuration = configuration;
            // Requires an integer OrgId header. int.Parse throws when the header is missing or not
            // numeric, so "7" selects organisation 7, while an absent header stops the controller
            // from being created before any action runs.
            strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            appSettingsProperties = _appSettingsProperties;
        }
        #endregion
        [HttpPost]
        public async Task<CommonDataOut> GetVisitingDoctorList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorMasterList visitingDoctorMasterListObj = new VisitingDoctorMasterList();
            try
            {
                VisitingDoctor visitingDoctorObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    // An empty body deserializes to null, and that null is passed straight to the
                    // data layer.
                    visitingDoctorObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctor>(content.ToString());
                }
                visitingDoctorMasterListObj = await VisitingDoctorMasterClient.GetVisitingDoctorList(visitingDoctorObj);
                commonDataOutObj.StatusCode = visitingDoctorMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = visitingDoctorMasterListObj.StatusMessage;
                // Data holds only the list part of the result, and the status is carried in the
                // separate response fields.
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(visitingDoctorMasterListObj.VisitingDoctorMasterListOut);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> GetVisitingDoctorListById()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorMasterList visitingDoctorMasterListObj = new VisitingDoctorMasterList();
            try
            {
                VisitingDoctor visitingDoctorObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    visitingDoctorObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctor>(content.ToString());
                }
                // Uses the same request shape as the full list, so the lookup key is whichever Id
                // the posted VisitingDoctor carries.
                visitingDoctorMasterListObj = await VisitingDoctorMasterClient.GetVisitingDoctorListById(visitingDoctorObj);
                commonDataOutObj.StatusCode = visitingDoctorMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = visitingDoctorMasterListObj.StatusMessage;
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(visitingDoctorMasterListObj.VisitingDoctorMasterListOut);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> CreateDoctorVisitingMaster()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorMasterList visitingDoctorMasterListObj = new VisitingDoctorMasterList();
            try
            {
                VisitingDoctor visitingDoctorObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    visitingDoctorObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctor>(content.ToString());
                }
                // The posted entity goes to CreateVisitingDoctor unchanged. The response is built
                // the same way as in the list actions, with only VisitingDoctorMasterListOut
                // serialized.
                visitingDoctorMasterListObj = await VisitingDoctorMasterClient.CreateVisitingDoctor(visitingDoctorObj);
                commonDataOutObj.StatusCode = visitingDoctorMasterListObj.StatusCode;
                commonDataOutObj.StatusMessage = visitingDoctorMasterListObj.StatusMessage;
                commonDataOutObj.Data = Newtonsoft.Json.JsonConvert.SerializeObject(visitingDoctorMasterListObj.VisitingDoctorMasterListOut);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return commonDataOutObj;
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteVisitingDoctorMaster()
        {
            Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            VisitingDoctorOtherDetailList VistingDoctorOtherDetailObj = new VisitingDoctorOtherDetailList();

            try
            {
                VisitingDoctor visitingDoctorObj;
                using (var sr = new StreamReader(Request.Body))
                {
                    var content = await sr.ReadToEndAsync();
                    visitingDoctorObj = Newtonsoft.Json.JsonConvert.DeserializeObject<VisitingDoctor>(content.ToString());
                }
                // Id is cast to int and orgId to short before the call, so both values must fit
                // those ranges. The organisation passed here is the one in the body, while the
                // connection itself was chosen by the header.
                VistingDoctorOtherDetailObj = await VisitingDoctorMasterClient.DeleteRecord((int)visitingDoctorObj.Id, (short)visitingDoctorObj.orgId);
                keyValuePairs.Add("Result", VistingDoctorOtherDetailObj.StatusCode.ToString());
                commonDataOutObj.StatusCode = VistingDoctorOtherDetailObj.StatusCode;
                commonDataOutObj.StatusMessage = VistingDoctorOtherDetailObj.StatusMessage;
                commonDataOutObj.Data = JsonConvert.SerializeObject(VistingDoctorOtherDetailObj);

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // The response is built here, outside the try block, so this line runs even after an
            // exception. Data is the detail object serialized and then encrypted. If the delete
            // call never returned, that object is the empty one created above, and the status
            // fields keep their defaults.
            return new CommonDataOut { Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(VistingDoctorOtherDetailObj)), StatusCode = commonDataOutObj.StatusCode, StatusMessage = commonDataOutObj.StatusMessage };
        }
    }
}
