/*
 * Serves a page that shows one site's organisation tree of divisions, departments and units, and
 * saves a division, department or unit under that site. The constructor sets the connection
 * string, screen title, create/edit/delete flags and the user dropdown before any handler runs.
 * OnGet decodes the site id, loads flat rows for it and nests them through ConvertToSiteMaster,
 * then shows any one-shot message from TempData. OnPost builds a SiteInfoRequestParam from the
 * bound fields, checks the matching permission and calls SaveSite. It then redirects back with
 * SaveSite's message in TempData, and the following OnGet displays that message.
 */
using Asp.Versioning;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Application.MasterBL;
using LordeFen.Infrastructure.Helper;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Web.Pages.Pages.Common.Master.SiteMaster
{
    [AllowAnonymous]
    public class SiteInfoNewModel : MasterPageModel
    {
        #region Properties
        /// <summary>
        /// Set in the constructor from configuration rather than from the injected options. Every
        /// helper property below builds its object from it.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;
        public string ScreenName { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }
        public string Message { get; private set; }
        public string ErrorMessage { get; private set; }
        [BindProperty]
        public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? SearchCodeDescription { get; set; }
        [BindProperty]
        public string? SearchDescriptionValue { get; set; }
        [BindProperty]
        public int SearchDepartmentId { get; set; }

        /// <summary>
        /// Required fields decide ModelState in OnPost. When any is missing, the handler redirects
        /// before anything is built or saved.
        /// </summary>
        [Required]
        [BindProperty]
        public string Name { get; set; }

        public string OldSId { get; set; }

        [Required]
        [BindProperty]
        public long HeadId { get; set; }

        [Required]
        [BindProperty]
        public long SupervisorId { get; set; }

        [BindProperty]
        public long DivisionId { get; set; }

        [BindProperty]
        public long DepartmentId { get; set; }

        [BindProperty]
        public string? Id { get; set; }
        [BindProperty]
        public bool isActive { get; set; }

        [BindProperty]
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        #endregion

        public List<LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster> _OrganizationDepartmentDataList { get; set; }
        public List<SiteMasterModel> _SiteList { get; set; }
        /// <summary>
        /// _SiteList holds the nested tree for the requested site. Only OnGet assigns it, so it
        /// stays null when the id is not positive and on a direct Page() result from OnPost.
        /// </summary>
        public List<SiteInfo> _AllSiteList { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }

        /// <summary>
        /// Each of these getters returns a new instance on every access, so no connection or helper
        /// state carries over between calls.
        /// </summary>
        public clConn clConnObj { get { return new clConn(strConnectionString); } }
        public CommonFunction commonFunction { get { return new CommonFunction(strConnectionString, Configuration); } }
        public SiteMasterDB _SiteMasterDB { get { return new SiteMasterDB(strConnectionString); } }
        public List<SelectListItem> ddlUsers { get; set; }
        public SiteInfoNewModel(IStringLocalizer<SharedResources> localizer, Microsoft.Extensions.Options.IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // Assigned first because the screen title lookup and _SiteMasterDB, used just below,
            // both read this field.
            this.strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle((int)SafetyScreenId.Master.Site_Master + 1707, strConnectionString);
            // The flags are computed once per request here, before OnPost reads them to choose
            // between the create and edit checks.
            SetPermissions();
            // Waits for the user list to load so the dropdown is filled for both GET and POST
            // renders.
            this.ddlUsers = _SiteMasterDB.LoadUsers().Result;
            // Read from the query string so the redirects in OnPost can pass the same value back
            // to the page.
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }

        /// <summary>
        /// Sid arrives encoded. After Decode, the text must parse as an integer, or int.Parse
        /// throws.
        /// </summary>
        public async Task OnGet(string Sid)
        {
            Sid = LordeFen.Core.Common.Common.Decode(Sid);
            // Only a positive id loads data. For zero or a negative id, _SiteList is left unset
            // and only the toast step runs.
            if (int.Parse(Sid) > 0)
            {
                SiteMasterDB _SiteMasterDB = new SiteMasterDB(strConnectionString);
                var siteDetails = new List<SafetySiteModel>();
                // The result is one flat row per site/division/department/unit combination, which
                // the next call folds into a tree.
                siteDetails = await _SiteMasterDB.GetSiteById(int.Parse(Sid));
                var _SiteListDetails = ConvertToSiteMaster(siteDetails);
                _SiteList = _SiteListDetails;
            }
            // Runs whether or not a site was loaded, so a message left by a previous POST is
            // always shown.
            ShowResponseToast();
        }
        private void SetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Safety.SiteMaster + 1737, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Safety.SiteMaster + 1737, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed((int)TaskId.Safety.SiteMaster + 1737, PermissionType.Delete);
        }
        /// <summary>
        /// Reads the pending messages into properties and then clears both keys, so each message
        /// appears on only one render.
        /// </summary>
        private void ShowResponseToast()
        {
            // Retrieve the message from TempData
            Message = TempData["Message"] as string;
            ErrorMessage = TempData["ErrorMessage"] as string;
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
        }
        public async Task<IActionResult> OnPost(string formType,string Sid)
        {
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Fields";
                // Redirects with the same encoded Sid and hdnNavId so the page reloads the same
                // site and shows this error through ShowResponseToast.
                return RedirectToPage("./SiteInfoNew", new { Sid,hdnNavId });
            }
            try
            {
                OldSId = LordeFen.Core.Common.Common.Decode(Sid);
                // An empty Id means a new record. Example: Id "" gives Id 0 and isActive true
                // whatever the checkbox says. Id "15" with the box cleared gives Id 15 and
                // isActive false. SiteId is the decoded Sid.
                SiteInfoRequestParam siteInfoRequestParam = new SiteInfoRequestParam()
                {
                    Id = string.IsNullOrEmpty(Id) ? 0 : Convert.ToInt64(Id),
                    isActive = string.IsNullOrEmpty(Id) || isActive,
                    SiteId = int.Parse(OldSId)
                };
                // A new record (Id 0) needs create permission and an existing one needs edit
                // permission. Without it the request gets a forbidden result and nothing is saved.
                if (siteInfoRequestParam.Id == 0 ? !AllowCreate : !AllowEdit)
                {
                    return Forbid();
                }
                
                // formType selects the level and its parent ids. "division" is EntryType 2 with no
                // parents, "department" is 3 under DivisionId, and "unit" is 4 under DivisionId
                // and DepartmentId. UnitId is 0 in each case. Any other formType leaves these
                // fields unset and still calls SaveSite.
                switch (formType)
                {
                    case "division":
                        siteInfoRequestParam.Name = Name;
                        siteInfoRequestParam.DivisionId = 0;
                        siteInfoRequestParam.DepartmentId = 0;
                        siteInfoRequestParam.UnitId = 0;
                        siteInfoRequestParam.EntryType = 2;
                        siteInfoRequestParam.HeadUserId = HeadId;
                        siteInfoRequestParam.SupervisorId = SupervisorId;
                        break;
                    case "department":
                        siteInfoRequestParam.Name = Name;
                        siteInfoRequestParam.DivisionId = DivisionId;
                        siteInfoRequestParam.DepartmentId = 0;
                        siteInfoRequestParam.UnitId = 0;
                        siteInfoRequestParam.EntryType = 3;
                        siteInfoRequestParam.HeadUserId = HeadId;
                        siteInfoRequestParam.SupervisorId = SupervisorId;
                        break;
                    case "unit":
                        siteInfoRequestParam.Name = Name;
                        siteInfoRequestParam.DivisionId = DivisionId;
                        siteInfoRequestParam.DepartmentId = DepartmentId;
                        siteInfoRequestParam.UnitId = 0;
                        siteInfoRequestParam.EntryType = 4;
                        siteInfoRequestParam.HeadUserId = HeadId;
                        siteInfoRequestParam.SupervisorId = SupervisorId;
                        break;
                    default:
                        break;
                }

                // The raw Id text is passed again as documentId, and SaveSite uses it for updates.
                var result = await SaveSite(siteInfoRequestParam, Id);
                if(result != null)
                {
                    // Status "1" becomes a success toast and "2" an error toast. Status "0", from
                    // an exception inside SaveSite, sets neither, yet the redirect below still
                    // happens.
                    if(result["Id"] == "1")
                    {
                        TempData["Message"] = result["Tempvalue"];
                    }
                    if (result["Id"] == "2")
                    {
                       TempData["ErrorMessage"] = result["Tempvalue"];
                    }

                    // The redirect makes a browser refresh repeat the GET rather than the save.
                    return RedirectToPage("./SiteInfoNew", new { Sid, hdnNavId });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
               
            }
            // Every path through SaveSite returns a dictionary, so this line is reached only when
            // an exception was caught above. The page re-renders with the bound values, and OnGet
            // does not run, so no site tree is loaded.
            return Page();
        }
        /// <summary>
        /// Turns the store's numeric result into a two-key dictionary. "Id" is the status ("1"
        /// success, "2" rejected, "0" exception) and "Tempvalue" is the text to show.
        /// </summary>
        public async Task<IDictionary<string, string>> SaveSite(SiteInfoRequestParam siteInfo, string documentId)
        {
            int isUpdate = 0;
            try
            {
                long val;
                if (siteInfo.Id == 0)
                    val = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                else
                {
                    // For an update, the id is re-read from documentId as a 32-bit integer. Text
                    // outside that range throws here and ends in the "0" result below.
                    siteInfo.Id = Convert.ToInt32(documentId);
                    val = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                    isUpdate = 1;
                }
                // Any positive value counts as success. isUpdate picks which resource message is
                // used, COM_0101 after an insert and COM_0102 after an update.
                if (val > 0)
                {
                    if (isUpdate == 0)
                        return new Dictionary<string, string>()
                    {
                    {"Id", "1"},
                    { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101")
                    }
                    };
                    else
                        return new Dictionary<string, string>()
                    {
                    {"Id", "1"},
                    { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager,"COM_0102")
                    }
                    };
                }
                else if (val == -102)
                {
                    // The negative codes map to specific rejections: -102 site, -103 division,
                    // -104 department and -105 unit already exist, and -106 means the record
                    // cannot be made inactive.
                    return new Dictionary<string, string>()
                    {
                    {"Id", "2"},
                    { "Tempvalue", "Site Already Exists " }
                    };
                }
                else if (val == -103)
                {
                    return new Dictionary<string, string>()
                    {
                    {"Id", "2"},
                    { "Tempvalue", "Division Already Exists " }
                    };
                }
                else if (val == -104)
                {
                    return new Dictionary<string, string>()
                    {
                    {"Id", "2"},
                    { "Tempvalue", "Department Already Exists " }
                    };
                }
                else if (val == -105)
                {
                    return new Dictionary<string, string>()
                    {
                        {"Id", "2"},
                        { "Tempvalue", "Unit Already Exists " }
                    };
                }
                else if(val == -106)
                {
                    return new Dictionary<string, string>()
                    {
                        {"Id", "2"},
                        { "Tempvalue", "This Record Cannot be InActive" }
                    };
                }
                else
                {
                    // Any other non-positive value, such as 0 or -1, gives a generic failure
                    // worded for the create or update path.
                    if (isUpdate == 0)
                        return new Dictionary<string, string>()
                    {
                    {"Id", "2"},
                    { "Tempvalue","Error in Creation" }
                    };
                    else
                        return new Dictionary<string, string>()
                    {
                    {"Id", "2"},
                    { "Tempvalue", "Error in Updation"}
                    };
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and reported as status "0", which OnPost turns into no
                // toast.
                Log.Error(ex, ex.Message);
                return new Dictionary<string, string>()
                {
                    {"Id", "0"},
                    { "Tempvalue", "Error occurred while processing" }
                };
            }
        }
        /// <summary>
        /// Groups the flat rows by SiteId and builds Site → Division → Department → Unit, skipping
        /// duplicates at each level. Example: rows (site 1, div 5, dept 0, unit 0), (1,5,8,0),
        /// (1,5,8,11) and (1,5,8,12) give one site holding division 5, with department 8 and units
        /// 11 and 12. A row with DivisionId 0 adds only the site.
        /// </summary>
        public List<SiteMasterModel> ConvertToSiteMaster(List<SafetySiteModel> safetySiteModels)
        {
            var siteMasterModels = new List<SiteMasterModel>();

            // GroupBy keeps first-seen order, so sites, and the children added below, appear in
            // the order of the incoming rows.
            var safetySiteGroups = safetySiteModels.GroupBy(s => s.SiteId);

            foreach (var siteGroup in safetySiteGroups)
            {
                // The site's own fields come from the first row of its group. Rows in the group
                // are assumed to repeat the same site values.
                var siteMasterModel = new SiteMasterModel
                {
                    Id = siteGroup.Key,
                    Name = siteGroup.First().SiteName,
                    SiteHeadName = siteGroup.First().SiteHeadName,
                    SiteSupervisorName = siteGroup.First().SiteSupervisorName,
                    Status = siteGroup.First().SiteIsActive,
                    Divisions = new List<Division>()
                };

                // A new dictionary for each site means a DivisionId is deduplicated only within
                // its own site.
                var divisionDictionary = new Dictionary<long, Division>();

                foreach (var model in siteGroup)
                {
                    if (model.DivisionId != 0)
                    {
                        if (!divisionDictionary.ContainsKey(model.DivisionId))
                        {
                            var division = new Division
                            {
                                Id = model.DivisionId,
                                Name = model.DivisionName,
                                DivisionHeadName = model.DivisionHeadName,
                                DivisionSupervisorName = model.DivisionSupervisorName,
                                DivisionHeadUserId = model.DivisionHeadUserId,
                                DivisionSupervisorId = model.DivisionSupervisorId,
                                Status = model.DivisionIsActive,
                                Departments = new List<Department>()
                            };

                            divisionDictionary[model.DivisionId] = division;
                            siteMasterModel.Divisions.Add(division);
                        }

                        var currentDivision = divisionDictionary[model.DivisionId];

                        // A DepartmentId of 0 finds nothing and is never added, so rows for the
                        // division alone create no department.
                        var existingDepartment = currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId);

                        if (model.DepartmentId != 0 && existingDepartment == null)
                        {
                            var department = new Department
                            {
                                Id = model.DepartmentId,
                                Name = model.DepartmentName,
                                DeptHeadName = model.DeptHeadName,
                                DeptSupervisiorName = model.DeptSupervisiorName,
                                DepartmentHeadUserId = model.DepartmentHeadUserId,
                                DepartmentSupervisorId = model.DepartmentSupervisorId,
                                Status = model.DepartmentIsActive,
                                Units = new List<Unit>()
                            };

                            currentDivision.Departments.Add(department);
                        }

                        // Looked up again so that a department added just above is found as well
                        // as one added by an earlier row.
                        var currentDepartment = currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId);

                        // A unit is attached only when its row's department exists. A unit row
                        // with DepartmentId 0 is therefore dropped.
                        if (model.UnitId != 0 && currentDepartment != null)
                        {
                            var existingUnit = currentDepartment.Units.FirstOrDefault(u => u.Id == model.UnitId);

                            if (existingUnit == null)
                            {
                                var unit = new Unit
                                {
                                    Id = model.UnitId,
                                    Name = model.UnitName,
                                    UnitHeadName = model.UnitHeadName,
                                    UnitSupervisorName = model.UnitSupervisorName,
                                    UnitHeadUserId = model.UnitHeadUserId,
                                    UnitSupervisorId = model.UnitSupervisorId,
                                    Status = model.UnitIsActive
                                };

                                currentDepartment.Units.Add(unit);
                            }
                        }
                    }
                }

                siteMasterModels.Add(siteMasterModel);
            }

            return siteMasterModels;
        }
        /// <summary>
        /// Builds a label from the id alone with no lookup. Example: 7 gives "Head7", and
        /// GetSupervisor(7) gives "Supervisor7".
        /// </summary>
        public static string GetHead(int userId)
        {
            return "Head" + userId.ToString();
        }
        public static string GetSupervisor(int userId)
        {
            return "Supervisor" + userId.ToString();
        }

    }
}
