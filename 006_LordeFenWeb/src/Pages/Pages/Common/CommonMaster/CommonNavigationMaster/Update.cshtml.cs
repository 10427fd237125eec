/*
 * Page model for editing or deleting one entry of a shared code/description master table, where
 * the table is picked by menu. Every request runs the constructor, which resolves the menu and
 * screen, loads permission flags and field length limits, and reads hdnNavId. OnGet decodes the
 * requested code, loads table metadata and the record into CommonSession.CommonMasterObject and
 * the bound fields, and stores a pre-edit snapshot in session. OnPost and OnPostDelete rely on
 * that session object. They check permissions, call the save or delete routine, turn its status
 * code into TempData messages, and on success write an audit entry, clear the menu cache and
 * redirect to Create.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.ComponentModel.DataAnnotations;
using Microsoft.IdentityModel.Tokens;
using LordeFen.Core;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.SessionHelper;
using Microsoft.AspNetCore.Mvc.RazorPages;
using System.Security.Claims;
using Serilog;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Security;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Helper;
using System.Linq;
using LordeFen.Core.Framework.BaseFrameworkBE;

namespace LordeFen.Web.Pages.Pages.Common.CommonMaster.CommonNavigationMaster
{
    public class UpdateModel : MasterPageModel
    {
		/// <summary>
		/// Holds the same accessor as _context below; the helper properties pass it on, and the
		/// handlers reach the session through _context.
		/// </summary>
		private readonly IHttpContextAccessor httpContextAccessor;
        #region Variables
        /// <summary>
        /// Result of the last save call in OnPost: 1 is success, 0 is failure, and -1, -101 and
        /// -102 are rejections mapped to messages.
        /// </summary>
        private int StatusCode;


        /// <summary>
        /// Built in the constructor by getconnectionstring(configuration), not taken from the
        /// injected options, and shared by every helper created below.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IHttpContextAccessor _context;

		#endregion
		#region Properties

		public string? ScreenName { get; set; }
		public bool AllowCreate { get; set; }
		public bool AllowEdit { get; set; }
		public bool AllowDelete { get; set; }

		/// <summary>
		/// Navigation id read from the query string in the constructor and passed back on every
		/// redirect so the Create and Update pages keep it.
		/// </summary>
		[BindProperty]
        public int? hdnNavId { get; private set; }


        [Required]
        [BindProperty]
        public string? CodeDescription { get; set; }

        [Required]
        [BindProperty]
        public string? DescriptionValue { get; set; }

        /// <summary>
        /// Filled from the second entry of setMaxLength's result in the constructor, for the page
        /// to limit the description input.
        /// </summary>
        [BindProperty]
        public string? DescriptionValueMaxLength { get; set; }

        [BindProperty]
        public string? CodeDescriptionMaxLength { get; set; }


        [Required]
        [BindProperty]
        public string? IdField { get; set; }

        [BindProperty]
        public string? CodeField { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        [BindProperty]
        public string? MenuID_ { get; set; }

        [BindProperty]
        public bool IsSendAlert { get; set; }

        [BindProperty]
        public bool IsHospitalDoctor { get; set; }

        public IConfiguration Configuration { get; }

        /// <summary>
        /// Each access builds a new CommonMasterDB, so repeated uses in one handler work with
        /// separate instances on the same connection options.
        /// </summary>
        public CommonMasterDB commonMasterDB
        {
            get
            {
                return new CommonMasterDB(strConnectionString);
            }
        }

        /// <summary>
        /// Also rebuilt on every access; permissions, max lengths, menu lookup, saves and cache
        /// clearing all go through fresh instances of it.
        /// </summary>
        public CommonNavigationMaster commonNavigationMaster
        {
            get
            {
                return new CommonNavigationMaster(strConnectionString, httpContextAccessor);
            }
        }

        public SecurityCommonFunctionsDB securityCommonFunctionsDB
        {
            get
            {
                return new SecurityCommonFunctionsDB(strConnectionString, httpContextAccessor);
            }
        }
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Backed by the session rather than this object, so the value survives between requests
        /// and is overwritten in the constructor.
        /// </summary>
        public int ScreenID
        {
            get { return Convert.ToInt32(CommonSession.ScreenID); }
            set { CommonSession.ScreenID = value; }
        }
        /// <summary>
        /// Field-level object replaced by the session copy in OnPostDelete before its TableTitle is
        /// used.
        /// </summary>
        LordeFen.Core.Framework.UtilityBE.CommonMaster CommonMasterObject = new LordeFen.Core.Framework.UtilityBE.CommonMaster();
        #endregion

        #region Constructor

        public UpdateModel(Microsoft.Extensions.Options.IOptions<ConnectionStrings> _strConnectionString,
        Microsoft.Extensions.Configuration.IConfiguration configuration,
        IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            Configuration = configuration;
            // The base constructor gets the injected options, while this page and its helpers use
            // the options built here from configuration.
            strConnectionString = getconnectionstring(configuration);
			this.httpContextAccessor = httpContextAccessor;

			// A MenuID in the query string wins; when it is absent the menu is looked up from the
			// screen id already held in session.
			MenuID_ = (string)_httpContextAccessor.HttpContext.Request.Query["MenuID"];
            if (string.IsNullOrEmpty(MenuID_))
            {
                MenuID_ = commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID).Result;
            }

            // The screen lookup blocks on .Result, and its ScreenId replaces the session screen id
            // so later handlers and audit entries use this screen.
            var screenObj = securityCommonFunctionsDB.GetScreenByMenuId(Convert.ToInt32(MenuID_), 0).Result;
            CommonSession.ScreenID = screenObj.ScreenId;
            ScreenName = SetScreenTitle(screenObj.ScreenId, strConnectionString);
			#region PermissionCode
			// Item1, Item2 and Item3 map to create, edit and delete; the handlers check them again
			// on every post.
			var permissions = commonNavigationMaster.GetPermission();
			AllowCreate = permissions.Item1;
			AllowEdit = permissions.Item2;
			AllowDelete = permissions.Item3;

			#endregion
			#region MaxLength

			// The table name is the part after the last dot of TableTitle, e.g. "dbo.X" gives "X".
			// Index 0 is the code limit and index 1 the description limit.
			string[]? ArrMax = commonNavigationMaster.setMaxLength(CommonSession.CommonMasterObject.TableTitle.Split('.').LastOrDefault());
            CodeDescriptionMaxLength = ArrMax[0].Trim();
            DescriptionValueMaxLength = ArrMax[1].Trim();
            #endregion
            // Convert.ToInt32 of a missing query value (a null string) gives 0, so hdnNavId is 0
            // when the parameter is absent.
            hdnNavId = Convert.ToInt32((string)_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            _context = httpContextAccessor;
        }
		#endregion
		#region OnGet
		/// <summary>
		/// The parameter shadows the bound CodeField property; the decoded value is copied to
		/// this.CodeField only when a record is found.
		/// </summary>
		public async Task OnGet(string CodeField)
        {
            try
            {
                CodeField = LordeFen.Core.Common.Common.Decode(CodeField);

                // An empty or undecodable code leaves every field empty and stores no snapshot.
                if (!string.IsNullOrEmpty(CodeField))
                {
                    // Resets the session record id so no earlier record id is carried into this
                    // edit.
                    CommonSession.RecordId = 0;
                    var CommonMasterInfo = CommonSession.CommonMasterObject;
                    var CommonMasterService = new CommonMasterDB(strConnectionString);

                    // A null RemarkField is taken as "table metadata not loaded yet", and the full
                    // master details are fetched and put back in session.
                    if (CommonMasterInfo.RemarkField == null)
                    {
                        CommonMasterInfo = await CommonMasterService.GetMasterDetails(CommonSession.CommonMasterObject);
                        CommonSession.CommonMasterObject = CommonMasterInfo;
                    }


                    // The code must be stored on the session object before GetDescriptionOrValue,
                    // which reads it from there.
                    CommonMasterInfo.MasterCode = CodeField;
                    CommonSession.CommonMasterObject = CommonMasterInfo;

                    var CommonMasterData = await CommonMasterService.GetDescriptionOrValue(CommonSession.CommonMasterObject);

                    if (CommonMasterData != null)
                    {
                        CommonSession.Description = CommonMasterData.Result;
                        CommonSession.CodeDescription = CommonMasterData.ResultCode;
                        IdField = CommonMasterData.MasterID.ToString();
                        this.CodeField = CodeField;
                        CodeDescription = CommonMasterData.ResultCode;
                        DescriptionValue = CommonMasterData.Result;
                        IsObsolete = CommonMasterData.IsObsolete;

                        // Task 9024 has two extra flags, read by code, description and the user's
                        // organisation, and later saved in OnPost.
                        if (CommonSession.CommonMasterObject.TaskId == 9024)
                        {
                            IsSendAlert = await commonMasterDB.GetIsSendAlertValue(CodeField, DescriptionValue, SecuritySession.UserProfile.OrgId);
                            IsHospitalDoctor = await commonMasterDB.GetIsHospitalDoctorValue(CodeField, DescriptionValue, SecuritySession.UserProfile.OrgId);
                        }

                        // MasterID is kept in session alongside the code so the delete and update
                        // paths can identify the row.
                        CommonSession.CommonMasterObject.MasterID = CommonMasterData.MasterID;
                    }
                    CommonMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;

                    // The snapshot is stored even when no record was found. OnPost reads it back
                    // as the "before" side of its audit entry.
                    _context.HttpContext.Session.SetObject("AuditTypeMaster_old", CommonMasterData);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the page still renders with whatever fields were filled
                // before the failure.
                Log.Error(ex.Message, ex);
            }
        }
        #endregion

        #region OnPostDelete

        public async Task<IActionResult> OnPostDelete()
        {
            try
            {
                // AllowDelete was set by this request's constructor, so the check cannot be
                // bypassed by posted form values.
                if (!AllowDelete)
                {
                    TempData["ValidationMessage"] = "You do not have permission to delete";
                    return Page();
                }
                // The menu id is looked up again from the session screen, replacing any posted
                // MenuID_, because the cache clear and redirect depend on it.
                MenuID_ = await commonNavigationMaster.GetMenuIdByScreenId(CommonSession.ScreenID);
                int intResult = 0;
                // The code is decoded for the audit text and encoded again when redirecting back
                // to Update.
                CodeField = LordeFen.Core.Common.Common.Decode(CodeField);
                CommonMasterObject = CommonSession.CommonMasterObject;
                // The row is identified by the posted IdField and the table by the session's
                // TableTitle, scoped to the user's organisation.
                intResult = await commonMasterDB.DeleteRecord(SecuritySession.UserProfile.OrgId, Convert.ToInt32(IdField), CommonMasterObject.TableTitle);

                // -101 means the record is still referenced. The page redirects back to the same
                // record so it reloads with the message shown.
                if (intResult == -101)
                {
                    TempData["ValidationMessage"] = "Record referred can not be Deleted";
                    return RedirectToPage("./Update", new { CodeField = LordeFen.Core.Common.Common.Encode(CodeField), hdnNavId = hdnNavId });
                }

                // Only 1 redirects. A 0 sets an error and falls through to Page(), and any other
                // value returns the page with no message.
                switch (intResult)
                {
                    case 0:
                        TempData["ErrorMessage"] = "Error on loading data";
                        break;
                    case 1:
                        TempData["Message"] = "Record Deleted";
                        await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                                        SecuritySession.UserProfile.UserId,
                                                                        SecuritySession.UserProfile.SessionId,
                                                                        CommonSession.ScreenID,
                                                                        "Delete",
                                                                        Convert.ToInt32(IdField),
                                                                        "code: " + CodeField,
                                                                        Convert.ToInt32(TaskActivities.UpdateTask),
                                                                        Convert.ToInt32(ModuleList.CommonFramework),
                                                                        false,
                                                                        false);

                        // The cached list for this menu is cleared so the Create page shows the
                        // list without the deleted row.
                        await commonNavigationMaster.ClearCashe(MenuID_);

                        return RedirectToPage("./Create", new { MenuID = MenuID_, hdnNavId = hdnNavId });

                }
            }
            catch (Exception ex)
            {
                // Unlike the update handler, a failure here also sets a generic error message for
                // the user.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        #endregion

        #region OnPost
        public async Task<IActionResult> OnPost()
        {
            if (!AllowEdit)
            {
                TempData["ValidationMessage"] = "You do not have permission to update";
                return Page();
            }
            // Required applies to CodeDescription, DescriptionValue and IdField; if any is missing
            // the page is returned without saving.
            if (!ModelState.IsValid)
            {
                TempData["ValidationMessage"] = "Please Fill all Required Field";
                return Page();
            }
            try
            {
                var CommonMasterObj = CommonSession.CommonMasterObject;
                CommonMasterObj.UserId = SecuritySession.UserProfile.UserId;
                // OrgId is set to 0 for the save. The rejection paths below set it back to the
                // user's organisation before storing the object in session.
                CommonMasterObj.OrgId = 0;
                CommonMasterObj.IsObsolete = IsObsolete;

                // An empty IdField gives MasterID 0. Otherwise the posted id is parsed and
                // replaces the id stored by OnGet.
                CommonMasterObj.MasterID = ((!string.IsNullOrEmpty(IdField.ToString())) ? Convert.ToInt32(IdField.ToString()) : 0);
                CommonSession.CommonMasterObject = CommonMasterObj;
                // For the visit type menu, marking an entry obsolete is blocked when the entry is
                // used in transactions. Clearing the flag is never checked.
                if (CommonSession.CommonMasterObject.MenuID == MenuEnum.VisitType)
                {
                    var Refered = false;
                    if (IsObsolete)
                    {
                        Refered = await commonFunction.IsReferedInTransaction(CommonMasterObj.MasterID, TableEnum.VisitTypeMaster, true);
                        if (Refered)
                        {
                            CommonMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                            CommonSession.CommonMasterObject = CommonMasterObj;
                            TempData["ValidationMessage"] = "Record referred cannot be InActive";
                            // Redirects rather than returning Page() so OnGet reloads the record
                            // from its code and restores the fields.
                            return RedirectToPage("./Update", new { CodeField = LordeFen.Core.Common.Common.Encode(CommonMasterObj.MasterCode), hdnNavId = hdnNavId });
                        }
                    }
                }

                // Same reference check as above, against the source type table.
                if (CommonSession.CommonMasterObject.MenuID == MenuEnum.SourceType)
                {
                    var Refered = false;
                    if (IsObsolete)
                    {
                        Refered = await commonFunction.IsReferedInTransaction(CommonMasterObj.MasterID, TableEnum.SourceTypeMaster, true);
                        if (Refered)
                        {
                            CommonMasterObj.OrgId = SecuritySession.UserProfile.OrgId;
                            CommonSession.CommonMasterObject = CommonMasterObj;
                            TempData["ValidationMessage"] = "Record referred cannot be InActive";
                            return RedirectToPage("./Update", new { CodeField = LordeFen.Core.Common.Common.Encode(CommonMasterObj.MasterCode), hdnNavId = hdnNavId });
                        }
                    }
                }

                // IsRemarkNumeric on the table metadata decides which save routine runs; both take
                // the same code and description values.
                if (!CommonSession.CommonMasterObject.IsRemarkNumeric)
                {
                    StatusCode = await commonNavigationMaster.CodeDescriptionSave(CodeDescription, DescriptionValue);
                }
                else
                {
                    StatusCode = await commonNavigationMaster.DescriptionValuesave(CodeDescription, DescriptionValue);
                }

                // The task 9024 flags are written only after the main save succeeds, using the
                // code and description held in session.
                if (StatusCode == 1 && CommonSession.CommonMasterObject.TaskId == 9024)
                {
                    await commonNavigationMaster.UpdateSendAlertFlagAsync(CommonSession.CommonMasterObject.MasterCode, 
                                                                          CommonSession.CommonMasterObject.MasterDescription, 
                                                                          IsSendAlert,
                                                                          IsHospitalDoctor);
                }

                if (StatusCode == 1)
                {
                    TempData["Message"] = "Updated SuccessFully";
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId,
                                                                    SecuritySession.UserProfile.UserId,
                                                                    SecuritySession.UserProfile.SessionId,
                                                                    CommonSession.ScreenID,
                                                                    "Update",
                                                                    Convert.ToInt32(IdField),
                                                                    ControllHelper.GetJsonStringFromClass(_context.HttpContext.Session.GetObject<LordeFen.Core.Framework.UtilityBE.CommonMaster>("AuditTypeMaster_old"), CommonMasterObj),
                                                                    Convert.ToInt32(TaskActivities.UpdateTask),
                                                                    Convert.ToInt32(ModuleList.CommonFramework),
                                                                    false,
                                                                    false);
                    // MenuID_ here is the bound or constructor-resolved value, not re-fetched as
                    // in OnPostDelete.
                    await commonNavigationMaster.ClearCashe(MenuID_);
                    return RedirectToPage("./Create", new { MenuID = MenuID_, hdnNavId = hdnNavId });
                }

                if (StatusCode == 0)
                {
                    TempData["ErrorMessage"] = "Error in updating data";
                }

                // -1 sets a message but, like 0, does not return here; both reach the final Page()
                // below.
                if (StatusCode == -1)
                {
                    TempData["ValidationMessage"] = "Record referred can not be Inactive";
                }
                if (StatusCode == -101)
                {
                    TempData["ValidationMessage"] = "Code already exists";
                    return Page();
                }

                if (StatusCode == -102)
                {
                    TempData["ValidationMessage"] = "Name already exists";
                    return Page();
                }
            }
            catch (Exception ex)
            {
                // A failure is logged without a user message, and the page is returned with the
                // posted values.
                Log.Error(ex.Message, ex);
            }
            return Page();
        }
        #endregion
    }
}
