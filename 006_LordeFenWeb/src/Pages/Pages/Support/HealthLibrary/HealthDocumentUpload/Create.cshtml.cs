/*
 * Razor Page model that lets a user with create permission add one health library document. On
 * construction it resolves the connection, the screen title, the upload configuration, the
 * permission and the session's org id. GET fills the category, type, tag and file-type dropdowns
 * through HealthLibraryDocumentMaster, and a separate GET handler returns the subcategories of a
 * chosen category as JSON. POST copies the bound fields onto a HealthLibraryContentuploadMaster
 * and inserts it. It then passes any staged folder named in session to UploadFile under the new
 * id, writes an audit entry and redirects back to Create with a TempData message.
 */
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Support.HealthLibrary.HealthDocumentUpload
{
  public class CreateModel : MasterPageModel
  {
    private readonly IOptions<ConnectionStrings> strConnectionString;
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IWebHostEnvironment env;
    public readonly IConfiguration _configuration;
    public string ScreenName { get; set; }
    public bool AllowCreate { get; set; }
    /// <summary>
    /// Read from user configuration for each page instance and used on POST to choose the
    /// FileStoredTypeId; it stays null when the setting is missing.
    /// </summary>
    public readonly string UploadType;

    public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration,
                         IWebHostEnvironment _env) : base(httpContextAccessor, _strConnectionString)
    {
      // All steps share one try, so an exception is logged and later fields keep their defaults;
      // if it fires before GetPermission, AllowCreate stays false and OnPost returns Forbid.
      try
      {
        _httpContextAccessor = httpContextAccessor;
        strConnectionString = getconnectionstring(configuration);
        ScreenName = SetScreenTitle(SupportScreenId.HealthLibrary.HealthDocumentUpload, strConnectionString);
        UploadType = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration")?.ToString();
        GetPermission();
        env = _env;
        _configuration = configuration;
        HealthType = Convert.ToBoolean(ConfigurationHelper.GetUserConfigurationValue("HealthLibrary.TypewiseDataShow"));
        OrgId = SecuritySession.UserProfile.OrgId;
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
    }
    #region variables
    [Required]
    [BindProperty]
    public string Title { get; set; }


    [BindProperty]
    public string DocumentName { get; set; }

    [Required]
    [BindProperty]
    public int ddlHealthLibraryCategoryId { get; set; }

    [Required]
    [BindProperty]
    public int ddlHealthLibrarySubCategoryId { get; set; }

    [Required]
    [BindProperty]
    public int ddlHealthLibraryTypeId { get; set; }

    [Required]
    [BindProperty]
    public int ddlHealthLibraryFileTypeId { get; set; }

    [BindProperty]
    public int[] ddlHealthLibraryTagId { get; set; }

    [BindProperty]
    public string Description { get; set; }

    [BindProperty]
    public string DocumentURL { get; set; }

    [BindProperty]
    public string FileExtention { get; set; }

    [BindProperty]
    public string FileSize { get; set; }

    [Required]
    [BindProperty]
    public int Id { get; set; }

    [BindProperty]
    public int OrgId { get; set; }

    [BindProperty]
    public bool HealthType { get; set; }


    [BindProperty]
    public List<SelectListItem> ddlHealthLibraryCategory { get; set; }

    [BindProperty]
    public List<SelectListItem> ddlHealthLibrarySubCategory { get; set; }

    [BindProperty]
    public List<SelectListItem> ddlHealthLibraryType { get; set; }

    [BindProperty]
    public List<SelectListItem> ddlHealthLibraryFileType { get; set; }

    [BindProperty]
    public List<SelectListItem> ddlHealthLibraryTag { get; set; }

    #endregion

    #region Connection Parameter

    /// <summary>
    /// Builds a new clConn around the stored connection options on every access, so the two uses in
    /// BindddlHealthSubcategory get separate instances.
    /// </summary>
    public clConn clConnObj
    {
      get
      {
        return new clConn(strConnectionString);
      }
    }
    #endregion
    #region Method

    /// <summary>
    /// Also created fresh on each access, carrying the connection, accessor, environment and
    /// configuration that the dropdown binders and UploadFile need.
    /// </summary>
    public HealthLibraryDocumentMaster _healthLibraryContent
    {
      get
      {
        return new HealthLibraryDocumentMaster(strConnectionString, _httpContextAccessor, env, _configuration);
      }
    }
    /// <summary>
    /// Runs from the constructor so AllowCreate is set before OnPost checks it; a failure is logged
    /// and leaves it false.
    /// </summary>
    private void GetPermission()
    {
      try
      {
        AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.HealthLibrary.HealthDocumentUpload, PermissionType.Create);
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
    }

    public async Task OnGet()
    {
      try
      {
        await BindDropDownList();
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
    }

    /// <summary>
    /// Loads the four dropdowns one after another; each binder returns an empty list on failure, so
    /// the page still renders. Subcategories are not loaded here but fetched per category.
    /// </summary>
    public async Task BindDropDownList()
    {
      try
      {
        ddlHealthLibraryCategory = await _healthLibraryContent.BindddlHealthLibraryCategory();
        ddlHealthLibraryType = await _healthLibraryContent.BindddlHealthLibraryType();
        ddlHealthLibraryTag = await _healthLibraryContent.BindddlHealthLibraryTag();
        ddlHealthLibraryFileType = await _healthLibraryContent.BindddlHealthLibraryFileType();
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
    }
    /// <summary>
    /// Named handler for GET requests with handler HealthLibraryCategoryChange; it serialises the
    /// subcategory items, or the number 0 if building them throws.
    /// </summary>
    public JsonResult OnGetHealthLibraryCategoryChange(string CategoryId)
    {
      try
      {
        return new JsonResult(BindddlHealthSubcategory(CategoryId));
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return new JsonResult(0); ;
    }

    public List<SelectListItem> BindddlHealthSubcategory(string CategoryId)
    {
      List<SelectListItem> getCaseDocumentList = new List<SelectListItem>();
      try
      {
        // Strips apostrophes from the raw id before it is sent as a BigInt parameter; a null
        // CategoryId throws here and yields the empty list.
        CategoryId = CategoryId.Replace("'", "");
        var query = mr.auxh.s;
        // Runs the query as text with the session org id and the category id as BigInt parameters,
        // both passed as strings.
        var getdata = clConnObj.ExecuteSQLAsync<SelectListItem>(query, System.Data.CommandType.Text,
            new Microsoft.Data.SqlClient.SqlParameter[] {
        clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
        clConnObj.GetSqlParam("@rHealthLibraryCategoryId", System.Data.SqlDbType.BigInt, CategoryId.ToString()),
            });
       
        // Blocks on the async query through Result; any failure, such as a non-numeric id, is
        // logged and the empty list below is returned.
        return getdata.Result.ToList();
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
      }
      return getCaseDocumentList;
    }
    public async Task<IActionResult> OnPost()
    {
      try
      {
        // Rejects the post before reading any input when the constructor's permission check did
        // not grant Create.
        if (!AllowCreate)
        {
          return Forbid();
        }
        int IsUpdate = 0;
        HealthLibraryContentuploadMaster healthLibraryContentuploadMaster = new HealthLibraryContentuploadMaster();


        healthLibraryContentuploadMaster.OrgId = (int)short.Parse(SecuritySession.UserProfile.OrgId.ToString());
        healthLibraryContentuploadMaster.SubCategoryId = ddlHealthLibrarySubCategoryId;
        healthLibraryContentuploadMaster.Description = Description;
        // With the type-wise flag set, the posted type is replaced by one built from the org id:
        // OrgId 7 gives 7 * 100000 + 1 = 700001.
        if (HealthType)
        {
          ddlHealthLibraryTypeId = OrgId * 100000 + 1;
        }

        if (ddlHealthLibraryFileTypeId == 1)
        {
        }
        else if (ddlHealthLibraryFileTypeId == 2)
        {
          // URL documents carry no file, so the extension is stored as the literal URL and the
          // link goes into DocumentURL.
          healthLibraryContentuploadMaster.FileExtention = "URL";
          healthLibraryContentuploadMaster.DocumentURL = DocumentURL;
        }
        healthLibraryContentuploadMaster.FileTypeId = ddlHealthLibraryFileTypeId;

        // Tag ids are stored as one comma-separated string, so selections 3 and 8 become "3,8".
        healthLibraryContentuploadMaster.Tagsid = string.Join(",", ddlHealthLibraryTagId);

        healthLibraryContentuploadMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
        healthLibraryContentuploadMaster.TypeId = ddlHealthLibraryTypeId;
        // An empty size stores 0; otherwise the text must parse as a decimal, e.g. "12.5" gives
        // 12.5, or the catch reports a creation error.
        healthLibraryContentuploadMaster.FileSize = !string.IsNullOrEmpty(FileSize) ? decimal.Parse(FileSize) : decimal.Zero;

        healthLibraryContentuploadMaster.Title = Title;

        healthLibraryContentuploadMaster.Id = Id;
        // Maps the configured storage to an id: missing or Local Drive gives 1, Different Drive 2,
        // Azure 3.
        if (UploadType == null || UploadType == "Local Drive")
        {
          healthLibraryContentuploadMaster.FileStoredTypeId = 1;
        }
        else if (UploadType == "Different Drive")
        {
          healthLibraryContentuploadMaster.FileStoredTypeId = 2;
        }
        else if (UploadType == "Azure")
        {
          healthLibraryContentuploadMaster.FileStoredTypeId = 3;
        }
        int getResult = 0;
        HealthLibraryDB healthLibraryDB = new HealthLibraryDB(strConnectionString);
        // Only a new record (Id 0) is inserted; for any other Id, getResult stays 0 and the post
        // takes the error branch.
        if (healthLibraryContentuploadMaster.Id == 0)
        {
          var res = await healthLibraryDB.UploadHealthLibraryContent(healthLibraryContentuploadMaster);
          getResult = res;
        }
        // A positive result is the new document id, which links the uploaded files to it.
        if (getResult > 0)
        {
          string FilePath = "";
          Dictionary<string, string> files = new Dictionary<string, string>();
          // The session's FilePath names the staging folder whose files UploadFile moves; removing
          // the key afterwards stops a later post from attaching the same folder again.
          if (HttpContext.Session.GetString("FilePath") != null)
          {
            FilePath = HttpContext.Session.GetString("FilePath");
            var res = await _healthLibraryContent.UploadFile(FilePath, getResult);
            files = res;
            HttpContext.Session.Remove("FilePath");
          }

          await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthLibrary.HealthDocumentUpload, "Create", 0, "Title - " + Title, 3, 2023, false, false, null);

          if (IsUpdate == 0)
          {
            TempData["Message"] = "Created SuccessFully";
            return RedirectToPage("./Create");
          }
          else
          {
            TempData["Message"] = "Updated SuccessFully";
            return RedirectToPage("./Create");
          }
        }
        else
        {
          // Zero or negative results come from the insert: -102 and -103 map to duplicate-code and
          // duplicate-title messages, and anything else to a generic error.
          switch (getResult)
          {
            case -102:
              TempData["ErrorMessage"] = "Code Already Exists";
              break;
            case -103:
              TempData["ErrorMessage"] = "Title already exist";
              break;
            default:
              if (IsUpdate == 0)
              {
                TempData["ErrorMessage"] = "Error On Creation";
              }
              else
              {
                TempData["ErrorMessage"] = "Error On Updation";
              }
              break;
          }
          return RedirectToPage("./Create");
        }
      }
      catch (Exception ex)
      {
        Log.Error(ex, ex.Message);
        // Any exception, including parse failures, ends on the same redirect with a generic
        // creation error.
        TempData["ErrorMessage"] = "Error On Creation";
      }
      return RedirectToPage("./Create");

    }
    #endregion

  }

}
