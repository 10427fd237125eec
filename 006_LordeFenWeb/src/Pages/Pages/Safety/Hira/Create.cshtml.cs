/*
 * Creates one new hazard statement record from a Razor page, together with its control measures,
 * tags and an optional uploaded file. Control measures and tags are built up beforehand through
 * AJAX handlers, and those lists live in HiraSession properties between requests. Each handler
 * reads its list, changes it, writes it back and returns JSON. OnGet clears the staged lists and
 * fills the dropdowns. OnPost saves the statement first, then uses the new id to upload the file
 * named in the "FilePath" session key and to save the staged measures and tags, and finally
 * redirects to the Update page.
 */
namespace LordeFen.Web.Pages.Pages.Safety.Hira
{
    using Microsoft.AspNetCore.Hosting;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.Extensions.Options;
    using Newtonsoft.Json;
    using LordeFen.Core;
    using LordeFen.Core.Business.Safety.HiraBE;
    using LordeFen.Core.Common;
    using LordeFen.Core.Framework.BaseFrameworkBE;
    using LordeFen.Infrastructure.Business.Hrm.EmployeeDA;
    using LordeFen.Infrastructure.Business.Safety.HiraDA;
    using LordeFen.Infrastructure.Helper;
    using LordeFen.SessionHelper;
    using LordeFen.Web.Pages.Pages.Common;
    using Serilog;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Page model for the create screen; the JSON handlers below are called by the page's scripts
    /// while the form is being filled in, before the final OnPost.
    /// </summary>
    public class CreateModel : MasterPageModel
    {
        /// <summary>
        /// Set from getconnectionstring(configuration), not from the injected options, and passed
        /// to every data-access object the properties below create.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private readonly IWebHostEnvironment env;
        public readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        /// <summary>
        /// Holds the webHostEnvironment argument, kept apart from env, which the CommonHira
        /// property uses.
        /// </summary>
        private readonly IWebHostEnvironment Environment;
        public readonly Microsoft.AspNetCore.Http.IHttpContextAccessor _context;
        private readonly IHttpContextAccessor httpContextAccessor;

        public string ScreenName { get; set; }

        /// <summary>
        /// Set once per request by GetPermissions in the constructor, from the create permission on
        /// the hazard task.
        /// </summary>
        public bool AllowCreate { get; set; }

        [BindProperty]
        public int[] ClassificationIds { get; set; }

        [BindProperty]
        public int[] SubClassificationIds { get; set; }

        public List<SelectListItem> ClassificationsList { get; set; }

        public List<SelectListItem> SubClassificationsList { get; set; }

        public List<SelectListItem> DepartmentList { get; set; }

        public List<SelectListItem> LocationList { get; set; }

        [BindProperty]
        public long[] AvailableEmployeeIds { get; set; }

        [BindProperty]
        public long[] AdditionalEmployeeIds { get; set; }

        public List<SelectListItem> EmployeeList { get; set; }

        public List<SelectListItem> AssessedByList { get; set; }

        public List<SelectListItem> ApprovedByList { get; set; }

        /// <summary>
        /// Posted form values; OnPost copies selected fields from it into a fresh object instead of
        /// saving it directly.
        /// </summary>
        [BindProperty]
        public HiraHazardStatement HiraHazardStatement { get; set; }

        [BindProperty]
        public HiraControlMeasures HiraAvailableControlMeasure { get; set; }

        /// <summary>
        /// Filled only by OnPostGetHiraData from the session list; the form does not use it to
        /// save.
        /// </summary>
        [BindProperty]
        public List<HiraControlMeasures> HiraAvailableControlMeasures { get; set; }

        [BindProperty]
        public HiraControlMeasures HiraAdditionalControlMeasure { get; set; }

        [BindProperty]
        public List<HiraControlMeasures> HiraAdditionalControlMeasures { get; set; }

        [BindProperty]
        public List<Tag> TagsList { get; set; }

        /// <summary>
        /// Supplies the assessed-by and reviewed-by ids that OnPost copies onto the saved
        /// statement.
        /// </summary>
        [BindProperty]
        public AssessedReviwedBy AssessedApprovedBy { get; set; }

