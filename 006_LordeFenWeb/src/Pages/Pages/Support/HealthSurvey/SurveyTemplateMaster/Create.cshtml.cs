/*
 * Backs the survey template master create screen: the GET fills three dropdowns, and the other
 * handlers answer page calls that read parameter masters and details, save templates and question
 * parameters, copy parameters between templates and delete parameter details. Permissions are
 * resolved once per request in the constructor, and every write handler checks them before
 * touching the database. Database work goes through SurveyTemplateMasterDB, and successful writes
 * made with a non-empty session id are written to the audit activity log. Each AJAX handler
 * catches its own exceptions, logs them and answers with a fixed fallback value so the client
 * always gets parseable JSON.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.Json;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        public IOptions<ConnectionStrings> strConnectionString { get; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        [BindProperty]
        public int? hdnNavId { get; set; }

        public List<SelectListItem> ddlAnswerType { get; set; }
        public List<SelectListItem> ddlQuestionType { get; set; }
        public List<SelectListItem> ddlGender { get; set; }

        /// <summary>
        /// A new helper and a new data access object are built on every access from the
        /// strConnectionString property, which is why the constructor sets that property before
        /// calling GetPermission.
        /// </summary>
        private CommonSurveyTemplateMaster SurveyTemplateMasterObj
        {
            get { return new CommonSurveyTemplateMaster(strConnectionString, Configuration); }
        }
        private SurveyTemplateMasterDB SurveyTemplateMasterDBObj
        {
            get { return new SurveyTemplateMasterDB(strConnectionString); }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration)
            : base(httpContextAccessor, _strConnectionString)
        {
            ScreenName = SetScreenTitle(SupportScreenId.HealthSurvey.SurveyTemplateMaster, _strConnectionString);
            Configuration = configuration;
            // Page objects use the settings read from configuration here, not the options handed
            // to the base class; this must run before SurveyTemplateMasterObj is first used below.
            strConnectionString = getconnectionstring(configuration);
            // Read straight from the query string on each request, apart from any [BindProperty]
            // binding.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

            // The tuple is (create, update, delete); the write handlers below gate on these flags.
            Tuple<bool, bool, bool> tuplePersmission = SurveyTemplateMasterObj.GetPermission();

            AllowCreate = tuplePersmission.Item1;
            AllowEdit = tuplePersmission.Item2;
            AllowDelete = tuplePersmission.Item3;
        }
        public async Task OnGet()
        {
            await LoadDropdowns();
        }

        public void OnPost()
        {
        }

        #region JqueryMethods
        /// <summary>
        /// When the lookup throws, the error is only logged and the initial empty list is returned,
        /// so the client gets an empty JSON array.
        /// </summary>
        public async Task<IActionResult> OnGetParameterMaster(int SurveyTemplateId)
        {
            List<string> Result = new List<string>();
            try
            {
                Result = await SurveyTemplateMasterDBObj.GetSurveyParameterMaster(SurveyTemplateId);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }

        /// <summary>
        /// The query string is bound into a SurveyParameterMaster; Item1 and Item2 of the returned
        /// tuple go out as Data and ServerCaptcha, and on failure both are empty strings so the
        /// client sees the same two properties either way.
        /// </summary>
        public async Task<IActionResult> OnGetParameterDetails(SurveyParameterMaster surveyParameterMaster)
        {
            try
            {
                var captcha = await SurveyTemplateMasterDBObj.GetSurveyParameterDetails(surveyParameterMaster);

                return new JsonResult(new
                {
                    Data = captcha.Item1,
                    ServerCaptcha = captcha.Item2

                });

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                return new JsonResult(new
                {
                    Data = "",
                    ServerCaptcha = ""

                });
            }
        }
        /// <summary>
        /// On failure an empty JSON string is returned, which the client has to treat as no data.
        /// </summary>
        public async Task<IActionResult> OnGetTemplateMasterDropdown()
        {
            try
            {
                string Result = await SurveyTemplateMasterDBObj.GetTemplateMasterDropdown();
                return new JsonResult(Result);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Same fallback as the template dropdown: an empty JSON string when the lookup throws.
        /// </summary>
        public async Task<IActionResult> OnGetSurveyParameterMasterList(int SurveyTemplateId)
        {
            try
            {
                string Result = await SurveyTemplateMasterDBObj.GetSurveyParameterMasterList(SurveyTemplateId);
                return new JsonResult(Result);

            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Refuses with 403 unless the caller has create permission. A positive Result counts as
        /// success and is also passed to the audit log as the record id; zero or negative values
        /// from the database go back unchanged, and -101 marks an exception.
        /// </summary>
        public async Task<IActionResult> OnPostSaveTemplateMaster(LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster surveyTemplateMaster)
        {
            if (!AllowCreate)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // Creation time, creating user and the obsolete flag come from the server clock
                // and session, overriding whatever was posted.
                surveyTemplateMaster.CreatedDateTime = DateTime.Now;
                surveyTemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                surveyTemplateMaster.IsObsolete = false;

                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateSurveyTemplateMaster(surveyTemplateMaster);
                // Auditing runs only for a positive result and a non-empty session id; the
                // TempData success message is set in the same branch, so a save without a session
                // id gets no message.
                if (Result > 0)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        Convert.ToInt32((int)SupportScreenId.HealthSurvey.SurveyTemplateMaster), "Created Template Master",
                        Result, "Code-" + surveyTemplateMaster.Code + "Title-" + surveyTemplateMaster.Title,
                        3, 2023);
                        TempData["Message"] = "Template saved Successfully";
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = -101;
            }
            // Status carries the raw result and key its encoded form, so a failure code such as
            // -101 is encoded too.
            return new JsonResult(new { Status = Result, key = LordeFen.Core.Common.Common.Encode(Result.ToString()) });
        }

        /// <summary>
        /// Same flow as the template save: create permission required, a positive result audited
        /// when a session id exists, -101 on exception; here the bare integer is returned as JSON.
        /// </summary>
        public async Task<IActionResult> OnPostSaveParameterDetails(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {
            if (!AllowCreate)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {

                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateSurveyParameters(SurveyParameterDetailsXmlObj);
                if (Result > 0)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        Convert.ToInt32((int)SupportScreenId.HealthSurvey.SurveyTemplateMaster), "Created Question Master",
                        Result, "Code-" + SurveyParameterDetailsXmlObj.Code + "Question-" + SurveyParameterDetailsXmlObj.Title,
                        3, 2023);
                    }
                }


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }

        /// <summary>
        /// Maps the outcome to a StatusCode and StatusMessage pair: the first row of the first
        /// table when the copy returns rows, -102 when the DataSet is null or that table is empty,
        /// and -103 when anything throws.
        /// </summary>
        public async Task<IActionResult> OnPostHealthSurveyTemplateMasterCopy(int FromSurveyTemplateId, int ToSurveyTemplateId, string strParameterMasterIdList)
        {
            if (!AllowCreate)
            {
                return StatusCode(403);
            }
            try
            {
                DataSet result = await SurveyTemplateMasterDBObj.GetHealthSurveyTemplateMasterCopy(FromSurveyTemplateId, ToSurveyTemplateId, strParameterMasterIdList, "");

                if (result != null)
                {
                    // A DataSet with no tables makes Tables[0] throw, which lands in the -103
                    // branch rather than -102.
                    if (result.Tables[0].Rows.Count > 0)
                    {
                        return new JsonResult(new
                        {
                            StatusCode = Convert.ToInt16(result.Tables[0].Rows[0]["StatusCode"]),
                            StatusMessage = Convert.ToString(result.Tables[0].Rows[0]["StatusMessage"])
                        });
                    }
                    else
                    {
                        return new JsonResult(new { StatusCode = -102, StatusMessage = "Error in Template Copying" });

                    }
                }
                else
                {
                    return new JsonResult(new { StatusCode = -102, StatusMessage = "Error in Template Copying" });
                }
            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                return new JsonResult(new { StatusCode = -103, StatusMessage = "Error in Template Copying" });
            }
        }

        public async Task<IActionResult> OnGetDeleteParameterDetails(int ParameterDetailsId)
        {
            try
            {
                // Either create or delete permission is enough; with neither, 0 is returned
                // instead of a 403.
                if (!AllowCreate && !AllowDelete)
                {
                    return new JsonResult(0);
                }
                int Result = await SurveyTemplateMasterDBObj.DeleteSurveyParameterDetails(ParameterDetailsId);
                if (Result > 0)
                {
                    if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        Convert.ToInt32((int)SupportScreenId.HealthSurvey.SurveyTemplateMaster), "Deleted question details",
                        Convert.ToInt32(Result),"QuestionDetailsId-"+ParameterDetailsId.ToString(),
                        3, 2023);
                    }
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);

            }
        }
        #endregion

        /// <summary>
        /// Fills the dropdowns by table position from LoadAllDropDown: table 0 into answer types,
        /// table 1 into question types, table 2 into gender, each row needing Value and Text
        /// columns. The lists are created first, so an empty table leaves an empty list; a missing
        /// table throws here, and OnGet does not catch it.
        /// </summary>
        public async Task LoadDropdowns()
        {
            ddlAnswerType = new List<SelectListItem>();
            ddlQuestionType = new List<SelectListItem>();
            ddlGender = new List<SelectListItem>();


            DataSet result = await SurveyTemplateMasterObj.LoadAllDropDown();

            for (int i = 0; i < result.Tables[0].Rows.Count; i++)
            {
                ddlAnswerType.Add(new SelectListItem()
                {
                    Value = result.Tables[0].Rows[i]["Value"].ToString(),
                    Text = result.Tables[0].Rows[i]["Text"].ToString()
                });
            }

            for (int i = 0; i < result.Tables[1].Rows.Count; i++)
            {
                ddlQuestionType.Add(new SelectListItem()
                {
                    Value = result.Tables[1].Rows[i]["Value"].ToString(),
                    Text = result.Tables[1].Rows[i]["Text"].ToString()
                });
            }
            for (int i = 0; i < result.Tables[2].Rows.Count; i++)
            {
                ddlGender.Add(new SelectListItem()
                {
                    Value = result.Tables[2].Rows[i]["Value"].ToString(),
                    Text = result.Tables[2].Rows[i]["Text"].ToString()
                });
            }
        }
    }
}
