/*
 * Exposes versioned, Bearer-protected POST endpoints that read, save and delete a
 * prevent-occurrence record and its child lists: preventive measures, team members, responsible
 * persons and documents. Every action but LoadPreDocStandard reads the raw request body as JSON
 * into a PreventOccurrence. Most take the organisation from the OrgId header, and the write
 * actions also take the user from the UserId claim and the store location from a header. They then
 * call PreventOccurrenceDB, PreventOccurrenceService or CommonDllService, each built fresh on
 * every property access with the connection string chosen in the constructor. Replies are
 * CommonDataOut objects: StatusCode 1 carries the result as JSON passed through
 * EncryptAPIData_unicode, 3 means nothing was found, and negative codes mean failure.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.FileProviders;
using System.IO;
using Microsoft.Extensions.Configuration;

using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;


using LordeFen.Portal.Portal.Entity;
using LordeFen.Portal.Portal.Service;
using LordeFen.Core;
using Asp.Versioning;
using static LordeFen.Portal.Portal.Entity.CommonDllDetail;
using LordeFen.Core.Business.Safety.InitialIncidentReportBE;
using LordeFen.Infrastructure.Business.Safety.InitialIncidentReportDA;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// The route template puts the API version and the action name in the path, so with version 1.0
    /// an action is reached at api/v1/PreventOccurrence/GetPreventiveMeasures. None of the actions
    /// declares parameters, so model binding is not used and each action reads Request.Body itself.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [Portal.Portal.Entity.DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]  
    public class PreventOccurrenceController : Controller
    {
        /// <summary>
        /// Connection settings for the tenant database, resolved once in the constructor. Every DB
        /// and service object created by the properties below receives this same value.
        /// </summary>
        private readonly IOptions<Core.ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment environment;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IOptions<Core.AppSettings> options;
        /// <summary>
        /// Working values filled from headers and claims at the start of each action and read only
        /// within that action. ASP.NET Core activates a controller per request, so they carry
        /// nothing from one call to the next.
        /// </summary>
        private int cOrgId;
        private Int64 cUserId = 0;
        private Int32 cStoreLocationId = 0;
        /// <summary>
        /// Set only in GetPreventOccurrenceDocuments and handed straight to the document service
        /// there.
        /// </summary>
        bool ReadPermission;
        bool DeletePermission;
        public PreventOccurrenceController(IWebHostEnvironment _environment, IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IOptions<Core.AppSettings> options)
        {
            environment = _environment;
            _context = context;
            _Configuration = configuration;
            // The OrgId header chooses the database only when it is non-empty and there is no
            // session user profile; when a session profile exists, its OrgId is used instead. A
            // non-numeric header makes int.Parse throw here, before any action's try block can
            // catch it.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SessionHelper.SecuritySession.UserProfile == null)
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), _Configuration);
            }
            else
            {
                strConnectionString = Core.Common.Common.GetConnectionStringByOrgId(SessionHelper.SecuritySession.UserProfile.OrgId, _Configuration);
            }
            this.options = options;
        }

        /// <summary>
        /// Each get returns a new PreventOccurrenceDB on the shared connection settings. An action
        /// that reads the property several times, as GetPreventOccurrenceAllDetail does up to six
        /// times, therefore works with separate instances.
        /// </summary>
        private PreventOccurrenceDB _preventOccurrenceDB
        {
            get
            {
                return new PreventOccurrenceDB(strConnectionString);
            }
        }
        /// <summary>
        /// Also built anew on each access; besides the connection settings it receives the hosting
        /// environment and the context accessor, and it handles the document fetch and delete
        /// calls.
        /// </summary>
        private PreventOccurrenceService _PreventOccurrenceService
        {
            get
            {
                return new PreventOccurrenceService(strConnectionString, environment, _context);
            }
        }

        /// <summary>
        /// Used only to turn document rows into the view items returned inside
        /// GetPreventOccurrenceAllDetail.
        /// </summary>
        private CommonDllService _commonDllService
        {
            get
            {
                return new CommonDllService(strConnectionString, _context, _Configuration, options);
            }
        }

        /// <summary>
        /// Builds the complete screen model in one reply. It covers the header fields, the three
        /// child lists, the document views and the document-standard choices. Missing pieces are
        /// replaced by empty lists and blank strings, so the encrypted JSON keeps the same shape
        /// whether or not the record exists.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPreventOccurrenceAllDetail()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();            

            try
            {
                // This empty instance is overwritten by the deserialized body; an empty body or
                // the JSON literal null leaves the variable null and sends control to the default
                // branch.
                PreventOccurrence PreventOccurrence = new PreventOccurrence();
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // Keeps a reference to the caller's object because PreventOccurrence is reassigned
                // to the database result below. The IncidentId the caller sent is still needed
                // after that.
                PreventOccurrence PreventOccurrenceRequest = PreventOccurrence;

                PreventOccurrence PreventOccurrenceResult = new PreventOccurrence();

                if (PreventOccurrence != null)
                {
                    // The request object acts as the lookup filter. What comes back replaces it,
                    // and every later query in this branch uses the stored record rather than the
                    // request.
                    PreventOccurrence PreventOccurrence1 = await _preventOccurrenceDB.PreventOccurrenceDetailGet(PreventOccurrence, cOrgId);

                    PreventOccurrence = PreventOccurrence1;
                    // An Id above zero marks a stored record. A null result or Id 0 falls to the
                    // else branch, which returns blank defaults and still sets IncidentId from the
                    // request further down.
                    if (PreventOccurrence != null && PreventOccurrence.Id > 0)
                    {
                        PreventOccurrenceResult.Id = PreventOccurrence.Id;
                        PreventOccurrenceResult.IncidentId = PreventOccurrence.IncidentId;
                        PreventOccurrenceResult.IncidentNo = PreventOccurrence.IncidentNo;
                        PreventOccurrenceResult.FeasibleHorizontalDeployment = PreventOccurrence.FeasibleHorizontalDeployment;
                        

                        List<PreventiveMeasures> _PreventiveMeasuresList = await _preventOccurrenceDB.PreventiveMeasuresGet(PreventOccurrence, cOrgId);
                        // A null or empty list from the database is swapped for a new empty list,
                        // so the JSON always has [] rather than null; the team and responsible
                        // lists below follow the same rule.
                        if (_PreventiveMeasuresList != null && _PreventiveMeasuresList.Count > 0)
                        { PreventOccurrenceResult.lPreventiveMeasuresList = _PreventiveMeasuresList; }
                        else { PreventOccurrenceResult.lPreventiveMeasuresList = new List<PreventiveMeasures>(); }

                        List<PreventOccurrenceTeam> _PreventOccurrenceTeamList = await _preventOccurrenceDB.PreventOccurrenceTeamGet(PreventOccurrence, cOrgId);
                        if (_PreventOccurrenceTeamList != null && _PreventOccurrenceTeamList.Count > 0)
                        { PreventOccurrenceResult.lPreventOccurrenceTeamList = _PreventOccurrenceTeamList; }
                        else { PreventOccurrenceResult.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>(); }

                        List<PreventOccurrenceResponsible>? _PreventOccurrenceResponsibleList =
                            await _preventOccurrenceDB.PreventOccurrenceResponsibleGet(PreventOccurrence, cOrgId);
                        if (_PreventOccurrenceResponsibleList != null && _PreventOccurrenceResponsibleList.Count > 0)
                        { PreventOccurrenceResult.lPreventOccurrenceResponsibleList = _PreventOccurrenceResponsibleList; }
                        else { PreventOccurrenceResult.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>(); }

                        // Document rows are looked up by the stored record's Id. Only the first
                        // table of the DataSet is read, and only when it has at least one row.
                        DataSet ds_PreventOccurrenceDocument = await _preventOccurrenceDB.GetPreventOccurrenceDocument(PreventOccurrence.Id, cOrgId);
                        List<CommonDllDetail.MobDocumentView> MobDocumentView = new List<CommonDllDetail.MobDocumentView>();
                        List<CommonDllDetail.MobDocumentView> lPreventOccurrenceDocumentsList = null;
                        if (ds_PreventOccurrenceDocument != null && ds_PreventOccurrenceDocument.Tables.Count > 0 && ds_PreventOccurrenceDocument.Tables[0].Rows.Count > 0)
                        {
                            // Each row becomes a view item tagged with the organisation and the
                            // PreventOccurrence folder, and EmployeeId holds the record's Id. A
                            // DocumentId or Type that is empty or non-numeric makes
                            // Convert.ToInt32 throw, which ends the action with status -1.
                            lPreventOccurrenceDocumentsList = ds_PreventOccurrenceDocument.Tables[0].AsEnumerable().Select(r => new CommonDllDetail.MobDocumentView
                            {
                                FileName = r["FileName"].ToString(),
                                DocumentId = Convert.ToInt32(r["DocumentId"].ToString()),
                                Type = Convert.ToInt32(r["Type"].ToString()),
                                OrgId = cOrgId,
                                FolderName = "PreventOccurrence",
                                EmployeeId = PreventOccurrence.Id
                            }).ToList();
                        }

                        // With no document rows the list passed here is still null. A null or
                        // empty answer from DocumentShow is replaced by an empty list.
                        List<CommonDllDetail.MobDocumentViewListOut> DocumentViewList = _commonDllService.DocumentShow(lPreventOccurrenceDocumentsList);
                        if (DocumentViewList != null && DocumentViewList.Count > 0)
                        { PreventOccurrenceResult.lPreventOccurrenceDocumentsList = DocumentViewList; }
                        else { PreventOccurrenceResult.lPreventOccurrenceDocumentsList = new List<CommonDllDetail.MobDocumentViewListOut>(); }
                    }
                    else
                    {
                        // The not-found branch. It leaves IncidentId unset, because that value is
                        // copied from the request after the branches join.
                        PreventOccurrenceResult.lPreventiveMeasuresList = new List<PreventiveMeasures>();
                        PreventOccurrenceResult.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                        PreventOccurrenceResult.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                        PreventOccurrenceResult.lPreventOccurrenceDocumentsList = new List<CommonDllDetail.MobDocumentViewListOut>();
                        PreventOccurrenceResult.Id = 0;
                        PreventOccurrenceResult.IncidentNo = "";
                        PreventOccurrenceResult.FeasibleHorizontalDeployment = "";
                    }
                }
                else
                {
                    PreventOccurrenceResult.lPreventiveMeasuresList = new List<PreventiveMeasures>();
                    PreventOccurrenceResult.lPreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                    PreventOccurrenceResult.lPreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                    PreventOccurrenceResult.lPreventOccurrenceDocumentsList = new List<CommonDllDetail.MobDocumentViewListOut>();
                    PreventOccurrenceResult.Id = 0;
                    PreventOccurrenceResult.IncidentNo = "";
                    PreventOccurrenceResult.FeasibleHorizontalDeployment = "";
                }

                // Document-standard choices are loaded on every path, found or not, so a client
                // can fill its dropdown even when creating a new record.
                List<SelectListItem> DocStandard = await _preventOccurrenceDB.LoadPreDocStandard(cOrgId);
                if (DocStandard != null && DocStandard.Count > 0)
                {
                    PreventOccurrenceResult.DocStandard = DocStandard;
                }
                else
                {
                    PreventOccurrenceResult.DocStandard = new List<SelectListItem>();
                }
                // Runs after both branches and overwrites any IncidentId taken from the database.
                // For example, a request with IncidentId 42 whose lookup finds nothing still
                // returns Id 0, IncidentNo "" and IncidentId 42.
                if (PreventOccurrenceRequest != null)
                {
                    PreventOccurrenceResult.IncidentId = PreventOccurrenceRequest.IncidentId;
                }


                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The whole assembled object is serialized and encrypted as one string. StatusCode
                // 1 is returned even when no stored record was found.
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PreventOccurrenceResult));
            }
            catch (Exception ex)
            {
                // Any exception is logged with its stack trace and reported as status -1 with a
                // fixed message; Data stays unset.
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Returns only the document-standard choices for the organisation named in the OrgId
        /// header and reads no request body. A null or empty list gives status 3 instead of an
        /// empty array.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> LoadPreDocStandard()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                // Convert.ToInt32 of the header text throws FormatException when the header is
                // absent, because the header then reads as an empty string. That failure lands in
                // the catch below as status -1.
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                List<SelectListItem> DocStandard = await _preventOccurrenceDB.LoadPreDocStandard(cOrgId);
                if (DocStandard == null || DocStandard.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(DocStandard));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Passes the request straight to the master-detail query and returns the raw DataSet.
        /// Newtonsoft serializes it as an object keyed by table name, each holding an array of row
        /// objects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> PreventOccurrenceMasterDetailGet()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }

                // Starts as an empty DataSet so that a null body skips the query and yields status
                // 3 through the empty-tables check rather than an exception.
                DataSet ds = new DataSet();
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                if (PreventOccurrence != null)
                {
                    DataSet ds_PreventOccurrence = await _preventOccurrenceDB.PreventOccurrenceMasterDetailGet(PreventOccurrence, cOrgId);
                    ds = ds_PreventOccurrence;
                }

                // Only the first table decides "found"; when it has rows, the whole DataSet is
                // returned, including any further tables.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";                    
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Returns the preventive measures of one prevent-occurrence record, optionally narrowed to
        /// a single measure by PreventiveMeasuresId.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPreventiveMeasures()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                PreventOccurrence PreventOccurrence = new PreventOccurrence();

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                List<PreventiveMeasures> _PreventiveMeasuresList = new List<PreventiveMeasures>();
                if (PreventOccurrence != null)
                {
                    List<PreventiveMeasures> _PreventiveMeasuresList1 = await _preventOccurrenceDB.PreventiveMeasuresGet(PreventOccurrence, cOrgId);
                    _PreventiveMeasuresList = _PreventiveMeasuresList1;
                    // A positive PreventiveMeasuresId filters the fetched list in memory. For
                    // example, stored measures with Ids 5, 7 and 9 and a requested Id of 7 return
                    // just the measure with Id 7, while a requested Id of 8 leaves an empty list
                    // and gives status 3. Zero or a negative value returns the full list.
                    if (PreventOccurrence.PreventiveMeasuresId > 0)
                    {
                        _PreventiveMeasuresList = _PreventiveMeasuresList.AsEnumerable().Where(e => e.Id == PreventOccurrence.PreventiveMeasuresId).ToList();
                    }
                }

                if (_PreventiveMeasuresList == null || _PreventiveMeasuresList.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";                    
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_PreventiveMeasuresList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Returns the team members of a record, optionally narrowed to one member by
        /// PreventOccurrenceTeamId, using the same fetch-then-filter steps as
        /// GetPreventiveMeasures.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPreventOccurrenceTeam()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                PreventOccurrence PreventOccurrence = new PreventOccurrence();

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                List<PreventOccurrenceTeam> _PreventOccurrenceTeamList = new List<PreventOccurrenceTeam>();
                if (PreventOccurrence != null)
                {
                    List<PreventOccurrenceTeam> _PreventOccurrenceTeamList1 = await _preventOccurrenceDB.PreventOccurrenceTeamGet(PreventOccurrence, cOrgId);
                    _PreventOccurrenceTeamList = _PreventOccurrenceTeamList1;
                    // Filtering happens after the database call, so the query always reads the
                    // full team and the Id match is done in memory against each entry's Id.
                    if (PreventOccurrence.PreventOccurrenceTeamId > 0)
                    {
                        _PreventOccurrenceTeamList = _PreventOccurrenceTeamList.AsEnumerable().Where(e => e.Id == PreventOccurrence.PreventOccurrenceTeamId).ToList();
                    }
                }

                if (_PreventOccurrenceTeamList == null || _PreventOccurrenceTeamList.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_PreventOccurrenceTeamList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Returns the responsible persons of a record, optionally narrowed to one by
        /// PreventOccurrenceResponsibleId, and gives status 3 when the list is null or ends up
        /// empty.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPreventOccurrenceResponsible()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                PreventOccurrence PreventOccurrence = new PreventOccurrence();

                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                List<PreventOccurrenceResponsible> _PreventOccurrenceResponsibleList = new List<PreventOccurrenceResponsible>();
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());

                if (PreventOccurrence != null)
                {
                    List<PreventOccurrenceResponsible> _PreventOccurrenceResponsibleList1 =
                        await _preventOccurrenceDB.PreventOccurrenceResponsibleGet(PreventOccurrence, cOrgId);
                    _PreventOccurrenceResponsibleList = _PreventOccurrenceResponsibleList1;
                    if (PreventOccurrence.PreventOccurrenceResponsibleId > 0)
                    {
                        _PreventOccurrenceResponsibleList = _PreventOccurrenceResponsibleList.AsEnumerable()
                            .Where(e => e.Id == PreventOccurrence.PreventOccurrenceResponsibleId).ToList();
                    }
                }

                if (_PreventOccurrenceResponsibleList == null || _PreventOccurrenceResponsibleList.Count == 0)
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(_PreventOccurrenceResponsibleList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Fetches the document listing for one record through the service. Read and delete rights
        /// are worked out first and passed along with the record Id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetPreventOccurrenceDocuments()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }

                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // A signed-in user has the rights that the Prevent Occurrence screen gives the documents; the app without a session sends its own.
                ReadPermission = SessionHelper.SecuritySession.UserProfile != null ? new InitialIncidentLogDB(strConnectionString).GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D8, Core.Framework.BaseFrameworkBE.PermissionType.Read, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType) : Convert.ToBoolean(_context.HttpContext.Request.Headers["ReadPermission"].ToString());
                DeletePermission = SessionHelper.SecuritySession.UserProfile != null ? new InitialIncidentLogDB(strConnectionString).GetDesciplinePermission(InitialIncidentLogEnums.Disciplines.D8, Core.Framework.BaseFrameworkBE.PermissionType.Delete, SessionHelper.InitialIncidentLogSession.IncidentLog_AccessType) : Convert.ToBoolean(_context.HttpContext.Request.Headers["DeletePermission"].ToString());

                string AttachmentResult = string.Empty;
                if (PreventOccurrence != null)
                {
                    // The service is given the record Id, the organisation and both rights, and it
                    // answers with a string. A null body skips the call, so the empty string below
                    // yields status 3.
                    string _AttachmentResult = await _PreventOccurrenceService.GetDocumentById(PreventOccurrence.Id, cOrgId, ReadPermission, DeletePermission);
                    AttachmentResult = _AttachmentResult;
                }

                if (string.IsNullOrEmpty(AttachmentResult))
                {
                    commonDataOut.StatusCode = 3;
                    commonDataOut.StatusMessage = "Data Not Found";                    
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The service's string is serialized again, so the decrypted Data is a quoted JSON
                // string wrapping the service's text, not the text itself.
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(AttachmentResult));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Saves the prevent-occurrence header first and then, if the body carries preventive
        /// measures, saves them under the Id the header save returned. On success it replies with
        /// that Id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdatePreventOccurrence()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                int PreventOccurrenceId = 0;
                int PreventiveMeasuresId = 0;
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }                
                // A missing UserId claim gives Convert.ToInt64 a null, which it turns into 0. The
                // OrgId and StoreLocationId headers are parsed as integers, and an empty header
                // throws.
                cUserId = Convert.ToInt64(_context.HttpContext.User.FindFirst("UserId")?.Value);
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                // The header save runs before anything is checked. Its return value is treated as
                // the record Id, and any value below 1 counts as failure.
                PreventOccurrenceId = await _preventOccurrenceDB.PreventOccurrenceAdd(PreventOccurrence, cOrgId, cUserId, cStoreLocationId);

                // Measures are linked through the Id returned by the header save, not the Id in
                // the request. A newly created record, whose request Id is 0, therefore has its
                // measures tied to the fresh Id.
                if (PreventOccurrenceId > 0 && PreventOccurrence != null && PreventOccurrence.lPreventiveMeasuresList != null && PreventOccurrence.lPreventiveMeasuresList.Count > 0)
                {
                    List<PreventiveMeasures> PreventiveMeasuresList = PreventOccurrence.lPreventiveMeasuresList;
                    if (PreventiveMeasuresList != null && PreventiveMeasuresList.Count > 0)
                    {
                        int result = await _preventOccurrenceDB.PreventiveMeasuresAdd(PreventOccurrenceId, PreventiveMeasuresList, cOrgId, cUserId, cStoreLocationId);
                        PreventiveMeasuresId = result;
                        // A measures result below 1 stops the action. Whether the message says
                        // saving or updation depends on whether the request Id was 0. This check
                        // comes after the header save, so the header write has already been
                        // attempted.
                        if (PreventiveMeasuresId < 1)
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = PreventOccurrence.Id == 0 ? "Error on saving Preventive Measures" : "Error on updation Preventive Measures";
                            return commonDataOut;
                        }
                    }
                }
                

                // Reached when no measures were sent or they were saved; a header result below 1
                // reports failure, worded from the request Id as above.
                if (PreventOccurrenceId < 1)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = PreventOccurrence.Id == 0 ? "Error on saving" : "Error on updation";
                    return commonDataOut;
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                // The reply data is just the header Id as JSON, for example 57.
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PreventOccurrenceId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }



        /// <summary>
        /// Saves only the preventive-measures list, under the Id the request carries. If no list or
        /// an empty list is sent, nothing is written and the reply is status 1 with data 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdatePreventiveMeasures()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                int PreventiveMeasuresId = 0;
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cUserId = Convert.ToInt64(_context.HttpContext.User.FindFirst("UserId")?.Value);
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                if (PreventOccurrence != null && PreventOccurrence.lPreventiveMeasuresList != null && PreventOccurrence.lPreventiveMeasuresList.Count > 0)
                {
                    List<PreventiveMeasures> PreventiveMeasuresList = PreventOccurrence.lPreventiveMeasuresList;
                    if (PreventiveMeasuresList != null && PreventiveMeasuresList.Count > 0)
                    {
                        // The request's Id is passed unchanged. With Id 0 the message chosen on
                        // failure is "Error on saving", with any other Id "Error on updation".
                        int result = await _preventOccurrenceDB.PreventiveMeasuresAdd(PreventOccurrence.Id, PreventiveMeasuresList, cOrgId, cUserId, cStoreLocationId);
                        PreventiveMeasuresId = result;
                        
                        if (PreventiveMeasuresId < 1)
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = PreventOccurrence.Id == 0 ? "Error on saving" : "Error on updation";
                            return commonDataOut;
                        }
                    }
                }
                // On success, Data is the value PreventiveMeasuresAdd returned, or 0 when the list
                // was skipped.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PreventiveMeasuresId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Saves the team list under the request's record Id. It works like
        /// SaveOrUpdatePreventiveMeasures, including status 1 with data 0 when no team entries are
        /// sent.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdatePreventOccurrenceTeam()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                int PreventOccurrenceTeamId = 0;
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cUserId = Convert.ToInt64(_context.HttpContext.User.FindFirst("UserId")?.Value);
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                if (PreventOccurrence != null && PreventOccurrence.lPreventOccurrenceTeamList != null && PreventOccurrence.lPreventOccurrenceTeamList.Count > 0)
                {
                    List<PreventOccurrenceTeam> PreventOccurrenceTeamList = PreventOccurrence.lPreventOccurrenceTeamList;
                    if (PreventOccurrenceTeamList != null && PreventOccurrenceTeamList.Count > 0)
                    {
                        // A result below 1 is reported as status -1. Any positive value is
                        // returned to the caller as the reply data.
                        int result = await _preventOccurrenceDB.PreventOccurrenceTeamAdd(PreventOccurrence.Id, PreventOccurrenceTeamList, cOrgId, cUserId, cStoreLocationId);
                        PreventOccurrenceTeamId = result;
                        if (PreventOccurrenceTeamId < 1)
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = PreventOccurrence.Id == 0 ? "Error on saving" : "Error on updation";
                            return commonDataOut;
                        }
                    }
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PreventOccurrenceTeamId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Saves the responsible-persons list under the request's record Id. Like the other list
        /// saves, it treats a missing or empty list as success with data 0.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> SaveOrUpdatePreventOccurrenceResponsible()
        {
            CommonDataOut commonDataOut = new CommonDataOut();

            try
            {
                int PreventOccurrenceResponsibleId = 0;
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cUserId = Convert.ToInt64(_context.HttpContext.User.FindFirst("UserId")?.Value);
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                cStoreLocationId = Convert.ToInt32(_context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                if (PreventOccurrence != null && PreventOccurrence.lPreventOccurrenceResponsibleList != null && PreventOccurrence.lPreventOccurrenceResponsibleList.Count > 0)
                {
                    List<PreventOccurrenceResponsible> PreventOccurrenceResponsibleList = PreventOccurrence.lPreventOccurrenceResponsibleList;
                    if (PreventOccurrenceResponsibleList != null && PreventOccurrenceResponsibleList.Count > 0)
                    {
                        // The Id, list, organisation, user and store location are passed in that
                        // order. A result below 1 is read as failure.
                        int result = await _preventOccurrenceDB.PreventOccurrenceResponsibleAdd(PreventOccurrence.Id,
                            PreventOccurrenceResponsibleList, cOrgId, cUserId, cStoreLocationId);
                        PreventOccurrenceResponsibleId = result;
                        if (PreventOccurrenceResponsibleId < 1)
                        {
                            commonDataOut.StatusCode = -1;
                            commonDataOut.StatusMessage = PreventOccurrence.Id == 0 ? "Error on saving" : "Error on updation";
                            return commonDataOut;
                        }
                    }
                }
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(PreventOccurrenceResponsibleId));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }

        /// <summary>
        /// Deletes a document through the service using only the Id from the body; no OrgId header
        /// is read here. A null body throws at the Id access and is reported as status -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteUploadedDocument()
        {            
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }

                // The service answers with a DataSet; an empty first table is taken to mean
                // nothing was deleted.
                DataSet ds = await _PreventOccurrenceService.DeleteDocument(PreventOccurrence.Id);
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    // Document deletion failure uses its own status code, -11, unlike the -1 used
                    // by the other failure paths.
                    commonDataOut.StatusCode = -11;
                    commonDataOut.StatusMessage = "Error on deletion";                    
                    return commonDataOut;
                }

                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(ds));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
        /// <summary>
        /// Deletes a prevent-occurrence record and turns the database result into a status. A
        /// result of 0 becomes -1, -101 becomes -101 with the referenced-record message, and any
        /// other value becomes status 1 with that value as the reply data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeletePreventOccurrence()
        {
            int result = 0;
            CommonDataOut commonDataOut = new CommonDataOut();
            try
            {
                PreventOccurrence PreventOccurrence;
                using (var reader = new StreamReader(Request.Body))
                {
                    var body = await reader.ReadToEndAsync();
                    PreventOccurrence = Newtonsoft.Json.JsonConvert.DeserializeObject<PreventOccurrence>(body.ToString());
                }
                cOrgId = Convert.ToInt32(_context.HttpContext.Request.Headers["OrgId"].ToString());
                // The whole deserialized request is passed as the delete filter together with the
                // organisation from the header.
                int _result = await _preventOccurrenceDB.PreventOccurrenceDelete(PreventOccurrence, cOrgId);
                result = _result;
                if (result == 0)
                {
                    commonDataOut.StatusCode = -1;
                    commonDataOut.StatusMessage = "Error on deletion";                    
                    return commonDataOut;
                }
                // This check follows the zero check, so a record still referenced elsewhere
                // reaches the caller as -101 rather than as a generic deletion error.
                if (result == -101)
                {
                    commonDataOut.StatusCode = -101;
                    commonDataOut.StatusMessage = "Record referred can not be deleted";                    
                    return commonDataOut;
                }
                
                // Any result other than 0 or -101 reaches this point and is returned in Data, so
                // the caller receives the database's value as well as status 1.
                commonDataOut.StatusCode = 1;
                commonDataOut.StatusMessage = "Success";
                commonDataOut.Data = Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOut.StatusCode = -1;
                commonDataOut.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOut;
        }
    }
}