        /// <summary>
        /// Any exception here is logged and swallowed, so the page still builds, though later
        /// fields such as env may then be left null.
        /// </summary>
        public CreateModel(IWebHostEnvironment _env, IOptions<ConnectionStrings> _strConnectionString, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment webHostEnvironment, Microsoft.Extensions.Configuration.IConfiguration configuration) : base(httpContextAccessor, _strConnectionString)
        {
            try
            {
                // Must come before SetScreenTitle, which reads this connection string to look up
                // the screen title.
                this.strConnectionString = getconnectionstring(configuration);
                this.ScreenName = this.SetScreenTitle(SafetyScreenId.Incident.Hira, this.strConnectionString);
                this._configuration = configuration;
                this.Environment = webHostEnvironment;
                GetPermissions();
                this.env = _env;
                this.httpContextAccessor = httpContextAccessor;
            }
            catch (Exception exe)
            { Log.Error(exe, exe.Message); }
        }

        /// <summary>
        /// Each read builds a new HiraDB, so two calls in one handler use two separate instances.
        /// </summary>
        public HiraDB HiraDB
        {
            get
            {
                return new HiraDB(this.strConnectionString);
            }
        }

        /// <summary>
        /// Needs env and _configuration, so it only works after the constructor has assigned both.
        /// </summary>
        public CommonHira CommonHira
        {
            get
            {
                return new CommonHira(env, this.strConnectionString, this._configuration);
            }
        }

        private CommonFunction commonFunction
        {
            get
            {
                return new CommonFunction(this.strConnectionString, this._configuration);
            }
        }

        /// <summary>
        /// Used in OnPost to read the organisation's attachment setting.
        /// </summary>
        private Core.Helper helperObj
        {
            get
            {
                return new Core.Helper(strConnectionString);
            }
        }

        private EmployeeDetailsDB EmployeeDetailsDBObject
        {
            get
            {
                return new EmployeeDetailsDB(this.strConnectionString);
            }
        }

        public void GetPermissions()
        {
            this.AllowCreate = SecurityHelper.IsTaskPermissionAllowed(TaskId.Incident.Hira, PermissionType.Create);
        }

        /// <summary>
        /// Resets all three staged lists so a fresh form starts empty; otherwise measures or tags
        /// staged on an earlier visit would be saved with the next record.
        /// </summary>
        public async Task OnGet()
        {
            try
            {
                HiraAvailableControlMeasure = new HiraControlMeasures();
                HiraAdditionalControlMeasure = new HiraControlMeasures();
                HiraAvailableControlMeasures = new List<HiraControlMeasures>();
                HiraAdditionalControlMeasures = new List<HiraControlMeasures>();
                HiraSession.HiraAvailableControlMeasuresList = null;
                HiraSession.HiraAdditionalControlMeasuresList = null;
                HiraSession.HiraTagsList = null;

                await BindDropdowns();
            }
            catch ( Exception exe)
            { Log.Error(exe, exe.Message); }
        }

