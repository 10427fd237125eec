/*
 * Serves four POST actions for incident problem descriptions: listing them with their uploaded
 * documents, listing the documents of one record, saving or updating a record, and deleting an
 * uploaded document. Each action reads a JSON body from the raw request stream, takes the
 * organisation (and where needed store location and user) ids from request headers, calls
 * InitialProblemDescriptionDB, and answers with CommonDataOut. The status codes are 1 for success,
 * 3 for no data and -1 for failure or any caught exception. Successful payloads are serialized
 * with Newtonsoft.Json and passed through EncryptAPIData_unicode before being placed in Data. The
 * connection string chosen in the constructor is shared by every helper, database and service
 * object that the instance properties build.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Asp.Versioning;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;
using LordeFen.Portal.Portal.Entity;
using static LordeFen.Portal.Portal.Entity.CommonDllDetail;
using LordeFen.Portal.Portal.Service;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using static LordeFen.Core.Common.Common;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    ///     Handles incident problem descriptions and their uploaded documents.
    /// </summary>
    [ApiVersion("1.0")]
    [ApiController]
    [Authorize(AuthenticationSchemes = JwtBearerDefaults.AuthenticationScheme)]
    [DecryptAPIRequest(2, 4, 5)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class ProblemDescriptionController : Controller
    {
        #region Private Property 
        /// <summary>
        /// Set once in the constructor for the caller's organisation and handed to every Helper,
        /// InitialProblemDescriptionDB and CommonDllService the properties below create.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<AppSettings> options;

        /// <summary>
        /// Seeded from the session profile in the constructor, then overwritten from the request
        /// headers inside each action before any database call uses them.
        /// </summary>
        public int cOrgId;
        public int cStoreLocationId;
        #endregion

        #region "Constructor"

        /// <summary>
        /// Runs per request, so it can read the current request's headers through the accessor to
        /// decide which organisation's database this controller talks to.
        /// </summary>
        public ProblemDescriptionController(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IWebHostEnvironment _environment, IHttpContextAccessor context, IConfiguration configuration, IOptions<AppSettings> options)
        {
            _context = context;
            _Configuration = configuration;
            this.options = options;     
            // The OrgId header is only consulted when there is no session profile; when a profile
            // exists, its OrgId wins even if the header carries a different value.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                strConnectionString = Common.GetConnectionStringByOrgId(int.Parse(_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, _Configuration);
            }


            // These session values are only defaults, because every action reassigns cOrgId (and
            // some reassign cStoreLocationId) from headers.
            if (SecuritySession.UserProfile != null)
            {
                cOrgId = SecuritySession.UserProfile.OrgId;
                cStoreLocationId = SecuritySession.UserProfile.StoreLocationId;
            }
        }
        #endregion #region "Constructor"

        #region Instances
        /// <summary>
        /// Builds a new Helper on every access rather than caching one.
        /// </summary>
        private Helper helperObj
        {
            get { return new Helper(strConnectionString); }
        }
        /// <summary>
        /// Each access constructs a new database object, so the per-item loop in
        /// GetProblemDescription creates one per call.
        /// </summary>
        public InitialProblemDescriptionDB _InitialProblemDescriptionDB
        {
            get
            {
                return new InitialProblemDescriptionDB(strConnectionString);
            }
        }
        /// <summary>
        /// A new service is built on each access with the same connection string, accessor,
        /// configuration and app settings the controller received.
        /// </summary>
        private CommonDllService _commonDllService
        {
            get { return new CommonDllService(strConnectionString, _context, _Configuration, options); }
        }
        #endregion #region Instances

        #region Problem Description Grid
        /// <summary>
        /// To get Problem Description listing
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetProblemDescription()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                InitialProblemDescription problemDescriptionParam;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    problemDescriptionParam = JsonConvert.DeserializeObject<InitialProblemDescription>(body.ToString());
                }

                // A missing or empty header yields an empty string, which Convert.ToInt32 rejects
                // with a FormatException; the catch block then turns it into status -1.
                this.cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                this.cStoreLocationId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                // The deserialized body is passed through as the filter, together with the
                // header-supplied organisation and store location.
                var problemDescriptionsList = await _InitialProblemDescriptionDB.GetProblemDescriptionData(problemDescriptionParam, this.cOrgId, this.cStoreLocationId);

                //Added for getting uploaded document
                foreach (InitialProblemDescription item in problemDescriptionsList)
                {
                    // Issues one extra query per listed record to fetch that record's documents,
                    // so a list of 20 descriptions costs 21 database calls.
                    var getLastIds = await _InitialProblemDescriptionDB.GetProblemDescriptionFile(item.Id, this.cOrgId);
                    DataSet imgDs = getLastIds;
                    List<MobDocumentView> listModel = new List<MobDocumentView>();

                    List<MobDocumentView> Lmodel = null;

                    // Lmodel stays null when the first table is missing or empty, and that null is
                    // what DocumentShow receives for records without documents.
                    if (imgDs != null && imgDs.Tables.Count > 0 && imgDs.Tables[0].Rows.Count > 0)
                    {
                        // Each document row becomes a view with a fixed folder name; the problem
                        // description's Id is stored in EmployeeId, and OrgId comes from the
                        // header rather than the row.
                        Lmodel = imgDs.Tables[0].AsEnumerable().Select(r => new MobDocumentView
                        {
                            FileName = r["FileName"].ToString(),
                            DocumentId = Convert.ToInt32(r["DocumentId"].ToString()),
                            Type = Convert.ToInt32(r["Type"].ToString()),
                            OrgId = this.cOrgId,
                            FolderName = "InitialProblemDescriptionDocuments",
                            EmployeeId = item.Id
                        }).ToList();
                    }

                    // Whatever DocumentShow returns, including for a null input, is attached to
                    // the record so the serialized list carries its documents.
                    List<MobDocumentViewListOut> rows = _commonDllService.DocumentShow(Lmodel);
                    item.ListOfUploadedDocuments = rows;
                }

                // Checked only after the loop, which does nothing on an empty list; status 3 is
                // then returned with Data left unset.
                if (problemDescriptionsList.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = $"Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The whole list, document lists included, is serialized and encrypted as one
                // string.
                commonDataOut.Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(problemDescriptionsList));

            }
            catch (Exception ex)
            {
                // Every failure, from bad JSON or headers to database errors, is logged and
                // reported to the client with the same generic message.
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #endregion #region Problem Description Grid

        #region Problem Description Get By Id
        /// <summary>
        /// To get the uploaded documents of a Problem Description
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> GetProblemDescriptionFileById()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                InitialProblemDescription intialProblemDescription;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    intialProblemDescription = JsonConvert.DeserializeObject<InitialProblemDescription>(body.ToString());
                }

                // Only the organisation header is read here; the store location header is not
                // needed because documents are looked up by record Id and OrgId.
                this.cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                // Expects the body to carry the Id of the problem description whose documents are
                // wanted.
                var getLastIds = await _InitialProblemDescriptionDB.GetProblemDescriptionFile(intialProblemDescription.Id, this.cOrgId);
                DataSet imgDs = getLastIds;
                List<MobDocumentView> listModel = new List<MobDocumentView>();

                List<MobDocumentView> Lmodel = null;
                if (imgDs != null && imgDs.Tables.Count > 0 && imgDs.Tables[0].Rows.Count > 0)
                {
                    Lmodel = imgDs.Tables[0].AsEnumerable().Select(r => new MobDocumentView
                    {
                        FileName = r["FileName"].ToString(),
                        DocumentId = Convert.ToInt32(r["DocumentId"].ToString()),
                        Type = Convert.ToInt32(r["Type"].ToString()),
                        OrgId = this.cOrgId,                        
                        FolderName = "InitialProblemDescriptionDocuments",
                        EmployeeId = intialProblemDescription.Id
                    }).ToList();
                }

                List<MobDocumentViewListOut> rows = _commonDllService.DocumentShow(Lmodel);
                // Unlike the listing action, the no-data branch still fills Data, encrypting
                // whatever rows serializes to, which is "null" when DocumentShow returned null.
                if (rows == null || rows.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = $"Data Not Found";
                    commonDataOut.Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(rows));
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(rows));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #endregion #region Problem Description Get By Id
        #region Problem Description Save/Update Grid
        /// <summary>
        /// To save or update a Problem Description
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdateProblemDescription()
        {
            CommonDataOut commonDataOut = new CommonDataOut();
            // Declared outside the try block; the catch block does not use it.
            long userId = 0;
            try
            {
                long result = 0;
                InitialProblemDescription intialProblemDescription;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    intialProblemDescription = JsonConvert.DeserializeObject<InitialProblemDescription>(body.ToString());                    
                }

                var empList = new List<InitialProblemDescription>();
                // The user id is parsed as a 64-bit value, unlike the 32-bit organisation and
                // store location ids.
                userId = System.Convert.ToInt64(_context.HttpContext.Request.Headers["UserId"].ToString());
                cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                // The returned value is treated as the saved record's id; any value below 1 counts
                // as failure.
                var Id = await _InitialProblemDescriptionDB.ProblemDescriptionAddUpdate(intialProblemDescription, cOrgId, userId, cStoreLocationId);
                result = Id;
                if (result < 1)
                {
                    commonDataOut.StatusCode = -1;
                    // An Id of 0 in the body marks a new record, so the message reports a save
                    // failure; any other Id reports an update failure.
                    commonDataOut.StatusMessage = intialProblemDescription.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // On success the client receives only the encrypted id, not the stored record.
                commonDataOut.Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(result));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #endregion #region Problem Description Save/Update Grid

        #region DOCUMENT DELETE 
        /// <summary>
        /// To delete an uploaded document
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<CommonDataOut> DeleteUploadedDocument()
        {
            string UploadPath = string.Empty;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                // The body is read as an InitialIncidentTeamFormation, and only its DocID property
                // is used further on.
                InitialIncidentTeamFormation initialProblemDescription;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string body = await reader.ReadToEndAsync();
                    initialProblemDescription = JsonConvert.DeserializeObject<InitialIncidentTeamFormation>(body.ToString());
                }
                cOrgId = System.Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                string folderpath = string.Empty;

                string UploadConfiguration = string.Empty;
                // The organisation's upload setting is mapped to a code for the delete call: empty
                // or "Local Drive" gives "1", "Different Drive" gives "2", and any other text,
                // such as a folder path, gives "3".
                UploadPath = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration", 0);
                if (string.IsNullOrEmpty(UploadPath))
                {
                    UploadConfiguration = "1";
                }
                else if (UploadPath == "Local Drive")
                {
                    UploadConfiguration = "1";
                }
                else if (UploadPath == "Different Drive")
                {
                    UploadConfiguration = "2";
                }
                else
                {
                    UploadConfiguration = "3";
                }
                // The document id and the upload-location code go to the database layer, which
                // returns a DataSet describing the deletion.
                var savedValues = await _InitialProblemDescriptionDB.DOcDelete(initialProblemDescription.DocID, UploadConfiguration);
                DataSet ds = savedValues;
                // A null DataSet, one with no tables, or an empty first table is reported as a
                // failed deletion.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on deletion";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The entire DataSet, every table included, is serialized and encrypted as the
                // response data.
                commonDataOut.Data = EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        #endregion #region DOCUMENT DELETE
    }

}
