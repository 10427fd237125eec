/*
 * Exposes POST endpoints, behind bearer authentication, that read health library master data and
 * content lists and create or update type, tag and category records. The constructor picks an
 * organisation id and connection string, taking them from the OrgId request header or the session
 * profile. Every action gets its data layer from helathLibraryDBObj, which builds a
 * HealthLibraryDB on that connection string. Each action reads the raw request body as JSON into a
 * HealthLibraryMaster, calls one data-layer method and wraps the outcome in a CommonDataOut whose
 * Data is JSON passed through Common.EncryptAPIData_unicode. StatusCode is 1 when the call yields
 * rows or a positive number, 0 when it does not, and -1 after a logged exception. The content-list
 * actions also fill in a DocumentURL for some rows before encrypting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Support;
using LordeFen.SessionHelper;
using LordeFen.Portal.Portal.Entity;
using Serilog;
using Microsoft.AspNetCore.Hosting;
using Asp.Versioning;
using LordeFen.Infrastructure.Business.Support.OtherDA;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Routes resolve to api/v{version}/HealthContentForEmployee/{action} under version 1.0, so
    /// each public action is addressed by its exact method name, and every call must carry a Bearer
    /// token; the DecryptAPIRequest attribute applies to every action in the class.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 10)]
    public class HealthContentForEmployeeController : ControllerBase
    {
        #region Constructor with added Parameters of Class

        /// <summary>
        /// Connection settings for the resolved organisation; set once in the constructor and read
        /// by helathLibraryDBObj on every access.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Gives access to the current HttpContext; the constructor reads the OrgId header through
        /// it, and the content-list actions use its request scheme and host to build local document
        /// URLs.
        /// </summary>
        public readonly IHttpContextAccessor _context;
        /// <summary>
        /// Passed to Common.GetConnectionStringByOrgId and read for the appSettings:DocumentPath
        /// prefix used for documents of stored type 2.
        /// </summary>
        private readonly IConfiguration _Configuration;
        /// <summary>
        /// Organisation id resolved in the constructor; the content-list actions copy it into the
        /// request object, replacing any OrgId sent in the body.
        /// </summary>
        public int OrgId { get; set; }

        /// <summary>
        /// ASP.NET Core creates a new controller for each request, so the organisation and
        /// connection string are resolved here once per request and shared by whichever action
        /// runs.
        /// </summary>
        public HealthContentForEmployeeController(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSettingsProperties,

            IOptions<AppSettings> options, IWebHostEnvironment webHostEnvironment, IHttpContextAccessor context, IConfiguration configuration)

        {
            _context = context;
            _Configuration = configuration;
            // The header is used only when it is non-empty and there is no session profile; when a
            // session profile exists it wins even if the header is present. Example: header "12"
            // with no profile gives OrgId 12, while header "12" with a profile whose OrgId is 3
            // gives OrgId 3.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {

                // The header text is parsed twice, once for the connection lookup and once for the
                // OrgId property, so both come from the same value.
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
                this.OrgId = int.Parse(_context.HttpContext.Request.Headers["OrgId"]);


            }
            else
            {
                // Taken whenever a session profile exists or the OrgId header is empty.
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
                this.OrgId = SecuritySession.UserProfile.OrgId;
            }

        }
        #endregion

        #region Reference Variable of Abstract class

        /// <summary>
        /// Returns a new HealthLibraryDB on every read, built on the connection string chosen in
        /// the constructor, so no data-layer instance is shared between actions; each action below
        /// reads it once.
        /// </summary>
        public HealthLibraryDB helathLibraryDBObj
        {
            get
            {
                return new HealthLibraryDB(strConnectionString);
            }
        }
        #endregion

        #region HealthLibraryTypeMaster

        /// <summary>
        /// Reads the body as JSON into a HealthLibraryMaster and returns the encrypted JSON of the
        /// type master list the data layer finds for it. StatusCode 1 with "Success" means at least
        /// one row; 0 with "No Record Found" means an empty list.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryTypeMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                // Request.Body is read to the end as text before deserialising; disposing the
                // reader also disposes the body stream, so it cannot be read again later in the
                // action.
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    // ReadToEndAsync already returns a string, so the ToString call on the next
                    // line yields the same text.
                    var commonRequestString = await sr.ReadToEndAsync();
                    // An empty body makes JsonConvert return null, so masterObj can reach the data
                    // layer as null.
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.GetHealthLibraryTypeMasterList(masterObj));

                // The row count drives both the code and the message, so they always agree: 3 rows
                // give 1 and "Success", none give 0 and "No Record Found".
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                // The list is serialised even when empty, so Data then carries the encrypted form
                // of an empty JSON array rather than nothing.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                // Any failure is logged with its message and turned into StatusCode -1 with a
                // generic message, and the exception is not rethrown. This covers malformed JSON,
                // a data-layer exception or an encryption error.
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                // If the failure happens before the data call returns, masterList is still the
                // empty list created at the start, so Data is the encrypted empty array.
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }
        #endregion

        #region HealthLibraryCategoryMaster

        /// <summary>
        /// Same flow as the type list, but calls the data layer's category master query.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryCategoryMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.GetHealthLibraryCategoryMasterList(masterObj));

                // As in the other list actions, the status depends only on whether the list has
                // rows, not on its contents.
                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }


        /// <summary>
        /// Category list variant that calls GetHealthLibraryCategoryMasterListForOPD; request
        /// handling, status codes and error output match GetHealthLibraryCategoryMasterList.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryCategoryMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.GetHealthLibraryCategoryMasterListForOPD(masterObj));

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }
        #endregion

        #region HealthLibrarySubCategoryMaster

        /// <summary>
        /// Subcategory master list, fetched through the data method
        /// HealthLibrarySubCategoryMasterList with the deserialised request object.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibrarySubCategoryMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.HealthLibrarySubCategoryMasterList(masterObj));

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }


        /// <summary>
        /// OPD variant of the subcategory list; routes use the method name, so callers address it
        /// as HealthLibrarySubCategoryMasterListForOPD, without a Get prefix.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthLibrarySubCategoryMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.HealthLibrarySubCategoryMasterListForOPD(masterObj));

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }
        #endregion

        #region HealthLibraryTagMaster

        /// <summary>
        /// Tag master list; callers must use the exact action name
        /// GetHealthLibraryTagMasterMasterList in the route.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHealthLibraryTagMasterMasterList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.HealthLibraryTagMasterList(masterObj));

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }

        /// <summary>
        /// OPD variant of the tag list; its route segment likewise has no Get prefix.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> HealthLibraryTagMasterListForOPD()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            List<HealthLibraryListOut> masterList = new List<HealthLibraryListOut>();
            HealthLibraryMaster masterObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var commonRequestString = await sr.ReadToEndAsync();
                    masterObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(commonRequestString.ToString());
                }

                masterList = await (helathLibraryDBObj.HealthLibraryTagMasterListForOPD(masterObj));

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }
        #endregion

        #region HealthLibraryFileTypeMaster

        /// <summary>
        /// File type master list. The data call takes no arguments, so the result does not depend
        /// on the request body.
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
                    var commonRequestString = await sr.ReadToEndAsync();
                }

                // With no filter, every call returns the same list for the organisation's
                // database.
                masterList = await (helathLibraryDBObj.HealthLibraryFileTypeMasterList());

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }


        /// <summary>
        /// Differs from the action above only in calling the data layer's synchronous
        /// GetFileTypeList. The only awaited work is reading the body, so the database call runs on
        /// the request thread.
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
                    var commonRequestString = await sr.ReadToEndAsync();
                }

                // No await here: the returned List is assigned directly.
                masterList = helathLibraryDBObj.GetFileTypeList();

                commonDataOutObj.StatusCode = masterList.Count > 0 ? 1 : 0;
                commonDataOutObj.StatusMessage = masterList.Count > 0 ? "Success" : "No Record Found";

                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));



            }
            catch (Exception exception)
            {
                Log.Error(exception, exception.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Please Contact Your Administrator";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(masterList));

            }
            return commonDataOutObj;
        }

        #endregion

        #region HealthLibraryContent
        /// <summary>
        /// Returns HealthLibraryMaster rows from GetTypeMasterList. Unlike the list actions above,
        /// a failure here returns Data as an empty string, not encrypted JSON, with a different
        /// error message, so the error shape depends on which action is called.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTypeMasterList()
        {
            CommonDataOut output = new CommonDataOut();
            List<HealthLibraryMaster> dblibrarytypemasterListObj = new List<HealthLibraryMaster>();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.GetTypeMasterList(mObj));
                dblibrarytypemasterListObj = resultLT;

                // The same status rule applies: one or more rows give 1, an empty list gives 0.
                output.StatusCode = dblibrarytypemasterListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = dblibrarytypemasterListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = JsonConvert.SerializeObject(dblibrarytypemasterListObj);
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dblibrarytypemasterListObj));

                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A new CommonDataOut is returned instead of output, so nothing set on output
                // before the exception reaches the caller.
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// OPD variant of GetTypeMasterList with the same status rule and error output.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTypeMasterListForOPD()
        {
            CommonDataOut output = new CommonDataOut();
            List<HealthLibraryMaster> dblibrarytypemasterListObj = new List<HealthLibraryMaster>();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.GetTypeMasterListForOPD(mObj));
                dblibrarytypemasterListObj = resultLT;

                output.StatusCode = dblibrarytypemasterListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = dblibrarytypemasterListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = JsonConvert.SerializeObject(dblibrarytypemasterListObj);
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dblibrarytypemasterListObj));

                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Tag rows come back as HealthLibraryMaster objects from GetTagMasterList; the tag actions
        /// above use a different data method and return HealthLibraryListOut items.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetTagMasterList()
        {
            CommonDataOut output = new CommonDataOut();
            List<HealthLibraryMaster> taglibrarymasterListObj = new List<HealthLibraryMaster>();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.GetTagMasterList(mObj));
                taglibrarymasterListObj = resultLT;

                output.StatusCode = taglibrarymasterListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = taglibrarymasterListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(taglibrarymasterListObj));
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Category rows from GetCategoryMasterList, returned as HealthLibraryMaster objects with
        /// the same status rule and empty-string error output.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetCategoryMasterList()
        {
            CommonDataOut output = new CommonDataOut();
            List<HealthLibraryMaster> subCatmasterListObj = new List<HealthLibraryMaster>();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.GetCategoryMasterList(mObj));
                subCatmasterListObj = resultLT;

                output.StatusCode = subCatmasterListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = subCatmasterListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(subCatmasterListObj));
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Sends the deserialised HealthLibraryMaster to TypeMasterCreateOrUpdate, which returns an
        /// integer. Any positive value gives StatusCode 1 and "Success"; zero or a negative value
        /// gives 0 and "Error on loading".
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TypeMasterCreateOrUpdate()
        {
            CommonDataOut output = new CommonDataOut();
            int result = 0;
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.TypeMasterCreateOrUpdate(mObj));
                result = resultLT;

                // Only the sign of the result matters for the status: 1 and 40 both count as
                // success, while 0 and -1 both give status 0.
                output.StatusCode = result > 0 ? 1 : 0;
                output.StatusMessage = result > 0 ? "Success" : "Error on loading";

                // The integer itself is serialised and encrypted, so for a result of 5, Data is
                // the encrypted text "5".
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));

                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Same create-or-update flow for tag master records, with the same positive-result rule.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> TagMasterCreateOrUpdate()
        {
            CommonDataOut output = new CommonDataOut();
            int result = 0;
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.TagMasterCreateOrUpdate(mObj));
                result = resultLT;

                output.StatusCode = result > 0 ? 1 : 0;
                output.StatusMessage = result > 0 ? "Success" : "Error on loading";

                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));

                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Same create-or-update flow for category master records, with the same positive-result
        /// rule.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> CategoryMasterCreateOrUpdate()
        {
            CommonDataOut output = new CommonDataOut();
            int result = 0;
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }

                var resultLT = await (helathLibraryDBObj.CategoryMasterCreateOrUpdate(mObj));
                result = resultLT;

                output.StatusCode = result > 0 ? 1 : 0;
                output.StatusMessage = result > 0 ? "Success" : "Error on loading";

                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));

                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Returns health library content for the resolved organisation. Each row whose FileTypeId
        /// is 1 gets a DocumentURL built from where its file is stored.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetContentList()
        {
            CommonDataOut output = new CommonDataOut();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            List<HealthLibraryContentListOut> dbTrainingContentListObj = new List<HealthLibraryContentListOut>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }
                // Both fields are overwritten after deserialising, whatever the body held:
                // FileStoredTypeId goes to the data layer as 0, and OrgId as the organisation
                // resolved in the constructor. If the body deserialised to null, this assignment
                // throws and the catch answers with StatusCode -1.
                mObj.FileStoredTypeId = 0;
                mObj.OrgId = OrgId;
                var resultLT = await (helathLibraryDBObj.GetContentList(mObj));
                dbTrainingContentListObj = resultLT;
                if (dbTrainingContentListObj.Count > 0)
                {
                    foreach (var content in dbTrainingContentListObj)
                    {
                        // Only rows with FileTypeId 1 get a URL here. Other rows, and FileTypeId 1
                        // rows with a stored type other than 1, 2 or 3, keep whatever DocumentURL
                        // the data layer returned. Each path uses the row's own OrgId, not the
                        // controller's.
                        if (content.FileTypeId == 1 && content.FileStoredTypeId == 1)
                        {
                            // Stored type 1 points at the host that received this request. With
                            // OrgId 7 and DocumentName a.pdf, the URL is the request scheme,
                            // "://", the request host and then
                            // /Content/7/HealthLibraryFiles/a.pdf.
                            content.DocumentURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName;
                        }
                        else if (content.FileTypeId == 1 && content.FileStoredTypeId == 2)
                        {
                            // Stored type 2 puts appSettings:DocumentPath in front of the same
                            // path, which starts with a slash, so a setting that ends in a slash
                            // gives a doubled slash in the URL.
                            content.DocumentURL = _Configuration["appSettings:DocumentPath"] + "/Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName;
                        }
                        else if (content.FileTypeId == 1 && content.FileStoredTypeId == 3)
                        {
                            // Stored type 3 passes the path, without a leading slash, to
                            // AzureStorageProvider.GetAzureFile and stores the string it returns
                            // as the URL.
                            content.DocumentURL = AzureStorageProvider.GetAzureFile("Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName);
                        }
                    }
                }

                // URL filling never adds or removes rows, so the count checked here equals the
                // count the data layer returned.
                output.StatusCode = dbTrainingContentListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = dbTrainingContentListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dbTrainingContentListObj));
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }

        /// <summary>
        /// Same as GetContentList but queries GetContentListForOPD; the OrgId override and the
        /// three URL rules are repeated here, so a change to either copy must be made in both.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetContentListForOPD()
        {
            CommonDataOut output = new CommonDataOut();
            HealthLibraryMaster mObj = new HealthLibraryMaster();
            List<HealthLibraryContentListOut> dbTrainingContentListObj = new List<HealthLibraryContentListOut>();
            try
            {
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    var requestString = await sr.ReadToEndAsync();
                    mObj = JsonConvert.DeserializeObject<HealthLibraryMaster>(requestString.ToString());
                }
                mObj.FileStoredTypeId = 0;
                // As in GetContentList, the organisation from the constructor replaces any OrgId
                // in the body.
                mObj.OrgId = OrgId;
                var resultLT = await (helathLibraryDBObj.GetContentListForOPD(mObj));
                dbTrainingContentListObj = resultLT;
                if (dbTrainingContentListObj.Count > 0)
                {
                    foreach (var content in dbTrainingContentListObj)
                    {
                        if (content.FileTypeId == 1 && content.FileStoredTypeId == 1)
                        {
                            content.DocumentURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName;
                        }
                        else if (content.FileTypeId == 1 && content.FileStoredTypeId == 2)
                        {
                            content.DocumentURL = _Configuration["appSettings:DocumentPath"] + "/Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName;
                        }
                        else if (content.FileTypeId == 1 && content.FileStoredTypeId == 3)
                        {
                            // Same storage rules as GetContentList: the row's OrgId and
                            // DocumentName form the relative path handed to GetAzureFile.
                            content.DocumentURL = AzureStorageProvider.GetAzureFile("Content/" + content.OrgId + "/HealthLibraryFiles/" + content.DocumentName);
                        }
                    }
                }

                output.StatusCode = dbTrainingContentListObj.Count > 0 ? 1 : 0;
                output.StatusMessage = dbTrainingContentListObj.Count > 0 ? "Success" : "No Record Found";
                output.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dbTrainingContentListObj));
                return output;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new CommonDataOut { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        #endregion
    }
}
