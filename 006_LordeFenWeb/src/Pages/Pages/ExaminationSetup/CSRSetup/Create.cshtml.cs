/*
 * Page model for creating a CSR setup. GET fills the three dropdowns. POST checks permission,
 * model state, the date range and the age range, then builds a Setup with Id 0 and passes it to
 * CSRSetupCommon.CreateOrUpdate. A separate JSON handler looks for an existing setup with the same
 * title and returns its encoded id. The constructor sets the screen title and AllowCreate before
 * any handler runs. Every path that returns Page() reloads the dropdowns first.
 */
using BaseFrameworkBE = LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.CSRSetup
{
    public class CreateModel : MasterPageModel
    {
        #region Declaration  

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Allows letters, digits, whitespace, hyphen, underscore, comma, period and parentheses. A
        /// title with any other character, such as an apostrophe, makes ModelState invalid, and
        /// OnPost shows the generic "Please Fill all Required Field" message.
        /// </summary>
        [BindProperty]
        [RegularExpression(@"^[a-zA-Z0-9\s\-_,.()]+$", ErrorMessage = "Invalid characters in Title.")]
        public string Title { get; set; } = null!;

        /// <summary>
        /// Bound as a string and converted with Convert.ToInt32 in OnPost. A null value becomes 0,
        /// and a non-numeric value throws inside OnPost's try.
        /// </summary>
        [BindProperty]
        public string SubTypeId { get; set; } = null!;

        [BindProperty]
        public int ParticipantTypeId { get; set; }

        [BindProperty]
        public int GenderId { get; set; }

        /// <summary>
        /// Nullable, so an empty field binds to null. If either date is null, the FromDate &gt;=
        /// ToDate check is false and the later (DateTime) cast throws. The catch in OnPost then
        /// reports "Error on Loading Page".
        /// </summary>
        [BindProperty, DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? FromDate { get; set; }


        [BindProperty, DataType(DataType.DateTime)]
        [DisplayFormat(ApplyFormatInEditMode = true, DataFormatString = "{0:dd/MM/yyyy}")]
        public DateTime? ToDate { get; set; }

        /// <summary>
        /// The age bounds are strings that OnPost converts with Convert.ToInt32, so a missing value
        /// counts as 0.
        /// </summary>
        [BindProperty]
        public string AgeFrom { get; set; } = null!;

        [BindProperty]
        public string AgeTo { get; set; } = null!;

        [BindProperty]
        [RegularExpression(@"^[a-zA-Z0-9\s\-_,.()]+$", ErrorMessage = "Invalid characters in Remark.")]
        public string Remark { get; set; } = null!;

        [BindProperty]
        public string RoundNumber { get; set; } = null!;

        [BindProperty]
        public List<SelectListItem>? ddlSubType { get; set; }


        [BindProperty]
        public List<SelectListItem>? ddlParticipantType { get; set; }
        [BindProperty]
        public List<SelectListItem>? ddlGender { get; set; }
        /// <summary>
        /// Builds a new helper on every access, using the connection options resolved in the
        /// constructor.
        /// </summary>
        public CSRSetupCommon _Common
        {
            get
            {
                return new CSRSetupCommon(strConnectionString);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// strConnectionString comes from the configuration through getconnectionstring. The
        /// injected options are only passed on to the base constructor.
        /// </summary>
        public CreateModel(IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IConfiguration configuration, IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {

                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(BaseFrameworkBE.ClinicalInformationScreenId.ExaminationSetup.CSRSetup, strConnectionString);

                GetPermission();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        private void GetPermission()
        {
            try
            {
                // If this check throws, AllowCreate keeps its default of false, so OnPost refuses
                // every request.
                AllowCreate = SecurityHelper.IsTaskPermissionAllowed(BaseFrameworkBE.TaskId.ExaminationSetup.CSRSetup, BaseFrameworkBE.PermissionType.Create);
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
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlParticipantType = _Common.LoadParticipantDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }
        public async Task<IActionResult> OnPost()
        {
            // Checked first, so a user without Create permission gets Forbid before any validation
            // or database call.
            if (!AllowCreate)
            {
                return Forbid();
            }
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                ddlSubType = await _Common.LoadSubTypeDropDown();
                ddlParticipantType = _Common.LoadParticipantDropDown();
                ddlGender = await _Common.LoadGenderDropDown();
                return Page();
            }
            try
            {
                // Equal dates are also rejected, so the range must end strictly after it starts.
                if (FromDate >= ToDate)
                {
                    TempData["ErrorMessage"] = "Please enter a valid date range";
                    ddlSubType = await _Common.LoadSubTypeDropDown();
                    ddlParticipantType = _Common.LoadParticipantDropDown();
                    ddlGender = await _Common.LoadGenderDropDown();
                    return Page();
                }
                // For example, AgeFrom "40" and AgeTo "18" give 40 > 18 and are rejected; equal
                // ages pass.
                if (Convert.ToInt32(AgeFrom) > Convert.ToInt32(AgeTo))
                {
                    TempData["ErrorMessage"] = "Enter Valid Age";
                    ddlSubType = await _Common.LoadSubTypeDropDown();
                    ddlParticipantType = _Common.LoadParticipantDropDown();
                    ddlGender = await _Common.LoadGenderDropDown();
                    return Page();
                }
                if (ModelState.IsValid)
                {
                    // Id 0 makes CreateOrUpdate insert. OrgId and StoreLocationId come from the
                    // session, and IsObsolete and Isclose start as false. MainTypeId is fixed at
                    // 7, the same value the list page and OnGetCheckTitle search with.
                    Core.Business.ClinicalInformationBE.Setup setup = new Core.Business.ClinicalInformationBE.Setup
                    {
                        Id = 0,
                        Title = Title,
                        SubTypeId = Convert.ToInt32(SubTypeId),
                        ParticipantTypeID = Convert.ToInt32(ParticipantTypeId),
                        GenderId = Convert.ToInt32(GenderId),
                        IsObsolete = false,
                        Isclose =false,
                        FromDate = (DateTime)FromDate,
                        ToDate = (DateTime)ToDate,
                        Remark = Remark ?? "",
                        OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                        AgeFrom = Convert.ToInt32(AgeFrom),
                        AgeTo = Convert.ToInt32(AgeTo),
                        RoundNumber = Convert.ToInt32(RoundNumber),
                        MainTypeId = 7,
                        StoreLocationId= LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId,
                    };
                    result = await _Common.CreateOrUpdate(setup, null, null);
                    if (result["Id"] == "1")
                    {
                        TempData["Message"] = result["TempData"];
                        // On success, the page redirects to a fresh Create page. The message
                        // travels in TempData, and the form starts empty.
                        return RedirectToPage("./Create");
                    }
                    else if (result["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                    else
                    {
                        TempData["ErrorMessage"] = result["TempData"];
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["ErrorMessage"] = "Error on Loading Page";
                Serilog.Log.Error(ex, ex.Message);
            }
            ddlSubType = await _Common.LoadSubTypeDropDown();
            ddlParticipantType = _Common.LoadParticipantDropDown();
            ddlGender = await _Common.LoadGenderDropDown();
            return Page();
        }
        /// <summary>
        /// Handles ?handler=CheckTitle. It searches with the title, MainTypeId 7 and the session
        /// org, then takes the first result whose title matches without regard to case. It returns
        /// that record's id passed through Common.Encode, as JSON. If nothing matches, or any error
        /// occurs, including a null title on either side of the comparison, it returns an empty
        /// string.
        /// </summary>
        public async Task<IActionResult> OnGetCheckTitle(string Title)
        {
            string result = "";
            try
            {
                Core.Business.ClinicalInformationBE.Setup setup = new Core.Business.ClinicalInformationBE.Setup
                {
                    Title = Title,
                    MainTypeId = 7,
                    OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId
                };
                List<Core.Business.ClinicalInformationBE.Setup> setupList = await _Common.GetSetupList(setup, "true");
                setup = setupList.FirstOrDefault(item => item.Title.ToLower() == Title.ToLower());
                if (setup != null)
                {
                    result = LordeFen.Core.Common.Common.Encode(setup.Id.ToString());
                }
                else
                {
                    result = "";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return new JsonResult("");
            }
            return new JsonResult(result);
        }
        #endregion
    }
}
