/*
 * Exposes authenticated POST endpoints to save, list, read and delete travel requests, plus
 * lookups for employee vaccination details and employee search. The constructor picks a
 * per-organization connection string, taken either from an OrgId request header or from the
 * session user's profile. Every action then reaches the database through a TravelRequestDA built
 * from that choice. Each action reads the raw body, deserializes it with Newtonsoft.Json into a
 * request type and calls one data-access method. It returns a CommonDataOut whose Data is the
 * result JSON passed through Common.EncryptAPIData_unicode, with StatusCode 1 or 0. Exceptions are
 * logged with Serilog and answered with "Please try again".
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.AspNetCore.Mvc;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Portal.Portal.Entity;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LordeFen.Infrastructure.Business.Support.TravalManagement;
using LordeFen.Core.Business.Support.TravelManagement;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using LordeFen.Core.Common;
using Microsoft.Extensions.Configuration;
using LordeFen.SessionHelper;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Microsoft.Extensions.Primitives;
using System.Data;
using CommonDataOut = LordeFen.Portal.Portal.Entity.CommonDataOut;

namespace LordeFen.Web.Controllers.TravelManangement
{
    /// <summary>
    /// Actions are reached at api/v{version}/TravelRequest/{method name}, with the version bound to
    /// 1.0. Each one requires a Bearer-scheme token.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest]
    public class TravelRequestController : ControllerBase
    {
        private readonly IOptions<ConnectionStrings> _strConnectionString;
        private readonly IOptions<AppSettings> _appSettingsProperties;
        private readonly IWebHostEnvironment _webHostEnvironment;
        private readonly IConfiguration _configuration;
        public IHttpContextAccessor _accessor;
        private readonly IHttpContextAccessor _context;
        private readonly string StorageConnection;
        /// <summary>
        /// Holds the organization id that chose the connection string. The constructor sets it,
        /// from the header or from the session profile.
        /// </summary>
        public int cOrgId;
        /// <summary>
        /// Because the property is static, every controller instance shares it, and each
        /// construction overwrites it with the appSettings:DocumentPath configuration value.
        /// </summary>
        public static string DocumentPath { get; private set; }
        #region Constructor

        /// <summary>
        /// The constructor runs once per request, so the connection string can differ between
        /// requests according to the header or the session.
        /// </summary>
        public TravelRequestController(IOptions<ConnectionStrings> strConnectionString, IWebHostEnvironment webHostEnvironment,
            IHttpContextAccessor context, IHttpContextAccessor accessor, IConfiguration configuration, IOptions<AppSettings> appSettingsProperties)
        {
            _strConnectionString = strConnectionString;
            _appSettingsProperties = appSettingsProperties;
            _webHostEnvironment = webHostEnvironment;
            _configuration = configuration;
            _context = context;
            _accessor = accessor;
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
            // The header branch is taken only when OrgId is non-empty and SecuritySession has no
            // profile. With a header of OrgId=12 and no profile, org 12's connection string is
            // used. With the same header and a profile whose OrgId is 5, org 5's connection string
            // is used.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // int.Parse throws on a non-numeric header. Because this runs during construction,
                // outside any action's try block, the action never runs and no CommonDataOut is
                // produced.
                _strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _configuration);
                this.cOrgId = int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                // This branch reads SecuritySession.UserProfile.OrgId, so it depends on a session
                // profile being present whenever the header is empty.
                _strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _configuration);
                this.cOrgId = SecuritySession.UserProfile.OrgId;
            }
        }

        #endregion
        #region Variables
        /// <summary>
        /// Builds a new data-access object on every read, using the connection string the
        /// constructor chose, so it gives correct results only after construction has finished.
        /// </summary>
        public TravelRequestDA _travelRequestDA { get { return new TravelRequestDA(_strConnectionString); } }
        #endregion
        #region Methods
        [HttpPost]
        public async Task<CommonDataOut> AddOrUpdateTravelRequest()
        {
            string contentPath = string.Empty;
            try
            {
                int returnValue = 0;
                TravelRequest objTrav = null;
                string htmldata = string.Empty;
                // Disposing the reader also disposes Request.Body, so each action consumes the
                // body exactly once.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync();
                    objTrav = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequest>(htmldata.ToString());
                }
                // The data layer's integer result is the only success signal here.
                int s = await _travelRequestDA.AddOrUpdateTravelRequest(objTrav);
                returnValue = s;
                // StatusCode is 1 with "Record saved successfully" only for a positive result; 0
                // or a negative value gives 0 with "Couldn't save record". The number itself is
                // encrypted into Data. For example, 42 becomes the JSON text 42 before encryption.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnValue)), StatusCode = returnValue > 0 ? 1 : 0, StatusMessage = returnValue > 0 ? "Record saved successfully" : "Couldn't save record" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> UpdateTravelRequestAcknowledment()
        {
            string contentPath = string.Empty;
            try
            {
                int returnValue = 0;
                TravelRequestAcknowledment objTrav = null;
                string htmldata = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync();
                    // The acknowledgement, declaration and vaccine-and-medicine updates all
                    // deserialize the same TravelRequestAcknowledment payload and differ only in
                    // the data-access method they call.
                    objTrav = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestAcknowledment>(htmldata.ToString());
                }
                int s = await _travelRequestDA.UpdateTravelRequestAcknowledment(objTrav);
                returnValue = s;
                // The status rule matches AddOrUpdateTravelRequest: a positive count means saved.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnValue)), StatusCode = returnValue > 0 ? 1 : 0, StatusMessage = returnValue > 0 ? "Record saved successfully" : "Couldn't save record" };
            }
            catch (Exception ex)
            {
                // This catches failures from deserializing or from the data layer. After logging,
                // control falls through to the generic reply.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> UpdateTravelRequestDeclaration()
        {
            string contentPath = string.Empty;
            try
            {
                int returnValue = 0;
                TravelRequestAcknowledment objTrav = null;
                string htmldata = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync();
                    objTrav = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestAcknowledment>(htmldata.ToString());
                }
                // The same payload type as the acknowledgement update, routed to the declaration
                // update.
                int s = await _travelRequestDA.UpdateTravelRequestDeclaration(objTrav);
                returnValue = s;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnValue)), StatusCode = returnValue > 0 ? 1 : 0, StatusMessage = returnValue > 0 ? "Record saved successfully" : "Couldn't save record" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> UpdateTravelRequestVaccineAndMedicine()
        {
            string contentPath = string.Empty;
            try
            {
                int returnValue = 0;
                TravelRequestAcknowledment objTrav = null;
                string htmldata = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync();
                    objTrav = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestAcknowledment>(htmldata.ToString());
                }
                // The same payload type again, routed to the vaccine-and-medicine update.
                int s = await _travelRequestDA.UpdateTravelRequestVaccineAndMedicine(objTrav);
                returnValue = s;
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnValue)), StatusCode = returnValue > 0 ? 1 : 0, StatusMessage = returnValue > 0 ? "Record saved successfully" : "Couldn't save record" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> ListTravelRequest()
        {
            try
            {
                List<ViewTravelRequest> objM = null;
                string htmldata = string.Empty; TravelRequestSearch objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // TravelRequestSearch is the filter type shared by the list, detail, delete
                    // and vaccination-detail actions.
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestSearch>(htmldata.ToString());
                }
                List<ViewTravelRequest> objDs = await _travelRequestDA.ListTravelRequest(objReport);
                objM = objDs;
                // StatusCode is 1 for a non-empty list. The encrypted list, possibly [], is
                // returned either way.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = objM.Count > 0 ? 1 : 0, StatusMessage = objM.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]
        public async Task<CommonDataOut> GetTravelRequestDetail()
        {
            try
            {
                ViewTravelRequest objM = null;
                string htmldata = string.Empty; TravelRequestSearch objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestSearch>(htmldata.ToString());
                }
                // GetTravelRequest returns a single record, not a list, so success is judged by
                // its Id.
                ViewTravelRequest objDs = await _travelRequestDA.GetTravelRequest(objReport);
                objM = objDs;
                // Success requires a non-null result whose Id is above 0. A null result serializes
                // to the JSON text null, which still goes to the encryption step, and the reply
                // carries StatusCode 0.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = (objM == null || objM.Id <= 0) ? 0:1, StatusMessage = (objM!=null && objM.Id > 0) ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> DeleteTravelRequest()
        {
            try
            {
                int returnValue = 0;
                TravelRequestSearch objBE = null;
                string htmldata = string.Empty;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync();
                    objBE = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestSearch>(htmldata.ToString());
                }
                // The delete reuses the search payload, so the record to remove is identified by
                // the TravelRequestSearch fields.
                var s = await _travelRequestDA.DeleteTravelRequest(objBE);
                returnValue = s;
                // A positive count from the data layer means the delete took effect. 0 or less
                // gives "Couldn't delete record."
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(returnValue)), StatusCode = returnValue > 0 ? 1 : 0, StatusMessage = returnValue > 0 ? "Record deleted successfully." : "Couldn't delete record." };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetEmployeeVaccineDetaillForTravel()
        {
            try
            {
                List<EmployeeVaccinationDetail> objM = null;
                string htmldata = string.Empty; TravelRequestSearch objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<TravelRequestSearch>(htmldata.ToString());
                }
                List<EmployeeVaccinationDetail> objDs = await _travelRequestDA.GetEmployeeVaccineDetaillForTravel(objReport);
                objM = objDs;
                // The count check matches ListTravelRequest: an empty vaccination list returns
                // StatusCode 0 with the encrypted [].
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = objM.Count > 0 ? 1 : 0, StatusMessage = objM.Count > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }


        [HttpPost]
        public async Task<CommonDataOut> EmployeeCodeChanged()
        {
            try
            {
                DataSet objM = null;
                string htmldata = string.Empty; Dictionary<string, string> objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // The body is read as a flat string-to-string map rather than a typed model.
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(htmldata);
                }
                // The indexer throws KeyNotFoundException when SearchString, UserId or OrgId is
                // missing from the body, which leads to the generic reply.
                string SearchString = objReport["SearchString"];
                string UserId = objReport["UserId"];
                // This OrgId is the body's raw string, passed as-is to the search. The database
                // connection was already chosen from cOrgId in the constructor.
                string OrgId = objReport["OrgId"];
                // A null or empty SearchString skips the search entirely and falls through to
                // "Please try again", not "No record found".
                if (!string.IsNullOrEmpty(SearchString))
                {
                    DataSet objDs = await _travelRequestDA.EmployeeSearchForTravel(SearchString, UserId, OrgId);
                    objM = objDs;
                    // When Common.CheckDsIsNull returns true, the whole DataSet is serialized and
                    // encrypted with StatusCode 1. Otherwise the reply carries StatusCode 0, "No
                    // record found" and no Data.
                    if (Common.CheckDsIsNull(objM))
                    {
                        return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = 1, StatusMessage = "Success" };
                    }
                    else
                    {
                        return new CommonDataOut { StatusCode = 0, StatusMessage = string.Format("No record found") };
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged exceptions fall through to the same generic reply as the empty-search
                // case.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }

        [HttpPost]
        public async Task<CommonDataOut> GetAllDetailsForTravelRequest()
        {
            try
            {
                // This initial instance is replaced by the data-layer result before it is read.
                TravelRequestAllDetail objM = new TravelRequestAllDetail();
                string htmldata = string.Empty; CommonTravelSearch objReport = null;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    htmldata = await sr.ReadToEndAsync(); objReport = Newtonsoft.Json.JsonConvert.DeserializeObject<CommonTravelSearch>(htmldata.ToString());
                }
                TravelRequestAllDetail objDs = await _travelRequestDA.GetAllDetailsForTravelRequest(objReport);
                objM = objDs;
                // Status depends on travelRequestReview.TravelRequestId being above 0. A result
                // without travelRequestReview throws here and is answered by the generic reply.
                return new CommonDataOut { Data = Common.EncryptAPIData_unicode(Newtonsoft.Json.JsonConvert.SerializeObject(objM)), StatusCode = objM.travelRequestReview.TravelRequestId > 0 ? 1 : 0, StatusMessage = objM.travelRequestReview.TravelRequestId > 0 ? "Success" : "No record found!!!" };
            }
            catch (Exception ex)
            {
                // This covers deserialization, data-access and status-check failures alike. Each
                // is logged, then answered with StatusCode 0.
                Log.Error(ex, ex.Message);
            }
            return new CommonDataOut { StatusCode = 0, StatusMessage = "Please try again" };
        }
        #endregion
    }
}