        /// <summary>
        /// Returns the page with an error when the special-character check fails, redirects to
        /// Update when the save succeeds, and redirects to Create in every other case, including
        /// exceptions.
        /// </summary>
        public async Task<IActionResult> OnPost()          
        {
            try
            {

                // Id and LocationId are forced to 0 here; the location the save uses comes from
                // the user profile passed below. TrimStart removes only leading whitespace, so "
                // Slip hazard " becomes "Slip hazard ". A null text field throws, is caught, and
                // sends the user back to Create.
                var HazardStatement = new HiraHazardStatement();
                HazardStatement.Id = 0;
                HazardStatement.HazardDescription = HiraHazardStatement.HazardDescription.TrimStart();
                HazardStatement.HazardRisk = HiraHazardStatement.HazardRisk.TrimStart();
                HazardStatement.LocationId = 0;
                HazardStatement.ReferenceId = HiraHazardStatement.ReferenceId.TrimStart();
                HazardStatement.ReviewFrequency = HiraHazardStatement.ReviewFrequency;
                HazardStatement.RiskRatingX = HiraHazardStatement.RiskRatingX;
                HazardStatement.RiskRatingY = HiraHazardStatement.RiskRatingY;
                HazardStatement.ResidualRiskRatingX = HiraHazardStatement.ResidualRiskRatingX;
                HazardStatement.ResidualRiskRatingY = HiraHazardStatement.ResidualRiskRatingY;                
                HazardStatement.RiskSource = HiraHazardStatement.RiskSource.TrimStart() ;
                HazardStatement.RiskImpact = HiraHazardStatement.RiskImpact.TrimStart();
                HazardStatement.WhoHarmed= HiraHazardStatement.WhoHarmed.TrimStart();
                HazardStatement.Status = HiraHazardStatement.Status;
                HazardStatement.Emergency = HiraHazardStatement.Emergency;
                HazardStatement.Department = HiraHazardStatement.Department;
                // Joins the selected ids into a comma list, so [3, 7] becomes "3,7".
                HazardStatement.ClassificationIdList = string.Join(',' , HiraHazardStatement.ClassificationIds.ToList() );
                HazardStatement.SubClassificationIdList = string.Join(',', HiraHazardStatement.SubClassificationIds.ToList());
                HazardStatement.AssessedByIds = AssessedApprovedBy.AssessedByIds;
                HazardStatement.ReviewedByIds = AssessedApprovedBy.ReviewedByIds;
                HazardStatement.ReviewDate = HiraHazardStatement.ReviewDate;

                // OrgId.Value is used further down, so a profile without an organisation id throws
                // into the catch block.
                int? OrgId = SecuritySession.UserProfile.OrgId;
                long? UserId = SecuritySession.UserProfile.UserId;
                int? locationId = SecuritySession.UserProfile.StoreLocationId;
   
                // The organisation setting is read as a string and converted; when it is true, the
                // statement and all three staged session lists are scanned before anything is
                // saved.
                bool IsSpecialCharacterAllowInAttachment = Convert.ToBoolean(helperObj.GetUserConfigurationValueDirect(SecuritySession.UserProfile.OrgId, 0, "Security.IsSpecialCharacterAllowInAttachment", 0));
                if (IsSpecialCharacterAllowInAttachment)
                {
                    if (LordeFen.Core.Common.Common.HasSpecialCharacters(HazardStatement)                        
                        || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraAvailableControlMeasuresList)
                        || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraAdditionalControlMeasuresList)
                        || LordeFen.Core.Common.Common.HasSpecialCharacters(HiraSession.HiraTagsList)
                        )
                    {
                        // Nothing has been saved at this point, and the session lists are left
                        // untouched, so the user's staged measures and tags are still there when
                        // the page is shown again.
                        TempData["ErrorMessage"] = "Special characters are not allowed in input.";
                        await BindDropdowns();
                        return Page();
                    }
                }

                // The returned value is the new record id; only a value above zero counts as
                // success and continues to the child saves.
                var result = await this.HiraDB.HiraHazardStatementSave(HazardStatement, locationId, OrgId.Value, UserId);

