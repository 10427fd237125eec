/*
 * Backs the page for creating a body-part record. The constructor sets the connection options
 * first, then the screen title, the navigation id from the query string, and the create
 * permission. OnGet fills the body-part group dropdown, and OnPostSaveSpecification passes the raw
 * request body to BodyPartMasterCommon.SaveSpecification. Each handler reaches that helper through
 * _Common, which depends on the connection options set in the constructor.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Configuration;
using LordeFen.Core;
using LordeFen.Core.Framework;
using LordeFen.Infrastructure.Helper;
using LordeFen.Portal;
using LordeFen.SessionHelper;
using Serilog;
using LordeFen.Core.Framework.BaseFrameworkBE;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.ExaminationSetup.BodyPartMaster
{
    public class CreateModel : MasterPageModel
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;

        public string? ScreenName { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int? hdnNavId { get; private set; }
        public string? Title { get; set; }
        public string? Code { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        [Required]
        public int BodyPartGroupId { get; set; }
        public List<SelectListItem>? ddlBodyPartGroupId { get; set; }

        /// <summary>
        /// Order matters: strConnectionString must be set before SetScreenTitle and any _Common
        /// use. If any step throws, the exception is logged and the remaining steps are skipped, so
        /// AllowCreate stays false.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IConfiguration configuration, Microsoft.AspNetCore.Http.IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                strConnectionString = getconnectionstring(configuration);
                ScreenName = SetScreenTitle(ClinicalInformationScreenId.ExaminationSetup.BodyPart, strConnectionString);
                // The navigation id comes from the query string, not from form binding.
                hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
                GetPermission();
            }
            catch (Exception ex) { Log.Error(ex, ex.Message); }
        }
        /// <summary>
        /// Each access builds a new BodyPartMasterCommon from the current strConnectionString; no
        /// instance is kept between calls.
        /// </summary>
        public BodyPartMasterCommon _Common
        {
            get { return new(strConnectionString); }
        }

        private void GetPermission()
        {
            // Only AllowCreate is set here; AllowEdit and AllowDelete are not assigned anywhere in
            // this class, so they stay false.
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.ExaminationSetup.BodyPart, PermissionType.Create);
        }
        public async Task OnGet()
        {
            try
            {
                // If loading fails, ddlBodyPartGroupId stays null.
                ddlBodyPartGroupId = await _Common.LoadDropDownList();
            }
            catch (System.Exception ex) { Log.Error(ex, ex.Message); }
        }

        /// <summary>
        /// The JSON body is bound as an untyped object and handed to SaveSpecification unchanged.
        /// The handler returns that call's result, or null if it throws.
        /// </summary>
        public async Task<IActionResult?> OnPostSaveSpecification([FromBody] object Obj)
        {
            try
            {
                var Specification = await _Common.SaveSpecification(Obj);
                // The message is stored only after the save returns without throwing.
                TempData["Message"] = "Specification saved Successfully";
                return Specification;
            }
            catch (System.Exception ex) { Log.Error(ex, ex.Message); return null; }
        }
    }
}
