/*
 * Backs the page that creates or edits an organization department. The constructor resolves the
 * connection string, screen title, write permission, department-group dropdown and navigation id
 * before any handler runs. OnPost maps the bound fields onto a department entity. If the record is
 * being marked obsolete, it first refuses when the row is still referenced. It then hands the
 * entity to OrganizationDepartmentMasterCommon.SaveDepartmentData and reads back its Id/Tempvalue
 * dictionary. On success it redirects back to this page, and OnGet shows the message carried in
 * TempData. OnPostEmployeeList answers the employee lookup with JSON.
 */
using LazyCache;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Application.SearchDA;
using LordeFen.Infrastructure.Framework.UtilityDA;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    /// <summary>
    /// Page model for creating and editing a department; it relies on MasterPageModel for the
    /// connection string, screen title and HTTP context helpers.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        readonly IOptions<ConnectionStrings> strConnectionString;
        public readonly IConfiguration Configuration;
        public string ScreenName { get; set; }
        public string Message { get; private set; } = "";
        public string ErrorMessage { get; private set; } = "";
        public bool AllowCreate { get; set; }
        [Required]
        [BindProperty]
        public string OrganizationDepartmentCode { get; set; }
        [Required]
        [BindProperty]
        public string OrganizationDepartmentDescription { get; set; }
        [Required]
        [BindProperty]
        public int DepartmentId { get; set; }
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public string EmployeeCode { get; set; }
        [BindProperty]
        public string EmpName { get; set; }
        [BindProperty]
        public long EmployeeId { get; set; }
        [BindProperty]
        public string DocumentId { get; set; }
        [BindProperty]
        public bool IsObsolete { get; set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }
        /// <summary>
        /// All page setup happens here, so the title, permission flag and dropdown are already
        /// filled when OnGet or OnPost runs; the dropdown is loaded by blocking on the task.
        /// </summary>
        public CreateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.OrganizationDepartmentMaster, strConnectionString);
            GetPermission();
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            // Reads the navigation id from the query string so it can be passed on again when
            // OnPost redirects back to this page.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }
        /// <summary>
        /// Expression-bodied property, so each access builds a new CommonFunction from the current
        /// connection string and configuration.
        /// </summary>
        public CommonFunction commonFunction => new CommonFunction(strConnectionString, Configuration);

        /// <summary>
        /// Also creates a new helper on every access; it holds no state between calls beyond the
        /// connection string.
        /// </summary>
        public OrganizationDepartmentMasterCommon _Common => new OrganizationDepartmentMasterCommon(strConnectionString);
        private void GetPermission()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.OrganizationDepartmentMaster, PermissionType.Write);
        }
        /// <summary>
        /// Moves any message left in TempData by the OnPost redirect into Message or ErrorMessage,
        /// then clears the entry so it shows only once.
        /// </summary>
        public void OnGet()
        {
            if (TempData["Message"] != null)
            {
                Message = TempData["Message"].ToString();
                TempData["Message"] = null;
            }
            if (TempData["ErrorMessage"] != null)
            {
                ErrorMessage = TempData["ErrorMessage"].ToString();
                TempData["ErrorMessage"] = null;
            }
        }
        /// <summary>
        /// On success this redirects to ./Create. On a validation failure, a referenced obsolete
        /// record, a save error or an exception, it redisplays the page with the posted values.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();

            // Stops before touching the database when a Required field is missing, for example an
            // empty code or description.
            if (!ModelState.IsValid)
            {
                ErrorMessage = "Please Fill all Required Field";
                return Page();
            }

            try
            {
                LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster OrganizationDepartmentMasterInfo = new LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster();

                if (ModelState.IsValid)
                {
                    // The head id is copied only when a name was picked; otherwise
                    // DepartmentHeadId keeps the entity's default.
                    if (!string.IsNullOrEmpty(EmpName))
                    {
                        OrganizationDepartmentMasterInfo.DepartmentHeadId = EmployeeId;
                    }
                    // A non-empty DocumentId means an edit of that row, while Id 0 tells
                    // SaveDepartmentData to insert. A non-numeric DocumentId makes int.Parse
                    // throw, which ends up in the catch below.
                    if (!string.IsNullOrEmpty(DocumentId))
                    {
                        OrganizationDepartmentMasterInfo.Id = int.Parse(DocumentId);
                    }
                    else
                    {
                        OrganizationDepartmentMasterInfo.Id = 0;

                    }
                    OrganizationDepartmentMasterInfo.OrgId = SecuritySession.UserProfile.OrgId;
                    OrganizationDepartmentMasterInfo.Title = OrganizationDepartmentDescription;
                    OrganizationDepartmentMasterInfo.DepartmentGroupId = DepartmentId;
                    OrganizationDepartmentMasterInfo.Code = OrganizationDepartmentCode;
                    OrganizationDepartmentMasterInfo.CreatedUserId = SecuritySession.UserProfile.UserId;
                    OrganizationDepartmentMasterInfo.UpdateduserId = SecuritySession.UserProfile.UserId;
                    OrganizationDepartmentMasterInfo.IsObsolete = IsObsolete;



                    bool IsHasTransaction = false;


                    // Only the switch to obsolete is guarded. The record cannot be deactivated
                    // while other transactions refer to it, so the page returns with an error and
                    // nothing is saved.
                    if (IsObsolete == true)
                    {
                        IsHasTransaction = await commonFunction.IsReferedInTransaction(Convert.ToInt32(DocumentId), TableEnum.OrganizationDepartmentMaster, true);
                        if (IsHasTransaction == true)
                        {
                            ErrorMessage = "Record referred cannot be InActive";
                            return Page();
                        }
                    }


                    IDictionary<string, string> messagesInformation = null;
                    // Null is passed as the old entity, so the audit entry written by
                    // SaveDepartmentData has no previous values to compare against.
                    messagesInformation = await _Common.SaveDepartmentData(OrganizationDepartmentMasterInfo, DocumentId, null);

                    if (messagesInformation != null)
                    {
                        // The cache entry is removed whenever a result comes back, before the
                        // result is checked for success.
                        cache.Remove("LoadDropDownsDepartmentMaster");
                        // "1" means the save succeeded: the message travels through TempData
                        // across the redirect, and hdnNavId is carried in the query string.
                        if (messagesInformation["Id"].ToString() == "1")
                        {
                            TempData["Message"] = messagesInformation["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new { hdnNavId = hdnNavId });
                        }
                        else if (messagesInformation["Id"].ToString() == "2")
                        {
                            ErrorMessage = messagesInformation["Tempvalue"].ToString();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // An exception is only logged; ErrorMessage is not set, so the page is shown again
                // with no error text.
                Log.Error(ex, ex.Message);
            }

            // The dropdown is rebound before returning Page() so the redisplayed form still has
            // its department-group options.
            ddlDepatmentGroup = await commonFunction.BindDropDownList();
            return Page();
        }
        /// <summary>
        /// Razor Pages handler selected with handler=EmployeeList; it returns the employees
        /// matching term as a JSON array.
        /// </summary>
        public async Task<JsonResult> OnPostEmployeeList(string term)
        {
            List<EmployeeSearch> EmployeeSearchListObject = new List<EmployeeSearch>();
            EmployeeSearchListObject = await _Common.GetEmployeeList(term);
            return new JsonResult(EmployeeSearchListObject);

        }
    }
}
