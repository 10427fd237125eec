/*
 * Razor page model for adding and editing top-level site records, with the list of all sites
 * loaded on GET. The constructor runs for every request, GET or POST. It resolves the connection
 * string, the screen title, the create, edit and delete flags for the Safety site-master task, and
 * the user dropdown. OnPost builds a site-level request from the bound form fields and checks the
 * matching permission. It then saves through SaveSite and redirects to the Index page with
 * hdnNavId, leaving the outcome text in TempData. OnGet shows that text once through
 * ShowResponseToast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Newtonsoft.Json;
using LordeFen.Core.Framework.BaseFrameworkBE;
using LordeFen.Infrastructure.Helper;
using LordeFen.SessionHelper;
using Serilog;
using System.Security.Cryptography;
using LordeFen.Core.Application.MasterBE;
using LordeFen.Infrastructure.Application.MasterBL;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System;
using Microsoft.AspNetCore.Html;
using LordeFen.Core;
using LordeFen.Web.Pages.Pages.Common.Master.SiteMaster;
namespace LordeFen.Web.Pages.Pages.Common.Master.SiteMaster
{
    public class CreateModel : MasterPageModel
    {
        public string ScreenName { get; set; }

        public string? SidebarTitle { get; set; }
        public bool AllowCreate { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowDelete { get; set; }

        /// <summary>
        /// Connection options used by every database call on this page. The constructor fills it
        /// from configuration; the injected options are passed only to the base class.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public string? Message { get; private set; } = "";
        public string? ErrorMessage { get; private set; } = "";



        /// <summary>
        /// Read from the query string in the constructor and passed back on each redirect to Index,
        /// so the navigation value survives the post and redirect round trip.
        /// </summary>
        [BindProperty]
        public int? hdnNavId { get; private set; }


        [BindProperty]
        public string SearchCodeDescription { get; set; } = "";

        [BindProperty]
        public string SearchDescriptionValue { get; set; } = "";


        [BindProperty]
        public int SearchDepartmentId { get; set; } = 0;

        [BindProperty]
        public List<SelectListItem>? ddlDepatmentGroup { get; set; }


        [Required]
        [BindProperty]
        public string SiteName { get; set; } = "";

        [Required]
        [BindProperty]
        public long HeadId { get; set; } = 0;

        [Required]
        [BindProperty]
        public long SupervisorId { get; set; } = 0;

        /// <summary>
        /// Identifier of the site being edited, as text. Empty means a new site. A non-empty value
        /// must parse as Int64 in OnPost and again as Int32 in SaveSite.
        /// </summary>
        [BindProperty]
        public string Sid { get; set; } = "";

        /// <summary>
        /// Used only when editing. A new site (empty Sid) is always sent as active, whatever this
        /// holds.
        /// </summary>
        [BindProperty]
        public bool isActive { get; set; }

        public List<SiteMasterModel> _SiteList { get; set; } = new List<SiteMasterModel>();
        public List<SiteInfo> _AllSiteList { get; set; } = new List<SiteInfo>();
        public IConfiguration Configuration { get; }
        public IStringLocalizer<SharedResources> _localizer { get; set; }
        public List<SelectListItem>? ddlUsers { get; set; }

        #region database

        /// <summary>
        /// Each read builds a fresh SiteMasterDB from strConnectionString, so database calls on
        /// this page share no instance.
        /// </summary>
        public SiteMasterDB _SiteMasterDB
        {
            get { return new SiteMasterDB(strConnectionString); }
        }

        #endregion

        #region constructor



        public CreateModel(IStringLocalizer<SharedResources> localizer, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            // This must come first: SetScreenTitle and every _SiteMasterDB access below read
            // strConnectionString.
            strConnectionString = getconnectionstring(configuration);
            ScreenName = SetScreenTitle(SafetyScreenId.Master.SiteMaster, strConnectionString);
            SetPermissions();
            // Blocks the constructor until the user list loads, and this happens on every
            // construction, including POSTs.
            var data = _SiteMasterDB.LoadUsers().Result;
            ddlUsers = data;
            hdnNavId = Convert.ToInt32(_httpContextAccessor.HttpContext.Request.Query["hdnNavId"]);
            Configuration = configuration;
            _localizer = localizer;
        }


        /// <summary>
        /// Evaluated once per request against the Safety site-master task. OnPost relies on these
        /// flags to choose between Forbid and saving.
        /// </summary>
        private void SetPermissions()
        {
            AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Safety.SiteMaster, PermissionType.Create);
            AllowEdit = SecurityHelper.IsTaskPermissionAllowed(TaskId.Safety.SiteMaster, PermissionType.Update);
            AllowDelete = SecurityHelper.IsTaskPermissionAllowed(TaskId.Safety.SiteMaster, PermissionType.Delete);
        }
        #endregion

        public async Task OnGet()
        {
            try
            {
                var Name = _localizer["Test"];
                await AllSiteGet();
                // Picks up any outcome message that OnPost stored in TempData before it
                // redirected.
                ShowResponseToast();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the page still renders, with
                // _AllSiteList left as whatever it held (empty by default).
                Log.Error(ex, ex.Message);
            }
        }

        private async Task AllSiteGet()
        {
            var SafeTyInfoDB = new SiteMasterDB(strConnectionString);
            this._AllSiteList = await SafeTyInfoDB.GetAllSiteData();
        }






        /// <summary>
        /// Turns flat rows, one per site, division, department and unit combination, into a site →
        /// division → department → unit tree. Sites keep the order in which they first appear, and
        /// their name, head, supervisor and status come from their first row. For example, rows
        /// (site 1, div 10, dept 100, unit 1000), (site 1, div 10, dept 100, unit 1001) and (site
        /// 1, div 0) give one site with one division, one department and two units.
        /// </summary>
        public List<SiteMasterModel> ConvertToSiteMaster(List<SafetySiteModel> safetySiteModels)
        {

            List<SiteMasterModel> siteMasters = new List<SiteMasterModel>();


            foreach (var siteGroup in safetySiteModels.GroupBy(s => s.SiteId))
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


                // Created per site, so the same DivisionId under two sites yields two separate
                // Division objects.
                var divisions = new Dictionary<long, Division>();

                foreach (var model in siteGroup)
                {
                    // Rows whose DivisionId is 0 add nothing beyond the site itself.
                    if (model.DivisionId != 0)
                    {
                        if (!divisions.ContainsKey(model.DivisionId))
                        {
                            var division = new Division
                            {
                                Id = model.DivisionId,
                                Name = model.DivisionName,
                                DivisionHeadName = model.DivisionHeadName,
                                DivisionSupervisorName = model.DivisionSupervisorName,
                                Status = model.DivisionIsActive,
                                Departments = new List<Department>()
                            };

                            divisions[model.DivisionId] = division;
                            siteMaster.Divisions.Add(division);
                        }


                        var currentDivision = divisions[model.DivisionId];


                        // Departments are deduplicated by a linear search within the current
                        // division only.
                        if (model.DepartmentId != 0 && currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId) == null)
                        {
                            // Create Department
                            var department = new Department
                            {
                                Id = model.DepartmentId,
                                Name = model.DepartmentName,
                                DeptHeadName = model.DeptHeadName,
                                DeptSupervisiorName = model.DeptSupervisiorName,
                                Status = model.DepartmentIsActive,
                                Units = new List<Unit>()
                            };
                            currentDivision.Departments.Add(department);
                        }


                        // When DepartmentId is 0 this finds nothing, because no department with Id
                        // 0 is ever added. The unit check below then skips the row.
                        var currentDepartment = currentDivision.Departments.FirstOrDefault(d => d.Id == model.DepartmentId);


                        if (model.UnitId != 0 && currentDepartment != null)
                        {
                            
                            var unit = currentDepartment.Units.FirstOrDefault(u => u.Id == model.UnitId);
                            if (unit == null)
                            {
                                var newUnit = new Unit
                                {
                                    Id = model.UnitId,
                                    Name = model.UnitName,
                                    UnitHeadName = model.UnitHeadName,
                                    UnitSupervisorName = model.UnitSupervisorName,
                                    Status = model.UnitIsActive
                                };
                                currentDepartment.Units.Add(newUnit);
                            }
                        }
                    }
                }


                siteMasters.Add(siteMaster);
            }

            return siteMasters;
        }






        /// <summary>
        /// Plain string concatenation with no hashing: userId 7 gives "Head7".
        /// </summary>
        public static string GetHead(int userId)
        {
            string hashedNumber = "Head" + userId.ToString();
            return hashedNumber;
        }

        /// <summary>
        /// Same pattern with the other prefix: 7 gives "Supervisor7".
        /// </summary>
        public static string GetSupervisor(int userId)
        {
            string hashedNumber = "Supervisor" + userId.ToString();
            return hashedNumber;
        }

        public async Task<IActionResult> OnPost()
        {
            // On a validation failure nothing is saved. The error text goes through TempData to
            // the redirected Index GET.
            if (!ModelState.IsValid)
            {
                TempData["ErrorMessage"] = "Please Fill all Required Field";
                return RedirectToPage("./Index", new
                {
                    hdnNavId = this.hdnNavId
                });
            }
            try
            {
                // A non-numeric Sid makes Convert.ToInt64 throw. The catch below then logs it and
                // the method returns Page(). Only the name, head, supervisor and active flag come
                // from the form; the other ids and EntryType are fixed values.
                var siteInfoParam = new SiteInfoRequestParam
                {
                    Id = string.IsNullOrEmpty(Sid) ? 0 : Convert.ToInt64(Sid),
                    Name = SiteName,
                    SiteId = 0,
                    DivisionId = 0,
                    DepartmentId = 0,
                    UnitId = 0,
                    HeadUserId = this.HeadId,
                    SupervisorId = this.SupervisorId,
                    EntryType = 1,
                    isActive = string.IsNullOrEmpty(Sid) ? true : isActive
                };

                // Creating needs AllowCreate and editing needs AllowEdit. For example, Sid "12"
                // with AllowEdit false returns Forbid even when AllowCreate is true.
                if ((siteInfoParam.Id == 0 && !AllowCreate) || (siteInfoParam.Id != 0 && !AllowEdit))
                {
                    return Forbid();
                }



                var data = await SaveSite(siteInfoParam, Sid);
                var result = data;

                // SaveSite always returns a dictionary. Code "0", its exception result, sets
                // neither TempData key but still redirects.
                if (result != null)
                {
                    if (result["Id"] == "1")
                    {
                        SidebarTitle = "Add Role";
                        TempData["Message"] = result["Tempvalue"];
                    }

                    if (result["Id"] == "2")
                    {
                        TempData["ErrorMessage"] = result["Tempvalue"];
                    }

                    return RedirectToPage("./Index", new
                    {
                        hdnNavId = this.hdnNavId
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Page();
        }
        /// <summary>
        /// The keys are cleared after they are read, so each message shows only once.
        /// </summary>
        private void ShowResponseToast()
        {
            Message = TempData["Message"] as string;
            ErrorMessage = TempData["ErrorMessage"] as string;
            TempData["Message"] = null;
            TempData["ErrorMessage"] = null;
        }



        /// <summary>
        /// Sends siteInfo to SiteInfoAddUpdate on both paths. The only difference is whether the
        /// success and failure texts speak of creation or of update. Returns Id "1" for success,
        /// "2" for a known failure and "0" when an exception occurs, with the message under
        /// "Tempvalue".
        /// </summary>
        public async Task<IDictionary<string, string>> SaveSite(SiteInfoRequestParam siteInfo, string? documentId)
        {
            int isUpdate = 0;
            try
            {
                long result;
                if (siteInfo.Id == 0)
                {
                    result = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                }
                else
                {
                    // Re-parses documentId as Int32. An id above Int32.MaxValue throws
                    // OverflowException here, which gives the "0" result below.
                    siteInfo.Id = Convert.ToInt32(documentId);
                    result = await _SiteMasterDB.SiteInfoAddUpdate(siteInfo);
                    isUpdate = 1;
                }

                // Any positive result counts as success. Two negative codes have their own
                // messages, and every other value, such as 0 or -1, is treated as a generic
                // failure.
                if (result > 0)
                {

                    if (isUpdate == 0)
                    {
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                         { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0101") }
                        };
                    }
                    else
                    {
                        return new Dictionary<string, string>
                        {
                            { "Id", "1" },
                         { "Tempvalue", GlobalizationManager.GetStringValue(GlobalizationManager.MessageResourceManager, "COM_0102") }
                        };
                    }
                }

                else if (result == -106)
                {
                    return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            {"Tempvalue", "This Record Cannot be InActive" }
                        };
                }

                else if (result == -102)
                {
                    return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            {"Tempvalue", $"Name Already Exists " }
                        };
                }
                else
                {
                    if (isUpdate == 0)
                    {
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            {"Tempvalue", $"Error in Creation" }
                        };
                    }
                    else
                    {
                        return new Dictionary<string, string>
                        {
                            { "Id", "2" },
                            {"Tempvalue", $"Error in Updation" }
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception and returns code "0". OnPost treats that code as neither
                // success nor error.
                Log.Error(ex, ex.Message);
                return new Dictionary<string, string>
                {
                    { "Id", "0" },
                    { "Tempvalue", $"Error occurred while processing" }
                };
            }
        }



    }
}
