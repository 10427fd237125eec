/*
 * Serves the page that creates a periodic examination setup. The constructor resolves the
 * connection settings, screen title and create permission, and fills both drop-down lists. OnGet
 * only sets IsAreaCriteriaGroupwise from the Examination.IsAreaCriteriaGroupwise user setting.
 * OnPost checks permission, model validation, the age range (only when that setting is false) and
 * the date range. It then builds a Setup entity with fixed defaults, saves it through
 * ExaminationSetupDB and turns the returned code into a TempData message. Each path that ends in
 * Page() rebinds the two drop-down lists first.
 */
#nullable disable

using LazyCache;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Examination.PeriodicSetup
{
    using Common = LordeFen.Core.Common.Common;

    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the result of getconnectionstring(configuration) rather than the injected options.
        /// The _common and DataAccessObject properties build their helpers from this field.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        /// <summary>
        /// Set once per request, in the constructor, by GetPermission. It stays false when the
        /// permission lookup throws, so OnPost then refuses to create.
        /// </summary>
        public bool AllowCreate { get; set; }

        [BindProperty]
        [Required]
        public string Name { get; set; }
        [BindProperty]
        [Required]
        public string RoundNumber { get; set; }
        [BindProperty]
        [Required]
        public int SetupGroupId { get; set; }

        [BindProperty]
        public int Year { get; set; }
        [BindProperty]
        [Required]
        public List<SelectListItem> ddlSetupGroup { get; set; }

        /// <summary>
        /// Kept as strings, so a blank entry can be told apart from zero. They are checked and
        /// converted in OnPost only when the user setting is false.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; }
        [BindProperty]
        public string AgeTo { get; set; }
        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }
        [BindProperty]
        [Required]
        [DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }
        [BindProperty]
        public int ProcessTypeId { get; set; }
        [BindProperty]
        public int SetupGroupTypeId { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlProcessType { get; set; }

        [BindProperty]
        public string? Remarks { get; set; }
        [BindProperty]
        public int Id { get; set; }
        [BindProperty]
        public bool IsAreaCriteriaGroupwise { get; set; }
        /// <summary>
        /// Each access builds a new PeriodicSetupCommon from the current connection options. This
        /// property works only after the constructor has assigned strConnectionString.
        /// </summary>
        public PeriodicSetupCommon _common
        {
            get { return new PeriodicSetupCommon(strConnectionString); }
        }
        public ExaminationSetupDB DataAccessObject
        {
            get { return new ExaminationSetupDB(strConnectionString); }
        }
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString,
            IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                // Must run before the screen title and drop-down calls, because all of them read
                // strConnectionString.
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup, strConnectionString);
                GetPermission();
                // The lists are filled here so they exist on GET. If any step throws, the error is
                // logged and the remaining lists stay null.
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                ddlProcessType = _common.BindProcessTypeDropDownList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

        }

        /// <summary>
        /// Get Permission
        /// </summary>
        private void GetPermission()
        {
            try
            {
                AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.PeriodicSetup, PermissionType.Create);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }


        }

        public void OnGet()
        {
            try
            {
                
                // The flag becomes true only when the user setting converts to false. OnPost uses
                // that same condition to decide whether AgeFrom and AgeTo are required and
                // validated.
                if (!Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    IsAreaCriteriaGroupwise = true;
                }

            }
            catch (Exception ex)
            { Serilog.Log.Error(ex, ex.Message); }
        }


        public async Task<IActionResult> OnPost()
        {
            // A new cache service is created on every post. It is used only to remove cached
            // entries after a successful save.
            IAppCache cache = new CachingService();
            // Permission is checked before model validation, so a user without create rights gets
            // the permission message even when the form is also incomplete.
            if (!AllowCreate)
            {
                TempData["ErrorMessage"] = "You do not have permission to create";
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                ddlProcessType = _common.BindProcessTypeDropDownList();
                return Page();
            }
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlSetupGroup = _common.BindSetupGroupDropDownList();
                ddlProcessType = _common.BindProcessTypeDropDownList();
                return Page();
            }
            try
            {

                if (!Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                {
                    if (LordeFen.Core.Common.Common.CheckNullString(AgeFrom) == "")
                    {
                        TempData["ErrorMessage"] = "Enter AgeFrom";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();
                        return Page();

                    }
                    if (LordeFen.Core.Common.Common.CheckNullString(AgeTo) == "")
                    {
                        TempData["ErrorMessage"] = "Enter AgeTo";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();

                        return Page();


                    }
                    // Both strings go through CheckNullInt before they are compared. For example,
                    // AgeFrom "60" and AgeTo "40" give 60 > 40 and are rejected, while equal
                    // values such as "40" and "40" pass.
                    if (LordeFen.Core.Common.Common.CheckNullInt(AgeFrom) > LordeFen.Core.Common.Common.CheckNullInt(AgeTo))
                    {
                        TempData["ErrorMessage"] = "Enter Valid Age";
                        ddlSetupGroup = _common.BindSetupGroupDropDownList();
                        ddlProcessType = _common.BindProcessTypeDropDownList();

                        return Page();


                    }
                }


                #region CheckFromDate
                // Both dates are Required, so they are present by this point. A FromDate of
                // 10/05/yyyy with a ToDate of 01/05/yyyy is rejected, while a range that starts
                // and ends on the same day passes.
                if (FromDate > ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    ddlSetupGroup = _common.BindSetupGroupDropDownList();
                    ddlProcessType = _common.BindProcessTypeDropDownList();

                    return Page();

                }
                #endregion

                Setup entSetup = new Setup();
                if (ModelState.IsValid)
                {
                    entSetup.Title = Name.ToString().Trim();
                    entSetup.Remark = Remarks != null ? Remarks.ToString().Trim() : "";
                    // RoundNumber is bound as a string and converted here with CheckNullInt.
                    entSetup.RoundNumber = LordeFen.Core.Common.Common.CheckNullInt(RoundNumber); //Round Number
                    entSetup.ProcessTypeId = LordeFen.Core.Common.Common.CheckNullInt(ProcessTypeId);
                    entSetup.IsObsolete = false;
                    entSetup.IsPublish = false;
                    entSetup.IsTargetGroupRestrictInHR = false;//no need

                    //Date Fields
                    entSetup.FromDate = Convert.ToDateTime(FromDate);
                    entSetup.ToDate = Convert.ToDateTime(ToDate);


                    entSetup.Year = Convert.ToInt32(Year); //Year
                    // The organisation comes from the session profile, not from the form. The same
                    // OrgId is used later to build the cache keys that are removed.
                    entSetup.OrgId = SecuritySession.UserProfile.OrgId;

                    entSetup.SetupGroupId = LordeFen.Core.Common.Common.CheckNullInt(SetupGroupId);

                    // When the setting is false, the ages the user entered are stored. Otherwise
                    // the record gets the fixed range 0 to 100.
                    if (!Convert.ToBoolean(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("Examination.IsAreaCriteriaGroupwise")))
                    {
                        entSetup.AgeFrom = LordeFen.Core.Common.Common.CheckNullInt(AgeFrom);//Age from
                        entSetup.AgeTo = LordeFen.Core.Common.Common.CheckNullInt(AgeTo);//Age To
                        entSetup.GradeFrom = 0;//Grade From
                        entSetup.GradeTo = 10;//Grade To
                    }
                    else
                    {
                        entSetup.AgeFrom = 0;//Age from
                        entSetup.AgeTo = 100;//Age To
                        entSetup.GradeFrom = 0;//Grade From
                        entSetup.GradeTo = 10;//Grade To
                    }

                    // The grade range is always 0 to 10, whichever branch ran above.
                    entSetup.GradeFrom = 0;//Grade From
                    entSetup.GradeTo = 10;//Grade To
                    entSetup.SubTypeId = 1; //static
                    entSetup.GenderId = 0; //Static
                    entSetup.ParticipantTypeID = 1;//Static
                    entSetup.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                    entSetup.MainTypeId = 1;//static

                    // Both lists are passed empty, so this call supplies only the master record
                    // and no detail or criteria rows.
                    List<Setup> SetupDetails = new List<Setup>();
                    List<Setup> SetupExaminationCriteria = new List<Setup>();

                    Id = 0;


                    // The returned number is either the new record's id or a status code. The
                    // branches below interpret it.
                    long insertobj1 = await DataAccessObject.CreateSetupMaster(entSetup, SetupDetails, SetupExaminationCriteria);
                    long out1 = insertobj1;


                    // Only values above 1 count as success. For example, 57 clears the caches,
                    // sets Id to 57 and redirects. The codes -100, -103 and -102 get specific
                    // messages, and any other value, including 0 and 1, gets "Error on creation".
                    if (out1 > 1)
                    {
                        // The keys are scoped by organisation. For OrgId 5, the first key is
                        // "5_RoundDropDownListNg".
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "RoundDropDownListNg");
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "CashedSetupMasterList");
                        cache.Remove(SecuritySession.UserProfile.OrgId + "_" + "CashedSetupMasterDs");

                        Id = LordeFen.Core.Common.Common.CheckNullInt(out1);
                        TempData["Message"] = "Created Successfully";
                        // The audit entry is written only when the session profile has a non-empty
                        // session id. Creation has already succeeded by this point either way.
                        if (!string.IsNullOrEmpty(SecuritySession.UserProfile.SessionId))
                        {
                            await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                                SecuritySession.UserProfile.OrgId,
                                SecuritySession.UserProfile.UserId,
                                SecuritySession.UserProfile.SessionId.ToString(),
                                (int)ClinicalInformationScreenId.ExaminationSetup.PeriodicSetup,
                                "Create",
                                0,
                                "Name-" + Name,
                                (int)ApplicationType.OCCUHEALTHAPP,
                                2023);
                        }
                        // Redirecting instead of returning Page() shows a fresh form. TempData
                        // carries the success message across the redirect, and a browser refresh
                        // does not post the form again.
                        return RedirectToPage("./Create");
                    }
                    else { if (out1 == -100) { TempData["ErrorMessage"] = "Invalid Date"; } else { if (out1 == -103) { TempData["ErrorMessage"] = "Name already exists"; } else { if (out1 == -102) { TempData["ErrorMessage"] = "Round number already exists"; } else { TempData["ErrorMessage"] = "Error on creation"; } } }
                    }
                }

            }
            catch (Exception ex)
            {
                // An exception anywhere in the checks or the save lands here. It gives a generic
                // message and falls through to the rebinding below.
                Serilog.Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error On Creation";
            }
            // Reached after a failure code or an exception. The lists are rebound because the page
            // is redisplayed.
            ddlSetupGroup = _common.BindSetupGroupDropDownList();
            ddlProcessType = _common.BindProcessTypeDropDownList();
            return Page();
        }




    }
}
