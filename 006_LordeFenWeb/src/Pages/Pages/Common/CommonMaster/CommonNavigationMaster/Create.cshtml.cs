/*
 * Adds one entry to a generic code/description master list, chosen by menu id and screen id
 * through the session. The constructor works out the menu id, loads the screen and stores its id
 * in the session. It also reads the create permission and gets the maximum field lengths for the
 * table named in CommonSession.CommonMasterObject, which the Index page's handlers set. OnPost
 * copies user, org and obsolete values onto that session object and then saves the posted code and
 * description. It turns the returned status code into a message, and on success it writes an audit
 * entry, clears a cache and redirects back here.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;
using static LordeFen.Web.Pages.Pages.Common.Master.ExportToExcel.ExportToExcelCommon;
using System.Data 


;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.Core.Business.ClinicalInformationBE;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;

namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster
{
    public class ColumnsMaxLength
    {
        public string MaxColumnLength { get; set; }
        public string TableName { get; set; }
    }

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Result of the save: 1 is success, 0 an insert error, -101 a duplicate code and -102 a
        /// duplicate name; any other value gets no message.
        /// </summary>
        int StatusCode = 0;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }

        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor httpContextAccessor;

        /// <summary>
        /// Filled in the constructor from the query string; a missing value converts to 0.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        [Required]
        [BindProperty]
        public string DescriptionValue { get; set; }
        [Required]
        [BindProperty]
        public string CodeDescription { get; set; }

        [BindProperty]
        public string DescriptionValueMaxLength { get; set; }
        [BindProperty]
        public string CodeDescriptionMaxLength { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public string MenuID_ { get; set; }
        [BindProperty]
        public bool IsSendAlert { get; set; }
        [BindProperty]
        public bool IsHospitalDoctor { get; set; }

        /// <summary>
        /// Each access builds a new instance, so every call in this class uses its own object.
        /// </summary>
        public CommonNavigationMaster commonNavigationMaster
        {
            get
            {
                return new CommonNavigationMaster(strConnectionString, httpContextAccessor);
            }
        }
        public SecurityCommonFunctionsDB securityCommonFunctionsDB => new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor);

        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }

        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            strConnectionString = getconnectionstring(configuration);
            this.httpContextAccessor = httpContextAccessor;
            // A MenuID in the query string wins; otherwise it is looked up from the screen id
            // already in the session, blocking on .Result because a constructor cannot await.
            MenuID_ = _httpContextAccessor.HttpContext.Request.Query["MenuID"];
            if (string.IsNullOrEmpty(MenuID_))
            {
                MenuID_ = commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID).Result;
            }
            // Convert.ToInt32 turns a null menu id into 0 and throws on a non-numeric one.
            Screen _screen = securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0).Result;
            CommonSession.ScreenID = _screen.ScreenId;
            ScreenName = SetScreenTitle(_screen.ScreenId, strConnectionString);
            var permission = commonNavigationMaster.GetPermission();
            AllowCreate = permission.Item1;
            // Only the part after the last dot of TableTitle is used, so "schema.Table" gives
            // "Table"; the result must hold at least two entries, code length first and
            // description length second.
            string[] maxLength = commonNavigationMaster.setMaxLength(CommonSession.CommonMasterObject.TableTitle.Split('.').LastOrDefault());
            CodeDescriptionMaxLength = maxLength[0].Trim();
            DescriptionValueMaxLength = maxLength[1].Trim();
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);

        }

        public void OnGet()
        {
        }

        public async Task<IActionResult> OnPost()
        {
            // AllowCreate is set in the constructor, so the permission is checked again on every
            // post.
            if (!AllowCreate)
            {
                TempData["ValidationMessage"] = "You do not have permission to create";
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                // The save calls receive only the two posted strings, so user, org, obsolete flag
                // and MasterID are written onto the session object first.
                LordeFen.Core.Framework.UtilityBE.CommonMaster _CommonMaster = CommonSession.CommonMasterObject;
                _CommonMaster.UserId = SecuritySession.UserProfile.UserId;
                _CommonMaster.OrgId = 0; // By default 0, when we they have added OrgId
                _CommonMaster.IsObsolete = IsObsolete;
                if (_CommonMaster.VisibilityField == "OrgId")
                {
                    _CommonMaster.OrgId = SecuritySession.UserProfile.OrgId;
                }
                _CommonMaster.IsObsolete = IsObsolete;
                // Cleared to 0 for this create.
                _CommonMaster.MasterID = 0;
                CommonSession.CommonMasterObject = _CommonMaster;
                
                // IsRemarkNumeric picks which save call runs; both take the code first and the
                // description second.
                if (!CommonSession.CommonMasterObject.IsRemarkNumeric)
                {
                    StatusCode = await commonNavigationMaster.CodeDescriptionSave(CodeDescription, DescriptionValue);
                }
                else
                {
                    StatusCode = await commonNavigationMaster.DescriptionValuesave(CodeDescription, DescriptionValue);
                }
                // Alert flags are written only for the list with TaskId 9024, and only when the
                // save succeeded. They use MasterCode and MasterDescription from the session
                // object rather than the posted fields.
                if (StatusCode == 1 && CommonSession.CommonMasterObject.TaskId == 9024)
                {
                    await commonNavigationMaster.UpdateSendAlertFlagAsync(CommonSession.CommonMasterObject.MasterCode, CommonSession.CommonMasterObject.MasterDescription, IsSendAlert,IsHospitalDoctor);
                }
                
                if (StatusCode == 1)
                {
                    TempData["Message"] = "Created SuccessFully";
                    // The audit entry records a Create activity with the posted code.
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId, SecuritySession.UserProfile.SessionId, CommonSession.ScreenID, enumActivityTypes.Create.ToString(), 0, "code: " + CodeDescription, (int)enumModule.Admin, 2023);
                    await commonNavigationMaster.ClearCashe(MenuID_);
                    // Passing MenuID and hdnNavId lets the redirected request's constructor
                    // resolve the same screen again.
                    return RedirectToPage("./Create", new { MenuID = MenuID_, hdnNavId = hdnNavId });
                }
                else if (StatusCode == 0)
                {
                    TempData["ErrorMessage"] = "Error in inserting data";
                }
                else if (StatusCode == -101)
                {
                    TempData["ValidationMessage"] = "Code already exists";
                }
                else if (StatusCode == -102)
                {
                    TempData["ValidationMessage"] = "Name already exists";
                }
            }
            catch (Exception ex)
            {
                // The failure is logged and the page is shown again with no message set.
                Serilog.Log.Error(ex.Message, ex);

            }
            // Reached for status codes 0, -101, -102 and any unmatched value, and after an
            // exception.
            return Page();
        }
    }

}
