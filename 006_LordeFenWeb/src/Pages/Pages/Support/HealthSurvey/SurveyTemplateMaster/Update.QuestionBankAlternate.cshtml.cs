/*
 * Loads an existing survey template into an update page, together with the lists its Razor view
 * needs to render. OnGetAsync checks the session and then the user's navigation permissions. It
 * decrypts the template id carried in hdnNavId, then fetches the template, legend, program
 * mapping, general risk questions and set-up questions from the survey update service. ddlBind
 * fills the dropdown lists. When a check fails, the handler stores a TempData message, redirects
 * to the SurveyTemplateMaster list and returns, so no data is loaded.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using LordeFen.Core.Services.OccDashboard;
using LordeFen.Core.Services.OccQuestionBank;
using LordeFen.Core.Services.OccSurveyUpdateMgmt;
using LordeFen.Domain.Dtos.OccDashboard;
using LordeFen.Domain.Dtos.OccQuestionBank;
using LordeFen.Infrastructure.Models.OccQuestionBank;
using LordeFen.Infrastructure.Models.OccSurveyUpdateMgmt;
using LordeFen.Web.Helpers;
using LordeFen.Web.Session;
using Portal.Core.Services.Support;
using Portal.Core.Services.SupportRoleMapping;
using PortalDto.Portal.Support;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Support.HealthSurvey.SurveyTemplateMaster
{
    /// <summary>
    /// Its public properties are the data the Razor view reads after OnGetAsync has filled them.
    /// </summary>
    public class UpdateModel : PageModel
    {
        public readonly ICommonMethods _commonMethods;
        public IUserSession _userSession;
        public IOccSurveyUpdateMgmtService _OccSurveyUpdateMgmtService;
        public IOccAnswerTypeService _OccAnswerTypeService;
        public IOccQTypesService _OccQTypesService;
        public IOccQuestionService _OccQuestionService;
        public IOccQuestionBankService _OccQuestionBankService;
        public UpdateModel(IUserSession userSession, IOccSurveyUpdateMgmtService occSurveyUpdateMgmtService, ICommonMethods commonMethods, IOccAnswerTypeService occAnswerTypeService, IOccQTypesService occQTypesService, IOccQuestionService occQuestionService, IOccQuestionBankService occQuestionBankService)
        {
            _OccSurveyUpdateMgmtService = occSurveyUpdateMgmtService;
            _userSession = userSession;
            _commonMethods = commonMethods;
            _OccAnswerTypeService = occAnswerTypeService;
            _OccQTypesService = occQTypesService;
            _OccQuestionService = occQuestionService;
            _OccQuestionBankService = occQuestionBankService;
        }

        public string? ScreenName { get; set; }
        public bool AllowView { get; set; }
        public bool AllowAdd { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public int _GuiId;
        public int _NavigationId;
        public string? Failed { get; set; }
        public string? NavData { get; set; }
        /// <summary>
        /// With SupportsGet the value is bound from the GET request, and it holds the encrypted
        /// template id that is decrypted further down.
        /// </summary>
        [BindProperty(SupportsGet = true)]
        public string? hdnNavId { get; set; }

        /*Master Bind Data  Start*/
        public List<SelectListItem> ddlQuestionType { get; set; }
        public List<SelectListItem> ddlAnswerType { get; set; }
        public List<SelectListItem> ddlGender { get; set; }
        public List<SelectListItem> ddlQuestionImage { get; set; }
        /// <summary>
        /// The decrypted id string is passed unchanged to the four service calls that load the
        /// template's sections.
        /// </summary>
        public string? TempIdData { get; set; }
        public SurveyTemplateMasterDto TemplateData { get; set; }

        public OccSurveyUpdateMgmtTemplateLinkDto legendData { get; set; }
        public List<OccSurveyTemplateBuilderListDto> listProgramMapping { get; set; }
        public List<OccSurveyTemplateBuilderListDto> listQuestionList { get; set; }
        public List<OccQuestionBankDto> listGeneralRiskQuestions { get; set; }
        /// <summary>
        /// This is set only when the decrypted id parses as an int.
        /// </summary>
        public int hdnTemplateId { get; set; }

        /*Master Bind Data  End*/

        public async Task OnGetAsync()
        {
            // Without a user context there is no ContactID or role list to check, so the handler
            // redirects to login and stops.
            if (_userSession == null || _userSession.UserContext == null)
            {
                _commonMethods.RedirectToLogin();
                return;
            }
            else
            {
                _commonMethods.ValidateExpiredPage(_userSession.UserContext.ContactID);
            }
            // A message stored in TempData by an earlier request is shown here, and it stays null
            // when none was set.
            Failed = TempData["Failed"] == null ? null : TempData["Failed"].ToString();
            // An AddInit token is encrypted from the string form of the hash code of
            // Sections.Question_Bank.
            NavData = await _commonMethods.encryptDecrypt(COMMON_DATA.AddInit, Sections.Question_Bank.GetHashCode().ToString());
            // Every permission check below reads this list, so a missing list ends the request
            // before any of them run.
            if (_userSession.UserRolesNavigation == null)
            {
                TempData["NotAllowed"] = "You don’t have menu permission to access template update.Please navigate to other menu";
                Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                return;
            }
            // Only entries with NavType 1 count. The query is deferred, so each
            // Where(...).ToList() below runs it again over the session list.
            var alwdNavlst = this._userSession.UserRolesNavigation
                .Where(d => d.NavType == 1);

            // The user needs at least one entry for the template master form before the
            // function-level flags are worked out.
            var alwdFormslst = alwdNavlst.Where(n => n.FormId == Common.Functions.FNC_SURVEY_TEMPLATE_MASTER).ToList();
            if (alwdFormslst.Count == 0)
            {
                TempData["NotAllowed"] = "You don’t have menu permission to access Question Bank list";
                Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                return;
            }

            // AllowView comes from a match on the ADD function id. For example, a user whose
            // entries for this form carry only the EDIT FnId gets AllowView false and is
            // redirected.
            alwdFormslst = alwdNavlst.Where(n => n.FnId == Common.Functions.FNC_SURVEY_TEMPLATE_MASTER_ADD).ToList();
            this.AllowView = (alwdFormslst.Count > 0);
            if (AllowView == false)
            {
                TempData["NotAllowed"] = "You don’t have menu permission to access template update.Please navigate to other menu";
                Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                return;
            }

            alwdFormslst = alwdNavlst.Where(n => n.FnId == Common.Functions.FNC_SURVEY_TEMPLATE_MASTER_ADD).ToList();
            // This is the same filter as AllowView, and a false AllowView has already returned, so
            // AllowAdd is true whenever this line runs.
            this.AllowAdd = (alwdFormslst.Count > 0);

            // The edit and delete flags only set what the view allows, and neither one blocks
            // loading.
            alwdFormslst = alwdNavlst.Where(n => n.FnId == Common.Functions.FNC_SURVEY_TEMPLATE_MASTER_EDIT).ToList();
            this.AllowEdit = (alwdFormslst.Count > 0);

            alwdFormslst = alwdNavlst.Where(n => n.FnId == Common.Functions.FNC_SURVEY_TEMPLATE_MASTER_DELETE).ToList();
            this.AllowDelete = (alwdFormslst.Count > 0);

            if (_userSession.UserRolesNavigation == null)
            {
                TempData["NotAllowed"] = "You don’t have menu permission to access template update.Please navigate to other menu";
                Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                return;
            }
            // The dropdowns are bound before the id is decrypted, so they are filled even if a
            // later check redirects.
            await ddlBind();
            // The value is decrypted in Update mode, and a null result means the link is refused.
            TempIdData = await _commonMethods.encryptDecrypt(COMMON_DATA.Update, hdnNavId);
            if (TempIdData == null)
            {
                TempData["NotAllowed"] = "Please contact admin the link is denied!.";
                Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                return;
            }
            else
            {
                // For example, a decrypted "42" loads template 42 and sets hdnTemplateId to 42,
                // while "abc" stores the message under ErrorMessage instead of NotAllowed and
                // redirects.
                if (int.TryParse(TempIdData, out int templateId))
                {
                    TemplateData = await _OccSurveyUpdateMgmtService.GetTemplateDataUpdate(templateId);
                    hdnTemplateId = templateId;
                }
                else
                {
                    TempData["ErrorMessage"] = "Invalid template ID format.";
                    Response.Redirect("/Pages/Support/HealthSurvey/SurveyTemplateMaster");
                    return;
                }
            }

            //set Legend Data
            legendData = await _OccSurveyUpdateMgmtService.GetLegendData(TempIdData);
            //set Program Mapping Data
            listProgramMapping = await _OccSurveyUpdateMgmtService.GetProgramMappingDataList(TempIdData);
            //General Risk Question Data
            listGeneralRiskQuestions = await _OccSurveyUpdateMgmtService.GetGeneralRiskQuestionsList(TempIdData);
            //set Set-up Questions Data
            listQuestionList = await _OccSurveyUpdateMgmtService.GetSetUPQuestionData(TempIdData);

            // This second call rebuilds all four lists, replacing the ones created earlier.
            await ddlBind();
        }

        #region Method

        /// <summary>
        /// The gender and image lists are fixed in code, and the answer-type and question-type
        /// lists come from _commonMethods. Text is the label shown to the user and Value is what
        /// the form posts.
        /// </summary>
        private async Task ddlBind()
        {
            //Bind Gender
            ddlGender = new List<SelectListItem>();
            ddlGender.Add(new SelectListItem { Text = "MALE", Value = "Male" });
            ddlGender.Add(new SelectListItem { Text = "FEMALE", Value = "Female" });

            //Bind Answer Type
            ddlAnswerType = new List<SelectListItem>();
            // The shared helper receives the new empty list, and the list it returns replaces
            // ddlAnswerType.
            ddlAnswerType = await _commonMethods.ddlAnswerTypeBind(ddlAnswerType);

            //Bind Question Type
            ddlQuestionType = new List<SelectListItem>();
            ddlQuestionType = await _commonMethods.ddlQuestionTypeBind(ddlQuestionType);

            ddlQuestionImage = new List<SelectListItem>();

            // "No Image" is posted as that literal string, so an image choice always carries a
            // non-empty value.
            ddlQuestionImage.Add(new SelectListItem { Text = "No Image", Value = "No Image" });
            ddlQuestionImage.Add(new SelectListItem { Text = "Torso", Value = "Torso" });
            ddlQuestionImage.Add(new SelectListItem { Text = "Arms", Value = "Arms" });
            ddlQuestionImage.Add(new SelectListItem { Text = "Legs", Value = "Legs" });

        }

        #endregion
    }
}
