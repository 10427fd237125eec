/*
 * Creates questionnaire master records from a Razor page form, and answers a JSON lookup of a code
 * within the user's organisation. QuestionnairesMasterCommon does the data work. It fills two
 * dropdowns from SQL text queries and saves through QuestionDB. On success it writes an audit
 * entry and clears a cached key, and it reports the outcome as a dictionary whose Id is "1" or "2"
 * plus a message. CreateModel builds a QuestionnairesMaster from the bound form fields and the
 * session user's UserId and OrgId, then turns that dictionary into TempData messages and either a
 * redirect or a redisplayed form. Each path that returns Page() reloads both dropdowns first.
 */
using LazyCache;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.SessionHelper;
using LordeFen.Infrastructure.Framework.BiDA;
using LordeFen.Infrastructure.Helper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BIBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using Serilog;
using LordeFen.Core;
using Microsoft.AspNetCore.Http;
using LordeFen.Infrastructure.Framework.UtilityDA;
using SelectListItem = Microsoft.AspNetCore.Mvc.Rendering.SelectListItem;

namespace LordeFen.Web.Pages.Pages.BI.QuestionnairesMaster
{
    using QuestionnairesMaster = LordeFen.Core.Framework.BIBE.QuestionnairesMaster;

    /// <summary>
    /// Holds the dropdown queries and the save logic shared by the Create and Index pages. Both
    /// pages build a new instance on every _common access.
    /// </summary>
    public class QuestionnairesMasterCommon
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        private readonly IAppCache cache = new CachingService();

