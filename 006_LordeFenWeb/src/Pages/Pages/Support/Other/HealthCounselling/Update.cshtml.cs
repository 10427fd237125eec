/*
 * Backs a Razor page for viewing, editing and deleting health counselling records, along with
 * their attached documents. The constructor reads configuration, the screen title and the user's
 * Update and Delete permissions. Each handler then answers a client-script call with JSON: records
 * and employee rows come from HealthCounsellingDB, saves go through CommonHealthCounselling, and
 * document lists, document deletes and code lookups run SQL through clConn. The storage setting in
 * UploadConfiguration decides where a document's file is removed from: the web root, a configured
 * drive path, or Azure blob storage.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using System.Data;
using System.Threading.Tasks;
using Serilog;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Infrastructure.Helper;
using LordeFen.Core.Framework;
using LordeFen.Core.Business.Support.OtherBE;
using Microsoft.Azure.Storage;
using Microsoft.AspNetCore.Routing;
using System.Net.Http;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Extensions.Primitives;
using LordeFen.Infrastructure.Business.Support.OtherDA;

namespace LordeFen.Web.Pages.Pages.Support.Other.HealthCounselling
{
    /// <summary>
    /// Page model for the update screen; MasterPageModel receives the accessor and injected
    /// connection options, while this class uses its own connection options built from
    /// configuration.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {

        /// <summary>
        /// Raw value of the Utility.UploadConfiguration user setting; null and "Local Drive" are
        /// treated alike by every handler that reads it.
        /// </summary>
        public readonly string UploadConfiguration;
        public readonly string StorageConnection;
        /// <summary>
        /// Built from IConfiguration in the constructor and handed to every data helper this class
        /// creates.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        private readonly IWebHostEnvironment Environment;
        private readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _httpContextAccessor;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        /// <summary>
        /// Base folder used for document files only when UploadConfiguration is "Different Drive".
        /// </summary>
        public readonly string DocumentPath;
        [BindProperty]
        public long ConnectId { get; set; }
        [BindProperty]
        public string ConnectNo { get; set; }
        [BindProperty]
        public long DoctorId { get; set; }
        [BindProperty]
        public List<SelectListItem> Doctor { get; set; }
        [BindProperty]
        public long ConnectTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ConnectType { get; set; }
        [BindProperty]
        public string Faculty { get; set; }
        [BindProperty]
        public string EmployeeNo { get; set; }
        [BindProperty]
        public string Duration { get; set; }
        [BindProperty]
        public string ConnectDate { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        /// <summary>
        /// Bound as an array so several employee types can be posted at once.
        /// </summary>
        [BindProperty]
        public int[] EmployeeTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> EmployeeType { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        
        public long OtherId { get; set; }
      
        public string EmployeeCode { get; set; }
        public string OtherCode { get; set; }
        public string EmployeeName { get; set; }
        public string OtherName { get; set; }
        [BindProperty]
        public List<GetSelectList> WellnessTypeList { get; set; }


		/// <summary>
		/// Field order matters here: strConnectionString must be set before SetScreenTitle uses it,
		/// and the permission check runs last so AllowEdit and AllowDelete are ready before any
		/// handler executes.
		/// </summary>
		public UpdateModel(IWebHostEnvironment _environment, IOptions<ConnectionStrings> _strConnectionString, Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            Environment = _environment;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)BaseFrameworkBE.SupportScreenId.Other.HealthCounselling, strConnectionString);
            StorageConnection = configuration["appSettings:StorageConnection"];
            // The setting value is converted with ToString here, so its lookup must return a
            // non-null object or construction fails.
            UploadConfiguration = LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            _httpContextAccessor = httpContextAccessor;
            _configuration = configuration;
            DocumentPath = configuration["appSettings:DocumentPath"];
            // Runs once per request, since Razor Pages creates a new page model for each request,
            // so permission changes take effect on the next call.
            GetPermission();
        }
        /// <summary>
        /// Every access builds a fresh clConn, so each GetSqlParam call inside one statement below
        /// runs on its own instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Also rebuilt on each access; holds the drop-down fillers and the save logic.
        /// </summary>
        public CommonHealthCounselling _Common
        {
            get { return new CommonHealthCounselling(strConnectionString); }
        }
     
        /// <summary>
        /// Rebuilt on each access; it reads and deletes counselling rows and lists their employees.
        /// </summary>
        public HealthCounsellingDB _DBObject
        {
            get { return new HealthCounsellingDB(strConnectionString); }
        }
        /// <summary>
        /// AllowCreate is not set here, so it keeps its default of false.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.HealthCounselling, PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.HealthCounselling, (PermissionType)PermissionType.Delete);
        }
        /// <summary>
        /// Loads only the drop-down lists; record data is fetched later by the client through
        /// OnGetHealthCounselling.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                await FillDropDowns();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The three lists load one after another, and any failure stops the rest and is logged by
        /// OnGet.
        /// </summary>
        public async Task FillDropDowns()
        {
            Doctor = await _Common.FillDoctorList();
            ConnectType = await _Common.FillConnectTypeList();
            EmployeeType = await _Common.FillEmployeeTypeList();
        }
        /// <summary>
        /// Looks up a record by both id and number and returns the list of matches as JSON.
        /// </summary>
        public JsonResult OnGetHealthCounselling(long connectid,string number)
        {
            try
            {
                ConnectId = connectid;
                ConnectNo = number;
                LordeFen.Core.Business.Support.OtherBE.HealthCounselling obj = new LordeFen.Core.Business.Support.OtherBE.HealthCounselling();
                obj.Id = connectid;
                obj.HealthCounsellingNumber = number;
                List<LordeFen.Core.Business.Support.OtherBE.HealthCounselling> GET = _DBObject.GetHealthCounselling(obj);
                return new JsonResult(GET);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Reached only after an exception, so the client receives 0 instead of a list.
            return new JsonResult(0);
        }
        /// <summary>
        /// Returns the employees attached to a counselling entry, or 0 on error.
        /// </summary>
        public async Task<JsonResult> OnGetEmployeeList(long connectid)
        {
            try
            {
                List<LordeFen.Core.Business.Support.OtherBE.HealthCounselling> Datas = await _DBObject.GetHealthCounsellingEmployee(connectid);
                return new JsonResult(Datas);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Takes the raw JSON body without a typed model; CreateOrUpdateHC interprets it and
        /// returns a key/value result that is sent back unchanged.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDetails([FromBody] object str)
        {
            // A missing Update permission returns the same 0 as a failed save, so the client
            // cannot tell the two apart.
            if (!AllowEdit)
            {
                return new JsonResult(0);
            }
            try
            {
                IDictionary<string, string> obj = null;
                obj = await _Common.CreateOrUpdateHC(str);
                return new JsonResult(obj);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Deletes a record by id; _number is used only as the audit text.
        /// </summary>
        public async Task<JsonResult> OnGetDelete(long _connectid,string _number)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                LordeFen.Core.Business.Support.OtherBE.HealthCounselling obj = new LordeFen.Core.Business.Support.OtherBE.HealthCounselling();
                obj.Id = _connectid;
                long ReturnCode = 0;
                ReturnCode = await _DBObject.DeleteHealthCounsellingRecord(obj);
                // Only a return code of exactly 1 counts as success and writes the audit entry;
                // any other code is still sent to the client unchanged.
                if (ReturnCode == 1)
                {
                    await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                        LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                        LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                        (int)BaseFrameworkBE.TaskId.Support.HealthCounselling, "Delete", 0, _number, 3, 2023, false, false, null);
                }
                return new JsonResult(ReturnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }
        /// <summary>
        /// Returns the document data for record ExpId as the single string produced by the stored
        /// procedure, or an empty string if an exception occurs.
        /// </summary>
        public async Task<JsonResult> OnGetDocument(long ExpId)
        {
            string strData = "";
            try
            {
                var isReadAllowed = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.HealthCounselling, (PermissionType)PermissionType.Read);
                var isDeleteAllowed = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed((int)BaseFrameworkBE.TaskId.Support.HealthCounselling, (PermissionType)PermissionType.Delete);
                string UploadConfigurationValue;
                // Maps the storage setting to the procedure's numeric code: null or "Local Drive"
                // gives 1, "Different Drive" gives 2, and any other value, "Azure" included, gives
                // 3.
                if (UploadConfiguration == null)
                {
                    UploadConfigurationValue = "1";
                }
                else if (UploadConfiguration == "Local Drive")
                {
                    UploadConfigurationValue = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    UploadConfigurationValue = "2";
                }
                else
                {
                    UploadConfigurationValue = "3";
                }
                // The bit parameters receive bool.ToString() output, "True" or "False". The org id
                // comes from the session, so only the signed-in organisation's documents are
                // requested.
                strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pgetHealthConnectDatas]", CommandType.StoredProcedure
                        , clConnObj.GetSqlParam("@ReqId", SqlDbType.BigInt, ExpId.ToString())
                        , clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, isReadAllowed.ToString())
                        , clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, isDeleteAllowed.ToString())
                , clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, UploadConfigurationValue)
                , clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(strData);
        }
        /// <summary>
        /// Deletes one document row by id, then removes its file from the store chosen by
        /// UploadConfiguration, and returns 1 on success or 0 otherwise.
        /// </summary>
        public async Task<JsonResult> OnGetDocumentDelete(int DELId)
        {
            try
            {
                if (!AllowDelete)
                {
                    return new JsonResult(0);
                }
                string strPath = string.Empty;
                string UploadConfigurationValue;
                var WebRootPath = Environment.WebRootPath;
                // Picks the folder root for non-blob storage: the web root's Content folder for
                // the local setting, or DocumentPath for a separate drive.
                if (UploadConfiguration == null || UploadConfiguration == "Local Drive")
                {
                    strPath = WebRootPath + "/Content/";
                    UploadConfigurationValue = "1";
                }
                else if (UploadConfiguration == "Different Drive")
                {
                    strPath = DocumentPath + "/";
                    UploadConfigurationValue = "2";
                }
                else
                {
                    // strPath stays empty here, because blob names are built separately below.
                    UploadConfigurationValue = "3";
                }
                // The procedure receives the storage code as @flag and returns the deleted
                // document's name and owning record id, which are used to find the file.
                var FileData = await clConnObj.getDataSetAsync("[sSupport].[pdeleteHealthConnectDatas]", System.Data.CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@id", System.Data.SqlDbType.Int, 4, DELId.ToString())
                    , clConnObj.GetSqlParam("@flag", System.Data.SqlDbType.SmallInt, (UploadConfigurationValue)));
                // File removal runs only when the helper's check on the returned data set passes;
                // the audit entry below is written either way.
                if (LordeFen.Core.Common.Common.CheckDsIsNull(FileData))
                {
                    var orgid = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    var fileName = FileData.Tables[0].Rows[0]["name"].ToString();
                    var Id = FileData.Tables[0].Rows[0]["MaintenenceId"].ToString();

                    // The extension is the text after the first dot: "report.pdf" gives "pdf". A
                    // name with no dot throws, and the catch then returns 0.
                    string strtype = fileName.Split('.')[1];
                    string Folderpath = "";
                    Folderpath = strPath +  orgid.ToString() + "/HealthConnectDocuments/" + Id + "/" + fileName;
                    // Files with these server-side extensions are never removed from disk, and the
                    // handler returns 0 even though the database row was already processed.
                    if (strtype == "aspx" || strtype == "config" || strtype == "ashx" || strtype == "js" || strtype == "css"
                            || strtype == "ascx" || strtype == "master" || strtype == "rpt" || strtype == "rdlc" || strtype == "cs"
                            || strtype == "dll" || strtype == "asax" || strtype == "xsd")
                    {
                        return new JsonResult(0);
                    }
                    else
                    {
                        // Only the exact value "Azure" goes to blob storage; every other value
                        // deletes from the disk path, and for values outside the two drive
                        // settings that path starts with an empty strPath.
                        if (UploadConfiguration != "Azure")
                        {
                            // A missing file is skipped silently, so the delete still reports
                            // success.
                            if (System.IO.File.Exists(Folderpath))
                            {
                                System.IO.File.Delete(Folderpath);
                            }

                        }
                        else
                        {
                            // The blob name follows the same
                            // Content/{org}/HealthConnectDocuments/{record}/{file} layout as the
                            // disk path, without a drive prefix.
                            var FilePath = "Content/" + orgid.ToString() + "/HealthConnectDocuments/" + Id + "/" + fileName;
                            var controller = new LordeFen.Web.Controllers.CommonController(strConnectionString, _httpContextAccessor, _configuration, Environment);
                            AzureStorageProvider.DeleteFile(FilePath);
                        }
                    }

                }

                // Written for every delete that reaches this point, including those where no file
                // data came back; the audit text is empty because no number is known here.
                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                                                                                        LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                                                                                        LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                                                                                        (int)BaseFrameworkBE.TaskId.Support.HealthCounselling, "Delete", 0, "", 3, 2023, false, false, null);
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Returns a URL for a blob. LetterTitle is used as the record-id folder and Title as the
        /// file name.
        /// </summary>
        public JsonResult OnGetAzureFile(string LetterTitle, string Code, string Title)
        {
            try
            {
                // Parsing the configured connection string throws if it is missing or malformed;
                // the catch then returns 0.
                CloudStorageAccount storageaccount = CloudStorageAccount.Parse(StorageConnection);
                CloudBlobClient blobclient = storageaccount.CreateCloudBlobClient();
                CloudBlobContainer container = blobclient.GetContainerReference("lordefencontainer");
                // Creates the container when absent, so the first request on a new account does
                // not fail at this step.
                container.CreateIfNotExists();
                var orgid = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString();
                // The path is scoped by the session's org id, so a caller can only reach its own
                // organisation's folder.
                string url = AzureStorageProvider.GetAzureFile("Content/" +  orgid + "/HealthConnectDocuments/" + LetterTitle + "/" + Title);
                return new JsonResult(url);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return new JsonResult(0);
        }
        /// <summary>
        /// Tells the client which storage mode is active, reporting an unset value as "Local Drive"
        /// to match the server-side mapping.
        /// </summary>
        public JsonResult OnGetConfiguration()
        {
            string Configuration = string.Empty;
            if (UploadConfiguration == null)
            {
                Configuration = "Local Drive";
            }
            else
            {
                Configuration = UploadConfiguration;
            }
            return new JsonResult(Configuration);
        }
        /// <summary>
        /// Resolves a typed code to an id and display name: Type 1 searches employees, and any
        /// other Type searches the health connection master table.
        /// </summary>
        public async Task<JsonResult> OnGetChangeCode(string Code, int Type)
        {
            try
            {
                if (Type == 1)
                {
                    // Only the code and the session's location, org and store location narrow the
                    // search; every other filter is empty or 0, and just the first match is
                    // returned.
                    var Employees = await clConnObj.ExecuteSQLAsync<GetEmployee>("[sCommon].[pEmployeeSearchGet]", CommandType.StoredProcedure
                    , clConnObj.GetSqlParam("@rEmployeeCode", SqlDbType.VarChar, Code)
                    , clConnObj.GetSqlParam("@rFirstName", SqlDbType.VarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rMiddleName", SqlDbType.VarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rLastName", SqlDbType.VarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rMobileNumber", SqlDbType.VarChar, string.Empty)
                    , clConnObj.GetSqlParam("@rDOB", SqlDbType.DateTime, string.Empty)
                    , clConnObj.GetSqlParam("@rEmployeeLocationId", SqlDbType.BigInt,  LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString())
                    , clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, "0")
                    , clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, "0")
                    , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    , clConnObj.GetSqlParam("@rEmployeeStoreLocationId", SqlDbType.Int,  LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())
                    , clConnObj.GetSqlParam("@rDepartmentId", SqlDbType.Int, "0")
                    );
                    var result = Employees.FirstOrDefault();
                    return new JsonResult(result);
                }
                else
                {
                    // Columns are aliased to EmployeeId and EmployeeName so the same GetEmployee
                    // type maps both branches. Code "D01" with name "Lee" gives "D01-Lee", and an
                    // empty code gives just "Lee".
                    string strSql = @"select HealthConnectionId EmployeeId,
                                HealthConnectionCode +case when HealthConnectionCode = '' then HealthConnectionName else '-' + HealthConnectionName end  EmployeeName  from OM_M_HealthConnection
                                where IsActive=1 and HealthConnectionCode = @rCode and HealthConnectionTypeId = @rOtherType and Description=@rDescription and DefaultLocationId = @rLocationId";
                    // The fixed type 0 and empty description mean only entries stored with those
                    // exact values can match.
                    var Others = await clConnObj.ExecuteSQLAsync<GetEmployee>(strSql, CommandType.Text
                                                                           , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, Code)
                                                                           , clConnObj.GetSqlParam("@rOtherType", SqlDbType.Int, "0")
                                                                           , clConnObj.GetSqlParam("@rDescription", SqlDbType.NVarChar, "")
                                                                           , clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()));
                    var result = Others.FirstOrDefault();
                    return new JsonResult(result);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // An error returns null, the same as a search with no match, since FirstOrDefault also
            // yields null.
            return new JsonResult(null);
        }
        /// <summary>
        /// Item shape with an id, a title and a count, used for WellnessTypeList.
        /// </summary>
        public class GetSelectList
        {
            public int Id { get; set; }
            public string Title { get; set; }
            public int Count { get; set; }
        }
        /// <summary>
        /// Shared result row for both OnGetChangeCode branches: the matched id and its display
        /// name.
        /// </summary>
        public class GetEmployee
        {
            public long EmployeeId { get; set; }
            public string EmployeeName { get; set; }
        }
    }
}
