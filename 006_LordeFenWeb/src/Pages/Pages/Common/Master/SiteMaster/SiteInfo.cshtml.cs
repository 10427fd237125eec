/*
 * Backs a page that shows one site's tree of divisions, departments and units and saves new or
 * edited entries under it. The site id comes in the Sid parameter in encoded form and is decoded
 * on both GET and POST. GET loads flat rows for the site and folds them into a nested site,
 * division, department and unit structure in ConvertToSiteMaster. POST checks create or edit
 * permission and builds a request whose EntryType and parent ids depend on the submitted form
 * type. It saves that request through SaveSite and redirects back with a result message in
 * TempData, which the next GET shows once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Quartz.Util;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.RazorPages;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Application.MasterBL;
using System.Security.Cryptography.X509Certificates;
using LordeFen.Infrastructure.Helper;
using System.Threading.Channels;
using System.Text.Json;

using Microsoft.Extensions.Localization;

using static System.Runtime.InteropServices.JavaScript.JSType;


using Serilog;

namespace LordeFen.Web.Pages.Pages.Common.Master.SiteMaster
{
    [AllowAnonymous]
    public class SiteInfoModel : MasterPageModel
    {
        /// <summary>
        /// Replaced in the constructor by the value from getconnectionstring(configuration); the
        /// injected options are handed only to the base class.
        /// </summary>
        private readonly IOptions<LordeFen.Core.ConnectionStrings> strConnectionString;

        public string ScreenName { get; set; } = string.Empty;
        /// <summary>
        /// Builds a new connection wrapper on every access, so callers that need one instance
        /// should keep the returned object.
        /// </summary>
        public LordeFen.Core.Common.clConn clConnObj 
        { 
            get
            {
                return new LordeFen.Core.Common.clConn(strConnectionString);
            }
        }

        /// <summary>
        /// Built on each access from the connection strings and Configuration; Configuration is
        /// only assigned near the end of the constructor.
        /// </summary>
        public CommonFunction commonFunction { get
            {
                return new CommonFunction(strConnectionString, Configuration);
            }
        }
        public bool AllowCreate { get; set; } = false;
        public bool AllowEdit { get; set; } = false;
        public bool AllowDelete { get; set; } = false;
        public string Message { get; private set; } = string.Empty;
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// Filled from the hdnNavId query value in the constructor and passed back in every
        /// redirect, so the navigation context carries over from a POST to the following GET.
        /// </summary>
        [BindProperty] public int? hdnNavId { get; private set; }

        [BindProperty]
        public string? SearchCodeDescription { get; set; }
        [BindProperty]
        public string? SearchDescriptionValue { get; set; }
        [BindProperty]
        public int SearchDepartmentId { get; set; }
        [BindProperty, Required]
        public string Name { get; set; }
        /// <summary>
        /// Holds the decoded site id of the current POST; it is parsed into SiteId on the save
        /// request.
        /// </summary>
        public string? OldSId { get; set; }
        /// <summary>
        /// Creates a new data-access object on every access, so each read or save below works
        /// through its own instance.
        /// </summary>
        public LordeFen.Infrastructure.Application.MasterBL.SiteMasterDB _SiteMasterDB
        {
            get { return new LordeFen.Infrastructure.Application.MasterBL.SiteMasterDB(strConnectionString); }
        }

        [BindProperty,Required]
        public long HeadId { get; set; }
        [BindProperty, Required]
        public long SupervisorId { get; set; }
        [BindProperty]
        public long DivisionId { get; set; }
        [BindProperty]
        public long DepartmentId { get; set; }
        /// <summary>
        /// Record id as posted from the form; an empty value means a new entry, and any other value
        /// must convert to a number for an update.
        /// </summary>
        [BindProperty]
        public string Id { get; set; }

        

        [BindProperty]
        public bool isActive { get; set; }
        [BindProperty]
        public List<SelectListItem> ddlDepatmentGroup { get; set; }
        public List<LordeFen.Core.Application.MasterBE.OrganizationDepartmentMaster> _OrganizationDepartmentDataList { get; set; }
        public List<SiteMasterModel> _SiteList { get; set; }
        public List<SiteInfo> _AllSiteList { get; set; }
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        /// <summary>
        /// Loaded once per request in the constructor, with the constructor blocking on the async
        /// call through Result.
        /// </summary>
        public List<SelectListItem> ddlUsers { get; set; }

        public SiteInfoModel(IStringLocalizer<SharedResources> localizer, IOptions<LordeFen.Core.ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, Microsoft.Extensions.Configuration.IConfiguration configuration)
            : base(httpContextAccessor,_strConnectionString)
        {
            // The screen title, the permissions and the user list below all depend on this
            // connection string, so it must be set first.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Master.Site_Master , strConnectionString);
            SetPermissions();
            ddlUsers = _SiteMasterDB.LoadUsers().Result;
            
            // Read at construction so the value is available to both handlers, including the
            // redirects after a failed POST.
            hdnNavId = System.Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query[nameof(hdnNavId)]);
            Configuration = configuration;
            _localizer = localizer;
        }

        /// <summary>
        /// Sid must decode to an integer text; a value that does not parse makes int.Parse throw a
        /// FormatException. A value of zero or less skips loading, and _SiteList stays unset.
        /// </summary>
        public async Task OnGet(string Sid)
        {
            Sid=  LordeFen.Core.Common.Common.Decode(Sid);
            if (int.Parse(Sid) > 0)
            {
                SiteMasterDB siteMasterDB = new SiteMasterDB(strConnectionString);
                List<SafetySiteModel> data = new List<SafetySiteModel>();
                data = await siteMasterDB.GetSiteById(int.Parse(Sid));
                // The query returns one row per site, division, department and unit combination,
                // and ConvertToSiteMaster nests these rows for display.
                var v = ConvertToSiteMaster(data);
                _SiteList = v;
            }

            // Runs on every GET so that a message stored by a previous POST is shown after its
            // redirect.
            ShowResponseToast();
        }

        private void SetPermissions()
        {
            AllowCreate = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.SiteMaster, PermissionType.Create);
            AllowEdit = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.SiteMaster, PermissionType.Update);
            AllowDelete = LordeFen.Infrastructure.Helper.SecurityHelper.IsTaskPermissionAllowed(TaskId.Common.SiteMaster, PermissionType.Delete);
        }
        /// <summary>
        /// Copies the messages out of TempData and then clears both keys, so each message appears
        /// on one page load only.
        /// </summary>
        private void ShowResponseToast()
        {
            Message = TempData["Message"] as string;
            ErrorMessage = TempData["ErrorMessage"] as string;
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
        }

        /// <summary>
        /// The permission needed depends on Id: an empty Id needs create rights and a filled Id
        /// needs edit rights. Without the right one, the handler returns 403 before any validation
        /// or save.
        /// </summary>
        public async Task<IActionResult> OnPost(string formType, string Sid)
        {
            if (!(string.IsNullOrEmpty(Id) ? AllowCreate : AllowEdit))
            {
                return StatusCode(StatusCodes.Status403Forbidden);
            }
            // Invalid input is reported through TempData and a redirect instead of a direct
            // render, because the GET handler reads TempData and rebuilds the tree.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = $"Please Fill all Required Fields";
                return RedirectToPage("./SiteInfo", new
                {

                    Sid = Sid,
                    hdnNavId = hdnNavId
                });
            }

            try
            {
                

                OldSId = LordeFen.Core.Common.Common.Decode(Sid);

                // A new record is always saved as active; for an update the posted isActive flag
                // is used.
                SiteInfoRequestParam siteInfo = new SiteInfoRequestParam
                {
                    Id = string.IsNullOrEmpty(Id) ? 0 : Convert.ToInt64(Id),
                    isActive = string.IsNullOrEmpty(Id) ? true : isActive,
                    SiteId = int.Parse(OldSId)
                };

                // EntryType and the parent ids follow the level being saved. A division gets type
                // 2 and no parent, a department gets type 3 with its DivisionId, and a unit gets
                // type 4 with its DivisionId and DepartmentId. Any other formType leaves these
                // fields unset by this method.
                switch (formType)
                {
                    case "division":
                        siteInfo.Name = Name;
                        siteInfo.DivisionId = 0;
                        siteInfo.DepartmentId = 0;
                        siteInfo.UnitId = 0;
                        siteInfo.EntryType = 2;

                        siteInfo.HeadUserId = HeadId;
                        siteInfo.SupervisorId = SupervisorId;
                        break;

                    case "department":
                        siteInfo.Name = Name;
                        siteInfo.DivisionId = DivisionId;
                        siteInfo.DepartmentId = 0;
                        siteInfo.UnitId = 0;
                        siteInfo.EntryType = 3;

                        siteInfo.HeadUserId = HeadId;
                        siteInfo.SupervisorId = SupervisorId;
                        break;

                    case "unit":
                        siteInfo.Name = Name;
                        siteInfo.DivisionId = DivisionId;
                        siteInfo.DepartmentId = DepartmentId;
                        siteInfo.UnitId = 0;
                        siteInfo.EntryType = 4;

                        siteInfo.HeadUserId = HeadId;
                        siteInfo.SupervisorId = SupervisorId;
                        break;
                }

                
                // SaveSite returns a dictionary on every path. "1" carries a success text, "2" a
                // known failure and "0" an exception; a "0" result sets no message, but the page
                // still redirects.
                var data = await SaveSite(siteInfo, Id);
                if (data != null)
                {
                    if (data["Id"] == "1")
                    {
                        TempData["Message"] = data["Tempvalue"];
                    }
                    if (data["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = data["Tempvalue"];
                    }
                    return RedirectToPage("./SiteInfo", new
                    {

                        Sid = Sid,
                        hdnNavId = hdnNavId
                    });
                }
                
            }
            catch (Exception ex)
            {
                // Errors thrown here, for example when Sid does not decode to an integer, are
                // logged, and the page is rendered directly without a redirect.
                Serilog.Log.Error(ex, ex.Message);
            }
            return this.Page();
        }
        /// <summary>
        /// Turns the numeric result of SiteInfoAddUpdate into a status code and a message text. A
        /// positive result is a success, and isUpdate chooses between the insert and update
        /// resource strings. The codes -102 to -106 map to fixed texts, and any other value of zero
        /// or less gives a generic creation or update error. For example, a result of -104 returns
        /// Id "2" with "Department Already Exists ".
        /// </summary>
        public async Task<IDictionary<string, string>> SaveSite(SiteInfoRequestParam siteInfo, string documentId)
        {
            int isUpdate = 0;

            try
            {
                long lngRecord;
                if (siteInfo.Id == 0)
                {
                    lngRecord = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                }
                else
                {
                    // Sets the id again from documentId, the same posted Id text that OnPost
                    // already converted, before the same add-or-update call is made.
                    siteInfo.Id = Convert.ToInt32(documentId);
                    lngRecord = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                    isUpdate = 1;
                }

                if (lngRecord > 0)
                {
                    if (isUpdate == 0)
                    {
                        return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") } };
                    }
                    else
                    {
                        return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") } };
                    }
                }
                else
                {
                    if (lngRecord == -102)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Site Already Exists " } };
                    else if (lngRecord == -103)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Division Already Exists " } };
                    else if (lngRecord == -104)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Department Already Exists " } };
                    else if (lngRecord == -105)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Unit Already Exists " } };
                    else if (lngRecord == -106)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "This Record Cannot be InActive" } };

                    else
                    { 
                    if (isUpdate == 0)
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Creation" } };
                    else
                        return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", "Error in Updation" } };
                    }

                    
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // The "0" code tells the caller that the save threw, as opposed to a rejection
                // reported by the database call.
                return new Dictionary<string, string> { { "Id", "0" }, { "Tempvalue", "Error occurred while processing" } };
            }

        }
        /// <summary>
        /// Takes flat rows and builds one SiteMasterModel per SiteId, with site fields copied from
        /// the first row of each group. For example, rows (site 1, division 10, department 0, unit
        /// 0), (1, 10, 20, 0), (1, 10, 20, 30) and (1, 10, 20, 31) give one site with one division.
        /// That division holds department 20, which holds units 30 and 31.
        /// </summary>
        public List<SiteMasterModel> ConvertToSiteMaster(List<SafetySiteModel> safetySiteModels)
        {

            var siteMasterModels = new List<SiteMasterModel>();

            var groupedBySite = safetySiteModels.GroupBy(s => s.SiteId);
            foreach (var siteGroup in groupedBySite)
            {
                var siteMaster = new SiteMasterModel
                {
                    Id = siteGroup.Key,
                    Name = siteGroup.First().SiteName,
                    SiteHeadName = siteGroup.First().SiteHeadName,
                    SiteSupervisorName = siteGroup.First().SiteSupervisorName,
                    Status = siteGroup.First().SiteIsActive,
                    Divisions = new List<Division>()
                };

                
                // Keyed by division id so that each division is created once per site, while the
                // Divisions list keeps the order in which divisions first appear.
                var divisionsDict = new Dictionary<long, Division>();

                foreach (var model in siteGroup)
                {
                    // A division id of 0 marks a row with no division, so such a row adds nothing
                    // below the site.
                    if (model.DivisionId!=0)
                    {

                   
                    
                    if (!divisionsDict.ContainsKey(model.DivisionId))
                    {
                        var division = new Division
                        {
                            Id = model.DivisionId,
                            Name = model.DivisionName,
                            DivisionHeadName = model.DivisionHeadName,
                            DivisionSupervisorName = model.DivisionSupervisorName,
                            DivisionHeadUserId=model.DivisionHeadUserId,
                            DivisionSupervisorId=model.DivisionSupervisorId,
                            Status = model.DivisionIsActive,
                            Departments = new List<Department>()
                        };
                        divisionsDict[model.DivisionId] = division;
                        siteMaster.Divisions.Add(division);
                    }

                    var currentDivision = divisionsDict[model.DivisionId];

                    
                    var department = currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId);
                    // A department id of 0 means the row stops at division level, so no department
                    // is added for it. When a department appears on several rows, its fields are
                    // taken from the first row only.
                    if (model.DepartmentId != 0 && department == null)
                    {
                        department = new Department
                        {
                            Id = model.DepartmentId,
                            Name = model.DepartmentName,
                            DeptHeadName = model.DeptHeadName,
                            DeptSupervisiorName = model.DeptSupervisiorName,
                            DepartmentHeadUserId=model.DepartmentHeadUserId,
                            DepartmentSupervisorId=model.DepartmentSupervisorId,
                            Status = model.DepartmentIsActive,
                            Units = new List<Unit>()
                        };
                        currentDivision.Departments.Add(department);
                    }

                    
                    var currentDepartment = currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId);
                    // A unit is attached only when its row names a non-zero unit and a department
                    // with the row's DepartmentId is already in the list. A row with department 0
                    // therefore never adds a unit.
                    if (model.UnitId != 0 && currentDepartment != null)
                    {
                        var unit = currentDepartment.Units.FirstOrDefault(u => u.Id == model.UnitId);
                        if (unit == null)
                        {
                            unit = new Unit
                            {
                                Id = model.UnitId,
                                Name = model.UnitName,
                                UnitHeadName = model.UnitHeadName,
                                UnitSupervisorName = model.UnitSupervisorName,
                                UnitHeadUserId=model.UnitHeadUserId,
                                UnitSupervisorId=model.UnitSupervisorId,
                                Status = model.UnitIsActive
                            };
                            currentDepartment.Units.Add(unit);
                        }
                    }
                    }
                }

                siteMasterModels.Add(siteMaster);
            }

            return siteMasterModels;
        }

        /// <summary>
        /// Builds a label by appending the user id, for example 5 gives "Head5".
        /// </summary>
        public static string GetHead(int userId)
        {
            return $"Head{userId}";
        }

        /// <summary>
        /// Builds a label in the same way, for example 5 gives "Supervisor5".
        /// </summary>
        public static string GetSupervisor(int userId)
        {
            return $"Supervisor{userId}";
        }
    }

}
