/*
 * Handles the form for adding an ambulance record. On each request the constructor resolves the
 * connection settings, the screen title and the create, edit and delete permission flags. OnGet
 * fills the vehicle drop-down. OnPost checks model validation and the create permission, then
 * CreateAmbulance builds the entity from the bound fields and from the session's user, store
 * location and organisation. The database result code picks the outcome: a positive value records
 * success, writes an audit entry, clears the organisation's cached key and redirects to a fresh
 * Create page, while -100, -105 or any other value re-renders the form with an error.
 */
#region  NameSpaces
using LazyCache;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Business.Support.OtherBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.Infrastructure.Business.Support.OtherDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using LordeFen.Web.Pages.Pages.Support.Other.AmbulanceLog;
using Serilog;
using System.ComponentModel.DataAnnotations;
#endregion

namespace LordeFen.Web.Pages.Pages.Support.Other.AmbulanceMaster
{
    public class CreateModel : MasterPageModel
    {
        #region Properties
        public readonly IOptions<Core.ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }
        #endregion
        #region HtmlElementDeclaration
        [BindProperty]
        public int? hdnNavId { get; set; }
        [BindProperty]
        [Required]
        public string AmbulanceCode { get; set; }
        [BindProperty]
        [Required]
        public int Vehicle { get; set; }
        [BindProperty]
        [Required]
        public string TypeOfVehicle { get; set; }
        [BindProperty]
        [Required]
        public string RegistrationNumber { get; set; }
        [BindProperty]
        public string Remark { get; set; }
        public List<SelectListItem> ddlVehicle { get; set; }
        #endregion
        #region  DataAccessDeclaration
        /// <summary>
        /// Each access builds a new AmbulanceLogCommon from the current connection options and
        /// configuration, so no instance is shared between calls.
        /// </summary>
        public AmbulanceLogCommon ambulanceLogCommon { get { return new AmbulanceLogCommon(strConnectionString, Configuration); } }
        AmbulanceDB ambulanceDB { get { return new AmbulanceDB(strConnectionString); } }
        public CreateModel(IOptions<Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // The configured connection options replace the injected ones, and the data-access
            // properties below read this field, so it must be set before they are used.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SupportScreenId.Other.AmbulanceMaster, strConnectionString);
            Configuration = configuration;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            //Permissions
            var GetPermission = ambulanceLogCommon.GetPermission((int)TaskId.Support.AmbulanceMaster);
            // The permission tuple is read in the order create, edit, delete.
            AllowCreate = GetPermission.Item1;
            AllowEdit = GetPermission.Item2;
            AllowDelete = GetPermission.Item3;
        }
        #endregion
        #region Methods
        public async Task OnGet()
        {
            ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
        }
        public async Task<IActionResult> OnPost()
        {
            // The drop-down is loaded before any check, so every re-rendered page, including error
            // returns, has its vehicle options.
            ddlVehicle = await ambulanceLogCommon.LoadDropDownVehicle();
            try
            {
                if (!ModelState.IsValid)
                {
                    TempData["ErrorMessage"] = "Please Fill all Required Field";
                    return Page();
                }
                // Validation is checked before permission, so an invalid form from a user without
                // create rights reports the missing fields first.
                if (!AllowCreate)
                {
                    TempData["ErrorMessage"] = "You do not have permission to create";
                    return Page();
                }
                return await CreateAmbulance();

            }
            catch (Exception ex)
            {
                // Any exception from the checks or from CreateAmbulance is logged, and the form is
                // re-rendered with a generic message.
                Log.Error(ex, ex.Message);
                TempData["ErrorMessage"] = "Error on loading data";
            }
            return Page();
        }
        private async Task<IActionResult> CreateAmbulance()
        {
            IAppCache cache = new CachingService();
            var ambulanceMaster = new Core.Business.Support.OtherBE.AmbulanceMaster()
            {
                AmbulanceCode = AmbulanceCode,
                TypeOfVehicle = TypeOfVehicle,
                RegistrationNo = RegistrationNumber,
                Remark = Remark,
                CreatedUserId = SecuritySession.UserProfile.UserId,
                UpdatedUserId = SecuritySession.UserProfile.UserId,
                StoreLocationId = SecuritySession.UserProfile.StoreLocationId,
                OrgId = SecuritySession.UserProfile.OrgId
            };
            // A vehicle value of 0 or less leaves VehicleId unset on the entity.
            if (Vehicle > 0)
            {
                ambulanceMaster.VehicleId = Vehicle;
            }
            ;
            long result = 0;
            result = await ambulanceDB.CreateAmbulance(ambulanceMaster);
            if (result > 0)
            {
                TempData["Message"] = "Created Successfully";
                // The condition holds whenever SessionId is not null, so an empty session id still
                // gets an audit entry and only a null one skips it.
                if (!String.IsNullOrEmpty(SecuritySession.UserProfile.SessionId) || SecuritySession.UserProfile.SessionId != null)
                {
                    await AuditHelper.CreateAuditActivityLog(SecuritySession.UserProfile.OrgId, SecuritySession.UserProfile.UserId,
                        SecuritySession.UserProfile.SessionId, (int)SupportScreenId.Other.AmbulanceMaster, "Create", 0, "", 3, 2023, false, false, null);
                }
                // The key is the organisation id plus a fixed suffix, e.g. OrgId 7 gives
                // 7_LoadAmbulanceDropDowns.
                var key = SecuritySession.UserProfile.OrgId.ToString() + "_LoadAmbulanceDropDowns";
                cache.Remove(key);


                // The redirect carries hdnNavId in the query, and the success message reaches the
                // next page through TempData.
                return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
            }
            else if (result == -100)
            {
                // The database returns -100 and -105 for these two duplicate cases, and every
                // other non-positive value falls to the generic error below.
                TempData["ErrorMessage"] = "Name already exist";
            }
            else if (result == -105)
            {
                TempData["ErrorMessage"] = "Duplicate code found";
            }
            else
            {
                TempData["ErrorMessage"] = "Error on creation";
            }
            return Page();
        }
        #endregion
    }
}
