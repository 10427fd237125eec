/*
 * Backs the page for creating a permit template master. On GET it fills the answer-type and
 * permit-section dropdowns from one two-query batch and clears the "ThumbnailPhoto" session key.
 * The upload handler stores the posted file's bytes under that key, and image types are also
 * written to disk. The save handler then reads and clears the key, stamps the current user, saves
 * the template and reports a numeric result code as JSON. The upload therefore has to come before
 * the save in the same session, or an empty thumbnail is saved.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Data;

using LordeFen.Core;
using Microsoft.Extensions.Options;
using Serilog;

using Microsoft.AspNetCore.Mvc;

using Microsoft.Data.SqlClient;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Infrastructure.Helper;
using Microsoft.Extensions.Configuration;
using System.Security.Claims;



using LordeFen.Core.Framework;





namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitTemplateMaster
{
    /// <summary>
    /// Helper that builds a fresh connection wrapper and a CommonFunction from the injected
    /// connection strings and configuration each time they are used.
    /// </summary>
    public class CommonPermitTemplateMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        #region "Constructor"
        public CommonPermitTemplateMaster(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration)
        {
            strConnectionString = _strConnectionString;
            Configuration = configuration;
        }
        /// <summary>
        /// Returns a new clConn on every access, so no connection object is shared between calls.
        /// </summary>
        private Core.Common.clConn clConnObj
        {
            get
            {
                return new Core.Common.clConn(strConnectionString);
            }
        }
        private LordeFen.Web.Pages.Pages.Common.CommonFunction CommonFunctionObj
        {
            get
            {
                return new LordeFen.Web.Pages.Pages.Common.CommonFunction(strConnectionString, Configuration);
            }
        }

        #endregion



        /// <summary>
        /// Sends both SELECT statements as one batch and returns the DataSet. Table 0 holds answer
        /// types and table 1 holds permit sections, and LoadDropdowns depends on that order. Both
        /// queries return only rows with IsObsolete=0, each shaped as Value and Text columns.
        /// </summary>
        public async Task<DataSet> LoadAllDropDown()
        {
            String SQL = "";
            DataSet retresult = null;
            // ddlAnswerType
            SQL += "select Id as Value,Title as Text from [sPermit].[tPermitAnswerTypeMaster] where IsObsolete=0";
            // PermitSection
            SQL += "select Id as Value,Title as Text from [sPermit].[tPermitSectionMaster] where IsObsolete=0";


            // The org and store-location parameters come from the session's user profile.
            DataSet ds = await clConnObj.getDataSetAsync(SQL, CommandType.Text,
                            clConnObj.GetSqlParam("@rOrgId", System.Data.SqlDbType.Int,
                                                            SecuritySession.UserProfile.OrgId.ToString()),
                            clConnObj.GetSqlParam("@rStoreLocationId", System.Data.SqlDbType.Int,
                                        SecuritySession.UserProfile.StoreLocationId.ToString())
            );
            retresult = ds;
            return retresult;
        }
        /// <summary>
        /// Converts the id to an int and asks CommonFunction whether the template master table row
        /// is referenced by transactions. A non-numeric id makes Convert.ToInt32 throw.
        /// </summary>
        public async Task<bool> IsReffered(string TemplateMasterId)
        {
            bool retresult = false;

            var result = await CommonFunctionObj.IsReferedInTransaction(Convert.ToInt32(TemplateMasterId),
                               Core.Framework.DatabaseBE.TableEnum.sPermit_tPermitTemplateMaster, true);
            retresult = result;

            return retresult;
        }


    }
    /// <summary>
    /// Razor page model for the create screen. Permissions and the screen title are set when the
    /// model is built, once per request.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }



        [BindProperty]
        public int? hdnNavId { get; private set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string EmployeeCode { get; set; }


        public List<SelectListItem> ddlAnswerType { get; set; }
        public List<SelectListItem> ddlPermitSection { get; set; }
        public List<SelectListItem> ddlGender { get; set; }
        public readonly string UploadConfiguration;
        #region "Propeties"
        [BindProperty]
        public string ThumbnailPhoto { get; set; }

        /// <summary>
        /// Each access builds a new helper, so LoadDropdowns and any other caller get separate
        /// instances.
        /// </summary>
        private CommonPermitTemplateMaster Common
        {
            get
            {
                return new CommonPermitTemplateMaster(strConnectionString, Configuration);
            }
        }

        private PermitTemplateMasterDB DBObj
        {
            get
            {
                return new PermitTemplateMasterDB(strConnectionString);
            }
        }

        #endregion



        #region "Constructor"
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(Core.Framework.BaseFrameworkBE.SafetyScreenId.Permit.PermitTemplateMaster, _strConnectionString);
            // The navigation id is read from the "hdnNavId" query-string value.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            // The connection options are rebuilt from configuration here, and the Common and DBObj
            // properties use that result rather than the injected argument.
            strConnectionString = getconnectionstring(configuration);
            UploadConfiguration = ConfigurationHelper.GetUserConfigurationValue("Utility.UploadConfiguration").ToString();
            GetPermission();

        }
        /// <summary>
        /// Sets the three Allow flags from the current user's task permissions on the permit
        /// template master task.
        /// </summary>
        private void GetPermission()
        {

            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);

            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);

            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, Core.Framework.BaseFrameworkBE.PermissionType.Create);

        }


        #endregion

        public async Task OnGet()
        {
            await LoadDropdowns();
            // Clears any thumbnail left from an earlier visit, so a later save uses only a file
            // uploaded on this page.
            HttpContext.Session.Remove("ThumbnailPhoto");
        }

        public void OnPost()
        {

        }
        /// <summary>
        /// Returns JSON whose valid field is the result code and whose Message is the encoded code
        /// string. Any result above 0 means success; -103 and -102 mean a duplicate code or name,
        /// and -101 means an exception was caught.
        /// </summary>
        public async Task<IActionResult> OnPostSaveTemplateMaster(Core.Business.Safety.PermitBE.PermitTemplateMaster TemplateMaster)
        {
            int Result = 0;
            try
            {

                // New templates are always stored as not obsolete and owned by the signed-in user.
                TemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                TemplateMaster.IsObsolete = false;
                // If nothing was uploaded, an empty byte array is saved instead of null. The
                // session key is cleared right after so the same image is not reused by the next
                // save.
                TemplateMaster.ThumbnailPhoto = HttpContext.Session.Get("ThumbnailPhoto") ?? new byte[0];
                HttpContext.Session.Remove("ThumbnailPhoto");
                Result = await DBObj.SaveOrUpdatePermitTemplateMaster(TemplateMaster);

                if (Result > 0)
                {
                    // The audit entry and the success message are written only when the profile
                    // has a session id. A positive result with an empty session id still returns
                    // success but leaves both out.
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        HttpContext.Session.Remove("ThumbnailPhoto");
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                                                                (int)BaseFrameworkBE.SafetyScreenId.Permit.PermitTemplateMaster, "Created Template Master", Result, "Code-" + TemplateMaster.Code + "Title-" + TemplateMaster.Title,
                                                                 (int)BaseFrameworkBE.AuditTransactionType.Add, (int)BaseFrameworkBE.TaskId.Permit.PermitTemplateMaster, false, false, null);
                        TempData["Message"] = "Template saved Successfully";
                    }
                }
                else if (Result == -103)
                {
                    // Shown for result -103; the client also receives -103 in the valid field.
                    TempData["ErrorMessage"] = "Code Already Exists";


                }
                else if (Result == -102)
                {
                    // Shown for result -102.
                    TempData["ErrorMessage"] = "Name Already Exists";
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The exception is logged and the client receives -101 instead of an error
                // response.
                Result = -101;

            }

            return new JsonResult(new { valid = (Result), Message = LordeFen.Core.Common.Common.Encode((Result).ToString()) });
        }

        /// <summary>
        /// Despite its name, this handler takes the thumbnail upload and always reads the first
        /// file in the form, whatever is bound to postedFile. It returns valid -1 with a message
        /// when no file is posted or the extension check fails. Otherwise it returns a JSON empty
        /// string, including when an exception is caught and logged.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel(IFormFile postedFile)
        {
            String retresult = "";
            if (Request.Form.Files.Count > 0)
            {

                try
                {
                    var httpContext = _httpContextAccessor.HttpContext;
                    // The form's first file replaces the bound parameter, so a file sent under
                    // another field name still works.
                    postedFile = Request.Form.Files[0];

                    string fileName = postedFile.FileName;

                    string fileExtension = System.IO.Path.GetExtension(fileName);

                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                    {
                        // The target folder depends on the user's OrgId, so each organization's
                        // thumbnails go under its own folder in wwwroot/Content.
                        String FilePath = "wwwroot/Content/" + LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "/ThumbnailPhoto";
                        byte[] bytes;
                        
                        using (BinaryReader br1 = new BinaryReader(postedFile.OpenReadStream()))
                        {
                            // Reads the whole file into memory using its declared length.
                            bytes = br1.ReadBytes((Int32)postedFile.Length);
                        }

                        var base64String = Convert.ToBase64String(bytes);
                        // These bytes are what OnPostSaveTemplateMaster later reads from the
                        // session. Any file that passes the default extension check is stored
                        // here, not only images.
                        HttpContext.Session.Set("ThumbnailPhoto",bytes);

                        var ObjImagePreProcessing = new LordeFen.Core.Common.Common(strConnectionString, null);

                        // The extension is lower-cased before comparing, so "Photo.JPG" gives
                        // ".jpg" and matches. Only png, jpg, jpeg and gif files are also written
                        // to FilePath.
                        if (fileExtension.ToLower() == ".png" || fileExtension.ToLower() == ".jpg" || fileExtension.ToLower() == ".jpeg" || fileExtension.ToLower() == ".gif")
                        {
                            await ObjImagePreProcessing.UploadImage(fileName, postedFile, FilePath);
                        }
                    }
                    else
                    {
                        return new JsonResult(new { valid = -1, Message = "File is not valid" });
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
            else
            {

                retresult = "Please Import File";
                return new JsonResult(new { valid = -1, Message = retresult });

            }
            // Reached after a successful upload or a caught exception; the body is a JSON empty
            // string with no valid field.
            return new JsonResult(retresult);
        }
        #region "Common Method"


        /// <summary>
        /// Rebuilds both dropdown lists from scratch, mapping each row's Value and Text columns to
        /// a SelectListItem. Table 0 fills ddlAnswerType and table 1 fills ddlPermitSection,
        /// matching the order of the queries in LoadAllDropDown.
        /// </summary>
        public async Task LoadDropdowns()
        {
            ddlAnswerType = new List<SelectListItem>();
            ddlPermitSection = new List<SelectListItem>();
            DataSet ds = await Common.LoadAllDropDown();
            // ddlAnswerType
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                ddlAnswerType.Add(new SelectListItem
                {
                    Value = ds.Tables[0].Rows[i]["Value"].ToString(),
                    Text = ds.Tables[0].Rows[i]["Text"].ToString()
                });
            }
            // ddlPermitSection
            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
            {
                ddlPermitSection.Add(new SelectListItem
                {
                    Value = ds.Tables[1].Rows[i]["Value"].ToString(),
                    Text = ds.Tables[1].Rows[i]["Text"].ToString()
                });
            }
        }

        #endregion


    }
}