        public QuestionnairesMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Builds a new clConn on every access, so each query below gets its own connection object
        /// made from the same connection strings.
        /// </summary>
        public clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        #region  Binding Functionality in dropdowns
        public async Task<List<SelectListItem>> BindDropDownListFunctionality()
        {
            bool rIsObsolete = false;

            IEnumerable<SelectListItem> lstcountry = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.auth.s,
                                System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()));
            return lstcountry.ToList();
        }
        #endregion

        #region  Binding Questionnaire Purpose in dropdowns
        /// <summary>
        /// Follows the same pattern as the functionality list, but takes its query text from
        /// mr.aumx.s.
        /// </summary>
        public async Task<List<SelectListItem>> BindDropDownListQuestionnairePurpose()
        {
            bool rIsObsolete = false;

            IEnumerable<SelectListItem> lstQuestionnairePurpose = await clConnObj.ExecuteSQLAsync<SelectListItem>(mr.aumx.s,
                                System.Data.CommandType.Text, clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()));
            return lstQuestionnairePurpose.ToList();
        }
        #endregion
        /// <summary>
        /// Calls sCommon.pRecordRemove with the record id, table name and organisation, then
        /// converts the scalar result to int. A null result becomes 0, and a non-numeric string
        /// makes Convert.ToInt32 throw to the caller.
        /// </summary>
        public async Task<int> DeleteRecord(int orgId, long id, string TableName)
        {
            int Result = 0;

            string Res = await clConnObj.ExecuteSQLScalarAsync("sCommon.pRecordRemove",
                                                System.Data.CommandType.StoredProcedure,
                                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, id.ToString()),
                                                clConnObj.GetSqlParam("@rTableName", SqlDbType.NVarChar, TableName),
                                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()));

            Result = Convert.ToInt32(Res);
            return Result;
        }

        /// <summary>
        /// Saves a questionnaire and maps the data layer's numeric result to a status dictionary.
        /// Any value of 0 or above counts as success (Id "1"). -102 means the name is taken, and
        /// any other negative is a generic failure (both Id "2"). Both branches call
        /// CreateQuestionnairesMaster; the Id test only chooses the audit action text and the
        /// messages.
        /// </summary>
        public async Task<IDictionary<string, string>> CreateOrUpdateQuestionnaire(QuestionnairesMaster _QuestionnairesMaster)
        {
            long Result = 0;
            QuestionDB _QuestionDB = new QuestionDB(strConnectionString);
            // An Id above zero selects the "Update" wording; zero or a negative Id selects
            // "Create".
            if (_QuestionnairesMaster.Id > 0)
            {

                Result = await _QuestionDB.CreateQuestionnairesMaster(_QuestionnairesMaster); 
                
                if (Result >= 0)
                {
                    // The audit entry is written only after a successful save and before the cache
                    // is cleared. If this call throws, the exception reaches the caller and no
                    // success dictionary is returned.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)BIScreenId.QuestionnairesMaster,
                        "Update", 0, "", 3, 2023,
                        false);
                    // Removes the LoadQuestionMainGroupDropDowns entry so the next reader of that
                    // key reloads it rather than getting the value cached before this save.
                    cache.Remove("LoadQuestionMainGroupDropDowns");
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", " Successfully Updated " } };
                }
                else
                {
                    // Example: a save returning -102 yields Id "2" with "Name Already Exists ",
                    // which OnPost shows as an error. A return of -1 yields "Error in Updation".
                    if (Result == -102)
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                    }


                }

            }
            else
            {
                Result = await _QuestionDB.CreateQuestionnairesMaster(_QuestionnairesMaster);
                
                if (Result >= 0)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                        SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId,
                        (int)BIScreenId.QuestionnairesMaster,
                        "Create", 0, "", 3, 2023,
                        false);
                    cache.Remove("LoadQuestionMainGroupDropDowns");
                    return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", "Successfully Created " } };
                }
                else
                {
                    if (Result == -102)
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Name Already Exists " } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                    }

                }

            }
        }
    }

    /// <summary>
    /// Page model for the create form. The bound properties carry the form fields and both dropdown
    /// lists.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        [BindProperty] public int? hdnNavId { get; private set; }
        [BindProperty] public string Code { get; set; }
        [BindProperty] public string Name { get; set; }
        [BindProperty] public bool IsObsolete { get; set; }
        [BindProperty] public int Functionality { get; set; }
        [BindProperty] public int QuestionnairesPurpose { get; set; }
        [BindProperty] public List<SelectListItem> ddlFunctionality { get; set; }
        [BindProperty] public List<SelectListItem> ddlQuestionnairesPurpose { get; set; }

        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        [BindProperty] public List<LordeFen.Core.Framework.BIBE.QuestionnairesMaster> _QuestionnaireMasterslist { get; set; }
        public QuestionnairesMasterCommon _common
        {
            get { return new QuestionnairesMasterCommon(strConnectionString); }
        }
        /// <summary>
        /// The page's own queries use getconnectionstring(configuration), while the injected
        /// options go only to the base class. If any step throws, the error is logged and the
        /// remaining steps are skipped, so ScreenName or AllowCreate may keep their defaults.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor,
            _strConnectionString)
        {
            try
            {
                this.strConnectionString = getconnectionstring(configuration);
                // The navigation id read from the query string is passed back on the post-save
                // redirect.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                ScreenName = SetScreenTitle(BIScreenId.QuestionnairesMaster, strConnectionString);
                GetPermission();
            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
            }
        }
        public void GetPermission()
        {
            try
            {
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.BI.QuestionnairesMaster, PermissionType.Create);
            }
             catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
            }
        }

        /// <summary>
        /// Only fills the two dropdowns. A failed query is logged, and the page renders with
        /// whichever list was set before the failure.
        /// </summary>
        public async Task OnGet()
        {
           
            try
            {
               
                ddlFunctionality = await _common.BindDropDownListFunctionality();
                ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);                
            }
        }
        public async Task<IActionResult> OnPost()
        {
            // An invalid model state returns the form with an error message and reloaded lists,
            // and no save is attempted.
            if (!ModelState.IsValid)
            {

                TempData["ErrorMessage"] = "Please fill all required field";
                ddlFunctionality = await _common.BindDropDownListFunctionality();
                ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();
                return Page();
            }

            try
            {
                QuestionnairesMaster _QuestionnairesMasterInfo = new QuestionnairesMaster();
                if (ModelState.IsValid)
                {
           
                    _QuestionnairesMasterInfo.Code = Code;
                    _QuestionnairesMasterInfo.Title = Name;
                    _QuestionnairesMasterInfo.FunctionalityId = Functionality;
                    _QuestionnairesMasterInfo.QuestionnairePurposeId = QuestionnairesPurpose;
                    _QuestionnairesMasterInfo.IsObsolete = IsObsolete;
                    // Creator and organisation are taken from the signed-in user's session
                    // profile, not from posted fields.
                    _QuestionnairesMasterInfo.CreatedUserId = SecuritySession.UserProfile.UserId;
                    _QuestionnairesMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;

                    IDictionary<string, string> Result = null;
                    Result = await _common.CreateOrUpdateQuestionnaire(_QuestionnairesMasterInfo);

                    if (Result != null)
                    {
                        // Id "1" redirects to a fresh Create page, keeping hdnNavId and carrying
                        // the success message in TempData. Id "2" stores the error and falls
                        // through to redisplay the filled form.
                        if (Result["Id"].ToString() == "1")
                        {
                            TempData["Message"] = Result["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId });
                        }
                        else if (Result["Id"].ToString() == "2")
                        {
                            TempData["ErrorMessage"] = Result["Tempvalue"].ToString();                          
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // An exception is logged and falls through to redisplay the form, but unlike an Id
                // "2" result, no error message is set.
                Log.Error(ex, ex.Message);
               
            }
            ddlFunctionality = await _common.BindDropDownListFunctionality();
            ddlQuestionnairesPurpose = await _common.BindDropDownListQuestionnairePurpose();
            return Page();
        }
  
        /// <summary>
        /// Checks whether a code already exists in the user's organisation. The input is trimmed
        /// and compared case-insensitively against stored codes. For example, " ab1 " matches a
        /// stored "AB1" and returns that record's numeric Id; no match returns the string "0". A
        /// null Code, or a stored row with a null Code, throws inside the try, and the catch also
        /// answers "0".
        /// </summary>
        public async Task<IActionResult> OnGetQuestionnaireCheckinList(string Code)
        {
            try
            {
                QuestionDB _QuestionDB = new QuestionDB(strConnectionString);
                QuestionnairesMaster _QuestionnairesMasterInfo = new QuestionnairesMaster();
                // OrgId is round-tripped through short.Parse, so an OrgId outside -32768 to 32767
                // throws and the handler answers "0".
                _QuestionnairesMasterInfo.OrgId = (int)(short.Parse(SecuritySession.UserProfile.OrgId.ToString()));
                // Only OrgId is set on the filter object, and wildcard search is off. The code
                // match is done in memory on the returned list.
                _QuestionnaireMasterslist = await _QuestionDB.GetQuestionnairesMasterList(_QuestionnairesMasterInfo, false);
                
                _QuestionnairesMasterInfo = _QuestionnaireMasterslist.Where(e => e.Code.ToUpper() == Code.Trim().ToUpper()).FirstOrDefault();
                if(_QuestionnairesMasterInfo == null)
                {
                    return new JsonResult("0");
                }
                else
                {
                    return new JsonResult(_QuestionnairesMasterInfo.Id);
                }
                
            }
            catch
            {
                return new JsonResult("0");
            }
        }

    }


}
