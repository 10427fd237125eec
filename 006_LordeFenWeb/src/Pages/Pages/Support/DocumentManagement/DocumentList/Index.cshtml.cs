/*
 * Backs a document list screen, scoped to the signed-in user's organisation. The constructor
 * gathers connection, permission, navigation and storage settings. The page handlers fill the
 * document type, version type, role and user dropdowns through CommonVersionUppdateLog. AJAX
 * handlers return the upload configuration, a file read from Azure blob storage and the document
 * list JSON built by a stored procedure. Most handlers catch, log through Serilog and swallow
 * errors, so the client gets an empty string or 0 instead of an error response.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using System.Net.Http.Headers;
using LordeFen.Core;
using LordeFen.Core.Common;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Hosting;
using System.Collections.Generic;
using LordeFen.Web.Pages.Pages.Support.DocumentManagement.VersionUpdateLog;
using Microsoft.Extensions.Configuration;
using System.Linq.Expressions;
using Microsoft.Azure.Storage.Blob;
using Microsoft.Azure.Storage;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Configuration.UserSecrets;

namespace LordeFen.Web.Pages.Pages.Support.DocumentManagement.DocumentList;

public class IndexModel : MasterPageModel
{
    public readonly string DocumentPath;
    public readonly string StorageConnection;

    public readonly IWebHostEnvironment Environment;
    private readonly IOptions<ConnectionStrings> strConnectionString;
    public readonly IConfiguration _config;


    /// <summary>
    /// Everything runs in one try block, so an early failure leaves Environment, _config,
    /// StorageConnection and DocumentPath null. For example, a non-numeric hdnNavId makes Convert
    /// throw, and the later _Common and Azure calls then fail. A missing hdnNavId converts from
    /// null to 0.
    /// </summary>
    public IndexModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment Env, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
    {
        try
        {
            // Replaces the injected options with options read from configuration; the base
            // constructor still receives the injected options.
            strConnectionString = getconnectionstring(configuration);

            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            ScreenName = SetScreenTitle(SupportScreenId.DocumentManagement.DocumentList, strConnectionString);
            GetPermission();
            Environment = Env;
            _config = configuration;
            StorageConnection= configuration["appSettings:StorageConnection"];
            DocumentPath = configuration["appSettings:DocumentPath"];
         }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }

    /// <summary>
    /// Builds a new clConn on every access, so each use of clConnObj in one statement works with
    /// its own instance.
    /// </summary>
    private clConn clConnObj
    {
        get
        {
            return new clConn(strConnectionString);
        }
    }

    public bool AllowRead { set; get; }
    public bool AllowEdit { set; get; }
    public bool AllowDelete { set; get; }
    public string ScreenName { set; get; }

    #region ScreenProperties

    [BindProperty]
    public bool IsObsolete { get; set; }

    [BindProperty]
    public int DocumentTypeId { get; set; }
    [BindProperty]
    public List<SelectListItem> ddlDocumentType { get; set; } 
    [BindProperty]
    public int VersionTypeId { get; set; }
    [BindProperty]
    public List<SelectListItem> ddlVersionType { get; set; }
    [BindProperty]
    public int? hdnNavId { get; private set; }
    [BindProperty]

    public List<GetSelectList> List { get; set; }
    [BindProperty]
    public int DocumentWise { get; set; }
    [BindProperty]
    public int hdnRoleId { get; set; }
    [BindProperty]
    public List<SelectListItem> _Role { get; set; }
    [BindProperty]
    public long hdnUserId { get; set; }
    [BindProperty]
    public List<SelectListItem> _UserList { get; set; }


    public string UploadConfiguration { get; set; }

    /// <summary>
    /// A new helper is built on every access from the environment, connection string and
    /// configuration captured in the constructor.
    /// </summary>
    public CommonVersionUppdateLog _Common
    {
        get { return new CommonVersionUppdateLog(Environment, strConnectionString, _config); }
    }

    #endregion

    #region PageLoad Events

    /// <summary>
    /// Only read permission is looked up, so AllowEdit and AllowDelete keep their default of false.
    /// </summary>
    private void GetPermission()
    {
        AllowRead = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentList, PermissionType.Read);
    }

    public async Task OnGet()
    {
        try
        {
            ddlDocumentType = await _Common.DocumentTypeDropDown();
            _Role = await _Common.BindDropDownListRole();
            _UserList = await _Common.BindDropDownListUserList();


        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
    }
    /// <summary>
    /// Returns "Local Drive" when the user has no "Utility.UploadConfiguration" value; otherwise it
    /// returns the stored text unchanged.
    /// </summary>
    public JsonResult OnGetConfiguration()
    {
        UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
        String str = string.Empty;
        if (UploadConfiguration == null)
        {
            str = "Local Drive";
        }
        else
        {
            str = UploadConfiguration;
        }
        return new JsonResult(str);
    }

    /// <summary>
    /// The container is created if missing before the arguments are checked. Org 5 with Code "A",
    /// LetterTitle "B" and Title "c.pdf" gives "Content/5/DocumentManagement/A/B/c.pdf". A rejected
    /// part, or any exception, returns 0 instead of file content.
    /// </summary>
    public JsonResult OnGetAzureFile(string LetterTitle, string Code,string Title)
    {
        try
        {
            CloudStorageAccount account = CloudStorageAccount.Parse(StorageConnection);

            CloudBlobClient blobClient = account.CreateCloudBlobClient();
            CloudBlobContainer container = blobClient.GetContainerReference("lordefencontainer");
            container.CreateIfNotExists();
            String OrgId = SecuritySession.UserProfile.OrgId.ToString();
            if (!IsPlainPathPart(Code) || !IsPlainPathPart(LetterTitle) || !IsPlainPathPart(Title))
            {
                return new JsonResult(0);
            }
            var AzurePath = "Content/" + OrgId + "/DocumentManagement/" + Code + "/" + LetterTitle + "/" + Title;
            string Document = AzureStorageProvider.GetAzureFile(AzurePath);
            return new JsonResult(Document);
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
            TempData["ErrorMessage"] = "Error on loading data";
            return new JsonResult(0);
        }
    }

    /// <summary>
    /// Null or empty input passes, so that part adds nothing between its slashes. The value is
    /// split on both slash kinds and each segment is trimmed. "x/ ../y" fails because " .." trims
    /// to "..", while "a..b" passes because no segment is exactly "." or "..".
    /// </summary>
    private static bool IsPlainPathPart(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return true;
        }
        foreach (string segment in value.Split('/', '\\'))
        {
            if (segment.Trim() == "." || segment.Trim() == "..")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Rebuilds every dropdown after a post, because these lists are not carried back in the form.
    /// Version types are loaded for the posted DocumentTypeId.
    /// </summary>
    public async Task OnPost()
    {
        try
        {
            

            ddlDocumentType = await _Common.DocumentTypeDropDown();
            ddlVersionType = await _Common.VersionTypeDropDown(DocumentTypeId);
            _Role = await _Common.BindDropDownListRole();
            _UserList = await _Common.BindDropDownListUserList();
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }

    }

    /// <summary>
    /// AJAX source for the version dropdown when the document type changes.
    /// </summary>
    public async Task<JsonResult> OnGetVersionType(int doctypeid)
    {
        ddlVersionType = await _Common.VersionTypeDropDown(doctypeid);    

        return new JsonResult(ddlVersionType);
    }

     /// <summary>
     /// Returns the procedure's scalar result as one JSON string, or "" if anything throws.
     /// </summary>
     public async Task<JsonResult> OnGetDocument(int DocumentType, int VersionType)
    {
        string strData = "";
        try
        {
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
           
            bool readPermission = SecurityHelper.IsTaskPermissionAllowed(TaskId.Support.DocumentList, PermissionType.Read);
            // Always sent as false, so the procedure never receives a delete permission from this
            // page.
            bool deletePermission = false;
            hdnRoleId = SecuritySession.UserProfile.RoleId;
            string Uploadconf = string.Empty;
            // Maps the upload setting to a procedure code: null or "Local Drive" gives 1,
            // "Different Drive" gives 2, and any other text gives 3.
            if (UploadConfiguration == null)
            {
                Uploadconf = "1";
            }
            else if(UploadConfiguration == "Local Drive")
            {
                Uploadconf = "1";
            }
            else if(UploadConfiguration == "Different Drive")
            {
                Uploadconf = "2";

            }
            else
            {
                Uploadconf = "3";
            }

            // The two bit parameters use size 1 and the last two int parameters use size 4. Role,
            // user and organisation come from the session, not from the request.
            strData = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDocumentListGet]", System.Data.CommandType.StoredProcedure, new SqlParameter[] { clConnObj.GetSqlParam("@rDocumentTypeId", SqlDbType.Int, DocumentType.ToString()), clConnObj.GetSqlParam("@rVersionTypeId", SqlDbType.Int, VersionType.ToString()), clConnObj.GetSqlParam("@rRole", SqlDbType.Int, hdnRoleId.ToString()), clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()), clConnObj.GetSqlParam("@readpermission", SqlDbType.Bit, 1, readPermission.ToString()), clConnObj.GetSqlParam("@deletepermission", SqlDbType.Bit, 1, deletePermission.ToString()), clConnObj.GetSqlParam("@rConfVal", SqlDbType.Int, 4, Uploadconf), clConnObj.GetSqlParam("@orgid", SqlDbType.Int, 4, SecuritySession.UserProfile.OrgId.ToString()) });
        }
        catch (Exception ex)
        {
            Serilog.Log.Error(ex, ex.Message);
        }
        return new JsonResult(strData);
    }

    /// <summary>
    /// Row shape for the bound List property, with the user, log date, type names, title, id and
    /// obsolete flag of one entry.
    /// </summary>
    public class GetSelectList
    {
        public string Username { get; set; }
        public string UpdatedLogDate { get; set; }
        public string DocumentType { get; set; }
        public string VersionType { get; set; }
        public string Title { get; set; }
        public int Id { get; set; }
        public bool IsObsolete { get; set; }

    }
    #endregion

}
