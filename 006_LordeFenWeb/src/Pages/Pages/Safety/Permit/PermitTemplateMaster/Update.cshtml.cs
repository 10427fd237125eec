/*
 * Razor Pages handler for editing a permit template, its parameter (question) masters and details,
 * its assigned-template rows and its thumbnail image. OnGet decodes the template id, fills the
 * answer-type and section dropdowns, and loads any stored thumbnail. The page's script then calls
 * the named OnGet/OnPost handlers, which return JSON built from PermitTemplateMasterDB results or
 * from numeric codes such as -101 after a logged exception. The session key "ThumbnailPhoto"
 * carries image bytes between requests: OnGet and OnPostUploadExcel fill it,
 * OnPostSaveTemplateMaster reads and clears it, and several other paths clear it. Audit entries
 * are written only after a positive result while the user profile has a session id.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Business.Safety.PermitBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Business.Safety.PermitDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Data;
namespace LordeFen.Web.Pages.Pages.Safety.Permit.PermitTemplateMaster
{
    public class UpdateModel : MasterPageModel
    {
        #region Declarations
        /// <summary>
        /// Title text resolved in the constructor from the permit template screen id.
        /// </summary>
        public string ScreenName { get; set; }
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Assigned in the constructor from configuration; the three helper properties below build
        /// their objects from it.
        /// </summary>
        public IOptions<ConnectionStrings> strConnectionString { get; }
        /// <summary>
        /// These three flags are filled once per request by GetPermission and are public so the
        /// page markup can read them.
        /// </summary>
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        /// <summary>
        /// Read from the query string in the constructor; the private setter keeps it from being
        /// set from outside the class.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// Set only in OnGet from the decoded route id; it is not bound, so POST and other handler
        /// calls see 0.
        /// </summary>
        public int hdnTemplateId { get; set; }
        [BindProperty] public long EmployeeId { get; set; }
        [BindProperty] public string EmployeeCode { get; set; }
        public List<SelectListItem> ddlAnswerType { get; set; }
        public List<SelectListItem> ddlPermitSection { get; set; }
        public List<SelectListItem> ddlGender { get; set; }
        [BindProperty] public string ImageUrl { get; set; }
        /// <summary>
        /// Expression-bodied, so every access builds a new CommonPermitTemplateMaster; it depends
        /// on strConnectionString and Configuration, which the constructor sets.
        /// </summary>
        [BindProperty] private CommonPermitTemplateMaster Common => new CommonPermitTemplateMaster(strConnectionString, Configuration);
        /// <summary>
        /// Also rebuilt on each access, so no database helper state carries from one handler call
        /// to the next.
        /// </summary>
        private PermitTemplateMasterDB DBObj => new PermitTemplateMasterDB(strConnectionString);
        private clConn clConnObj => new clConn(strConnectionString);
        #endregion

        #region Constructor
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Uses the constructor argument because the strConnectionString property is not
            // assigned until after this line.
            ScreenName = SetScreenTitle(SafetyScreenId.Permit.PermitTemplateMaster, _strConnectionString);
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            // Replaces the injected options with the value derived from configuration; every
            // helper built after this point uses it.
            strConnectionString = getconnectionstring(configuration);
            // Runs last so the permission flags are set before any handler runs.
            GetPermission();
        }
        #endregion

        #region Permission
        private void GetPermission()
        {
            // Each flag is a separate lookup for the same task id with a different permission
            // type; in this class only AllowDelete gates a handler, OnPostDeleteTemplateMaster.
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitTemplateMaster, PermissionType.Delete);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitTemplateMaster, PermissionType.Update);
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Permit.PermitTemplateMaster, PermissionType.Create);
        }
        #endregion

        #region OnPageGet
        public async Task OnGet(string Id)
        {
            // The route id arrives encoded; it is decoded and then converted, so a value that does
            // not decode to a number throws here.
            hdnTemplateId = Convert.ToInt32(LordeFen.Core.Common.Common.Decode(Id));
            // Dropdowns are loaded before the id check, so a page with no positive id still gets
            // both lists.
            await LoadDropdowns();
            if (hdnTemplateId > 0)
            {
                // Only the thumbnail column is read, aliased so it maps onto the ThumbnailPhoto
                // property of the entity.
                string strSQL = "select Thumbnail as ThumbnailPhoto from sPermit.tPermitTemplateMaster where Id = @rId";
                var Result = (await clConnObj.ExecuteSQLAsync<LordeFen.Core.Business.Safety.PermitBE.PermitTemplateMaster>(strSQL, CommandType.Text,
                   clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.BigInt, 8, hdnTemplateId.ToString())
                   )).FirstOrDefault();

                // A row with a null or zero-length thumbnail counts the same as no row.
                if (Result != null && Result.ThumbnailPhoto != null && Result.ThumbnailPhoto.Length > 0)
                {
                    // The stored bytes go into session so that saving without a new upload writes
                    // the same image back.
                    HttpContext.Session.Set("ThumbnailPhoto", Result.ThumbnailPhoto);
                    // Builds an inline data URI; for example the bytes FF D8 FF become
                    // "data:image/jpg;base64,/9j/". The jpg type is used whatever the real image
                    // format is.
                    ImageUrl = "data:image/jpg;base64," + Convert.ToBase64String(Result.ThumbnailPhoto);
                }
                else
                {
                    // Clearing the key keeps bytes left by an earlier upload or another template
                    // from being saved with this one.
                    HttpContext.Session.Remove("ThumbnailPhoto");
                    ImageUrl = "~/images/no_image.png";
                }
            }
        }
        #endregion

        public void OnPost()
        {

        }

        #region Handler Methods
        /// <summary>
        /// Returns the template list from a search on this id with an empty title; an exception is
        /// logged and -101 is returned.
        /// </summary>
        public async Task<IActionResult> OnGetSurveyTemplateMaster(int SurveyTemplateId)
        {
            try
            {
                LordeFen.Core.Business.Safety.PermitBE.PermitTemplateMaster SearchCriteria = new LordeFen.Core.Business.Safety.PermitBE.PermitTemplateMaster();
                SearchCriteria.Id = SurveyTemplateId;
                SearchCriteria.Title = "";

                List<LordeFen.Core.Business.Safety.PermitBE.PermitTemplateMaster> Result = await DBObj.GetPermitTemplateMasterList(SearchCriteria);
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);
            }
        }

        public async Task<IActionResult> OnGetIsRefferedRecord(string TemplateMasterId)
        {
            try
            {
                // The string id is passed straight to the reference check.
                bool b = await Common.IsReffered(TemplateMasterId);

                if (b == true)
                {
                    // -103 tells the client the template is referenced elsewhere; 1 means it is
                    // free.
                    return new JsonResult(-103);
                }
                return new JsonResult(1);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);
            }
        }
        /// <summary>
        /// On failure the empty list is still returned, so the client sees the same result as a
        /// template with no assigned rows.
        /// </summary>
        public async Task<IActionResult> OnGetAssignedTemplateDetails(int PermitTemplateId)
        {
            List<string> Result = new List<string>();
            try
            {
                Result = await DBObj.GetAssignTemplateDetails(PermitTemplateId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// Same pattern as above: errors are logged and an empty list is returned.
        /// </summary>
        public async Task<IActionResult> OnGetParameterMaster(int SurveyTemplateId)
        {
            List<string> Result = new List<string>();
            try
            {
                Result = await DBObj.GetPermitParameterMaster(SurveyTemplateId);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(Result);
        }
        /// <summary>
        /// The parameter is bound from the query string into a PermitParameterMaster and passed
        /// whole to the data layer, which returns the record and a unit string.
        /// </summary>
        public async Task<IActionResult> OnGetParameterDetails(PermitParameterMaster surveyParameterMaster)
        {
            try
            {
                Tuple<PermitParameterMaster, string> Result = await DBObj.GetPermitParameterDetails(surveyParameterMaster);
                return new JsonResult(new
                {
                    surveyParameterMaster = Result.Item1,
                    Unit = Result.Item2
                });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The error response keeps the same two property names, with empty strings, so
                // client code reading surveyParameterMaster and Unit still finds them.
                return new JsonResult(new
                {
                    surveyParameterMaster = "",
                    Unit = ""
                });
            }
        }

        public async Task<IActionResult> OnGetTemplateMasterDropdown()
        {
            try
            {
                // The data layer returns the dropdown content as a single string, which is passed
                // through as JSON.
                string Result = await DBObj.GetTemplateMasterDropdown();
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        public async Task<IActionResult> OnGetSurveyParameterMasterList(int SurveyTemplateId)
        {
            try
            {
                string Result = await DBObj.GetPermitParameterMasterList(SurveyTemplateId);
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }
        /// <summary>
        /// Both a null and an empty preview produce the JSON empty string, the same as the error
        /// path.
        /// </summary>
        public async Task<IActionResult> OnGetHealthSurveyPreview(int SurveyTemplateId)
        {
            try
            {
                string Result = await DBObj.GetPermitPreview(SurveyTemplateId);
                if (!string.IsNullOrEmpty(Result))
                {
                    return new JsonResult(Result);
                }
                return new JsonResult("");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
        }

        public async Task<IActionResult> OnPostSaveTemplateMaster(LordeFen.Core.Business.Safety.PermitBE.PermitTemplateMaster TemplateMaster)
        {
            int Result = 0;
            try
            {
                // The reference check runs only when the template is being marked obsolete; a
                // referenced template can still be edited in other ways.
                if (TemplateMaster.IsObsolete == true)
                {
                    bool b = await Common.IsReffered(TemplateMaster.Id.ToString());
                    if (b == true)
                    {
                        return new JsonResult(-103);
                    }
                }
                // The user id comes from the session profile, not from the posted data.
                TemplateMaster.CreatedUserId = SecuritySession.UserProfile.UserId;
                byte[] ThumbnailPhoto;
                // Uses the bytes left in session by OnGet or OnPostUploadExcel; with no key an
                // empty array is saved.
                ThumbnailPhoto = HttpContext.Session.Get("ThumbnailPhoto") ?? new byte[0];
                TemplateMaster.ThumbnailPhoto = ThumbnailPhoto;
                // Cleared before the save call, so the bytes are consumed whether or not the save
                // succeeds.
                HttpContext.Session.Remove("ThumbnailPhoto");
                Result = await DBObj.SaveOrUpdatePermitTemplateMaster(TemplateMaster);
                // A positive Result is read as the saved template id; the audit and TempData
                // message need it and a profile session id.
                if (Result > 0 && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    HttpContext.Session.Remove("ThumbnailPhoto");
                    TempData["Message"] = "Saved Successfully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                       SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Updated Template Master",
                       Result, "Code-" + TemplateMaster.Code + "Title-" + TemplateMaster.Title, (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // The catch overwrites any earlier result, so the client gets -101 and an EncId
                // that is the encoding of "-101".
                Result = -101;
            }
            // EncId is the encoded form of the result; for example a Result of 42 sends
            // Encode("42") alongside 42.
            return new JsonResult(new { Result = Result, EncId = LordeFen.Core.Common.Common.Encode(Result.ToString()) });
        }

        public async Task<IActionResult> OnPostSaveParameterDetails(PermitParameterDetailsXml PermitParameterDetailsXmlObj)
        {
            int Result = 0;
            try
            {
                // Code is copied before the save so the audit text does not depend on what the
                // data layer does to the object.
                string Code = PermitParameterDetailsXmlObj.Code;
                Result = await DBObj.SaveOrUpdateSurveyParameters(PermitParameterDetailsXmlObj);
                if (Result > 0 && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Updated Questions Master",
                        Result, "Code-" + Code, (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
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
        /// PermitTemplateId is used only in the audit text; the save itself uses just the posted
        /// XML object.
        /// </summary>
        public async Task<IActionResult> OnPostSaveAssignedTemplateDetails(AssignedTemplateDetailsXml XmlObj, int PermitTemplateId)
        {
            int Result = 0;
            try
            {
                Result = await DBObj.SaveOrUpdateAssignedTemplateDetail(XmlObj);
                if (Result > 0 && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Assigned Template",
                        Result, "PermitTemplateId -" + PermitTemplateId.ToString(), (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                Result = -101;
            }

            return new JsonResult(Result);
        }


        public async Task<IActionResult> OnPostHealthSurveyTemplateMasterCopy(int FromSurveyTemplateId, int ToSurveyTemplateId, string strParameterMasterIdList)
        {
            try
            {
                // The stored procedure returns its outcome in the first row of the first table, as
                // StatusCode and StatusMessage columns.
                DataSet ds = await DBObj.GetPermitTemplateMasterCopy(FromSurveyTemplateId, ToSurveyTemplateId, strParameterMasterIdList);
                // Only a status of 1 is audited; the audit record id is 0 because the copy
                // produces no single id here.
                if (Convert.ToInt16(ds.Tables[0].Rows[0]["StatusCode"]) == 1)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Duplicate added",
                        0, "FromSurveyTemplateId- " + FromSurveyTemplateId.ToString() +
                        " ToSurveyTemplateId- " + ToSurveyTemplateId.ToString() +
                        " QuestionId- " + strParameterMasterIdList, (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                {
                    // The client receives the procedure's own status and message unchanged.
                    return new JsonResult(new
                    {
                        StatusCode = Convert.ToInt16(ds.Tables[0].Rows[0]["StatusCode"]),
                        StatusMessage = Convert.ToString(ds.Tables[0].Rows[0]["StatusMessage"])
                    });
                }
                else
                {
                    return new JsonResult(new
                    {
                        StatusCode = -102,
                        StatusMessage = "Error in Template Copying"
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                // Here -103 means a copy error, not the reference code that -103 means in the
                // other handlers.
                return new JsonResult(new
                {
                    StatusCode = -103,
                    StatusMessage = "Error in Template Copying"
                });
            }
        }


        /// <summary>
        /// Despite its name, this handler stores an uploaded thumbnail image; only the first file
        /// in the form is used and the bound parameter is overwritten with it.
        /// </summary>
        public async Task<JsonResult> OnPostUploadExcel(IFormFile postedFile)
        {
            string retresult = "";

            if (Request.Form.Files.Count > 0)
            {
                try
                {

                    HttpContext httpContext = _httpContextAccessor.HttpContext;
                    postedFile = Request.Form.Files[0];
                    var fileName = postedFile.FileName;
                    string extension = Path.GetExtension(fileName);
                    // The name check comes first; a rejected file returns Id -1 and leaves the
                    // session key as it was.
                    if (LordeFen.Core.Common.Common.ValidateDefaultExtension(fileName))
                    {
                        // Disk target relative to the app's working directory, one folder per
                        // organisation id from the session profile.
                        var filePlc = "wwwroot/Content/" + (SecuritySession.UserProfile.OrgId) + "/ThumbnailPhoto";
                        byte[] Imgbytes; string url;
                        using (BinaryReader br = new BinaryReader(postedFile.OpenReadStream()))
                        {
                            // Reads the whole upload into memory; the long length is cast to int
                            // for ReadBytes.
                            Imgbytes = br.ReadBytes((int)postedFile.Length);
                        }
                        url = Convert.ToBase64String(Imgbytes);
                        // The bytes go to session for any file that passes the name check, so the
                        // next template save stores them as the thumbnail.
                        HttpContext.Session.Set("ThumbnailPhoto", Imgbytes);
                        // This local shares the name of the Common property and hides it for the
                        // rest of the block, so UploadImage is called on the core Common helper.
                        LordeFen.Core.Common.Common Common = new LordeFen.Core.Common.Common(strConnectionString, null);
                        // Only these four image extensions are also written to disk; any other
                        // accepted file lives only in session.
                        if (extension.ToLower() == ".png" || extension.ToLower() == ".jpg" || extension.ToLower() == ".jpeg" || extension.ToLower() == ".gif")
                        {
                            await Common.UploadImage(fileName, postedFile, filePlc);
                        }
                    }
                    else
                    {
                        return new JsonResult(new { Id = -1, Result = "File is not valid" });
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and the method falls through to return the empty
                    // string.
                    Log.Error(ex, ex.Message);
                }
            }
            else
            {
                // With no file posted the session thumbnail is cleared, so a later save stores an
                // empty image.
                HttpContext.Session.Remove("ThumbnailPhoto");
                retresult = "Please Import File";
                return new JsonResult(new { Id = -1, Result = retresult });
            }
            // Reached after an accepted upload or a caught exception; both return an empty JSON
            // string.
            return new JsonResult(retresult);
        }

        public async Task<IActionResult> OnPostDeleteTemplateMaster(string TemplateMasterId)
        {
            // Only this handler checks a permission flag; without delete rights it returns 403
            // before any database work.
            if (!AllowDelete)
            {
                return StatusCode(StatusCodes.Status403Forbidden);
            }
            try
            {
                bool b = await Common.IsReffered(TemplateMasterId);

                if (b == true)
                {
                    return new JsonResult(-103);
                }
                // Removed before the delete so no thumbnail bytes outlive the template in this
                // session.
                HttpContext.Session.Remove("ThumbnailPhoto");

                // A TemplateMasterId that is not numeric throws here and is answered with -101.
                int ReturnCode = await DBObj.DeletePermitTemplateMaster(Convert.ToInt32(TemplateMasterId));

                // Only a return code of exactly 1 is audited, while other handlers audit any
                // positive result.
                if (ReturnCode == 1
                    && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Delete",
                        Convert.ToInt32(TemplateMasterId), "Delete-" + TemplateMasterId, (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }

                return new JsonResult(ReturnCode);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);
            }
        }
        public async Task<IActionResult> OnPostDeleteParameterMaster(int SurveyTemplateId, int ParameterMasterId)
        {
            try
            {
                // The reference check is on the owning template, so no question of a referenced
                // template can be removed.
                bool b = await Common.IsReffered(SurveyTemplateId.ToString());

                if (b == true)
                {
                    return new JsonResult(-103);
                }

                int Result = await DBObj.DeletePermitParameterMaster(SurveyTemplateId, ParameterMasterId);
                if (Result > 0
                    && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    // The audit record id is the delete result, while the question id goes into
                    // the text.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Deleted question master",
                        Convert.ToInt32(Result), "QuestionMasterId-" + ParameterMasterId.ToString(), (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);
            }
        }
        /// <summary>
        /// Deletes through a GET handler; like the other deletes it first refuses with -103 when
        /// the template is referenced.
        /// </summary>
        public async Task<IActionResult> OnGetDeleteParameterDetails(string TemplateMasterId, int ParameterDetailsId)
        {
            try
            {
                bool b = await Common.IsReffered(TemplateMasterId);

                if (b == true)
                {
                    return new JsonResult(-103);
                }

                // Removes one detail row by its id; the template id is used only for the reference
                // check.
                int Result = await DBObj.DeletePermitParameterDetails(ParameterDetailsId);
                if (Result > 0
                    && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Deleted question details",
                        Convert.ToInt32(Result), "QuestionDetailsId-" + ParameterDetailsId.ToString(), (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
                }
                return new JsonResult(Result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                return new JsonResult(-101);
            }
        }

        public async Task<IActionResult> OnGetDeleteAssignedTemplateDetails(string TemplateMasterId, int AssignedDetailsId)
        {
            try
            {
                // Same guard as the other deletes: the referenced check uses the template id, not
                // the assigned row id.
                bool b = await Common.IsReffered(TemplateMasterId);

                if (b == true)
                {
                    return new JsonResult(-103);
                }

                // Deletes one assigned-template row; a positive result triggers the audit entry.
                int Result = await DBObj.DeleteAssignedTempDetails(AssignedDetailsId);
                if (Result > 0
                    && string.IsNullOrEmpty(LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId) == false)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SafetyScreenId.Permit.PermitTemplateMaster, "Deleted Assigned Template details",
                        Convert.ToInt32(Result), "AssignedTemplateDetailsId-" + AssignedDetailsId.ToString(), (int)AuditActionEnum.Edit, (int)AuditLogModuleIdEnum.Safety, false, false);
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

        #region DropDowns
        /// <summary>
        /// Both lists are reset before filling, so a repeated call does not append duplicates.
        /// </summary>
        public async Task LoadDropdowns()
        {
            ddlAnswerType = new List<SelectListItem>();
            ddlPermitSection = new List<SelectListItem>();

            // The dataset must hold at least two tables, each with Value and Text columns: table 0
            // feeds answer types and table 1 feeds permit sections.
            DataSet ds = await Common.LoadAllDropDown();
            for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
            {
                ddlAnswerType.Add(new SelectListItem { Value = ds.Tables[0].Rows[i]["Value"].ToString(), Text = ds.Tables[0].Rows[i]["Text"].ToString() });
            }

            for (int i = 0; i < ds.Tables[1].Rows.Count; i++)
            {
                ddlPermitSection.Add(new SelectListItem { Value = ds.Tables[1].Rows[i]["Value"].ToString(), Text = ds.Tables[1].Rows[i]["Text"].ToString() });
            }
        }

        #endregion

        #region EmployeeGetDetails
        #region Get Employee Details By Code
        public async Task<JsonResult> OnGetEmployeeDetails(string EmployeeCode)
        {
            // A null code becomes the empty string, which selects the early empty result in
            // GetEmployeeDetail.
            return new JsonResult(await GetEmployeeDetail(EmployeeCode ?? string.Empty));
        }
        #endregion

        #region Get Employee Details(Common function)
        /// <summary>
        /// Returns an EmployeeSearch in every case; callers tell a miss from a hit by its
        /// EmployeeCode being blank.
        /// </summary>
        public async Task<EmployeeSearch> GetEmployeeDetail(string EmployeeCode)
        {
            List<EmployeeSearch> empDetails = new List<EmployeeSearch>();
            EmployeeSearch EmployeeSearchData = new EmployeeSearch();
            try
            {
                // Empty input returns id 0 and a blank code without touching the database.
                if (EmployeeCode == string.Empty)
                {
                    EmployeeSearchData.EmployeeId = 0;
                    EmployeeSearchData.EmployeeCode = "";
                    return EmployeeSearchData;
                }
                EmployeeSearchDB empObj = new EmployeeSearchDB(strConnectionString);
                EmployeeSearchData.EmployeeCode = EmployeeCode;
                // The search is limited to the organisation, store location and location of the
                // signed-in user.
                EmployeeSearchData.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                EmployeeSearchData.EmployeeStoreLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                EmployeeSearchData.EmployeeLocationId = LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId;
                empDetails = await empObj.GetEmployeeDetails(EmployeeSearchData);
                if (empDetails != null && empDetails.Count > 0)
                {
                    // Only the first match is used; its stored code replaces the input, so input
                    // "e100" may come back as "E100".
                    EmployeeSearchData.EmployeeCode = empDetails[0].EmployeeCode;
                    EmployeeSearchData.EmployeeName = empDetails[0].EmployeeName;
                    EmployeeSearchData.EmployeeId = empDetails[0].Id;
                    EmployeeSearchData.ParticipantSourceTypeId = empDetails[0].ParticipantSourceTypeId;
                    EmployeeSearchData.DepartmentName = empDetails[0].DepartmentName;
                }
                else
                {
                    // A miss blanks the code so the client can clear its field.
                    EmployeeSearchData.EmployeeCode = "";
                }
            }
            catch (Exception ex)
            {
                // After an exception the partly filled object, still holding the input code, is
                // returned.
                Log.Error(ex, ex.Message);
            }
            return EmployeeSearchData;
        }
        #endregion
        #endregion
        #region Duplicate Validation
        /// <summary>
        /// Reports whether another live detail row already uses the same slot; temp holds that
        /// row's id, or stays empty when nothing is checked.
        /// </summary>
        public async Task<JsonResult> OnPostCheckDuplicateCodeOrOrderIndex(int type, string code, int orderIndex, int templateId, int sectionId, int id)
        {
            string temp = string.Empty;
            try
            {
                // Types other than 1 and 2 run no query and return an empty temp.
                if (type > 0)
                {
                    if (type == 1)
                    {
                        // Type 1 matches on template, section and order index and skips the row
                        // with the given id, so a row never clashes with itself. With template 5,
                        // section 2, order 3 and id 10, an active row 11 in that slot gives temp
                        // "11".
                        string _sql = (@"select top 1 Id from sPermit.tPermitTemplateMasterDetails where IsObsolete = 'false' and PermitTemplateId = @rPermitTemplateId 
                            and PermitSectionId = @rPermitSectionId and OrderIndex = @rOrderIndex and Id != @rId");
                        // FirstOrDefault yields null when no row matches, so the client sees temp
                        // as null for "no duplicate".
                        temp = (await clConnObj.ExecuteSQLAsync<string>(_sql, System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rPermitTemplateId", System.Data.SqlDbType.Int, templateId.ToString()),
                            clConnObj.GetSqlParam("@rPermitSectionId", System.Data.SqlDbType.Int, sectionId.ToString()),
                            clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, orderIndex.ToString()),
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()))
                            ).FirstOrDefault();


                    }
                    else if (type == 2)
                    {
                        // Type 2 also requires the same code, so it flags only rows that share
                        // both order index and code.
                        string _sql = (@"select top 1 Id from sPermit.tPermitTemplateMasterDetails where IsObsolete = 'false' and PermitTemplateId = @rPermitTemplateId 
                            and PermitSectionId = @rPermitSectionId and OrderIndex = @rOrderIndex and Code = @rCode and Id != @rId");
                        temp = (await clConnObj.ExecuteSQLAsync<string>(_sql, System.Data.CommandType.Text,
                            clConnObj.GetSqlParam("@rPermitTemplateId", System.Data.SqlDbType.Int, templateId.ToString()),
                            clConnObj.GetSqlParam("@rPermitSectionId", System.Data.SqlDbType.Int, sectionId.ToString()),
                            clConnObj.GetSqlParam("@rOrderIndex", System.Data.SqlDbType.Int, orderIndex.ToString()),
                            clConnObj.GetSqlParam("@rCode", System.Data.SqlDbType.NVarChar, code),
                            clConnObj.GetSqlParam("@rId", System.Data.SqlDbType.Int, id.ToString()))).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                // A query error is logged and temp stays empty, the same response as an unchecked
                // type.
                Log.Error(ex, ex.Message);
            }
            return new JsonResult(new
            {
                temp = temp
            });
        }
        #endregion

    }
}