                if (result > 0)
                {
                    var url = "";
                    Dictionary<string, string> dicResult = null;

                    // Another request has to put the file path in session first; the key is
                    // removed after the upload so the file is not attached to the next record.
                    if (HttpContext.Session.GetString("FilePath") != null)
                    {
                        url = HttpContext.Session.GetString("FilePath");                        
                        var DicResult = await CommonHira.UploadFile(url, result, OrgId.Value, UserId.Value, false);

                        dicResult = DicResult;                        
                        HttpContext.Session.Remove("FilePath");
                    }

                    List<HiraControlMeasures> hiraControlMeasures = new List<HiraControlMeasures>();

                    // Both lists are merged so that one save call writes available and additional
                    // measures together.
                    if (HiraSession.HiraAvailableControlMeasuresList != null || HiraSession.HiraAdditionalControlMeasuresList != null)
                    {
                        if (HiraSession.HiraAvailableControlMeasuresList!=null)
                        {
                            hiraControlMeasures.AddRange(HiraSession.HiraAvailableControlMeasuresList);                            
                        }
                        if (HiraSession.HiraAdditionalControlMeasuresList!=null)
                        {
                            hiraControlMeasures.AddRange(HiraSession.HiraAdditionalControlMeasuresList);
                        }
                        // An item is kept when IsNew is true or IsObsolete is false. Each kept
                        // item's session-local Id is reset to 0 and HiraHazardId is set to the new
                        // record id. Select changes the session objects themselves, and ToList
                        // forces that to happen before the save.
                        hiraControlMeasures = hiraControlMeasures.Where(c => c.IsNew == true || c.IsObsolete == false)
                            .Select(c => { c.Id = 0; c.HiraHazardId = result; return c; }).ToList();
                        await HiraDB.HiraControlMeasuresSave(hiraControlMeasures, UserId);
                    }

                    List<Tag> tags = new List<Tag>();
                    if (HiraSession.HiraTagsList != null)
                    {
                        tags.AddRange(HiraSession.HiraTagsList);
                        // Tags get the same treatment: the local sequence Id becomes 0 and each
                        // tag is linked to the new record id.
                        tags = tags.Select(c => { c.Id = 0; c.HiraHazardId = result; return c; }).ToList();
                        await HiraDB.HiraTagsSave(tags, UserId);
                    }

                    TempData["Message"] = "Save Successfully";

                    // The new id is passed through Common.Encode before it goes into the route, so
                    // the Update page receives the encoded form.
                    return RedirectToPage("./Update", new { id = LordeFen.Core.Common.Common.Encode(result.ToString()) });
                }

            }
            catch (Exception exe)
            { Log.Error(exe, exe.Message); }

