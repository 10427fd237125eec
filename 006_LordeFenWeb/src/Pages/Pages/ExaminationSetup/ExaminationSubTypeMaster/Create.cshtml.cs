/*
 * Backs the page that creates examination sub-types. CommonExaminationSubTypeMaster holds the
 * logic the pages share: permission flags, the main-type dropdown, and the insert-or-update stored
 * procedure call. The procedure's scalar result becomes a two-entry dictionary: "Id" ("1" for
 * success, "2" for failure) and "TempData" (a message). CreateModel validates the form and sends a
 * new record through that helper. On success it redirects back to itself, and on failure it
 * re-renders with the message. A GET handler returns JSON for a sub-type whose title matches a
 * typed name, with an encoded Id, or an empty string when there is none.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Controllers;
using LordeFen.Web.Pages.Pages.ExaminationSetup.ExaminationSubTypeMaster;
using System.Data;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.ExaminationSubTypeMaster
{
    /// <summary>
    /// Shared helper built fresh on every access by the page models. It keeps no state beyond the
    /// injected settings, so each call opens its own connection wrapper and controller.
    /// </summary>
    public class CommonExaminationSubTypeMaster
    {
        private const string _InsertExaminationSubTypeMasterMasterData = "sExamination.pSubTypeMasterAdd";
        private const string _UpdateExaminationSubTypeMasterMasterData = "sExamination.pSubTypeMasterModify";
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        private IHttpContextAccessor _httpContextAccessor;

        public IConfiguration Configuration { get; }


        /// <summary>
        /// Configuration and environment are passed through only to CommonController. GetPermission
        /// uses neither, so it works even when they are null.
        /// </summary>
        public CommonExaminationSubTypeMaster(
            IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration, IWebHostEnvironment _env)
        {
            strConnectionString = _strConnectionString;
            _httpContextAccessor = httpContextAccessor;
            Configuration = configuration;
            env = _env;
        }
        /// <summary>
        /// Returns (Add, Edit, View) in that order. Callers pick the flag they need by Item1, Item2
        /// or Item3.
        /// </summary>
        public Tuple<bool, bool, bool> GetPermission()
        {
            bool blnAllowAdd = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.ExaminationSubTypeMaster, BaseFrameworkBE.PermissionType.Create);
            bool blnAllowEdit = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.ExaminationSubTypeMaster, BaseFrameworkBE.PermissionType.Update);
            bool blnAllowView = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.ExaminationSubTypeMaster, BaseFrameworkBE.PermissionType.Read);
            return Tuple.Create(blnAllowAdd, blnAllowEdit, blnAllowView);
        }
        /// <summary>
        /// Each reference creates a new clConn, so the two branches of the save method each get
        /// their own instance.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);
        private StaticDataHelper staticDataHelper => new StaticDataHelper();
        public CommonController _commonController
        {
            get
            {
                return new CommonController(strConnectionString, _httpContextAccessor, Configuration, env);
            }
        }

        /// <summary>
        /// The second argument is a fixed id list passed as one comma-separated string. Any
        /// exception is logged, and an empty list is returned, so the dropdown renders blank
        /// instead of failing the page.
        /// </summary>
        public async Task<List<SelectListItem>> LoadMainTypeDropDopDown()
        {
            List<SelectListItem> list = new List<SelectListItem>();
            try
            {
                list = await _commonController.ExaminationMainTypeMasterGet(false, "1,2,3,4,5,8,9");

            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }


            return list;
        }
        /// <summary>
        /// An Id of zero runs the add procedure with the creator's user id, and any other Id runs
        /// the modify procedure with the updater's user id. The scalar result decides the outcome.
        /// 1 means success, -102 and -103 map to duplicate messages, and anything else is a generic
        /// error. For example, a returned "-103" gives {"Id":"2","TempData":"Name Already Exists"}.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdateExaminationSubTypeMaster(SubTypeMaster ExaminationSubTypeMasterBE)
        {
            // Stays 0 if the call throws, for example when Title is null and ToString fails. That
            // value falls through to the generic error message.
            int Result = 0;
            try
            {
                if (ExaminationSubTypeMasterBE.Id == 0)
                {
                    string intResult = await clConnObj.ExecuteSQLScalarAsync(_InsertExaminationSubTypeMasterMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSubTypeMasterBE.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ExaminationSubTypeMasterBE.Title.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.NVarChar, ExaminationSubTypeMasterBE.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ExaminationSubTypeMasterBE.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, ExaminationSubTypeMasterBE.CreatedUserId.ToString()));
                    Result = Convert.ToInt32(intResult);
                }
                else
                {
                    string intResult = await clConnObj.ExecuteSQLScalarAsync(_UpdateExaminationSubTypeMasterMasterData, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rId", SqlDbType.Int, ExaminationSubTypeMasterBE.Id.ToString()),
                    clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, ExaminationSubTypeMasterBE.Title.ToString()),
                    clConnObj.GetSqlParam("@rMainTypeId", SqlDbType.NVarChar, ExaminationSubTypeMasterBE.MainTypeId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, ExaminationSubTypeMasterBE.IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rUpdatedUserID", SqlDbType.BigInt, ExaminationSubTypeMasterBE.UpdatedUserId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, ExaminationSubTypeMasterBE.OrgId.ToString()));
                    Result = Convert.ToInt32(intResult);
                }
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // Success is audited only when the user profile has a session id. The result is
            // returned either way.
            if (Result == 1 && ExaminationSubTypeMasterBE.Id > 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.ExaminationSetup.ExaminationSubTypeMaster), TaskActionType.Update.ToString(),
                     ExaminationSubTypeMasterBE.Id, "Id-" + ExaminationSubTypeMasterBE.Id.ToString() + " Title-" + ExaminationSubTypeMasterBE.Title, Convert.ToInt32(PagePermission.TaskValue), 2023);
                }
                return new Dictionary<string, string> { { "Id", Convert.ToString(1) }, { "TempData", "Updated Successfully" } };
            }
            else if (Result == 1 && ExaminationSubTypeMasterBE.Id == 0)
            {
                if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.ExaminationSetup.ExaminationSubTypeMaster), TaskActionType.Create.ToString(),
                     ExaminationSubTypeMasterBE.Id, " Title-" + ExaminationSubTypeMasterBE.Title, Convert.ToInt32(PagePermission.TaskValue), 2023);
                }
                return new Dictionary<string, string> { { "Id", Convert.ToString(1) }, { "TempData", "Created Successfully" } };
            }
            else if (Result == -102)
            {
                return new Dictionary<string, string> { { "Id", Convert.ToString(2) }, { "TempData", "Code Already Exists" } };
            }
            else if (Result == -103)
            {
                return new Dictionary<string, string> { { "Id", Convert.ToString(2) }, { "TempData", "Name Already Exists" } };
            }
            else
            {
                // Covers 0 (exception or an empty scalar) and any code other than 1, -102 or -103.
                // Only the wording differs between the create and update paths.
                if (ExaminationSubTypeMasterBE.Id == 0)
                {
                    return new Dictionary<string, string> { { "Id", Convert.ToString(2) }, { "TempData", "Error in Creating Data" } };
                }
                else
                {
                    return new Dictionary<string, string> { { "Id", Convert.ToString(2) }, { "TempData", "Error in Updating Data" } };
                }
            }
        }
    }
    /// <summary>
    /// Create screen. It only inserts, because the posted object never carries an Id.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment _env;
        public string ScreenName { set; get; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        public bool AllowEdit { set; get; }
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public string Title { set; get; }
        [BindProperty]
        [System.ComponentModel.DataAnnotations.Required]
        public int MainTypeId { set; get; }
        [BindProperty]
        public List<SelectListItem> ddlMainType { get; set; }

        private List<SubTypeMaster> _PrefixDataList { set; get; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Receives the helper's result dictionary, whose "Id" and "TempData" keys OnPost reads.
        /// </summary>
        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string> { };
        public CreateModel(IHttpContextAccessor httpContextAccessor, IOptions<ConnectionStrings> _strConnectionString,
     IConfiguration configuration, IWebHostEnvironment env)
     : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Uses the connection string read from configuration, not the injected options.
                // All helpers built later get this value.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.ExaminationSubTypeMaster, strConnectionString);
                // Keeps the navigation id from the query string so the redirect after a save can
                // carry it forward.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                // At this point Configuration and _env are not yet assigned, so the helper
                // receives nulls for them. GetPermission does not use them.
                Tuple<bool, bool, bool> RowValues = _Common.GetPermission();
                Configuration = configuration;
                // This page takes the Edit flag (Item2), as the list page does.
                AllowEdit = RowValues.Item2;
                _env = env;
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
        }
        /// <summary>
        /// A new helper on every access, built from the current field values.
        /// </summary>
        public CommonExaminationSubTypeMaster _Common
        {
            get
            {
                return new CommonExaminationSubTypeMaster(strConnectionString, _httpContextAccessor, Configuration, _env);
            }
        }

        public ExaminationSetupDB ExaminationSubTypeMasterDB => new ExaminationSetupDB(strConnectionString);

        public async Task OnGet()
        {
            ddlMainType = await _Common.LoadMainTypeDropDopDown();
        }
        public async Task<IActionResult> OnPost()
        {
            try
            {
                // The dropdown is not posted back as data, so it must be reloaded before
                // re-rendering. Otherwise the select would be empty.
                if (ModelState.IsValid == false)
                {
                    TempData["ErrorMessage"] = "Please Fill All Required Fields";
                    ddlMainType = await _Common.LoadMainTypeDropDopDown();
                    return Page();
                }
                SubTypeMaster BE = new SubTypeMaster();
                // Id is not assigned here, and the helper takes the insert branch only when Id is
                // zero.
                BE.OrgId = 0;
                BE.Title = Title;
                BE.MainTypeId = MainTypeId;
                BE.CreatedUserId = SecuritySession.UserProfile.UserId;
                keyValuePairs = await _Common.InsertOrUpdateExaminationSubTypeMaster(BE);
                // A success redirects, so a browser refresh does not resubmit the form, and the
                // message survives through TempData.
                if (keyValuePairs["Id"] == "1")
                {
                    TempData["Message"] = keyValuePairs["TempData"];
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else if (keyValuePairs["Id"] == "2")
                {
                    TempData["ErrorMessage"] = keyValuePairs["TempData"];
                }
                else
                {
                    TempData["ErrorMessage"] = keyValuePairs["TempData"];
                }
                // Reached only on failure, because success has already returned. It records a Save
                // action with no record id.
                await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, Convert.ToInt32(TaskId.ExaminationSetup.ExaminationSubTypeMaster), TaskActionType.Save.ToString(),
                     0, "", Convert.ToInt32(PagePermission.TaskValue), 2023);
            }
            catch (Exception Ex)
            {
                Serilog.Log.Error(Ex, Ex.Message);
            }
            // Runs after any failure or exception so the re-rendered form has its main-type
            // options.
            ddlMainType = await _Common.LoadMainTypeDropDopDown();
            return Page();  
        }
        /// <summary>
        /// Called as a GET handler named NameCheckinList. It returns {Id, MainTypeId} for an
        /// existing title or an empty string.
        /// </summary>
        public async Task<IActionResult> OnGetNameCheckinList(string ExaminationName)
        {
            try
            {
                SubTypeMaster ObjSubTypeMaster = new SubTypeMaster();
                ObjSubTypeMaster.Id = 0;
                ObjSubTypeMaster.Title = ExaminationName;
                // The filter sets IsObsolete to true and Id to zero. What the data layer does with
                // these flags is decided there.
                ObjSubTypeMaster.IsObsolete = true;
                _PrefixDataList = await ExaminationSubTypeMasterDB.GetSubTypeList(ObjSubTypeMaster, true);
                // Compares stored titles to the input trimmed and upper-cased, using
                // case-sensitive equality. For example, " knee " matches only a stored "KNEE", not
                // "Knee".
                ObjSubTypeMaster = _PrefixDataList.FirstOrDefault(e => e.Title == ExaminationName.Trim().ToUpper());

                if (ObjSubTypeMaster == null)
                {
                    return new JsonResult("");
                }
                else
                {
                    return new JsonResult(new { Id = LordeFen.Core.Common.Common.Encode(ObjSubTypeMaster.Id.ToString()), MainTypeId = ObjSubTypeMaster.MainTypeId });
                }
            }
            catch (Exception ex)
            {
                return new JsonResult("");
            }
        }
    }
}
