/*
 * Backs the create screen for question answer types. The constructor resolves the connection
 * string, reads the navigation id from the query string, and loads the screen title and the user's
 * create, edit and delete rights. OnGet then fills the answer-group drop-down. The page script
 * calls two handlers: OnGetQuestionMasterType looks up an existing type by code and title within
 * the user's organisation, and OnPostSaveDetails hands the raw JSON body to
 * QuestionAnswerTypeMasterCommon.CreateAnswerType. OnGet and both handlers catch and log every
 * exception, so callers get 0 or an unfilled page state rather than an error.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;

namespace LordeFen.Web.Pages.Pages.BI.QuestionAnswerTypeMaster
{
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring, so the injected
        /// options only reach the base class; the helper properties below read this field.
        /// </summary>
        public Microsoft.Extensions.Options.IOptions<ConnectionStrings> strConnnectionString  = default!;
        public string ScreenName { get; set; } = string.Empty;
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        public string Name { get; set; } = string.Empty;
        [BindProperty]
        public string Names { get; set; } = string.Empty;
        [BindProperty]
        public string Codes { get; set; } = string.Empty;
        [BindProperty]
        public string Code { get; set; } = string.Empty;
        [BindProperty]

        public int QuestionAnswerGroup { get; set; }

        public bool IsObsolete { get; set; } = false;

        [BindProperty]
        public int typeId { get; set; }
        [BindProperty]
        public List<SelectListItem> _QuestionAnswerGroup { get; set; } = default!;
        /// <summary>
        /// Each read of this property, _Common or _QuestionDB builds a new helper around the
        /// current connection string, so nothing is cached between calls and the field must be set
        /// before any of them is used.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnnectionString);

            }
        }
        public QuestionAnswerTypeMasterCommon _Common
        {
            get
            {
                return new QuestionAnswerTypeMasterCommon(strConnnectionString);
            }
        }
        public QuestionDB _QuestionDB
        {
            get
            {
                return new QuestionDB(strConnnectionString);
            }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnnectionString, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
          : base(httpContextAccessor, _strConnnectionString)
        {

            // All setup shares one try block: if the navigation id is not numeric or any later
            // step throws, the remaining steps are skipped, leaving ScreenName empty and all three
            // permission flags false.
            try
            {
                strConnnectionString = getconnectionstring(configuration);
                hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BIScreenId.QuestionAnswerTypeMaster, strConnnectionString);
                GetPermission();

            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
        }
        /// <summary>
        /// Each flag is queried separately for the same task id; an exception from one query leaves
        /// that flag and the ones after it false.
        /// </summary>
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Create);
                AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Update);
                AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionAnswerTypeMaster, PermissionType.Delete);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);

            }
        }
        public async Task OnGet()
        {
            try
            {
                // If the query throws, the drop-down list stays null after the error is logged.
                this._QuestionAnswerGroup = await _Common.BindDropDownListQuestionAnswerGroup();
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
            }
        }
        /// <summary>
        /// The body arrives as an untyped object, and CreateAnswerType turns it into text and
        /// deserializes it, so the JSON shape is defined there. The reply is -101 when an
        /// obsolete-marked type is still referenced, 0 on failure, and otherwise the save result.
        /// </summary>
        public async Task<ActionResult> OnPostSaveDetails([FromBody] object str)
        {
            try
            {
                Int64 json = 0;
                Int64 Result = await _Common.CreateAnswerType(str);
                json = Result;

                return new Microsoft.AspNetCore.Mvc.JsonResult(json);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new Microsoft.AspNetCore.Mvc.JsonResult(0);
            }
        }
        /// <summary>
        /// The search is scoped to the signed-in user's OrgId. The reply is null when nothing
        /// matches, the first match with its details otherwise, or 0 if this handler throws.
        /// </summary>
        public async Task<JsonResult> OnGetQuestionMasterType(string code, string title)
        {
            try
            {
                LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster obj = new LordeFen.Core.Framework.BIBE.QuestionAnswerTypeMaster();
                obj.Code = code;
                obj.Title = title;
                obj.OrgId = SecuritySession.UserProfile.OrgId;
                QuestionAnswerTypeMasterCommon.QuestionMasterType _listitems = (await _Common.QuestionMasterTypeGet(obj));
                return new JsonResult(_listitems);
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult(0);
            }
        }

        /// <summary>
        /// Has the same property names as QuestionAnswerTypeMasterCommon.QuestionMasterType, except
        /// that isObsolete is lower case here.
        /// </summary>
        public class QuestionMasterType
        {
            public List<_QuestionMaster> _list { get; set; }
            public int answergroupId { get; set; }
            public string _name { get; set; }
            public string _code { get; set; }
            public int typeId { get; set; }
            public bool isObsolete { get; set; }
        }

        public class _QuestionMaster
        {
            public string code { get; set; }
            public string name { get; set; }

        }


    }
}
