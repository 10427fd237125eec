/*
 * Serves a Razor page that edits one organization department record. The constructor resolves the
 * connection strings, sets the screen title, reads the update and delete permissions and loads the
 * department group dropdown before any handler runs. OnGet decodes the record id, loads that
 * record for the user's organization, fills the bound properties and stores the loaded record in
 * session. OnPost rebuilds the record from the posted values and passes it to SaveDepartmentData
 * together with that stored copy, so a GET is expected before a POST in the same session.
 * OnPostDelete deletes the record, writes an audit entry and clears cached dropdowns, and
 * OnPostEmployeeList returns employee search results as JSON.
 */
using LordeFen.Core;
using LazyCache;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Application.SearchBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Framework.DatabaseBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.SessionHelper;
using Serilog;
using System.ComponentModel.DataAnnotations;

namespace LordeFen.Web.Pages.Pages.Common.Master.OrganizationDepartmentMaster
{
    [AllowAnonymous]
    public class UpdateModel : MasterPageModel
    {
        /// <summary>
        /// Holds the value returned by getconnectionstring(configuration). The injected options go
        /// only to the base constructor.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Used to reach the session, where OnGet stores the loaded record and OnPost reads it
        /// back.
        /// </summary>
        private readonly IHttpContextAccessor _context;

        public string ScreenName { get; set; }

        /// <summary>
        /// Set by GetPermission during construction. When false, OnPost returns the page with an
        /// error and saves nothing.
        /// </summary>
        public bool AllowEdit { get; set; }

        /// <summary>
        /// Set by GetPermission during construction. When false, OnPostDelete returns the page with
        /// an error and deletes nothing.
        /// </summary>
        public bool AllowDelete { get; set; }

        [Required]
        [BindProperty]
        public string OrganizationDepartmentCode { get; set; }

        [Required]
        [BindProperty]
        public string OrganizationDepartmentDescription { get; set; }

        [Required]
        [BindProperty]
        public int DepartmentId { get; set; }

        /// <summary>
        /// Filled in the constructor by blocking on BindDropDownList().Result, so it is populated
        /// for every handler.
        /// </summary>
        public List<SelectListItem> ddlDepatmentGroup { get; set; }

        public string EmployeeCode { get; set; }

        [BindProperty]
        public string EmpName { get; set; }

        /// <summary>
        /// Copied to DepartmentHeadId on save only when EmpName is not empty.
        /// </summary>
        [BindProperty]
        public long EmployeeId { get; set; }

        /// <summary>
        /// The record id as a string. OnGet sets it, and an empty value makes OnPost send Id 0.
        /// </summary>
        [BindProperty]
        public string DocumentId { get; set; }

        [BindProperty]
        public bool IsObsolete { get; set; }

        public IConfiguration Configuration { get; }
        /// <summary>
        /// Read from the query string in the constructor and passed back in every redirect to
        /// Create.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }
        public string ErrorMessage { get; private set; } = "";
        /// <summary>
        /// Returns a new instance on each access, built over the current strConnectionString.
        /// </summary>
        public OrganizationDepartmentMasterCommon _Common
        {
            get { return new OrganizationDepartmentMasterCommon(strConnectionString); }
        }
        /// <summary>
        /// Returns a new instance on each access, so Configuration and strConnectionString must
        /// already be assigned when it is read.
        /// </summary>
        public CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        /// <summary>
        /// Asks SecurityHelper for Update and Delete rights on the OrganizationDepartmentMaster
        /// task for the current user.
        /// </summary>
        private void GetPermission()
        {
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Common.OrganizationDepartmentMaster, Core.Framework.BaseFrameworkBE.PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(Core.Framework.BaseFrameworkBE.TaskId.Common.OrganizationDepartmentMaster, Core.Framework.BaseFrameworkBE.PermissionType.Delete);
        }

        /// <summary>
        /// strConnectionString is assigned before SetScreenTitle and before commonFunction is used,
        /// because both depend on it.
        /// </summary>
        public UpdateModel(IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            Configuration = configuration;
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(CommonScreenId.Master.OrganizationDepartmentMaster, strConnectionString);
            GetPermission();
            ddlDepatmentGroup = commonFunction.BindDropDownList().Result;
            _context = httpContextAccessor;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
        }