            // Redirecting to Create runs OnGet, which clears every staged list, so whatever the
            // user staged is discarded after a failed save.
            return RedirectToPage("./Create");
        }    

        /// <summary>
        /// Lets the page reload its grids from the session; a list comes back null when nothing has
        /// been staged for it.
        /// </summary>
        public async Task<IActionResult> OnPostGetHiraData()
        {
            HiraAvailableControlMeasures = HiraSession.HiraAvailableControlMeasuresList;
            HiraAdditionalControlMeasures = HiraSession.HiraAdditionalControlMeasuresList;
            TagsList = HiraSession.HiraTagsList;

            var result = new
            {
                HiraAvailableControlMeasures ,
                HiraAdditionalControlMeasures ,
                TagsList
            };

            return new JsonResult(result);
        }

        /// <summary>
        /// An Id of 0 adds a new available measure. A non-zero Id, when the list exists, edits the
        /// entry with that Id in place.
        /// </summary>
        public IActionResult OnPostAddAvailableControlMeasure([FromBody] object formData)
        {
            var formValue = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());
            var employeeIds = new List<long>();

            var ControlMeasures = new List<HiraControlMeasures>();

            if (HiraSession.HiraAvailableControlMeasuresList != null)
            {
                ControlMeasures = HiraSession.HiraAvailableControlMeasuresList;
            }

            // When the list is null but the Id is non-zero, the code falls through to the add
            // branch, and the new item gets Id 1.
            if (HiraSession.HiraAvailableControlMeasuresList != null && formValue.Id != 0)
            {
                ControlMeasures = HiraSession.HiraAvailableControlMeasuresList;

                // Select is used for its side effect on the matched session objects; ToList makes
                // it run. Nothing is done if no entry has that Id.
                var item = ControlMeasures.Where(x => x.Id == formValue.Id).
                Select(c => {
                    c.ControlMeasureType = (short)ControlMeasureType.Available;
                    c.ControlType = formValue.ControlType; c.ControlDescription = formValue.ControlDescription;
                    c.ResponsibleEmployeeId = formValue.ResponsibleEmployeeId;
                    c.ResponsibleEmployeeIds = formValue.ResponsibleEmployeeIds;
                    c.EmployeeName = formValue.EmployeeName; c.HiraHazardId = formValue.HiraHazardId;
                    c.EmployeeCode = formValue.EmployeeName; c.ActionDate = formValue.ActionDate; return c;
                }).ToList();
            }
            else
            {
                // The new Id is Count + 1. Deleted entries are only flagged, never removed, so the
                // count still includes them: with ids 1 and 2, where 2 is obsolete, the next Id is
                // 3 and stays unique.
                var index = HiraSession.HiraAvailableControlMeasuresList == null ? 1 : HiraSession.HiraAvailableControlMeasuresList.Count + 1;
                var controlMeasures = new HiraControlMeasures()
                {
                    Id = index,
                    ControlMeasureType = (short)ControlMeasureType.Available,
                    ControlType = formValue.ControlType,
                    ResponsibleEmployeeId = formValue.ResponsibleEmployeeId,
                    ResponsibleEmployeeIds = formValue.ResponsibleEmployeeIds,
                    ControlDescription = formValue.ControlDescription,
                    EmployeeName = formValue.EmployeeName,
                    HiraHazardId = formValue.HiraHazardId,
                    EmployeeCode = formValue.EmployeeName,
                    ActionDate = formValue.ActionDate,
                    IsNew = true
                };

                ControlMeasures.Add(controlMeasures);
            } 

            HiraSession.HiraAvailableControlMeasuresList = null;
            HiraSession.HiraAvailableControlMeasuresList = ControlMeasures;

            // Only entries that are not obsolete are returned, so soft-deleted measures disappear
            // from the grid but stay in the session list.
            return new JsonResult(HiraSession.HiraAvailableControlMeasuresList.FindAll(item => item.IsObsolete == false).ToList());
        }
        /// <summary>
        /// Follows the same add-or-edit rules as the available-measure handler, but works on the
        /// additional list and marks items as Additional.
        /// </summary>
        public IActionResult OnPostAddAdditionalControlMeasure([FromBody] object formData)
        {
            var formValue = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());
            var employeeIds = new List<long>();

            var ControlMeasures = new List<HiraControlMeasures>();

            if (HiraSession.HiraAdditionalControlMeasuresList != null)
            {
                ControlMeasures = HiraSession.HiraAdditionalControlMeasuresList;
            }

            if (HiraSession.HiraAdditionalControlMeasuresList != null && formValue.Id != 0)
            {
                ControlMeasures = HiraSession.HiraAdditionalControlMeasuresList;

                var list1 = ControlMeasures.Where(x => x.Id == formValue.Id).FirstOrDefault();
                var list1Employees = list1.ResponsibleEmployeeId.ToList(); 

                long[] list2Employees = formValue.ResponsibleEmployeeId;

                var diff = list2Employees.Except(list1Employees);

                var item = ControlMeasures.Where(x => x.Id == formValue.Id).
                    Select(c => {
                        c.ControlMeasureType = (short)ControlMeasureType.Additional;
                        c.ControlType = formValue.ControlType; c.ControlDescription = formValue.ControlDescription;
                        c.ResponsibleEmployeeId = formValue.ResponsibleEmployeeId;
                        c.ResponsibleEmployeeIds = formValue.ResponsibleEmployeeIds;
                        c.EmployeeName = formValue.EmployeeName; c.HiraHazardId = formValue.HiraHazardId;
                        c.EmployeeCode = formValue.EmployeeName; c.ActionDate = formValue.ActionDate; return c;
                    }).ToList();
            }
            else
            {
                // Same Count + 1 numbering as the available list; the two lists are numbered
                // separately, so the same Id can appear in both.
                var index = HiraSession.HiraAdditionalControlMeasuresList == null ? 1 : HiraSession.HiraAdditionalControlMeasuresList.Count + 1;
                var controlMeasures = new HiraControlMeasures()
                {
                    Id = index,
                    ControlMeasureType = (short)ControlMeasureType.Additional,
                    ControlType = formValue.ControlType,
                    ResponsibleEmployeeId = formValue.ResponsibleEmployeeId,
                    ResponsibleEmployeeIds = formValue.ResponsibleEmployeeIds,
                    ControlDescription = formValue.ControlDescription,
                    EmployeeName = formValue.EmployeeName,
                    HiraHazardId = formValue.HiraHazardId,
                    EmployeeCode = formValue.EmployeeName,
                    ActionDate = formValue.ActionDate,
                    IsNew = true
                };

                ControlMeasures.Add(controlMeasures);
            }

            HiraSession.HiraAdditionalControlMeasuresList = null;
            HiraSession.HiraAdditionalControlMeasuresList = ControlMeasures;
            return new JsonResult(HiraSession.HiraAdditionalControlMeasuresList.FindAll(item => item.IsObsolete == false).ToList());
        }
        /// <summary>
        /// The posted ControlMeasureId says which list to use: the Available value picks the
        /// available list, and any other value picks the additional list.
        /// </summary>
        public IActionResult OnPostDeleteControlMeasure([FromBody] object formData)
        {
            var formValue = JsonConvert.DeserializeObject<HiraControlMeasures>(formData.ToString());

            if (formValue.ControlMeasureId == (int)ControlMeasureType.Available)
            {
                var ControlMeasures = HiraSession.HiraAvailableControlMeasuresList;
                // Deletion only sets IsObsolete, which keeps the Count + 1 numbering in the add
                // handlers from reusing an Id. If the chosen session list is null, this line
                // throws.
                ControlMeasures.Where(x => x.Id == formValue.Id).ToList().ForEach(i => { i.IsObsolete = true; });

                HiraSession.HiraAvailableControlMeasuresList = ControlMeasures;
                return new JsonResult(HiraSession.HiraAvailableControlMeasuresList.FindAll(item => item.IsObsolete == false) .ToList());
            }
            else
            {
                var ControlMeasures = HiraSession.HiraAdditionalControlMeasuresList;
                ControlMeasures.Where(x => x.Id == formValue.Id).ToList().ForEach(i => { i.IsObsolete = true; });

                HiraSession.HiraAdditionalControlMeasuresList = ControlMeasures;
                return new JsonResult(HiraSession.HiraAdditionalControlMeasuresList.FindAll(item => item.IsObsolete == false).ToList());
            }
        }

        /// <summary>
        /// Returns one measure for editing, wrapped as { data }; data is null when no entry in the
        /// chosen list has that Id.
        /// </summary>
        public IActionResult OnPostGetControlMeasure([FromBody] object formData)
        {
            dynamic formValue = JsonConvert.DeserializeObject(formData.ToString());
            var ControlMeasures = (int)formValue.ControlMeasureId == (int)ControlMeasureType.Available
                                   ? HiraSession.HiraAvailableControlMeasuresList.ToList()
                                   : HiraSession.HiraAdditionalControlMeasuresList.ToList();
            HiraControlMeasures data = ControlMeasures.Where(x => x.Id == (int)formValue.Id).FirstOrDefault();

            return new JsonResult(new { data = data });
        }

        /// <summary>
        /// A tag with an Id of 0 is added; a non-zero Id, when the tag list exists, renames the
        /// matching tag in place.
        /// </summary>
        public IActionResult OnPostAddTag([FromBody] object formData)
        {
            dynamic formValue = JsonConvert.DeserializeObject(formData.ToString());

            var tags = new List<Tag>();

            if (HiraSession.HiraTagsList != null)
            {
                tags = HiraSession.HiraTagsList;
            }

            if (HiraSession.HiraTagsList != null && formValue.Id != 0)
            {
                tags = HiraSession.HiraTagsList;

                var item = tags.Where(x => x.Id == (int)formValue.Id).
                    Select(c => { c.TagName = (string)formValue.Tag; return c; }).ToList();
            }
            else
            {
                // New tag ids are the current maximum plus 1, not the count, because deletion
                // really removes tags: ids 1 and 3 give 4. An empty or null list starts at 1.
                var index = HiraSession.HiraTagsList == null || HiraSession.HiraTagsList.Count == 0 ? 1 : HiraSession.HiraTagsList.Max(t => t.Id) + 1;
                var item = new Tag
                {
                    Id = index,
                    TagName = formValue.Tag
                };

                tags.Add(item);
            }

            HiraSession.HiraTagsList = null;
            HiraSession.HiraTagsList = tags;

            return new JsonResult(HiraSession.HiraTagsList.ToList());
        }

        /// <summary>
        /// RemoveAll takes the tag out of the session list, unlike measures, which are only
        /// flagged; the IsObsolete filter on the result has no effect on tags removed this way.
        /// </summary>
        public IActionResult OnPostDeleteHiraTag([FromBody] object formData)
        {
            dynamic formValue = JsonConvert.DeserializeObject(formData.ToString());
            var hiraTags = HiraSession.HiraTagsList;
            hiraTags.RemoveAll(x => x.Id == (int)formValue.Id);
            HiraSession.HiraTagsList = hiraTags;
            return new JsonResult(HiraSession.HiraTagsList.FindAll(item => item.IsObsolete == false).ToList());
        }

        /// <summary>
        /// Fills the department, employee and classification dropdowns for the user's organisation
        /// and location. Any exception is logged, and lists not yet loaded stay null.
        /// </summary>
        public async Task BindDropdowns()
        {
            try
            {
                var OrgId = SecuritySession.UserProfile.OrgId;
                var LocationId = SecuritySession.UserProfile.LocationId;


                this.DepartmentList =await HiraDB.GetDepartmentList(OrgId);
                this.EmployeeList = await HiraDB.GetEmployeesList(OrgId,LocationId);
                this.ClassificationsList = await HiraDB.GetHiraClassificationList(OrgId);

                // The sub-classification list is loaded only when the bound statement carries
                // sub-classification ids. It is filtered by the selected classification ids joined
                // as a comma list, for example "2,5".
                if (HiraHazardStatement.SubClassificationIds != null)
                {
                    HiraHazardStatement.ClassificationIdList = string.Join(',', HiraHazardStatement.ClassificationIds.ToList());
                    this.SubClassificationsList =await HiraDB.GetHiraSubClassificationList(HiraHazardStatement.ClassificationIdList,OrgId);
                }
            }
            catch (Exception exe)
            { Log.Error(exe, exe.Message); }
        }

        /// <summary>
        /// The id string is passed straight through to the query, so a comma list like the one
        /// BindDropdowns builds works here too. An error is logged and returns JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetHiraSubClassificationList(string ClassificationId)
        {
            try
            {
                int orgId = SecuritySession.UserProfile.OrgId;

                List<SelectListItem> ClassificationsList = await HiraDB.GetHiraSubClassificationList(ClassificationId, orgId);

                return new JsonResult(ClassificationsList);
            }
            catch (Exception exe)
            { Log.Error(exe, exe.Message); }
            return new JsonResult(null); ;
        }

        /// <summary>
        /// Unlike the handler above, this lookup is not filtered by organisation. Errors return
        /// JSON null.
        /// </summary>
        public async Task<JsonResult> OnGetHiraSubClassificationRecommendationList(string ClassificationId)
        {
            try
            {
                List<SelectListItem> ClassificationsList = await HiraDB.GetHiraSubClassificationRecommendationList(ClassificationId);

                return new JsonResult(ClassificationsList);
            }
            catch (Exception exe)
            { Log.Error(exe, exe.Message); }
            return new JsonResult(null); ;
        }


        /// <summary>
        /// Takes the first row of the first table and reads the first three columns by position as
        /// department, section and name. Missing codes, an empty result or a failed query all
        /// return empty strings.
        /// </summary>
        public async Task<JsonResult> OnGetEmpMultiCodeChange(string EmpCodes)
        {
            var employee = string.Empty;
            DataSet EmployeeDetails = new DataSet();
            try
            {
                if (!string.IsNullOrEmpty(EmpCodes))
                {
                    EmployeeDetails = await HiraDB.GetEmployeeDetails(EmpCodes);
                }
            }
            catch (Exception exe)
            { 
                Log.Error(exe, exe.Message);
                // TempData set during this AJAX call is not shown in the JSON; it stays until the
                // next page that reads it.
                TempData["ErrorMessage"] = "Error on loading data";
            }
            if (EmployeeDetails.Tables.Count == 0 || EmployeeDetails.Tables[0].Rows.Count == 0)
            {
                return new JsonResult(new { CurDept = string.Empty, CurSec = string.Empty, EmpName = string.Empty });
            }
            return new JsonResult(new
            {
                CurDept = EmployeeDetails.Tables[0].Rows[0][0].ToString(),
                CurSec = EmployeeDetails.Tables[0].Rows[0][1].ToString(),
                EmpName = EmployeeDetails.Tables[0].Rows[0][2].ToString()
            });
        }
    }
}
