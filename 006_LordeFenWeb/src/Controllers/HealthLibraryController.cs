/*
 * Serves health library data over authenticated POST endpoints: lists of type, category,
 * sub-category, tag and file-type masters, content lists, and create-or-update calls for type, tag
 * and category masters. The constructor fixes the organization for the request, from the OrgId
 * header or from SecuritySession.UserProfile, and resolves that organization's connection string.
 * Each action then builds a fresh HealthLibraryDB from it, usually deserializes the raw body into
 * a HealthLibraryMaster, makes one database call, and wraps the result in a CommonDataOut. Data
 * holds the result serialized to JSON and passed through Common.EncryptAPIData_unicode. The two
 * content-list actions also fill in each document's DocumentURL before encoding.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Serilog;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;

using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The JwtBearer Authorize attribute means every action needs a valid bearer token before it
    /// runs. With the [controller]/[action] template and version 1.0, a call such as GetContentList
    /// is routed at api/v1.0/HealthLibrary/GetContentList. Every action reads Request.Body itself
    /// and feeds it straight to JsonConvert, so whatever reaches the action must already be plain
    /// JSON text. StatusCode is 1 for rows or success, 0 for none, and -1 when an exception was
    /// caught.
    /// </summary>
    [DecryptAPIRequest(2, 4, 5)]
    [ApiController]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    public class HealthLibraryController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor from the chosen organization. It is the only input to
        /// helathLibraryDBObj, so every query in this controller runs against that organization's
        /// database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        /// <summary>
        /// Used later to build document URLs from the current request's scheme and host, as well as
        /// in the constructor.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Passed to Common.GetConnectionStringByOrgId and also read directly for the
        /// appSettings:DocumentPath key when content is stored with FileStoredTypeId 2.
        /// </summary>
        private readonly IConfiguration _Configuration;

        /// <summary>
        /// Organization chosen by the constructor. GetContentList and GetContentListForOPD copy it
        /// into the request object, so the client cannot choose the organization for those queries.
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// The connection string and OrgId are settled here, before any action runs, so an
        /// exception thrown here is not caught by the actions' try/catch blocks. The
        /// _strConnectionString, _appSettingsProperties, options and webHostEnvironment parameters
        /// are not read in the shown code.
        /// </summary>
        public HealthLibraryController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties, IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration) 
        {
            _context = context;
            _Configuration = configuration;
            // The header wins when it is present and there is either no session profile or it
            // matches the profile's OrgId. For example, header 7 with no profile gives 7; header 7
            // with profile OrgId 7 gives 7; header 7 with profile OrgId 3 falls to the else branch
            // and gives 3. A missing header reads as an empty string and also goes to the else
            // branch. int.Parse throws FormatException for a non-numeric header, and for repeated
            // headers, which StringValues joins with a comma, such as "7,8".
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && (SecuritySession.UserProfile == null || int.Parse(_context.HttpContext.Request.Headers["OrgId"]) == SecuritySession.UserProfile.OrgId))
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                OrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);
            }
            else
            {
                // Reaching this branch requires a non-null SecuritySession.UserProfile. With no
                // header and no profile, reading OrgId throws NullReferenceException during
                // construction.
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                OrgId = SecuritySession.UserProfile.OrgId;
            }
        }
        /// <summary>
        /// Each read of this property creates a new HealthLibraryDB over the same connection
        /// string. Nothing is shared between calls, and each action reads it exactly once.
        /// </summary>
        public HealthLibraryDB helathLibraryDBObj { get { return new HealthLibraryDB(strConnectionString); } }

        /// <summary>
        /// Returns the type master list for the criteria in the body. If the database call throws,
        /// masterList is still the empty list it started as, so the catch encodes the JSON "[]"
        /// rather than leaving Data empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryTypeMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                // Disposing the StreamReader also disposes the request body stream, so the body
                // can be read only once in an action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    // An empty body, or the literal null, makes DeserializeObject return null.
                    // That null is passed straight to the database layer, and how it is handled
                    // there decides the result.
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                masterList = await helathLibraryDBObj.GetHealthLibraryTypeMasterList(healthLibraryMasterObj);
                // A count of zero is reported as StatusCode 0 with "No Record Found", not as an
                // error. Data still carries the encoded "[]".
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                // This first group of actions answers failures with "Please Contact Your
                // Administrator" and encoded list JSON in Data. The later actions return an
                // unencoded empty Data and a different message, so clients must handle both
                // shapes.
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same read, query and wrap sequence as GetHealthLibraryTypeMasterList, but it calls
        /// GetHealthLibraryCategoryMasterList. Results come back as HealthLibraryListOut rows.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryCategoryMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());
                
                }
                masterList = await helathLibraryDBObj.GetHealthLibraryCategoryMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Same sequence, but the database call is the ForOPD variant of the category list. The
        /// request body is forwarded unchanged, with no OrgId override.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryCategoryMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                masterList = await helathLibraryDBObj.GetHealthLibraryCategoryMasterListForOPD(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Sub-category list. The controller action is named Get…, but the database method it calls
        /// is HealthLibrarySubCategoryMasterList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibrarySubCategoryMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());
                 
                }
                masterList = await helathLibraryDBObj.HealthLibrarySubCategoryMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// ForOPD sub-category list. Note that this action's route name has no Get prefix.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthLibrarySubCategoryMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                masterList = await helathLibraryDBObj.HealthLibrarySubCategoryMasterListForOPD(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Tag master list returned as HealthLibraryListOut rows. GetTagMasterList further down
        /// returns HealthLibraryMaster rows instead and reports failures in the other error shape.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryTagMasterMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                masterList = await helathLibraryDBObj.HealthLibraryTagMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// ForOPD tag list, with the same encoding and error handling as the other list actions
        /// above it.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthLibraryTagMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                masterList = await helathLibraryDBObj.HealthLibraryTagMasterListForOPD(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// The body is read but not deserialized, and the database call takes no arguments, so any
        /// request content yields the same list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryFileTypeMasterMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                }
                masterList = await helathLibraryDBObj.HealthLibraryFileTypeMasterList();
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// As with the previous action, the body content does not affect the result.
        /// GetFileTypeList is called synchronously, so the only awaited step here is the body read.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetFileTypeList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                }
                masterList = helathLibraryDBObj.GetFileTypeList();
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));
            }
            return commonDataOutObj;
        }
        /// <summary>
        /// Returns HealthLibraryMaster rows instead of HealthLibraryListOut. On an exception it
        /// returns a new CommonDataOut with Data set to an empty string, not encoded JSON, and
        /// StatusCode -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTypeMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                healthLibraryMasterList = await helathLibraryDBObj.GetTypeMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = JsonConvert.SerializeObject(healthLibraryMasterList);
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Built fresh, so any value already set on commonDataOutObj is discarded.
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// ForOPD variant of GetTypeMasterList, with identical result and failure shapes.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTypeMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                healthLibraryMasterList = await helathLibraryDBObj.GetTypeMasterListForOPD(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = JsonConvert.SerializeObject(healthLibraryMasterList);
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Tag masters as HealthLibraryMaster rows. The body is forwarded as-is to
        /// GetTagMasterList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTagMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                healthLibraryMasterList = await helathLibraryDBObj.GetTagMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Category masters as HealthLibraryMaster rows, with the same status mapping: 1 when rows
        /// exist, 0 when none, -1 on exception.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCategoryMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryMaster> healthLibraryMasterList = new List<HealthLibraryMaster>();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                healthLibraryMasterList = await helathLibraryDBObj.GetCategoryMasterList(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Passes the body to TypeMasterCreateOrUpdate and treats any positive return as success.
        /// For example, a return of 5 gives StatusCode 1 and Data holding the encoded text "5". A
        /// return of 0 or a negative number gives StatusCode 0 and "Error on loading".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TypeMasterCreateOrUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            int IsSuccess = 0;
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }
                
                IsSuccess = await helathLibraryDBObj.TypeMasterCreateOrUpdate(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = IsSuccess > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = IsSuccess > 0 ? "Success" : "Error on loading";
                // The raw integer from the database layer is sent back, serialized and encoded,
                // whatever its sign.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IsSuccess));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Tag create-or-update, with the same positive-means-success rule as
        /// TypeMasterCreateOrUpdate.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TagMasterCreateOrUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            int IsSuccess = 0;
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }

                IsSuccess = await helathLibraryDBObj.TagMasterCreateOrUpdate(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = IsSuccess > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = IsSuccess > 0 ? "Success" : "Error on loading";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IsSuccess));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Category create-or-update, with the same result mapping and failure response as the
        /// other two create-or-update actions.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CategoryMasterCreateOrUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            int IsSuccess = 0;
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());

                }

                IsSuccess = await helathLibraryDBObj.CategoryMasterCreateOrUpdate(healthLibraryMasterObj);
                commonDataOutObj.StatusCode = IsSuccess > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = IsSuccess > 0 ? "Success" : "Error on loading";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(IsSuccess));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Returns content rows for the controller's organization and fills in DocumentURL for some
        /// of them before encoding. If the body deserializes to null, the next assignment throws
        /// NullReferenceException, and the catch turns that into StatusCode -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetContentList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            List<HealthLibraryContentListOut> healthLibraryMasterList = new List<HealthLibraryContentListOut>();
            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());
                }
                // FileStoredTypeId and OrgId from the client are overwritten before the query, so
                // the filter always uses stored type 0 and the constructor's OrgId.
                healthLibraryMasterObj.FileStoredTypeId = 0;
                healthLibraryMasterObj.OrgId = OrgId;

                healthLibraryMasterList = await helathLibraryDBObj.GetContentList(healthLibraryMasterObj);
                if (healthLibraryMasterList.Count > 0)
                {
                    foreach (var item in healthLibraryMasterList)
                    {
                        // Only rows with FileTypeId 1 are rewritten, and only for stored types 1,
                        // 2 and 3. Every other row keeps whatever DocumentURL the database
                        // returned. The path uses the row's own OrgId, not the controller's.
                        if (item.FileTypeId == 1 && item.FileStoredTypeId == 1)
                        {
                            // Stored type 1 points at the current host. For example, OrgId 12 and
                            // DocumentName a.pdf give the request scheme, "://", the host and
                            // port, then /Content/12/HealthLibraryFiles/a.pdf.
                            item.DocumentURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + item.OrgId.ToString()
                                + "/HealthLibraryFiles/" + item.DocumentName;

                        }
                        else if (item.FileTypeId == 1 && item.FileStoredTypeId == 2)
                        {
                            // Stored type 2 prefixes the configured appSettings:DocumentPath. If
                            // that key is missing, the indexer returns null, which concatenates as
                            // empty, leaving a relative path that starts with /Content/.
                            item.DocumentURL = _Configuration["appSettings:DocumentPath"] + "/Content/" + item.OrgId.ToString()
                             + "/HealthLibraryFiles/" + item.DocumentName;
                        }
                        else if (item.FileTypeId == 1 && item.FileStoredTypeId == 3)
                        {
                            // Stored type 3 passes a path with no leading slash, such as
                            // Content/12/HealthLibraryFiles/a.pdf, and stores whatever
                            // AzureStorageProvider.GetAzureFile returns for it.
                            item.DocumentURL = AzureStorageProvider.GetAzureFile("Content/" + item.OrgId.ToString()
                               + "/HealthLibraryFiles/" + item.DocumentName);
                        }
                    }
                }
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        /// <summary>
        /// Same flow as GetContentList, including the forced FileStoredTypeId 0 and OrgId and the
        /// per-row URL rules, but it queries GetContentListForOPD.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetContentListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HealthLibraryMaster healthLibraryMasterObj = new HealthLibraryMaster();
            List<HealthLibraryContentListOut> healthLibraryMasterList = new List<HealthLibraryContentListOut>();
            try
            {

                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string body = await sr.ReadToEndAsync();
                    healthLibraryMasterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(body.ToString());
                }
                // As in GetContentList, these overrides run after deserialization, so a null body
                // fails here and is reported as StatusCode -1.
                healthLibraryMasterObj.FileStoredTypeId = 0;
                healthLibraryMasterObj.OrgId = OrgId;

                healthLibraryMasterList = await helathLibraryDBObj.GetContentListForOPD(healthLibraryMasterObj);
                // The URL loop only runs when rows exist. An empty list goes straight to
                // StatusCode 0 with the encoded "[]" as Data.
                if (healthLibraryMasterList.Count > 0)
                {
                    foreach (var item in healthLibraryMasterList)
                    {
                        if (item.FileTypeId == 1 && item.FileStoredTypeId == 1)
                        {
                            item.DocumentURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + item.OrgId.ToString()
                                + "/HealthLibraryFiles/" + item.DocumentName;

                        }
                        else if (item.FileTypeId == 1 && item.FileStoredTypeId == 2)
                        {
                            item.DocumentURL = _Configuration["appSettings:DocumentPath"] + "/Content/" + item.OrgId.ToString()
                            + "/HealthLibraryFiles/" + item.DocumentName;
                        }
                        else if (item.FileTypeId == 1 && item.FileStoredTypeId == 3)
                        {
                            item.DocumentURL = AzureStorageProvider.GetAzureFile("Content/" + item.OrgId.ToString()
                               + "/HealthLibraryFiles/" + item.DocumentName);
                        }
                    }
                }
                commonDataOutObj.StatusCode = healthLibraryMasterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = healthLibraryMasterList.Count > 0 ? "Success" : "No Record Found";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(healthLibraryMasterList));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
    }
}
