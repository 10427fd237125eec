/*
 * Serves the edit screen for a health survey template, whose script calls the named OnGet and
 * OnPost handlers here for JSON data after the first GET has decoded the template id and filled
 * four dropdowns. Nearly every handler builds a fresh data-access object from the connection
 * string that the constructor resolves. The constructor also loads the create, edit and delete
 * flags, and the writing handlers check AllowEdit or AllowDelete first and answer 403 when the
 * flag is false. Successful writes add an audit entry only when the user has a non-empty session
 * id. Exceptions are logged through Serilog and come back as values such as -101 or an empty
 * string, not as errors.
 */
using LordeFen.Core;
using LordeFen.Core.Business.Support.HealthSurveyBE;
using LordeFen.Infrastructure.Business.Support.HealthSurveyDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using LordeFen.Core.Framework.BaseFrameworkBE;
namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    /// <summary>
    /// Lives for one request: the constructor fills the permission flags and hdnNavId, while
    /// hdnTemplateId and the dropdown lists are filled only by OnGet.
    /// </summary>
    public class UpdateModel : MasterPageModel
    {
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
       
        /// <summary>
        /// Resolved from configuration in the constructor, and read by both data-access properties
        /// below; the base class gets the injected options instead.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }
        /// <summary>
        /// Filled from GetPermission in the constructor; AllowEdit and AllowDelete decide whether
        /// the writing handlers return 403.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Razor Pages binds this only on POST by default, so a posted hdnNavId value replaces the
        /// one the constructor read from the query string.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; set; }
        /// <summary>
        /// Not bound: only OnGet sets it, from the decoded Id, so it stays 0 in every other
        /// handler.
        /// </summary>
        public int hdnTemplateId { get; set; }
        /// <summary>
        /// LoadDropdowns fills these four lists from the four tables of LoadAllDropDown; they stay
        /// null unless OnGet has run in the same request.
        /// </summary>
        public List<SelectListItem> ddlAnswerType { get; set; }
        public List<SelectListItem> ddlQuestionType { get; set; }
        public List<SelectListItem> ddlGender { get; set; }
        public List<SelectListItem> ddlQuestionImage { get; set; }
        /// <summary>
        /// Expression-bodied, so every read creates a new instance built from the current
        /// strConnectionString; no object is shared between calls.
        /// </summary>
        private CommonSurveyTemplateMaster SurveyTemplateMasterObj => new(strConnectionString, Configuration);
        /// <summary>
        /// Also a new instance on every read; each handler below uses it for a single database
        /// call, or two at most.
        /// </summary>
        private SurveyTemplateMasterDB SurveyTemplateMasterDBObj => new SurveyTemplateMasterDB(strConnectionString);
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor
           , IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The screen title is looked up with the injected options, not with the
            // configuration-derived value set on the next lines.
            ScreenName = SetScreenTitle(SupportScreenId.HealthSurvey.SurveyTemplateMaster, _strConnectionString);
            Configuration = configuration;
            // Must run before the GetPermission call, because SurveyTemplateMasterObj reads
            // strConnectionString when it is created.
            strConnectionString = getconnectionstring(configuration);
            // Read on every construction, so every handler sees the query's hdnNavId unless POST
            // binding later replaces it.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            // The tuple is read in the order create, edit, delete; a page model is built for each
            // request, so this lookup runs before every handler call.
            var res = SurveyTemplateMasterObj.GetPermission();
            AllowCreate = res.Item1;
            AllowEdit = res.Item2;
            AllowDelete = res.Item3;

        }
        public async Task OnGet(string Id)
        {
            // Id arrives in encoded form; Common.Decode turns it back into numeric text, and text
            // that does not convert throws out of OnGet.
            hdnTemplateId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
            // The dropdowns are loaded only here, so the view's select lists depend on this GET.
            await LoadDropdowns();
        }
        /// <summary>
        /// A plain form post does no work and leaves the dropdown lists null; the writes go through
        /// the named handlers below.
        /// </summary>
        public void OnPost()
        {
        }
        /// <summary>
        /// Sends the whole first table of the reservation lookup back as a JSON array, so the
        /// script reads StatusCode and StatusMessage itself.
        /// </summary>
        public async Task<IActionResult> OnGetIsReservedRecord(int TemplateMasterId, short TypeId)
        {
            try
            {
                DataSet ds = await SurveyTemplateMasterDBObj.GetReservedSurveyTemplate(TemplateMasterId, TypeId);
                // A result with no tables throws on Tables[0], and the catch turns that into the
                // same empty string as an empty table.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // A StatusCode below 1 also queues StatusMessage in TempData for the next
                    // request that reads it; the rows are still returned.
                    if (Convert.ToInt16(ds.Tables[0].Rows[0]["StatusCode"]) < 1)
                    {
                        TempData["ErrorMessage"] = Convert.ToString(ds.Tables[0].Rows[0]["StatusMessage"]);
                    }
                    return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0]));
                }
                else
                {
                    return new JsonResult("");
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Answers 1 when the template is free, -103 when IsReffered reports it in use and -101
        /// when the check throws; the delete handlers return the same -103 before deleting
        /// anything.
        /// </summary>
        public async Task<IActionResult> OnGetIsRefferedRecord(string TemplateMasterId)
        {
            try
            {
                var res = await SurveyTemplateMasterObj.IsReffered(TemplateMasterId);
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {
                    return new JsonResult(1);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnGetSurveyTemplateMaster(int SurveyTemplateId)
        {
            try
            {
                // The object is serialized as returned; a failure sends -101 instead, so the
                // client has to tell an object apart from a number.
                LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster Result = await SurveyTemplateMasterDBObj.GetSurveyTemplateMaster(SurveyTemplateId);
                return new JsonResult(Result);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnGetParameterMaster(int SurveyTemplateId)
        {
            // Because the list starts empty, a failed lookup still returns an empty JSON array and
            // not an error value.
            List<string> Result = new List<string>();
            try
            {
                Result = await SurveyTemplateMasterDBObj.GetSurveyParameterMaster(SurveyTemplateId);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnGetParameterDetails(SurveyParameterMaster surveyParameterMaster)
        {
            try
            {
                // A null tuple throws on Item1 inside the try, so it ends in the same empty pair
                // as a database failure.
                Tuple<SurveyParameterMaster, string> Result = await SurveyTemplateMasterDBObj.GetSurveyParameterDetails(surveyParameterMaster);
                return new JsonResult(new { Item1 = Result.Item1, Item2 = Result.Item2 });
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(new { Item1 = "", Item2 = "" });

            }
        }
        public async Task<IActionResult> OnGetTemplateMasterDropdown()
        {
            try
            {
                // The data layer returns finished text, which is passed on unchanged; a failure
                // yields an empty string.
                string Result = await SurveyTemplateMasterDBObj.GetTemplateMasterDropdown();
                return new JsonResult(Result);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");

            }
        }

        public async Task<IActionResult> OnGetSurveyParameterMasterList(int SurveyTemplateId)
        {
            try
            {
                // Same pattern as the dropdown text: the data layer's string goes out as-is, and
                // an exception becomes an empty string.
                string completeParameterList = await SurveyTemplateMasterDBObj.GetSurveyParameterMasterList(SurveyTemplateId);
                return new JsonResult(completeParameterList);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetHealthSetupIndicatorList(int SurveyTemplateId)
        {
            try
            {
                string setupIndicator = await SurveyTemplateMasterDBObj.GetHealthSetupIndicatorList(SurveyTemplateId);
                return new JsonResult(setupIndicator);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetDescriptionAndGuidelines(int SurveyTemplateId)
        {
            try
            {
                // Only the first table is serialized; an empty table, or a result with no tables,
                // gives an empty string.
                DataSet ds = await SurveyTemplateMasterDBObj.GetDescriptionAndGuidelines(SurveyTemplateId);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                   return new JsonResult(clOnnObj.DataTableToJSONArray(ds.Tables[0]));
                }
                else
                {
                    return new JsonResult(""); 
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetHealthSurveyPreview(int SurveyTemplateId)
        {
            try
            {
                string HTMLString = await SurveyTemplateMasterDBObj.GetHealthSurveyPreview(SurveyTemplateId);
                // Null or empty HTML falls through to the same empty string that an exception
                // produces.
                if (!string.IsNullOrEmpty(HTMLString))
                {
                    return new JsonResult(HTMLString);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new JsonResult("");
        }
        public async Task<IActionResult> OnPostSaveTemplateMaster(LordeFen.Core.Business.Support.HealthSurveyBE.SurveyTemplateMaster surveyTemplateMaster)
        {
            // The save, whether it creates or updates, is gated on AllowEdit alone.
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // The server sets the creation time and user id, overwriting any values the client
                // posted.
                surveyTemplateMaster.CreatedDateTime = DateTime.Now;
                surveyTemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateSurveyTemplateMaster(surveyTemplateMaster);
                // The audit runs only for a positive result with a session id, and records the
                // returned value as the audited record id.
                if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Updated Template Master", Result,
                    "Code-" + surveyTemplateMaster.Code + "Title-" + surveyTemplateMaster.Title, 3, 2023, false);
                    // TempData keeps this message for the next request, so a page loaded after
                    // this JSON call can show it.
                    TempData["Message"] = "Template updated Successfully";
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            // Item1 is the raw result and Item2 the same value in the encoded form that OnGet's Id
            // decodes; a -101 is encoded as well.
            return new JsonResult(new
            {
                Item1 = Result,
                Item2 = LordeFen.Core.Common.Common.Encode(Result.ToString())
            });
        }
        public async Task<IActionResult> OnPostSaveParameterDetails(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // An Id of 0 on the posted object marks a new question, which changes only the
                // audit wording below.
                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateSurveyParameters(SurveyParameterDetailsXmlObj);
                if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, SurveyParameterDetailsXmlObj.Id == 0 ? "Created Questions Master" : "Updated Questions Master", Result
                                        , "Id - " + SurveyParameterDetailsXmlObj.Id.ToString()+", Code - "+ SurveyParameterDetailsXmlObj.Code + ", Title - " + SurveyParameterDetailsXmlObj.Title,3, 2023, false);                    
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostSaveSetupIndicatorList(string strXmlSetupIndicator)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // The XML text is passed on unchanged; the data layer does all the parsing.
                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateHealthSurveySetupIndicator(strXmlSetupIndicator);
                if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Updated Set Indicator" , Result
                       , "", 3, 2023, false);                  
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostSaveDescriptionAndGuidelines(int HealthSurveyId, string Description, string strXmlGuidelines)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // The description and the guideline XML are saved in one call keyed by
                // HealthSurveyId.
                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateHealthSurveyDescriptionAndGuidelines(HealthSurveyId, Description, strXmlGuidelines);
                if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    // This audit records HealthSurveyId as the record id, not Result, and logs a
                    // null Description as empty text.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "update Description-" , HealthSurveyId
                      ,  Description?? "" , 3, 2023, false);                   
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostHealthSurveyTemplateMasterCopy(int FromSurveyTemplateId, int ToSurveyTemplateId, string strParameterMasterIdList, string strReportSetupIdList)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            try
            {
                // Copies from one template to another, limited to the question ids and
                // report-setup ids given in the two list strings.
                DataSet ds = await SurveyTemplateMasterDBObj.GetHealthSurveyTemplateMasterCopy(FromSurveyTemplateId, ToSurveyTemplateId, strParameterMasterIdList, strReportSetupIdList);
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // StatusCode and StatusMessage from the first row are passed straight through
                    // as Item1 and Item2.
                    return new JsonResult(new { Item1 = Convert.ToInt16(ds.Tables[0].Rows[0]["StatusCode"]), Item2 = Convert.ToString(ds.Tables[0].Rows[0]["StatusMessage"]) });
                }
                else
                {
                    // -102 means the copy returned no rows, and -103 below means it threw; in the
                    // delete handlers -103 instead means the template is referenced.
                    return new JsonResult(new { Item1 = -102, Item2 = "Error in Template Copying" });
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(new { Item1 = -103, Item2 = "Error in Template Copying" });
            }
        }
        public async Task<IActionResult> OnPostUpdateOrderIndex(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // Reordering writes no audit entry, and any exception becomes -101.
                Result = await SurveyTemplateMasterDBObj.UpdateOrderIndex(SurveyParameterDetailsXmlObj);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnPostDeleteTemplateMaster(string TemplateMasterId)
        {
            try
            {

                // The permission check sits inside the try, but it still returns 403 before any
                // database call.
                if (!AllowDelete)
                {
                    return StatusCode(403);
                }
                // A template that IsReffered reports as in use is never deleted; the client gets
                // -103.
                var res = await SurveyTemplateMasterObj.IsReffered(TemplateMasterId);
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {
                    // Non-numeric TemplateMasterId text throws here and ends as -101.
                    int ReturnCode = await SurveyTemplateMasterDBObj.DeleteSurveyTemplateMaster(Convert.ToInt32(TemplateMasterId));
                    // Only a return code of exactly 1 sets the message and writes the audit; any
                    // other code goes back to the client unchanged.
                    if (ReturnCode == 1)
                    {
                        TempData["Message"] = "Record Deleted";
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Delete", Convert.ToInt32(TemplateMasterId)
                          , "Delete-" + TemplateMasterId, 3, 2023, false);                           
                        }
                    }
                    return new JsonResult(ReturnCode);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnPostDeleteParameterMaster(int SurveyTemplateId, int ParameterMasterId, short HealthSurveyAnsTypeId)
        {
            if (!AllowDelete)
            {
                return StatusCode(403);
            }
            try
            {

                // The check covers the whole template, so no question can be deleted once the
                // template is referenced.
                var res = await SurveyTemplateMasterObj.IsReffered(Convert.ToString(SurveyTemplateId));
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {
                    int Result = await SurveyTemplateMasterDBObj.DeleteSurveyParameterMaster(SurveyTemplateId, ParameterMasterId, HealthSurveyAnsTypeId);
                    if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        // The audit records Result as the record id and the question id in the
                        // text.
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Deleted question master", Convert.ToInt32(Result)
                      , "QuestionMasterId-" + ParameterMasterId.ToString(), 3, 2023, false);                      
                    }
                    return new JsonResult(Result);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        /// <summary>
        /// A GET handler that deletes, going through the same permission, reference and audit steps
        /// as the POST deletes.
        /// </summary>
        public async Task<IActionResult> OnGetDeleteParameterDetails(string TemplateMasterId, int ParameterDetailsId)
        {
            if (!AllowDelete)
            {
                return StatusCode(403);
            }
            try
            {
                var res = await SurveyTemplateMasterObj.IsReffered(TemplateMasterId);
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {
                    // The delete uses ParameterDetailsId alone; TemplateMasterId serves only the
                    // reference check.
                    int Result = await SurveyTemplateMasterDBObj.DeleteSurveyParameterDetails(ParameterDetailsId);
                    if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Deleted question details", Convert.ToInt32(Result)
                      , "QuestionDetailsId-" + ParameterDetailsId.ToString(), 3, 2023, false);                       
                    }
                    return new JsonResult(Result);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnPostDeleteDescriptionAndGuidelines(int SurveyTemplateId)
        {
            if (!AllowDelete)
            {
                return StatusCode(403);
            }
            try
            {
                var res = await SurveyTemplateMasterObj.IsReffered(Convert.ToString(SurveyTemplateId));
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {
                    // Removes the template's description and guidelines together once the
                    // reference check has passed.
                    int Result = await SurveyTemplateMasterDBObj.DeleteSurveyDescriptionAndGuidelines(SurveyTemplateId);
                    if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Deleted survey guidelines", Convert.ToInt32(Result)
                     ,"Guidelines-" + SurveyTemplateId.ToString(), 3, 2023, false);                        
                    }
                    return new JsonResult(Result);
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }

        }
        public async Task<IActionResult> OnGetDeleteGuidelines(string TemplateMasterId, int GuidelineId)
        {
            if (!AllowDelete)
            {
                return StatusCode(403);
            }
            try
            {
                var res = await SurveyTemplateMasterObj.IsReffered(TemplateMasterId);
                if (res)
                {
                    return new JsonResult(-103);
                }
                else
                {

                    // Unlike the reference check, this call needs TemplateMasterId as a number;
                    // non-numeric text throws and returns -101.
                    int Result = await SurveyTemplateMasterDBObj.DeleteSurveyGuidelines(Convert.ToInt32(TemplateMasterId), GuidelineId);
                    if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Deleted guideline details", Convert.ToInt32(Result)
                             , "GuidelineId-" + GuidelineId.ToString(), 3, 2023, false);                        
                    }
                    return new JsonResult(Result);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult(-101);
            }
        }
        /// <summary>
        /// Works out the highest total score a template can reach for the given answer type; answer
        /// type 0 and any error both give 0.
        /// </summary>
        public async Task<JsonResult> OnGetCheckAnsweType(int HealthSurveyAnsTypeId, int surveytemplateid)
        {
            try
            {
                if (HealthSurveyAnsTypeId != 0)
                {
                    // Types 1, 2 and 5 add up SurveyParameterMaster.Score. Types 3 and 4 add the
                    // positive option scores of questions with StatusCodeID 1, leaving out the one
                    // such question with the highest master id: question 10 with options 2 and 3
                    // and question 12 with options 1 and 4 give 2 + 3 = 5. Other types add each
                    // question's best option: options {1,3} and {0,2} give 3 + 2 = 5.
                    string sqlQuery = @"SELECT case when @rHealthSurveyAnsTypeId in (1,2) then 
                        (select sum(Score) from SurveyParameterMaster where HealthSurveyId= @rHealthSurveyId) 
                        WHEN @rHealthSurveyAnsTypeId IN (3,4) THEN
                        isnull((select sum(spd.Score) from SurveyParameterDetails spd Inner join SurveyParameterMaster spm on spd.HealthSurveyParameterMasterId=spm.HealthSurveyParameterMasterId
                        where spm.HealthSurveyId= @rHealthSurveyId AND spd.Score > 0 AND spm.StatusCodeID = 1 AND spd.HealthSurveyParameterMasterId not in 
                        (select max(mx.HealthSurveyParameterMasterId) ParameterId from SurveyParameterDetails mx inner join 
                        (select spm1.HealthSurveyParameterMasterId,spm1.OrderIndex, Count(1) from SurveyParameterDetails spd1 
                        Inner join SurveyParameterMaster spm1 on spd1.HealthSurveyParameterMasterId=spm1.HealthSurveyParameterMasterId
                        where spm1.HealthSurveyId=@rHealthSurveyId AND spm1.StatusCodeID = 1 AND spd1.Score > 0 group by spm1.HealthSurveyParameterMasterId,spm1.OrderIndex) max on mx.healthsurveyparametermasterid=max.healthsurveyparametermasterid)),0) 
                        When @rHealthSurveyAnsTypeId = 5 Then (select sum(Score) from SurveyParameterMaster where HealthSurveyId= @rHealthSurveyId) 
						Else 
                        isnull((select sum(mx.MaxScore) MaxScore from 
					       (SELECT HealthSurveyParameterMasterId, Max(Score) MaxScore FROM SurveyParameterDetails GROUP BY HealthSurveyParameterMasterId)mx 
					       Inner join SurveyParameterMaster SPM2 on SPM2.HealthSurveyParameterMasterId=mx.HealthSurveyParameterMasterId where SPM2.HealthSurveyId = @rHealthSurveyId 
                        group by SPM2.HealthSurveyId),0) end as TotalScore from HealthSurveyTemplateMaster WHERE Id = @rHealthSurveyId";
                    // Both values go in as typed SQL parameters, not as text placed in the query.
                    string Result = clOnnObj.pQueryScalarSQL(sqlQuery, new SqlParameter[]{ clOnnObj.GetSqlParam("@rHealthSurveyAnsTypeId", SqlDbType.Int, HealthSurveyAnsTypeId.ToString()),
                     clOnnObj.GetSqlParam("@rHealthSurveyId", SqlDbType.Int, surveytemplateid.ToString())});
                    // Convert.ToInt16 throws for totals above 32767, and the catch turns that into
                    // 0.
                    return new JsonResult(Convert.ToInt16(Result));
                }
                else
                {
                    return new JsonResult(0);
                }

            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                // Queues an error for the next page that reads TempData, while this call itself
                // still returns 0.
                TempData["ErrorMessage"] = "Error on loading data";
                return new JsonResult(0);

            }
        }
        /// <summary>
        /// Expects at least four tables in this fixed order, each with Value and Text columns; a
        /// missing table or column throws out of OnGet.
        /// </summary>
        public async Task LoadDropdowns()
        {
            // The lists are recreated on every call, so loading again does not duplicate items.
            ddlAnswerType = new List<SelectListItem>();
            ddlQuestionType = new List<SelectListItem>();
            ddlGender = new List<SelectListItem>();
            ddlQuestionImage = new List<SelectListItem>();
            DataSet ds = await SurveyTemplateMasterObj.LoadAllDropDown();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                ddlAnswerType.Add(new SelectListItem { Value = ds.Tables[0].Rows[i]["Value"].ToString(), Text = ds.Tables[0].Rows[i]["Text"].ToString() });
            }
            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
            {
                ddlQuestionType.Add(new SelectListItem { Value = ds.Tables[1].Rows[i]["Value"].ToString(), Text = ds.Tables[1].Rows[i]["Text"].ToString() });
            }
            for (int i = 0; i < ds.Tables[2].Rows.Count; i++)
            {
                ddlGender.Add(new SelectListItem { Value = ds.Tables[2].Rows[i]["Value"].ToString(), Text = ds.Tables[2].Rows[i]["Text"].ToString() });
            }
            for (int i = 0; i < ds.Tables[3].Rows.Count; i++)
            {
                ddlQuestionImage.Add(new SelectListItem { Value = ds.Tables[3].Rows[i]["Value"].ToString(), Text = ds.Tables[3].Rows[i]["Text"].ToString() });
            }
        }
        /// <summary>
        /// ReportSetupAllOperation serves every report-setup action and chooses one by Mode: 0
        /// save, 1 title check, 2 delete, 3 list, 4 fetch one, 5 template list.
        /// </summary>
        public async Task<IActionResult> OnPostSaveReportSetupDetails(ParticipateQuestionSection model)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            long returnValue = 0;
            try
            {
                model.Mode = 0;
                // An empty ReportSetupUID gives id 0; any other value has to decode to a number or
                // the catch returns -101.
                model.ReportSetupID = !string.IsNullOrEmpty(model.ReportSetupUID) ? Convert.ToInt64(LordeFen.Core.Common.Common.Decode(model.ReportSetupUID)) : 0;
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The reply is the Result column of the first row; no rows leaves 0.
                    returnValue = Convert.ToInt64(dt.Rows[0]["Result"]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                returnValue = -101;
            }
            return new JsonResult(returnValue);
        }
        public async Task<IActionResult> OnPostCheckSectionTitleAlreadyExistsOrNot(ParticipateQuestionSection model)
        {
            long returnValue = 0;
            try
            {
                // Mode 1 sends the same model to the shared operation to ask about the section
                // title; the reply again comes from the Result column.
                model.Mode = 1;
                model.ReportSetupID = !string.IsNullOrEmpty(model.ReportSetupUID) ? Convert.ToInt64(LordeFen.Core.Common.Common.Decode(model.ReportSetupUID)) : 0;
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                if (dt != null && dt.Rows.Count > 0)
                {
                    returnValue = Convert.ToInt64(dt.Rows[0]["Result"]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                returnValue = -101;
            }
            return new JsonResult(returnValue);
        }
        public async Task<IActionResult> OnPostDeleteReportsetup(ParticipateQuestionSection model)
        {
            if (!AllowDelete)
            {
                return StatusCode(403);
            }
            long returnValue = 0;
            try
            {
                model.Mode = 2;
                // The UID is required here: an empty or undecodable value throws and returns -101.
                model.ReportSetupID =Convert.ToInt64(LordeFen.Core.Common.Common.Decode(model.ReportSetupUID));
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                if (dt != null && dt.Rows.Count > 0)
                {
                    returnValue = Convert.ToInt64(dt.Rows[0]["Result"]);
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                returnValue = -101;
            }
            return new JsonResult(returnValue);
        }
        public async Task<IActionResult> OnPostGetListOfReportSetup(ParticipateQuestionSection model, DataTableAjaxPostModel AjaxPostModel)
        {
            try
            {

                if (AjaxPostModel != null)
                {
                    // Only the first sort entry is used; an empty order array throws and ends in
                    // the empty-string result.
                    string SortDirection = AjaxPostModel.order[0].dir;
                    // The column index from the sort entry picks the matching entry in columns to
                    // get its name.
                    string SortColumnName = AjaxPostModel.columns[AjaxPostModel.order[0].column].name;

                    //----Sorting
                    if ((SortDirection != null && (SortColumnName != null)))
                    {

                        model.SortColumnName = Convert.ToString(SortColumnName);
                    }
                    // IsAscendingOrder is only ever set to true here; any other direction leaves
                    // the bound value as it was.
                    if (SortDirection == "asc")
                    {
                        model.IsAscendingOrder = true;
                    }
                    model.PageSize = Convert.ToInt32(AjaxPostModel.length);
                    if (AjaxPostModel.start == 0)
                    {
                        model.PageNumber = 1;
                    }
                    else
                    {
                        // start is a row offset, so length 10 with start 20 gives page 20 / 10 + 1
                        // = 3; a zero length with a non-zero start throws.
                        model.PageNumber = Convert.ToInt32(AjaxPostModel.start / AjaxPostModel.length + 1);
                    }
                    model.GlobalSearch = AjaxPostModel.search.value;
                }

                // Mode is set after the paging fields, so the list query runs even when no grid
                // request was bound.
                model.Mode = 3;
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                long recordsTotal = 0;
                //-----------Count
                if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["RecordCount"] != DBNull.Value)
                {
                    recordsTotal = Convert.ToInt64(dt.Rows[0]["RecordCount"]);
                }
                // Select is deferred, so these row conversions run when the JsonResult is written,
                // after this method and its catch have finished.
                var SetupReportData = dt.AsEnumerable().Select(x => new
                {
                    Item1 = x["DisplayTitle"].ToString(),
                    Item2 = LordeFen.Core.Common.Common.Encode(Convert.ToInt64(x["ReportSetupID"]).ToString()),
                    Item3 = x["SectionTitle"].ToString(),
                    Item4 = x["SectionDescription"].ToString()
                });
                // draw is echoed back, and recordsFiltered is given the same total as
                // recordsTotal; a null AjaxPostModel throws here and returns an empty string.
                var JsonData = new
                {
                    draw = AjaxPostModel.draw,
                    recordsTotal = recordsTotal,
                    recordsFiltered = recordsTotal,
                    data = SetupReportData
                };
                return new JsonResult(JsonData);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new JsonResult("");

        }
        public async Task<IActionResult> OnPostEditReportsetup(ParticipateQuestionSection model)
        {
            try
            {
                model.Mode = 4;
                model.ReportSetupID = Convert.ToInt64(LordeFen.Core.Common.Common.Decode(model.ReportSetupUID));
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                // FirstOrDefault runs the query inside the try and gives null when no row matches,
                // so the client receives JSON null; Item1 carries the id re-encoded.
                var data = dt.AsEnumerable()
                 .Select(x => new
                 {
                     Item1 = LordeFen.Core.Common.Common.Encode(Convert.ToInt64(x["ReportSetupID"]).ToString()),
                     Item2 = x["SectionTitle"].ToString(),
                     Item3 = x["SectionDescription"].ToString(),
                     Item4 = x["EmployerDescription"].ToString(),
                     Item5 = x["ParameterMasterIds"].ToString(),
                     Item6 = x["ReadAboutIt"].ToString(),
                     Item7 = x["Probability"].ToString(),
                     Item8 = x["WhattoEat"].ToString()
                 }).FirstOrDefault();

                return new JsonResult(data);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostUpdateShortName(SurveyParameterDetailsXml SurveyParameterDetailsXmlObj)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // Short-name updates write no audit entry; an exception becomes -101.
                Result = await SurveyTemplateMasterDBObj.UpdateShortName(SurveyParameterDetailsXmlObj);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }

        public async Task<IActionResult> OnGetBindQuestionList(int SurveyTemplateId, string ReportSetupIDs = "")
        {
            List<string> Result = new List<string>();
            try
            {
                // ReportSetupIDs is empty text when the query leaves it out, and a failure returns
                // the empty list.
                Result = await SurveyTemplateMasterDBObj.BindQuestionList(SurveyTemplateId, ReportSetupIDs);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new JsonResult(Result);
        }
        public async Task<IActionResult> OnGetSurveyReportSetupList(int SurveyTemplateId)
        {
            try
            {
                // Only TemplateId and Mode are set; every other field of the model keeps its
                // default.
                ParticipateQuestionSection model= new ParticipateQuestionSection();
                model.TemplateId = SurveyTemplateId;
                model.Mode = 5;
                DataTable dt = await SurveyTemplateMasterDBObj.ReportSetupAllOperation(model);
                string ReportSetUpResult = string.Empty;
                if (dt != null && dt.Rows.Count > 0)
                {
                    // The first row's Result column holds the whole list as one text value.
                    ReportSetUpResult = dt.Rows[0]["Result"].ToString();
                }
                return new JsonResult(ReportSetUpResult);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetValidatedCopiedReportSetupDetails(int SurveyTemplateId, string ReportSetupIDs = "")
        {
            
            // Starts as an empty table, so a failure still serializes as an empty JSON array.
            DataTable DtResult = new DataTable();
            try
            {
                DtResult = await SurveyTemplateMasterDBObj.ValidatedCopiedReportSetupDetails(SurveyTemplateId, ReportSetupIDs);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }
            return new JsonResult(clOnnObj.DataTableToJSONArray(DtResult));
        }
        public async Task<IActionResult> OnGetProgramMappingList(int SurveyTemplateId)
        {
            try
            {
                string setupIndicator = await SurveyTemplateMasterDBObj.GetProgramMappingList(SurveyTemplateId);
                return new JsonResult(setupIndicator);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnPostSaveProgramMappingList(string strXmlSetupIndicator)
        {
            if (!AllowEdit)
            {
                return StatusCode(403);
            }
            int Result = 0;
            try
            {
                // Saves the program mapping XML; the audit entry reuses the setup-indicator
                // wording.
                Result = await SurveyTemplateMasterDBObj.SaveOrUpdateProgramMapping(strXmlSetupIndicator);
                if (Result > 0 && !string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)SupportScreenId.HealthSurvey.SurveyTemplateMaster, "Updated Set Indicator", Result
                       , "", 3, 2023, false);
                }
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
                Result = -101;
            }
            return new JsonResult(Result);
        }


    }
}
