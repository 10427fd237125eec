/*
 * Edits one existing LLM configuration record. OnGet decodes the id, loads the reference dropdown
 * and the record, and copies the record's fields into the bound properties. OnPost checks edit
 * permission and required fields, builds an LLMConfig carrying the posted ModelProviderId, and
 * passes it to InsertOrUpdate. InsertOrUpdate saves the record, writes an audit entry when a
 * session exists, and returns the "Id"/"TempData" dictionary. That dictionary decides whether
 * OnPost redirects with a message or shows the form again.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OcrBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;

namespace LordeFen.Web.Pages.Pages.Examination.LLMConfiguration
{
    public class UpdateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IConfiguration configuration;
        public readonly IOptions<AppSettings> appSettings;

        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public int ModelProviderId { get; set; }
        [BindProperty]
        public string ModelProvider { get; set; }
        [BindProperty]
        public string ModelProviderType { get; set; }
        [BindProperty]
        public string ModelName { get; set; }
        [BindProperty]
        public string BaseURL { get; set; }
        [BindProperty]
        public string APIKey { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        /// <summary>
        /// The record as loaded in OnGet; it is not bound, so it is null during OnPost.
        /// </summary>
        public LLMConfig LLMConfigData { get; set; }
        [BindProperty]
        public int LLMReferenceId { get; set; }
        public List<SelectListItem> ddlLLMReference { get; set; }

        public LLMConfigurationDB DBObject
        {
            get
            {
                return new LLMConfigurationDB(strConnectionString);
            }
        }

        private Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();

        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor, IOptions<AppSettings> _app) : base(httpContextAccessor, _strConnectionString)
        {
            // Exceptions are only logged. A failure before GetPermission leaves AllowEdit false,
            // and OnPost then answers Forbid.
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle((int)ClinicalInformationScreenId.Examination.LLMConfiguration, strConnectionString);
                this.configuration = configuration;
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                appSettings = _app;
                GetPermission();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Examination.LLMConfiguration, PermissionType.Delete);
        }

        public async Task OnGet(string Id)
        {
            try
            {

                // Id arrives encoded. If decoding or conversion throws, the catch logs it and the
                // form renders empty, without dropdown options.
                Id = LordeFen.Core.Common.Common.Decode(Id);
                ModelProviderId = Convert.ToInt32(Id);
                ddlLLMReference = await DBObject.LLMReferenceDropDownGet();

                LLMConfigData = await DBObject.LLMConfigurationGet(ModelProviderId);

                // When no record is found, the bound fields keep their defaults and the form is
                // empty, while ModelProviderId is still set.
                if (LLMConfigData != null)
                {
                    ModelProvider = LLMConfigData.ModelProvider;
                    ModelName = LLMConfigData.ModelName;
                    BaseURL = LLMConfigData.BaseURL;
                    APIKey = LLMConfigData.APIKey;
                    IsObsolete = LLMConfigData.IsObsolete;
                    LLMReferenceId = LLMConfigData.LLMReferenceId;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        public async Task<IActionResult> OnPost()
        {
            // Only update permission is checked; ModelProviderId 0 is rejected below, so this page
            // never reaches the create branch of InsertOrUpdate.
            if (!AllowEdit)
            {
                return Forbid();
            }
            // ModelProviderId 0 means the key was not posted back. Rejecting it keeps
            // InsertOrUpdate from treating the edit as a create.
            if (string.IsNullOrEmpty(ModelProvider) || string.IsNullOrEmpty(ModelName) || string.IsNullOrEmpty(APIKey) || ModelProviderId == 0 || LLMReferenceId == 0)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlLLMReference = await DBObject.LLMReferenceDropDownGet();
                return Page();
            }
            try
            {
                LLMConfig llMConfig = new LLMConfig()
                {
                    Id = ModelProviderId,
                    ModelProvider = ModelProvider.Trim(),
                    ModelName = ModelName.Trim(),
                    BaseURL = (BaseURL ?? string.Empty).Trim(),
                    IsObsolete = IsObsolete,
                    APIKey = APIKey.Trim(),
                    LLMReferenceId = LLMReferenceId,
                };


                keyValuePairs = await InsertOrUpdate(llMConfig);


                if (keyValuePairs["Id"] == "1")
                {
                    TempData["Message"] = keyValuePairs["TempData"];
                    // On success, the message goes through TempData to the page named here,
                    // together with hdnNavId.
                    return RedirectToPage("./Create", new { hdnNavId });
                }
                else
                {
                    TempData["ErrorMessage"] = keyValuePairs["TempData"];
                }

            }
            catch (Exception ex)
            {
                // The exception is only logged; the form is redisplayed without a new error
                // message.
                Log.Error(ex, ex.Message);
            }
            // Reloaded because the dropdown options are not posted back.
            ddlLLMReference = await DBObject.LLMReferenceDropDownGet();

            return Page();
        }

        /// <summary>
        /// Maps the data layer's numeric result to a message. A positive result is a success,
        /// labelled update when readerConfig.Id is above 0 and create when it is 0. Codes -101,
        /// -103 and -104 map to the duplicate-name, one-active-model and not-found messages, and
        /// any other value gives a generic error. For example, Id 12 with result -103 gives
        /// {"Id":"2","TempData":"Only one active model is allowed for each application."}.
        /// </summary>
        public async Task<Dictionary<string, string>> InsertOrUpdate(LLMConfig readerConfig)
        {
            long resultid = 0;

            try
            {
                long resultkeyId = await DBObject.AddOrUpdateLLMConfig(readerConfig);
                resultid = resultkeyId;

                // A positive result with an Id below 0 matches neither success branch and ends in
                // the else below as "Error in Updating Data".
                if (resultid > 0 && readerConfig.Id > 0)
                {
                    // The audit entry is skipped when the session has no SessionId; the record is
                    // saved regardless.
                    if (!(string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId)))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.LLMConfiguration, "Update", readerConfig.Id, "", 3, 2023, false, false, null);
                    }

                    return new Dictionary<string, string> {
                        { "Id", "1"},
                        { "TempData", "Updated Successfully" }
                    };
                }
                else if (resultid > 0 && readerConfig.Id == 0)
                {
                    if (!(string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId)))
                    {
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, (int)ClinicalInformationScreenId.Examination.LLMConfiguration, "Create", readerConfig.Id, "", 3, 2023, false, false, null);
                    }

                    return new Dictionary<string, string> {
                        { "Id", "1"},
                        { "TempData", "Created Successfully" }
                    };
                }
                else if (resultid == -101)
                {
                    return new Dictionary<string, string> {
                        { "Id", "2"},
                        { "TempData", "Configuration with same model name exist for this provider & application." }
                    };
                }
                else if (resultid == -103)
                {
                    return new Dictionary<string, string> {
                        { "Id", "2"},
                        { "TempData", "Only one active model is allowed for each application." }
                    };
                }
                else if (resultid == -104)
                {
                    return new Dictionary<string, string> {
                        { "Id", "2"},
                        { "TempData", "Data not found." }
                    };
                }
                else
                {
                    // Only codes not matched above reach here, such as 0 or -102; readerConfig.Id
                    // alone chooses the wording.
                    if (readerConfig.Id == 0)
                    {
                        //Create   
                        return new Dictionary<string, string> {
                            { "Id", "2"},
                            { "TempData", "Error in Creating Data" }
                        };
                    }
                    else
                    {
                        //Edit   
                        return new Dictionary<string, string> {
                            { "Id", "2"},
                            { "TempData", "Error in Updating Data" }
                        };
                    }
                }

            }
            catch (Exception ex)
            {
                // This catch also covers a failing audit call, so a record that was already saved
                // is then reported as "Error in Data".
                Log.Error(ex, ex.Message);

                return new Dictionary<string, string> {
                    { "Id", "2"},
                    { "TempData", "Error in Data" }
                };

            }

        }
    }
}