        /// <summary>
        /// The id arrives encoded. It is decoded and then parsed with int.Parse, and a value of
        /// zero or below leaves every field empty.
        /// </summary>
        public async Task OnGet(string Id)
        {
            Id = LordeFen.Core.Common.Common.Decode(Id);
            if (int.Parse(Id) > 0)
            {
                OrganizationDepartmentMasterDB _organizationDepartmentMasterInfo = new OrganizationDepartmentMasterDB(strConnectionString);
                LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster organizationDepartmentMaster = new LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster();
                organizationDepartmentMaster.Id = int.Parse(Id);
                organizationDepartmentMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                // The lookup is scoped by both Id and the session's OrgId, so a record from
                // another organization is not returned.
                var organizationDepartmentDetails = await _organizationDepartmentMasterInfo.GetOrganizationDepartmentInfo(organizationDepartmentMaster);
                // Only the first returned row is used to fill the form.
                organizationDepartmentMaster = organizationDepartmentDetails.FirstOrDefault();
                OrganizationDepartmentCode = organizationDepartmentMaster.Code;
                OrganizationDepartmentDescription = organizationDepartmentMaster.Title;
                DepartmentId = organizationDepartmentMaster.DepartmentGroupId;
                EmployeeCode = organizationDepartmentMaster.EmployeeCode;
                EmpName = organizationDepartmentMaster.EmployeeName;
                EmployeeId = organizationDepartmentMaster.DepartmentHeadId;
                DocumentId = organizationDepartmentMaster.Id.ToString();
                IsObsolete = organizationDepartmentMaster.IsObsolete;

                // This stored copy of the record is what OnPost later passes to SaveDepartmentData
                // as the prior state.
                _context.HttpContext.Session.SetObject("OrganizationDepartmentMasterInfo_old", organizationDepartmentMaster);
            }
        }
        /// <summary>
        /// The permission check runs before the id is decoded, so a user without delete rights
        /// never reaches the database.
        /// </summary>
        public async Task<IActionResult> OnPostDelete(string Id)
        {
            IAppCache cache = new CachingService();
            if (!AllowDelete)
            {
                ErrorMessage = "You do not have permission to delete this record";
                return Page();
            }
            try
            {
                Id = LordeFen.Core.Common.Common.Decode(Id);

                if (int.Parse(Id) > 0)
                {
                    var resultValue = 0;
                    OrganizationDepartmentMasterDB departmentMasterInfo = new OrganizationDepartmentMasterDB(strConnectionString);
                    var result = await departmentMasterInfo.DeleteOrganizationDepartmentInfo(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId, int.Parse(Id));
                    resultValue = result;
                    // RecordReferred is handled first and gets its own message. Error sets a
                    // message, SuccessfullyDeleted audits and redirects, and any other status
                    // falls through to Page() with no message.
                    if (resultValue != Convert.ToInt32(CustomStatus.RecordReferred))
                    {
                        switch (resultValue)
                        {
                            case (int)CustomStatus.Error:
                                ErrorMessage = "Error on loading data";
                                break;
                            case (int)CustomStatus.SuccessfullyDeleted:
                                // Logs a Delete action under master data activity for this screen,
                                // with 0 and an empty string as the remaining detail arguments.
                                await LordeFen.Infrastructure.Helper.AuditHelper.CreateAuditActivityLog(
                                  LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId,
                                  LordeFen.SessionHelper.SecuritySession.UserProfile.UserId,
                                  LordeFen.SessionHelper.SecuritySession.UserProfile.SessionId,
                                  (int)CommonScreenId.Master.OrganizationDepartmentMaster,
                                  "Delete",
                                  0,
                                  "",
                                  (int)AuditCategory.masterdataactivity,
                                  (int)CommonAuditScreenIds.OrganizationDepartmentMaster,
                                  false,
                                  false
                                  );
                                TempData["Message"] = "Record Deleted";
                                // The keys are prefixed with the organization id. For example,
                                // OrgId 12 gives "12_LoadDepartmentMasterDropDownNg", so only that
                                // organization's cached lists are dropped.
                                cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentMasterDropDownNg");
                                cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadDropDownsDepartmentMaster");
                                cache.Remove(LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString() + "_LoadDepartmentByDepartmentGroupNg");
                                return RedirectToPage("./Create", new { hdnNavId });
                        }
                    }
                    else
                    {
                        ErrorMessage = "Record referred can not be deleted";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a non-numeric id in int.Parse, is logged and shown as the
                // generic error message.
                Log.Error(ex, ex.Message);
                ErrorMessage = "Error on loading data";
            }
            return Page();
        }
        /// <summary>
        /// Checks permission first and model validation second, so a user without edit rights sees
        /// the permission message even when the form is incomplete.
        /// </summary>
        public async Task<IActionResult> OnPost()
        {
            IAppCache cache = new CachingService();
            if (!AllowEdit)
            {
                ErrorMessage = "You do not have permission to edit this record";
                return Page();
            }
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
                    // The department head is taken from EmployeeId only when a name was entered.
                    // Otherwise DepartmentHeadId keeps its default value.
                    if (!string.IsNullOrEmpty(EmpName))
                    {
                        OrganizationDepartmentMasterInfo.DepartmentHeadId = EmployeeId;
                    }
                    if (!string.IsNullOrEmpty(DocumentId))
                    {
                        OrganizationDepartmentMasterInfo.Id = int.Parse(DocumentId);
                    }
                    else
                    {
                        OrganizationDepartmentMasterInfo.Id = 0;
                    }
                    OrganizationDepartmentMasterInfo.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    OrganizationDepartmentMasterInfo.Title = OrganizationDepartmentDescription;
                    OrganizationDepartmentMasterInfo.DepartmentGroupId = DepartmentId;
                    OrganizationDepartmentMasterInfo.Code = OrganizationDepartmentCode;
                    // Both the created and updated user ids are set to the current user, and
                    // SaveDepartmentData also receives DocumentId separately.
                    OrganizationDepartmentMasterInfo.CreatedUserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    OrganizationDepartmentMasterInfo.UpdateduserId = LordeFen.SessionHelper.SecuritySession.UserProfile.UserId;
                    OrganizationDepartmentMasterInfo.IsObsolete = IsObsolete;

                    bool isRefered = false;
                    // Only marking the record obsolete triggers the reference check. A referenced
                    // record cannot be deactivated, but it can still be edited while active.
                    if (IsObsolete == true)
                    {
                        isRefered = (await commonFunction.IsReferedInTransaction(Convert.ToInt32(DocumentId), TableEnum.OrganizationDepartmentMaster, true));
                        if (isRefered)
                        {
                            ErrorMessage = "Record referred cannot be InActive";
                            return Page();
                        }
                    }
                    IDictionary<string, string> retPara = null;
                    // The session copy saved by OnGet is read back here as the record's previous
                    // state.
                    retPara = await _Common.SaveDepartmentData(OrganizationDepartmentMasterInfo, DocumentId, LordeFen.SessionHelper.SessionExtensions.GetObject<LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster>(_context.HttpContext.Session, "OrganizationDepartmentMasterInfo_old"));

                    if (retPara != null)
                    {
                        // The cache entry is cleared whenever a result dictionary comes back,
                        // before its Id value is inspected.
                        cache.Remove("LoadDropDownsDepartmentMaster");
                        // An Id of "1" means success and redirects to Create with Tempvalue as the
                        // message. An Id of "2" shows Tempvalue as an error, and any other value
                        // returns the page unchanged.
                        if (retPara["Id"].ToString() == "1")
                        {
                            TempData["Message"] = retPara["Tempvalue"].ToString();
                            return RedirectToPage("./Create", new
                            {
                                hdnNavId
                            });
                        }
                        else if (retPara["Id"].ToString() == "2")
                        {
                            ErrorMessage = retPara["Tempvalue"].ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, ErrorMessage stays empty, and the page is returned with
                // the posted values.
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// The search term is passed straight to GetEmployeeList, and the resulting EmployeeSearch
        /// list is serialized as the JSON response.
        /// </summary>
        public async Task<JsonResult> OnPostEmployeeList(string term)
        {
            var employeelist = await _Common.GetEmployeeList(term);
            List<EmployeeSearch> data = employeelist;
            return new JsonResult(data);
        }
    }
}
