/*
 * Serves a versioned, bearer-authenticated JSON API that lets mobile clients save, list,
 * soft-delete and filter hazard statements, load their dropdown and sub-classification lists, and
 * list, upload and delete their attached documents. The constructor takes the organisation from an
 * "OrgId" request header when no session profile exists, and from the session otherwise, then
 * picks that organisation's connection strings. Each data-access helper property builds a fresh
 * object from those strings on every access. Most actions read the raw request body as JSON, call
 * the data layer, and return a CommonDataOut whose Data is JSON passed through
 * Common.EncryptAPIData_unicode. Every catch logs through Serilog and reports status code -1
 * instead of letting the exception escape.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.Safety.HiraBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Business.Safety.HiraDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Portal.Portal.Entity;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Safety.Hira;
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using System.Configuration;
using System.Data;
using System.Data.SqlTypes;
using Microsoft.Data.SqlClient;
using Microsoft.Azure.Storage.Auth;
using Microsoft.Azure.Storage.Blob;
using Serilog;
using System.Net;
using Microsoft.Azure.Storage;
using Microsoft.IdentityModel.Tokens;

namespace LordeFen.Web.Controllers
{
    /// <summary>
    /// Actions are reached through the route template, so each method name is the last URL segment,
    /// for example api/v1.0/Hira/MobileHiraGetList, and every action needs a caller authenticated
    /// under the "Bearer" scheme.
    /// </summary>
    [ApiController]
    [ApiVersion("1.0")]
    [Authorize(AuthenticationSchemes = "Bearer")]
    [DecryptAPIRequest(2, 5, 4)]
    [Route("api/v{version:apiVersion}/[controller]/[action]")]
    public class HiraController : ControllerBase
    {
        /// <summary>
        /// Set once in the constructor for the organisation resolved there; every helper property
        /// below passes it on, so all queries in one request target the same organisation's
        /// database.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IHttpContextAccessor _context;
        private readonly IConfiguration _Configuration;
        private readonly IWebHostEnvironment env;
        /// <summary>
        /// Holds the three lists that MobileHiraDropdownsLists serializes in one response, so these
        /// property names become the JSON keys the client reads.
        /// </summary>
        private class Dropdwons
        {
            public List<SelectListItem>? DepartmentList { get; set; }
            public List<SelectListItem>? EmployeeList { get; set; }
            public List<SelectListItem>? ClassificationsList { get; set; }
        }

        #region CommonProperties
        private readonly IWebHostEnvironment Environment;
        public readonly string DocumentPath;
        public readonly string StorageConnection;
        /// <summary>
        /// Per-request context: cOrgId is fixed in the constructor, while cLocationId,
        /// cStoreLocationId and cUserId are filled from request headers inside the actions that
        /// need them.
        /// </summary>
        public int cOrgId;
        public int cLocationId;
        public int cStoreLocationId;
        public Int64 cUserSourceId;
        public Int64 cUserId;
        public string cSessionId;
        /// <summary>
        /// Filled only by MobileHiraGetList, and only when the filter names a single record; in
        /// every other case they stay null and serialize as null.
        /// </summary>
        public List<HiraControlMeasures>? HiraAvailableControlMeasures { get; set; }
        public List<HiraControlMeasures>? HiraAdditionalControlMeasures { get; set; }
        public List<Tag>? TagsList { get; set; }
        /// <summary>
        /// True when the organisation came from the "OrgId" header instead of the session;
        /// MobileHiraSaveOrUpdate passes it on to CommonHira.UploadFile.
        /// </summary>
        public bool IsSendByAPI { get; set; }
        #endregion

        #region Constructor
        public HiraController(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor context, IConfiguration configuration, IWebHostEnvironment webHostEnvironment)
        {

            this._context = context;
            this._Configuration = configuration;
            env = _env;

            // The header branch runs only when "OrgId" is non-empty and there is no session
            // profile; the else branch needs SecuritySession.UserProfile to be set. int.Parse
            // throws on a non-numeric header, so construction fails before any action runs.
            if (_context.HttpContext.Request.Headers["OrgId"].ToString() != "" && SecuritySession.UserProfile == null)
            {
                // The header is parsed twice, once for the connection strings and once for cOrgId,
                // so a header of "12" gives both the connection strings and the id of organisation
                // 12.
                this.strConnectionString = Common.GetConnectionStringByOrgId(int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]), this._Configuration);
                cOrgId = int.Parse((string)_context.HttpContext.Request.Headers["OrgId"]);
                this.IsSendByAPI = true;
            }
            else
            {
                this.strConnectionString = Common.GetConnectionStringByOrgId(SecuritySession.UserProfile.OrgId, this._Configuration);
                cOrgId = SecuritySession.UserProfile.OrgId;
                this.IsSendByAPI = false;
            }


            Environment = webHostEnvironment;
            // Read through the IConfiguration indexer, which returns null for a missing key;
            // DocumentPath is the base used for "Different Drive" document URLs and file paths.
            StorageConnection = configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
        }
        #endregion

        #region Object Region
        /// <summary>
        /// A new HiraDB is built on each access, so two uses in one action work on separate objects
        /// that share only the connection strings.
        /// </summary>
        public HiraDB HiraDB
        {
            get { return new HiraDB(this.strConnectionString); }
        }

        public CommonHira CommonHira
        {
            get { return new CommonHira(env, this.strConnectionString, this._Configuration); }
        }

        public clConn ClConn
        {
            get { return new clConn(this.strConnectionString); }
        }

        public CommonUtilityDB CommonUtilityDB
        {
            get { return new CommonUtilityDB(this.strConnectionString); }
        }

        /// <summary>
        /// Builds another controller directly, handing it this request's accessor, configuration
        /// and connection strings; only UploadHiraDocument uses it.
        /// </summary>
        CommonDocumentUploadController commonDocumentUpload { get { return new CommonDocumentUploadController(env, this.strConnectionString, _context, _Configuration); } }
        /// <summary>
        /// Used to read per-organisation settings such as "Utility.UploadConfiguration" through
        /// GetUserConfigurationValueDirect.
        /// </summary>
        Helper helperObj { get { return new Helper(strConnectionString); } }
        #endregion

        #region mobile Hira
        #region Hira Tile
        #region Hira Save
        /// <summary>
        /// Saves the statement first and, only when that returns a positive id, uploads its file
        /// and saves its control measures and tags under that id; the children need the id, so the
        /// order cannot be swapped. Requires numeric "StoreLocationId" and "UserId" headers; an
        /// empty header makes Convert throw, and the action returns -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraSaveOrUpdate()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            int HiraId;
            try
            {
                string strParam;
                HiraHazardStatement? Hira;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strParam1 = await sr.ReadToEndAsync();
                    strParam = strParam1;
                    Hira = JsonConvert.DeserializeObject<HiraHazardStatement>(strParam.ToString());
                }
                cStoreLocationId = Convert.ToInt32(this._context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                cUserId = Convert.ToInt64(this._context.HttpContext.Request.Headers["UserId"].ToString());

                // The setting comes back as a string; Convert.ToBoolean reads "True" or "False" in
                // any case and turns null into false. When the flag is on and the payload has
                // special characters, the request is rejected before anything is saved.
                var specialCharOn = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Security.IsSpecialCharacterAllowInAttachment", 0));
                if (specialCharOn && LordeFen.Core.Common.Common.HasSpecialCharacters(Hira))
                {
                    commonDataOutObj.StatusCode = -1;
                    commonDataOutObj.StatusMessage = "Special characters are not allowed in input.";
                    return commonDataOutObj;
                }

                // A positive result is the new record's id and -101 means the reference id already
                // exists. Any other value skips both branches and returns the CommonDataOut with
                // its default fields.
                HiraId = await HiraDB.HiraHazardStatementSave(Hira, cStoreLocationId, cOrgId, cUserId);

                if (HiraId > 0)
                {
                    // The upload runs after the save so the file can be stored under the new
                    // HiraId.
                    if (Hira.Filepath != null)
                    {
                        Dictionary<string, string> result = await CommonHira.UploadFile(Hira.Filepath, HiraId, cOrgId, cUserId, IsSendByAPI);
                    }
                    // HiraControlMeasures must be non-null for Count. Select is lazy and only
                    // mutates items while ToList runs, so ToList is what stamps HiraId on every
                    // measure; without it the ids would never be set.
                    if (Hira.HiraControlMeasures.Count > 0)
                    {
                        Hira.HiraControlMeasures = Hira.HiraControlMeasures
                            .Select(c => { c.HiraHazardId = HiraId; return c; })
                            .ToList();
                        await HiraDB.HiraControlMeasuresSave(Hira.HiraControlMeasures, cUserId);
                    }
                    if (Hira.tag.Count > 0)
                    {
                        // Only changed tags are sent: from three tags where one IsNew, one
                        // IsObsolete and one neither, two are saved. If none changed, HiraTagsSave
                        // still receives an empty list.
                        Hira.tag = Hira.tag
                            .Where(c => c.IsNew || c.IsObsolete)
                            .Select(c => { c.HiraHazardId = HiraId; return c; })
                            .ToList();

                        await HiraDB.HiraTagsSave(Hira.tag, cUserId);
                    }

                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    // Data is the new id as JSON, for example 57 becomes "57", before it is
                    // encrypted.
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(HiraId));
                }
                else if (HiraId == -101)
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Reference ID Already Exists";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
        #region Hira Documnet List
        /// <summary>
        /// Maps the organisation's upload setting to a storage type, loads the statement's
        /// documents for that type, and gives each one a download URL built the way that storage
        /// type expects.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraDocumentList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();

            HiraDocuments b = new HiraDocuments();
            List<HiraDocuments> h = new List<HiraDocuments>();
            try
            {
                string strParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strParam1 = await sr.ReadToEndAsync();
                    strParam = strParam1;
                    b = JsonConvert.DeserializeObject<HiraDocuments>(strParam.ToString());
                }
                string UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration", 0);
                // Null or "Local Drive" maps to 1, "Different Drive" to 2, and any other value to
                // 3; the same mapping picks the URL form in the loop below.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive") { b.ConfigurationTypeId = 1; } else if (UploadConfiguration == "Different Drive") { b.ConfigurationTypeId = 2; } else { b.ConfigurationTypeId = 3; }
                string strQuery = mr.avcb.s+ b.HiraHazardId + " and ConfigurationTypeId = " + b.ConfigurationTypeId + "and IsObsolete = " + 0;
                // The cast needs ExecuteSQLAsync to return a List<HiraDocuments> at runtime; any
                // other concrete type throws InvalidCastException and the action returns -1.
                var result1 = await ClConn.ExecuteSQLAsync<HiraDocuments>(strQuery, System.Data.CommandType.Text);
                h = (List<HiraDocuments>)result1;
                if (h.Count > 0)
                {
                    foreach (HiraDocuments item in h)
                    {
                        if (item.ConfigurationTypeId == 1)
                        {
                            item.DocumentURL = _context.HttpContext.Request.Scheme + "://" + _context.HttpContext.Request.Host.ToString() + "/Content/" + cOrgId + "/HiraDocuments/" + item.HiraHazardId + "/" + item.FileName;
                        }
                        else if (item.ConfigurationTypeId == 2)
                        {
                            item.DocumentURL = DocumentPath + "/Content/" + cOrgId.ToString() + "/HiraDocuments/" + item.HiraHazardId + "/" + item.FileName;
                        }
                        else if (item.ConfigurationTypeId == 3)
                        {
                            item.DocumentURL = AzureStorageProvider.GetAzureFile("Content/" + cOrgId.ToString() + "/HiraDocuments/" + item.HiraHazardId + "/" + item.FileName);
                        }
                    }
                }
                // An empty result still returns Data, as an encrypted empty JSON array, with
                // status 0 instead of 1.
                commonDataOutObj.StatusCode = ((h.Count > 0) ? 1 : 0);
                commonDataOutObj.StatusMessage = ((h.Count > 0) ? ("Success") : "No Record Found");
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(h));
                return commonDataOutObj;
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new CommonDataOut() { Data = "", StatusCode = -1, StatusMessage = "Request failure, please contact to system administrator." };
            }
        }
        #endregion
        #region Hira Get List
        /// <summary>
        /// The body is a HiraHazardStatement used as a filter. Missing dates are widened to an open
        /// range before the list query, and the control measures and tags are added only when one
        /// record is asked for by Id.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraGetList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                HiraHazardStatement FilterData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strParam = await reader.ReadToEndAsync();
                    FilterData = JsonConvert.DeserializeObject<HiraHazardStatement>(strParam.ToString());
                }

                // A date counts as unset when its ToString() is empty, as for a null nullable
                // date. FromDate then becomes SqlDateTime.MinValue, parsed back from its string
                // form, which a SQL datetime parameter can hold.
                if (!string.IsNullOrEmpty(FilterData.FromDate.ToString()))
                {
                    FilterData.FromDate = Convert.ToDateTime(FilterData.FromDate);
                }
                else
                {
                    FilterData.FromDate = DateTime.Parse(SqlDateTime.MinValue.ToString());
                }
                if (!string.IsNullOrEmpty(FilterData.ToDate.ToString()))
                {
                    FilterData.ToDate = Convert.ToDateTime(FilterData.ToDate);
                }
                else
                {
                    // An unset end date becomes DateTime.MaxValue, so with both dates unset the
                    // query is bounded only by location and the other filter fields.
                    FilterData.ToDate = DateTime.MaxValue;
                }
                cStoreLocationId = Convert.ToInt32(this._context.HttpContext.Request.Headers["StoreLocationId"].ToString());
                List<HiraHazardStatement>? HiraList = await HiraDB.GetHiraHazardStatementList(FilterData, cStoreLocationId, cOrgId);

                if (HiraList != null && HiraList.Count > 0)
                {
                    // The third argument, 1 or 2, is all that separates the list stored in
                    // HiraAvailableControlMeasures from the one stored in
                    // HiraAdditionalControlMeasures.
                    if (FilterData.Id > 0)
                    {
                        HiraAvailableControlMeasures = await HiraDB.GetHiraControlMeasures(0, FilterData.Id, 1);
                        HiraAdditionalControlMeasures = await HiraDB.GetHiraControlMeasures(0, FilterData.Id, 2);
                        TagsList = await HiraDB.GetHiraTags(FilterData.Id);
                    }
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    // The client gets all four lists in one encrypted object, keyed by these
                    // property names; the last three are null unless Id was positive.
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new
                    {
                        HiraList = HiraList,
                        HiraAvailableControlMeasures = HiraAvailableControlMeasures,
                        HiraAdditionalControlMeasures = HiraAdditionalControlMeasures,
                        TagsList = TagsList
                    }));
                }
                else
                {
                    // Status 3 covers both a null list and an empty list.
                    commonDataOutObj.StatusCode = 3;
                    commonDataOutObj.StatusMessage = "Data Not Found";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
        #region Hira Dropdown List
        /// <summary>
        /// Returns the department, employee and classification lists in one response. It reads no
        /// body, but it needs a positive "StoreLocationId" header and a positive organisation;
        /// otherwise it returns the CommonDataOut with its default fields and no Data.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraDropdownsLists()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            HiraController.Dropdwons dropdown = new HiraController.Dropdwons();
            try
            {
                cLocationId = Convert.ToInt32(this._context.HttpContext.Request.Headers["StoreLocationId"].ToString());

                if (cLocationId > 0 && cOrgId > 0)
                {
                    dropdown.DepartmentList = await HiraDB.GetDepartmentList(cOrgId);
                    dropdown.EmployeeList = await HiraDB.GetEmployeesList(cOrgId, cLocationId);
                    dropdown.ClassificationsList = await HiraDB.GetHiraClassificationList(cOrgId);
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(dropdown));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion

        #region Hira Get SubclassificationList
        /// <summary>
        /// The body must be a JSON string literal, quotes included; a bare word fails to
        /// deserialize and the action returns -1.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraGetSubClassificationList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string RelatedClassification = "";
            try
            {
                string strParam;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strParam1 = await reader.ReadToEndAsync();
                    strParam = strParam1;
                    RelatedClassification = JsonConvert.DeserializeObject<string>(strParam.ToString());
                }
                // With a non-positive organisation id the lookup is skipped and the default
                // CommonDataOut is returned.
                if (cOrgId > 0)
                {
                    List<SelectListItem>? subClssficationList = await HiraDB.GetHiraSubClassificationList(RelatedClassification, cOrgId);

                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(subClssficationList));
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion

        #endregion
        #region Documents Control
        #region Hira Delete Document
        /// <summary>
        /// The body is a JSON integer hazard id. The stored-file record is read before its database
        /// rows are deleted, because its file name is needed to remove the physical file
        /// afterwards.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraDeleteDocument()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                int HiraHazardId = 0;
                string strParam;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strParam1 = await reader.ReadToEndAsync();
                    strParam = strParam1;
                    HiraHazardId = JsonConvert.DeserializeObject<int>(strParam.ToString());
                }

                var imagePath = "";
                string UploadConfiguration = helperObj.GetUserConfigurationValueDirect(cOrgId, 0, "Utility.UploadConfiguration", 0);
                string wwwrootPath = env.WebRootPath;
                string ProdCode = "";
                // Uses the same configuration mapping as the document list: Local Drive files sit
                // under wwwroot/Content, Different Drive files under DocumentPath, and the third
                // case leaves imagePath empty because the blob path is built separately.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive") { imagePath = wwwrootPath + "/Content/"; ProdCode = "1"; } else if (UploadConfiguration == "Different Drive") { imagePath = DocumentPath + "/"; ProdCode = "2"; } else { ProdCode = "3"; }

                var result = await CommonHira.GetHiraDocument(HiraHazardId, Convert.ToInt32(ProdCode));
                Int32 Count = await HiraDB.DeleteHiraDocument(HiraHazardId);
                // When no document record exists, no file is touched and the status fields keep
                // their defaults, even though DeleteHiraDocument has already run.
                if (result != null)
                {
                    var OrgId = cOrgId;
                    string fileName = result.FileName.ToString();
                    var CBRTransactionDetailsId = result.HiraHazardId.ToString();
                    string uploadedUserId = result.CreatedUserId.ToString();
                    // A file name without a dot makes strPathArray[1] throw; the action then
                    // returns -1 after the database delete has already run.
                    string[] strPathArray = fileName.Split('.');
                    var fileExtn = strPathArray[1];
                    string filePath = "";

                    // For Local Drive, org 3, hazard 7 and a.pdf this gives
                    // {WebRootPath}/Content/3/HiraDocuments/7/a.pdf.
                    filePath = imagePath + OrgId.ToString() + "/" + "HiraDocuments/" + CBRTransactionDetailsId + "/" + fileName;

                    // Only the exact setting "Azure" deletes from blob storage; any other value
                    // takes the file-system branch, including values that mapped to ProdCode 3.
                    if (UploadConfiguration != "Azure")
                    {
                        // The existence check lets a file that is already gone count as success
                        // instead of an error.
                        if (System.IO.File.Exists(filePath))
                        {
                            System.IO.File.Delete(filePath);
                        }
                    }
                    else
                    {
                        AzureStorageProvider.DeleteFile("Content/" + OrgId.ToString() + "/HiraDocuments/" + CBRTransactionDetailsId + "/" + fileName);
                    }
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
        #endregion
        #region Control Measure DB
        [HttpPost]
        public async Task<CommonDataOut> DeleteControlMeasureEmployee()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                HiraHazardStatement _objData;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strParam1 = await reader.ReadToEndAsync();
                    string strParam = strParam1;
                    _objData = JsonConvert.DeserializeObject<HiraHazardStatement>(strParam.ToString());
                }
                string storedProcName = mr.avno.s;
                string Result = await ClConn.ExecuteSQLScalarAsync(storedProcName, CommandType.Text, ClConn.GetSqlParam("@rId", SqlDbType.Int, _objData.Id.ToString()), ClConn.GetSqlParam("@rEmployeeId", SqlDbType.NVarChar, _objData.deleteEmployeesId.ToString()));

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Result));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
        #region Delete myHiraHazard
        /// <summary>
        /// The body is a JSON integer record id; the record is soft-deleted by setting IsObsolete,
        /// not removed.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> DeleteMobileHiraRecord()
        {
            int recordId = 0;
            int Count = 0;
            CommonDataOut commonDataOutObj = new CommonDataOut();

            try
            {
                string strParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strParam1 = await sr.ReadToEndAsync();
                    strParam = strParam1;
                    recordId = JsonConvert.DeserializeObject<int>(strParam.ToString());
                }

                // The trailing "select 1" supplies the scalar, so a run that completes yields 1
                // whether or not a row with that Id existed.
                string UPSQLQry = "update sSafety.tHiraHazardStatement set IsObsolete = 1 WHERE  Id =@rId select 1";
                Count = Convert.ToInt32(await ClConn.ExecuteSQLScalarAsync(UPSQLQry, System.Data.CommandType.Text, ClConn.GetSqlParam("@rId", System.Data.SqlDbType.Int, recordId.ToString())));
                if (Count == 1)
                {
                    commonDataOutObj.StatusCode = 1;
                    commonDataOutObj.StatusMessage = "Success";
                    commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(Count));
                }
                else if (Count == 0)
                {
                    commonDataOutObj.StatusCode = 0;
                    commonDataOutObj.StatusMessage = "Error on Deletion";
                }
                else if (Count == -101)
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "Record referred can not be deleted";
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;

        }
        #endregion
        #region Change in Employer Multi Code
        /// <summary>
        /// The body is a JSON string code. The employee details procedure runs for this
        /// organisation and that code, and the first row's first three columns come back as name,
        /// department and guid.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> MobileHiraEmpMultiCodeChange()
        {
            string FieldValue = string.Empty;
            DataSet employeeDetails = new System.Data.DataSet();
            CommonDataOut commonDataOutObj = new CommonDataOut();
            try
            {
                string strParam;
                using (StreamReader sr = new StreamReader(Request.Body))
                {
                    string strParam1 = await sr.ReadToEndAsync();
                    strParam = strParam1;
                    FieldValue = JsonConvert.DeserializeObject<string>(strParam.ToString());
                }
                // An empty code skips the query, leaving the DataSet with no tables. Tables[0]
                // then throws, as does a code that matches no row, and both cases return "Error on
                // loading data".
                if (!string.IsNullOrEmpty(FieldValue))
                {
                    employeeDetails = await ClConn.getDataSetAsync("[sSafety].[pEmployeeDetails]", CommandType.StoredProcedure, ClConn.GetSqlParam("@rOrgId", SqlDbType.Int, cOrgId), ClConn.GetSqlParam("@rCode", SqlDbType.NVarChar, FieldValue));
                }
                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(new
                {
                    employeeName = employeeDetails.Tables[0].Rows[0][0].ToString(),
                    departmentName = employeeDetails.Tables[0].Rows[0][1].ToString(),
                    employeeGuid = employeeDetails.Tables[0].Rows[0][2].ToString(),
                }));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Error on loading data";
                return commonDataOutObj;
            }
            return commonDataOutObj;
        }
        #endregion
        #region Documents Upload
        /// <summary>
        /// Reads a multipart form, where the "Id" field gives the hazard id and every attached file
        /// is passed in one call to the shared document uploader. Status 1 means the uploader gave
        /// a non-empty value, -2 an empty value, -1 a result that is not a JsonResult, and -101 no
        /// files at all.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> UploadHiraDocument()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            UploadHiralDocumentIn uploadHiralDocumentIn = new UploadHiralDocumentIn();
            List<UploadHiraDocumentOut> uploadHiraDocumentOut = new List<UploadHiraDocumentOut>();
            try
            {
                var formCollection = await HttpContext.Request.ReadFormAsync();
                var form = formCollection;
                // A missing or empty "Id" field becomes 0; a non-numeric one makes Convert throw
                // and the action returns -1.
                uploadHiralDocumentIn.HiraHazardId = string.IsNullOrEmpty((string)form["Id"]) ? 0 : Convert.ToInt32((string)form["Id"]);
                var files = new List<IFormFile>();
                for (int i = 0; i < form.Files.Count; i++)
                {
                    var file = form.Files[i];
                    files.Add(file);
                }
                uploadHiralDocumentIn.FileListIn = files;
                if (uploadHiralDocumentIn.FileListIn != null && uploadHiralDocumentIn.FileListIn.Count > 0)
                {
                    var result = await commonDocumentUpload.UploadDocument((int)uploadHiralDocumentIn.HiraHazardId, 19, "", "", "", null, null, false, null, uploadHiralDocumentIn.FileListIn, 0, 0);
                    var resultObj = result as JsonResult;
                    if (resultObj != null)
                    {
                        // Data carries the string from Value.ToString(), re-serialized as a JSON
                        // string, not the structure of Value itself. A null Value makes this call
                        // throw, and the action returns -1.
                        var resultValue = resultObj.Value.ToString();
                        if (resultValue != "")
                        {
                            commonDataOutObj.StatusCode = 1;
                            commonDataOutObj.StatusMessage = "Success";
                            commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(resultValue));
                        }
                        else
                        {
                            commonDataOutObj.StatusCode = -2;
                            commonDataOutObj.StatusMessage = "No Record Found";
                            commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(""));
                        }
                    }
                    else
                    {
                        commonDataOutObj.StatusCode = -1;
                        commonDataOutObj.StatusMessage = "Something went wrong";
                        commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(""));
                    }
                }
                else
                {
                    commonDataOutObj.StatusCode = -101;
                    commonDataOutObj.StatusMessage = "File is not selected";
                    return commonDataOutObj;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Request failure, please contact to system administrator.";
            }
            return commonDataOutObj;
        }

        #endregion
        #endregion
        #region Get Sub Classification Recommendation List
        /// <summary>
        /// Works like MobileHiraGetSubClassificationList with the same JSON string body, except
        /// that the lookup takes no organisation id and there is no organisation check.
        /// </summary>
        [HttpPost]
        public async Task<CommonDataOut> GetHiraSubClassificationRecommendationList()
        {
            CommonDataOut commonDataOutObj = new CommonDataOut();
            string RelatedClassification = "";
            try
            {
                string strParam;
                using (StreamReader reader = new StreamReader(Request.Body))
                {
                    string strParam1 = await reader.ReadToEndAsync();
                    strParam = strParam1;
                    RelatedClassification = JsonConvert.DeserializeObject<string>(strParam.ToString());
                }
                List<SelectListItem>? subClssficationRecommendationList = await HiraDB.GetHiraSubClassificationRecommendationList(RelatedClassification);

                commonDataOutObj.StatusCode = 1;
                commonDataOutObj.StatusMessage = "Success";
                commonDataOutObj.Data = LordeFen.Core.Common.Common.EncryptAPIData_unicode(JsonConvert.SerializeObject(subClssficationRecommendationList));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                commonDataOutObj.StatusCode = -1;
                commonDataOutObj.StatusMessage = "Something went to wrong, Please contact to administrator";
            }
            return commonDataOutObj;
        }
        #endregion
    }
}
